using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model;

/// <summary>
/// Builds the Surfaces container: one object per surface of the drawing, made by the surface's
/// exporter.
/// </summary>
public class SurfacesHandling
{
    public static void ExportSurfaces(CpiContainerFile cpicontainerfile, ExportModel model)
    {
        using (Transaction ta = model.Database.TransactionManager.StartTransaction())
        {
            CpiContainer surfaceContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.Surfaces.ToString()}");
            surfaceContainer.Name = CpiObjectType.Surfaces.ToString();

            foreach (ObjectId surfaceId in model.CivilDocument.GetSurfaceIds())
            {
                SurfaceInformation exporter = SurfaceInformation.GetSurfaceExporter(surfaceId);
                List<Point3dCollection> faces = exporter.GetFacesWithVertices();
                // Surfaces without faces, the kinds that are not exported among them, are left out.
                if (faces.Count == 0) continue;

                var cpiObject = new CpiObject(CpiId.GetId(), $"{model.DrawingName}::_Surface_{surfaceId.Handle.Value.ToString()}");
                cpiObject.CpiObjectName = exporter.GetName();
                cpiObject.objectType = CpiObjectType.Surfaces;
                cpiObject.VertixofEachFace = faces;
                cpiObject.CpiObjectTransformation(model);
                // The layer is read first: a volume surface's properties open its base and
                // comparison surfaces, which replaces the surface the exporters share.
                exporter.SetLayerInfo(cpiObject, ta);
                exporter.SetCpiSurfaceProperties(cpiObject, ta);
                cpiObject.SetDBDBIMKeyProperty(surfaceId, cpiObject);
                surfaceContainer.Objects.Add(cpiObject);
            }

            // The Surfaces container is only added to the file when it holds a surface.
            if (surfaceContainer.HasObjects) cpicontainerfile.Add(surfaceContainer);
            ta.Commit();
        }
    }
}
