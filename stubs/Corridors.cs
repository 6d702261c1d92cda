// Stand-in for the CAD host's API (Civil corridors and the corridor collection of a Civil document): plain
// in-memory objects, not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal
{
    // CorridorsHandling.cs names this class in a using alias without using a member of it.
    public static partial class Utility { }
}

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public Autodesk.Civil.DatabaseServices.CorridorCollection CorridorCollection => new(Database);
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Corridor : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        /// <summary>Stand-in only: a corridor that is not in a drawing yet; append it to model space to add it.</summary>
        public Corridor() { }

        public string Name { get; set; }
    }

    /// <summary>The corridors of a drawing: those in its model space, in the order they were added.</summary>
    public partial class CorridorCollection : IEnumerable<ObjectId>
    {
        private readonly Database database;
        internal CorridorCollection(Database database) { this.database = database; }

        public IEnumerator<ObjectId> GetEnumerator() => database.ModelSpaceIds(o => o is Corridor).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
