using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    /// <summary>
    /// Samples an ellipse the same way as a circle, stepping AlignmentArcInterval along its length.
    /// </summary>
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
                double _restCircleCircumference = model.AlignmentArcInterval;

                //Startpunkt
                Point3d _startPos = _ellipse.StartPoint;

                //Endpunkt
                Point3d _endPos = _ellipse.EndPoint;

                //Naechster valider Teilpunkt
                Point3d _nextPos = _ellipse.GetPointAtDist(_restCircleCircumference);

                vertices.Add(_startPos);

				double rest = _nextPos.DistanceTo(_endPos);
				// A closed ellipse starts and ends at the same point, so the loop must be forced
				// to run at least once.
				bool firstPass = true;
				while (rest >= _initialSegmentValue || firstPass)
                {
                    _nextPos = _ellipse.GetPointAtDist(_restCircleCircumference);
                    vertices.Add(_nextPos);
					// Distance is rounded to one decimal so that reaching the end point counts as
					// zero remainder.
					rest = Math.Round(_nextPos.DistanceTo(_endPos), 1);
					_restCircleCircumference = _restCircleCircumference + _initialSegmentValue;
					firstPass = false;
                }
            }
			catch { }
			return vertices;
        }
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
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_startpoint", Value =$"({_ellipse.StartPoint.X.ToString(CultureInfo.InvariantCulture)},{_ellipse.StartPoint.Y.ToString(CultureInfo.InvariantCulture)},{_ellipse.StartPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_endpoint", Value = $"({_ellipse.EndPoint.X.ToString(CultureInfo.InvariantCulture)},{_ellipse.EndPoint.Y.ToString(CultureInfo.InvariantCulture)},{_ellipse.EndPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ellipse_center", Value = $"({_ellipse.Center.X.ToString(CultureInfo.InvariantCulture)},{_ellipse.Center.Y.ToString(CultureInfo.InvariantCulture)},{_ellipse.Center.Z.ToString(CultureInfo.InvariantCulture)})" });
			return props;
		}
	}
}
