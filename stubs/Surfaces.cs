// Stand-in for the CAD host's API (Civil surfaces): a TIN surface keeps the triangles it was given and a
// TIN volume surface the triangles of its elevation differences; areas and volumes are computed from
// them. Not the host.
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        /// <summary>The surfaces in the drawing's model space, in the order they were added.</summary>
        public ObjectIdCollection GetSurfaceIds() => Database.ModelSpaceIds(o => o is DatabaseServices.Surface);
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    public abstract partial class Surface : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string StyleName { get; set; }
        public string Material { get; set; } = "ByLayer";

        /// <summary>The name of the space or block that holds the surface.</summary>
        public string BlockName => ((SymbolTableRecord)Database.Lookup(OwnerId)).Name;

        internal List<Point3d[]> Triangles { get; } = new();

        public override Extents3d GeometricExtents => Triangles.Count > 0
            ? Extents3d.Of(Triangles.SelectMany(t => t))
            : throw new NotSupportedException($"{GetType().Name} has no triangles in the stand-in");
    }

    public partial class TinSurface : Surface
    {
        /// <summary>Stand-in only: a surface of the given triangles, three corners each; append it to model space.</summary>
        public TinSurface(params Point3d[][] triangles) { Triangles.AddRange(triangles); }

        /// <summary>Every triangle: the stand-in has no hidden triangles.</summary>
        public TinSurfaceTriangleCollection GetTriangles(bool includeHiddenTriangles) => new(Triangles);

        public TerrainSurfaceProperties GetTerrainProperties() => new()
        {
            SurfaceArea2D = Triangles.Sum(t => Area(t, flat: true)),
            SurfaceArea3D = Triangles.Sum(t => Area(t, flat: false)),
        };

        public ObjectIdCollection CreateSolidsAtDepth(double depth, string layerName, int color)
            => throw new NotSupportedException("the stand-in does not make solids from surfaces");

        internal static double Area(Point3d[] t, bool flat)
        {
            Point3d P(Point3d p) => flat ? new Point3d(p.X, p.Y, 0) : p;
            return (P(t[1]) - P(t[0])).CrossProduct(P(t[2]) - P(t[0])).Length / 2;
        }
    }

    public partial class TinSurfaceTriangleCollection : IEnumerable<TinSurfaceTriangle>
    {
        private readonly List<TinSurfaceTriangle> triangles;
        internal TinSurfaceTriangleCollection(IEnumerable<Point3d[]> triangles)
            => this.triangles = triangles.Select(t => new TinSurfaceTriangle(t)).ToList();

        public int Count => triangles.Count;
        public IEnumerator<TinSurfaceTriangle> GetEnumerator() => triangles.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class TinSurfaceTriangle
    {
        internal TinSurfaceTriangle(Point3d[] t) { Vertex1 = new(t[0]); Vertex2 = new(t[1]); Vertex3 = new(t[2]); }
        public TinSurfaceVertex Vertex1 { get; }
        public TinSurfaceVertex Vertex2 { get; }
        public TinSurfaceVertex Vertex3 { get; }
    }

    public partial class TinSurfaceVertex
    {
        internal TinSurfaceVertex(Point3d location) { Location = location; }
        public Point3d Location { get; }

        /// <summary>A vertex read from the surface as it stands is valid.</summary>
        public bool IsValid => true;
    }

    public partial class TerrainSurfaceProperties
    {
        public double SurfaceArea2D { get; internal set; }
        public double SurfaceArea3D { get; internal set; }
    }

    public partial class TinVolumeSurface : Surface
    {
        /// <summary>Stand-in only: the volume surface between the two surfaces, given by its triangles, whose
        /// heights are the comparison surface's elevation less the base surface's; append it to model space.</summary>
        public TinVolumeSurface(ObjectId baseSurface, ObjectId comparisonSurface, params Point3d[][] triangles)
        {
            BaseSurface = baseSurface;
            ComparisonSurface = comparisonSurface;
            Triangles.AddRange(triangles);
        }

        internal ObjectId BaseSurface { get; }
        internal ObjectId ComparisonSurface { get; }

        /// <summary>The surface's COM object.</summary>
        public object AcadObject => new AeccTinVolumeSurface(this);

        /// <summary>Fill where the heights are above zero, cut where below, both positive; net is fill less cut.
        /// The stand-in has no cut and fill factors, so the adjusted volumes equal the unadjusted ones.</summary>
        public VolumeSurfaceProperties GetVolumeProperties()
        {
            double fill = Triangles.Sum(t => VolumeAbove(t, 1)), cut = Triangles.Sum(t => VolumeAbove(t, -1));
            return new VolumeSurfaceProperties
            {
                BaseSurface = BaseSurface, ComparisonSurface = ComparisonSurface,
                UnadjustedCutVolume = cut, UnadjustedFillVolume = fill, UnadjustedNetVolume = fill - cut,
                AdjustedCutVolume = cut, AdjustedFillVolume = fill, AdjustedNetVolume = fill - cut,
            };
        }

        /// <summary>The volume between zero and the heights of sign·z above zero over the triangle: the triangle
        /// is clipped at zero height and the part left is summed as a fan of prisms.</summary>
        private static double VolumeAbove(Point3d[] t, int sign)
        {
            var part = new List<Point3d>();
            for (int i = 0; i < 3; i++)
            {
                Point3d a = t[i], b = t[(i + 1) % 3];
                double za = sign * a.Z, zb = sign * b.Z;
                if (za >= 0) part.Add(new Point3d(a.X, a.Y, za));
                if ((za < 0) != (zb < 0))
                {
                    double s = za / (za - zb);
                    part.Add(new Point3d(a.X + s * (b.X - a.X), a.Y + s * (b.Y - a.Y), 0));
                }
            }
            double volume = 0;
            for (int i = 1; i + 1 < part.Count; i++)
            {
                var fan = new[] { part[0], part[i], part[i + 1] };
                volume += TinSurface.Area(fan, flat: true) * fan.Average(p => p.Z);
            }
            return volume;
        }
    }

    /// <summary>The COM side of a TIN volume surface, read late-bound.</summary>
    public partial class AeccTinVolumeSurface
    {
        private readonly TinVolumeSurface surface;
        internal AeccTinVolumeSurface(TinVolumeSurface surface) { this.surface = surface; }

        /// <summary>The triangles as nine numbers each: x, y and z of the three corners.</summary>
        public double[] OutputTriangles => surface.Triangles.SelectMany(t => t).SelectMany(p => new[] { p.X, p.Y, p.Z }).ToArray();
    }

    public partial class VolumeSurfaceProperties
    {
        public ObjectId BaseSurface { get; internal set; }
        public ObjectId ComparisonSurface { get; internal set; }
        public double UnadjustedCutVolume { get; internal set; }
        public double UnadjustedFillVolume { get; internal set; }
        public double UnadjustedNetVolume { get; internal set; }
        public double AdjustedCutVolume { get; internal set; }
        public double AdjustedFillVolume { get; internal set; }
        public double AdjustedNetVolume { get; internal set; }
    }

    /// <summary>The stand-in gives grid surfaces no geometry; created plainly (stand-in only).</summary>
    public partial class GridSurface : Surface { }

    /// <summary>The stand-in gives grid volume surfaces no geometry; created plainly (stand-in only).</summary>
    public partial class GridVolumeSurface : Surface { }
}
