// Stand-in for the CAD host's API (curves: lines, arcs, circles, ellipses, polylines and their vertices,
// with the plane and circular arc of the geometry library): lengths and points along the curves are
// computed here; it is not the host.
using System.Collections;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Plane
    {
        public Plane(Point3d origin, Vector3d normal)
        {
            var n = normal.GetNormal();
            Origin = origin;
            // The host's arbitrary-axis rule, which also gives an arc's angles their zero direction.
            XAxis = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(n).GetNormal();
            YAxis = n.CrossProduct(XAxis);
        }

        internal Vector3d XAxis { get; }
        internal Vector3d YAxis { get; }

        /// <summary>Angle of the vector's projection, counter-clockwise about the normal from XAxis, in [0, 2π).</summary>
        internal double AngleOf(Vector3d v)
        {
            var a = Math.Atan2(v.DotProduct(YAxis), v.DotProduct(XAxis));
            return a < 0 ? a + 2 * Math.PI : a;
        }

        internal Point3d PointAt(Point3d center, double radius, double angle)
            => center + radius * Math.Cos(angle) * XAxis + radius * Math.Sin(angle) * YAxis;

        /// <summary>The arc's ends and the points where one of its coordinates is extreme, if the sweep holds them.</summary>
        internal IEnumerable<Point3d> ArcExtremes(Point3d center, double radius, double start, double sweep)
        {
            double[] x = { XAxis.X, XAxis.Y, XAxis.Z }, y = { YAxis.X, YAxis.Y, YAxis.Z };
            return Enumerable.Range(0, 3).SelectMany(k => new[] { Math.Atan2(y[k], x[k]), Math.Atan2(y[k], x[k]) + Math.PI })
                .Where(a => ((a - start) % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI) <= sweep)
                .Append(start).Append(start + sweep).Select(a => PointAt(center, radius, a));
        }
    }

    /// <summary>An arc running counter-clockwise about Normal from StartAngle to EndAngle, both measured from ReferenceVector.</summary>
    public partial class CircularArc3d
    {
        internal CircularArc3d(Point3d center, Vector3d normal, Vector3d referenceVector, double radius, double startAngle, double endAngle)
        {
            Center = center; Normal = normal; ReferenceVector = referenceVector; Radius = radius; StartAngle = startAngle; EndAngle = endAngle;
        }

        public Point3d Center { get; }
        public Vector3d Normal { get; }
        public Vector3d ReferenceVector { get; }
        public double Radius { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
    }
}

