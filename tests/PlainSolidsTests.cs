/*
 * Checks the plain solid export. Solids are placed on coloured layers, one is marked with the
 * corridor identity property set, and one exists only inside a block definition. The expected XML
 * holds a single "Solids" container with two objects, and their colour, layer, area, volume,
 * property sets and triangles are compared.
 */
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model;
using Xunit;

namespace NORRIDOR.Tests;

public class PlainSolidsTests
{
    [Fact]
    public void ExportsEachSolidPlacedInModelSpaceButCorridorSolidsWithItsTrianglesLayerAreaAndVolume()
    {
        using var dwg = new Drawing();
        dwg.Layer("Walls", 10, 20, 30);
        dwg.Layer("Slabs", 40, 50, 60);
        var wall = dwg.Box(2, new Point3d(0, 0, 1), "Walls");
        dwg.PropertySet(wall, "Fire", ("Rating", "F90"));
        dwg.Box(4, new Point3d(10, 0, 2), "Slabs");
        var corridor = dwg.Box(2, new Point3d(20, 0, 1), "Walls");
        // This box carries the corridor identity set, so it is expected to be left out of the
        // count of two below.
        dwg.PropertySet(corridor, CorridorsHandling.CorridorIdentityEN, ("CorridorName", "Road A"), ("RegionName", "R1"));
        // The POST box belongs to a block definition; the count of two shows it is not exported.
        dwg.Block("POST", Drawing.NewBox(1, new Point3d(0, 0, 0.5), "Walls"));

        var xml = dwg.Export(SolidsHandling.ExportSolids);

        var solids = xml.Element("objectSection").Element("rootContainer").Elements("container").Single();
        Assert.Equal("Solids", (string)solids.Attribute("name"));
        var objects = solids.Elements("object3D").ToList();
        Assert.Equal(2, objects.Count);
        Assert.Equal(new[] { "10,20,30", "40,50,60" }, objects.Select(o => Drawing.Colour(xml, o)));
        // cpiExtID holds a handle, so it is filtered out. The box of side 2 gives area 6 × 4 = 24
        // and volume 8, and its property set appears as Fire_Rating.
        Assert.Equal(new[]
        {
            "cpiComponentType=default", "norridor_c3d_ComponentType=solid", "norridor_c3d_solid_layer=Walls",
            "norridor_c3d_solid_area=24", "norridor_c3d_solid_volume=8", "Fire_Rating=F90",
        }, Drawing.Properties(xml, objects[0]).Where(p => !p.StartsWith("cpiExtID")));
        Assert.Equal(new[] { "norridor_c3d_solid_layer=Slabs", "norridor_c3d_solid_area=96", "norridor_c3d_solid_volume=64" },
            Drawing.Properties(xml, objects[1]).Where(p => p.Contains("solid_")));
        // The slab of side 4 centred on (10, 0, 2) gives 12 triangles, two per side, and every
        // corner lies at X 8 or 12, Y ±2 and Z 0 or 4.
        var slab = Drawing.Triangles(xml, objects[1]);
        Assert.Equal(12, slab.Count);
        Assert.All(slab.SelectMany(t => t), p => Assert.True(Math.Abs(p.X - 10) == 2 && Math.Abs(p.Y) == 2 && (p.Z == 0 || p.Z == 4), p.ToString()));
    }
}
