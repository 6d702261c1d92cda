/*
 * Exports the drawing's Civil 3D pipe networks into a nested CPI container tree and also writes
 * each pipe's and structure's solid into model space with a filled AEC property set. ExportPipe
 * opens one transaction, makes sure the pipe and structure property set definitions exist, then
 * walks every network and hands each part to ExportPart. ExportPart appends the part's solid,
 * builds its export object, attaches and fills the matching property set, and adds the export
 * properties. The property set definitions must exist before ApplyPropertySetDefination runs,
 * because it finds them by name. All drawing changes stay in that single transaction, which is
 * committed only once every network has been handled.
 */
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using ol = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using acadLib = Autodesk.AutoCAD.Runtime;


namespace NORRIDOR.Model
{

    /// <summary>
    /// Static entry point and per-part helpers that turn pipe network parts into export objects and
    /// carry their Civil 3D data over as named properties.
    /// </summary>
    public class NetworksHandling
    {
        /// <summary>
        /// Exports every pipe network of the drawing: a PipeNetworks container with one subcontainer
        /// per network, holding one object per pipe and structure made of its solid's triangles. Each
        /// part's solid is added to the drawing on the part's layer, carrying its filled property set.
        /// </summary>
        public static void ExportPipe(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            // If an exception escapes before Commit, disposing the transaction aborts it, so no
            // solids or definitions are left in the drawing; failures inside ExportPart are caught
            // and do not reach this level.
            using (Autodesk.AutoCAD.DatabaseServices.Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                // Both definitions are created before any part is visited, so
                // ApplyPropertySetDefination can find them; each returns early when its record
                // already exists, so repeated exports add no duplicates.
                NetworkSolids.AddingPropertysetDefinationPipe(ta);
                NetworkSolids.AddingPropertysetDefinationStructure(ta);
                BlockTable bt = (BlockTable)ta.GetObject(model.Database.BlockTableId, OpenMode.ForRead);
                // Model space is opened ForWrite because AddPartSolid appends every exported solid
                // to it.
                BlockTableRecord space = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // The container key is the drawing name joined to the enum name; for a drawing
                // named "Site" it is "Site::PipeNetworks".
                CpiContainer networksContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.PipeNetworks}");
                networksContainer.Name = CpiObjectType.PipeNetworks.ToString();
                foreach (ObjectId networkId in model.CivilDocument.GetPipeNetworkIds())
                {
                    Network network = (Network)ta.GetObject(networkId, OpenMode.ForRead);
                    // Network ids extend the parent container's CivilId with the network name, and
                    // part ids at ExportPart extend this again, so every id carries the path down
                    // from the drawing.
                    CpiContainer networkContainer = new CpiContainer(CpiId.GetId(), $"{networksContainer.CivilId}_{network.Name}");
                    networkContainer.Name = network.Name;
                    // The network container is added before its parts are exported, so a network
                    // with no exportable parts still shows up as an empty subcontainer.
                    networksContainer.SubContainers.Add(networkContainer);

                    foreach (ObjectId id in network.GetPipeIds())
                        ExportPart(id, CpiObjectType.Pipes, network, networkContainer, space, model, ta);
                    foreach (ObjectId id in network.GetStructureIds())
                        ExportPart(id, CpiObjectType.Structures, network, networkContainer, space, model, ta);
                }
                // The top container is added only when the drawing has at least one network; an
                // empty network still counts toward that check.
                if (networksContainer.SubContainers.Count > 0) cpicontainerfile.Add(networksContainer);
                ta.Commit();
            }
        }

        /// <summary>
        /// Appends a part's solid to the space on the part's layer, so that a property set can be
        /// attached to it.
        /// </summary>
        internal static Solid3d AddPartSolid(Autodesk.AutoCAD.DatabaseServices.Entity part, Solid3d solid, BlockTableRecord space, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            // The solid takes the part's layer, so it appears on the same layer as the part it
            // came from.
            solid.Layer = part.Layer;
            space.AppendEntity(solid);
            // The new entity must be registered with the transaction after AppendEntity, or it is
            // not committed with the rest of the export.
            ta.AddNewlyCreatedDBObject(solid, true);
            return solid;
        }

