/*
 * Wraps a COGO point and turns it into CPI geometry and properties for export.
 * GetPointInfortamtion is the factory: it maps an ExportablePoint's type to a subclass, and each
 * instance reopens the point read-only. CpiPointAsPoint is the plain case. It yields a single
 * vertex and writes the point's identity, style, layer, coordinates, extended data and
 * user-defined properties onto a CpiObject.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    abstract partial class PointInformation
    {
        protected CogoPoint PointToExport { get; set; }

        public PointInformation(ObjectId pointToExport)
        {
            // GetObject is called without a Transaction argument, so a transaction must already be
            // open; the cast throws if the id is not a CogoPoint.
            this.PointToExport = (CogoPoint)pointToExport.GetObject(OpenMode.ForRead);
        }

        /// <summary>
        /// Different Information about the Point
        /// </summary>
        public static PointInformation GetPointInfortamtion(ExportablePoint exportablePoint)
        {
            // The point goes into the class-level ExportablePoint member, so after several calls
            // it holds the last point passed in.
            ExportablePoint = exportablePoint;
            switch (exportablePoint.Type)
            {
                case ExportablePointType.CPIPOINT:
                    // Each call builds a new instance and opens the point again; ReturnContainer
                    // calls this up to three times for one point.
                    return new CpiPointAsPoint(exportablePoint.ObjectId.OId);

                case ExportablePointType.SPHERE:
                    return new CpiPointAsSphere(exportablePoint.ObjectId.OId);

                case ExportablePointType.CUBE:
                    return new CpiPointAsCube(exportablePoint.ObjectId.OId);

                case ExportablePointType.Tree:
                    return new CpiPointAsTree(exportablePoint.ObjectId.OId);

                default:
                    // Any other type gives null, and the callers in this document call methods on
                    // the result directly.
                    return null;
            }
        }
    }

    class CpiPointAsPoint : PointInformation
    {
        public CpiPointAsPoint(ObjectId pointToExport)
            : base(pointToExport)
        {
        }

        /// <summary>
        /// returns the only Vertices of the point
        /// </summary>
        public override List<List<Point3dCollection>> GetFacesWithVertices(Transaction ta)
        {
            List<List<Point3dCollection>> lists = new List<List<Point3dCollection>>();
            List<Point3dCollection> faces = new List<Point3dCollection>();
            Point3dCollection face = new Point3dCollection();
            // Easting 100, Northing 200 with a NaN elevation gives (100, 200, 0); the result
            // always has one list holding one face with one vertex.
            if (!double.IsNaN(PointToExport.Elevation))
            {
                face.Add(new Point3d(PointToExport.Easting, PointToExport.Northing, PointToExport.Elevation));
            }
            else
            {
                face.Add(new Point3d(PointToExport.Easting, PointToExport.Northing, 0));
            }

            faces.Add(face);
            lists.Add(faces);

            return lists;
        }

        /// <summary>
        /// Sets the Properties of the Point in the Cpi-Format
        /// </summary>
        public override void SetCpiPointProperties(CpiObject cpiobject, Transaction trans)
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "point" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "point" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_name", Value = PointToExport.PointName });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_number", ValueLong = PointToExport.PointNumber });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_code", Value = PointToExport.RawDescription });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_codedescription", Value = PointToExport.FullDescription });
            // If the style cannot be opened or is not a PointStyle, the empty catch means the
            // style property is simply left out.
            try
            {
                var ps = (PointStyle)PointToExport.StyleId.GetObject(OpenMode.ForRead);
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_style", Value = ps.Name });
            }
            catch
            {

            }
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_layer", Value = PointToExport.Layer });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_representationtype", Value = "Point" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_X", ValueDouble = PointToExport.Location.X, Unit = "m" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_Y", ValueDouble = PointToExport.Location.Y, Unit = "m" });
            // A NaN Z is written as 0, the same way GetFacesWithVertices flattens the point's
            // geometry.
            if (!double.IsNaN(PointToExport.Location.Z))
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_Z", ValueDouble = PointToExport.Location.Z, Unit = "m" });
            }
            else
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_point_Z", ValueDouble = 0, Unit = "m" });
            }
            // Extended data is added after the fixed properties and before the user-defined ones,
            // so that is their order in the list.
            CivilHelper.SetExtendedDataProperties(PointToExport, cpiobject.Properties, trans);

            // One property is added for each user-defined property in the active document, whether
            // or not this point has a value for it.
            foreach (var UDP in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.PointUDPs)
            {
                cpiobject.Properties.Add(PointUDPHandling.GetProperty(UDP).GetCpiProperty(PointToExport));
            }
        }

        /// <summary>
        /// Not sure if should be active, no Color-Linetype default is Bylayer and the Color of the Layer
        /// </summary>
        public override void SetLayerInfo(CpiObject cpiobject, Transaction trans)
        {
            // The point's layer, owning block and color are passed on, and CpiObject.SetLayerInfo
            // works out the layer information from them.
            cpiobject.SetLayerInfo(PointToExport.LayerId, PointToExport.BlockId, trans, PointToExport.Color);
        }
    }
}
