/*
 * Represents a Civil 3D point as a sphere for export. It builds sphere faces around the point's
 * easting, northing and elevation, then attaches named point attributes and layer data to an
 * export object. The sphere size comes from the shared ExportablePoint.Size, which is also
 * recorded as the representation dimension. The properties combine fixed fields, an optional style
 * name, extended data and one entry for each point user-defined property of the active civil
 * document.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using NORRIDOR.Model.Common;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    class CpiPointAsSphere : PointInformation
    {
        public CpiPointAsSphere(ObjectId pointToExport)
            : base(pointToExport)
        {
        }

        public override List<List<Point3dCollection>> GetFacesWithVertices(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            List<List<Point3dCollection>> lists = new List<List<Point3dCollection>>();
            Point3d center;
            // A point without elevation reports NaN, so the center is placed at Z = 0 to keep the
            // geometry finite. For example, easting 100, northing 200 and no elevation give the
            // center (100, 200, 0).
            if (!double.IsNaN(PointToExport.Elevation))
            {
                center = new Point3d(PointToExport.Easting, PointToExport.Northing, PointToExport.Elevation);
            }
            else
            {
                center = new Point3d(PointToExport.Easting, PointToExport.Northing, 0);
            }
            // The returned outer list holds a single entry: the face list of one sphere.
            var faces = SolidHelper.GetSphereFaces(PointInformation.ExportablePoint.Size, center);
            lists.Add(faces);
            return lists;
        }

        public override void SetCpiPointProperties(CpiObject cpiobject, Autodesk.AutoCAD.DatabaseServices.Transaction trans)
        {
            // Properties are appended to whatever the object already holds, in this fixed order,
            // so calling this twice duplicates them.
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "cpiComponentType", Value = "default" });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_ComponentType", Value = "point" });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_number", ValueLong = PointToExport.PointNumber });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_code", Value = PointToExport.RawDescription });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_codedescription", Value = PointToExport.FullDescription });
            // Any failure while opening or casting the style is swallowed. A point whose style
            // cannot be read gets no style property, and the remaining properties are still added.
            try
            {
                PointStyle ps = ((PointStyle)PointToExport.StyleId.GetObject(OpenMode.ForRead));
                cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_style", Value = ps.Name });
            }
            catch
            {
            }

            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_layer", Value = PointToExport.Layer });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_representationtype", Value = "sphere" });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_representationdimension", ValueDouble = PointInformation.ExportablePoint.Size, Unit = "m" });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_X", ValueDouble = PointToExport.Location.X, Unit = "m" });
            cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_Y", ValueDouble = PointToExport.Location.Y, Unit = "m" });
            // As with the sphere center, a NaN Z is reported as 0.
            if (!double.IsNaN(PointToExport.Location.Z))
            {
                cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_Z", ValueDouble = PointToExport.Location.Z, Unit = "m" });
            }
            else
            {
                cpiobject.Properties.Add(new C3DSolidProperties { Name = "norridor_c3d_point_Z", ValueDouble = 0, Unit = "m" });
            }

            // Extended data is added through the same transaction, before the user-defined
            // properties.
            CivilHelper.SetExtendedDataProperties(PointToExport, cpiobject.Properties, trans);

            // User-defined properties come from the active civil document, not from the point's
            // own database. Each one is turned into a property for this point through
            // PointUDPHandling.
            var active = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            var c3dPointUdps = active.PointUDPs;
            foreach (UDP c3Dpropertie in c3dPointUdps)
            {
                var udp = PointUDPHandling.GetProperty(c3Dpropertie);
                cpiobject.Properties.Add(udp.GetCpiProperty(PointToExport));
            }

        }

        public override void SetLayerInfo(CpiObject cpiobject, Autodesk.AutoCAD.DatabaseServices.Transaction trans)
        {
            // Passes the point's layer, owning block and color so the export object can resolve
            // its display information within the transaction.
            cpiobject.SetLayerInfo(PointToExport.LayerId, PointToExport.BlockId, trans, PointToExport.Color);
        }
    }
}
