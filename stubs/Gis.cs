// Stand-in for the CAD host's API (the Map/GIS platform: the current map, its layers and the features put
// into them, the feature and resource services, and the geometry types with their coordinates): plain
// in-memory objects; it is not a map server and reads or writes no GIS file format.
using System.Collections;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class CircularArc3d
    {
        /// <summary>The arc from pt1 through pt2 to pt3: its normal turns it counter-clockwise, its reference vector points at pt1.</summary>
        public CircularArc3d(Point3d pt1, Point3d pt2, Point3d pt3)
        {
            Vector3d a = pt1 - pt3, b = pt2 - pt3, axb = a.CrossProduct(b);
            Center = pt3 + (a.DotProduct(a) * b - b.DotProduct(b) * a).CrossProduct(axb) / (2 * axb.DotProduct(axb));
            Normal = (pt2 - pt1).CrossProduct(pt3 - pt2).GetNormal();
            Radius = pt1.DistanceTo(Center);
            ReferenceVector = (pt1 - Center).GetNormal();
            Vector3d toEnd = pt3 - Center;
            var angle = Math.Atan2(toEnd.DotProduct(Normal.CrossProduct(ReferenceVector)), toEnd.DotProduct(ReferenceVector));
            StartAngle = 0;
            EndAngle = angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }
}

namespace Autodesk.Gis.Map.Platform
{
    /// <summary>The map of a document: each document has one, made empty when it is first asked for.</summary>
    public class AcMapMap : MgMapBase
    {
        private static readonly ConditionalWeakTable<Document, AcMapMap> maps = new();

        public static AcMapMap GetCurrentMap() => maps.GetValue(Application.DocumentManager.MdiActiveDocument, _ => new AcMapMap());
    }

    public class AcMapLayer : MgLayerBase { }

    public static class AcMapServiceFactory
    {
        public static MgService GetService(int serviceType) => serviceType switch
        {
            MgServiceType.FeatureService => new MgFeatureService(),
            MgServiceType.ResourceService => new MgResourceService(),
            _ => throw new NotSupportedException("The stand-in has no such service."),
        };
    }

    public class AcMapSelection
    {
        public AcMapSelection(AcMapMap map) { }

        /// <summary>
        /// The stand-in keeps no selection on the map, so no feature is selected and the filter is empty,
        /// which leaves the query unrestricted.
        /// </summary>
        public string GenerateFilter(MgLayerBase layer, string className) => "";
    }
}

namespace OSGeo.MapGuide
{
    public static class MgServiceType
    {
        public const int ResourceService = 0;
        public const int FeatureService = 1;
    }

    public static class MgGeometryType
    {
        public const int Point = 1;
        public const int LineString = 2;
        public const int Polygon = 3;
        public const int MultiPolygon = 6;
        public const int CurveString = 10;
        public const int CurvePolygon = 11;
        public const int MultiCurvePolygon = 13;
    }

    public static class MgPropertyType
    {
        public const int Null = 0, Boolean = 1, Byte = 2, DateTime = 3, Single = 4, Double = 5, Int16 = 6, Int32 = 7,
            Int64 = 8, String = 9, Blob = 10, Clob = 11, Feature = 12, Geometry = 13, Raster = 14;
    }

    public static class MgFeaturePropertyType
    {
        public const int DataProperty = 100;
    }

    public class MgMapBase
    {
        private readonly MgLayerCollection layers = new();

        public MgLayerCollection GetLayers() => layers;
    }

    public class MgLayerCollection : IEnumerable<MgLayerBase>
    {
        private readonly List<MgLayerBase> layers = new();

        public void Add(MgLayerBase layer) => layers.Add(layer);

        public MgLayerBase GetItem(string name)
            => layers.FirstOrDefault(l => l.Name == name) ?? throw new ArgumentException($"No layer {name} in the map.");