        /// <summary>
        /// Adds one part's object, of its solid's triangles with its layer colour and properties, to
        /// the network's container; a part that fails is left out.
        /// </summary>
        private static void ExportPart(ObjectId partId, CpiObjectType type, Network network, CpiContainer networkContainer, BlockTableRecord space, ExportModel model, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            // The empty catch drops only the failing part and lets the loop go on. The solid is
            // appended before anything else that can throw, so a solid added before a failure
            // stays in the drawing when the transaction commits, while its object is left out of
            // the container.
            try
            {
                Part part = (Part)ta.GetObject(partId, OpenMode.ForRead);
                // The solid is added to the drawing before GetCpiObject and the property set
                // calls, because a property set can only be attached to an entity that is in the
                // database.
                Solid3d solid = AddPartSolid(part, part.Solid3dBody, space, ta);
                // The object id is the network container id, the part name and the decimal handle
                // value joined by underscores, for example "<network id>_Pipe - (1)_12345"; the
                // handle keeps two parts with the same name apart.
                CpiObject cpiobject = PressureNetworkHandling.GetCpiObject($"{networkContainer.CivilId}_{part.Name}_{part.ObjectId.Handle.Value}", type, solid, model, part.Name);
                cpiobject.SetLayerInfo(part.LayerId, part.BlockId, ta, part.Color);
                // Pipe ids from GetPipeIds match here; structure ids fall to the else branch,
                // which casts directly, so any other part type would throw and be dropped by the
                // catch.
                if (part is Pipe pipe)
                {
                    // The property set is attached first, because AddPropertiesToPipesolid only
                    // fills sets that are already on the solid.
                    NetworkSolids.ApplyPropertySetDefination(solid, NetworkSolids.PipePropertyName, ta);
                    NetworkSolids.AddPropertiesToPipesolid(pipe, network, solid, ta);
                    SetPropertiespipe(cpiobject, network, pipe);
                }
                else
                {
                    Structure structure = (Structure)part;
                    NetworkSolids.ApplyPropertySetDefination(solid, NetworkSolids.StructurePropertyName, ta);
                    NetworkSolids.AddPropertiesToStructuresolid(structure, network, solid, ta);
                    SetPropertiesStructure(cpiobject, network, structure);
                }
                // Extended data properties are added after the type-specific ones, so they follow
                // them in the object's property list.
                CivilHelper.SetExtendedDataProperties(part, cpiobject.Properties, ta);
                cpiobject.SetDBDBIMKeyProperty(part.ObjectId, cpiobject);
                networkContainer.Objects.Add(cpiobject);
            }
            catch { }
        }

