/*
 * Exports an AutoCAD circle as a line by sampling points around its circumference at the model's
 * AlignmentArcInterval, beginning at the circle's start point. It describes the circle through
 * layer, linetype, radius, circumference, and its start, end and center coordinates. No separate
 * end point is appended to the sampled points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    class CpiCircleObject : CpiBaseLineObject
    {
        public CpiCircleObject(DBObject lineToExport) : base(lineToExport) 
        {

        }
        /// <summary>
        /// Example with circumference 25 and interval 10: the points are the start, the point at 10
        /// and the point at 20. After the point at 20 only 5 is left, so the loop stops.
        /// </summary>
        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
            var vertices = new Point3dCollection();
			Circle _circle = LineToExport as Circle;
			if (_circle == null) return vertices;
			try
            {
                double initialSegmentValue = model.AlignmentArcInterval;
				double dist = model.AlignmentArcInterval;

				//Startpunkt
				Point3d startPos = _circle.StartPoint;

                vertices.Add(startPos);

				// The length left along the circumference after the last point. A point is added
				// while more than one interval is left, so a circle shorter than the interval keeps
				// only its start point.
				double rest = _circle.Circumference;
                while (rest > initialSegmentValue)
                {
                    //Naechster valider Teilpunkt
                    Point3d nextPos = _circle.GetPointAtDist(dist);
                    vertices.Add(nextPos); //interval
					// rest is computed from the distance just sampled, before dist advances, so it
					// measures what lies beyond the last point added.
					rest = _circle.Circumference - dist;
					dist = dist + initialSegmentValue;
                }
            }
			catch { }
			return vertices;
        }

		/// <summary>
		/// PointCount is the caller's vertex count; radius and circumference are stored as read,
		/// with unit m.
		/// </summary>
		public override List<C3DSolidProperties> GetProperties(int PointCount)
		{
			List<C3DSolidProperties> props = new List<C3DSolidProperties>();
			Circle _circle = LineToExport as Circle;
			props.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "circle" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_pointcount", ValueLong = PointCount });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_layer", Value = LineToExport.Layer });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_linetype", Value = LineToExport.Linetype });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_radius", ValueDouble = _circle.Radius, Unit = "m" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_circumference", ValueDouble = _circle.Circumference, Unit = "m" });
			// Coordinates are written as (X,Y,Z) with the invariant culture, so the decimal
			// separator is a dot whatever the locale.
			props.Add(new C3DSolidProperties() {Name = "norridor_c3d_circle_startpoint", Value =$"({_circle.StartPoint.X.ToString(CultureInfo.InvariantCulture)},{_circle.StartPoint.Y.ToString(CultureInfo.InvariantCulture)},{_circle.StartPoint.Z.ToString(CultureInfo.InvariantCulture)})"});
	        props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_endpoint", Value = $"({_circle.EndPoint.X.ToString(CultureInfo.InvariantCulture)},{_circle.EndPoint.Y.ToString(CultureInfo.InvariantCulture)},{_circle.EndPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_circle_center", Value = $"({_circle.Center.X.ToString(CultureInfo.InvariantCulture)},{_circle.Center.Y.ToString(CultureInfo.InvariantCulture)},{_circle.Center.Z.ToString(CultureInfo.InvariantCulture)})" });
			return props;
		}
	}
}