        public IEnumerator<MgLayerBase> GetEnumerator() => layers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A map layer over one feature class; the features put into it are what the feature service reads.</summary>
    public class MgLayerBase
    {
        internal readonly List<(MgGeometry Geometry, Dictionary<string, object> Values)> Features = new();

        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public string FeatureSourceId { get; set; }
        public string FeatureClassName { get; set; }
        public string FeatureGeometryName { get; set; } = "Geometry";
        public MgClassDefinition ClassDefinition { get; set; }

        /// <summary>Stand-in only: the XML of the layer's definition, the resource its definition id names.</summary>
        public string LayerDefinitionContent { get; set; }

        /// <summary>Stand-in only: a feature of the layer's class with its geometry and data property values.</summary>
        public void AddFeature(MgGeometry geometry, params (string Name, object Value)[] values)
            => Features.Add((geometry, values.ToDictionary(v => v.Name, v => v.Value)));

        public string GetName() => Name;
        public bool IsVisible() => Visible;
        public string GetFeatureSourceId() => FeatureSourceId;
        public string GetFeatureClassName() => FeatureClassName;
        public string GetFeatureGeometryName() => FeatureGeometryName;
        public MgClassDefinition GetClassDefinition() => ClassDefinition;
        /// <summary>
        /// This stub builds the id from the layer's name, unlike AutoCAD Map, which returns the
        /// layer definition resource that the layer was made from; GetResourceContent finds the
        /// layer's XML by this same id.
        /// </summary>
        public MgResourceIdentifier GetLayerDefinition() => new MgResourceIdentifier($"Library://{Name}.LayerDefinition");
    }

    public class MgClassDefinition
    {
        private readonly MgPropertyDefinitionCollection properties;

        /// <summary>Stand-in only.</summary>
        public MgClassDefinition(params MgPropertyDefinition[] properties) { this.properties = new MgPropertyDefinitionCollection(properties); }

        public MgPropertyDefinitionCollection GetProperties() => properties;
    }

    public class MgPropertyDefinitionCollection : IEnumerable<MgPropertyDefinition>
    {
        private readonly List<MgPropertyDefinition> items;
        internal MgPropertyDefinitionCollection(IEnumerable<MgPropertyDefinition> items) { this.items = items.ToList(); }
        public IEnumerator<MgPropertyDefinition> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class MgPropertyDefinition
    {
        private readonly string name;
        protected MgPropertyDefinition(string name) { this.name = name; }
        public string GetName() => name;
        public abstract int GetPropertyType();
    }

    public class MgDataPropertyDefinition : MgPropertyDefinition
    {
        private readonly int dataType;

        /// <summary>Stand-in only: dataType is an MgPropertyType value.</summary>
        public MgDataPropertyDefinition(string name, int dataType) : base(name) { this.dataType = dataType; }

        public override int GetPropertyType() => MgFeaturePropertyType.DataProperty;
        public int GetDataType() => dataType;
    }

    public class MgResourceIdentifier
    {
        public MgResourceIdentifier(string resource) { Resource = resource; }
        internal string Resource { get; }
    }

    public class MgService { }

    /// <summary>Resources are the definitions of the current map's layers.</summary>
    public class MgResourceService : MgService
    {
        public MgByteReader GetResourceContent(MgResourceIdentifier resource)
            => new MgByteReader(CurrentLayers().FirstOrDefault(l => l.GetLayerDefinition().Resource == resource.Resource)?.LayerDefinitionContent
                ?? throw new ArgumentException($"No resource {resource.Resource}."));

        internal static IEnumerable<MgLayerBase> CurrentLayers() => Autodesk.Gis.Map.Platform.AcMapMap.GetCurrentMap().GetLayers();
    }

