/*
 * Tests the export of map layers into the GIS container of the exported XML. Each test builds a
 * drawing and adds layers to the current map through Layer, each over its own feature class and
 * styled by one of the Area, Line or Mark strings. It fills the layers with features and calls
 * Export with GISHandling.ExportGISData, sometimes with a callback that edits the model's GIS
 * families before anything is written. The assertions then read containers, colours, points and
 * properties back out of the XML through Drawing's static helpers. Attributes drops the
 * run-dependent cpiExtID so the other properties can be compared as exact lists.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Gis.Map.Platform;
using NORRIDOR.Model;
using NORRIDOR.Model.Export;
using OSGeo.MapGuide;
using System.Xml.Linq;
using Xunit;

namespace NORRIDOR.Tests;

public class GisTests
{
    /// <summary>
    /// A z left as NaN marks a 2D coordinate, which the export writes with z 0, as C(107, 55) and
    /// C(3, 4) show further down; an explicit z such as 3 is kept.
    /// </summary>
    static MgCoordinate C(double x, double y, double z = double.NaN) => new MgCoordinate(x, y, z);

    /// <summary>A layer of the current map over a feature class of its own, drawn with the given vector style.</summary>
    static AcMapLayer Layer(string name, string style, params MgPropertyDefinition[] properties)
    {
        // The feature source id and class name are built from name, so each layer in a test needs
        // a distinct name; style is placed inside VectorScaleRange, and the colours asserted later
        // match the colours in these style strings.
        var layer = new AcMapLayer
        {
            Name = name, FeatureSourceId = $"Library://{name}.FeatureSource", FeatureClassName = $"Default:{name}",
            ClassDefinition = new MgClassDefinition(properties),
            LayerDefinitionContent = "<?xml version=\"1.0\" encoding=\"utf-8\"?><LayerDefinition xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" version=\"1.3.0\">"
                + $"<VectorLayerDefinition><ResourceId>Library://{name}.FeatureSource</ResourceId><FeatureName>Default:{name}</FeatureName><FeatureNameType>FeatureClass</FeatureNameType>"
                + $"<Geometry>Geometry</Geometry><VectorScaleRange>{style}</VectorScaleRange></VectorLayerDefinition></LayerDefinition>",
        };
        // The layer goes into the current map's layer collection, where the export finds it; it is
        // returned so the caller can add features and change Visible.
        AcMapMap.GetCurrentMap().GetLayers().Add(layer);
        return layer;
    }

    /// <summary>
    /// Polygons come out in the fill's ForegroundColor, FF00C000 asserted as 0,192,0, not in the
    /// stroke colour.
    /// </summary>
    const string Area = "<AreaTypeStyle><AreaRule><LegendLabel/><AreaSymbolization2D><Fill><FillPattern>Solid</FillPattern><ForegroundColor>FF00C000</ForegroundColor>"
        + "<BackgroundColor>FF000000</BackgroundColor></Fill><Stroke><LineStyle>Solid</LineStyle><Thickness>0</Thickness><Color>FF804000</Color><Unit>Centimeters</Unit></Stroke>"
        + "</AreaSymbolization2D></AreaRule></AreaTypeStyle>";
    /// <summary>
    /// The line colour ff0000ff is asserted on the road as 0,0,255.
    /// </summary>
    const string Line = "<LineTypeStyle><LineRule><LegendLabel/><LineSymbolization2D><LineStyle>Solid</LineStyle><Thickness>0</Thickness><Color>ff0000ff</Color>"
        + "<Unit>Centimeters</Unit></LineSymbolization2D></LineRule></LineTypeStyle>";
    /// <summary>
    /// Points come out in the mark fill's ForegroundColor, FFFF8000 asserted as 255,128,0 on the
    /// well.
    /// </summary>
    const string Mark = "<PointTypeStyle><PointRule><LegendLabel/><PointSymbolization2D><Mark><Unit>Points</Unit><Shape>Circle</Shape><Fill><FillPattern>Solid</FillPattern>"
        + "<ForegroundColor>FFFF8000</ForegroundColor><BackgroundColor>FF000000</BackgroundColor></Fill><Edge><LineStyle>Solid</LineStyle><Color>FF000000</Color></Edge>"
        + "</Mark></PointSymbolization2D></PointRule></PointTypeStyle>";

    /// <summary>The object's properties after its cpiExtID, whose hashed value changes from run to run.</summary>
    static List<string> Attributes(XElement xml, XElement obj) => Drawing.Properties(xml, obj).Where(p => !p.StartsWith("cpiExtID=")).ToList();

    /// <summary>
    /// Covers which layers are kept (hidden layers skipped, unticked families dropped), the shift
    /// by the reference point, and the geometry written for polygons, multi-polygons, lines and
    /// points exported as trees.
    /// </summary>
    [Fact]
    public void ExportsOneSubcontainerPerTickedVisibleLayerWithAttributesAndLayerColours()
    {
        using var dwg = new Drawing();
        // the drawing's lower extents, (100, 50), are the reference point
        dwg.Point(1, "R", "REF", new Point3d(100, 50, 0));
        // Three typed attributes come back in definition order; a double without a fraction is
        // written without one, so 100.0 becomes AREA=100.
        var parcels = Layer("Parcels", Area, new MgDataPropertyDefinition("NAME", MgPropertyType.String), new MgDataPropertyDefinition("AREA", MgPropertyType.Double),
            new MgDataPropertyDefinition("LOTS", MgPropertyType.Int32));
        // a 10 x 10 square with a hole
        parcels.AddFeature(new MgPolygon(new[] { C(100, 50), C(110, 50), C(110, 60), C(100, 60), C(100, 50) }, new[] { C(102, 52), C(104, 52), C(104, 54), C(102, 52) }),
            ("NAME", "A"), ("AREA", 100.0), ("LOTS", 2));
        // Both parts of this multi-polygon become separate objects carrying B's attributes; the
        // first part has z 3.
        parcels.AddFeature(new MgMultiPolygon(new MgPolygon(C(120, 50, 3), C(122, 50, 3), C(122, 52, 3), C(120, 50, 3)), new MgPolygon(C(130, 50), C(131, 50), C(131, 51), C(130, 50))),
            ("NAME", "B"), ("AREA", 8.0), ("LOTS", 1));
        Layer("Roads", Line, new MgDataPropertyDefinition("NAME", MgPropertyType.String)).AddFeature(new MgLineString(C(100, 70), C(110, 70)), ("NAME", "Main"));
        var trees = Layer("Trees", Mark, new MgDataPropertyDefinition("SPECIES", MgPropertyType.String));
        trees.AddFeature(new MgPoint(C(105, 55, 2)), ("SPECIES", "Oak"));
        trees.AddFeature(new MgPoint(C(107, 55)), ("SPECIES", "Elm"));
        // Hidden has a feature but is not visible, so it never reaches the model's GisData.
        var hidden = Layer("Hidden", Area);
        hidden.Visible = false;
        hidden.AddFeature(new MgPolygon(C(0, 0), C(1, 0), C(1, 1), C(0, 0)));
        // Wells reaches the model and is unticked in the callback below.
        Layer("Wells", Mark).AddFeature(new MgPoint(C(101, 51)));

        // The callback runs on the model before writing; atOrigin false makes the export shift
        // every coordinate by the reference point.
        var xml = dwg.Export(GISHandling.ExportGISData, model =>
        {
            // The type follows each layer's geometry; Hidden is absent because it is not visible.
            Assert.Equal(new[] { "Parcels:Polygon", "Roads:Line", "Trees:Point", "Wells:Point" }, model.GisData.Select(d => $"{d.LayerName}:{d.type}"));
            Assert.Equal(new[] { "Parcels", "Roads", "Trees", "Wells" }, model.Families_GIS.Select(f => f.Name));
            // Index 2 is Trees, by the family order asserted just above.
            model.Families_GIS[2].SelectedvalueGIS = ExportablePointType.Tree;
            model.Families_GIS[2].TextBoxValueGIS = 2;
            model.Families_GIS[3].Export = false;
        }, atOrigin: false);

        var gis = xml.Element("objectSection").Element("rootContainer").Element("container");
        Assert.Equal("GIS", (string)gis.Attribute("name"));
        // Wells is gone after being unticked.
        Assert.Equal(new[] { "Parcels", "Roads", "Trees" }, gis.Elements("container").Select(c => (string)c.Attribute("name")));

        var polygons = gis.Elements("container").First().Elements("object3D").ToList();
        // Three objects: one for parcel A and one per part of parcel B.
        Assert.Equal(3, polygons.Count);
        Assert.All(polygons, p => Assert.Equal("0,192,0", Drawing.Colour(xml, p)));
        Assert.Equal(new[] { "cpiComponentType=line", "norridor_c3d_ComponentType=gis", "norridor_c3d_gis_type=polygon", "NAME=A", "AREA=100", "LOTS=2" }, Attributes(xml, polygons[0]));
        // Skip(3) passes over the three type properties already checked on A.
        Assert.Equal(new[] { "NAME=B", "AREA=8", "LOTS=1" }, Attributes(xml, polygons[1]).Skip(3));
        Assert.Equal(Attributes(xml, polygons[1]), Attributes(xml, polygons[2]));
        // closed rings, shifted by the reference point; a multi-polygon's parts too
        Assert.Equal(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0), new Point3d(0, 0, 0) },
            Drawing.PointsOf(xml, polygons[0]).Take(5));
        Assert.Equal(new Point3d(0, 0, 0), Drawing.PointsOf(xml, polygons[0]).Last());
        // the hole's ring is not joined onto the outline
        Assert.All(Drawing.PointsOf(xml, polygons[0]), p => Assert.True(p.X is 0 or 10 || p.Y is 0 or 10, $"{p}"));
        // (120, 50, 3) minus the reference (100, 50) gives (20, 0, 3), keeping the z of 3.
        Assert.Equal(new Point3d(20, 0, 3), Drawing.PointsOf(xml, polygons[1])[0]);
        // This part was given no z, so it comes out with z 0.
        Assert.Equal(new Point3d(30, 0, 0), Drawing.PointsOf(xml, polygons[2])[0]);

        // a line is written as the open outline of a 0.01 buffer around it
        var road = gis.Elements("container").ElementAt(1).Elements("object3D").Single();
        Assert.Equal("0,0,255", Drawing.Colour(xml, road));
        Assert.Equal(new[] { "cpiComponentType=line", "norridor_c3d_ComponentType=gis", "norridor_c3d_gis_type=line", "NAME=Main" }, Attributes(xml, road));
        var outline = Drawing.PointsOf(xml, road);
        Assert.Equal(4, outline.Count);
        // The road at y 70 lies at 20 after the shift, and every outline point is 0.01 to one side
        // of it.
        Assert.All(outline, p => Assert.Equal(0.01, Math.Abs(p.Y - 20), 9));
        // The x range 100..110 becomes 0..10, so the outline reaches no further than the road's
        // ends.
        Assert.Equal((0, 10), (outline.Min(p => p.X), outline.Max(p => p.X)));

        // With the Tree point type, each point becomes a subcontainer rather than a single object.
        var treeContainers = gis.Elements("container").Last().Elements("container").ToList();
        Assert.Equal(2, treeContainers.Count);
        Assert.Contains("SPECIES=Oak", Drawing.Properties(xml, treeContainers[0]));
        // The point's own z of 2 is written as a property.
        Assert.Contains("norridor_c3d_gis_point_Z=2", Drawing.Properties(xml, treeContainers[0]));
        Assert.Contains("SPECIES=Elm", Drawing.Properties(xml, treeContainers[1]));
        Assert.All(treeContainers, c => Assert.Equal(new[] { "top", "base" }, c.Elements("object3D").Select(o => (string)o.Attribute("name"))));
    }

    /// <summary>
    /// Called without atOrigin, the well keeps its drawing coordinates (3, 4), and its NaN z
    /// becomes 0.
    /// </summary>
    [Fact]
    public void PlainPointsAreWrittenAsPointsInTheirMarkColour()
    {
        using var dwg = new Drawing();
        Layer("Wells", Mark, new MgDataPropertyDefinition("DEPTH", MgPropertyType.Int16)).AddFeature(new MgPoint(C(3, 4)), ("DEPTH", (short)12));

        var xml = dwg.Export(GISHandling.ExportGISData);

        var well = xml.Descendants("container").Single(c => (string)c.Attribute("name") == "Wells").Elements("object3D").Single();
        // Plain points get cpiComponentType point, not line as polygons and lines do, and their
        // coordinates are repeated as properties.
        Assert.Equal(new[] { "cpiComponentType=point", "norridor_c3d_ComponentType=gis", "norridor_c3d_gis_type=point", "norridor_c3d_gis_point_X=3",
            "norridor_c3d_gis_point_Y=4", "norridor_c3d_gis_point_Z=0", "DEPTH=12" }, Attributes(xml, well));
        Assert.Equal(new[] { new Point3d(3, 4, 0) }, Drawing.PointsOf(xml, well));
        Assert.Equal("255,128,0", Drawing.Colour(xml, well));
    }

    [Fact]
    public void CurvePolygonArcsAreSampledAtTheArcInterval()
    {
        using var dwg = new Drawing();
        // a 4 x 4 square whose east side bulges out as a half circle of radius 2
        var ponds = Layer("Ponds", Area);
        // The segments share their ends: (4,0) and (4,4) join the straight parts to the arc
        // through (6,2), a half circle about (4,2).
        ponds.AddFeature(new MgCurvePolygon(new MgLinearSegment(C(0, 4), C(0, 0), C(4, 0)), new MgArcSegment(C(4, 0), C(6, 2), C(4, 4)), new MgLinearSegment(C(4, 4), C(0, 4))));

        var xml = dwg.Export(GISHandling.ExportGISData);

        var pond = xml.Descendants("object3D").Single();
        Assert.Contains("norridor_c3d_gis_type=curvepolygon", Drawing.Properties(xml, pond));
        var ring = Drawing.PointsOf(xml, pond);
        // Shared segment ends are written once, so the k-th arc sample is ring[2 + k]; a step of 1
        // along radius 2 turns by 1/2 radian, and the 2π ≈ 6.28 long half circle holds six
        // samples.
        Assert.Equal(new[] { new Point3d(0, 4, 0), new Point3d(0, 0, 0), new Point3d(4, 0, 0) }, ring.Take(3));
        // a point every 1 along the arc, until the end is nearer than 1
        for (int k = 1; k <= 6; k++)
            Assert.True(new Point3d(4 + 2 * Math.Sin(k / 2.0), 2 - 2 * Math.Cos(k / 2.0), 0).DistanceTo(ring[2 + k]) < 1e-9, $"{ring[2 + k]}");
        // The arc end, the last segment's end (0,4), then the ring's start (0,4) again to close
        // it, so (0,4) appears twice.
        Assert.Equal(new[] { new Point3d(4, 4, 0), new Point3d(0, 4, 0), new Point3d(0, 4, 0) }, ring.Skip(9));
    }
}
