/*
 * Tests the hatch export. A hatch with an outer loop, an island and an attached property set is
 * written as one container named after its pattern, inside a Hatches container. Each loop becomes
 * a closed object at the hatch's elevation, and the property set's values become properties of the
 * hatch container.
 */
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model;
using Xunit;

namespace NORRIDOR.Tests;

public class HatchesTests
{
    [Fact]
    public void ExportsAHatchAsAContainerOfClosedLoopsAtItsElevation()
    {
        using var dwg = new Drawing();
        dwg.Layer("Paving", 50, 60, 70);
        // The elevation 12.5 becomes the z of every loop point and also the elevation property.
        var hatch = dwg.Add(new Hatch { PatternName = "ANSI31", Elevation = 12.5 }, "Paving");
        // a 10 x 10 polyline loop that repeats its start, around a 2 x 2 island of edges
        hatch.AppendLoop(new HatchLoop(HatchLoopTypes.External, new Point2d(0, 0), new Point2d(10, 0), new Point2d(10, 10), new Point2d(0, 10), new Point2d(0, 0)));
        // The island, given as four line segments, comes back as five points closed onto (2,2),
        // while the outer loop, whose last point already repeats its start, comes back with five
        // points and not six.
        Point2d[] island = { new(2, 2), new(4, 2), new(4, 4), new(2, 4) };
        hatch.AppendLoop(new HatchLoop(HatchLoopTypes.Default, island.Select((p, i) => (Curve2d)new LineSegment2d(p, island[(i + 1) % 4])).ToArray()));
        // The Surface definition with a Material text property defaulting to Asphalt is registered
        // in the drawing and attached to the hatch; it is written as set name and property joined,
        // Surface_Material=Asphalt.
        var set = new PropertySetDefinition();
        set.Definitions.Add(new PropertyDefinition { Name = "Material", DataType = DataType.Text, DefaultData = "Asphalt" });
        new DictionaryPropertySetDefinitions(dwg.Database).AddNewRecord("Surface", set);
        PropertyDataServices.AddPropertySet(hatch, set.ObjectId);

        var xml = dwg.Export(HatchHandling.ExportHatches);

        var container = xml.Descendants("container").Single(c => (string)c.Attribute("name") == "Hatches").Elements("container").Single();
        Assert.Equal("ANSI31", (string)container.Attribute("name"));
        // area_2D is the outer 10 x 10 minus the 2 x 2 island: 100 - 4 = 96.
        Assert.Equal(new[]
        {
            $"cpiExtID=Site_Plan::_Hatch_{hatch.ObjectId.Handle.Value}", "cpiComponentType=line", "norridor_c3d_ComponentType=hatch",
            "norridor_c3d_hatch_layer=Paving", "norridor_c3d_hatch_patterntype=ANSI31", "norridor_c3d_hatch_area_2D=96",
            "norridor_c3d_hatch_elevation=12.5", "Surface_Material=Asphalt",
        }, Drawing.Properties(xml, container));
        var loops = container.Elements("object3D").ToList();
        Assert.Equal(new[] { "Loop 1", "Loop 2" }, loops.Select(o => (string)o.Attribute("name")));
        Assert.Equal(new[] { (0, 0), (10, 0), (10, 10), (0, 10), (0, 0) }.Select(p => new Point3d(p.Item1, p.Item2, 12.5)), Drawing.PointsOf(xml, loops[0]));
        Assert.Equal(new[] { (2, 2), (4, 2), (4, 4), (2, 4), (2, 2) }.Select(p => new Point3d(p.Item1, p.Item2, 12.5)), Drawing.PointsOf(xml, loops[1]));
        // Both loops take the colour of the Paving layer.
        Assert.All(loops, o => Assert.Equal("50,60,70", Drawing.Colour(xml, o)));
        // Skip(1) passes over each loop's own cpiExtID; loops carry type, layer and pattern, but
        // no area, elevation or set values.
        Assert.Equal(new[] { "cpiComponentType=line", "norridor_c3d_ComponentType=hatchentity", "norridor_c3d_hatch_layer=Paving", "norridor_c3d_hatch_patterntype=ANSI31" },
            Drawing.Properties(xml, loops[1]).Skip(1));
    }
}
