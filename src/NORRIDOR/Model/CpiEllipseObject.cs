/*
 * Exports an AutoCAD ellipse or elliptical arc as a line by sampling points at the model's
 * AlignmentArcInterval along its length. It describes the curve through layer, linetype, major
 * radius, and its start, end and center coordinates. Exceptions during sampling are swallowed, and
 * the points gathered up to that moment are returned.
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
    class CpiEllipseObject : CpiBaseLineObject
    {
        public CpiEllipseObject(DBObject lineToExport) : base(lineToExport) 
        {

        }
        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
			Point3dCollection vertices = new Point3dCollection();
			Ellipse _ellipse = LineToExport as Ellipse;
			if (_ellipse == null) return vertices;
			try
            {
                double _initialSegmentValue = model.AlignmentArcInterval;
                double _dist = model.AlignmentArcInterval;
                // The length is the curve distance at EndParam, measured from the curve's start,
                // so for an elliptical arc it covers only the arc's own span.
                double _length = _ellipse.GetDistanceAtParameter(_ellipse.EndParam);

                //Startpunkt
                Point3d _startPos = _ellipse.StartPoint;

                //Endpunkt
                Point3d _endPos = _ellipse.EndPoint;

                vertices.Add(_startPos);

				// The length left along the ellipse after the last point. A point is added while
				// more than one interval is left, so an ellipse shorter than the interval keeps
				// only its start point.
				double rest = _length;
				// Example with length 25 and interval 10 on an open arc: the loop adds points at
				// 10 and 20, then stops with 5 left past the last one, and the end point at 25
				// follows after the loop.
				while (rest > _initialSegmentValue)
                {
                    //Naechster valider Teilpunkt
                    Point3d _nextPos = _ellipse.GetPointAtDist(_dist);
                    vertices.Add(_nextPos);
					// rest is measured from the distance just sampled, before _dist advances, so
					// sampling stops once at most one interval remains beyond the last point.
					rest = _length - _dist;
					_dist = _dist + _initialSegmentValue;
                }
                // An open elliptical arc ends at its end point; a closed one returns to its start through IsClosed.
                if (!_ellipse.Closed) vertices.Add(_endPos);
            }
			catch { }
			return vertices;
        }
        /// <summary>
        /// Of the ellipse's shape, only the major radius is recorded; the minor radius and the arc
        /// parameters are not among the properties.
        /// </summary>
        public override List<C3DSolidProperties> GetProperties(int PointCount)
		{
			List<C3DSolidProperties> props = new List<C3DSolidProperties>();
			Ellipse _ellipse = LineToExport as Ellipse;
			props.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "ellipse" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_pointcount", ValueLong = PointCount });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_layer", Value = LineToExport.Layer });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_linetype", Value = LineToExport.Linetype });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_majorradius", ValueDouble = _ellipse.MajorRadius, Unit = "m" });
			// Points are formatted as (X,Y,Z) with the invariant culture; for example, 3, 4.25 and
			// 0 give (3,4.25,0).
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_startpoint", Value =$"({_ellipse.StartPoint.X.ToString(CultureInfo.InvariantCulture)},{_ellipse.StartPoint.Y.ToString(CultureInfo.InvariantCulture)},{_ellipse.StartPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_endpoint", Value = $"({_ellipse.EndPoint.X.ToString(CultureInfo.InvariantCulture)},{_ellipse.EndPoint.Y.ToString(CultureInfo.InvariantCulture)},{_ellipse.EndPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_center", Value = $"({_ellipse.Center.X.ToString(CultureInfo.InvariantCulture)},{_ellipse.Center.Y.ToString(CultureInfo.InvariantCulture)},{_ellipse.Center.Z.ToString(CultureInfo.InvariantCulture)})" });
			return props;
		}
	}
}
