/*
 * Exports an AutoCAD arc as a line by sampling points along it at the model's
 * AlignmentArcInterval. It describes the arc through layer, linetype, length, radius, closure, and
 * its start, end and center coordinates. Coordinates are written as invariant-culture text, so the
 * decimal separator stays a dot in every locale.
 */
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    class CpiArcObject : CpiBaseLineObject
    {
        public CpiArcObject(DBObject lineToExport) : base(lineToExport) { }

        /// <summary>
        /// Returns the start point, then interior points at whole multiples of the interval, then
        /// the end point. Example with length 25 and interval 10: points at 10 and 20 are added,
        /// after which 5 remains, so the result is start, 10, 20, end.
        /// </summary>
        public override Point3dCollection GetVertices(Transaction trans,ExportModel model)
        {
            var vertices = new Point3dCollection();

            Arc _arc = LineToExport as Arc;
			if (_arc == null) return vertices;
			double decimalStepAmount = model.AlignmentArcInterval;
			try
            {
                double segmentLenght = model.AlignmentArcInterval;
                Point3d startPos = _arc.StartPoint; //Startpunkt
                Point3d endPos = _arc.EndPoint; //Endpunkt
                // This point is read before anything is added to the collection, so if this call
                // throws, the catch leaves exactly the start and end points.
                Point3d nextPos = _arc.GetPointAtDist(segmentLenght);
                vertices.Add(startPos);
                // The loop condition uses the arc length left past the point at segmentLenght, not
                // the straight distance to the end point, which is shorter on a wide arc.
                double restLenght = _arc.Length - segmentLenght;
                while (restLenght > decimalStepAmount)
                {
                    nextPos = _arc.GetPointAtDist(segmentLenght);
                    vertices.Add(nextPos); //interval
                    // The remaining length is taken from the distance just sampled, before it
                    // advances, so the loop stops once at most one interval lies past the last
                    // point added.
                    restLenght = _arc.Length - segmentLenght;
                    segmentLenght = segmentLenght + decimalStepAmount;
                }
                vertices.Add(endPos);
            }
            catch
            {
                // Any exception falls back to a straight chord from start to end, appended to
                // whatever points were already collected.
                vertices.Add(_arc.StartPoint);
                vertices.Add(_arc.EndPoint);
            }
			return vertices;
        }
        public override List<C3DSolidProperties> GetProperties(int PointCount)
		{
			List<C3DSolidProperties> props = new List<C3DSolidProperties>();
			Arc _arc = LineToExport as Arc;
			props.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "arc" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_pointcount", ValueLong = PointCount });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_layer", Value = LineToExport.Layer });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_linetype", Value = LineToExport.Linetype });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_length_3D", ValueDouble = _arc.Length, Unit = "m" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_radius", ValueDouble = _arc.Radius, Unit = "m" });
			// Each point is formatted as (X,Y,Z) with the invariant culture; for example, 1.5, 2
			// and 0 give (1.5,2,0).
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_startpoint", Value =$"({_arc.StartPoint.X.ToString(CultureInfo.InvariantCulture)},{_arc.StartPoint.Y.ToString(CultureInfo.InvariantCulture)},{_arc.StartPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_endpoint", Value = $"({_arc.EndPoint.X.ToString(CultureInfo.InvariantCulture)},{_arc.EndPoint.Y.ToString(CultureInfo.InvariantCulture)},{_arc.EndPoint.Z.ToString(CultureInfo.InvariantCulture)})" });
			props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_centerpoint", Value = $"({_arc.Center.X.ToString(CultureInfo.InvariantCulture)},{_arc.Center.Y.ToString(CultureInfo.InvariantCulture)},{_arc.Center.Z.ToString(CultureInfo.InvariantCulture)})" });
			// Closure is stored as the text Ja or Nein rather than as a boolean value.
			if (_arc.Closed)
				props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_closed", Value = "Ja" });
			else
				props.Add(new C3DSolidProperties() { Name = "norridor_c3d_arc_closed", Value = "Nein" });
			return props;
		}
	}
}
