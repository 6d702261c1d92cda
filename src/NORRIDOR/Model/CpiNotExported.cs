/*
 * Handles every surface type that the factory does not map to a TIN or TIN volume class. It yields
 * an empty name and description, no faces and no solids, and it adds no properties.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;

namespace NORRIDOR.Model;
internal class CpiNotExported : SurfaceInformation
{
    public CpiNotExported(ObjectId surfaceToExport) : base(surfaceToExport) { }

    /// <summary>
    /// The empty string lets a volume surface record a source surface of another type without
    /// failing.
    /// </summary>
    public override string GetName() { return ""; }

    public override string GetDescription() { return ""; }

    public override List<Point3dCollection> GetFacesWithVertices()
    {
        return new List<Point3dCollection>();
    }

    public override void SetCpiSurfaceProperties(CpiObject cpiobject, Transaction trans)
    {
    }

    public override List<ObjectId> CreateSurfaceSolids(Transaction ta, double Depth)
    {
        return new List<ObjectId>();
    }

  
}
