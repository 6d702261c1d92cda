/*
 * Tests the line export, in which lines, polylines, 2D and 3D polylines, circles, arcs, ellipses
 * and feature lines go into a Lines container with one subcontainer per layer. Curved parts are
 * sampled by arc length at the model's AlignmentArcInterval, and closed shapes end with their
 * start point again. Objects maps the written objects by layer and type name so that each test can
 * check points, colours and properties per entity. Near compares computed points within 1e-9. The
 * model's Families_Line entries decide which layers are written.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using System.Globalization;
using System.Xml.Linq;
using Xunit;

namespace NORRIDOR.Tests;

public class LinesTests
{
    /// <summary>The exported lines, layer by layer, as "layer/name" → the object3D element.</summary>
    static Dictionary<string, XElement> Objects(XElement xml)
        => xml.Descendants("container").Single(c => (string)c.Attribute("name") == "Lines").Elements("container")
            .SelectMany(layer => layer.Elements("object3D").Select(o => (key: $"{layer.Attribute("name").Value}/{o.Attribute("name").Value}", o)))
            .ToDictionary(x => x.key, x => x.o);

    /// <summary>
    /// Sampled points come from sines and cosines, so they are compared within a tolerance rather
    /// than exactly.
    /// </summary>
    static void Near(Point3d expected, Point3d actual) => Assert.True(expected.DistanceTo(actual) < 1e-9, $"{expected} != {actual}");

    [Fact]
    public void ExportsOneSubcontainerPerLayerWithSampledPointsPropertiesAndColours()
    {
        using var dwg = new Drawing();
        dwg.Layer("Kerb", 200, 100, 0);
        dwg.Layer("Ditch", 0, 0, 255);
        dwg.Add(new Line(new Point3d(0, 0, 1), new Point3d(3, 4, 1)), "Kerb");
        // a 4 x 4 square at elevation 2 whose east side bulges out as a half circle of radius 2
        var outline = new Polyline { Elevation = 2, Closed = true };
        // Bulge 1 on vertex 1 turns the segment from (4,0) to (4,4) into a half circle through
        // (6,2).
        foreach (var (i, x, y, bulge) in new[] { (0, 0, 0, 0.0), (1, 4, 0, 1), (2, 4, 4, 0), (3, 0, 4, 0) })
            outline.AddVertexAt(i, new Point2d(x, y), bulge, 0, 0);
        dwg.Add(outline, "Kerb");
        dwg.Add(new Polyline3d(new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 1), new Point3d(10, 10, 2) }), false), "Ditch");
        // The explicit colour 9,8,7 overrides the Ditch layer colour; every other entity here uses
        // its layer's colour.
        dwg.Add(new Circle(new Point3d(20, 0, 0), Vector3d.ZAxis, 1), "Ditch").Color = Color.FromRgb(9, 8, 7);
        // Closed, so the written points end with the start again, and the closed property reads
        // Ja.
        var edge = new Polyline3d(new Point3dCollection(new[] { new Point3d(0, 0, 5), new Point3d(5, 0, 6), new Point3d(5, 5, 7) }), true);
        dwg.Add(new FeatureLine(edge) { Name = "Edge 1", StyleName = "Standard", Description = "top" }, "Ditch");
        // The vertices have z 0, but the 3 passed with them appears as z 3 on every written point.
        dwg.Add(new Polyline2d(new Point3dCollection(new[] { new Point3d(0, 20, 0), new Point3d(4, 20, 0), new Point3d(4, 24, 0) }), 3, false), "Ditch");

        var xml = dwg.Export(LinesHandling.ExportLines);

        var objects = Objects(xml);
        Assert.Equal(new[] { "Kerb/Line", "Kerb/Polyline", "Ditch/Polyline3d", "Ditch/Circle", "Ditch/FeatureLine", "Ditch/Polyline2d" }, objects.Keys);
        Assert.Equal(new[] { "200,100,0", "200,100,0", "0,0,255", "9,8,7", "0,0,255", "0,0,255" }, objects.Values.Select(o => Drawing.Colour(xml, o)));
        Assert.Equal(new[] { new Point3d(0, 20, 3), new Point3d(4, 20, 3), new Point3d(4, 24, 3) }, Drawing.PointsOf(xml, objects["Ditch/Polyline2d"]));
        Assert.Equal(new[] { new Point3d(0, 0, 1), new Point3d(3, 4, 1) }, Drawing.PointsOf(xml, objects["Kerb/Line"]));
        Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 1), new Point3d(10, 10, 2) }, Drawing.PointsOf(xml, objects["Ditch/Polyline3d"]));
        Assert.Equal(new[] { new Point3d(0, 0, 5), new Point3d(5, 0, 6), new Point3d(5, 5, 7), new Point3d(0, 0, 5) }, Drawing.PointsOf(xml, objects["Ditch/FeatureLine"]));

        // the arc from (4,0) to (4,4): its start with a point every 1 along it, its end vertex, then back to the start
        var outlinePath = Drawing.PointsOf(xml, objects["Kerb/Polyline"]);
        // 11 points: (0,0), seven arc samples at lengths 0 to 6 along the 2π ≈ 6.28 long half
        // circle, the arc end (4,4), then (0,4) and (0,0); on radius 2, sample k lies at angle
        // k/2.
        Assert.Equal(11, outlinePath.Count);
        Near(new Point3d(0, 0, 2), outlinePath[0]);
        for (int k = 0; k <= 6; k++)
            Near(new Point3d(4 + 2 * Math.Sin(k / 2.0), 2 - 2 * Math.Cos(k / 2.0), 2), outlinePath[1 + k]);
        Near(new Point3d(4, 4, 2), outlinePath[8]);
        Near(new Point3d(0, 4, 2), outlinePath[9]);
        Near(new Point3d(0, 0, 2), outlinePath[10]);

        // the circle from (21,0): a point every 1 until the next would be nearer than 1 to the start, then the start again
        var circle = Drawing.PointsOf(xml, objects["Ditch/Circle"]);
        // On radius 1, arc length equals angle, so the samples sit at angles 0 to 6 (seven), and
        // repeating the start makes 8; the circle_pointcount property below is 7, without the
        // repeat.
        Assert.Equal(8, circle.Count);
        for (int k = 0; k <= 6; k++) Near(new Point3d(20 + Math.Cos(k), Math.Sin(k), 0), circle[k]);
        Assert.Equal(circle[0], circle[7]);

        // length_3D 5 is the 3-4-5 distance from (0,0) to (3,4).
        Assert.Equal(new[]
        {
            "cpiExtID=Site_Plan::_Line_7", "cpiComponentType=line", "norridor_c3d_ComponentType=line", "norridor_c3d_line_layer=Kerb",
            "cpiPointCount=2", "norridor_c3d_line_linetype=ByLayer", "norridor_c3d_line_length_3D=5",
        }, Drawing.Properties(xml, objects["Kerb/Line"]));
        // The polyline's point count is 10 against the 11 points written.
        Assert.Contains("cpiPointCount=10", Drawing.Properties(xml, objects["Kerb/Polyline"]));
        // Length: three straight sides of 4, 12, plus the half circle's π·2 = 2π; area: the 4 x 4
        // square, 16, plus the half disc's π·2²/2 = 2π.
        Assert.Contains(FormattableString.Invariant($"norridor_c3d_pline2d_length_2D={12 + 2 * Math.PI}"), Drawing.Properties(xml, objects["Kerb/Polyline"]));
        Assert.Contains(FormattableString.Invariant($"norridor_c3d_pline2d_area_2D={16 + 2 * Math.PI}"), Drawing.Properties(xml, objects["Kerb/Polyline"]));
        // Flags are written as the text Ja or Nein.
        Assert.Contains("norridor_c3d_pline3d_closed=Nein", Drawing.Properties(xml, objects["Ditch/Polyline3d"]));
        Assert.Contains("norridor_c3d_circle_pointcount=7", Drawing.Properties(xml, objects["Ditch/Circle"]));
        // 12.5 equals the area of the triangle (0,0), (5,0), (5,5) in plan: 5·5/2.
        Assert.Equal(new[] { "norridor_c3d_featureline_name=Edge 1", "norridor_c3d_featureline_closed=Ja", "norridor_c3d_featureline_area_3D=12.5" },
            Drawing.Properties(xml, objects["Ditch/FeatureLine"]).Where(p => p.Contains("_name") || p.Contains("_closed") || p.Contains("_area")));
    }

    [Fact]
    public void ArcsAndEllipsesAreSampledAtTheInterval()
    {
        using var dwg = new Drawing();
        // A quarter circle of radius 2 at z 3, π ≈ 3.14 long: samples at lengths 0, 1, 2 and 3
        // (angles k/2), then its end (0,2).
        dwg.Add(new Arc(new Point3d(0, 0, 3), Vector3d.ZAxis, 2, 0, Math.PI / 2));
        // Major axis 6 with ratio 0.5 gives a 6 by 3 ellipse, about 29.07 around: samples at
        // lengths 0 to 29 make 30 points, and the start again makes 31.
        dwg.Add(new Ellipse(new Point3d(30, 0, 0), Vector3d.ZAxis, new Vector3d(6, 0, 0), 0.5, 0, 2 * Math.PI));
        dwg.Layer("Open", 1, 2, 3);
        // The first quarter of the same shape, 7.27 long: samples at lengths 0 to 7 make eight
        // points, and the end (60,3) makes nine.
        dwg.Add(new Ellipse(new Point3d(60, 0, 0), Vector3d.ZAxis, new Vector3d(6, 0, 0), 0.5, 0, Math.PI / 2), "Open");

        var xml = dwg.Export(LinesHandling.ExportLines);

        // the arc's ends with the points 1, 2 and 3 along it in between
        var arc = Drawing.PointsOf(xml, Objects(xml)["0/Arc"]);
        Assert.Equal(5, arc.Count);
        for (int k = 0; k <= 3; k++) Near(new Point3d(2 * Math.Cos(k / 2.0), 2 * Math.Sin(k / 2.0), 3), arc[k]);
        Near(new Point3d(0, 2, 3), arc[4]);
        // the ellipse from (36,0): a point every 1 along its 29.07 long outline, then the start again
        var ellipse = Drawing.PointsOf(xml, Objects(xml)["0/Ellipse"]);
        Assert.Equal(31, ellipse.Count);
        Assert.All(ellipse, p => Assert.Equal(1, Math.Pow((p.X - 30) / 6, 2) + Math.Pow(p.Y / 3, 2), 9));
        Assert.Equal(new Point3d(36, 0, 0), ellipse[0]);
        Assert.Equal(ellipse[0], ellipse[30]);
        // the open quarter from (66,0), 7.27 long: a point every 1 along it, then its end point
        var quarter = Drawing.PointsOf(xml, Objects(xml)["Open/Ellipse"]);
        Assert.Equal(9, quarter.Count);
        Assert.Equal(new Point3d(66, 0, 0), quarter[0]);
        Near(new Point3d(60, 3, 0), quarter[8]);
    }

    [Fact]
    public void CurvesShortAgainstTheIntervalKeepTheirEnds()
    {
        using var dwg = new Drawing();
        dwg.Layer("Small", 1, 2, 3);
        dwg.Add(new Arc(new Point3d(0, 0, 0), Vector3d.ZAxis, 2, 0, Math.PI / 2));
        dwg.Add(new Circle(new Point3d(10, 0, 0), Vector3d.ZAxis, 1), "Small");
        dwg.Add(new Circle(new Point3d(50, 0, 0), Vector3d.ZAxis, 8));
        dwg.Add(new Ellipse(new Point3d(20, 0, 0), Vector3d.ZAxis, new Vector3d(2, 0, 0), 0.5, 0, 2 * Math.PI), "Small");

        // An interval of 10 is longer than every curve here except the radius 8 circle.
        var xml = dwg.Export(LinesHandling.ExportLines, model => model.AlignmentArcInterval = 10);

        // sampling the arc throws, so only its ends are kept; the circle 6.28 and the ellipse 9.69 around keep
        // their start points, closed onto themselves
        var arc = Drawing.PointsOf(xml, Objects(xml)["0/Arc"]);
        Assert.Equal(2, arc.Count);
        Near(new Point3d(2, 0, 0), arc[0]);
        Near(new Point3d(0, 2, 0), arc[1]);
        var small = Drawing.PointsOf(xml, Objects(xml)["Small/Circle"]);
        Assert.Equal(2, small.Count);
        Near(new Point3d(11, 0, 0), small[0]);
        Assert.Equal(small[0], small[1]);
        // The 2 by 1 ellipse, about 9.69 around, keeps only its start (22,0), written twice.
        Assert.Equal(new[] { new Point3d(22, 0, 0), new Point3d(22, 0, 0) }, Drawing.PointsOf(xml, Objects(xml)["Small/Ellipse"]));
        // the circle 50.27 around: a point every 10 along it, then its start again
        var circle = Drawing.PointsOf(xml, Objects(xml)["0/Circle"]);
        // Samples every 10 on radius 8 turn by 10/8 = 1.25 rad; lengths 0 to 50 give six samples,
        // and the start again makes seven.
        Assert.Equal(7, circle.Count);
        for (int k = 0; k <= 5; k++) Near(new Point3d(50 + 8 * Math.Cos(k * 1.25), 8 * Math.Sin(k * 1.25), 0), circle[k]);
    }

    [Fact]
    public void OnlyLayersWhoseFamilyIsNotUntickedAreExportedAroundTheDrawingsLowerCorner()
    {
        using var dwg = new Drawing();
        dwg.Layer("Kerb", 1, 2, 3);
        dwg.Add(new Line(new Point3d(100, 200, 3), new Point3d(130, 250, 3)));
        dwg.Add(new Circle(new Point3d(90, 260, 3), Vector3d.ZAxis, 5), "Kerb");

        // a family left undecided (null) is still exported; the reference point is the lower corner of all the lines
        var xml = dwg.Export(LinesHandling.ExportLines, model =>
        {
            // Null counts as ticked; only false drops a layer.
            model.Families_Line.Single(f => f.Name == "0").Export = null;
            model.Families_Line.Single(f => f.Name == "Kerb").Export = false;
        }, atOrigin: false);
        Assert.Equal(new[] { "0/Line" }, Objects(xml).Keys);
        // The x of 85 is the unticked Kerb circle's centre 90 minus its radius 5, so dropped
        // layers still count toward the corner; the y of 200 is the line's start.
        Assert.Equal("85 200 -0", (string)xml.Element("objectSection").Element("rootContainer").Attribute("vTrans"));

        // with no layer left, there is no Lines container at all
        xml = dwg.Export(LinesHandling.ExportLines, model => model.Families_Line.ForEach(f => f.Export = false));
        Assert.Empty(xml.Descendants("container"));
    }
}
