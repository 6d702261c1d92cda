// Plays the host's part on the stand-in of its API: opens a drawing with lines, COGO points and a map of GIS
// layers, builds the export model from the active Civil document and runs the export steps of CPIXMLEXPORT
// that are in the build, as the command does once its dialog is confirmed, then writes the CPI XML file.
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using NORRIDOR.Model;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using OSGeo.MapGuide;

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
    tr.Commit();
}

// The map: a parcel layer filled green, a road line layer in blue and a layer of tree points.
string Definition(string style) => "<LayerDefinition version=\"1.3.0\"><VectorLayerDefinition><VectorScaleRange>" + style + "</VectorScaleRange></VectorLayerDefinition></LayerDefinition>";
AcMapLayer MapLayer(string name, string style, params MgPropertyDefinition[] properties)
{
    var layer = new AcMapLayer { Name = name, FeatureSourceId = $"Library://{name}.FeatureSource", FeatureClassName = $"Default:{name}", ClassDefinition = new MgClassDefinition(properties), LayerDefinitionContent = Definition(style) };
    AcMapMap.GetCurrentMap().GetLayers().Add(layer);
    return layer;
}
var parcels = MapLayer("Parcels", "<AreaTypeStyle><AreaRule><AreaSymbolization2D><Fill><ForegroundColor>FF60B040</ForegroundColor></Fill><Stroke><Color>FF000000</Color></Stroke></AreaSymbolization2D></AreaRule></AreaTypeStyle>",
    new MgDataPropertyDefinition("OWNER", MgPropertyType.String), new MgDataPropertyDefinition("AREA", MgPropertyType.Double));
parcels.AddFeature(new MgPolygon(new MgCoordinate(1000, 2040), new MgCoordinate(1020, 2040), new MgCoordinate(1020, 2060), new MgCoordinate(1000, 2060), new MgCoordinate(1000, 2040)), ("OWNER", "Town"), ("AREA", 400.0));
MapLayer("Roads", "<LineTypeStyle><LineRule><LineSymbolization2D><Color>FF2040C0</Color></LineSymbolization2D></LineRule></LineTypeStyle>", new MgDataPropertyDefinition("NAME", MgPropertyType.String))
    .AddFeature(new MgLineString(new MgCoordinate(1000, 2070), new MgCoordinate(1040, 2070)), ("NAME", "High Street"));
var gisTrees = MapLayer("Street trees", "<PointTypeStyle><PointRule><PointSymbolization2D><Mark><Fill><ForegroundColor>FF208020</ForegroundColor></Fill></Mark></PointSymbolization2D></PointRule></PointTypeStyle>",
    new MgDataPropertyDefinition("SPECIES", MgPropertyType.String));
gisTrees.AddFeature(new MgPoint(new MgCoordinate(1010, 2075, 10)), ("SPECIES", "Lime"));
gisTrees.AddFeature(new MgPoint(new MgCoordinate(1030, 2075, 10)), ("SPECIES", "Oak"));

var model = new ExportModel(CivilApplication.ActiveDocument) { CpiFilePath = Path.Combine(folder, "Example_Site.xml") };
var trees = model.Families_Point.Single(f => f.Name == "TREE");
trees.Selectedvalue = ExportablePointType.Tree;
trees.TextBoxValue = "4";
var streetTrees = model.Families_GIS.Single(f => f.Name == "Street trees");
streetTrees.SelectedvalueGIS = ExportablePointType.Tree;
streetTrees.TextBoxValueGIS = 5;

var file = new CpiContainerFile();
LinesHandling.ExportLines(file, model);
PointHandling.ExportPoints(file, model);
GISHandling.ExportGISData(file, model);
file.ToNorriDorFile(new FileInfo(model.CpiFilePath), typeof(ExportModel).Assembly.GetName().Version.ToString(), model);
Console.WriteLine($"{model.CpiFilePath}: {file.Containers.Count} containers, reference point {model.ReferencePoint.PathName}");
