// Stand-in for the CAD host's API (hatches and their boundary loops, with the 2D curves of the geometry
// library): plain in-memory objects whose area is computed from their loops; not the host.
using System.Collections.ObjectModel;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract partial class Curve2d
    {
        public abstract Point2d StartPoint { get; }
        public abstract Point2d EndPoint { get; }
    }

    public partial class LineSegment2d : Curve2d
    {
        public LineSegment2d(Point2d point1, Point2d point2) { StartPoint = point1; EndPoint = point2; }
        public override Point2d StartPoint { get; }
        public override Point2d EndPoint { get; }
    }

    public partial class Curve2dCollection : Collection<Curve2d> { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    [Flags]
    public enum HatchLoopTypes { Default = 0, External = 1, Polyline = 2, Outermost = 16 }

    public partial class BulgeVertex
    {
        internal BulgeVertex(Point2d vertex) { Vertex = vertex; }
        public Point2d Vertex { get; }
    }

    public partial class BulgeVertexCollection : Collection<BulgeVertex> { }

    /// <summary>A loop is either a polyline (straight segments between its vertices) or a chain of edges.</summary>
    public partial class HatchLoop
    {
        /// <summary>Stand-in only: a polyline loop through the vertices, closing back to the first.</summary>
        public HatchLoop(HatchLoopTypes loopType, params Point2d[] vertices)
        {
            LoopType = loopType | HatchLoopTypes.Polyline;
            Polyline = new BulgeVertexCollection();
            foreach (var v in vertices) Polyline.Add(new BulgeVertex(v));
        }

        /// <summary>Stand-in only: a loop of edges, each starting where the one before ends.</summary>
        public HatchLoop(HatchLoopTypes loopType, params Curve2d[] edges)
        {
            LoopType = loopType;
            Curves = new Curve2dCollection();
            foreach (var e in edges) Curves.Add(e);
        }

        public HatchLoopTypes LoopType { get; }
        public bool IsPolyline => (LoopType & HatchLoopTypes.Polyline) != 0;
        public BulgeVertexCollection Polyline { get; }
        public Curve2dCollection Curves { get; }

        internal List<Point3d> Ring => IsPolyline ? Polyline.Select(v => new Point3d(v.Vertex.X, v.Vertex.Y, 0)).ToList()
            : Curves.Select(c => new Point3d(c.StartPoint.X, c.StartPoint.Y, 0)).ToList();
    }

    public partial class Hatch : Entity
    {
        private readonly List<HatchLoop> loops = new();

        public string PatternName { get; set; }
        public double Elevation { get; set; }
        public int NumberOfLoops => loops.Count;
        public HatchLoop GetLoopAt(int loopIndex) => loops[loopIndex];
        public override Extents3d GeometricExtents => Extents3d.Of(loops.SelectMany(l => l.Ring).Select(p => new Point3d(p.X, p.Y, Elevation)));

        /// <summary>Stand-in only: adds a boundary loop.</summary>
        public void AppendLoop(HatchLoop loop) => loops.Add(loop);

        /// <summary>The external and outermost loops' areas less those of the loops inside them.</summary>
        public double Area => loops.Sum(l => ((l.LoopType & (HatchLoopTypes.External | HatchLoopTypes.Outermost)) != 0 ? 1 : -1)
            * Math.Abs(Curve.SignedArea(l.Ring)));
    }
}
