// Stand-in for the CAD host's API (block references and their attributes): plain in-memory objects, not the host.
using System.Collections;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class BlockReference
    {
        private AttributeCollection attributes;

        /// <summary>The attribute references this reference owns, in the order they were appended.</summary>
        public AttributeCollection AttributeCollection => attributes ??= new AttributeCollection(this);

        /// <summary>The extents of the block's entities that have extents, moved to Position; a block with none
        /// has no extents.</summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                var move = Matrix3d.Displacement(Position - Point3d.Origin);
                var e = Database.ExtentsOf((BlockTableRecord)Database.Lookup(BlockTableRecord))
                    ?? throw new NotSupportedException("a block without extents");
                return Extents3d.Of(new[] { e.MinPoint.TransformBy(move), e.MaxPoint.TransformBy(move) });
            }
        }
    }

    public partial class AttributeCollection : IEnumerable<ObjectId>
    {
        private readonly BlockReference owner;
        private readonly List<ObjectId> ids = new();

        internal AttributeCollection(BlockReference owner) { this.owner = owner; }

        public int Count => ids.Count;

        /// <summary>Adds the attribute to the database of the reference, which must be in one, as owned by it.</summary>
        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            if (owner.Database == null) throw new Runtime.Exception("eNoDatabase");
            var id = owner.Database.AddObject(attribute, owner.ObjectId);
            ids.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class DBText : Entity
    {
        public string TextString { get; set; }
    }

    public partial class AttributeReference : DBText
    {
        public string Tag { get; set; }
    }
}
