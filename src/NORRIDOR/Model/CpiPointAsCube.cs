using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using System.Collections.Generic;
using System.Linq;

namespace NORRIDOR.Model
{
    /// <summary>
    /// Exports a point as a cube of edge ExportablePoint.Size standing on the point, with the
    /// properties of a sphere point. The size is shared by every point.
    /// </summary>
    class CpiPointAsCube : CpiPointAsSphere
    {
        public CpiPointAsCube(ObjectId pointToExport)
            : base(pointToExport)
        {
        }

        public override List<List<Point3dCollection>> GetFacesWithVertices(Transaction ta)
        {
            // A NaN elevation is replaced by 0, so the cube faces get finite coordinates.
            var z = double.IsNaN(PointToExport.Elevation) ? 0 : PointToExport.Elevation;
            return new List<List<Point3dCollection>> { SolidHelper.GetCubeFaces(PointInformation.ExportablePoint.Size, new Point3d(PointToExport.Easting, PointToExport.Northing, z)) };
        }

        public override void SetCpiPointProperties(CpiObject cpiobject, Transaction trans)
        {
            base.SetCpiPointProperties(cpiobject, trans);
            cpiobject.Properties.Single(p => p.Name == "norridor_c3d_point_representationtype").Value = "cube";
        }
    }
}
