// Stand-in for the CAD host's API (mass properties of solids): the volume enclosed by the triangles a solid
// keeps, not the host's geometry kernel.
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Solid3d
    {
        public Solid3dMassProperties MassProperties
            => new(Math.Abs(Triangles.Sum(t => (t[0] - Point3d.Origin).DotProduct((t[1] - Point3d.Origin).CrossProduct(t[2] - Point3d.Origin))) / 6));
    }

    public partial struct Solid3dMassProperties
    {
        internal Solid3dMassProperties(double volume) { Volume = volume; }
        public double Volume { get; }
    }
}
