using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Windows.Media.Animation;
using static System.Collections.Specialized.BitVector32;
using Polyline3d = Autodesk.AutoCAD.DatabaseServices.Polyline3d;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace NORRIDOR.Model
{
    public class SolidsHandling
    {
        /// <summary>
        /// Adds five properties in a fixed order. Area and volume are always labelled m2 and m3 and
        /// passed on as read, whatever units the drawing uses.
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
