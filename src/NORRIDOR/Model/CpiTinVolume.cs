/*
 * Exports a Civil 3D TIN volume surface, which is built from a base and a comparison surface. Its
 * triangles are read late-bound from the underlying COM object and turned into closed four-point
 * faces. The count of distinct vertices is left in the shared static PointCount.
 * SetCpiSurfaceProperties then writes metadata, the names of both source surfaces, and the
 * adjusted and unadjusted cut, fill and net volumes, so it must follow GetFacesWithVertices. Solid
 * creation is not supported and returns an empty list.
 */
using System;
using System.Collections.Generic;
using NORRIDOR.Model.Common;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace NORRIDOR.Model;
internal class CpiTinVolume : SurfaceInformation
{
    public CpiTinVolume(ObjectId surfaceToExport) : base(surfaceToExport) { }

    public override string GetName() { return (SurfaceToExport as TinVolumeSurface)!.Name; }

    public override string GetDescription() { return (SurfaceToExport as TinVolumeSurface)!.Description; }

    public override List<Point3dCollection> GetFacesWithVertices()
    {
        var tvs = SurfaceToExport as TinVolumeSurface;
        List<Point3dCollection> listofsurfacepoints = new List<Point3dCollection>();
        Point3dCollection surfacepointscollection = new Point3dCollection();
        try
        {
            // OutputTriangles is resolved at run time through dynamic on the COM AcadObject. A
            // missing member or unexpected data therefore only shows up as an exception, which the
            // catch below swallows.
            var trianglecollections = new TriangleCollection(((dynamic)tvs!.AcadObject).OutputTriangles);
            // Unlike the TIN surface export, no vertex validity check is made. An empty collection
            // still sets PointCount to 0.
            foreach (Triangle triangle in trianglecollections)
            {
                Point3dCollection surfaceface = new Point3dCollection();
                surfaceface.Add(triangle.Vertex1);
                surfaceface.Add(triangle.Vertex2);
                surfaceface.Add(triangle.Vertex3);
                surfaceface.Add(triangle.Vertex1); // add the 1st point  pts coordinates so the triangle is a closed entity.
                listofsurfacepoints.Add(surfaceface);
                // A linear Contains check keeps each distinct vertex once, so shared corners are
                // counted a single time.
                if (surfacepointscollection.Contains(triangle.Vertex1) == false)
                    surfacepointscollection.Add(triangle.Vertex1);
                if (surfacepointscollection.Contains(triangle.Vertex2) == false)
                    surfacepointscollection.Add(triangle.Vertex2);
                if (surfacepointscollection.Contains(triangle.Vertex3) == false)
                    surfacepointscollection.Add(triangle.Vertex3);
            }
            SurfaceInformation.PointCount = surfacepointscollection.Count;
        }
        catch { }

        // After a swallowed exception, the faces gathered so far are returned and PointCount is
        // not updated.
        return listofsurfacepoints;
    }

    public override void SetCpiSurfaceProperties(CpiObject cpiobject, Transaction trans)
    {
        // The surface is kept in a local before the GetSurfaceExporter calls below. Those calls
        // reassign the shared static SurfaceToExport to the base surface and then to the
        // comparison surface.
        var tvs = SurfaceToExport as TinVolumeSurface;
        VolumeSurfaceProperties volumeSurfaceProperties = tvs.GetVolumeProperties();


        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "surface" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "Volume surface" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_pointcount", ValueLong = SurfaceInformation.PointCount });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_trianglecount", ValueLong = cpiobject.VertixofEachFace.Count });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_name", Value = tvs.Name });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_description", Value = tvs.Description });
        // Each source surface name comes from the factory. A source that is neither a TIN nor a
        // TIN volume surface is therefore recorded with an empty name.
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_basesurface", Value = GetSurfaceExporter(volumeSurfaceProperties.BaseSurface).GetName() });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_comparisonsurface", Value = GetSurfaceExporter(volumeSurfaceProperties.ComparisonSurface).GetName() });
        // Unadjusted and adjusted values are stored side by side for cut, fill and net. The m3
        // unit is written only as a label, with no conversion.
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_unadjusted_cutvolume", ValueDouble = volumeSurfaceProperties.UnadjustedCutVolume, Unit = "m3" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_unadjusted_fillvolume", ValueDouble = volumeSurfaceProperties.UnadjustedFillVolume, Unit = "m3" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_unadjusted_netvolume", ValueDouble = volumeSurfaceProperties.UnadjustedNetVolume, Unit = "m3" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_adjusted_cutvolume", ValueDouble = volumeSurfaceProperties.AdjustedCutVolume, Unit = "m3" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_adjusted_fillvolume", ValueDouble = volumeSurfaceProperties.AdjustedFillVolume, Unit = "m3" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_adjusted_netvolume", ValueDouble = volumeSurfaceProperties.AdjustedNetVolume, Unit = "m3" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_style", Value = tvs.StyleName });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_layer", Value = tvs.Layer });
        // The material rule matches the TIN surface: by-layer gives the layer name, by-block gives
        // the block name, and otherwise the material name is used.
        if (tvs.Material == "ByLayer")
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_material", Value = tvs.Layer });
        }
        else if (tvs.Material == "ByBlock")
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_material", Value = tvs.BlockName });
        }
        else
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_material", Value = tvs.Material });
        }
        CivilHelper.SetExtendedDataProperties(tvs, cpiobject.Properties, trans);
    }

    public override List<ObjectId> CreateSurfaceSolids(Transaction ta, double Depth)
    {
        // not supported 
        return new List<ObjectId>();

    }
   

}
