// Stand-in for the CAD host's API (property sets of the property-data extension): values kept on the
// objects in memory, not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.DatabaseServices
{
    // The add-in imports this namespace without using a type of it.
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer, Real, Text, TrueFalse }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public partial class PropertyDefinition
    {
        public string Name { get; set; }
        public PropertyData.DataType DataType { get; set; }
        public object DefaultData { get; set; }
        /// <summary>
        /// Both methods do nothing in this stub. In the host they give a new definition its
        /// standard values and the drawing's defaults, so code run against this stub gets none of
        /// those values.
        /// </summary>
        public void SetToStandard(Database database) { }
        public void SubSetDatabaseDefaults(Database database) { }
    }

    public partial class PropertyDefinitionCollection : IEnumerable<PropertyDefinition>
    {
        private readonly List<PropertyDefinition> definitions = new();
        public int Add(PropertyDefinition definition) { definitions.Add(definition); return definitions.Count - 1; }
        internal int IndexOf(string name) => definitions.FindIndex(d => d.Name == name);
        internal PropertyDefinition this[int index] => definitions[index];
        public IEnumerator<PropertyDefinition> GetEnumerator() => definitions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class PropertySetDefinition : DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public PropertyDefinitionCollection Definitions { get; } = new();
        public void SetToStandard(Database database) { }
        public void SubSetDatabaseDefaults(Database database) { }
    }

    /// <summary>The values of one property-set definition on one object.</summary>
    public partial class PropertySet : DBObject
    {
        private readonly Dictionary<int, object> values = new();
        internal PropertySet(ObjectId definition) { PropertySetDefinition = definition; }
        public ObjectId PropertySetDefinition { get; }
        private PropertySetDefinition Definition => (PropertySetDefinition)PropertySetDefinition.Database.TransactionManager.TopTransaction.GetObject(PropertySetDefinition, OpenMode.ForRead);

        public int PropertyNameToId(string name)
        {
            var id = Definition.Definitions.IndexOf(name);
            return id >= 0 ? id : throw new AutoCAD.Runtime.Exception("eKeyNotFound");
        }

        public object GetAt(int id) => values.TryGetValue(id, out var v) ? v : Definition.Definitions[id].DefaultData;
        public void SetAt(int id, object value) => values[id] = IsWriteEnabled ? value : throw new AutoCAD.Runtime.Exception("eNotOpenForWrite");
    }

    public static partial class PropertyDataServices
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DBObject, ObjectIdCollection> sets = new();

        public static ObjectIdCollection GetPropertySets(DBObject obj)
        {
            var result = new ObjectIdCollection();
            if (sets.TryGetValue(obj, out var ids)) foreach (var id in ids) result.Add(id);
            return result;
        }

        public static void AddPropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            sets.GetOrCreateValue(obj).Add(obj.Database.AddObject(new PropertySet(propertySetDefinitionId), obj.ObjectId));
        }
    }

    public partial class DictionaryPropertySetDefinitions
    {
        private readonly Database database;
        public DictionaryPropertySetDefinitions(Database database) { this.database = database; }
        public ObjectIdCollection Records => database.PropertySetDefinitions;

        public bool Has(string name, Transaction transaction)
            => Records.Any(id => ((PropertySetDefinition)transaction.GetObject(id, OpenMode.ForRead)).Name == name);

        public void AddNewRecord(string name, DBObject definition)
        {
            ((PropertySetDefinition)definition).Name = name;
            Records.Add(database.AddObject(definition, ObjectId.Null));
        }
    }
}
