/*
 * Checks the point export and the export model it reads from. The tests create COGO points with
 * codes, layers, styles, user-defined properties and property sets. Some tests change the model's
 * per-code families in a callback before exporting. They then inspect the XML: one container per
 * exported code inside "Points", a material per layer, the property strings, and the geometry of
 * point, tree and cube representations. Other tests check how the model drops duplicate point
 * numbers and that unticking every code writes nothing.
 */
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using NORRIDOR.Model;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using Xunit;

namespace NORRIDOR.Tests;

public class PointsTests
{
    [Fact]
    public void ExportsPointsByCodeAsCpiPointsAndTrees()
    {
        using var dwg = new Drawing();
        dwg.Layer("Shafts", 10, 20, 30);
        // The UDP is registered on the document before any point receives a value for it.
        var owner = new UDPString { Name = "Owner" };
        CivilApplication.ActiveDocument.PointUDPs.Add(owner);
        var s1 = dwg.Point(1, "S1", "SHAFT", new Point3d(100, 50, 2), "Shafts");
        // Only S1 gets a style, so S2 is expected to carry no style property.
        s1.StyleId = PointStyle.Add(dwg.Database, "Manhole");
        s1.SetUDPValue(owner, "City");
        dwg.Point(2, "S2", "SHAFT", new Point3d(104, 53, 3), "Shafts").SetUDPValue(owner, "Utility");
        var t1 = dwg.Point(3, "T1", "TREE", new Point3d(110, 60, 1));
        t1.SetUDPValue(owner, "Park");
        // The "Tree" property set definition is registered in the drawing and attached to T1; its
        // Age defaults to 12 and must appear exactly once as Tree_Age=12.
        var set = new PropertySetDefinition();
        set.Definitions.Add(new PropertyDefinition { Name = "Age", DataType = DataType.Integer, DefaultData = 12 });
        new DictionaryPropertySetDefinitions(dwg.Database).AddNewRecord("Tree", set);
        PropertyDataServices.AddPropertySet(t1, set.ObjectId);
        dwg.Point(4, "F1", "FENCE", new Point3d(120, 70, 0)).SetUDPValue(owner, "Town");
        // The callback edits the model before export. TREE points become trees of dimension 2 and
        // the FENCE code is unticked, so only SHAFT and TREE containers appear.
        var xml = dwg.Export(PointHandling.ExportPoints, model =>
        {
            var trees = model.Families_Point.Single(f => f.Name == "TREE");
            trees.Selectedvalue = ExportablePointType.Tree;
            trees.TextBoxValue = "2";
            model.Families_Point.Single(f => f.Name == "FENCE").Export = false;
        }, atOrigin: false);

        var points = xml.Element("objectSection").Element("rootContainer").Element("container");
        Assert.Equal("Points", (string)points.Attribute("name"));
        Assert.Equal(new[] { "SHAFT", "TREE" }, points.Elements("container").Select(c => (string)c.Attribute("name")));

        var shafts = points.Elements("container").First().Elements("object3D").ToList();
        Assert.Equal(new[] { "S1", "S2" }, shafts.Select(o => (string)o.Attribute("name")));
        // The object's matID links it to a material named after its layer, with the layer's RGB as
        // its diffuse colour.
        var material = xml.Descendants("material").Single(m => (string)m.Attribute("ID") == (string)shafts[0].Attribute("matID"));
        Assert.Equal("Shafts 10 20 30", $"{material.Attribute("name").Value} {material.Element("diff").Attribute("r").Value} {material.Element("diff").Attribute("g").Value} {material.Element("diff").Attribute("b").Value}");
        Assert.Equal(new[]
        {
            $"cpiExtID=Site_Plan::Points_SHAFT_S1_{s1.ObjectId.Handle.Value}", "cpiComponentType=point", "norridor_c3d_ComponentType=point",
            "norridor_c3d_point_name=S1", "norridor_c3d_point_number=1", "norridor_c3d_point_code=SHAFT", "norridor_c3d_point_codedescription=SHAFT",
            "norridor_c3d_point_style=Manhole", "norridor_c3d_point_layer=Shafts", "norridor_c3d_point_representationtype=Point",
            "norridor_c3d_point_X=100", "norridor_c3d_point_Y=50", "norridor_c3d_point_Z=2", "Owner=City",
        }, Drawing.Properties(xml, shafts[0]));
        // the reference point is the drawing's lower extents, (100, 50)
        Assert.Equal(new[] { new Point3d(0, 0, 2) }, Drawing.Vertices(xml, shafts[0]));
        Assert.DoesNotContain(Drawing.Properties(xml, shafts[1]), p => p.StartsWith("norridor_c3d_point_style"));

        // A tree is written as a composite container named after the point. The point's own
        // properties sit on this container, and the two parts are object3D elements inside it.
        var tree = points.Elements("container").Last().Element("container");
        Assert.Equal("T1 true", $"{tree.Attribute("name").Value} {tree.Attribute("composite").Value}");
        Assert.Contains("norridor_c3d_point_representationtype=tree", Drawing.Properties(xml, tree));
        Assert.Contains("norridor_c3d_point_representationdimension=2", Drawing.Properties(xml, tree));
        Assert.Contains("Owner=Park", Drawing.Properties(xml, tree));
        Assert.Single(Drawing.Properties(xml, tree), "Tree_Age=12");
        var parts = tree.Elements("object3D").ToList();
        Assert.Equal(new[] { "top", "base" }, parts.Select(o => (string)o.Attribute("name")));
        // Skip(2) passes over the first two properties of each part. For dimension 2, the top
        // diameter is 2, the base diameters are 0.2 and 0.1, and the base height is 4.
        Assert.Equal(new[] { "norridor_c3d_ComponentType=treetop", "norridor_c3d_topdiameter=2" }, Drawing.Properties(xml, parts[0]).Skip(2));
        Assert.Equal(new[] { "norridor_c3d_ComponentType=treebase", "norridor_c3d_basebuttomdiameter=0.2", "norridor_c3d_basetopdiameter=0.1", "norridor_c3d_baseheight=4" },
            Drawing.Properties(xml, parts[1]).Skip(2));
        // the base stands on the point and the top sits above it
        Assert.Equal(1, Drawing.Vertices(xml, parts[1]).Min(p => p.Z));
        Assert.True(Drawing.Vertices(xml, parts[0]).Min(p => p.Z) > 1);
    }

