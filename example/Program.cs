// Plays the host's part on the stand-in of its API: opens a drawing with one or two objects of each category,
// loads the add-in as the host does, builds the export model from the active Civil document and runs what
// CPIXMLEXPORT runs once its dialog returns true: every export step in the command's order, then the file with
// the add-in's version, written to the path given on the command line. It prints that path and the number of
// objects under each top-level container.
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using AutoCAD.Extensions.DatabaseServices;
using NORRIDOR;
using NORRIDOR.Model;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using OSGeo.MapGuide;
using System.Reflection;

// The first argument names the output file, else example-output/Example_Site.xml under the current
// directory. GetFullPath makes the path absolute, so GetDirectoryName returns the folder.
// CreateDirectory makes any missing folders and does nothing if the folder exists.
var cpiPath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine("example-output", "Example_Site.xml"));
var folder = Path.GetDirectoryName(cpiPath);
Directory.CreateDirectory(folder);
// The drawing file sits beside the output and stays empty. The objects below go only into the
// in-memory database, and the document just carries this path.
var dwgPath = Path.Combine(folder, "Example Site.dwg");
File.WriteAllText(dwgPath, "");

var db = new Database();
// This must come before the transaction: Site.Create, the implied selection and the export model
// all reach this document through the active document.
Application.DocumentManager.MdiActiveDocument = new Document(dwgPath, db);
// One transaction creates every object, and every GetObject below opens through it. Nothing is
// kept until the Commit at its end.
using (var tr = db.TransactionManager.StartTransaction())
{
    // The layer table stays open for write, because each category of objects adds its own layer
    // with its own colour just before it.
    var layers = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
    layers.Add(new LayerTableRecord { Name = "Kerbs", Color = Color.FromRgb(200, 200, 200) });
    // Model space is found through the block table's ModelSpace entry and opened for write, so the
    // entities below can be appended to it.
    var space = (BlockTableRecord)tr.GetObject(((BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
    space.AppendEntity(new Line(new Point3d(1000, 2000, 10), new Point3d(1030, 2000, 10)) { Layer = "Kerbs" });
    var kerb = new Polyline { Layer = "Kerbs", Elevation = 10, Closed = true };
    kerb.AddVertexAt(0, new Point2d(1000, 2010), 0, 0, 0);
    // A bulge of 0.5 turns the segment from this vertex to the next into an arc instead of a
    // straight edge. By the bulge rule (tan of a quarter of the included angle), the included
    // angle is 4·atan(0.5), about 106°, over the 10-unit chord.
    kerb.AddVertexAt(1, new Point2d(1020, 2010), 0.5, 0, 0);
    kerb.AddVertexAt(2, new Point2d(1020, 2020), 0, 0, 0);
    space.AppendEntity(kerb);
    space.AppendEntity(new Circle(new Point3d(1040, 2015, 10), Vector3d.ZAxis, 3));
    int number = 1;
    foreach (var (code, x) in new[] { ("SHAFT", 1005.0), ("SHAFT", 1015.0), ("TREE", 1025.0) })
        space.AppendEntity(new CogoPoint { PointNumber = number, PointName = $"P{number++}", RawDescription = code, FullDescription = code, Easting = x, Northing = 2030, Elevation = 11 });
    layers.Add(new LayerTableRecord { Name = "Terrain", Color = Color.FromRgb(120, 160, 60) });
    Point3d[] T(Point3d a, Point3d b, Point3d c) => new[] { a, b, c };
    // These are the corners of a 40 by 40 square, at heights 9, 10, 12 and 11.
    Point3d a = new(1000, 2000, 9), b = new(1040, 2000, 10), c = new(1040, 2040, 12), d = new(1000, 2040, 11);
    // The triangles a-b-c and a-c-d split the square along the diagonal a-c, so the ground covers
    // it all.
    var ground = new TinSurface(T(a, b, c), T(a, c, d)) { Name = "Existing ground", Description = "survey", StyleName = "Contours", Layer = "Terrain" };
    space.AppendEntity(ground);
    // The design surface is one triangle, with corner a raised from 9 to 10.
    var design = new TinSurface(T(a + Vector3d.ZAxis, b, c)) { Name = "Design", StyleName = "Border", Layer = "Terrain" };
    space.AppendEntity(design);
    // The volume surface refers to both surfaces by id, so they are appended first to get their
    // ObjectIds. Its heights are design minus ground: 10−9=1 at a, 10−10=0 at b and 12−12=0 at c.
    space.AppendEntity(new TinVolumeSurface(ground.ObjectId, design.ObjectId, T(new(1000, 2000, 1), new(1040, 2000, 0), new(1040, 2040, 0))) { Name = "Ground to design", Layer = "Terrain" });
    layers.Add(new LayerTableRecord { Name = "Networks", Color = Color.FromRgb(0, 90, 200) });
    // CreateBox centres the box on the origin, and the displacement then moves that centre to at.
    // For example, the 20-long pipe body at x 1010 spans x 1000 to 1020.
    Solid3d Body(double x, double y, double z, Point3d at)
    {
        var body = new Solid3d();
        body.CreateBox(x, y, z);
        body.TransformBy(Matrix3d.Displacement(at - Point3d.Origin));
        return body;
    }
    // Each part names its network through NetworkId, which is the id returned here.
    var storm = Network.Add(db, "Storm 1");
    // The diameters agree: inner 0.3 plus two walls of 0.05 gives the outer 0.4.
    space.AppendEntity(new Pipe(Body(20, 0.4, 0.4, new Point3d(1010, 2040, 8))) { NetworkId = storm, Layer = "Networks", Name = "Pipe 1", StyleName = "Concrete",
        Material = "Concrete", CrossSectionalShape = SweptShapeType.Circular, InnerDiameterOrWidth = 0.3, OuterDiameterOrWidth = 0.4, WallThickness = 0.05,
        Length3DCenterToCenter = 20, Length3DToInsideEdge = 19 });
    // The structure body is 2.5 high around z 8.75, so it spans z 7.5 to 10. It stands at x 1000,
    // the pipe's start end.
    space.AppendEntity(new Structure(Body(1.2, 1.2, 2.5, new Point3d(1000, 2040, 8.75))) { NetworkId = storm, Layer = "Networks", Name = "Manhole 1",
        StyleName = "Manhole", Material = "Concrete", BoundingShape = BoundingShapeType.Cylinder, DiameterOrWidth = 1.2, Height = 2.5, WallThickness = 0.1 });
    var water = PressurePipeNetwork.Add(db, "Water");
    // The main runs 20 units along y 2050, from the elbow at its start to the valve at its end.
    // With outer 0.2 and wall 0.02, its inner diameter is 0.16.
    var main = new PressurePipe(Body(20, 0.2, 0.2, new Point3d(1010, 2050, 9))) { NetworkId = water, Layer = "Networks", Name = "Main 1", StyleName = "PE",
        Material = "PE", StartPoint = new Point3d(1000, 2050, 9), EndPoint = new Point3d(1020, 2050, 9), OuterDiameter = 0.2, WallThickness = 0.02, NominalDiameter = 0.18 };
    // The part data carries a separate ID_MATERIAL entry beside Material.
    main.PartData.Add("ID_MATERIAL", "PE 100");
    space.AppendEntity(main);
    space.AppendEntity(new PressureFitting(Body(0.4, 0.4, 0.4, new Point3d(1000, 2050, 9))) { NetworkId = water, Layer = "Networks", Name = "Elbow 1", Location = new Point3d(1000, 2050, 9) });
    space.AppendEntity(new PressureAppurtenance(Body(0.3, 0.3, 0.6, new Point3d(1020, 2050, 9))) { NetworkId = water, Layer = "Networks", Name = "Valve 1", Location = new Point3d(1020, 2050, 9) });
    layers.Add(new LayerTableRecord { Name = "Parcels", Color = Color.FromRgb(0, 160, 0) });
    // The site is created in the active Civil document, and both parcels are built against it.
    var site = Site.Create(CivilApplication.ActiveDocument, "Example Site");
    foreach (var (name, x) in new[] { ("Lot 1", 1000.0), ("Lot 2", 1025.0) })
    {
        var boundary = new Polyline { Closed = true };
        // Each lot is 25 by 20 from its own x, so Lot 1 spans x 1000 to 1025 and Lot 2 spans 1025
        // to 1050. They share the edge at x 1025 and have 500 square units each.
        foreach (var (i, dx, dy) in new[] { (0, 0, 0), (1, 25, 0), (2, 25, 20), (3, 0, 20) }) boundary.AddVertexAt(i, new Point2d(x + dx, 2040 + dy), 0, 0, 0);
        space.AppendEntity(new Parcel(site, boundary) { Name = name, StyleName = "Property", Layer = "Parcels" });
    }
    var paving = new Hatch { PatternName = "ANSI31", Elevation = 10, Layer = "Kerbs" };
    // The outer loop is a 30 by 10 rectangle. The second loop is a triangle inside it.
    paving.AppendLoop(new HatchLoop(HatchLoopTypes.External, new Point2d(1000, 1980), new Point2d(1030, 1980), new Point2d(1030, 1990), new Point2d(1000, 1990)));
    paving.AppendLoop(new HatchLoop(HatchLoopTypes.Default, new Point2d(1010, 1983), new Point2d(1015, 1983), new Point2d(1015, 1987)));
    space.AppendEntity(paving);

    // a corridor whose two regions each left a pavement solid tagged by its corridor property set, and a
    // plain solid (a wall) beside it
    layers.Add(new LayerTableRecord { Name = "Corridor", Color = Color.FromRgb(120, 120, 120) });
    layers.Add(new LayerTableRecord { Name = "Walls", Color = Color.FromRgb(180, 60, 40) });
    // Its name equals the CorridorName value written into each pavement's property set below.
    space.AppendEntity(new Corridor { Name = "Main Road" });
    var identity = new PropertySetDefinition();
    foreach (var name in new[] { "CorridorName", "RegionName", "CodeName", "Side" }) identity.Definitions.Add(new PropertyDefinition { Name = name });
    // The definition is stored under the name CorridorsHandling.CorridorIdentityEN, with the four
    // properties that are set on each pavement.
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
        // Each slab is 10 by 7 by 0.3 around z 9.85, so it spans z 9.7 to 10.0. At x 1005 and 1015
        // the two regions cover x 1000 to 1010 and 1010 to 1020, edge to edge.
        var pavement = Box("Corridor", 10, 7, 0.3, new Point3d(x, 2050, 9.85));
        PropertyDataServices.AddPropertySet(pavement, identity.ObjectId);
        // The set just attached is the only one on the solid, so index 0 is it. It is opened for
        // write so its values can be set.
        var set = (PropertySet)tr.GetObject(PropertyDataServices.GetPropertySets(pavement)[0], OpenMode.ForWrite);
        foreach (var (name, value) in new[] { ("CorridorName", "Main Road"), ("RegionName", region), ("CodeName", "Pave"), ("Side", "Left") })
            set.SetAt(set.PropertyNameToId(name), value);
    }
    // The wall gets no property set, so nothing ties it to the corridor.
    Box("Walls", 20, 0.3, 2, new Point3d(1010, 2055, 11));
    layers.Add(new LayerTableRecord { Name = "Signs", Color = Color.FromRgb(220, 30, 30) });
    // The block table is opened for write because Block adds new definitions to it.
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
    // The post is 2 high, centred at z 1, so it spans 0 to 2. The plate is 0.6 high, centred at
    // 2.3, so it spans 2.0 to 2.6 and sits on the post. The block holds entities on two layers.
    post.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, 1)));
    var plate = new Solid3d { Layer = "Signs" };
    plate.CreateBox(0.6, 0.05, 0.6);
    plate.TransformBy(Matrix3d.Displacement(new Vector3d(0, 0, 2.3)));
    // AppendEntity returns the reference's id. The reference is reopened through the transaction
    // for write, to add the attribute.
    var sign = space.AppendEntity(new BlockReference(new Point3d(1010, 2005, 10), Block("SIGN", post, plate)));
    ((BlockReference)tr.GetObject(sign, OpenMode.ForWrite)).AttributeCollection.AppendAttribute(new AttributeReference { Tag = "VKZ_CIVIL3D", TextString = "205" });
    // LAMP and BENCH have no entities. LAMP's two references are given a shape (a cube of 0.5) in
    // the export choices below.
    var lamp = Block("LAMP");
    foreach (var x in new[] { 1000.0, 1030.0 })
        space.AppendEntity(new BlockReference(new Point3d(x, 2025, 10), lamp));
    space.AppendEntity(new BlockReference(new Point3d(1035, 2030, 10), Block("BENCH")));
    var axis = new Alignment { Name = "Axis 1", Description = "Access road", StyleName = "Design", Layer = "Kerbs" };
    space.AppendEntity(axis);
    // The alignment runs as a line east, an arc, then a line north.
    axis.Entities.AddFixedLine(new Point3d(1000, 2040, 0), new Point3d(1020, 2040, 0));
    // The arc goes from (1020,2040) through the point 45° around the centre (1020,2060) to
    // (1040,2060). It is a quarter circle of radius 20, about 31.42 long, and it is tangent to
    // both lines.
    axis.Entities.AddFixedCurve(new Point3d(1020, 2040, 0), new Point3d(1020 + 20 * Math.Sin(Math.PI / 4), 2060 - 20 * Math.Cos(Math.PI / 4), 0), new Point3d(1040, 2060, 0));
    axis.Entities.AddFixedLine(new Point3d(1040, 2060, 0), new Point3d(1040, 2080, 0));
    tr.Commit();
}
// the parcels are exported when one is selected before the command starts
Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection(new[] { db.GetAllObjectIdsOfType<Parcel>().First().OId });

