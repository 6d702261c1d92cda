// Stand-in for the CAD host's API (Civil pressure networks: networks, pressure pipes, fittings,
// appurtenances, their catalogue part data and solid bodies): plain in-memory objects, not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Aec.Land.DatabaseServices
{
    // PressureNetworkSolids.cs imports this namespace without using a type of it.
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class PressurePipeNetwork : DBObject
    {
        public string Name { get; set; }

        /// <summary>Stand-in only: adds a pressure network of that name to the database.</summary>
        public static ObjectId Add(Database database, string name)
        {
            var id = database.Add(new PressurePipeNetwork { Name = name });
            database.PressurePipeNetworks.Add(id);
            return id;
        }

        public ObjectIdCollection GetPipeIds() => PartIds<PressurePipe>();
        public ObjectIdCollection GetFittingIds() => PartIds<PressureFitting>();
        public ObjectIdCollection GetAppurtenanceIds() => PartIds<PressureAppurtenance>();

        private ObjectIdCollection PartIds<T>() where T : PressurePart => Database.ModelSpaceIds(o => o is T part && part.NetworkId == ObjectId);
    }

    /// <summary>A part of a pressure network; it keeps the solid it is drawn as. It has no reference
    /// alignment or surface unless one is named, and then reading the name throws, as in the host.</summary>
    public abstract partial class PressurePart : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        private readonly Solid3d body;
        private string referenceAlignmentName, referenceSurfaceName;

        /// <summary>Stand-in only: a part drawn as the given solid, in world coordinates.</summary>
        protected PressurePart(Solid3d body) { this.body = body; }

        /// <summary>Stand-in only to set: the network the part belongs to.</summary>
        public ObjectId NetworkId { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleName { get; set; }
        public string Material { get; set; }
        public string NetworkName => ((PressurePipeNetwork)Database.Lookup(NetworkId)).Name;

        public string ReferenceAlignmentName
        {
            get => referenceAlignmentName ?? throw new AutoCAD.Runtime.Exception("eNotApplicable");
            set => referenceAlignmentName = value;
        }

        public string ReferenceSurfaceName
        {
            get => referenceSurfaceName ?? throw new AutoCAD.Runtime.Exception("eNotApplicable");
            set => referenceSurfaceName = value;
        }

        /// <summary>The part's catalogue data.</summary>
        public PressureNetworkPartData PartData { get; } = new();

        /// <summary>A new solid, not in the database, of the part's body.</summary>
        public Solid3d Solid3dBody => (Solid3d)body.Clone();

        public override Extents3d GeometricExtents => body.GeometricExtents;
    }

    /// <summary>Stations, offsets and covers need an alignment and a surface, which the stand-in does not
    /// model: reading them throws.</summary>
    public partial class PressurePipe : PressurePart
    {
        /// <summary>Stand-in only: see <see cref="PressurePart(Solid3d)"/>.</summary>
        public PressurePipe(Solid3d body) : base(body) { }

        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public double StartElevation => StartPoint.Z;
        public double EndElevation => EndPoint.Z;
        public double WallThickness { get; set; }
        public double NominalDiameter { get; set; }
        public double OuterDiameter { get; set; }
        public double InnerDiameter => OuterDiameter - 2 * WallThickness;
        public double Length3DCenterToCenter => StartPoint.DistanceTo(EndPoint);
        public double Length2DCenterToCenter => new Point3d(StartPoint.X, StartPoint.Y, 0).DistanceTo(new Point3d(EndPoint.X, EndPoint.Y, 0));
        public double Slope => (EndPoint.Z - StartPoint.Z) / Length2DCenterToCenter;
        public double StartStation => throw new NotSupportedException("no alignment in the stand-in");
        public double EndStation => throw new NotSupportedException("no alignment in the stand-in");
        public double MaximumCover => throw new NotSupportedException("no surface in the stand-in");
        public double MinimumCover => throw new NotSupportedException("no surface in the stand-in");
    }

    public partial class PressureFitting : PressurePart
    {
        /// <summary>Stand-in only: see <see cref="PressurePart(Solid3d)"/>.</summary>
        public PressureFitting(Solid3d body) : base(body) { }

        public Point3d Location { get; set; }
        public double InsertionPointStation => throw new NotSupportedException("no alignment in the stand-in");
        public double InsertionPointOffset => throw new NotSupportedException("no alignment in the stand-in");
    }

    public partial class PressureAppurtenance : PressurePart
    {
        /// <summary>Stand-in only: see <see cref="PressurePart(Solid3d)"/>.</summary>
        public PressureAppurtenance(Solid3d body) : base(body) { }

        public Point3d Location { get; set; }
        public double InsertionPointStation => throw new NotSupportedException("no alignment in the stand-in");
        public double InsertionPointOffset => throw new NotSupportedException("no alignment in the stand-in");
    }

    /// <summary>Catalogue properties by id; the ids are their positions.</summary>
    public partial class PressureNetworkPartData : IEnumerable<PressurePartProperty>
    {
        private readonly List<PressurePartProperty> properties = new();

        /// <summary>Stand-in only: adds a catalogue property; a null value is a property without value.</summary>
        public void Add(string name, object value) => properties.Add(new PressurePartProperty(name, value));

        public uint[] GetAllPropertyIds() => Enumerable.Range(0, properties.Count).Select(i => (uint)i).ToArray();
        public PressurePartProperty GetProperty(uint id) => properties[(int)id];
        public IEnumerator<PressurePartProperty> GetEnumerator() => properties.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class PressurePartProperty
    {
        internal PressurePartProperty(string name, object value) { Name = name; Value = value; }
        public string Name { get; }
        public bool HasValue => Value != null;
        public object Value { get; }
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public ObjectIdCollection GetPressurePipeNetworkIds()
        {
            var ids = new ObjectIdCollection();
            foreach (var id in Database.PressurePipeNetworks) ids.Add(id);
            return ids;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        internal ObjectIdCollection PressurePipeNetworks { get; } = new();
    }
}