    /// <summary>Reads the features put into the current map's layer that holds the feature source and class.</summary>
    public class MgFeatureService : MgService
    {
        public MgFeatureReader SelectFeatures(MgResourceIdentifier resource, string className, MgFeatureQueryOptions options)
        {
            var layer = MgResourceService.CurrentLayers().FirstOrDefault(l => l.FeatureSourceId == resource.Resource && l.FeatureClassName == className)
                ?? throw new ArgumentException($"No feature class {className} in {resource.Resource}.");
            // This stub throws on any non-empty filter, unlike MapGuide, which applies the filter
            // to the query; only a null or empty filter gets every feature of the layer.
            if (!string.IsNullOrEmpty(options?.Filter)) throw new NotSupportedException("The stand-in evaluates no filter expressions.");
            return new MgFeatureReader(layer);
        }
    }

    public class MgFeatureQueryOptions
    {
        internal string Filter { get; private set; }
        public void SetFilter(string filter) => Filter = filter;
    }

    public class MgFeatureReader
    {
        private readonly MgLayerBase layer;
        private int index = -1;
        private bool closed;

        internal MgFeatureReader(MgLayerBase layer) { this.layer = layer; }

        public bool ReadNext() => !closed ? ++index < layer.Features.Count : throw new InvalidOperationException("The reader is closed.");
        public void Close() => closed = true;
        public MgClassDefinition GetClassDefinition() => layer.ClassDefinition;

        public int GetPropertyType(string name)
            => name == layer.FeatureGeometryName ? MgPropertyType.Geometry
            : layer.ClassDefinition.GetProperties().OfType<MgDataPropertyDefinition>().FirstOrDefault(p => p.GetName() == name)?.GetDataType()
            ?? throw new ArgumentException($"No property {name} in the class.");

        /// <summary>The value as stored; a missing or null value throws, as does a value of another type.</summary>
        private T Get<T>(string name)
        {
            GetPropertyType(name);
            return layer.Features[index].Values.TryGetValue(name, out var value) && value != null ? (T)value
                : throw new InvalidOperationException($"The property {name} is null.");
        }

        public bool GetBoolean(string name) => Get<bool>(name);
        public byte GetByte(string name) => Get<byte>(name);
        public double GetDouble(string name) => Get<double>(name);
        public short GetInt16(string name) => Get<short>(name);
        public int GetInt32(string name) => Get<int>(name);
        public long GetInt64(string name) => Get<long>(name);
        public float GetSingle(string name) => Get<float>(name);
        public string GetString(string name) => Get<string>(name);
        public MgDateTime GetDateTime(string name) => Get<MgDateTime>(name);

        public MgByteReader GetGeometry(string name)
            => name == layer.FeatureGeometryName ? new MgByteReader(layer.Features[index].Geometry) : throw new ArgumentException($"{name} is not the geometry property.");
    }

    /// <summary>Holds the geometry object or the text it was made for; no binary format is written.</summary>
    public class MgByteReader
    {
        internal MgByteReader(object content) { Content = content; }
        internal object Content { get; }
        public override string ToString() => Content as string ?? base.ToString();
    }

    public class MgAgfReaderWriter
    {
        /// <summary>
        /// This stub only unwraps the geometry object that GetGeometry put in the byte reader,
        /// unlike MapGuide, which parses AGF binary data.
        /// </summary>
        public MgGeometry Read(MgByteReader reader) => reader.Content as MgGeometry ?? throw new NotSupportedException("Not a geometry.");
    }

    public class MgDateTime
    {
        private readonly DateTime value;

        /// <summary>Stand-in only.</summary>
        public MgDateTime(DateTime value) { this.value = value; }

        public override string ToString() => value.ToString();
    }

    public class MgMeasure { }

    public class MgCoordinate
    {
        /// <summary>Stand-in only: a 2D coordinate has a NaN Z.</summary>
        public MgCoordinate(double x, double y, double z = double.NaN) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal bool SamePlace(MgCoordinate c) => X.Equals(c.X) && Y.Equals(c.Y) && Z.Equals(c.Z);
    }

