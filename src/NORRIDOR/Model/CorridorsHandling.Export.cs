/*
 * Turns corridor solids into exportable corridor records, and then into a container hierarchy for
 * a CpiContainerFile. ExportCorridorPropertySets reads each corridor solid's property sets into an
 * ExportableCorridor and appends it to the shared PropertiesComponents.ListOfExportableCorridors.
 * ExportCorridors clears the shared LocalCorridorContainers list and has CreateCorridorCpiObjects
 * refill it from model.Corridors. It then adds each top-level container to the file. Containers
 * are grouped by corridor name, with one sub-container per region name, or per "start-end" station
 * range when an end station is set.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    public partial class CorridorsHandling
    {
        /// <summary>
        /// Adds one container per corridor of the model's corridor solids to the file.
        /// </summary>
        public static void ExportCorridors(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            // The container list is static shared state that CreateCorridorCpiObjects appends to,
            // so clearing it first keeps containers from an earlier export out of this file.
            PropertiesComponents.LocalCorridorContainers.Clear();
            CreateCorridorCpiObjects(model);
            // Only the top-level corridor containers are added here; the region and station
            // sub-containers travel inside them.
            foreach (CpiContainer container in PropertiesComponents.LocalCorridorContainers) cpicontainerfile.Add(container);
        }

        public static void ExportCorridorPropertySets(List<AutoCAD.Extensions.DatabaseServices.ObjectId<Solid3d>> solidIds)
        {
            // The shared list is appended to and never cleared here, so calling this twice with
            // the same ids adds each solid twice.
            var ListofCorridors = PropertiesComponents.ListOfExportableCorridors;
            MultipleTransactions.PerformTransaction(ta =>
            {
                foreach (var solobjid in solidIds)
                {
                    Solid3d sol = solobjid.GetObject(OpenMode.ForRead);
                    // Solids that carry none of the corridor property sets checked by
                    // IsCorridorSolid are skipped entirely.
                    if (IsCorridorSolid(sol, ta))
                    {
                        ExportableCorridor CorridorSolid = new ExportableCorridor(solobjid);
                        foreach (ObjectId propSetId in PropertyDataServices.GetPropertySets(sol))
                        {
                            var prop = ta.GetObject(propSetId, OpenMode.ForRead, false, false) as PropertySet;
                            var def = ta.GetObject(prop.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;
                            foreach (PropertyDefinition item in def.Definitions)
                            {
                                int propId = prop.PropertyNameToId(item.Name);
                                object val = prop.GetAt(propId);
                                try
                                {
                                    // Each field accepts either of two property names and stores
                                    // the value as a string. If ToString fails, for example on a
                                    // null value, the empty catch leaves only that field unset and
                                    // reading goes on with the next property.
                                    if(item.Name == "CorridorName" || item.Name == "3DProfilkörpername")
                                        CorridorSolid.CorridorName = val.ToString();
                                    else if (item.Name == "RegionName" || item.Name == "Bereichsname")
                                        CorridorSolid.RegionName = val.ToString(); 
                                    else if (item.Name == "CodeName" || item.Name == "Codename")
                                        CorridorSolid.CodeName = val.ToString(); 
                                    else if (item.Name == "cpiStartStation")
                                        CorridorSolid.SegmentStartStation = val.ToString(); 
                                    else if (item.Name == "cpiEndStation")
                                        CorridorSolid.SegmentEndStation = val.ToString(); 
                                    else if (item.Name == "CorridorDesc" || item.Name == "3DProfilkörperbeschr")
                                        CorridorSolid.Description = val.ToString(); 
                                    else if (item.Name == "Seite" || item.Name == "Side")
                                        CorridorSolid.Side = val.ToString(); 
                                }
                                catch { }
                            }
                        }
                        // The record is added once per corridor solid, after all of its property
                        // sets have been read.
                        ListofCorridors.Add(CorridorSolid);
                    }
                }
            });
        }

        public static void CreateCorridorCpiObjects(ExportModel model)
        {
            var CorridorContainer = PropertiesComponents.LocalCorridorContainers;
            MultipleTransactions.PerformTransaction(ta =>
            {
                ta.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);

                foreach (ExportableCorridor Solid in model.Corridors)
                {
                    // For example, drawing "Site" and corridor "C1" give "Site::C1", which
                    // prefixes the names of the object and of both container levels.
                    string basename = model.DrawingName + "::" + Solid.CorridorName;

                    // AutoCAD Solid
                    Solid3d sol = (Solid3d)ta.GetObject(Solid.ObjectId.OId, OpenMode.ForRead);
                    // The family must carry the corridor's name, and within it the member whose
                    // ToolTip is the corridor name and whose Name is the region name; that
                    // member's Export flag decides whether this solid goes out.
                    var export = model.Families_Corridor.Where(f => f.Name == Solid.CorridorName).First().Members.
                                Where(f => f.ToolTip == Solid.CorridorName && f.Name == Solid.RegionName).First().Export;

                    if (export != false)
                    {
                        // NORRIDOR Model

                        var cpiObjectName = basename + "_" + Solid.ObjectId.OId.Handle.Value;
                        var cpiobject = new CpiObject(CpiId.GetId(), cpiObjectName);
                        // The display name joins code and side with a space; an empty side leaves
                        // a trailing space.
                        cpiobject.CpiObjectName = (Solid.CodeName + " " + Solid.Side);
                        // The solid's area is copied back onto the corridor record, not onto the
                        // exported object.
                        Solid.Area = sol.Area;
                        cpiobject.objectType = CpiObjectType.Corridors;
                        SetProperties(cpiobject);

                        cpiobject.SetDBDBIMKeyProperty(Solid.ObjectId, cpiobject);

                        // The active document's corridors are searched by name, and only the first
                        // match contributes its extended data to the object's properties.
                        foreach (ObjectId corridorid in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection)
                        {
                            Corridor corridor = ta.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
                            if (corridor.Name == Solid.CorridorName)
                            {
                                CivilHelper.SetExtendedDataProperties(corridor, cpiobject.Properties, ta);
                                break;
                            }
                        }
                        // The code name is passed along with the solid's layer, block and color.
                        cpiobject.SetLayerInfo(sol.LayerId, sol.BlockId, ta, sol.Color, Solid.CodeName);

                        // Create Containers
                        if (!CorridorContainer.Where(n => n.Name == Solid.CorridorName).Any())
                        {
                            var container = new CpiContainer(CpiId.GetId(), basename);
                            container.Name = Solid.CorridorName;
                            CorridorContainer.Add(container);
                        }

                        // Without an end station the sub-container is keyed by region name;
                        // otherwise the key is "start-end", e.g. "0+000" and "0+100" give
                        // "0+000-0+100". The name checks keep each key to one sub-container.
                        if (!CorridorContainer.Where(n => n.Name == Solid.CorridorName).FirstOrDefault().SubContainers.Where(s => s.Name == Solid.RegionName).Any() && string.IsNullOrEmpty(Solid.SegmentEndStation) && string.IsNullOrEmpty(Solid.SegmentEndStation))
                        {
                            var subcontainer = new CpiContainer(CpiId.GetId(), basename + "_" + Solid.RegionName);
                            subcontainer.Name = Solid.RegionName;
                            CorridorContainer.Where(n => n.Name == Solid.CorridorName).FirstOrDefault().SubContainers.Add(subcontainer);
                        }
                        else if (!string.IsNullOrEmpty(Solid.SegmentEndStation) && !CorridorContainer.Where(n => n.Name == Solid.CorridorName).FirstOrDefault().SubContainers.Where(s => s.Name == (Solid.SegmentStartStation + "-" + Solid.SegmentEndStation)).Any())
                        {
                            var subcontainer = new CpiContainer(CpiId.GetId(), basename + "_" + Solid.SegmentStartStation + "-" + Solid.SegmentEndStation);
                            subcontainer.Name = Solid.SegmentStartStation + "-" + Solid.SegmentEndStation;
                            CorridorContainer.Where(n => n.Name == Solid.CorridorName).FirstOrDefault().SubContainers.Add(subcontainer);
                        }

                        // The solid's own extended data is appended after the corridor's, so both
                        // end up in the same Properties list.
                        CivilHelper.SetExtendedDataProperties(sol, cpiobject.Properties, ta);
                        // Face vertices are read from the solid here, and CpiObjectTransformation
                        // is then applied to the object.
                        cpiobject.VertixofEachFace = SolidHelper.GetFacesWithVertices(sol);

                        cpiobject.CpiObjectTransformation(model);

                        // The same end-station test as above picks the sub-container just ensured,
                        // so each object lands in exactly one sub-container, chosen by its region
                        // or station range.
                        if (string.IsNullOrEmpty(Solid.SegmentEndStation) && string.IsNullOrEmpty(Solid.SegmentEndStation))
                            CorridorContainer.Where(n => n.Name == Solid.CorridorName).FirstOrDefault().SubContainers.Where(s => s.Name == Solid.RegionName).FirstOrDefault().Objects.Add(cpiobject);
                        else
                            CorridorContainer.Where(n => n.Name == Solid.CorridorName).FirstOrDefault().SubContainers.Where(s => s.Name == (Solid.SegmentStartStation + "-" + Solid.SegmentEndStation)).FirstOrDefault().Objects.Add(cpiobject);
                    }
                }
            });

        }
    }
}