        /// <summary>
        /// Adds a structure's Civil 3D data to the export object under fixed property names, with
        /// lengths labelled "m". Optional or shape-dependent values are added only when present or
        /// readable.
        /// </summary>
        public static void  SetPropertiesStructure(CpiObject cpiobject, Network network, Structure structure)
        {
           
                // The generic component type stays "default"; the structure kind is carried by the
                // separate norridor_c3d_ComponentType entry below.
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });

                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "structure" });
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_name", Value = structure.Name});
            // A null description is left out rather than exported as an empty value.
            if (structure.Description != null)
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_description", Value = structure.Description });

            }

                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_stylename", Value =  structure.StyleName});
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_networkname", Value = network.Name });
                // The height is passed as read from the structure; the "m" unit is a fixed label
                // and is not derived from drawing settings.
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_height", ValueDouble = structure.Height, Unit = "m" });

                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_boundingshape", Value = structure.BoundingShape.ToString() });
                // The same DiameterOrWidth value is exported under a different name depending on
                // the shape: a cylinder exports innerdiameter, and every other bounding shape
                // exports innerwidth.
                if (structure.BoundingShape == BoundingShapeType.Cylinder)
                {
                    cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_innerdiameter", ValueDouble = structure.DiameterOrWidth  , Unit = "m" });
                }
                else
                {
                    cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_innerwidth", ValueDouble = structure.DiameterOrWidth, Unit = "m" });
                }
            // If reading InnerLength or adding it throws, the entry is skipped and the remaining
            // properties are still added.
            try
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_innerlength", ValueDouble = structure.InnerLength, Unit = "m" });
            }
            catch
            {
               
            }
            // Wall thickness is guarded the same way, so a structure whose wall thickness cannot
            // be read still exports its material.
            try
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_wallthickness", ValueDouble = structure.WallThickness, Unit = "m" });
            }
            catch
            {
               
            }
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_structure_material", Value = structure.Material });


            }



        /// <summary>
        /// Adds a pipe's Civil 3D data to the export object, following the same naming pattern as
        /// SetPropertiesStructure. The export names differ from the property set names written by
        /// AddPropertiesToPipesolid.
        /// </summary>
        public static void SetPropertiespipe(CpiObject cpiobject, Network network, Pipe pipe)
        {
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "cpiComponentType", Value = "default" });

            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_ComponentType", Value = "pipe" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_name", Value = pipe.Name });
            // A null description is left out rather than exported as an empty value.
            if(pipe.Description != null)
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_description", Value =  pipe.Description});

            }
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_stylename", Value = pipe.StyleName });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_networkname", Value = network.Name });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_material", Value = pipe.Material });
            // The center-to-center 3D length is exported as length_middle_middle, and the length
            // to the inside edges as length_structure_structure.
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_length_middle_middle", ValueDouble = pipe.Length3DCenterToCenter, Unit = "m" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_length_structure_structure", ValueDouble = pipe.Length3DToInsideEdge, Unit = "m" });
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_crosssectionalshape", Value =  pipe.CrossSectionalShape.ToString() });
            // A circular section exports inner and outer diameter; any other section exports its
            // inner width and inner height.
            if (pipe.CrossSectionalShape == SweptShapeType.Circular)
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_innerdiameter", ValueDouble = pipe.InnerDiameterOrWidth, Unit = "m" });
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_outerdiameter", ValueDouble = pipe.OuterDiameterOrWidth, Unit = "m" });
            }
            else
            {
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_innerwidth", ValueDouble = pipe.InnerDiameterOrWidth, Unit = "m" });
                // The inner height is exported only for non-circular sections; the pipe property
                // set has no matching field.
                cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_innerheight", ValueDouble = pipe.InnerHeight, Unit = "m" });
            }
            // Wall thickness is exported for every cross-section shape.
            cpiobject.Properties.Add(new C3DSolidProperties() { Name = "norridor_c3d_pipe_wallthickness", ValueDouble = pipe.WallThickness, Unit = "m" });

        }
    }

    /// <summary>
    /// Creates the two AEC property set definitions in the drawing, attaches them to part solids
    /// and fills them from pipe and structure data.
    /// </summary>
    public class NetworkSolids
    {
        /// <summary>
        /// These names are the dictionary record keys and also the filter that
        /// AddPropertiesToPipesolid and AddPropertiesToStructuresolid use to pick their set from
        /// those on a solid.
        /// </summary>
        internal const string PipePropertyName = "PipeProperties";
        internal const string StructurePropertyName = "StructureProperties";
        /// <summary>
        /// Name and type pairs for the pipe definition; Addproperty turns "Real" into a real field
        /// and any other type into text, and the array order is the order the fields are added.
        /// </summary>
        private static Tuple<string, string>[] PipeProperties()
        {
            return new Tuple<string, string>[]
            {
                new Tuple<string, string>("Name", "Text"),
                new Tuple<string, string>("Description", "Text"),
                new Tuple<string, string>("StyleName", "Text"),
                new Tuple<string, string>("NetworkName", "Text"),
                new Tuple<string, string>("Material", "Text"),
                new Tuple<string, string>("Length3DCenterToCenter", "Real"),
                new Tuple<string, string>("Length3DToInsideEdge", "Real"),
                new Tuple<string, string>("CrossSectionalShape", "Text"),
                new Tuple<string, string>("InnerDiameterOrWidth", "Real"),
                new Tuple<string, string>("OuterDiameterOrWidth", "Real"),
                new Tuple<string, string>("WallThickness", "Real")
            };
        }
        /// <summary>
        /// Fills only a property set whose definition is named PipePropertyName; any other set on
        /// the solid is skipped. Each field is matched by its definition name in the switch, and a
        /// name not listed there keeps its default value.
        /// </summary>
        public static void AddPropertiesToPipesolid(Pipe pipe, Network network,Solid3d PipeSolidBody, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
           
            foreach (ObjectId propobjids in PropertyDataServices.GetPropertySets(PipeSolidBody))
            {
                // The set is opened ForWrite, as SetAt needs.
                PropertySet propertyset = ta.GetObject(propobjids, OpenMode.ForWrite,false,false) as PropertySet;
                PropertySetDefinition propertysetdefi = ta.GetObject(propertyset.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;
                // Skipping other definitions keeps sets that were attached by something else
                // untouched.
                if(propertysetdefi.Name != PipePropertyName) { continue; }

                foreach (PropertyDefinition pd in propertysetdefi.Definitions)
                {
                    int id = propertyset.PropertyNameToId(pd.Name);
                    var value = propertyset.GetAt(id);

                    switch (pd.Name)
                    {
                        case "Name":
                            propertyset.SetAt(id, pipe.Name);
                            break;
                        case "Description":
                            propertyset.SetAt(id, pipe.Description);
                            break;
                        case "StyleName":
                            propertyset.SetAt(id, pipe.StyleName);
                            break;
                        case "NetworkName":
                            propertyset.SetAt(id, network.Name);
                            break;
                        case "Material":
                            propertyset.SetAt(id, pipe.Material);
                            break;
                        case "Length3DCenterToCenter":
                            propertyset.SetAt(id, pipe.Length3DCenterToCenter);
                            break;
                        case "Length3DToInsideEdge":
                            propertyset.SetAt(id, pipe.Length3DToInsideEdge);
                            break;
                        case "CrossSectionalShape":
                            // The enum is stored as its name, which matches the Text type given to
                            // this field.
                            propertyset.SetAt(id, pipe.CrossSectionalShape.ToString());
                            break;
                        case "InnerDiameterOrWidth":
                            propertyset.SetAt(id, pipe.InnerDiameterOrWidth);
                            break;
                        case "OuterDiameterOrWidth":
                            propertyset.SetAt(id, pipe.OuterDiameterOrWidth);
                            break;
                        case "WallThickness":
                            propertyset.SetAt(id, pipe.WallThickness);
                            break;
                      
                    }
                    
                   
                   
                }
               
            }
        }
        /// <summary>
        /// Adds the pipe property set definition to the active document's dictionary once; when a
        /// record with that name already exists it returns without changing it.
        /// </summary>
        public static void AddingPropertysetDefinationPipe(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            var activehdoc = Acap.DocumentManager.MdiActiveDocument;
            var db = activehdoc.Database;
            var edt = activehdoc.Editor;
            //create new PropertySetDefinition object
            var pDictionary = new DictionaryPropertySetDefinitions(db);
            if (pDictionary.Has(PipePropertyName, ta)) return;
            PropertySetDefinition AttributesDefination = new PropertySetDefinition();
            // Standard settings and database defaults are applied before any fields are added, so
            // the definition is set up against this database.
            AttributesDefination.SetToStandard(db);
            AttributesDefination.SubSetDatabaseDefaults(db);
            AttributesDefination.Description = "Property Set For Pipe Solids";
            foreach (var property in PipeProperties())
            {
                Addproperty(AttributesDefination, property.Item1, db, property.Item2);
            }
            // The record is added to the dictionary first and then registered with the
            // transaction, so it is committed or aborted together with the export.
            pDictionary.AddNewRecord(PipePropertyName, AttributesDefination);
            ta.AddNewlyCreatedDBObject(AttributesDefination, true);



        }

        /// <summary>
        /// Name and type pairs for the structure definition; a single DiameterOrWidth field stands
        /// for both the cylinder and the non-cylinder shapes.
        /// </summary>
        private static Tuple<string, string>[] StructureProperties()
        {
            return new Tuple<string, string>[]
            {
                new Tuple<string, string>("Name", "Text"),
                new Tuple<string, string>("Description", "Text"),
                new Tuple<string, string>("StyleName", "Text"),
                new Tuple<string, string>("NetworkName", "Text"),
                new Tuple<string, string>("Material", "Text"),
                new Tuple<string, string>("Height", "Real"),
                new Tuple<string, string>("BoundingShape", "Text"),
                new Tuple<string, string>("DiameterOrWidth", "Real"),
                new Tuple<string, string>("InnerLength", "Real"),

                new Tuple<string, string>("WallThickness", "Real")
            };
        }

        /// <summary>
        /// Fills the StructureProperties set on a structure solid in the same way as the pipe
        /// version. Description, DiameterOrWidth and InnerLength are wrapped in try, so a value
        /// that cannot be read or set keeps its default and the other fields are still written.
        /// </summary>
        public static void AddPropertiesToStructuresolid(Structure strucuture, Network network, Solid3d StructureSolidBody, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            
            foreach (ObjectId propobjids in PropertyDataServices.GetPropertySets(StructureSolidBody))
            {
                PropertySet propertyset = ta.GetObject(propobjids, OpenMode.ForWrite, false, false) as PropertySet;
                PropertySetDefinition propertysetdefi = ta.GetObject(propertyset.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;
                if (propertysetdefi.Name != StructurePropertyName) { continue; }

                foreach (PropertyDefinition pd in propertysetdefi.Definitions)
                {
                    int id = propertyset.PropertyNameToId(pd.Name);
                    var value = propertyset.GetAt(id);

                    switch (pd.Name)
                    {
                        case "Name":
                            propertyset.SetAt(id, strucuture.Name);
                            break;
                        case "Description":
                            try
                            {
                               propertyset.SetAt(id, strucuture.Description);
                            }
                            catch
                            {
                                
                            }
                            break;
                        case "StyleName":
                            propertyset.SetAt(id, strucuture.StyleName);
                            break;
                        case "NetworkName":
                            propertyset.SetAt(id, network.Name);
                            break;
                        case "Material":
                            propertyset.SetAt(id, strucuture.Material);
                            break;
                        case "Height":
                            propertyset.SetAt(id, strucuture.Height);
                            break;
                        case "BoundingShape":
                            // The bounding shape is stored as its enum name.
                            propertyset.SetAt(id, strucuture.BoundingShape.ToString());
                            break;
                        case "DiameterOrWidth":
                            try { propertyset.SetAt(id, strucuture.DiameterOrWidth); } catch { }
                            break;
                        case "InnerLength":
                            try { propertyset.SetAt(id, strucuture.InnerLength); } catch { }
                            break;
                        case "WallThickness":
                            propertyset.SetAt(id, strucuture.WallThickness);
                            break;

                    }

                }

            }
        }
        /// <summary>
        /// Adds the structure property set definition once, following the same steps as
        /// AddingPropertysetDefinationPipe with the structure field list.
        /// </summary>
        public static void AddingPropertysetDefinationStructure(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            var activehdoc = Acap.DocumentManager.MdiActiveDocument;
            var db = activehdoc.Database;
            var edt = activehdoc.Editor;
            //create new PropertySetDefinition object
            var pDictionary = new DictionaryPropertySetDefinitions(db);
            if (pDictionary.Has(StructurePropertyName, ta)) return;
            PropertySetDefinition AttributesDefination = new PropertySetDefinition();
            AttributesDefination.SetToStandard(db);
            AttributesDefination.SubSetDatabaseDefaults(db);
            AttributesDefination.Description = "Property Set For Structure Solids";
            foreach (var property in StructureProperties())
            {
                Addproperty(AttributesDefination, property.Item1, db, property.Item2);
            }
            // The record is added to the dictionary and registered with the transaction in the
            // same order as for pipes.
            pDictionary.AddNewRecord(StructurePropertyName, AttributesDefination);
            ta.AddNewlyCreatedDBObject(AttributesDefination, true);


        }
        /// <summary>
        /// Attaches the named definition to the solid. The definition must already be in the
        /// dictionary, which ExportPipe ensures by creating both definitions before any part is
        /// exported.
        /// </summary>
        public static void ApplyPropertySetDefination(Solid3d PipeSolidBody, string PropertyName, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            var PropertysetdefinationId = GetPropertySetDefinationID(PropertyName, ta);

            PropertyDataServices.AddPropertySet(PipeSolidBody, PropertysetdefinationId);
        }


        /// <summary>
        /// Scans every dictionary record in order and returns the id of the first definition with a
        /// matching name. Records that cannot be opened or are not definitions are skipped by the
        /// catch, and when nothing matches the default, null ObjectId is returned.
        /// </summary>
        public static ObjectId GetPropertySetDefinationID(string name, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            DictionaryPropertySetDefinitions pDicDefinitions = new DictionaryPropertySetDefinitions(Acap.DocumentManager.MdiActiveDocument.Database);
           
            ObjectId propertysetids = new ObjectId();
            foreach (ObjectId objid in pDicDefinitions.Records)
            {
                try
                {
                    PropertySetDefinition psDef = ta.GetObject(objid, OpenMode.ForRead) as PropertySetDefinition;
                    if (psDef.Name == name)
                    {
                        propertysetids = objid;
                        return propertysetids;
                    }
                }
                catch
                {
                }
            }

            return propertysetids;
        }

        

        /// <summary>
        /// Builds one field and adds it to the definition. Only the exact string "Real" gives a
        /// real type, so "real" or "Double" would become Text.
        /// </summary>
        private static void Addproperty(PropertySetDefinition propertyset, string Name, Database db,string datatype)
        {

            var definition = new PropertyDefinition();
            definition.SetToStandard(db);
            definition.SubSetDatabaseDefaults(db);
            definition.Name = Name;

            if(datatype=="Real")
            {
                definition.DataType = Autodesk.Aec.PropertyData.DataType.Real;
            }
            else
            {
                definition.DataType = Autodesk.Aec.PropertyData.DataType.Text;
            }
            // Every field starts with an empty default, which stays in place for any field the
            // fill methods leave unwritten.
            definition.DefaultData = "";
            propertyset.Definitions.Add(definition);


        }



    }
}