// The map: a parcel layer filled green, a road line layer in blue and a layer of tree points.
string Definition(string style) => "<LayerDefinition version=\"1.3.0\"><VectorLayerDefinition><VectorScaleRange>" + style + "</VectorScaleRange></VectorLayerDefinition></LayerDefinition>";
// The feature source id and the class name are both built from the layer name. The layer is added
// to the current map's layers.
AcMapLayer MapLayer(string name, string style, params MgPropertyDefinition[] properties)
{
    var layer = new AcMapLayer { Name = name, FeatureSourceId = $"Library://{name}.FeatureSource", FeatureClassName = $"Default:{name}", ClassDefinition = new MgClassDefinition(properties), LayerDefinitionContent = Definition(style) };
    AcMapMap.GetCurrentMap().GetLayers().Add(layer);
    return layer;
}
var parcels = MapLayer("Parcels", "<AreaTypeStyle><AreaRule><AreaSymbolization2D><Fill><ForegroundColor>FF60B040</ForegroundColor></Fill><Stroke><Color>FF000000</Color></Stroke></AreaSymbolization2D></AreaRule></AreaTypeStyle>",
    new MgDataPropertyDefinition("OWNER", MgPropertyType.String), new MgDataPropertyDefinition("AREA", MgPropertyType.Double));