namespace Autodesk.AutoCAD.Internal
{
    // LinesHandling.cs imports this namespace without using a type of it.
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.AutoCAD.EditorInput
{
    // LinesHandling.cs imports this namespace without using a type of it.
    internal static class NamespacePlaceholder { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum SegmentType { Line, Arc, Empty }

    public abstract partial class Curve : Entity
    {
        /// <summary>Whether the curve ends where it starts: true for a circle and a full ellipse, set on polylines.</summary>
        public bool Closed { get; set; }

        /// <summary>Throws, as the host does, for a distance outside 0 to the curve's length.</summary>
        internal static void CheckDistance(double dist, double length)
        {
            if (dist < 0 || dist > length + 1e-10) throw new Runtime.Exception("eInvalidInput");
        }

        internal static double PathLength(IList<Point3d> points, bool closed)
            => Enumerable.Range(1, points.Count - 1).Sum(i => points[i - 1].DistanceTo(points[i])) + (closed ? points[^1].DistanceTo(points[0]) : 0);

        /// <summary>The signed area the points enclose in the XY plane, counter-clockwise positive.</summary>
        internal static double SignedArea(IList<Point3d> points)
            => Enumerable.Range(0, points.Count).Sum(i => points[i].X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * points[i].Y) / 2;
    }

    public partial class Line : Curve
    {
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }
        public Point3d StartPoint { get; private set; }
        public Point3d EndPoint { get; private set; }
        public double Length => StartPoint.DistanceTo(EndPoint);
        public override Extents3d GeometricExtents => Extents3d.Of(new[] { StartPoint, EndPoint });

        public override void TransformBy(Matrix3d transform)
        {
            StartPoint = StartPoint.TransformBy(transform);
            EndPoint = EndPoint.TransformBy(transform);
        }
    }

    /// <summary>Angles are counter-clockwise about the normal, from the X axis of the normal's plane.</summary>
    public partial class Arc : Curve
    {
        private readonly Plane plane;
        private readonly double startAngle, endAngle;

        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
        {
            Center = center; Radius = radius; this.startAngle = startAngle; this.endAngle = endAngle;
            plane = new Plane(center, normal);
        }

        public Point3d Center { get; private set; }
        public double Radius { get; }
        public override Extents3d GeometricExtents => Extents3d.Of(plane.ArcExtremes(Center, Radius, startAngle, Sweep));
        /// <summary>The stand-in's transforms are displacements, which leave the plane's axes as they are.</summary>
        public override void TransformBy(Matrix3d transform) => Center = Center.TransformBy(transform);
        private double Sweep { get { var s = (endAngle - startAngle) % (2 * Math.PI); return s <= 0 ? s + 2 * Math.PI : s; } }
        public double Length => Radius * Sweep;
        public Point3d StartPoint => plane.PointAt(Center, Radius, startAngle);
        public Point3d EndPoint => plane.PointAt(Center, Radius, startAngle + Sweep);

        public Point3d GetPointAtDist(double dist)
        {
            CheckDistance(dist, Length);
            return plane.PointAt(Center, Radius, startAngle + dist / Radius);
        }
    }

    public partial class Circle : Curve
    {
        private readonly Plane plane;

        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center; Radius = radius; Closed = true;
            plane = new Plane(center, normal);
        }

        public Point3d Center { get; private set; }
        public double Radius { get; }
        public override Extents3d GeometricExtents => Extents3d.Of(plane.ArcExtremes(Center, Radius, 0, 2 * Math.PI));
        public override void TransformBy(Matrix3d transform) => Center = Center.TransformBy(transform);
        public double Circumference => 2 * Math.PI * Radius;
        public Point3d StartPoint => plane.PointAt(Center, Radius, 0);
        public Point3d EndPoint => StartPoint;

        public Point3d GetPointAtDist(double dist)
        {
            CheckDistance(dist, Circumference);
            return plane.PointAt(Center, Radius, dist / Radius);
        }
    }

    /// <summary>Distances along it are measured on a fine chain of chords.</summary>
    public partial class Ellipse : Curve
    {
        private const int Steps = 4096;
        private readonly Vector3d majorAxis, minorAxis;
        private readonly double startParam, sweep;

        public Ellipse(Point3d center, Vector3d unitNormal, Vector3d majorAxis, double radiusRatio, double startAngle, double endAngle)
        {
            Center = center;
            this.majorAxis = majorAxis;
            minorAxis = radiusRatio * unitNormal.GetNormal().CrossProduct(majorAxis);
            double Param(double angle) => Math.Atan2(Math.Sin(angle), radiusRatio * Math.Cos(angle));
            startParam = Param(startAngle);
            sweep = (Param(endAngle) - startParam) % (2 * Math.PI);
            if (sweep <= 1e-12) sweep += 2 * Math.PI;
            Closed = Math.Abs(sweep - 2 * Math.PI) < 1e-9;
        }

        public Point3d Center { get; private set; }
        public override Extents3d GeometricExtents => Extents3d.Of(Enumerable.Range(0, Steps + 1).Select(i => PointAtParam(startParam + sweep * i / Steps)));
        public override void TransformBy(Matrix3d transform) => Center = Center.TransformBy(transform);
        public double MajorRadius => majorAxis.Length;
        public Point3d StartPoint => PointAtParam(startParam);
        public Point3d EndPoint => PointAtParam(startParam + sweep);
        private Point3d PointAtParam(double t) => Center + Math.Cos(t) * majorAxis + Math.Sin(t) * minorAxis;
        public double EndParam => startParam + sweep;

