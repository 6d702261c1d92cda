/*
 * Exercises the block export. Each block name becomes a family, listed in the order its references
 * were added. A family defaults to Explode when a reference carries an attribute tagged exactly
 * VKZ_CIVIL3D or MARKIERUNG_CIVIL3D, and to a point otherwise. The chosen representation (exploded
 * parts, cube, tree or point) decides which object3D elements and properties appear under the
 * "Blocks" container. Positions are written relative to a reference point, the lower corner of the
 * exported extents, so the expected coordinates below are offsets from it.
 */
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using NORRIDOR.Model;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using Xunit;

namespace NORRIDOR.Tests;

public class BlocksTests
{
    /// <summary>
    /// Appends one attribute reference per (tag, text) pair, and a null text is allowed.
    /// </summary>
    static BlockReference Reference(Drawing dwg, ObjectId block, Point3d position, string layer = "0", params (string Tag, string Text)[] attributes)
    {
        var reference = dwg.Add(new BlockReference(position, block), layer);
        foreach (var (tag, text) in attributes)
            reference.AttributeCollection.AppendAttribute(new AttributeReference { Tag = tag, TextString = text });
        return reference;
    }

    [Fact]
    public void ExportsRoadSignsExplodedAndOtherBlocksAsTheirFamilyChose()
    {
        using var dwg = new Drawing();
        dwg.Layer("Red", 200, 0, 0);
        dwg.Layer("Blue", 0, 0, 200);
        dwg.Layer("Signs", 10, 20, 30);
        var sign = dwg.Block("SIGN", Drawing.NewBox(2, new Point3d(0, 0, 1), "Red"), Drawing.NewBox(1, new Point3d(0, 0, 2.5), "Blue"), new Line(Point3d.Origin, new Point3d(0, 0, 3)));
        Reference(dwg, sign, new Point3d(100, 50, 0), "Signs", ("VKZ_CIVIL3D", "205"));
        Reference(dwg, dwg.Block("LAMP"), new Point3d(110, 60, 5));
        // The attribute with null text is not written, so only "Owner=Town" appears among BENCH's
        // properties.
        Reference(dwg, dwg.Block("BENCH"), new Point3d(120, 70, 2), "Signs", ("Owner", "Town"), ("Note", null));
        Reference(dwg, dwg.Block("WELL"), new Point3d(130, 80, 0));
        var xml = dwg.Export(BlockHandling.ExportBlocks, model =>
        {
            Assert.Equal(new[] { "SIGN:Explode", "LAMP:CPIPOINT", "BENCH:CPIPOINT", "WELL:CPIPOINT" }, model.Families_Block.Select(f => $"{f.Name}:{f.SelectedvalueBlock}"));
            var lamps = model.Families_Block.Single(f => f.Name == "LAMP");
            lamps.SelectedvalueBlock = ExportableBlockType.CUBE;
            lamps.TextBoxValueBlock = 2;
            // WELL is unticked, so only three family containers are expected.
            model.Families_Block.Single(f => f.Name == "WELL").Export = false;
        }, atOrigin: false);

        var blocks = xml.Element("objectSection").Element("rootContainer").Element("container");
        Assert.Equal("Blocks", (string)blocks.Attribute("name"));
        Assert.Equal(new[] { "SIGN", "LAMP", "BENCH" }, blocks.Elements("container").Select(c => (string)c.Attribute("name")));
        // the reference point is the lower corner of the exploded block's extents, (99, 49)
        var exploded = blocks.Elements("container").First();
        Assert.Equal("true", (string)exploded.Attribute("composite"));
        Assert.Contains("VKZ_CIVIL3D=205", Drawing.Properties(xml, exploded));
        var parts = exploded.Elements("object3D").ToList();
        // The red box of size 2 about (0,0,1), placed at (100,50,0), spans x 99..101, y 49..51 and
        // z 0..2. Taken from the reference point (99,49), that gives 0..2 on every axis. The blue
        // box of size 1 gives 0.5..1.5 and 2..3. Each box has twelve triangles (six sides of two
        // each), takes its layer's colour, and the line yields no part.
        Assert.Equal(new[] { "Part_0 200,0,0 12 0..2 0..2 0..2", "Part_1 0,0,200 12 0.5..1.5 0.5..1.5 2..3" },
            parts.Select(o => $"{o.Attribute("name").Value} {Drawing.Colour(xml, o)} {Drawing.Triangles(xml, o).Count} {Drawing.Extents(xml, o)}"));
        // Exploding for export leaves the drawing unchanged: model space still holds just the four
        // references.
        Assert.Equal(4, dwg.ModelSpace.Count());

        var cube = blocks.Elements("container").ElementAt(1).Element("object3D");
        // The cube of size 2 is centred in x and y on the insertion point (110,60) and stands on z
        // = 5. It spans 109..111 and 59..61, which less (99,49) gives 10..12, and its z runs 5..7.
        Assert.Equal("10..12 10..12 5..7", Drawing.Extents(xml, cube));
        Assert.Contains("norridor_c3d_block_representationdimension=2", Drawing.Properties(xml, cube));

        var point = blocks.Elements("container").Last().Element("object3D");
        // A point block gives a zero-size extent at its insertion point less the reference point:
        // (120-99, 70-49, 2).
        Assert.Equal("21..21 21..21 2..2", Drawing.Extents(xml, point));
        Assert.Equal(new[] { "cpiComponentType=point", "norridor_c3d_ComponentType=block", "norridor_c3d_block_representation=point", "norridor_c3d_block_name=BENCH",
            "norridor_c3d_block_layer=Signs", "norridor_c3d_block_X=120", "norridor_c3d_block_Y=70", "norridor_c3d_block_Z=2", "Owner=Town" },
            Drawing.Properties(xml, point).Skip(1));
    }

