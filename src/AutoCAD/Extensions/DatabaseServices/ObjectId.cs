using Autodesk.AutoCAD.DatabaseServices;
using HostObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// An object id that knows the type of the object it points to.
    /// </summary>
    public struct ObjectId<T> where T : DBObject
    {
        public ObjectId(HostObjectId id)
        {
            OId = id;
        }

        /// <summary>
        /// The host's id.
        /// </summary>
        public HostObjectId OId { get; }

        public bool IsNull => OId.IsNull;

        public static ObjectId<T> Null => default;

        /// <summary>
        /// Opens the object for read through the given transaction.
        /// </summary>
        public T GetObject(Transaction ta) => GetObject(ta, OpenMode.ForRead);

        public T GetObject(Transaction ta, OpenMode mode) => (T)ta.GetObject(OId, mode);

        /// <summary>
        /// Opens the object through the top transaction.
        /// </summary>
        public T GetObject(OpenMode mode) => (T)OId.GetObject(mode);

        public static implicit operator ObjectId<T>(HostObjectId id) => new ObjectId<T>(id);

        public static implicit operator HostObjectId(ObjectId<T> id) => id.OId;
    }
}
