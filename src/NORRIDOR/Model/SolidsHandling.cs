/*
 * Exports every solid in the export model into one Solids container, reading each Solid3d within a
 * single transaction. For each solid it builds a CpiObject with its faces, transformation, layer,
 * colour and a fixed set of properties, then adds extended data and the key property. The
 * container is added to the file only when it holds objects.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Windows.Media.Animation;
using Polyline3d = Autodesk.AutoCAD.DatabaseServices.Polyline3d;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace NORRIDOR.Model
{
    public class SolidsHandling
    {
        /// <summary>
        /// Adds the Solids container, one object per solid of the model, to the file.
        /// </summary>
        public static void ExportSolids(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            using (Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                CpiContainer solidContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.Solids}");
                solidContainer.Name = CpiObjectType.Solids.ToString();
                foreach (ExportableSolid Solid in model.Solids)
                {
                    // The cast throws if an id is not a Solid3d. The exception then leaves the
                    // using block, and the transaction is disposed without commit.
                    Solid3d sol = (Solid3d)ta.GetObject(Solid.ObjectId.OId, OpenMode.ForRead);
                    // The key ends in the handle written as a decimal number, so handle 2A in
                    // drawing Site gives Site::_Solid_42.
                    var cpiobject = new CpiObject(CpiId.GetId(), $"{model.DrawingName}::_Solid_{Solid.ObjectId.OId.Handle.Value}");
                    cpiobject.CpiObjectName = sol.GetType().Name;
                    cpiobject.objectType = CpiObjectType.Solids;
                    cpiobject.VertixofEachFace = SolidHelper.GetFacesWithVertices(sol);
                    cpiobject.CpiObjectTransformation(model);
                    cpiobject.SetLayerInfo(sol.LayerId, sol.BlockId, ta, sol.Color);
                    SetProperties(Solid, cpiobject);
                    CivilHelper.SetExtendedDataProperties(sol, cpiobject.Properties, ta);
                    cpiobject.SetDBDBIMKeyProperty(Solid.ObjectId, cpiobject);
                    solidContainer.Objects.Add(cpiobject);
                }
                if (solidContainer.HasObjects) cpicontainerfile.Add(solidContainer);
                ta.Commit();
            }
        }

        /// <summary>
        /// Area, volume and layer come from the ExportableSolid record rather than from the
        /// Solid3d. The unit labels are written without any conversion.
        /// </summary>
        private static void SetProperties(ExportableSolid Solid, CpiObject cpiobject)
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "solid" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_solid_layer", Value = Solid.LayerName });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_solid_area", ValueDouble = Solid.Area, Unit = "m2" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_solid_volume", ValueDouble = Solid.Volume, Unit = "m3" });
        }
    }
}