    [Fact]
    public void ModelKeepsTheFirstPointOfEachNumberAndOneFamilyPerCode()
    {
        using var dwg = new Drawing();
        // Points A and B share number 7, so only A is kept. B's code Y therefore yields no family,
        // which leaves one family X, ticked by default, and every kept point starts as CPIPOINT.
        dwg.Point(7, "A", "X", new Point3d(0, 0, 0));
        dwg.Point(7, "B", "Y", new Point3d(1, 0, 0));
        dwg.Point(8, "C", "X", new Point3d(2, 0, 0));

        var model = new ExportModel(CivilApplication.ActiveDocument);

        Assert.Equal(new[] { "A:X:CPIPOINT", "C:X:CPIPOINT" }, model.Points.Select(p => $"{p.Name}:{p.CodeName}:{p.Type}"));
        Assert.Equal(new[] { "X:True" }, model.Families_Point.Select(f => $"{f.Name}:{f.Export}"));
    }

    [Fact]
    public void CubeStandsOnThePointAndANaNElevationCountsAsZero()
    {
        using var dwg = new Drawing();
        // The NaN elevation is expected to be written as Z=0, and the cube to start at Z 0.
        dwg.Point(1, "C1", "BOX", new Point3d(10, 20, double.NaN));

        var xml = dwg.Export(PointHandling.ExportPoints, model =>
        {
            // Only one code exists, so Families_Point[0] is the BOX family.
            model.Families_Point[0].Selectedvalue = ExportablePointType.CUBE;
            model.Families_Point[0].TextBoxValue = "2.5";
        }, atOrigin: false);

        var cube = xml.Descendants("object3D").Single();
        Assert.Contains("norridor_c3d_point_representationtype=cube", Drawing.Properties(xml, cube));
        Assert.Contains("norridor_c3d_point_representationdimension=2.5", Drawing.Properties(xml, cube));
        Assert.Contains("norridor_c3d_point_Z=0", Drawing.Properties(xml, cube));
        // A cube of side 2.5 spans X -1.25 to 1.25 around the shifted point and rises from Z 0 to
        // 2.5.
        var p = Drawing.Vertices(xml, cube);
        // shifted by the reference point (10, 20)
        Assert.Equal((-1.25, 1.25, 0, 2.5), (p.Min(v => v.X), p.Max(v => v.X), p.Min(v => v.Z), p.Max(v => v.Z)));
    }

    [Fact]
    public void UserDefinedPropertiesKeepTheirKind()
    {
        using var dwg = new Drawing();
        var point = dwg.Point(1, "P1", "X", new Point3d(0, 0, 0));
        // The five UDP kinds are paired by index with values of matching type.
        UDP[] udps = { new UDPString { Name = "Owner" }, new UDPEnumeration { Name = "Kind" }, new UDPDouble { Name = "Depth" }, new UDPInteger { Name = "Count" }, new UDPBoolean { Name = "Checked" } };
        object[] values = { "City", "Oak", 1.5, 3, true };
        for (int i = 0; i < udps.Length; i++)
        {
            CivilApplication.ActiveDocument.PointUDPs.Add(udps[i]);
            point.SetUDPValue(udps[i], values[i]);
        }

        var xml = dwg.Export(PointHandling.ExportPoints, atOrigin: false);

        // String and enumeration values, and booleans written as True, are typed xs:string.
        // Doubles map to xs:double and integers to xs:long. TakeLast(5) keeps only the UDP entries
        // that follow the built-in point properties.
        Assert.Equal(new[] { "Owner=City xs:string", "Kind=Oak xs:string", "Depth=1.5 xs:double", "Count=3 xs:long", "Checked=True xs:string" },
            Drawing.Properties(xml, xml.Descendants("object3D").Single(), "datatype").TakeLast(5));
    }

    [Fact]
    public void NoPointsContainerWhenEveryCodeIsUnticked()
    {
        using var dwg = new Drawing();
        dwg.Point(1, "P1", "X", new Point3d(0, 0, 0));
        var model = new ExportModel(CivilApplication.ActiveDocument);
        model.Families_Point[0].Export = false;
        var file = new CpiContainerFile();

        // The exporter is called directly on a fresh file. With the only code unticked, the file
        // is expected to end up with no container.
        PointHandling.ExportPoints(file, model);

        Assert.Empty(file.Containers);
    }
}
