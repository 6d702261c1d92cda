/*
 * Small helpers for Point3d and Point2d: planar distance, conversion between 2d and 3d by dropping
 * Z or setting it to zero, and the centroid as the mean of each coordinate over a set of points.
 */
using Autodesk.AutoCAD.Geometry;

using System.Linq;

namespace AutoCAD.Extensions.Geometry
{
    /// <summary>
    /// <see cref="Point3dExtensions"/> provides functionality for <see cref="Point3d"/> objects.
    /// </summary>
    public static class Point3dExtensions
    {
        /// <summary>
        /// Calculates the 2d distance, i.e. ignoring the z component.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static double Distance2dTo(this Point3d point, Point3d other)
        {
            // Only X and Y of the difference are kept, so (0,0,0) and (3,4,10) are 5 apart.
            var v = other - point;
            return new Vector2d(v.X, v.Y).Length;
        }

        public static Point2d To2d(this Point3d p)
        {
            return new Point2d(p.X, p.Y);
        }

        public static Point3d To3d(this Point2d p) 
        {
            return new Point3d(p.X, p.Y, z: 0);
        }

        private static Point3d add(this Point3d left, Point3d right)
        {
            return new Point3d(
                left.X + right.X,
                left.Y + right.Y,
                left.Z + right.Z);
        }

        public static Point3d Centroid(params Point3d[] points)
        {
            // Coordinates are summed one axis at a time through add; for example, (0,0,0), (2,0,0)
            // and (1,3,0) sum to (3,3,0), which gives the centroid (1,1,0). With no points, each
            // coordinate is 0 divided by 0 and so NaN.
            var sum = points.Aggregate(new Point3d(0, 0, 0), (a, p) => a.add(p));
            return new Point3d(
                x: sum.X / points.Count(),
                y: sum.Y / points.Count(),
                z: sum.Z / points.Count());
        }
    }
}
