/*
 * Defines the property-set definition names that mark a Solid3d as a corridor solid, and the base
 * properties given to every exported corridor object. IsCorridorSolid scans the solid's property
 * sets within the caller's transaction and stops at the first definition whose name matches one of
 * the seven constants.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.PropertyData;
using Autodesk.AutoCAD.Colors;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using NORRIDOR.Model.Export;
using Autodesk.AutoCAD.Geometry;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcMap = Autodesk.AutoCAD.Internal.Utility;
using NORRIDOR.Model.Common;
using System.Windows.Media.Media3D;
namespace NORRIDOR.Model
{
    public partial class CorridorsHandling
    {
        /// <summary>
        /// The identity, model-information and shape-information names come in pairs, and either
        /// name of a pair is accepted.
        /// </summary>
        public const string CorridorIdentityEN = "Corridor Identity";
        public const string CorridorModelInfoEN = "Corridor Model Information";
        public const string CorridorShapeInfoEN = "Corridor Shape Information";
        public const string CorridorIdentityDE = "3D-Profilkörper-ID";
        public const string CorridorModelInfoDE = "3D-Profilkörper-Modellinformationen";
        public const string CorridorShapeInfoDE = "Informationen zur Profilart des 3D-Profilkörpers";

        /// <summary>
        /// A seventh definition name that also marks a solid as a corridor solid.
        /// </summary>
        public const string SegmentedSolid = "CorridorSegmentedSolidProperties";
        /// <summary>
        /// Legt die Eigenschaften für einen Solid fest.
        /// </summary>
        /// <param name="cpiobject">Das Objekt.</param>
        private static void SetProperties(CpiObject cpiobject)
        {
            // These two fixed entries are added before any extended data, so they come first in
            // the object's Properties list.
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "corridor" });
        }

        public static bool IsCorridorSolid(Solid3d sol, Transaction ta)
        {
            bool isCorridor = false;
            foreach (ObjectId propId in PropertyDataServices.GetPropertySets(sol))
            {
                PropertySet prop = (PropertySet)ta.GetObject(propId, OpenMode.ForRead);
                PropertySetDefinition def = ta.GetObject(prop.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;
                // Only the definition name is compared, not any values; a solid with no property
                // sets, or none matching, yields false.
                if (def.Name == CorridorModelInfoEN || def.Name == CorridorModelInfoDE || def.Name == CorridorShapeInfoEN || def.Name == CorridorShapeInfoDE || def.Name == CorridorIdentityEN || def.Name == CorridorIdentityDE || def.Name == SegmentedSolid)
                {
                    isCorridor = true;
                    break;
                }
            }
            return isCorridor;
        }
    }
}
