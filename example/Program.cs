// Plays the host's part on the stand-in of its API: opens a drawing with lines, COGO points and an
// alignment, builds the export model from the active Civil document and runs the export steps of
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
    var axis = new Alignment { Name = "Axis 1", Description = "Access road", StyleName = "Design", Layer = "Kerbs" };
    space.AppendEntity(axis);
    axis.Entities.AddFixedLine(new Point3d(1000, 2040, 0), new Point3d(1020, 2040, 0));
    axis.Entities.AddFixedCurve(new Point3d(1020, 2040, 0), new Point3d(1020 + 20 * Math.Sin(Math.PI / 4), 2060 - 20 * Math.Cos(Math.PI / 4), 0), new Point3d(1040, 2060, 0));
    axis.Entities.AddFixedLine(new Point3d(1040, 2060, 0), new Point3d(1040, 2080, 0));
    tr.Commit();
}

var model = new ExportModel(CivilApplication.ActiveDocument) { CpiFilePath = Path.Combine(folder, "Example_Site.xml") };
var trees = model.Families_Point.Single(f => f.Name == "TREE");
trees.Selectedvalue = ExportablePointType.Tree;
trees.TextBoxValue = "4";

var file = new CpiContainerFile();
LinesHandling.ExportLines(file, model);
PointHandling.ExportPoints(file, model);
AlignmentHandling.ExportAlignments(file, model);
file.ToNorriDorFile(new FileInfo(model.CpiFilePath), typeof(ExportModel).Assembly.GetName().Version.ToString(), model);
Console.WriteLine($"{model.CpiFilePath}: {file.Containers.Count} containers, reference point {model.ReferencePoint.PathName}");
