// Stand-in for the CAD host's API (Civil gravity pipe networks: networks, pipes, structures and their
// solid bodies): plain in-memory objects, not the host.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public enum BoundingShapeType { Cylinder, Box }

    public enum SweptShapeType { Circular, Rectangular }

    public partial class Network : DBObject
    {
        public string Name { get; set; }

        /// <summary>Stand-in only: adds a pipe network of that name to the database.</summary>
        public static ObjectId Add(Database database, string name)
        {
            var id = database.Add(new Network { Name = name });
            database.PipeNetworks.Add(id);
            return id;
        }

        public ObjectIdCollection GetPipeIds() => PartIds<Pipe>();
        public ObjectIdCollection GetStructureIds() => PartIds<Structure>();

        private ObjectIdCollection PartIds<T>() where T : Part => Database.ModelSpaceIds(o => o is T part && part.NetworkId == ObjectId);
    }

    /// <summary>A part of a gravity network; it keeps the solid it is drawn as.</summary>
    public abstract partial class Part : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        private readonly Solid3d body;

        /// <summary>Stand-in only: a part drawn as the given solid, in world coordinates.</summary>
        protected Part(Solid3d body) { this.body = body; }

        /// <summary>Stand-in only to set: the network the part belongs to.</summary>
        public ObjectId NetworkId { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleName { get; set; }
        public string Material { get; set; }
        public double WallThickness { get; set; }

        /// <summary>A new solid, not in the database, of the part's body.</summary>
        public Solid3d Solid3dBody => (Solid3d)body.Clone();

        public override Extents3d GeometricExtents => body.GeometricExtents;
    }

    public partial class Pipe : Part
    {
        /// <summary>Stand-in only: see <see cref="Part(Solid3d)"/>.</summary>
        public Pipe(Solid3d body) : base(body) { }

        public double Length3DCenterToCenter { get; set; }
        public double Length3DToInsideEdge { get; set; }
        public SweptShapeType CrossSectionalShape { get; set; }
        public double InnerDiameterOrWidth { get; set; }
        public double OuterDiameterOrWidth { get; set; }
        public double InnerHeight { get; set; }
    }

    public partial class Structure : Part
    {
        private double innerLength;

        /// <summary>Stand-in only: see <see cref="Part(Solid3d)"/>.</summary>
        public Structure(Solid3d body) : base(body) { }

        public double Height { get; set; }
        public BoundingShapeType BoundingShape { get; set; }
        public double DiameterOrWidth { get; set; }

        /// <summary>Throws for a cylindrical structure, which has a diameter and no length.</summary>
        public double InnerLength
        {
            get => BoundingShape == BoundingShapeType.Cylinder ? throw new AutoCAD.Runtime.Exception("eNotApplicable") : innerLength;
            set => innerLength = value;
        }
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public ObjectIdCollection GetPipeNetworkIds()
        {
            var ids = new ObjectIdCollection();
            foreach (var id in Database.PipeNetworks) ids.Add(id);
            return ids;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        internal ObjectIdCollection PipeNetworks { get; } = new();
    }
}
