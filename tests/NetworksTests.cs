/*
 * Tests the export of gravity and pressure pipe networks. Each test creates a network, adds
 * box-shaped parts on layers through InNetwork, then exports. Each network becomes a subcontainer
 * of PipeNetworks holding one triangulated object per part, named after the part and carrying the
 * part's values as properties. After the export, model space also holds Solid3d objects with
 * property sets that mirror those values, which SetOnSolid finds by definition name and part name.
 * Props keeps the unit attribute, so values in metres read with a trailing m.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model;
using System.Xml.Linq;
using Xunit;

namespace NORRIDOR.Tests;

public class NetworksTests
{
    /// <summary>The objects of the network's subcontainer of the PipeNetworks container, by name.</summary>
    static Dictionary<string, XElement> Parts(XElement xml, string network)
        => xml.Descendants("container").Single(c => (string)c.Attribute("name") == "PipeNetworks").Elements("container")
            .Single(c => (string)c.Attribute("name") == network).Elements("object3D").ToDictionary(o => (string)o.Attribute("name"));

    /// <summary>The object's properties but its external id as "name=value", with " m" after values in metres.</summary>
    static List<string> Props(XElement xml, XElement obj) => Drawing.Properties(xml, obj, "unit").Where(p => !p.StartsWith("cpiExtID=")).ToList();

    /// <summary>The values of the property set of that definition whose Name is the part's, on a solid of model space.</summary>
    static Dictionary<string, object> SetOnSolid(Drawing dwg, string definition, string part)
    {
        // A property is read by first turning its name into an id.
        object Get(PropertySet set, string name) => set.GetAt(set.PropertyNameToId(name));
        // Single throws unless exactly one solid's property set matches both the definition name
        // and the part's Name.
        var set = dwg.ModelSpace.Select(id => dwg.Transaction.GetObject(id, OpenMode.ForRead)).OfType<Solid3d>()
            .SelectMany(s => PropertyDataServices.GetPropertySets(s)).Select(id => (PropertySet)dwg.Transaction.GetObject(id, OpenMode.ForRead))
            .Single(s => ((PropertySetDefinition)dwg.Transaction.GetObject(s.PropertySetDefinition, OpenMode.ForRead)).Name == definition && (string)Get(s, "Name") == part);
        var def = (PropertySetDefinition)dwg.Transaction.GetObject(set.PropertySetDefinition, OpenMode.ForRead);
        // The keys are the definition's property names, and the tests compare Values in that
        // order.
        return def.Definitions.ToDictionary(d => d.Name, d => Get(set, d.Name));
    }

    /// <summary>
    /// Gravity parts and pressure parts are tied to the network through NetworkId before being
    /// added; any other entity is added unchanged.
    /// </summary>
    static T InNetwork<T>(Drawing dwg, T part, ObjectId network, string layer) where T : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        switch (part)
        {
            case Autodesk.Civil.DatabaseServices.Part p: p.NetworkId = network; break;
            case PressurePart p: p.NetworkId = network; break;
        }
        return dwg.Add(part, layer);
    }

    [Fact]
    public void ExportPipeWritesEachPartOfTheNetworkWithItsTrianglesPropertiesAndFilledPropertySet()
    {
        using var dwg = new Drawing();
        dwg.Layer("Storm pipes", 0, 0, 200);
        dwg.Layer("Manholes", 90, 90, 90);
        dwg.Layer("Chambers", 10, 20, 30);
        var net = Network.Add(dwg.Database, "Storm 1");
        // NewBox(1, centre) makes a unit box, so P1 spans 9.5..10.5 on x, and each box yields 12
        // triangles, two per face.
        InNetwork(dwg, new Pipe(Drawing.NewBox(1, new Point3d(10, 0, 0))) { Name = "P1", Description = "main", StyleName = "Round", Material = "Concrete",
            Length3DCenterToCenter = 20, Length3DToInsideEdge = 18.5, CrossSectionalShape = SweptShapeType.Circular,
            InnerDiameterOrWidth = 0.3, OuterDiameterOrWidth = 0.36, WallThickness = 0.03 }, net, "Storm pipes");
        // The rectangular shape switches the written names from diameter to width and adds the
        // inner height.
        InNetwork(dwg, new Pipe(Drawing.NewBox(1, new Point3d(30, 0, 0))) { Name = "P2", StyleName = "Box", Material = "Concrete",
            Length3DCenterToCenter = 12, Length3DToInsideEdge = 11, CrossSectionalShape = SweptShapeType.Rectangular,
            InnerDiameterOrWidth = 0.8, InnerHeight = 0.5, OuterDiameterOrWidth = 1, WallThickness = 0.1 }, net, "Storm pipes");
        // A cylinder writes DiameterOrWidth as innerdiameter and has no inner length, which its
        // property set holds as an empty string.
        InNetwork(dwg, new Structure(Drawing.NewBox(2, new Point3d(0, 0, 0))) { Name = "MH1", Description = "manhole", StyleName = "Round", Material = "PVC",
            Height = 2.5, BoundingShape = BoundingShapeType.Cylinder, DiameterOrWidth = 1.2, WallThickness = 0.1 }, net, "Manholes");
        // A box structure writes innerwidth and also writes InnerLength.
        InNetwork(dwg, new Structure(Drawing.NewBox(2, new Point3d(0, 10, 0))) { Name = "CH1", StyleName = "Box", Material = "Concrete",
            Height = 3, BoundingShape = BoundingShapeType.Box, DiameterOrWidth = 1.5, InnerLength = 2, WallThickness = 0.2 }, net, "Chambers");

        var xml = dwg.Export(NetworksHandling.ExportPipe);

        var parts = Parts(xml, "Storm 1");
        Assert.Equal(new[] { "P1", "P2", "MH1", "CH1" }, parts.Keys);
        Assert.All(parts.Values, o => Assert.Equal(12, Drawing.Triangles(xml, o).Count));
        // Each part takes its layer's colour.
        Assert.Equal(new[] { "0,0,200", "0,0,200", "90,90,90", "10,20,30" }, parts.Values.Select(o => Drawing.Colour(xml, o)));
        Assert.Equal("9.5..10.5 -0.5..0.5 -0.5..0.5", Drawing.Extents(xml, parts["P1"]));
        // Metre values carry the " m" taken from the unit attribute.
        Assert.Equal(new[] { "cpiComponentType=default", "norridor_c3d_ComponentType=pipe", "norridor_c3d_pipe_name=P1", "norridor_c3d_pipe_description=main",
            "norridor_c3d_pipe_stylename=Round", "norridor_c3d_pipe_networkname=Storm 1", "norridor_c3d_pipe_material=Concrete",
            "norridor_c3d_pipe_length_middle_middle=20 m", "norridor_c3d_pipe_length_structure_structure=18.5 m", "norridor_c3d_pipe_crosssectionalshape=Circular",
            "norridor_c3d_pipe_innerdiameter=0.3 m", "norridor_c3d_pipe_outerdiameter=0.36 m", "norridor_c3d_pipe_wallthickness=0.03 m" }, Props(xml, parts["P1"]));
        // a pipe without description and of another shape: width and height names
        Assert.Equal(new[] { "norridor_c3d_pipe_name=P2", "norridor_c3d_pipe_stylename=Box" }, Props(xml, parts["P2"]).Skip(2).Take(2));
        Assert.Equal(new[] { "norridor_c3d_pipe_crosssectionalshape=Rectangular", "norridor_c3d_pipe_innerwidth=0.8 m", "norridor_c3d_pipe_innerheight=0.5 m" },
            Props(xml, parts["P2"]).Skip(8).Take(3));
        // a cylinder has a diameter and no inner length; a box has a width and an inner length
        Assert.Equal(new[] { "cpiComponentType=default", "norridor_c3d_ComponentType=structure", "norridor_c3d_structure_name=MH1", "norridor_c3d_structure_description=manhole",
            "norridor_c3d_structure_stylename=Round", "norridor_c3d_structure_networkname=Storm 1", "norridor_c3d_structure_height=2.5 m",
            "norridor_c3d_structure_boundingshape=Cylinder", "norridor_c3d_structure_innerdiameter=1.2 m", "norridor_c3d_structure_wallthickness=0.1 m",
            "norridor_c3d_structure_material=PVC" }, Props(xml, parts["MH1"]));
        Assert.Equal(new[] { "norridor_c3d_structure_boundingshape=Box", "norridor_c3d_structure_innerwidth=1.5 m", "norridor_c3d_structure_innerlength=2 m",
            "norridor_c3d_structure_wallthickness=0.2 m" }, Props(xml, parts["CH1"]).Skip(6).Take(4));

        var pipeSet = SetOnSolid(dwg, "PipeProperties", "P1");
        // The set holds the XML's values in the same order, with numbers as doubles and the shape
        // as its name.
        Assert.Equal(new object[] { "P1", "main", "Round", "Storm 1", "Concrete", 20.0, 18.5, "Circular", 0.3, 0.36, 0.03 }, pipeSet.Values);
        var manholeSet = SetOnSolid(dwg, "StructureProperties", "MH1");
        Assert.Equal(new object[] { "MH1", "manhole", "Round", "Storm 1", "PVC", 2.5, "Cylinder", 1.2, "", 0.1 }, manholeSet.Values);
    }

    [Fact]
    public void ExportPressureNetworkWritesPipeFittingAndAppurtenanceWithTheirPartData()
    {
        using var dwg = new Drawing();
        dwg.Layer("Water", 0, 150, 255);
        // The pressure network and its parts use the same Parts and SetOnSolid lookups as the
        // gravity test.
        var net = PressurePipeNetwork.Add(dwg.Database, "Water main");
        // From (0,0,10) to (30,40,5): plan length √(30² + 40²) = 50, slope (5 − 10) / 50 = −0.1,
        // inner diameter 0.5 − 2·0.125 = 0.25.
        var pipe = InNetwork(dwg, new PressurePipe(Drawing.NewBox(1, new Point3d(5, 0, 0))) { Name = "PP1", StyleName = "Pipe", Material = "PE",
            StartPoint = new Point3d(0, 0, 10), EndPoint = new Point3d(30, 40, 5), WallThickness = 0.125, NominalDiameter = 0.45, OuterDiameter = 0.5 }, net, "Water");
        // The set's Material and DiameterNominal come from this part data (PE 100 and 0.2), not
        // from the pipe's Material PE or its NominalDiameter 0.45; the null MODEL_NAME entry is
        // left out of the XML.
        pipe.PartData.Add("ID_MATERIAL", "PE 100");
        pipe.PartData.Add("DIAMETER_NOMINAL", 0.2);
        pipe.PartData.Add("CONNECTION_POINT_COUNT", 2);
        pipe.PartData.Add("MODEL_NAME", null);
        var fitting = InNetwork(dwg, new PressureFitting(Drawing.NewBox(1, new Point3d(0, 0, 0))) { Name = "Tee", Description = "tee", StyleName = "Fitting",
            Location = new Point3d(0, 0, 10), ReferenceAlignmentName = "Main road" }, net, "Water");
        fitting.PartData.Add("ANGLE", 90.0);
        // The appurtenance's Location supplies its easting, northing and elevation.
        InNetwork(dwg, new PressureAppurtenance(Drawing.NewBox(1, new Point3d(30, 40, 0))) { Name = "Valve", StyleName = "Valve", Location = new Point3d(30, 40, 5) }, net, "Water");

        var xml = dwg.Export(PressureNetworkHandling.ExportPressureNetwork);

        var parts = Parts(xml, "Water main");
        Assert.Equal(new[] { "PP1", "Tee", "Valve" }, parts.Keys);
        Assert.All(parts.Values, o => Assert.Equal(12, Drawing.Triangles(xml, o).Count));
        Assert.All(parts.Values, o => Assert.Equal("0,150,255", Drawing.Colour(xml, o)));
        // Pressure part values carry no unit suffix, unlike those of gravity parts.
        Assert.Equal(new[] { "cpiComponentType=default", "norridor_c3d_ComponentType=PressurePipe", "norridor_c3d_PressurePipe_name=PP1",
            "norridor_c3d_PressurePipe_stylename=Pipe", "norridor_c3d_PressurePipe_networkname=Water main", "norridor_c3d_PressurePipe_material=PE",
            "norridor_c3d_PressurePipe_start_easting=0", "norridor_c3d_PressurePipe_start_northing=0", "norridor_c3d_PressurePipe_start_elevation=10",
            "norridor_c3d_PressurePipe_end_easting=30", "norridor_c3d_PressurePipe_end_northing=40", "norridor_c3d_PressurePipe_end_elevation=5",
            "norridor_c3d_PressurePipe_wallthickness=0.125", "norridor_c3d_PressurePipe_slope=-0.1", "norridor_c3d_PressurePipe_nominaldiameter=0.45",
            "norridor_c3d_PressurePipe_outerdiameter=0.5", "norridor_c3d_PressurePipe_innerdiameter=0.25",
            "norridor_c3d_PressurePipe_length3dcentertocenter=" + new Point3d(0, 0, 10).DistanceTo(new Point3d(30, 40, 5)).ToString(System.Globalization.CultureInfo.InvariantCulture),
            "norridor_c3d_PressurePipe_length2dcentertocenter=50",
            // part data: a double as a number, text as text, other values as their text, one without value left out
            "norridor_c3d_PressurePipe_ID_MATERIAL=PE 100", "norridor_c3d_PressurePipe_DIAMETER_NOMINAL=0.2", "norridor_c3d_PressurePipe_CONNECTION_POINT_COUNT=2" },
            Props(xml, parts["PP1"]));
        // Skip(1) passes over cpiComponentType; the part data entry ANGLE 90.0 is written as 90,
        // after the fixed properties.
        Assert.Equal(new[] { "norridor_c3d_ComponentType=PressureFitting", "norridor_c3d_PressureFitting_name=Tee", "norridor_c3d_PressureFitting_description=tee",
            "norridor_c3d_PressureFitting_stylename=Fitting", "norridor_c3d_PressureFitting_networkname=Water main", "norridor_c3d_PressureFitting_referencealignment=Main road",
            "norridor_c3d_PressureFitting_easting=0", "norridor_c3d_PressureFitting_northing=0", "norridor_c3d_PressureFitting_elevation=10",
            "norridor_c3d_PressureFitting_ANGLE=90" }, Props(xml, parts["Tee"]).Skip(1));
        Assert.Equal(new[] { "norridor_c3d_ComponentType=Appurtenance", "norridor_c3d_Appurtenance_name=Valve", "norridor_c3d_Appurtenance_stylename=Valve",
            "norridor_c3d_Appurtenance_networkname=Water main", "norridor_c3d_Appurtenance_easting=30", "norridor_c3d_Appurtenance_northing=40",
            "norridor_c3d_Appurtenance_elevation=5" }, Props(xml, parts["Valve"]).Skip(1));

        var pipeSet = SetOnSolid(dwg, "PressurePipeProperties", "PP1");
        // Only the named properties are checked; ConnectionPointCount, an int 2 in the part data,
        // is stored as the double 2.0.
        Assert.Equal(new object[] { "PP1", "Water main", "PE 100", 0.2, 2.0 }, new[] { "Name", "NetworkName", "Material", "DiameterNominal", "ConnectionPointCount" }.Select(n => pipeSet[n]));
        var fittingSet = SetOnSolid(dwg, "PressureFittingProperties", "Tee");
        // InsertionElevation 10 is the z of the fitting's Location.
        Assert.Equal(new object[] { "Water main", "Main road", 10.0, 90.0 }, new[] { "NetworkName", "ReferenceAlignmentName", "InsertionElevation", "Angle" }.Select(n => fittingSet[n]));
        var valveSet = SetOnSolid(dwg, "PressureAppurtenanceProperties", "Valve");
        Assert.Equal(new object[] { "Water main", 30.0, 40.0 }, new[] { "NetworkName", "InsertionEasting", "InsertionNorthing" }.Select(n => valveSet[n]));
    }
}
