/*
 * Exports a Civil 3D TIN surface. Its triangles become closed four-point faces, and the count of
 * distinct vertices is stored in the shared static PointCount. It then writes the surface metadata
 * as named properties and can build solids at a depth below it. GetFacesWithVertices must run
 * before SetCpiSurfaceProperties, because the latter reads PointCount and the face list already
 * stored on the CpiObject. Every member reads the static SurfaceToExport, so it acts on whichever
 * surface was opened most recently.
 */
using System;
using System.Collections.Generic;
using NORRIDOR.Model.Common;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace NORRIDOR.Model;
internal class CpiTinSurface : SurfaceInformation
{
    public CpiTinSurface(ObjectId surfaceToExport) : base(surfaceToExport) { }

    public override string GetName() { return (SurfaceToExport as TinSurface)!.Name; }

    public override string GetDescription() { return (SurfaceToExport as TinSurface)!.Description; }

    public override List<Point3dCollection> GetFacesWithVertices()
    {
        var ts = SurfaceToExport as TinSurface;
        List<Point3dCollection> listofsurfacepoints = new List<Point3dCollection>();
        try
        {
            Point3dCollection surfacepointscollection = new Point3dCollection();
            // Passing false leaves hidden triangles out. With no triangles the method returns at
            // once, and PointCount keeps the value left by the previous surface.
            var trianglecollection = ts!.GetTriangles(false);
            if (trianglecollection.Count == 0) return listofsurfacepoints;
            foreach (Autodesk.Civil.DatabaseServices.TinSurfaceTriangle triangle in trianglecollection)
            {
                // A triangle with any invalid vertex is skipped, so it adds neither a face nor
                // points.
                if (triangle.Vertex1.IsValid && triangle.Vertex2.IsValid && triangle.Vertex3.IsValid)
                {

                    Point3dCollection surfaceface = new Point3dCollection();
                    surfaceface.Add(triangle.Vertex1.Location);
                    surfaceface.Add(triangle.Vertex2.Location);
                    surfaceface.Add(triangle.Vertex3.Location);
                    surfaceface.Add(triangle.Vertex1.Location); // add the 1st point  pts coordinates so the triangle is a closed entity.
                    listofsurfacepoints.Add(surfaceface);
                    // A linear Contains check keeps only distinct locations. Two triangles sharing
                    // an edge give 2 faces of 4 points each, but a PointCount of 4, not 6.
                    if (surfacepointscollection.Contains(triangle.Vertex1.Location) == false)
                        surfacepointscollection.Add(triangle.Vertex1.Location);
                    if (surfacepointscollection.Contains(triangle.Vertex2.Location) == false)
                        surfacepointscollection.Add(triangle.Vertex2.Location);
                    if (surfacepointscollection.Contains(triangle.Vertex3.Location) == false)
                        surfacepointscollection.Add(triangle.Vertex3.Location);
                }
            }
            SurfaceInformation.PointCount = surfacepointscollection.Count;
        }
        catch { }

        // Any exception is swallowed, so the faces built so far are returned and PointCount is
        // left unchanged.
        return listofsurfacepoints;
    }

    public override void SetCpiSurfaceProperties(CpiObject cpiobject, Transaction trans)
    {
        var ts = SurfaceToExport as TinSurface;
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "surface" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "TinSurface" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_pointcount", ValueLong = SurfaceInformation.PointCount });
        // This counts the faces already stored on cpiobject, so VertixofEachFace must be filled
        // before this call.
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_trianglecount", ValueLong = cpiobject.VertixofEachFace.Count });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_name", Value = ts!.Name });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_description", Value = ts!.Description });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_area_2D", ValueDouble = ts.GetTerrainProperties().SurfaceArea2D, Unit = "m2" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_area_3D", ValueDouble = ts.GetTerrainProperties().SurfaceArea3D, Unit = "m2" });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_style", Value = ts.StyleName });
        cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_layer", Value = ts.Layer });
        // A by-layer material is recorded as the layer name and a by-block material as the block
        // name. Any other value is recorded as the material name itself.
        if (ts.Material == "ByLayer")
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_material", Value = ts.Layer });
        }
        else if (ts.Material == "ByBlock")
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_material", Value = ts.BlockName });
        }
        else 
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_surface_material", Value = ts.Material });
        }
        CivilHelper.SetExtendedDataProperties(ts, cpiobject.Properties, trans);
    }

    public override List<ObjectId> CreateSurfaceSolids(Transaction ta, double Depth)
    {
        List<ObjectId> Ids = new List<ObjectId>();
        TinSurface ts = SurfaceToExport as TinSurface;
        try
        {
            // Create solids at depth
            var solids = ts.CreateSolidsAtDepth(Depth, ts.Layer, 10);
            // Solids are placed on the surface's own layer at the given depth. Any exception is
            // swallowed, and the ids collected up to that point are returned.
            foreach (ObjectId id in solids) { Ids.Add(id); }
            ;
        }
        catch { }
        return Ids;

    }

  }
