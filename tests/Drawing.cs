using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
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

    /// <summary>
    /// Runs one export step on this drawing, made the way the command makes it, after the test's choices, and
    /// reads the file back; the reference point is the origin or, where not asked for, the drawing's lower extents.
    /// </summary>
    public XElement Export(Action<Model.Common.CpiContainerFile, Model.Export.ExportModel> step, Action<Model.Export.ExportModel> choose = null, bool atOrigin = true)
    {
        if (atOrigin) File.WriteAllText(Path.Combine(Folder, Path.GetFileNameWithoutExtension(DwgPath) + "_ReferencePoint.json"), "{}");
        var model = new Model.Export.ExportModel(Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument);
        choose?.Invoke(model);
        var file = new Model.Common.CpiContainerFile();
        step(file, model);
        return Write(file, model);
    }

    /// <summary>Writes the file and reads it back.</summary>
    public static XElement Write(Model.Common.CpiContainerFile file, Model.Export.ExportModel model)
    {
        model.CpiFilePath = Path.Combine(Path.GetDirectoryName(model.ReferencePoint.PathName), "out.xml");
        file.ToNorriDorFile(new FileInfo(model.CpiFilePath), "1.0.0.0", model);
        return XElement.Load(model.CpiFilePath);
    }

    static XElement Data(XElement xml, XElement obj)
        => xml.Element("objectDataSection").Elements("data3D").Single(d => d.Attribute("refID").Value == obj.Attribute("ID").Value);

    static Dictionary<string, Point3d> Numbered(XElement data)
        => data.Elements("p").ToDictionary(p => p.Attribute("nr").Value, p => new Point3d((double)p.Attribute("x"), (double)p.Attribute("y"), (double)p.Attribute("z")));

    /// <summary>The object's numbered points.</summary>
    public static List<Point3d> Vertices(XElement xml, XElement obj) => Numbered(Data(xml, obj)).Values.ToList();

    /// <summary>The span of the object's points on each axis, as "x0..x1 y0..y1 z0..z1" to 9 decimals.</summary>
    public static string Extents(XElement xml, XElement obj)
    {
        var points = Vertices(xml, obj);
        string Span(Func<Point3d, double> c) => FormattableString.Invariant($"{Math.Round(points.Min(c), 9)}..{Math.Round(points.Max(c), 9)}");
        return $"{Span(p => p.X)} {Span(p => p.Y)} {Span(p => p.Z)}";
    }

    /// <summary>The object's points in the order of its polyline.</summary>
    public static List<Point3d> PointsOf(XElement xml, XElement obj)
    {
        var data = Data(xml, obj);
        var points = Numbered(data);
        return data.Element("pl").Attribute("points").Value.Split(' ').Select(n => points[n]).ToList();
    }

    /// <summary>The triangles of the object's solid (of its bare face for a surface), each as its three corner points.</summary>
    public static List<Point3d[]> Triangles(XElement xml, XElement obj, bool surface = false)
    {
        var data = Data(xml, obj);
        var points = Numbered(data);
        return (surface ? data : data.Element("solid")).Element("face").Elements("t")
            .Select(t => new[] { "p1", "p2", "p3" }.Select(a => points[t.Attribute(a).Value]).ToArray()).ToList();
    }

    /// <summary>The object's properties as "name=value", each followed by the values of those of the given attributes it has.</summary>
    public static List<string> Properties(XElement xml, XElement obj, params string[] attributes)
        => xml.Descendants("property").Where(p => p.Attribute("refID").Value == obj.Attribute("ID").Value)
            .Select(p => $"{p.Attribute("name").Value}={p.Value}" + string.Concat(attributes.Select(a => p.Attribute(a) is { } v ? " " + v.Value : ""))).ToList();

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
