// Stand-in for the CAD host's API (Autodesk.AutoCAD.DatabaseServices): an in-memory drawing database, not the host.
using System.Collections;
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite, ForNotify }

    public enum FindFileHint { Default }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database db, long handle) { Database = db; this.handle = handle; }
        private readonly long handle;
        public static ObjectId Null => default;
        public Database Database { get; }
        public bool IsNull => Database == null;
        public Handle Handle => new Handle(handle);
        /// <summary>
        /// The handle value stands in for the pointer here, unlike the host, where this is the
        /// address of the native object id.
        /// </summary>
        public IntPtr OldIdPtr => new IntPtr(handle);
        public bool IsErased => Database.Lookup(this).IsErased;
        public RXClass ObjectClass => RXObject.GetClass(Database.Lookup(this).GetType());

        /// <summary>Opens the object through the database's top transaction.</summary>
        public DBObject GetObject(OpenMode mode)
        {
            var tr = Database?.TransactionManager.TopTransaction ?? throw new Runtime.Exception("eNoActiveTransactions");
            return tr.GetObject(this, mode);
        }

        public bool Equals(ObjectId o) => ReferenceEquals(Database, o.Database) && handle == o.handle;
        public override bool Equals(object obj) => obj is ObjectId o && Equals(o);
        public override int GetHashCode() => handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => IsNull ? "(0)" : $"({handle})";
    }

    public partial class ObjectIdCollection : Collection<ObjectId> { }

    public partial class DBObjectCollection : Collection<DBObject> { }

    public partial class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject obj) { DBObject = obj; }
        public DBObject DBObject { get; }
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);

    public partial class Database : IDisposable
    {
        private readonly Dictionary<long, DBObject> objects = new();
        private long next = 1;

        /// <summary>Stand-in only: an empty drawing with a model space and the layer "0".</summary>
        public Database()
        {
            TransactionManager = new TransactionManager();
            var blocks = new BlockTable();
            BlockTableId = Add(blocks);
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            var layers = new LayerTable();
            LayerTableId = Add(layers);
            layers.Add(new LayerTableRecord { Name = "0", Color = Color.FromColorIndex(ColorMethod.ByAci, 7) });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public Handle Handseed => new Handle(next);
        public event ObjectEventHandler ObjectAppended;

        internal BlockTableRecord ModelSpace => (BlockTableRecord)Lookup(((BlockTable)Lookup(BlockTableId))[BlockTableRecord.ModelSpace]);

        /// <summary>The ids of the model space's objects that match, in the order they were added.</summary>
        internal ObjectIdCollection ModelSpaceIds(Func<DBObject, bool> match)
        {
            var ids = new ObjectIdCollection();
            foreach (var id in ModelSpace)
                if (match(Lookup(id))) ids.Add(id);
            return ids;
        }

        /// <summary>Lower corner of the extents of what model space holds.</summary>
        public Point3d Extmin => ExtentsOf(ModelSpace)?.MinPoint ?? new Point3d(1e20, 1e20, 1e20);

        /// <summary>The extents of the block's entities; entities that have no extents, or whose extents the
        /// stand-in does not compute, are left out, and a block with none has none.</summary>
        internal Extents3d? ExtentsOf(BlockTableRecord block)
        {
            Extents3d? all = null;
            foreach (var id in block)
            {
                try
                {
                    var e = ((Entity)Lookup(id)).GeometricExtents;
                    if (all is Extents3d a) { a.AddExtents(e); all = a; } else all = e;
                }
                catch (NotSupportedException) { }
                catch (Runtime.Exception) { }
            }
            return all;
        }

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = objects.ContainsKey(handle.Value) ? new ObjectId(this, handle.Value) : ObjectId.Null;
            return !id.IsNull;
        }

        /// <summary>
        /// createIfNotFound and identifier are ignored, so an unknown handle always throws
        /// eUnknownHandle, unlike the host, which can make a new id for the handle when
        /// createIfNotFound is true.
        /// </summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
            => TryGetObjectId(handle, out var id) ? id : throw new Runtime.Exception("eUnknownHandle");

        internal DBObject Lookup(ObjectId id) => objects[id.Handle.Value];
        internal ObjectIdCollection PropertySetDefinitions { get; } = new();

        internal ObjectId AddObject(DBObject obj, ObjectId owner)
        {
            obj.OwnerId = owner;
            return Add(obj);
        }

        internal ObjectId Add(DBObject obj)
        {
            var id = new ObjectId(this, next++);
            objects[id.Handle.Value] = obj;
            obj.ObjectId = id;
            obj.OnAdded();
            ObjectAppended?.Invoke(this, new ObjectEventArgs(obj));
            return id;
        }

        /// <summary>
        /// Frees nothing, unlike the host, where disposing a database releases the drawing it
        /// holds.
        /// </summary>
        public void Dispose() { }
    }

    public partial class TransactionManager
    {
        private readonly Stack<Transaction> open = new();
        public Transaction TopTransaction => open.Count > 0 ? open.Peek() : null;

        public Transaction StartTransaction()
        {
            var tr = new Transaction(this);
            open.Push(tr);
            return tr;
        }

        internal void End(Transaction tr)
        {
            if (open.Count > 0 && open.Peek() == tr) open.Pop();
        }
    }

    /// <summary>Objects are opened in place; Commit keeps the changes, and a transaction ended without
    /// it does not roll them back.</summary>
    public partial class Transaction : IDisposable
    {
        private readonly TransactionManager manager;
        internal Transaction(TransactionManager manager) { this.manager = manager; }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull) throw new Runtime.Exception("eNullObjectId");
            var obj = id.Database.Lookup(id);
            if (obj.IsErased) throw new Runtime.Exception("eWasErased");
            // Changing an object opened ForRead is not checked here, unlike the host, which throws
            // eNotOpenForWrite when such an object is modified.
            if (mode == OpenMode.ForWrite) obj.IsWriteEnabled = true;
            return obj;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
            => openErased ? id.Database.Lookup(id) : GetObject(id, mode);

        /// <summary>
        /// Does nothing, since Database.Add already put the object in the drawing; in the host a
        /// new object must be passed here to be kept with the transaction.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add) { }
        public void Commit() { }
        public void Dispose() => manager.End(this);
    }

    public partial class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        /// <summary>Finds an existing file by its path; throws when there is none.</summary>
        public string FindFile(string fileName, Database database, FindFileHint hint)
            => File.Exists(fileName) ? Path.GetFullPath(fileName) : throw new Runtime.Exception("eFileNotFound");
    }

    public partial class DBObject : IDisposable
    {
        public ObjectId ObjectId { get; internal set; }
        public ObjectId Id => ObjectId;
        public ObjectId OwnerId { get; internal set; }
        public Database Database => ObjectId.Database;
        public bool IsErased { get; private set; }
        public void Erase() => Erase(true);
        /// <summary>Erases, or with false unerases as an undone erase does; ObjectErased carries the flag.</summary>
        public void Erase(bool erasing)
        {
            IsErased = erasing;
            Database?.RaiseErased(this, erasing);
        }
        /// <summary>Set once the object is opened for write; the stand-in closes no object at the end of a
        /// transaction, so it stays set until DowngradeOpen.</summary>
        internal bool IsWriteEnabled { get; set; }
        public void UpgradeOpen() => IsWriteEnabled = true;
        public void DowngradeOpen() => IsWriteEnabled = false;
        public void Dispose() { }

        /// <summary>A copy that is not in any database yet.</summary>
        public virtual object Clone()
        {
            // The copy is shallow, so fields of reference type stay shared with the original,
            // unlike the host's Clone, which copies the object's data.
            var copy = (DBObject)MemberwiseClone();
            copy.ObjectId = ObjectId.Null;
            copy.OwnerId = ObjectId.Null;
            return copy;
        }

        internal virtual void OnAdded() { }
    }

    public partial class Entity : DBObject
    {
        public string Layer { get; set; } = "0";
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public string Linetype { get; set; } = "ByLayer";
        public ObjectId BlockId => OwnerId;

        public ObjectId LayerId
        {
            get
            {
                if (Database == null) return ObjectId.Null;
                var layers = (LayerTable)Database.Lookup(Database.LayerTableId);
                return layers.Has(Layer) ? layers[Layer] : ObjectId.Null;
            }
        }

        /// <summary>
        /// Any entity type that does not override these throws NotSupportedException here, while
        /// the host computes extents and transforms for its own entity types.
        /// </summary>
        public virtual Extents3d GeometricExtents => throw new NotSupportedException($"{GetType().Name} has no extents in the stand-in");
        public virtual void TransformBy(Matrix3d transform) => throw new NotSupportedException($"{GetType().Name} cannot be transformed in the stand-in");
    }

    public struct Extents3d
    {
        /// <summary>Empty, as the host's: adding any extents gives those extents.</summary>
        public Extents3d() { MinPoint = new Point3d(1e20, 1e20, 1e20); MaxPoint = new Point3d(-1e20, -1e20, -1e20); }
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void AddExtents(Extents3d e)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, e.MinPoint.X), Math.Min(MinPoint.Y, e.MinPoint.Y), Math.Min(MinPoint.Z, e.MinPoint.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, e.MaxPoint.X), Math.Max(MaxPoint.Y, e.MaxPoint.Y), Math.Max(MaxPoint.Z, e.MaxPoint.Z));
        }

        internal static Extents3d Of(IEnumerable<Point3d> points)
        {
            var list = points.ToList();
            if (list.Count == 0) throw new Runtime.Exception("eInvalidExtents");
            var e = new Extents3d(list[0], list[0]);
            foreach (var p in list) e.AddExtents(new Extents3d(p, p));
            return e;
        }
    }

    public partial class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public partial class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly Dictionary<string, ObjectId> records = new(StringComparer.OrdinalIgnoreCase);
        public bool Has(string name) => records.ContainsKey(name);
        public ObjectId this[string name] => records.TryGetValue(name, out var id) ? id : throw new Runtime.Exception("eKeyNotFound");

        public ObjectId Add(SymbolTableRecord record)
        {
            var id = Database.Add(record);
            record.OwnerId = ObjectId;
            // A record whose name is already taken replaces the old entry, unlike the host, which
            // throws eDuplicateRecordName.
            records[record.Name] = id;
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => records.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BlockTable : SymbolTable { }

    public partial class LayerTable : SymbolTable { }

    public partial class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; }
    }

    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        private readonly List<ObjectId> entities = new();

        /// <summary>Adds the entity to the database and to this space or block.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            entity.OwnerId = ObjectId;
            entities.Add(ObjectId.Null);
            var id = Database.Add(entity);
            entities[^1] = id;
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => entities.Where(id => !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
        }

        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; }
        public string Name => ((BlockTableRecord)Database.Lookup(BlockTableRecord)).Name;

        public override void TransformBy(Matrix3d transform) => Position = Position.TransformBy(transform);

        /// <summary>Appends a copy of each entity of the block, moved to Position, to the space that holds
        /// this reference; each append raises Database.ObjectAppended.</summary>
        public void ExplodeToOwnerSpace()
        {
            var owner = (BlockTableRecord)Database.Lookup(OwnerId);
            // Only a move to Position is applied; the host also applies the reference's scale and
            // rotation and the block's base point.
            var move = Matrix3d.Displacement(Position - Point3d.Origin);
            foreach (var id in (BlockTableRecord)Database.Lookup(BlockTableRecord))
            {
                var copy = (Entity)Database.Lookup(id).Clone();
                copy.TransformBy(move);
                owner.AppendEntity(copy);
            }
        }
    }
}
