// Stand-in for the CAD host's API (Civil alignments, and the explosion of entities): an alignment is a chain
// of fixed lines and arcs in the XY plane whose stations, lengths and points along it are computed here;
// it is not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        /// <summary>The ids of the drawing's alignments that are not erased.</summary>
        public ObjectIdCollection GetAlignmentIds()
        {
            var ids = new ObjectIdCollection();
            foreach (var alignment in Database.ObjectsOf<Autodesk.Civil.DatabaseServices.Alignment>()) ids.Add(alignment.ObjectId);
            return ids;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Database
    {
        /// <summary>The model space, the only space the stand-in has.</summary>
        public ObjectId CurrentSpaceId => ModelSpace.ObjectId;
        internal IEnumerable<T> ObjectsOf<T>() where T : DBObject => objects.Values.OfType<T>().Where(o => !o.IsErased).ToList();
    }

    public partial class Entity
    {
        public virtual void Explode(DBObjectCollection entitySet) => throw new NotSupportedException($"{GetType().Name} cannot be exploded in the stand-in");
    }

    public partial class Polyline
    {
        /// <summary>A line or an arc, on the polyline's layer, for each segment.</summary>
        public override void Explode(DBObjectCollection entitySet)
        {
            for (int i = 0; i < SegmentCount; i++)
            {
                if (GetSegmentType(i) == SegmentType.Arc)
                {
                    var a = GetArcSegmentAt(i);
                    var start = new Plane(a.Center, a.Normal).AngleOf(a.ReferenceVector);
                    entitySet.Add(new Arc(a.Center, a.Normal, a.Radius, start, start + a.EndAngle) { Layer = Layer });
                }
                else entitySet.Add(new Line(GetPoint3dAt(i), SegmentEnd(i)) { Layer = Layer });
            }
        }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public enum AlignmentType { Centerline, Offset, CurbReturn, Rail, Miscellaneous }

    public enum AlignmentEntityType { Line, Arc }

    public abstract partial class AlignmentEntity
    {
        public AlignmentEntityType EntityType { get; protected init; }
    }

    public abstract partial class AlignmentCurve : AlignmentEntity
    {
        internal AlignmentEntityCollection Owner { get; init; }
        public Point2d StartPoint { get; protected init; }
        public Point2d EndPoint { get; protected init; }
        /// <summary>The distance along the alignment, from its first entity in the chain, to this entity's start.</summary>
        public double StartStation => Owner.Chain().TakeWhile(e => e != this).Sum(e => e.Length);
        internal abstract double Length { get; }
        internal abstract Point2d PointAt(double s);
        /// <summary>The distance along the entity to the point on it nearest to p.</summary>
        internal abstract double DistanceOf(Point2d p);
        /// <summary>The bulge of the entity as a polyline segment.</summary>
        internal virtual double Bulge => 0;
    }

    public partial class AlignmentLine : AlignmentCurve
    {
        internal AlignmentLine(Point2d start, Point2d end) { EntityType = AlignmentEntityType.Line; StartPoint = start; EndPoint = end; }
        internal override double Length => StartPoint.GetDistanceTo(EndPoint);
        private Vector2d Direction => new Vector2d((EndPoint.X - StartPoint.X) / Length, (EndPoint.Y - StartPoint.Y) / Length);
        internal override Point2d PointAt(double s) => new Point2d(StartPoint.X + s * Direction.X, StartPoint.Y + s * Direction.Y);
        internal override double DistanceOf(Point2d p)
            => Math.Clamp((p.X - StartPoint.X) * Direction.X + (p.Y - StartPoint.Y) * Direction.Y, 0, Length);
    }

    /// <summary>A circular arc through three points, clockwise or counter-clockwise as they run.</summary>
    public partial class AlignmentArc : AlignmentCurve
    {
        private readonly Point2d center;
        private readonly double radius, startAngle, sweep, turn;

        internal AlignmentArc(Point2d start, Point2d middle, Point2d end)
        {
            EntityType = AlignmentEntityType.Arc; StartPoint = start; EndPoint = end;
            double ax = start.X, ay = start.Y, bx = middle.X, by = middle.Y, cx = end.X, cy = end.Y;
            double d = 2 * (ax * (by - cy) + bx * (cy - ay) + cx * (ay - by));
            if (Math.Abs(d) < 1e-12) throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidInput");
            double a2 = ax * ax + ay * ay, b2 = bx * bx + by * by, c2 = cx * cx + cy * cy;
            center = new Point2d((a2 * (by - cy) + b2 * (cy - ay) + c2 * (ay - by)) / d, (a2 * (cx - bx) + b2 * (ax - cx) + c2 * (bx - ax)) / d);
            radius = center.GetDistanceTo(start);
            turn = d > 0 ? 1 : -1;
            startAngle = center.GetVectorTo(start).Angle;
            sweep = Turned(center.GetVectorTo(end).Angle);
        }

        /// <summary>The angle from the start, in the arc's direction, in [0, 2π).</summary>
        private double Turned(double angle) { var t = turn * (angle - startAngle) % (2 * Math.PI); return t < 0 ? t + 2 * Math.PI : t; }
        internal override double Length => radius * sweep;
        internal override double Bulge => turn * Math.Tan(sweep / 4);
        internal override Point2d PointAt(double s)
            => new Point2d(center.X + radius * Math.Cos(startAngle + turn * s / radius), center.Y + radius * Math.Sin(startAngle + turn * s / radius));
        internal override double DistanceOf(Point2d p)
        {
            var t = Turned(center.GetVectorTo(p).Angle);
            return t <= sweep ? radius * t : t - sweep < 2 * Math.PI - t ? Length : 0;
        }
    }

    /// <summary>Enumerates the entities in the order they were added; their stations follow the chain they form.</summary>
    public partial class AlignmentEntityCollection : IEnumerable
    {
        private readonly List<AlignmentCurve> entities = new();

        public int Count => entities.Count;

        /// <summary>Stand-in only: a fixed line between the points.</summary>
        public AlignmentLine AddFixedLine(Point3d startPoint, Point3d endPoint)
            => Added(new AlignmentLine(new Point2d(startPoint.X, startPoint.Y), new Point2d(endPoint.X, endPoint.Y)) { Owner = this });

        /// <summary>Stand-in only: a fixed arc from the start through the middle point to the end.</summary>
        public AlignmentArc AddFixedCurve(Point3d startPoint, Point3d middlePoint, Point3d endPoint)
            => Added(new AlignmentArc(new Point2d(startPoint.X, startPoint.Y), new Point2d(middlePoint.X, middlePoint.Y), new Point2d(endPoint.X, endPoint.Y)) { Owner = this });

        private T Added<T>(T entity) where T : AlignmentCurve { entities.Add(entity); return entity; }

        /// <summary>The entities from the one no other ends at, each followed by the one that starts where it ends.</summary>
        internal List<AlignmentCurve> Chain()
        {
            static bool Meets(Point2d a, Point2d b) => a.GetDistanceTo(b) < 1e-6;
            var rest = entities.ToList();
            var chain = new List<AlignmentCurve>();
            var next = rest.FirstOrDefault(e => !rest.Any(o => Meets(o.EndPoint, e.StartPoint))) ?? rest.FirstOrDefault();
            while (next != null)
            {
                chain.Add(next);
                rest.Remove(next);
                next = rest.FirstOrDefault(o => Meets(o.StartPoint, next.EndPoint)) ?? rest.FirstOrDefault();
            }
            return chain;
        }

        public IEnumerator GetEnumerator() => entities.GetEnumerator();
    }

    public partial class Alignment : Curve
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleName { get; set; }
        public AlignmentType AlignmentType { get; set; }
        public AlignmentEntityCollection Entities { get; } = new();
        public double Length => Entities.Chain().Sum(e => e.Length);

        public Point3d GetPointAtDist(double dist)
        {
            CheckDistance(dist, Length);
            foreach (var e in Entities.Chain())
            {
                if (dist <= e.Length + 1e-10) { var p = e.PointAt(Math.Min(dist, e.Length)); return new Point3d(p.X, p.Y, 0); }
                dist -= e.Length;
            }
            throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidInput");
        }

        /// <summary>The distance along the alignment to the point, which lies on it.</summary>
        public double GetDistAtPoint(Point3d point)
        {
            var p = new Point2d(point.X, point.Y);
            double before = 0;
            foreach (var e in Entities.Chain())
            {
                var s = e.DistanceOf(p);
                if (e.PointAt(s).GetDistanceTo(p) < 1e-6) return before + s;
                before += e.Length;
            }
            throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidInput");
        }

        /// <summary>A new polyline through the entities' ends, with the arcs as bulges, added to the alignment's space.</summary>
        public ObjectId GetPolyline() => ((BlockTableRecord)Database.Lookup(OwnerId)).AppendEntity(ToPolyline());

        /// <summary>Those of the polyline through its entities.</summary>
        public override Extents3d GeometricExtents => ToPolyline().GeometricExtents;

        /// <summary>Its polyline, on the alignment's layer.</summary>
        public override void Explode(DBObjectCollection entitySet) => entitySet.Add(ToPolyline());

        private Polyline ToPolyline()
        {
            var polyline = new Polyline { Layer = Layer };
            var chain = Entities.Chain();
            for (int i = 0; i < chain.Count; i++) polyline.AddVertexAt(i, chain[i].StartPoint, chain[i].Bulge, 0, 0);
            if (chain.Count > 0) polyline.AddVertexAt(chain.Count, chain[^1].EndPoint, 0, 0, 0);
            return polyline;
        }
    }
}
