// Stand-in for the CAD host's API (Civil application and documents): plain in-memory objects, not the host.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Database, CivilDocument> documents = new();
        private CivilDocument(Database database) { Database = database; }
        internal Database Database { get; }
        public Autodesk.Civil.DatabaseServices.CogoPointCollection CogoPoints => new(Database);
        public Autodesk.Civil.DatabaseServices.UDPCollection PointUDPs { get; } = new();

        public static CivilDocument GetCivilDocument(Database database) => documents.GetValue(database, db => new CivilDocument(db));
    }

    public static partial class CivilApplication
    {
        public static CivilDocument ActiveDocument
            => CivilDocument.GetCivilDocument(AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
    }
}
