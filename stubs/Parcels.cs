// Stand-in for the CAD host's API (Civil parcels and sites, and the editor's implied selection): plain
// in-memory objects, not the host.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Site : DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>Stand-in only: a new site of the document's database.</summary>
        public static ObjectId Create(ApplicationServices.CivilDocument document, string name)
            => document.Database.AddObject(new Site { Name = name }, ObjectId.Null);
    }

    /// <summary>A parcel over a closed boundary curve, which is not added to the database itself; the
    /// vertices of a 2D or 3D polyline boundary enter the database with the parcel.</summary>
    public partial class Parcel : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        /// <summary>Stand-in only: a parcel of the site bounded by the curve.</summary>
        public Parcel(ObjectId siteId, Curve baseCurve)
        {
            SiteId = siteId;
            BaseCurve = baseCurve;
        }

        public ObjectId SiteId { get; }
        public string Name { get; set; }
        public string StyleName { get; set; }
        public string Description { get; set; }
        public Curve BaseCurve { get; }
        public override Extents3d GeometricExtents => BaseCurve.GeometricExtents;

        public double Area => BaseCurve switch
        {
            Polyline p => p.Area,
            Polyline2d p => p.Area,
            Polyline3d p => Math.Abs(Curve.SignedArea(p.Vertices.Select(v => v.Position).ToList())),
            _ => throw new NotSupportedException($"the stand-in has no area for a {BaseCurve?.GetType().Name} boundary"),
        };

        internal override void OnAdded()
        {
            if (BaseCurve is Polyline3d p3) p3.AddVertices(ObjectId);
            if (BaseCurve is Polyline2d p2) p2.AddVertices(ObjectId);
        }
    }
}

namespace Autodesk.Civil.Settings
{
    // ParcelHandling.cs imports this namespace without using a type of it.
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Polyline
    {
        public Autodesk.AutoCAD.Geometry.Point2d GetPoint2dAt(int index) => vertices[index].Point;
    }

    public partial class Polyline2d
    {
        internal void AddVertices(ObjectId owner)
        {
            foreach (var v in vertices) owner.Database.AddObject(v, owner);
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{

    public partial class SelectionSet
    {
        private readonly ObjectId[] ids;
        internal SelectionSet(ObjectId[] ids) { this.ids = ids; }
        public ObjectId[] GetObjectIds() => (ObjectId[])ids.Clone();
    }

    public partial class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public SelectionSet Value { get; }
    }

    /// <summary>Holds the document's implied (pick-first) selection.</summary>
    public partial class Editor
    {
        private ObjectId[] implied = Array.Empty<ObjectId>();

        public void SetImpliedSelection(ObjectId[] selectedObjects) => implied = (ObjectId[])selectedObjects.Clone();

        /// <summary>The objects selected before the command started; not OK when there are none.</summary>
        public PromptSelectionResult SelectImplied()
            => implied.Length > 0 ? new PromptSelectionResult(PromptStatus.OK, new SelectionSet(implied)) : new PromptSelectionResult(PromptStatus.Error, null);
    }
}
