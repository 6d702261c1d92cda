// Plays the host's part on the stand-in of its API: opens a drawing with lines, COGO points, corridor
// solids and a plain solid, builds the export model from the active Civil document and runs the export
// steps of CPIXMLEXPORT that are in the build, as the command does once its dialog is confirmed, then
// writes the CPI XML file.
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

var folder = Path.GetFullPath(args.Length > 0 ? args[0] : "example-output");
Directory.CreateDirectory(folder);
var dwgPath = Path.Combine(folder, "Example Site.dwg");
File.WriteAllText(dwgPath, "");

var db = new Database();
Application.DocumentManager.MdiActiveDocument = new Document(dwgPath, db);
using (var tr = db.TransactionManager.StartTransaction())
{
    var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
    layers.Add(new LayerTableRecord { Name = "Kerbs", Color = Color.FromRgb(200, 200, 200) });
    var space = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
    space.AppendEntity(new Line(new Point3d(1000, 2000, 10), new Point3d(1030, 2000, 10)) { Layer = "Kerbs" });
    var kerb = new Polyline { Layer = "Kerbs", Elevation = 10, Closed = true };
    kerb.AddVertexAt(0, new Point2d(1000, 2010), 0, 0, 0);
    kerb.AddVertexAt(1, new Point2d(1020, 2010), 0.5, 0, 0);
    kerb.AddVertexAt(2, new Point2d(1020, 2020), 0, 0, 0);
    space.AppendEntity(kerb);
    space.AppendEntity(new Circle(new Point3d(1040, 2015, 10), Vector3d.ZAxis, 3));
    int number = 1;
    foreach (var (code, x) in new[] { ("SHAFT", 1005.0), ("SHAFT", 1015.0), ("TREE", 1025.0) })
        space.AppendEntity(new CogoPoint { PointNumber = number, PointName = $"P{number++}", RawDescription = code, FullDescription = code, Easting = x, Northing = 2030, Elevation = 11 });

    // a corridor whose two regions each left a pavement solid tagged by its corridor property set, and a
    // plain solid (a wall) beside it
    layers.Add(new LayerTableRecord { Name = "Corridor", Color = Color.FromRgb(120, 120, 120) });
    layers.Add(new LayerTableRecord { Name = "Walls", Color = Color.FromRgb(180, 60, 40) });
    space.AppendEntity(new Corridor { Name = "Main Road" });
    var identity = new PropertySetDefinition();
    foreach (var name in new[] { "CorridorName", "RegionName", "CodeName", "Side" }) identity.Definitions.Add(new PropertyDefinition { Name = name });
    new DictionaryPropertySetDefinitions(db).AddNewRecord(CorridorsHandling.CorridorIdentityEN, identity);
    Solid3d Box(string layer, double x, double y, double z, Point3d center)
    {
        var solid = new Solid3d { Layer = layer };
        solid.CreateBox(x, y, z);
        solid.TransformBy(Matrix3d.Displacement(center - Point3d.Origin));
        space.AppendEntity(solid);
        return solid;
    }
    foreach (var (region, x) in new[] { ("Region 1", 1005.0), ("Region 2", 1015.0) })
    {
        var pavement = Box("Corridor", 10, 7, 0.3, new Point3d(x, 2050, 9.85));
        PropertyDataServices.AddPropertySet(pavement, identity.ObjectId);
        var set = (PropertySet)tr.GetObject(PropertyDataServices.GetPropertySets(pavement)[0], OpenMode.ForWrite);
        foreach (var (name, value) in new[] { ("CorridorName", "Main Road"), ("RegionName", region), ("CodeName", "Pave"), ("Side", "Left") })
            set.SetAt(set.PropertyNameToId(name), value);
    }
    Box("Walls", 20, 0.3, 2, new Point3d(1010, 2055, 11));
    tr.Commit();
}

var model = new ExportModel(CivilApplication.ActiveDocument) { CpiFilePath = Path.Combine(folder, "Example_Site.xml") };
var trees = model.Families_Point.Single(f => f.Name == "TREE");
trees.Selectedvalue = ExportablePointType.Tree;
trees.TextBoxValue = "4";

var file = new CpiContainerFile();
CorridorsHandling.ExportCorridors(file, model);
LinesHandling.ExportLines(file, model);
PointHandling.ExportPoints(file, model);
SolidsHandling.ExportSolids(file, model);
file.ToNorriDorFile(new FileInfo(model.CpiFilePath), typeof(ExportModel).Assembly.GetName().Version.ToString(), model);
Console.WriteLine($"{model.CpiFilePath}: {file.Containers.Count} containers, reference point {model.ReferencePoint.PathName}");
