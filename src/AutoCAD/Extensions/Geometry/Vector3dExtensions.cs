using Autodesk.AutoCAD.Geometry;

namespace AutoCAD.Extensions.Geometry
{
    public static class Vector3dExtensions
    {
        /// <summary>
        /// Gets the 2d angle of the 3d vector, i.e. ignoring the z-component.
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public static double GetAngle2d(this Vector3d vector)
        {
            // Z is ignored, for example (0,1,5) gives π/2 radians from the X axis.
            return new Vector2d(vector.X, vector.Y).Angle;
        }
    }
}
