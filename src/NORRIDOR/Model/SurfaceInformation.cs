/*
 * Base class for exporting Civil 3D surfaces. A factory picks the exporter class from the
 * surface's runtime type, and subclasses supply the name, description, faces, properties and
 * solids. The opened surface and the point count are static, so all instances share them. Each
 * construction or factory call replaces the surface for every existing exporter.
 */
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using NORRIDOR.Model.Common;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Civil = Autodesk.Civil;
using System.Collections.Generic;
using System.Windows.Media;


namespace NORRIDOR.Model
{
    internal abstract class SurfaceInformation
    {
        public SurfaceInformation(ObjectId surfaceToExport)
        {
            SurfaceToExport = (Civil.DatabaseServices.Surface)surfaceToExport.GetObject(OpenMode.ForRead);
        }

        public abstract string GetName();
        public abstract string GetDescription();



        protected static Civil.DatabaseServices.Surface SurfaceToExport { get; set; }
        public static int PointCount { get; set; }

        public static SurfaceInformation GetSurfaceExporter(ObjectId surfaceToExport)
        {
            SurfaceToExport = (Civil.DatabaseServices.Surface)surfaceToExport.GetObject(OpenMode.ForRead);

            // find the type of the surface
            switch (SurfaceToExport.GetType()!.ToString())
            {
                case "Autodesk.Civil.DatabaseServices.TinSurface":
                    return new CpiTinSurface(surfaceToExport);
                case "Autodesk.Civil.DatabaseServices.TinVolumeSurface":
                    return new CpiTinVolume(surfaceToExport);
                default:
                    return new CpiNotExported(surfaceToExport);
            }

        }

        public abstract List<Point3dCollection> GetFacesWithVertices();
        public abstract void SetCpiSurfaceProperties(CpiObject cpiobject, Transaction trans);
        public virtual void SetLayerInfo(CpiObject cpiobject, Transaction trans)
        {
            // The colour is taken from the surface's layer record, not from the entity's own
            // colour.
            var LayerTable = (LayerTable)trans.GetObject(SurfaceToExport.Database.LayerTableId, OpenMode.ForRead);
            LayerTableRecord layerRecord = (LayerTableRecord)trans.GetObject(LayerTable[SurfaceToExport.Layer], OpenMode.ForRead);
            var r = layerRecord.Color.ColorValue.R;
            var g = layerRecord.Color.ColorValue.G;
            var b = layerRecord.Color.ColorValue.B;
            // FromArgb with three values sets alpha to 255, so pure red is stored as Color [A=255,
            // R=255, G=0, B=0].
            cpiobject.Color = System.Drawing.Color.FromArgb(r, g, b).ToString();
            cpiobject.C3DLayerInfo = new C3DLayerInfo(layerRecord.Name, r.ToString(), g.ToString(), b.ToString());
        }
        public abstract List<ObjectId> CreateSurfaceSolids(Transaction ta, double Depth);
    }
}
