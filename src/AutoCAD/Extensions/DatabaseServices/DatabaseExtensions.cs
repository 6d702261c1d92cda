using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using HostObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class DatabaseExtensions
    {
        /// <summary>
        /// Runs the function in the database's open transaction, or in a new one that is committed.
        /// </summary>
        public static TResult Wrap<TResult>(this Database db, Func<Transaction, TResult> func)
        {
            if (db.TransactionManager.TopTransaction is Transaction open)
                return func(open);
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                TResult result = func(ta);
                ta.Commit();
                return result;
            }
        }

        public static void Wrap(this Database db, Action<Transaction> action) => db.Wrap(ta => { action(ta); return true; });

        /// <summary>
        /// Ids of every object in the database whose class is, or derives from, the given class; erased
        /// objects are left out.
        /// </summary>
        public static IEnumerable<HostObjectId> GetAllObjectIdsOfType(this Database db, RXClass rxClass)
        {
            for (long h = 1; h < db.Handseed.Value; h++)
            {
                if (db.TryGetObjectId(new Handle(h), out var id) && !id.IsErased && id.ObjectClass.IsDerivedFrom(rxClass))
                    yield return id;
            }
        }

        public static IEnumerable<ObjectId<T>> GetAllObjectIdsOfType<T>(this Database db) where T : DBObject
            => db.GetAllObjectIdsOfType(RXObject.GetClass(typeof(T))).Select(id => new ObjectId<T>(id));

        /// <summary>
        /// Opens, through the top transaction, the property set of the given name that is attached to the
        /// object; throws when there is none.
        /// </summary>
        public static PropertySet Get(this HostObjectId id, string propertySetName, OpenMode mode)
        {
            foreach (HostObjectId setId in PropertyDataServices.GetPropertySets(id.GetObject(OpenMode.ForRead)))
            {
                var set = (PropertySet)setId.GetObject(mode);
                if (((PropertySetDefinition)set.PropertySetDefinition.GetObject(OpenMode.ForRead)).Name == propertySetName)
                    return set;
            }
            throw new KeyNotFoundException(propertySetName);
        }

        /// <summary>
        /// The value of the named property.
        /// </summary>
        public static T Get<T>(this PropertySet set, string propertyName) => (T)set.GetAt(set.PropertyNameToId(propertyName));
    }
}
