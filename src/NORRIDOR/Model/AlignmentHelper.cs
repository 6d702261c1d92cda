/*
 * Samples an alignment into a point list for export. The constructor stores the id and reads the
 * vertices at once in a transaction of its own, so Vertices is filled when construction ends.
 * Entities are ordered by start station. Lines give both end points, and other curves give a point
 * every segmentLength of station distance.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Geometry;

namespace NORRIDOR.Model {
	public class AlignmentHelper {
		public Point3dCollection Vertices { get; set; }
		public ObjectId           AlignmentId { get; set; }

		public AlignmentHelper(ObjectId objectId, double segmentLength) {
			AlignmentId = objectId;
			ReadVertices(segmentLength);
		}

		private void ReadVertices(double segmentLength) {
			using (var ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction()) {
				Vertices = new Point3dCollection();
				var alignment = (Alignment)ta.GetObject(AlignmentId, OpenMode.ForRead);
				// Station order makes consecutive points follow the alignment from start to end.
				var alignmentEntities = SortEntities(alignment.Entities);

				foreach (AlignmentCurve alignmentCurve in alignmentEntities) {
					if (alignmentCurve.EntityType == AlignmentEntityType.Line) {
						var line = (AlignmentLine)alignmentCurve;
						Vertices.Add(line.StartPoint.To3d());
						Vertices.Add(line.EndPoint.To3d());
					} else {
						var startDist = alignment.GetDistAtPoint(alignmentCurve.StartPoint.To3d());
						var endDist = alignment.GetDistAtPoint(alignmentCurve.EndPoint.To3d());

						// Stations are sampled from the curve start up to, but not including, its
						// end. For example, 100 to 125 with interval 10 gives 100, 110 and 120.
						// segmentLength must be positive, or the loop never ends.
						for (var dist = startDist; dist < endDist; dist += segmentLength) {
							var pt = alignment.GetPointAtDist(dist);
							Vertices.Add(pt);
						}
						// The next entity starts at this end point, so only the last one adds it.
						if (alignmentCurve == alignmentEntities[alignmentEntities.Count - 1])
							Vertices.Add(alignmentCurve.EndPoint.To3d());
					}
				}
			}
		}
		public List<AlignmentCurve> SortEntities(AlignmentEntityCollection collection) {
			var newEntities = new List<AlignmentCurve>();
			var sorted    = new List<AlignmentCurve>();
			foreach (AlignmentCurve alignmentCurve in collection)
				newEntities.Add(alignmentCurve);

			try {
				// If reading any start station throws, the collection's own order is returned
				// instead of a sorted one.
				sorted = newEntities.OrderBy(AlignmentCurve => AlignmentCurve.StartStation).ToList();
			} catch {
				return newEntities;
			}

			return sorted;
		}
	}
}
