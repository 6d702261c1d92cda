/*
 * Checks the corridor export step from end to end. Each test builds Corridor entities and box
 * solids that carry corridor property sets, runs CorridorsHandling.ExportCorridors through
 * Drawing.Export and inspects the XML it reads back. Objects flattens the written tree into
 * "corridor/subcontainer/object" keys, so one assertion can compare the whole layout. The first
 * test covers container naming, geometry, colour and property output for English and German
 * property set names. The second test unticks a region and a corridor in the export model before
 * the step runs.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using System.Xml.Linq;
using Xunit;

namespace NORRIDOR.Tests;

public class CorridorsTests
{
    /// <summary>"corridor/subcontainer/object name" → the object3D element.</summary>
    static Dictionary<string, XElement> Objects(XElement xml)
        => xml.Element("objectSection").Element("rootContainer").Elements("container")
            .SelectMany(c => c.Elements("container").SelectMany(s => s.Elements("object3D")
                .Select(o => (key: $"{c.Attribute("name").Value}/{s.Attribute("name").Value}/{o.Attribute("name").Value}", o))))
            .ToDictionary(x => x.key, x => x.o);

    /// <summary>A box solid of size 2 in model space with English corridor property sets.</summary>
    static Solid3d CorridorSolid(Drawing dwg, Point3d center, string corridor, string region, string code, string side)
    {
        // A box of size 2 spans center ±1 on each axis, so a centre at z = 1 gives a box from z =
        // 0 to z = 2, which the vertex check in the first test relies on.
        var solid = dwg.Box(2, center, "C-Solids");
        // The test expects CorridorName to pick the top container and RegionName to pick the
        // subcontainer the solid lands in.
        dwg.PropertySet(solid, CorridorsHandling.CorridorIdentityEN, ("CorridorName", corridor), ("RegionName", region));
        // CodeName and Side join with a space into the object name, so "Pave" and "Left" give
        // "Pave Left".
        dwg.PropertySet(solid, CorridorsHandling.CorridorShapeInfoEN, ("CodeName", code), ("Side", side));
        return solid;
    }

    [Fact]
    public void ExportsOneContainerPerCorridorWithRegionAndStationSubcontainers()
    {
        using var dwg = new Drawing();
        dwg.Layer("C-Solids", 90, 80, 70);
        var roadA = dwg.Add(new Corridor { Name = "Road A" });
        // This property set sits on the Corridor entity, not on a solid, yet "Project_Owner=City"
        // is expected among the Pave Left solid's properties.
        dwg.PropertySet(roadA, "Project", ("Owner", "City"));
        dwg.Add(new Corridor { Name = "Straße B" });
        var pave = CorridorSolid(dwg, new Point3d(0, 0, 1), "Road A", "R1", "Pave", "Left");
        dwg.PropertySet(pave, CorridorsHandling.CorridorModelInfoEN, ("Width", 3.5));
        CorridorSolid(dwg, new Point3d(4, 0, 1), "Road A", "R1", "Pave", "Right");
        CorridorSolid(dwg, new Point3d(8, 0, 1), "Road A", "R2", "Base", "Left");
        var segment = CorridorSolid(dwg, new Point3d(12, 0, 1), "Road A", "R2", "Kerb", "Right");
        // With start and end stations set, the test expects the solid in a subcontainer named
        // "0+100-0+200" instead of its region R2.
        dwg.PropertySet(segment, CorridorsHandling.SegmentedSolid, ("cpiStartStation", "0+100"), ("cpiEndStation", "0+200"));
        var german = dwg.Box(2, new Point3d(0, 10, 1), "C-Solids");
        dwg.PropertySet(german, CorridorsHandling.CorridorIdentityDE, ("3DProfilkörpername", "Straße B"), ("Bereichsname", "Bereich 1"));
        dwg.PropertySet(german, CorridorsHandling.CorridorShapeInfoDE, ("Codename", "Asphalt"), ("Seite", "Links"));
        // A box with no corridor property sets; the expected key list below has five entries and
        // none of them is this box.
        dwg.Box(2, new Point3d(0, 20, 1));

        // Drawing.Export writes an empty reference point file by default, so coordinates come out
        // unshifted.
        var xml = dwg.Export(CorridorsHandling.ExportCorridors);

        Assert.Equal(new[] { "Road A", "Straße B" }, xml.Element("objectSection").Element("rootContainer").Elements("container").Select(c => c.Attribute("name").Value));
        // two solids in one region make no other subcontainer: each id of the ID mapping is written in the file
        var written = xml.Descendants().Select(e => (string)e.Attribute("ID")).ToHashSet();
        Assert.All(xml.Element("IDMapping").Elements("ID"), id => Assert.Contains(id.Attribute("k").Value, written));
        var objects = Objects(xml);
        // The order counts: R2 keeps only "Base Left", because the segmented Kerb solid was moved
        // to its station subcontainer.
        Assert.Equal(new[] { "Road A/R1/Pave Left", "Road A/R1/Pave Right", "Road A/R2/Base Left", "Road A/0+100-0+200/Kerb Right", "Straße B/Bereich 1/Asphalt Links" }, objects.Keys);
        var triangles = Drawing.Triangles(xml, objects["Road A/R1/Pave Left"]);
        // A box has 6 faces and each is split into 2 triangles, giving 12.
        Assert.Equal(12, triangles.Count);
        // The box at (0,0,1) with size 2 has corners at x, y = ±1 and z = 0 or 2, which confirms
        // that no translation was applied.
        Assert.All(triangles.SelectMany(t => t), p => Assert.True(Math.Abs(p.X) == 1 && Math.Abs(p.Y) == 1 && (p.Z == 0 || p.Z == 2), p.ToString()));
        // The colour comes from layer C-Solids (90, 80, 70), not from the solid itself.
        Assert.Equal("90,80,70", Drawing.Colour(xml, objects["Road A/R1/Pave Left"]));
        // Names take the form "set_property": component type entries first, then the corridor's
        // own sets, then the solid's sets in the order they were attached; cpiExtID is filtered
        // out because its value is the per-object ID.
        Assert.Equal(new[]
        {
            "cpiComponentType=default", "norridor_c3d_ComponentType=corridor", "Project_Owner=City",
            "Corridor Identity_CorridorName=Road A", "Corridor Identity_RegionName=R1",
            "Corridor Shape Information_CodeName=Pave", "Corridor Shape Information_Side=Left", "Corridor Model Information_Width=3.5",
        }, Drawing.Properties(xml, objects["Road A/R1/Pave Left"]).Where(p => !p.StartsWith("cpiExtID")));
        // Segmented solid properties are written under the set name
        // CorridorSegmentedSolidProperties.
        Assert.Contains("CorridorSegmentedSolidProperties_cpiEndStation=0+200", Drawing.Properties(xml, objects["Road A/0+100-0+200/Kerb Right"]));
        // Corridor "Straße B" carries no property set of its own, so no Project entry appears
        // here.
        Assert.Equal(new[]
        {
            "cpiComponentType=default", "norridor_c3d_ComponentType=corridor",
            "3D-Profilkörper-ID_3DProfilkörpername=Straße B", "3D-Profilkörper-ID_Bereichsname=Bereich 1",
            "Informationen zur Profilart des 3D-Profilkörpers_Codename=Asphalt", "Informationen zur Profilart des 3D-Profilkörpers_Seite=Links",
        }, Drawing.Properties(xml, objects["Straße B/Bereich 1/Asphalt Links"]).Where(p => !p.StartsWith("cpiExtID")));
    }

    [Fact]
    public void AnUntickedRegionOrCorridorLeavesItsSolidsOut()
    {
        using var dwg = new Drawing();
        dwg.Add(new Corridor { Name = "Road A" });
        dwg.Add(new Corridor { Name = "Road B" });
        CorridorSolid(dwg, new Point3d(0, 0, 1), "Road A", "R1", "Pave", "Left");
        CorridorSolid(dwg, new Point3d(4, 0, 1), "Road A", "R2", "Pave", "Left");
        CorridorSolid(dwg, new Point3d(8, 0, 1), "Road B", "R1", "Pave", "Left");

        // The choose callback runs after the ExportModel is built and before the step, so changes
        // to Export flags decide what gets written.
        var xml = dwg.Export(CorridorsHandling.ExportCorridors, model =>
        {
            // Families follow the order in which the corridors were added.
            Assert.Equal(new[] { "Road A", "Road B" }, model.Families_Corridor.Select(f => f.Name));
            var family = model.Families_Corridor[0];
            // Members are the region names found on that corridor's solids.
            Assert.Equal(new[] { "R1", "R2" }, family.Members.Select(m => m.Name));
            // Clearing Export on a member drops only that region's solids.
            family.Members.Single(m => m.Name == "R2").Export = false;
            // Clearing Export on a family drops all of that corridor's solids, so Road B's R1
            // solid is left out as well.
            model.Families_Corridor[1].Export = false;
        });

        Assert.Equal(new[] { "Road A/R1/Pave Left" }, Objects(xml).Keys);
    }
}