    [Fact]
    public void TreeBlockIsACompositeOfCrownAndTrunkCarryingTheBlocksPropertySetOnce()
    {
        using var dwg = new Drawing();
        var oak = Reference(dwg, dwg.Block("OAK", Drawing.NewBox(1, new Point3d(0, 0, 0.5))), new Point3d(10, 20, 3));
        var set = new PropertySetDefinition();
        set.Definitions.Add(new PropertyDefinition { Name = "Age", DataType = DataType.Integer, DefaultData = 40 });
        new DictionaryPropertySetDefinitions(dwg.Database).AddNewRecord("Tree", set);
        // No value is ever set on the set, so the export reads the definition's default Age of 40.
        PropertyDataServices.AddPropertySet(oak, set.ObjectId);

        var xml = dwg.Export(BlockHandling.ExportBlocks, model =>
        {
            model.Families_Block[0].SelectedvalueBlock = ExportableBlockType.Tree;
            model.Families_Block[0].TextBoxValueBlock = 2;
        }, atOrigin: false);

        var tree = xml.Descendants("container").Single(c => (string)c.Attribute("name") == "OAK");
        Assert.Equal("true", (string)tree.Attribute("composite"));
        Assert.Contains("norridor_c3d_block_representation=tree", Drawing.Properties(xml, tree));
        // Exactly one "Tree_Age=40" pair is expected on the composite, even though it has two
        // parts.
        Assert.Single(Drawing.Properties(xml, tree), "Tree_Age=40");
        var parts = tree.Elements("object3D").ToList();
        Assert.Equal(new[] { "top", "base" }, parts.Select(o => (string)o.Attribute("name")));
        Assert.Contains("norridor_c3d_topdiameter=2", Drawing.Properties(xml, parts[0]));
        // the trunk stands on the insertion point; the reference point is the block's lower corner, (9.5, 19.5)
        Assert.Equal("0.3..0.7 0.3..0.7 3..7", Drawing.Extents(xml, parts[1]));
    }

    [Fact]
    public void OnlyAnExactRoadTagMakesABlockExplodeAndAnUntickedDrawingWritesNoBlocksContainer()
    {
        using var dwg = new Drawing();
        // The road tag is not the first attribute, yet MARK still defaults to Explode.
        Reference(dwg, dwg.Block("MARK"), new Point3d(0, 0, 0), "0", ("Owner", "Town"), ("MARKIERUNG_CIVIL3D", "Z1"));
        // The lower-case tag does not match, so LOWER stays a point.
        Reference(dwg, dwg.Block("LOWER"), new Point3d(1, 0, 0), "0", ("vkz_civil3d", "205"));
        var model = new ExportModel(CivilApplication.ActiveDocument);
        Assert.Equal(new[] { "MARK:Explode", "LOWER:CPIPOINT" }, model.Families_Block.Select(f => $"{f.Name}:{f.SelectedvalueBlock}"));
        model.Families_Block.ForEach(f => f.Export = false);

        var file = new CpiContainerFile();
        // Calls the block export directly with every family unticked, so the file gets no
        // container at all.
        BlockHandling.ExportBlocks(file, model);

        Assert.Empty(file.Containers);
    }
}