        /// <summary>The length from the start to the parameter, measured on a chain of as many chords.</summary>
        public double GetDistanceAtParameter(double value)
        {
            if (value < startParam - 1e-10 || value > EndParam + 1e-10) throw new Runtime.Exception("eInvalidInput");
            return PathLength(Enumerable.Range(0, Steps + 1).Select(i => PointAtParam(startParam + (value - startParam) * i / Steps)).ToList(), false);
        }

        public Point3d GetPointAtDist(double dist)
        {
            var chain = Enumerable.Range(0, Steps + 1).Select(i => PointAtParam(startParam + sweep * i / Steps)).ToList();
            CheckDistance(dist, PathLength(chain, false));
            for (int i = 1; i <= Steps; i++)
            {
                var step = chain[i - 1].DistanceTo(chain[i]);
                if (dist <= step) return PointAtParam(startParam + sweep * (i - 1 + dist / step) / Steps);
                dist -= step;
            }
            return EndPoint;
        }
    }

    /// <summary>A lightweight polyline in the XY plane at its elevation; a bulge is the tangent of a quarter of its segment's sweep.</summary>
    public partial class Polyline : Curve
    {
        private List<(Point2d Point, double Bulge)> vertices = new();

        public Polyline() { }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) => vertices.Insert(index, (pt, bulge));
        public int NumberOfVertices => vertices.Count;
        public double Elevation { get; set; }

        /// <summary>The vertices and the points of the bulge arcs where a coordinate is extreme.</summary>
        public override Extents3d GeometricExtents => Extents3d.Of(Enumerable.Range(0, vertices.Count).Select(GetPoint3dAt)
            .Concat(Enumerable.Range(0, SegmentCount).Where(i => GetSegmentType(i) == SegmentType.Arc).SelectMany(i =>
            {
                var a = GetArcSegmentAt(i);
                var plane = new Plane(a.Center, a.Normal);
                return plane.ArcExtremes(a.Center, a.Radius, plane.AngleOf(a.ReferenceVector), a.EndAngle);
            })));

