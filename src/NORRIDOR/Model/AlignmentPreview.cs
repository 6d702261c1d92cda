/*
 * Turns pieces of an exploded alignment into point lists. The factory picks a subclass by the
 * entity's runtime type name, and each subclass's GetVertices builds its points, spacing them by
 * the model's arc interval. Lines give their two ends, and arcs give both ends plus interior
 * points. Circles give points round the circumference from the start point, and any other type
 * gives an empty collection.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model
{
	public abstract class AlignmentEntityInformation
	{

        protected Entity EntityFromExplosion { get; set; }

		public AlignmentEntityInformation(Entity entity)
		{

            EntityFromExplosion= entity;
		}

        public abstract Point3dCollection GetVertices(Transaction trans, Export.ExportModel model);

        public static AlignmentEntityInformation GetAlignmentEntityInfo(Entity entity)
		{
            // The match is on the short type name, so only these exact names count. Derived or
            // other types fall to the default case.
            switch (entity.GetType().Name.ToString())
			{
				case "Line":
					return new AlignmentLineObject(entity);

				case "Arc":
					return new AlignmentArcObject(entity);

                case "Circle":
                    return new AlignmentCircleObject(entity);

                default:
					return new AlignmentExtraObject(entity);
			};
		}
    }
	

	class AlignmentLineObject: AlignmentEntityInformation
	{
		public AlignmentLineObject(Entity entity) : base(entity)
		{
		}

		public override Point3dCollection GetVertices(Transaction trans, Export.ExportModel model)
		{
			Point3dCollection vertices = new Point3dCollection();
			Line lineFromExplosion = (Line)EntityFromExplosion;

			vertices.Add(lineFromExplosion.StartPoint);
			vertices.Add(lineFromExplosion.EndPoint);
			return vertices;
		}		
	}

	class AlignmentArcObject : AlignmentEntityInformation
	{
		public AlignmentArcObject(Entity entity) : base(entity)
		{
		}

		public override Point3dCollection GetVertices(Transaction trans, Export.ExportModel model)
		{
			Arc arcFromExplosion = (Arc)EntityFromExplosion;
			Point3dCollection vertices = new Point3dCollection() ;

			if(arcFromExplosion == null)
			{
				return vertices;
			}

			var segmentLength = model.AlignmentArcInterval;
			double dist = model.AlignmentArcInterval; // distance to move along curve

			var p0 = arcFromExplosion.StartPoint;
			var p1 = arcFromExplosion.EndPoint;

			vertices.Add(p0);

			// The arc length left past the point at dist, so an arc shorter than the interval
			// gives its two ends. The interval must be positive.
			double distance = arcFromExplosion.Length - dist;

			// For example, with length 25 and interval 10, distance starts at 15, and the loop
			// adds points at 10 and 20. Distance then drops to 5 and the loop stops, so the points
			// lie at 0, 10, 20 and 25. With length 20, distance starts at 10, which is not greater
			// than the interval, so only the two ends are kept.
			while (distance > segmentLength)
			{
				var p2 = arcFromExplosion.GetPointAtDist(dist);
				vertices.Add(p2);

				distance = arcFromExplosion.Length - dist;

				dist += segmentLength;
			}

			vertices.Add(p1);

			return vertices;
		}

	}

	class AlignmentCircleObject : AlignmentEntityInformation
	{
		public AlignmentCircleObject(Entity entity) : base(entity)
		{
		}

		public override Point3dCollection GetVertices(Transaction trans, Export.ExportModel model)
		{
			Point3dCollection vertices = new Point3dCollection();
			Circle circleFromExplosion = (Circle)EntityFromExplosion;


			if (circleFromExplosion == null)
			{
				return vertices;
			}

			try
			{
				var segmentLength = model.AlignmentArcInterval;
				double dist = model.AlignmentArcInterval; // distance to move along curve

				var p0 = circleFromExplosion.StartPoint;

				vertices.Add(p0);

				// The length left along the circumference after the last point. A point is added
				// while more than one interval is left, so a circle shorter than the interval keeps
				// only its start point.
				double distance = circleFromExplosion.Circumference;

				// For example, with circumference 25 and interval 10, the points lie at 0, 10 and
				// 20. The start point is not added again at the end.
				while (distance > segmentLength)
				{
					var p2 = circleFromExplosion.GetPointAtDist(dist);
					vertices.Add(p2);

					distance = circleFromExplosion.Circumference - dist;

					dist += segmentLength;
				}
			}
			catch
			{
				// A failure while sampling returns the points gathered so far instead of throwing.
				return vertices;
			}

			return vertices;
		}
	}

    class AlignmentExtraObject : AlignmentEntityInformation
    {
        public AlignmentExtraObject(Entity entity) : base(entity)
        {
        }

        public override Point3dCollection GetVertices(Transaction trans, Export.ExportModel model)
        {
            // Types other than line, arc or circle contribute no points.
            return new Point3dCollection();
        }
    }
}
