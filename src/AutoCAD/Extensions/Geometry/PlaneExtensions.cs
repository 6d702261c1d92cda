/*
 * Finds where a database curve meets a plane by projecting the curve orthogonally onto the plane
 * and intersecting the original curve with that projection. Points of the curve that lie in the
 * plane coincide with their own projections, so they appear in the result.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.Geometry
{
    public static class PlaneExtensions
    {
        /// <summary>
        /// Intersects a curve with a plane.
        /// </summary>
        /// <param name="plane">The plane.</param>
        /// <param name="curve">The curve.</param>
        /// <returns>Returns the intersection <see cref="Point3dCollection"/>.</returns>
        public static Point3dCollection IntersectWith(this Plane plane, Curve curve)
        {
            var intersections = new Point3dCollection();
            // When the projection is not a Curve3d, no intersection is attempted and the empty
            // collection is returned.
            Curve3d curve3d = curve.GetGeCurve().GetOrthoProjectEntity(plane) as Curve3d;
            if (curve3d != null)
            {
                // The temporary database curve built from the projection is disposed in the
                // finally block, even if IntersectWith throws.
                Curve projection = Curve.CreateFromGeCurve(curve3d); // dispose
                try
                {
                    curve.IntersectWith(projection, Intersect.OnBothOperands, intersections,
                        default(System.IntPtr), default(System.IntPtr));
                }
                finally
                {
                    projection?.Dispose();
                }
            }
            return intersections;
        }
    }
}
