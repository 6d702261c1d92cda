/*
 * Checks the parcel export. The tests build parcels on a site from different kinds of boundary
 * curve, set the editor's implied selection, run the parcel exporter through the Drawing helper
 * and read back the XML. The expected values fix three things: which parcels are written, how each
 * boundary becomes a point list, and the property strings with their computed area and perimeter.
 * The selection only decides whether anything is exported at all; it does not narrow which parcels
 * come out.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using Xunit;

namespace NORRIDOR.Tests;

public class ParcelsTests
{
    /// <summary>Selects the objects, as before the command.</summary>
    static void Select(params ObjectId[] selected) => Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection(selected);

    /// <summary>
    /// Every lot gets the style "Property", the description "&lt;name&gt; desc" and the layer
    /// "Lots", and the expected style, description and layer properties below rely on these values.
    /// </summary>
    static Parcel Lot(Drawing dwg, ObjectId site, string name, Curve boundary)
        => dwg.Add(new Parcel(site, boundary) { Name = name, StyleName = "Property", Description = $"{name} desc" }, "Lots");

    [Fact]
    public void ExportsEveryParcelOfTheDrawingOnceOneIsSelected()
    {
        using var dwg = new Drawing();
        dwg.Layer("Lots", 30, 60, 90);
        var site = Site.Create(CivilApplication.ActiveDocument, "North");
        var square = new Polyline { Elevation = 7, Closed = true };
        // Each tuple is index, x, y; bulge and widths are zero, so all four sides are straight.
        foreach (var (i, x, y) in new[] { (0, 0, 0), (1, 10, 0), (2, 10, 5), (3, 0, 5) }) square.AddVertexAt(i, new Point2d(x, y), 0, 0, 0);
        Lot(dwg, site, "Lot 1", square);
        // The 2D polyline is closed and stands at elevation 3. Its legs are 10, 5 and sqrt(125),
        // which gives area 10 × 5 / 2 = 25 and perimeter 15 + sqrt(125).
        var triangle = new Polyline2d(new Point3dCollection(new[] { new Point3d(10, 0, 0), new Point3d(20, 0, 0), new Point3d(20, 5, 0) }), 3, true);
        var lot2 = Lot(dwg, site, "Lot 2", triangle);

        // Only Lot 2 is selected, yet both lots are expected in the output.
        Select(lot2.ObjectId);
        var xml = dwg.Export(ParcelHandling.ExportParcels);

        var parcels = xml.Descendants("container").Single(c => (string)c.Attribute("name") == "Parcels").Elements("object3D").ToList();
        Assert.Equal(new[] { "Lot 1", "Lot 2" }, parcels.Select(o => (string)o.Attribute("name")));
        // a lightweight boundary lies flat; a 2D polyline keeps its elevation; both close back to their start
        Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 5, 0), new Point3d(0, 5, 0), new Point3d(0, 0, 0) },
            Drawing.PointsOf(xml, parcels[0]));
        Assert.Equal(new[] { new Point3d(10, 0, 3), new Point3d(20, 0, 3), new Point3d(20, 5, 3), new Point3d(10, 0, 3) }, Drawing.PointsOf(xml, parcels[1]));
        Assert.Equal(new[] { "30,60,90", "30,60,90" }, parcels.Select(o => Drawing.Colour(xml, o)));
        // The point count is 3 even though the exported point list repeats the first point. The
        // perimeter text is built with invariant formatting, so the decimal separator matches.
        Assert.Equal(new[]
        {
            $"cpiExtID=Site_Plan::_Parcel_{lot2.ObjectId.Handle.Value}", "cpiComponentType=line", "norridor_c3d_ComponentType=parcel",
            "norridor_c3d_parcel_pointcount=3", "norridor_c3d_parcel_name=Lot 2", "norridor_c3d_parcel_description=Lot 2 desc",
            "norridor_c3d_parcel_site=North", "norridor_c3d_parcel_area_2D=25", $"norridor_c3d_parcel_perimeter_2D={FormattableString.Invariant($"{15 + Math.Sqrt(125)}")}",
            "norridor_c3d_parcel_style=Property", "norridor_c3d_parcel_layer=Lots",
        }, Drawing.Properties(xml, parcels[1]));
        // Lot 1's 10 by 5 square gives area 50 and perimeter 30.
        Assert.Contains("norridor_c3d_parcel_area_2D=50", Drawing.Properties(xml, parcels[0]));
        Assert.Contains("norridor_c3d_parcel_perimeter_2D=30", Drawing.Properties(xml, parcels[0]));
    }

    [Fact]
    public void AThreeDimensionalBoundaryIsFlattenedAndItsPerimeterIsTheFlatOne()
    {
        using var dwg = new Drawing();
        var site = Site.Create(CivilApplication.ActiveDocument, "South");
        // The outline rises to z 5 only at its last vertex. Its flat legs are 3, 4 and 5, so the
        // flat perimeter is 12, while the 3D legs would come to about 3 + 6.40 + 7.07.
        var outline = new Polyline3d(new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(3, 0, 0), new Point3d(3, 4, 5) }), true);
        var lot = Lot(dwg, site, "Lot 3", outline);

        Select(lot.ObjectId);
        var xml = dwg.Export(ParcelHandling.ExportParcels);

        var parcel = xml.Descendants("object3D").Single();
        Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(3, 0, 0), new Point3d(3, 4, 0), new Point3d(0, 0, 0) }, Drawing.PointsOf(xml, parcel));
        Assert.Contains("norridor_c3d_parcel_perimeter_2D=12", Drawing.Properties(xml, parcel));
    }

    [Fact]
    public void WithNoParcelSelectedNoParcelContainerIsWritten()
    {
        using var dwg = new Drawing();
        var site = Site.Create(CivilApplication.ActiveDocument, "North");
        var square = new Polyline { Closed = true };
        foreach (var (i, x, y) in new[] { (0, 0, 0), (1, 1, 0), (2, 1, 1) }) square.AddVertexAt(i, new Point2d(x, y), 0, 0, 0);
        Lot(dwg, site, "Lot 1", square);
        var line = dwg.Add(new Line(new Point3d(0, 0, 0), new Point3d(1, 1, 0)));

        // With nothing selected, the exporter writes no container at all.
        Assert.Empty(dwg.Export(ParcelHandling.ExportParcels).Descendants("container"));
        // a selection without a parcel counts as none
        Select(line.ObjectId);
        Assert.Empty(dwg.Export(ParcelHandling.ExportParcels).Descendants("container"));
    }
}
