using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model
{
	/// <summary>
	/// Wraps one entity produced by exploding an alignment. Each subclass turns its entity into a
	/// vertex list.
	/// </summary>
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
            // Dispatch uses the runtime type name. Any type other than Line, Arc or Circle yields
            // no vertices.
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

		/// <summary>
		/// Adds the start point, then a point every AlignmentArcInterval along the arc, then the
		/// end point. With an interval of 10 and an arc about 35 long, the points fall at 0, 10,
		/// 20, 30 and 35.
		/// </summary>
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

			var p2 = arcFromExplosion.GetPointAtDist(dist);

			vertices.Add(p0);

			double distance = p2.DistanceTo(p1);

			// The loop test uses the straight-line distance to the end point, not the remaining
			// arc length. The interval must be positive.
			while (distance > segmentLength)
			{
				p2 = arcFromExplosion.GetPointAtDist(dist);
				vertices.Add(p2);

				distance = p2.DistanceTo(p1);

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

		/// <summary>
		/// The circle is sampled from its start point at AlignmentArcInterval steps. Any exception
		/// returns the points gathered so far.
		/// </summary>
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
				var p1 = circleFromExplosion.EndPoint;

				var p2 = circleFromExplosion.GetPointAtDist(dist);

				vertices.Add(p0);

				double distance = p2.DistanceTo(p1);

				bool firstRun = true;

				// firstRun forces at least one sample even when the first test fails.
				while (distance >= segmentLength || firstRun)
				{
					p2 = circleFromExplosion.GetPointAtDist(dist);
					vertices.Add(p2);

					// Rounding to one decimal lets a distance just under the interval still count
					// as equal to it and continue the loop.
					distance = System.Math.Round(p2.DistanceTo(p1), 1);

					dist += segmentLength;

					firstRun = false;
				}
			}
			catch
			{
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
            return new Point3dCollection();
        }
    }
}