    public class MgCoordinateIterator
    {
        private readonly IReadOnlyList<MgCoordinate> coordinates;
        private int index = -1;

        internal MgCoordinateIterator(IReadOnlyList<MgCoordinate> coordinates) { this.coordinates = coordinates; }

        public bool MoveNext() => ++index < coordinates.Count;
        public MgCoordinate GetCurrent() => coordinates[index];
    }

    public abstract class MgGeometricEntity
    {
        public abstract bool IsClosed();
    }

    public abstract class MgGeometry : MgGeometricEntity
    {
        public abstract int GeometryType { get; }

        public override bool IsClosed() => throw new NotSupportedException("The stand-in tells closedness of points, lines and polygons only.");

        public virtual MgGeometry Buffer(double offset, MgMeasure measure) => throw new NotSupportedException("The stand-in buffers line strings only.");
    }

    public class MgPoint : MgGeometry
    {
        /// <summary>Stand-in only.</summary>
        public MgPoint(MgCoordinate coordinate) { Coordinate = coordinate; }

        public MgCoordinate Coordinate { get; }
        public override int GeometryType => MgGeometryType.Point;
        public override bool IsClosed() => false;
    }

    public class MgLineString : MgGeometry
    {
        private readonly MgCoordinate[] coordinates;

        /// <summary>Stand-in only.</summary>
        public MgLineString(params MgCoordinate[] coordinates) { this.coordinates = coordinates; }

        public override int GeometryType => MgGeometryType.LineString;
        public override bool IsClosed() => coordinates[0].SamePlace(coordinates[^1]);

        /// <summary>
        /// Plain: the outline at the offset on both sides, with square ends at the end points and mitred
        /// corners (no rounding); each outline point keeps the Z of its vertex.
        /// </summary>
        public override MgGeometry Buffer(double offset, MgMeasure measure)
        {
            var points = coordinates.Where((c, i) => i == 0 || !c.SamePlace(coordinates[i - 1])).ToList();
            (double X, double Y) Normal(MgCoordinate a, MgCoordinate b)
            {
                double dx = b.X - a.X, dy = b.Y - a.Y, l = Math.Sqrt(dx * dx + dy * dy);
                return (-dy / l, dx / l);
            }
            var left = new List<MgCoordinate>();
            var right = new List<MgCoordinate>();
            for (int i = 0; i < points.Count; i++)
            {
                var n1 = Normal(points[Math.Max(i - 1, 0)], points[Math.Max(i, 1)]);
                var n2 = Normal(points[Math.Min(i, points.Count - 2)], points[Math.Min(i + 1, points.Count - 1)]);
                double mx = n1.X + n2.X, my = n1.Y + n2.Y, ml = Math.Sqrt(mx * mx + my * my);
                double scale = offset / ((mx / ml) * n1.X + (my / ml) * n1.Y) / ml;
                var p = points[i];
                left.Add(new MgCoordinate(p.X + mx * scale, p.Y + my * scale, p.Z));
                right.Add(new MgCoordinate(p.X - mx * scale, p.Y - my * scale, p.Z));
            }
            right.Reverse();
            return new MgPolygon(left.Concat(right).Append(left[0]).ToArray());
        }
    }

    public class MgLinearRing
    {
        private readonly MgCoordinate[] coordinates;
        internal MgLinearRing(MgCoordinate[] coordinates) { this.coordinates = coordinates; }
        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(coordinates);
    }

    public class MgPolygon : MgGeometry
    {
        private readonly MgCoordinate[] exteriorRing;
        private readonly MgCoordinate[][] interiorRings;

        /// <summary>Stand-in only: the exterior ring, its first coordinate repeated at its end.</summary>
        public MgPolygon(params MgCoordinate[] exteriorRing) : this(exteriorRing, new MgCoordinate[0][]) { }

