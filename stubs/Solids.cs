// Stand-in for the CAD host's API (solids, poly-face meshes and the boundary-representation mesher):
// a solid keeps the triangles it was made of; it is not a geometry kernel.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d : Entity
    {
        /// <summary>
        /// Curved solids are built from eight segments around and four latitude bands, so a sphere
        /// or frustum here is a faceted polyhedron and not the true curved body the host keeps.
        /// </summary>
        private const int Segments = 8;
        internal List<Point3d[]> Triangles { get; private set; } = new();

        /// <summary>A box centred at the origin, two triangles a side.</summary>
        public void CreateBox(double lengthAlongX, double lengthAlongY, double lengthAlongZ)
        {
            double x = lengthAlongX / 2, y = lengthAlongY / 2, z = lengthAlongZ / 2;
            Point3d P(int i) => new Point3d((i & 1) == 0 ? -x : x, (i & 2) == 0 ? -y : y, (i & 4) == 0 ? -z : z);
            Triangles = new();
            foreach (var q in new[] { new[] { 0, 2, 3, 1 }, new[] { 4, 5, 7, 6 }, new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 } })
                AddQuad(P(q[0]), P(q[1]), P(q[2]), P(q[3]));
        }

        /// <summary>A sphere centred at the origin, as latitude bands of a UV sphere.</summary>
        public void CreateSphere(double radius)
        {
            Triangles = new();
            int stacks = Segments / 2;
            Point3d P(int stack, int seg)
            {
                double phi = Math.PI * stack / stacks, theta = 2 * Math.PI * seg / Segments;
                return new Point3d(radius * Math.Sin(phi) * Math.Cos(theta), radius * Math.Sin(phi) * Math.Sin(theta), radius * Math.Cos(phi));
            }
            for (int s = 0; s < stacks; s++)
                for (int j = 0; j < Segments; j++)
                {
                    if (s == 0) Triangles.Add(new[] { P(0, 0), P(1, j), P(1, j + 1) });
                    else if (s == stacks - 1) Triangles.Add(new[] { P(s, j), P(stacks, 0), P(s, j + 1) });
                    else AddQuad(P(s, j), P(s + 1, j), P(s + 1, j + 1), P(s, j + 1));
                }
        }

        /// <summary>A frustum along Z centred at the origin: elliptic base at -height/2, top at +height/2.</summary>
        public void CreateFrustum(double height, double xRadius, double yRadius, double topXRadius)
        {
            Triangles = new();
            double topYRadius = topXRadius * yRadius / xRadius, h = height / 2;
            Point3d B(int j) => new Point3d(xRadius * Math.Cos(2 * Math.PI * j / Segments), yRadius * Math.Sin(2 * Math.PI * j / Segments), -h);
            Point3d T(int j) => new Point3d(topXRadius * Math.Cos(2 * Math.PI * j / Segments), topYRadius * Math.Sin(2 * Math.PI * j / Segments), h);
            for (int j = 0; j < Segments; j++)
            {
                AddQuad(B(j), B(j + 1), T(j + 1), T(j));
                Triangles.Add(new[] { new Point3d(0, 0, -h), B(j + 1), B(j) });
                Triangles.Add(new[] { new Point3d(0, 0, h), T(j), T(j + 1) });
            }
        }

        private void AddQuad(Point3d a, Point3d b, Point3d c, Point3d d)
        {
            Triangles.Add(new[] { a, b, c });
            Triangles.Add(new[] { a, c, d });
        }

        /// <summary>
        /// Sums the areas of the kept facets, halving each cross product. For a box this is exact,
        /// but for a sphere or frustum it is the area of the eight-segment polyhedron, not the true
        /// curved area the host reports.
        /// </summary>
        public double Area => Triangles.Sum(t => (t[1] - t[0]).CrossProduct(t[2] - t[0]).Length / 2);

        public override Extents3d GeometricExtents => Extents3d.Of(Triangles.SelectMany(t => t));

        public override void TransformBy(Matrix3d transform)
            => Triangles = Triangles.Select(t => t.Select(p => p.TransformBy(transform)).ToArray()).ToList();

        public override object Clone()
        {
            var copy = (Solid3d)base.Clone();
            copy.Triangles = Triangles.Select(t => (Point3d[])t.Clone()).ToList();
            return copy;
        }
    }

    /// <summary>Enumerates the ids of its vertices, then of its face records.</summary>
    public partial class PolyFaceMesh : Entity, IEnumerable
    {
        private List<Entity> parts = new();

        public ObjectId AppendVertex(PolyFaceMeshVertex vertex) => Append(vertex);
        public ObjectId AppendFaceRecord(FaceRecord face) => Append(face);

        private ObjectId Append(Entity part)
        {
            parts.Add(part);
            if (Database == null) return ObjectId.Null;
            part.OwnerId = ObjectId;
            return Database.Add(part);
        }

        internal override void OnAdded()
        {
            foreach (var part in parts.Where(p => p.ObjectId.IsNull))
            {
                part.OwnerId = ObjectId;
                Database.Add(part);
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            foreach (var v in parts.OfType<PolyFaceMeshVertex>()) v.Position = v.Position.TransformBy(transform);
        }

        public override object Clone()
        {
            var copy = (PolyFaceMesh)base.Clone();
            copy.parts = parts.Select(p => (Entity)p.Clone()).ToList();
            return copy;
        }

        public IEnumerator GetEnumerator() => parts.OrderBy(p => p is FaceRecord).Select(p => (object)p.ObjectId).GetEnumerator();
    }

    public partial class PolyFaceMeshVertex : Entity
    {
        public PolyFaceMeshVertex(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    /// <summary>Four 1-based vertex indices; 0 marks an unused corner, a negative index an invisible edge.</summary>
    public partial class FaceRecord : Entity
    {
        private readonly short[] indices;
        public FaceRecord(short vertexIndex0, short vertexIndex1, short vertexIndex2, short vertexIndex3)
        {
            indices = new[] { vertexIndex0, vertexIndex1, vertexIndex2, vertexIndex3 };
        }
        public short GetVertexAt(short cornerIndex) => indices[cornerIndex];
    }
}

namespace Autodesk.AutoCAD.BoundaryRepresentation
{
    /// <summary>Hands back the triangles a solid keeps.</summary>
    public partial class Brep : IDisposable
    {
        public Brep(Solid3d solid) { Solid = solid; }
        internal Solid3d Solid { get; }
        public void Dispose() { }
    }

    public partial class Mesh2dControl : IDisposable
    {
        public double MaxNodeSpacing { get; set; }
        public int MaxSubdivisions { get; set; }
        public void Dispose() { }
    }

    public partial class Mesh2dFilter : IDisposable
    {
        internal List<Brep> Breps { get; } = new();
        /// <summary>
        /// The control is ignored: meshing later hands back exactly the triangles the solid keeps,
        /// whatever the node spacing or subdivision limit, whereas the host's mesher refines by
        /// them.
        /// </summary>
        public void Insert(Brep brep, Mesh2dControl control) => Breps.Add(brep);
        public void Dispose() { }
    }

    public partial class Mesh2d : IDisposable
    {
        public Mesh2d(Mesh2dFilter filter)
        {
            Element2ds = filter.Breps.SelectMany(b => b.Solid.Triangles)
                .Select(t => new Element2d(t.Select(p => new Node(p)).ToList())).ToList();
        }
        public IEnumerable<Element2d> Element2ds { get; }
        public void Dispose() { }
    }

    public partial class Element2d : IDisposable
    {
        internal Element2d(List<Node> nodes) { Nodes = nodes; }
        public IEnumerable<Node> Nodes { get; }
        public void Dispose() { }
    }

    public partial class Node : IDisposable
    {
        internal Node(Point3d point) { Point = point; }
        public Point3d Point { get; }
        public void Dispose() { }
    }
}
