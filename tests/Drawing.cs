using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Globalization;
using System.Xml.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NORRIDOR.Tests;

/// <summary>
/// A stand-in drawing, made the active document, in a folder of its own that holds an empty plan.dwg.
/// </summary>
public sealed class Drawing : IDisposable
{
    public Drawing(string name = "Site Plan.dwg")
    {
        Folder = Directory.CreateTempSubdirectory("norridor").FullName;
        DwgPath = Path.Combine(Folder, name);
        File.WriteAllText(DwgPath, "");
        Database = new Database();
        Application.DocumentManager.MdiActiveDocument = new Document(DwgPath, Database);
        Transaction = Database.TransactionManager.StartTransaction();
    }

    public string Folder { get; }
    public string DwgPath { get; }
    public Database Database { get; }
    public Transaction Transaction { get; }

    public BlockTableRecord ModelSpace
        => (BlockTableRecord)Transaction.GetObject(((BlockTable)Transaction.GetObject(Database.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

    public ObjectId Layer(string name, byte r, byte g, byte b)
        => ((LayerTable)Transaction.GetObject(Database.LayerTableId, OpenMode.ForWrite)).Add(new LayerTableRecord { Name = name, Color = Color.FromRgb(r, g, b) });

    public T Add<T>(T entity, string layer = "0") where T : Entity
    {
        entity.Layer = layer;
        ModelSpace.AppendEntity(entity);
        return entity;
    }

    /// <summary>A block definition holding the given entities.</summary>
    public ObjectId Block(string name, params Entity[] entities)
    {
        var block = new BlockTableRecord { Name = name };
        var id = ((BlockTable)Transaction.GetObject(Database.BlockTableId, OpenMode.ForWrite)).Add(block);
        foreach (var entity in entities) block.AppendEntity(entity);
        return id;
    }

    public Solid3d Box(double size, Point3d center, string layer = "0") => Add(NewBox(size, center), layer);

    public static Solid3d NewBox(double size, Point3d center, string layer = "0")
    {
        var box = new Solid3d { Layer = layer };
        box.CreateBox(size, size, size);
        box.TransformBy(Matrix3d.Displacement(center - Point3d.Origin));
        return box;
    }

    /// <summary>A COGO point in model space whose full description is its code.</summary>
    public Autodesk.Civil.DatabaseServices.CogoPoint Point(int number, string name, string code, Point3d location, string layer = "0")
        => Add(new Autodesk.Civil.DatabaseServices.CogoPoint
        {
            PointNumber = number, PointName = name, RawDescription = code, FullDescription = code,
            Easting = location.X, Northing = location.Y, Elevation = location.Z,
        }, layer);

    /// <summary>Attaches a property set of the named definition, made on first use, with the given values.</summary>
    public void PropertySet(DBObject obj, string name, params (string Property, object Value)[] values)
    {
        var definitions = new DictionaryPropertySetDefinitions(Database);
        var definition = definitions.Records.Select(id => (PropertySetDefinition)Transaction.GetObject(id, OpenMode.ForRead)).FirstOrDefault(d => d.Name == name);
        if (definition == null) definitions.AddNewRecord(name, definition = new PropertySetDefinition());
        foreach (var (property, _) in values)
            if (definition.Definitions.All(d => d.Name != property)) definition.Definitions.Add(new PropertyDefinition { Name = property });
        PropertyDataServices.AddPropertySet(obj, definition.ObjectId);
        var set = (PropertySet)Transaction.GetObject(PropertyDataServices.GetPropertySets(obj).Last(), OpenMode.ForWrite);
        foreach (var (property, value) in values) set.SetAt(set.PropertyNameToId(property), value);
    }

    /// <summary>Writes the file and reads it back.</summary>
    public static XElement Write(Model.Common.CpiContainerFile file, Model.Export.ExportModel model)
    {
        model.CpiFilePath = Path.Combine(Path.GetDirectoryName(model.ReferencePoint.PathName), "out.xml");
        file.ToNorriDorFile(new FileInfo(model.CpiFilePath), "1.0.0.0", model);
        return XElement.Load(model.CpiFilePath);
    }

    /// <summary>The object's points in the order of its polyline.</summary>
    public static List<Point3d> PointsOf(XElement xml, XElement obj)
    {
        double D(XElement p, string c) => double.Parse(p.Attribute(c).Value, CultureInfo.InvariantCulture);
        var data = xml.Element("objectDataSection").Elements("data3D").Single(d => d.Attribute("refID").Value == obj.Attribute("ID").Value);
        var points = data.Elements("p").ToDictionary(p => p.Attribute("nr").Value, p => new Point3d(D(p, "x"), D(p, "y"), D(p, "z")));
        return data.Element("pl").Attribute("points").Value.Split(' ').Select(n => points[n]).ToList();
    }

    /// <summary>The object's triangles, each as its three corner points.</summary>
    public static List<Point3d[]> Triangles(XElement xml, XElement obj)
    {
        var data = xml.Element("objectDataSection").Elements("data3D").Single(d => d.Attribute("refID").Value == obj.Attribute("ID").Value);
        var points = data.Elements("p").ToDictionary(p => p.Attribute("nr").Value, p => new Point3d((double)p.Attribute("x"), (double)p.Attribute("y"), (double)p.Attribute("z")));
        return data.Descendants("t").Select(t => new[] { "p1", "p2", "p3" }.Select(a => points[t.Attribute(a).Value]).ToArray()).ToList();
    }

    /// <summary>The object's properties as "name=value".</summary>
    public static List<string> Properties(XElement xml, XElement obj)
        => xml.Descendants("property").Where(p => p.Attribute("refID").Value == obj.Attribute("ID").Value)
            .Select(p => $"{p.Attribute("name").Value}={p.Value}").ToList();

    public static string Colour(XElement xml, XElement obj)
    {
        var diff = xml.Descendants("material").Single(m => m.Attribute("ID").Value == obj.Attribute("matID").Value).Element("diff");
        return $"{diff.Attribute("r").Value},{diff.Attribute("g").Value},{diff.Attribute("b").Value}";
    }

    public void Dispose()
    {
        Transaction.Dispose();
        Directory.Delete(Folder, true);
    }
}
