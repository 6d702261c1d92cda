/*
 * Tests the CPI XML writer directly, along with the reference point that shifts coordinates. The
 * writer tests build CpiContainer and CpiObject trees by hand and add them to a CpiContainerFile.
 * They write it through Drawing.Write and check the header, the ID mapping, the container tree,
 * materials, properties and the point, triangle and polyline data. The reference point tests cover
 * reading a JSON file that sits beside the drawing, falling back to the drawing's lower extents,
 * and saving a file then reading it back.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Xml.Linq;
using Xunit;

namespace NORRIDOR.Tests;

public class CpiFileTests
{
    /// <summary>
    /// XML Schema instance namespace, needed to read the noNamespaceSchemaLocation attribute.
    /// </summary>
    static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

    static Point3dCollection Ring(params Point3d[] points) => new Point3dCollection(points.Append(points[0]).ToArray());

    [Fact]
    public void WritesContainersObjectsPropertiesAndGeometry()
    {
        using var dwg = new Drawing();
        dwg.Box(2, new Point3d(101, 51, 1));
        var road = dwg.Layer("Road", 10, 20, 30);
        new CpiId();
        var top = new CpiContainer(CpiId.GetId(), "Ext A") { Name = "Test" };
        // CpiObjectName "S" becomes the object3D name; the line below has none and is expected to
        // be named "Item.4" after its ID.
        var solid = new CpiObject(CpiId.GetId(), "Solid 1") { objectType = CpiObjectType.Solids, CpiObjectName = "S" };
        solid.VertixofEachFace.Add(Ring(new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0)));
        solid.VertixofEachFace.Add(Ring(new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0)));
        // Colour index 256 with ByLayer means the material comes from layer Road, which gets
        // material ID 6 and is named after the layer.
        solid.SetLayerInfo(road, ObjectIdNull, dwg.Transaction, Color.FromColorIndex(ColorMethod.ByLayer, 256));
        solid.Properties.Add(new C3DSolidProperties { Name = "kind", Value = "slab" });
        // A double value with a unit is written as xs:double and carries a unit attribute.
        solid.Properties.Add(new C3DSolidProperties { Name = "area", ValueDouble = 1.5, Unit = "m2" });
        solid.Properties.Add(new C3DSolidProperties { Name = "count", ValueLong = 7 });
        // A long of 0 is still written, as "holes:xs:long:0" in the expected properties shows.
        solid.Properties.Add(new C3DSolidProperties { Name = "holes", ValueLong = 0 });
        top.Objects.Add(solid);
        var sub = new CpiContainer(CpiId.GetId(), "Sub 1") { Name = "Sub" };
        sub.Properties.Add(new C3DSolidProperties { Name = "note", Value = "inner" });
        sub.Properties.Add(new C3DSolidProperties { Name = "floors", ValueLong = 0 });
        // A closed line of three points is expected as polyline indices "0 1 2 0", with the first
        // index repeated to close it.
        var line = new CpiObject(CpiId.GetId(), "Line 1") { objectType = CpiObjectType.Lines, IsClosed = true };
        line.VertixofEachFace.Add(new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 0) }));
        // An explicit RGB colour gets its own material, named "1,2,3", with ID 7.
        line.SetLayerInfo(road, ObjectIdNull, dwg.Transaction, Color.FromRgb(1, 2, 3));
        sub.Objects.Add(line);
        top.SubContainers.Add(sub);
        var file = new CpiContainerFile();
        file.Add(top);

        var model = new ExportModel(Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument);
        var xml = Drawing.Write(file, model);

        // The drawing "Site Plan.dwg" gives project ID "Site_Plan", with the space turned into an
        // underscore, as the mapping values "Solid_1" and "Sub_1" also show.
        Assert.Equal("Site_Plan", (string)xml.Attribute("projectID"));
        Assert.Equal("[NORRIDOR-Civil3D-PlugIn][1.0.0.0, CPI V1.6]", (string)xml.Attribute("createdBy"));
        Assert.Equal("[Civil 3D Host][24.3]", (string)xml.Attribute("sourceApp"));
        Assert.Equal("c3d", (string)xml.Attribute("sourceAppKey"));
        Assert.Equal("1.6", (string)xml.Attribute("cpiversion"));
        Assert.Equal("CPI-Objects.xsd", (string)xml.Attribute(Xsi + "noNamespaceSchemaLocation"));
        Assert.Equal(new[] { "objectSection", "objectDataSection" }, xml.Element("content").Elements("section").Select(s => (string)s.Attribute("name")));

        // root (5), the solid (2), the line (4), the outer container (1), the inner container (3), then one material for the layer and one for the colour
        var ids = xml.Element("IDMapping").Elements("ID").Select(e => (string)e.Attribute("k") + "=" + (string)e.Attribute("v"));
        // Containers and objects use IDs 1 to 5, so the two materials continue at 6 and 7.
        Assert.Equal(new[] { "5=Site_Plan", "2=Solid_1", "3=Sub_1", "4=Line_1", "1=Ext_A", "6=Road", "7=1,2,3" }, ids);

        var section = xml.Element("objectSection");
        Assert.Equal("m", (string)section.Attribute("unit"));
        var root = section.Element("rootContainer");
        // The translation is the reference point negated: lower extents (100, 50, 0) are written
        // as "100 50 0".
        Assert.Equal(new[] { 100.0, 50, 0 }, ((string)root.Attribute("vTrans")).Split(' ').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)));
        var outer = root.Element("container");
        Assert.Equal("Test", (string)outer.Attribute("name"));
        Assert.Equal("false", (string)outer.Attribute("composite"));
        // matID links the object to its material, here 6 for layer Road.
        Assert.Equal("S|6", string.Join(",", outer.Elements("object3D").Select(o => (string)o.Attribute("name") + "|" + (string)o.Attribute("matID"))));
        var inner = outer.Element("container");
        Assert.Equal("Item.4|7", string.Join(",", inner.Elements("object3D").Select(o => (string)o.Attribute("name") + "|" + (string)o.Attribute("matID"))));
        Assert.Equal(new[] { "Road", "1,2,3" }, section.Element("materialSection").Elements("material").Select(m => (string)m.Attribute("name")));
        // The first material's diffuse colour is layer Road's RGB.
        Assert.Equal("10 20 30", string.Join(" ", new[] { "r", "g", "b" }.Select(c => (string)section.Element("materialSection").Element("material").Element("diff").Attribute(c))));

        // Flattens each property to refID:name:datatype:value:unit, so absent attributes show as
        // empty fields.
        var props = section.Element("propertySection").Elements("property")
            .Select(p => $"{p.Attribute("refID")?.Value}:{p.Attribute("name")?.Value}:{p.Attribute("datatype")?.Value}:{p.Value}:{p.Attribute("unit")?.Value}");
        // Each group opens with cpiExtID holding the object's or container's external ID, followed
        // by its own properties in the order they were added.
        Assert.Equal(new[]
        {
            "2:cpiExtID:xs:string:Solid_1:", "2:kind:xs:string:slab:", "2:area:xs:double:1.5:m2", "2:count:xs:long:7:", "2:holes:xs:long:0:",
            "4:cpiExtID:xs:string:Line_1:", "3:cpiExtID:xs:string:Sub_1:", "3:note:xs:string:inner:", "3:floors:xs:long:0:",
        }, props);

        var data = xml.Element("objectDataSection").Elements("data3D").ToDictionary(d => (string)d.Attribute("refID"));
        // Points are numbered from 0 and shared corners are written once: the two closed triangles
        // have 8 ring points but only 4 distinct corners.
        Assert.Equal(new[] { "0:0,0,0", "1:1,0,0", "2:1,1,0", "3:0,1,0" },
            data["2"].Elements("p").Select(p => $"{p.Attribute("nr").Value}:{p.Attribute("x").Value},{p.Attribute("y").Value},{p.Attribute("z").Value}"));
        // Triangles refer to those numbers: the first ring is 0 1 2 and the second is 0 2 3.
        Assert.Equal(new[] { "0 1 2", "0 2 3" }, data["2"].Element("solid").Element("face").Elements("t")
            .Select(t => $"{t.Attribute("p1").Value} {t.Attribute("p2").Value} {t.Attribute("p3").Value}"));
        var pl = data["4"].Element("pl");
        Assert.Equal("0 1 2 0", (string)pl.Attribute("points"));
        // Length counts the index entries, 4 for "0 1 2 0", not the 3 points written.
        Assert.Equal("4", (string)pl.Attribute("length"));
        Assert.Equal(3, data["4"].Elements("p").Count());

        // a file that cannot be written is an error for the caller
        Assert.ThrowsAny<IOException>(() => file.ToNorriDorFile(new FileInfo(Path.Combine(dwg.Folder, "missing", "out.xml")), "1.0.0.0", model));
    }

    /// <summary>
    /// Checks that a container nested two levels down, under a container that itself holds objects,
    /// is written with its own line and property.
    /// </summary>
    [Fact]
    public void ContainersBelowAContainerWithObjectsKeepTheirObjectsAndProperties()
    {
        using var dwg = new Drawing();
        // Every container here has an empty external ID; "Deep" is expected to show only
        // "level=Deep" and no cpiExtID entry.
        var top = new CpiContainer(CpiId.GetId(), "") { Name = "Top" };
        var middle = new CpiContainer(CpiId.GetId(), "") { Name = "Middle" };
        var deep = new CpiContainer(CpiId.GetId(), "") { Name = "Deep" };
        foreach (var container in new[] { middle, deep })
        {
            container.Properties.Add(new C3DSolidProperties { Name = "level", Value = container.Name });
            var line = new CpiObject(CpiId.GetId(), container.Name + " line") { objectType = CpiObjectType.Lines };
            line.VertixofEachFace.Add(new Point3dCollection(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0) }));
            container.Objects.Add(line);
        }
        middle.SubContainers.Add(deep);
        top.SubContainers.Add(middle);
        var file = new CpiContainerFile();
        file.Add(top);

        var xml = Drawing.Write(file, new ExportModel(Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument));

        // The object name "Deep line" is expected in the mapping as "Deep_line".
        Assert.Contains("Deep_line", xml.Element("IDMapping").Elements("ID").Select(e => (string)e.Attribute("v")));
        var deepXml = xml.Descendants("container").Single(c => (string)c.Attribute("name") == "Deep");
        Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0) }, Drawing.PointsOf(xml, deepXml.Element("object3D")));
        Assert.Equal(new[] { "level=Deep" }, Drawing.Properties(xml, deepXml));
    }

    /// <summary>
    /// Null object ID passed as SetLayerInfo's second argument in the first test.
    /// </summary>
    static readonly Autodesk.AutoCAD.DatabaseServices.ObjectId ObjectIdNull = Autodesk.AutoCAD.DatabaseServices.ObjectId.Null;

    [Fact]
    public void ReferencePointReadsTheDrawingsJsonFile()
    {
        using var dwg = new Drawing();
        var json = Path.Combine(dwg.Folder, "Site Plan_ReferencePoint.json");
        // The file is named after the drawing plus "_ReferencePoint.json" and sits in the
        // drawing's folder.
        File.WriteAllText(json, "{\"dx\": -1000.5, \"dy\": -2000, \"dz\": -3}");

        // With a null path the reference point looks for that default file beside the drawing.
        var point = new CPIReferencePoint(null, dwg.DwgPath);

        Assert.Equal(json, point.PathName);
        // The translation string negates the stored offsets: dx = -1000.5 is written as "1000.5",
        // while GetTranslationValue returns them as stored.
        Assert.Equal("1000.5 2000 3", point.GetTranslationString());
        Assert.Equal(new Point3d(-1000.5, -2000, -3), point.GetTranslationValue());
    }

    [Fact]
    public void ReferencePointWithoutFileTakesTheDrawingsLowerExtents()
    {
        using var dwg = new Drawing();
        // The boxes span x from 4 and y from 20 at their lowest, since each extends 1 from its
        // centre.
        dwg.Box(2, new Point3d(11, 21, 31));
        dwg.Box(2, new Point3d(5, 40, 0));

        var point = new CPIReferencePoint(Path.Combine(dwg.Folder, "missing.json"), dwg.DwgPath);

        Assert.Equal(Path.Combine(dwg.Folder, "Site Plan_ReferencePoint.json"), point.PathName);
        // dx and dy are the lower extents negated (-4, -20); dz is expected to be 0 even though
        // the second box reaches down to z = -1.
        Assert.Equal((-4, -20, 0), (point.dx, point.dy, point.dz));
        // The fallback computes the point but writes no file.
        Assert.False(File.Exists(point.PathName));
    }

    [Fact]
    public void ReferencePointIsSavedAndReadBack()
    {
        using var dwg = new Drawing();
        var point = new CPIReferencePoint(null, dwg.DwgPath) { dx = 1.25, dy = -2, dz = 3 };
        point.PathName = Path.Combine(dwg.Folder, "sub", "ref.json");
        // The "sub" folder does not exist yet, and the test expects Save to succeed anyway.
        point.Save();

        // An existing file given by path is used as is, whatever drawing path comes with it.
        var again = new CPIReferencePoint(point.PathName, Path.Combine(dwg.Folder, "other.dwg"));

        Assert.Equal(point.PathName, again.PathName);
        Assert.Equal((1.25, -2.0, 3.0), (again.dx, again.dy, again.dz));
    }
}