        /// <summary>The stand-in's transforms are displacements, which keep the polyline in a plane parallel to XY.</summary>
        public override void TransformBy(Matrix3d transform)
        {
            var move = Point3d.Origin.TransformBy(transform) - Point3d.Origin;
            vertices = vertices.Select(v => (new Point2d(v.Point.X + move.X, v.Point.Y + move.Y), v.Bulge)).ToList();
            Elevation += move.Z;
        }

        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].Point.X, vertices[index].Point.Y, Elevation);
        private int SegmentCount => vertices.Count < 2 ? 0 : Closed ? vertices.Count : vertices.Count - 1;
        private Point3d SegmentEnd(int index) => GetPoint3dAt((index + 1) % vertices.Count);
        private double Sweep(int index) => 4 * Math.Atan(vertices[index].Bulge);

        /// <summary>The kind of the segment that starts at the vertex; the last vertex of an open polyline starts none.</summary>
        public SegmentType GetSegmentType(int index)
            => index >= SegmentCount ? SegmentType.Empty : vertices[index].Bulge != 0 ? SegmentType.Arc : SegmentType.Line;

        /// <summary>The bulge arc from the vertex, counter-clockwise about its normal (turned down for a negative bulge) from its start.</summary>
        public CircularArc3d GetArcSegmentAt(int index)
        {
            if (GetSegmentType(index) != SegmentType.Arc) throw new Runtime.Exception("eNotApplicable");
            Point3d a = GetPoint3dAt(index), b = SegmentEnd(index);
            double bulge = vertices[index].Bulge, chord = a.DistanceTo(b);
            var left = Vector3d.ZAxis.CrossProduct(a.GetVectorTo(b)).GetNormal();
            var center = a + 0.5 * a.GetVectorTo(b) + chord * (1 - bulge * bulge) / (4 * bulge) * left;
            return new CircularArc3d(center, bulge > 0 ? Vector3d.ZAxis : -1 * Vector3d.ZAxis, center.GetVectorTo(a).GetNormal(),
                chord * (1 + bulge * bulge) / (4 * Math.Abs(bulge)), 0, Math.Abs(Sweep(index)));
        }

        /// <summary>The length of every segment, the closing one included when Closed.</summary>
        public double Length => Enumerable.Range(0, SegmentCount).Sum(i => GetSegmentType(i) == SegmentType.Arc
            ? GetArcSegmentAt(i).Radius * Math.Abs(Sweep(i)) : GetPoint3dAt(i).DistanceTo(SegmentEnd(i)));

        /// <summary>The area enclosed with the closing segment, bulge arcs included.</summary>
        public double Area
        {
            get
            {
                var area = SignedArea(Enumerable.Range(0, vertices.Count).Select(GetPoint3dAt).ToList());
                for (int i = 0; i < SegmentCount; i++)
                {
                    if (GetSegmentType(i) != SegmentType.Arc) continue;
                    double r = GetArcSegmentAt(i).Radius, sweep = Math.Abs(Sweep(i));
                    area += Math.Sign(vertices[i].Bulge) * r * r / 2 * (sweep - Math.Sin(sweep));
                }
                return Math.Abs(area);
            }
        }
    }

    public partial class PolylineVertex3d : Entity
    {
        public PolylineVertex3d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    /// <summary>Enumerates the ids of its vertices, as boxed ObjectIds; the vertices enter the database with it.</summary>
    public partial class Polyline3d : Curve, IEnumerable
    {
        /// <summary>Stand-in only: a polyline through the points.</summary>
        public Polyline3d(Point3dCollection vertices, bool closed)
        {
            Vertices = vertices.Select(p => new PolylineVertex3d(p)).ToList();
            Closed = closed;
        }

        internal List<PolylineVertex3d> Vertices { get; private set; }
        public double Length => PathLength(Vertices.Select(v => v.Position).ToList(), Closed);
        public override Extents3d GeometricExtents => Extents3d.Of(Vertices.Select(v => v.Position));

        /// <summary>Moves new vertices, so that a copy made by Clone leaves the original's alone.</summary>
        public override void TransformBy(Matrix3d transform) => Vertices = Vertices.Select(v => new PolylineVertex3d(v.Position.TransformBy(transform))).ToList();

        internal override void OnAdded() => AddVertices(ObjectId);

        internal void AddVertices(ObjectId owner)
        {
            foreach (var v in Vertices) owner.Database.AddObject(v, owner);
        }

        public IEnumerator GetEnumerator() => Vertices.Select(v => (object)v.ObjectId).GetEnumerator();
    }

    public partial class Vertex2d : Entity
    {
        public Vertex2d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    /// <summary>Enumerates the ids of its vertices, as boxed ObjectIds, each a Vertex2d.</summary>
    public partial class Polyline2d : Curve, IEnumerable
    {
        private List<Vertex2d> vertices;

        /// <summary>Stand-in only: a polyline through the points' X and Y at the elevation.</summary>
        public Polyline2d(Point3dCollection vertices, double elevation, bool closed)
        {
            this.vertices = vertices.Select(p => new Vertex2d(new Point3d(p.X, p.Y, elevation))).ToList();
            Elevation = elevation;
            Closed = closed;
        }

        public double Elevation { get; private set; }
        public double Length => PathLength(vertices.Select(v => v.Position).ToList(), Closed);
        public override Extents3d GeometricExtents => Extents3d.Of(vertices.Select(v => v.Position));

        public override void TransformBy(Matrix3d transform)
        {
            vertices = vertices.Select(v => new Vertex2d(v.Position.TransformBy(transform))).ToList();
            Elevation = new Point3d(0, 0, Elevation).TransformBy(transform).Z;
        }
        public double Area => Math.Abs(SignedArea(vertices.Select(v => v.Position).ToList()));

        internal override void OnAdded()
        {
            foreach (var v in vertices) Database.AddObject(v, ObjectId);
        }

        public IEnumerator GetEnumerator() => vertices.Select(v => (object)v.ObjectId).GetEnumerator();
    }
}
