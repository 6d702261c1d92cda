/*
 * Wraps a drawing curve for export and picks, from the curve's runtime class name, the subclass
 * that reads its vertices and builds its property list. The id, handle, layer and closed flag are
 * read straight from the wrapped curve. Each subclass supplies GetVertices and GetProperties.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    abstract class CpiBaseLineObject
    {
        protected Curve LineToExport { get; }

        public CpiBaseLineObject(DBObject lineToExport)
        {
            // The cast throws InvalidCastException when the object is not a Curve, so every
            // exporter holds a curve.
            LineToExport = (Curve)lineToExport;
        }

        /// <summary>
        /// Both identifiers are returned as decimal text: GetId from the ObjectId's pointer value,
        /// GetHandleValue from the drawing handle.
        /// </summary>
        public string GetId()
        {
            return LineToExport.ObjectId.OldIdPtr.ToString();
        }
        public string GetHandleValue()
        {
            return LineToExport.ObjectId.Handle.Value.ToString();
        }
        public string GetLayer()
        {
            return LineToExport.Layer;
        }

        public bool GetIsClosed()
        {
            return LineToExport.Closed;
        }

        public abstract Point3dCollection GetVertices(Transaction trans, ExportModel model);

        public abstract List<C3DSolidProperties> GetProperties(int PointCount);

        public static CpiBaseLineObject GetLineExporter(DBObject CivilCurveObject)
        {
            var line = (Curve)CivilCurveObject;

            // Matching is on the exact class name, not on inheritance, so a derived type with
            // another name falls to CpiExtraObject. Both feature line names share one exporter.
            switch (line.GetType().Name)
            {
                case "Line":
                    return new CpiLineObject(line);
                case "Polyline":
                    return new CpiPolylineObject(line);
                case "Polyline2d":
                    return new CpiPolyline2dObject(line);
                case "Polyline3d":
                    return new CpiPolyline3dObject(line);
                case "FeatureLine":
                    return new CpiFeatureLineObject(line);
                case "AutoCorridorFeatureLine":
                    return new CpiFeatureLineObject(line);
                case "Arc":
                    return new CpiArcObject(line);
                case "Circle":
                    return new CpiCircleObject(line);
                case "Ellipse":
                    return new CpiEllipseObject(line);
                default:
                    return new CpiExtraObject(line);
            }
        }
    }
}
