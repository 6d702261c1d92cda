/*
 * Exercises the alignment export. Only alignments that have entities and are still ticked become
 * containers under "Alignments", each holding one line object whose points run in station order.
 * Arcs are sampled at the model's arc interval, and an arc shorter than the interval gives only
 * its two ends. Each test builds a fresh drawing and adjusts the export model before reading back
 * the result.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using Xunit;

namespace NORRIDOR.Tests;

public class AlignmentsTests
{
    /// <summary>
    /// The description "&lt;name&gt; axis" and the style "Design" set here reappear in the expected
    /// property list of the exported container.
    /// </summary>
    static Alignment Alignment(Drawing dwg, string name, string layer = "0")
        => dwg.Add(new Alignment { Name = name, Description = $"{name} axis", StyleName = "Design" }, layer);

    [Fact]
    public void ExportsEachTickedAlignmentWithEntitiesAsAContainerWithItsPointsInStationOrder()
    {
        using var dwg = new Drawing();
        dwg.Layer("Axes", 255, 0, 0);
        var main = Alignment(dwg, "Main", "Axes");
        // a tangent, a quarter arc of radius 10 about (10,10) and a tangent, added out of station order
        main.Entities.AddFixedLine(new Point3d(20, 10, 0), new Point3d(20, 20, 0));
        // The arc runs from (10,0) through the point at -45° to (20,10) about centre (10,10), so
        // its length is 10·π/2 = 5π. With the two tangents of length 10 each, the whole alignment
        // is 20 + 5π long, the length_3D asserted below.
        main.Entities.AddFixedCurve(new Point3d(10, 0, 0), new Point3d(10 + 10 * Math.Cos(-Math.PI / 4), 10 + 10 * Math.Sin(-Math.PI / 4), 0), new Point3d(20, 10, 0));
        main.Entities.AddFixedLine(new Point3d(0, 0, 0), new Point3d(10, 0, 0));
        Alignment(dwg, "Empty");
        Alignment(dwg, "Side").Entities.AddFixedLine(new Point3d(0, 50, 0), new Point3d(10, 50, 0));

        var xml = dwg.Export(AlignmentHandling.ExportAlignments, model =>
        {
            model.AlignmentArcInterval = 5;
            // "Side" is unticked and "Empty" has no entities, so "Main" is the only container
            // left.
            model.Families_Alignments.Single(f => f.Name == "Side").Export = false;
        });

        var top = xml.Descendants("container").Single(c => (string)c.Attribute("name") == "Alignments");
        var container = Assert.Single(top.Elements("container"));
        Assert.Equal("Main", (string)container.Attribute("name"));
        Assert.Equal(new[] { "cpiComponentType=line", "norridor_c3d_ComponentType=alignment", "norridor_c3d_alignment_name=Main",
            "norridor_c3d_alignment_description=Main axis", "norridor_c3d_alignment_type=Centerline", "norridor_c3d_alignment_style=Design",
            "norridor_c3d_alignment_layer=Axes", "norridor_c3d_alignment_linetype=ByLayer", $"norridor_c3d_alignment_length_3D={20 + 5 * Math.PI}" },
            Drawing.Properties(xml, container).Skip(1));
        var line = Assert.Single(container.Elements("object3D"));
        Assert.Equal("255,0,0", Drawing.Colour(xml, line));
        // Gives the point at arc length s from the arc's start (10,0), at angle -π/2 + s/10 about
        // (10,10). With an interval of 5 over a length of 5π ≈ 15.7, the samples fall at 0, 5, 10
        // and 15, and (20,10) then appears once. Meanwhile (10,0) is listed twice: once as the
        // first tangent's end and once as the arc's start.
        Point3d OnArc(double s) => new Point3d(10 + 10 * Math.Cos(-Math.PI / 2 + s / 10), 10 + 10 * Math.Sin(-Math.PI / 2 + s / 10), 0);
        var expected = new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), OnArc(0), OnArc(5), OnArc(10), OnArc(15), new Point3d(20, 10, 0), new Point3d(20, 20, 0) };
        var points = Drawing.PointsOf(xml, line);
        Assert.Equal(expected.Length, points.Count);
        // Arc points come from trigonometry, so each point is compared within 1e-6 rather than
        // exactly.
        Assert.All(expected.Zip(points), p => Assert.True(p.First.DistanceTo(p.Second) < 1e-6, $"{p.First} != {p.Second}"));
    }

    [Fact]
    public void AnExplodedArcShorterThanTheIntervalGivesItsEnds()
    {
        using var dwg = new Drawing();
        var model = new Model.Export.ExportModel(CivilApplication.ActiveDocument) { AlignmentArcInterval = 10 };
        // A quarter arc of radius 2 is π ≈ 3.14 long, shorter than the interval of 10, so no point
        // falls between its ends.
        var arc = new Arc(new Point3d(0, 0, 0), Vector3d.ZAxis, 2, 0, Math.PI / 2);

        var points = AlignmentEntityInformation.GetAlignmentEntityInfo(arc).GetVertices(dwg.Transaction, model);

        Assert.Equal(new[] { arc.StartPoint, arc.EndPoint }, points.Cast<Point3d>());
    }

    [Fact]
    public void WritesNoAlignmentsContainerWhenNoAlignmentHasEntities()
    {
        using var dwg = new Drawing();
        Alignment(dwg, "Empty");

        var xml = dwg.Export(AlignmentHandling.ExportAlignments, model => model.AlignmentArcInterval = 5, atOrigin: false);

        // An alignment with no entities exports nothing, so the "Alignments" container is left out
        // altogether instead of being written empty.
        Assert.DoesNotContain(xml.Descendants("container"), c => (string)c.Attribute("name") == "Alignments");
    }
}