// The ring closes by repeating its first coordinate. It is 20 by 20, which matches the AREA value
// of 400.
parcels.AddFeature(new MgPolygon(new MgCoordinate(1000, 2040), new MgCoordinate(1020, 2040), new MgCoordinate(1020, 2060), new MgCoordinate(1000, 2060), new MgCoordinate(1000, 2040)), ("OWNER", "Town"), ("AREA", 400.0));
MapLayer("Roads", "<LineTypeStyle><LineRule><LineSymbolization2D><Color>FF2040C0</Color></LineSymbolization2D></LineRule></LineTypeStyle>", new MgDataPropertyDefinition("NAME", MgPropertyType.String))
    .AddFeature(new MgLineString(new MgCoordinate(1000, 2070), new MgCoordinate(1040, 2070)), ("NAME", "High Street"));
var gisTrees = MapLayer("Street trees", "<PointTypeStyle><PointRule><PointSymbolization2D><Mark><Fill><ForegroundColor>FF208020</ForegroundColor></Fill></Mark></PointSymbolization2D></PointRule></PointTypeStyle>",
    new MgDataPropertyDefinition("SPECIES", MgPropertyType.String));
gisTrees.AddFeature(new MgPoint(new MgCoordinate(1010, 2075, 10)), ("SPECIES", "Lime"));
gisTrees.AddFeature(new MgPoint(new MgCoordinate(1030, 2075, 10)), ("SPECIES", "Oak"));

