// Stand-in for the CAD host's API (Civil corridors and surfaces, only as far as the AutoCAD.Extensions
// library asks for them): plain in-memory objects, not the host. The corridors and surfaces exports give
// these types in full (stubs/Corridors.cs, stubs/Surfaces.cs), in the same shape; once those are in,
// this file goes.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public Autodesk.Civil.DatabaseServices.CorridorCollection CorridorCollection => new(Database);

        /// <summary>The surfaces in the drawing's model space, in the order they were added.</summary>
        public ObjectIdCollection GetSurfaceIds()
        {
            var ids = new ObjectIdCollection();
            foreach (var id in Database.ModelSpaceIds().Where(id => Database.Lookup(id) is DatabaseServices.Surface)) ids.Add(id);
            return ids;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        internal IEnumerable<ObjectId> ModelSpaceIds() => (BlockTableRecord)Lookup(((BlockTable)Lookup(BlockTableId))[BlockTableRecord.ModelSpace]);
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Corridor : Entity
    {
        public string Name { get; set; }
    }

    /// <summary>The corridors of a drawing: those in its model space, in the order they were added.</summary>
    public partial class CorridorCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        internal CorridorCollection(Database database) { this.database = database; }
        public IEnumerator<ObjectId> GetEnumerator() => database.ModelSpaceIds().Where(id => database.Lookup(id) is Corridor).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class Surface : Entity
    {
        public string Name { get; set; }
    }

    public partial class TinSurface : Surface { }

    public partial class TinVolumeSurface : Surface { }

    public partial class GridSurface : Surface { }

    public partial class GridVolumeSurface : Surface { }
}
