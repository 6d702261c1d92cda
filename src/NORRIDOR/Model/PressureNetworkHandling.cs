/*
 * Exports the drawing's pressure pipe networks into a container tree: one container for all
 * networks, one subcontainer per network, and one object per pipe, fitting and appurtenance.
 * ExportPressureNetwork opens a single transaction and registers the three property set
 * definitions. It then hands each part id to ExportPart, which builds the part's solid in model
 * space, fills its property set and turns the solid's faces into a CpiObject through GetCpiObject.
 * SetCPIProperties and SetPressurePartProperties then append named values to that object, the
 * first from fixed part fields and the second from the part's catalogue data. Every read and write
 * uses the one transaction, which commits only after every network has been walked.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices; 
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    public class PressureNetworkHandling
    {
        /// <summary>
        /// Exports every pressure network of the drawing: a PipeNetworks container with one
        /// subcontainer per network, holding one object per pressure pipe, fitting and appurtenance
        /// made of its solid's triangles. Each part's solid is added to the drawing on the part's
        /// layer, carrying its filled property set.
        /// </summary>
        public static void ExportPressureNetwork(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            // Every helper below receives this transaction, and the objects opened through it
            // (model space, networks, parts) are used only inside this using block.
            using (Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                // The three definitions are registered before any part is exported, so each
                // ApplyPropertySetDefination call in ExportPart runs after its definition has been
                // added in this same transaction.
                PressureNetworkSolids.AddingPropertysetDefinationPipe(ta);
                PressureNetworkSolids.AddingPropertysetDefinationFitting(ta);
                PressureNetworkSolids.AddingPropertysetDefinationAppurtenance(ta);
                BlockTable bt = (BlockTable)ta.GetObject(model.Database.BlockTableId, OpenMode.ForRead);
                // Model space is opened for write because ExportPart passes it to AddPartSolid,
                // which adds each part's solid to it.
                BlockTableRecord space = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // The external id differs from the gravity networks' container, which has the same name.
                CpiContainer networksContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::Pressure{CpiObjectType.PipeNetworks}");
                // The display name is only the enum member name, with no drawing name and no
                // Pressure prefix. For a drawing named Site, the external id is
                // "Site::PressurePipeNetworks" and the name is "PipeNetworks".
                networksContainer.Name = CpiObjectType.PipeNetworks.ToString();
                // Every pressure network gets a subcontainer, even one with no parts or whose
                // parts all fail in ExportPart.
                foreach (ObjectId networkId in model.CivilDocument.GetPressurePipeNetworkIds())
                {
                    PressurePipeNetwork network = (PressurePipeNetwork)ta.GetObject(networkId, OpenMode.ForRead);
                    // The id joins the outer container's CivilId and the network name with an
                    // underscore, so two networks with the same name produce the same id.
                    CpiContainer networkContainer = new CpiContainer(CpiId.GetId(), $"{networksContainer.CivilId}_{network.Name}");
                    networkContainer.Name = network.Name;
                    networksContainer.SubContainers.Add(networkContainer);

                    // Pipes are exported first, then fittings, then appurtenances, so the
                    // container's Objects list is grouped by kind in that order.
                    foreach (ObjectId id in network.GetPipeIds())
                        ExportPart(id, CpiObjectType.PressurePipe, network, networkContainer, space, model, ta);
                    foreach (ObjectId id in network.GetFittingIds())
                        ExportPart(id, CpiObjectType.PressureFitting, network, networkContainer, space, model, ta);
                    foreach (ObjectId id in network.GetAppurtenanceIds())
                        ExportPart(id, CpiObjectType.Appurtenance, network, networkContainer, space, model, ta);
                }
                // The counted items are subcontainers, not objects. A drawing with no pressure
                // networks adds nothing to the file, but one network whose parts all failed still
                // adds the container.
                if (networksContainer.SubContainers.Count > 0) cpicontainerfile.Add(networksContainer);
                // Without Commit, leaving the using block aborts the transaction, discarding the
                // solids and property sets added to model space during the export.
                ta.Commit();
            }
        }

        /// <summary>
        /// Adds one part's object to the network's container; a part that fails is left out.
        /// </summary>
        private static void ExportPart(ObjectId partId, CpiObjectType type, PressurePipeNetwork network, CpiContainer networkContainer, BlockTableRecord space, ExportModel model, Transaction ta)
        {
            // The catch swallows any failure, but earlier steps are not undone. If something fails
            // after AddPartSolid, that solid stays in model space and is committed with the
            // transaction, with no matching CpiObject.
            try
            {
                PressurePart part = (PressurePart)ta.GetObject(partId, OpenMode.ForRead);
                // The solid is built from the part's Solid3dBody and added to model space through
                // the shared transaction. Both the property set and the exported faces come from
                // this solid.
                Solid3d solid = NetworksHandling.AddPartSolid(part, part.Solid3dBody, space, ta);
                // The case is chosen by the type the caller passed, not by the part's runtime
                // class. A mismatch makes the cast throw, and the part is skipped. A type outside
                // these three cases gets no property set.
                switch (type)
                {
                    case CpiObjectType.PressurePipe:
                        PressureNetworkSolids.ApplyPropertySetDefination(solid, PressureNetworkSolids.PressurePipePropertyName, ta);
                        PressureNetworkSolids.AddPropertiesToPipesolid((PressurePipe)part, network, solid, ta);
                        break;
                    case CpiObjectType.PressureFitting:
                        PressureNetworkSolids.ApplyPropertySetDefination(solid, PressureNetworkSolids.FittingPropertyName, ta);
                        PressureNetworkSolids.AddPropertiesTofittingsolid((PressureFitting)part, network, solid, ta);
                        break;
                    case CpiObjectType.Appurtenance:
                        PressureNetworkSolids.ApplyPropertySetDefination(solid, PressureNetworkSolids.AppurtenancePropertyName, ta);
                        PressureNetworkSolids.AddPropertiesToAppurtenancesolid((PressureAppurtenance)part, network, solid, ta);
                        break;
                }
                // For a network container whose CivilId is "N", a part named "P1" and a handle
                // value of 0x2A5, the external id is "N_P1_677", because Handle.Value is written
                // in decimal. The handle keeps ids distinct when part names repeat.
                CpiObject cpiobject = GetCpiObject($"{networkContainer.CivilId}_{part.Name}_{part.ObjectId.Handle.Value}", type, solid, model, part.Name);
                // The layer, block and colour come from the Civil part, not from the solid created
                // for it.
                cpiobject.SetLayerInfo(part.LayerId, part.BlockId, ta, part.Color);
                // Fixed properties are added before catalogue properties. A catalogue property
                // named like a fixed one (for example "material") produces the same key.
                SetCPIProperties(cpiobject, type, part);
                SetPressurePartProperties(cpiobject, type, part);
                CivilHelper.SetExtendedDataProperties(part, cpiobject.Properties, ta);
                cpiobject.SetDBDBIMKeyProperty(part.ObjectId, cpiobject);
                // The object joins the container only after every step above has succeeded, so a
                // failure in any property step leaves the whole part out.
                networkContainer.Objects.Add(cpiobject);
            }
            catch { }
        }

        /// <summary>
        /// The face list is read from the solid in the initializer, before CpiObjectTransformation
        /// runs. Each call draws a fresh id from CpiId.GetId, while externalID is kept as given.
        /// </summary>
        public static CpiObject GetCpiObject(string externalID, CpiObjectType type, Solid3d sol, ExportModel model, string objectName)
        {
            CpiObject cpiobject = new CpiObject(CpiId.GetId(), externalID)
            {
                objectType = type,
                VertixofEachFace = SolidHelper.GetFacesWithVertices(sol)
            };

            cpiobject.CpiObjectTransformation(model);
            cpiobject.CpiObjectName = objectName;
            return cpiobject;
        }
        /// <summary>
        /// Properties shared by all part kinds are added first, then a block chosen by type. A
        /// value whose getter may throw sits in its own try, so only that key goes missing.
        /// </summary>
        public static void SetCPIProperties(CpiObject cpiobject, CpiObjectType type, PressurePart part)
        {
            // The enum member name becomes part of every key, so renaming a CpiObjectType member
            // changes the property names in the export. For CpiObjectType.PressurePipe, the name
            // key is "norridor_c3d_PressurePipe_name".
            string norridor = type.ToString();
            // This key has no norridor_c3d_ prefix and always gets the fixed value "default",
            // whatever the part type.
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = $"cpiComponentType",
                Value = "default"
            });
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = $"norridor_c3d_ComponentType",
                Value = norridor
            });
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = $"norridor_c3d_{norridor}_name",
                Value = part.Name
            });
            // A null Description adds no key at all. StyleName, NetworkName and Material are added
            // whatever their value.
            if (part.Description != null)
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_description",
                    Value = part.Description
                });
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = $"norridor_c3d_{norridor}_stylename",
                Value = part.StyleName
            });
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = $"norridor_c3d_{norridor}_networkname",
                Value = part.NetworkName
            });
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = $"norridor_c3d_{norridor}_material",
                Value = part.Material
            });
            // ReferenceAlignmentName and ReferenceSurfaceName are each guarded on their own. If
            // one throws, only that key is absent and the later keys are still added.
            try
            {
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_referencealignment",
                    Value = part.ReferenceAlignmentName
                });
            }
            catch { }
            try
            {
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_surface",
                    Value = part.ReferenceSurfaceName
                });
            }
            catch { }

            // The branch follows the type argument. A failed cast or a throwing Location read here
            // is not caught in this method; it reaches ExportPart's catch and drops the whole
            // part.
            if (type == CpiObjectType.Appurtenance)
            {
                PressureAppurtenance appurtenance = (PressureAppurtenance)part;
                // Location is read outside any try. Only the station and offset reads below are
                // guarded one by one.
                Autodesk.AutoCAD.Geometry.Point3d location = appurtenance.Location;
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_easting",
                    ValueDouble = location.X
                });
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_northing",
                    ValueDouble = location.Y
                });
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_elevation",
                    ValueDouble = location.Z
                });
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_insertionstation",
                        ValueDouble = appurtenance.InsertionPointStation
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_insertionoffset",
                        ValueDouble = appurtenance.InsertionPointOffset
                    });
                }
                catch { }

            }
            else if (type == CpiObjectType.PressureFitting)
            {
                PressureFitting fitting = (PressureFitting)part;
                // Fittings get the same keys as appurtenances, differing only in the type segment,
                // for example "norridor_c3d_PressureFitting_easting" against
                // "norridor_c3d_Appurtenance_easting".
                Autodesk.AutoCAD.Geometry.Point3d location = fitting.Location;
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_easting",
                    ValueDouble = location.X
                });
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_northing",
                    ValueDouble = location.Y
                });
                cpiobject.Properties.Add(new C3DSolidProperties()
                {
                    Name = $"norridor_c3d_{norridor}_elevation",
                    ValueDouble = location.Z
                });
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_insertionstation",
                        ValueDouble = fitting.InsertionPointStation
                    });

                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_insertionoffset",
                        ValueDouble = fitting.InsertionPointOffset
                    });
                }
                catch { }
            }

            else if (type == CpiObjectType.PressurePipe)
            {
                // Pipes record start and end values instead of a single location. StartPoint and
                // EndPoint are read before the guarded adds, so a throw from either propagates to
                // ExportPart.
                PressurePipe pipe = (PressurePipe)part;
                Autodesk.AutoCAD.Geometry.Point3d startPoint = pipe.StartPoint;
                Autodesk.AutoCAD.Geometry.Point3d endPoint = pipe.EndPoint;
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_start_easting",
                        ValueDouble = startPoint.X
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_start_northing",
                        ValueDouble = startPoint.Y
                    });
                }
                catch { }
                // Elevation comes from StartElevation, not from startPoint.Z, unlike the easting
                // and northing values beside it.
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_start_elevation",
                        ValueDouble = pipe.StartElevation
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_end_easting",
                        ValueDouble = endPoint.X
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_end_northing",
                        ValueDouble = endPoint.Y
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_end_elevation",
                        ValueDouble = pipe.EndElevation
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_wallthickness",
                        ValueDouble = pipe.WallThickness
                    });
                }
                catch { }
                // Slope is stored as the API returns it, with no conversion.
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_slope",
                        ValueDouble = pipe.Slope
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_nominaldiameter",
                        ValueDouble = pipe.NominalDiameter
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_outerdiameter",
                        ValueDouble = pipe.OuterDiameter
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_innerdiameter",
                        ValueDouble = pipe.InnerDiameter
                    });
                }
                catch { }
                // Both the 3D and the 2D centre-to-centre lengths are exported, so a sloped pipe
                // shows two different length values.
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_length3dcentertocenter",
                        ValueDouble = pipe.Length3DCenterToCenter
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_length2dcentertocenter",
                        ValueDouble = pipe.Length2DCenterToCenter
                    });
                }
                catch { }
                // Start and end stations are guarded separately, so a pipe can end up with one
                // station key and not the other.
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_startstation",
                        ValueDouble = pipe.StartStation
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_endstation",
                        ValueDouble = pipe.EndStation
                    });
                }
                catch { }
                // Cover values are read one by one, so a missing surface value can leave out
                // maxcover or mincover while the earlier pipe keys remain.
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_maxcover",
                        ValueDouble = pipe.MaximumCover
                    });
                }
                catch { }
                try
                {
                    cpiobject.Properties.Add(new C3DSolidProperties()
                    {
                        Name = $"norridor_c3d_{norridor}_mincover",
                        ValueDouble = pipe.MinimumCover
                    });
                }
                catch { }

            }


        }
        /// <summary>
        /// The outer try covers reading PartData and its property id list. If either throws, the
        /// part gets no catalogue keys, but its fixed properties are already in place.
        /// </summary>
        public static void SetPressurePartProperties(CpiObject cpiobject, CpiObjectType type, PressurePart part)
        {
            // Each catalogue property has its own try, so one that throws when read is left out
            // and the part's later properties are still added.
            try
            {
                string norridor = type.ToString();
                PressureNetworkPartData partData = part.PartData;
                // Each stored key is "norridor_c3d_" + type + "_" + prop.Name. For a PressurePipe
                // and a catalogue property named X, the key is "norridor_c3d_PressurePipe_X".
                foreach (uint item in partData.GetAllPropertyIds())
                {
                    try
                    {
                        PressurePartProperty prop = partData.GetProperty(item);
                        // Properties without a value are skipped, so their key is absent rather
                        // than empty.
                        if (prop.HasValue)
                        {
                            // The check is an exact type match, so only a boxed double goes to
                            // ValueDouble. A boxed int 5 fails both checks and is stored as the
                            // text "5", and a bool true as "True".
                            if (prop.Value.GetType() == typeof(double))
                            {
                                cpiobject.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_" + norridor + "_" + prop.Name,
                                    ValueDouble = (double)prop.Value
                                });
                            }
                            else if (prop.Value.GetType() == typeof(string))
                            {
                                cpiobject.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_" + norridor + "_" + prop.Name,
                                    Value = (string)prop.Value
                                });
                            }
                            else
                            {
                                // ToString uses the current culture, so a non-double number such
                                // as a float 1.5 may be written with a comma as the decimal
                                // separator, depending on the machine's settings.
                                cpiobject.Properties.Add(new C3DSolidProperties()
                                {
                                    Name = "norridor_c3d_" + norridor + "_" + prop.Name,
                                    Value = prop.Value.ToString()
                                });
                            }
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }



    }



}