// The host loads the add-in's assembly, creates the extension application it names and initialises it.
var addinType = typeof(NORRIDORAddin).Assembly.GetCustomAttribute<ExtensionApplicationAttribute>().Type;
var addin = (IExtensionApplication)Activator.CreateInstance(addinType);
addin.Initialize();

// CPIXMLEXPORT: the model of the active Civil document, and the choices its dialog would write into it.
var model = new ExportModel(CivilApplication.ActiveDocument) { CpiFilePath = cpiPath };
if (model.IsEmptyDrawing()) throw new InvalidOperationException("The drawing holds nothing to export.");
// Single throws unless exactly one family has the name, so each of these lookups also checks the
// drawing built above.
var trees = model.Families_Point.Single(f => f.Name == "TREE");
trees.Selectedvalue = ExportablePointType.Tree;
trees.TextBoxValue = "4";
var lamps = model.Families_Block.Single(f => f.Name == "LAMP");
lamps.SelectedvalueBlock = ExportableBlockType.CUBE;
lamps.TextBoxValueBlock = 0.5;
var streetTrees = model.Families_GIS.Single(f => f.Name == "Street trees");
streetTrees.SelectedvalueGIS = ExportablePointType.Tree;
streetTrees.TextBoxValueGIS = 5;

// Each step adds its containers to the file. The file is written only after the last step.
var file = new CpiContainerFile();
CorridorsHandling.ExportCorridors(file, model);
NetworksHandling.ExportPipe(file, model);
PressureNetworkHandling.ExportPressureNetwork(file, model);
SurfacesHandling.ExportSurfaces(file, model);
LinesHandling.ExportLines(file, model);
ParcelHandling.ExportParcels(file, model);
PointHandling.ExportPoints(file, model);
HatchHandling.ExportHatches(file, model);
AlignmentHandling.ExportAlignments(file, model);
GISHandling.ExportGISData(file, model);
SolidsHandling.ExportSolids(file, model);
BlockHandling.ExportBlocks(file, model);
// The output name comes from the model's CpiFilePath. The version stamped into the file is the
// add-in assembly's.
file.ToNorriDorFile(new FileInfo(model.CpiFilePath), typeof(NORRIDORAddin).Assembly.GetName().Version.ToString(), model);
addin.Terminate();

Console.WriteLine(model.CpiFilePath);
foreach (var container in file.Containers)
    Console.WriteLine($"{container.Name}: {CountObjects(container)} objects");

// The count is recursive. For example, a container with 2 objects and one sub-container holding 3
// counts 5.
static int CountObjects(CpiContainer container) => container.Objects.Count + container.SubContainers.Sum(CountObjects);
