// Plays the host's part on the stand-in of its API: opens a drawing with lines, COGO points and block
// references, builds the export model from the active Civil document and runs the export steps of
// CPIXMLEXPORT that are in the build, as the command does once its dialog is confirmed, then writes the
// CPI XML file.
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
    layers.Add(new LayerTableRecord { Name = "Signs", Color = Color.FromRgb(220, 30, 30) });
    var blocks = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
    ObjectId Block(string name, params Entity[] entities)
    {
        var block = new BlockTableRecord { Name = name };
        var id = blocks.Add(block);
        foreach (var entity in entities) block.AppendEntity(entity);
        return id;
    }
    var post = new Solid3d { Layer = "Kerbs" };
    post.CreateBox(0.1, 0.1, 2);
    post.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, 1)));
    var plate = new Solid3d { Layer = "Signs" };
    plate.CreateBox(0.6, 0.05, 0.6);
    plate.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, 2.3)));
    var sign = space.AppendEntity(new BlockReference(new Point3d(1010, 2005, 10), Block("SIGN", post, plate)));
    ((BlockReference)tr.GetObject(sign, OpenMode.ForWrite)).AttributeCollection.AppendAttribute(new AttributeReference { Tag = "VKZ_CIVIL3D", TextString = "205" });
    var lamp = Block("LAMP");
    foreach (var x in new[] { 1000.0, 1030.0 })
        space.AppendEntity(new BlockReference(new Point3d(x, 2025, 10), lamp));
    space.AppendEntity(new BlockReference(new Point3d(1035, 2030, 10), Block("BENCH")));
    tr.Commit();
}

var model = new ExportModel(CivilApplication.ActiveDocument) { CpiFilePath = Path.Combine(folder, "Example_Site.xml") };
var trees = model.Families_Point.Single(f => f.Name == "TREE");
trees.Selectedvalue = ExportablePointType.Tree;
trees.TextBoxValue = "4";
var lamps = model.Families_Block.Single(f => f.Name == "LAMP");
lamps.SelectedvalueBlock = ExportableBlockType.CUBE;
lamps.TextBoxValueBlock = 0.5;

var file = new CpiContainerFile();
LinesHandling.ExportLines(file, model);
PointHandling.ExportPoints(file, model);
Blockhandling.ExportBlocks(file, model);
file.ToNorriDorFile(new FileInfo(model.CpiFilePath), typeof(ExportModel).Assembly.GetName().Version.ToString(), model);
Console.WriteLine($"{model.CpiFilePath}: {file.Containers.Count} containers, reference point {model.ReferencePoint.PathName}");