        /// <summary>Stand-in only: the exterior ring and the interior rings (holes), each with its first coordinate repeated at its end.</summary>
        public MgPolygon(MgCoordinate[] exteriorRing, params MgCoordinate[][] interiorRings) { this.exteriorRing = exteriorRing; this.interiorRings = interiorRings; }

        public override int GeometryType => MgGeometryType.Polygon;
        public override bool IsClosed() => exteriorRing[0].SamePlace(exteriorRing[^1]);

        /// <summary>Every coordinate of the polygon: the exterior ring's, then each interior ring's, in order.</summary>
        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(exteriorRing.Concat(interiorRings.SelectMany(r => r)).ToArray());
        public MgLinearRing GetExteriorRing() => new MgLinearRing(exteriorRing);
    }

    public abstract class MgCurveSegment
    {
        public abstract MgCoordinate GetStartCoordinate();
        public abstract MgCoordinate GetEndCoordinate();
    }

    public class MgLinearSegment : MgCurveSegment
    {
        private readonly MgCoordinate[] coordinates;

        /// <summary>Stand-in only.</summary>
        public MgLinearSegment(params MgCoordinate[] coordinates) { this.coordinates = coordinates; }

        public MgCoordinateIterator GetCoordinates() => new MgCoordinateIterator(coordinates);
        public override MgCoordinate GetStartCoordinate() => coordinates[0];
        public override MgCoordinate GetEndCoordinate() => coordinates[^1];
    }

    /// <summary>A circular arc from its start through its control coordinate to its end.</summary>
    public class MgArcSegment : MgCurveSegment
    {
        private readonly MgCoordinate start, control, end;

        /// <summary>Stand-in only.</summary>
        public MgArcSegment(MgCoordinate start, MgCoordinate control, MgCoordinate end) { this.start = start; this.control = control; this.end = end; }

        public override MgCoordinate GetStartCoordinate() => start;
        public MgCoordinate GetControlCoordinate() => control;
        public override MgCoordinate GetEndCoordinate() => end;
    }

    public class MgCurveRing
    {
        private readonly MgCurveSegment[] segments;
        internal MgCurveRing(MgCurveSegment[] segments) { this.segments = segments; }
        public int GetCount() => segments.Length;
        public MgCurveSegment GetSegment(int index) => segments[index];
    }

    public class MgCurvePolygon : MgGeometry
    {
        private readonly MgCurveRing exteriorRing;

        /// <summary>Stand-in only: the segments of the exterior ring, each starting where the one before ends.</summary>
        public MgCurvePolygon(params MgCurveSegment[] exteriorRing) { this.exteriorRing = new MgCurveRing(exteriorRing); }

        public override int GeometryType => MgGeometryType.CurvePolygon;
        public override bool IsClosed() => exteriorRing.GetSegment(0).GetStartCoordinate().SamePlace(exteriorRing.GetSegment(exteriorRing.GetCount() - 1).GetEndCoordinate());
        public MgCurveRing GetExteriorRing() => exteriorRing;
    }

    public class MgMultiPolygon : MgGeometry
    {
        private readonly MgPolygon[] polygons;

        /// <summary>Stand-in only.</summary>
        public MgMultiPolygon(params MgPolygon[] polygons) { this.polygons = polygons; }

        public override int GeometryType => MgGeometryType.MultiPolygon;
        public int GetCount() => polygons.Length;
        public MgPolygon GetPolygon(int index) => polygons[index];
    }

    public class MgMultiCurvePolygon : MgGeometry
    {
        private readonly MgCurvePolygon[] polygons;

        /// <summary>Stand-in only.</summary>
        public MgMultiCurvePolygon(params MgCurvePolygon[] polygons) { this.polygons = polygons; }

        public override int GeometryType => MgGeometryType.MultiCurvePolygon;
        public int GetCount() => polygons.Length;
        public MgCurvePolygon GetCurvePolygon(int index) => polygons[index];
    }
}
