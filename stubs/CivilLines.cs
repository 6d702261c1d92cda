// Stand-in for the CAD host's API (Civil feature lines): a feature line over a 3D polyline that keeps its
// geometry; not the host.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class FeatureLine : Curve
    {
        private readonly Polyline3d baseCurve;

        /// <summary>Stand-in only: a feature line through the vertices of the polyline, which is not added to the
        /// database itself; its vertices enter the database with the feature line.</summary>
        public FeatureLine(Polyline3d baseCurve)
        {
            this.baseCurve = baseCurve;
            Closed = baseCurve.Closed;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleName { get; set; }
        public Curve BaseCurve => baseCurve;
        public override Extents3d GeometricExtents => baseCurve.GeometricExtents;
        public double Length3D => baseCurve.Length;
        public double Area => Math.Abs(SignedArea(baseCurve.Vertices.Select(v => v.Position).ToList()));

        internal override void OnAdded() => baseCurve.AddVertices(ObjectId);
    }
}
