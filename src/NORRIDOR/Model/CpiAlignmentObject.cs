/*
 * Exports a Civil 3D alignment as a line. Its vertices come from the polyline the alignment
 * produces, flattened to that polyline's elevation. Its properties record name, description,
 * layer, linetype and length, plus a cpiPointCount entry that the arc, circle, ellipse and feature
 * line exporters do not emit.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using NORRIDOR.Model.Common;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Export;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model
{
	class CpiAlignmentObject : CpiBaseLineObject
	{
        public CpiAlignmentObject(DBObject lineToExport) : base(lineToExport) { }
		/// <summary>
		/// PointCount is the number of vertices the caller got from GetVertices; the length is
		/// stored as read from alignment.Length, with unit m and no conversion.
		/// </summary>
		public override List<C3DSolidProperties> GetProperties(int PointCount)
		{
			var alignment = (Alignment)LineToExport;
			return new List<C3DSolidProperties>()
			{
				new C3DSolidProperties() { Name = "cpiComponentType", Value = "line" },
				new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "alignment" },
				new C3DSolidProperties() { Name = "cpiPointCount", ValueLong = PointCount },
				new C3DSolidProperties() { Name = "norridor_c3d_alignment_name", Value= alignment.Name},
				new C3DSolidProperties() { Name = "norridor_c3d_alignment_description", Value= alignment.Description},
				new C3DSolidProperties() { Name = "norridor_c3d_alignment_layer", Value= alignment.Layer},
				new C3DSolidProperties() { Name = "norridor_c3d_alignment_linetype", Value= alignment.Linetype},
				new C3DSolidProperties() { Name = "norridor_c3d_alignment_length_3D", ValueDouble= alignment.Length,Unit="m"}
			};
		}
        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
			Alignment alignment = (Alignment)LineToExport;
			Point3dCollection vertices = new Point3dCollection();
			// An alignment with no entities yields an empty collection, which makes LinesHandling
			// skip it entirely.
			if (alignment.Entities.Count == 0) return vertices;
            Polyline alignmentPolyline = trans.GetObject(alignment.GetPolyline(), OpenMode.ForRead) as Polyline;
			for (int i = 0; i < alignmentPolyline.NumberOfVertices; i++)
			{
				// Only each vertex's X and Y are read, and every point takes the polyline's single
				// Elevation as Z, so a curved polyline segment contributes just its two end
				// vertices.
				Point3d pt = new Point3d(alignmentPolyline.GetPoint3dAt(i).X, alignmentPolyline.GetPoint3dAt(i).Y, alignmentPolyline.Elevation);
				vertices.Add(pt);
			}
			return vertices;
        }

    }
}
