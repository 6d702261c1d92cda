/*
 * Exports nothing, because both methods return empty collections. Since LinesHandling skips any
 * line with no vertices, an object handled here is never written, and its empty property list is
 * never requested there.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
	class CpiExtraObject:CpiBaseLineObject
    {
        public CpiExtraObject(DBObject lineToExport) : base(lineToExport)
        {
        }
        public override List<C3DSolidProperties> GetProperties(int PointCount)
		{
			return new List<C3DSolidProperties>()
			{
			};
		}
        public override Point3dCollection GetVertices(Transaction trans, ExportModel model)
        {
			return new Point3dCollection();
        }
    }
}
