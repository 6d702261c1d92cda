/*
 * Builds property set definitions for three kinds of pressure network parts (pipes, fittings and
 * appurtenances) and fills property sets on 3D solids with values read from those parts. Each kind
 * has a table of property names and types, a method that creates its definition in the active
 * drawing if it is not already there, and a method that writes the part's values into the matching
 * set on a solid. ApplyPropertySetDefination connects the two by finding a definition's ObjectId
 * by name and attaching it to an object. The intended order is create definition, attach it to the
 * solid, then fill; if a step is skipped, the fill finds no set with the expected name and writes
 * nothing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System;
using Autodesk.AutoCAD.Geometry;
using System.Linq;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using NORRIDOR.Model;
using Autodesk.Aec.Land.DatabaseServices;


namespace NORRIDOR.Model
{
    /// <summary>
    /// Stateless helper class; every member is static, and the three name constants are the only
    /// data shared between the definition builders and the fill methods.
    /// </summary>
    public class PressureNetworkSolids
    {

        /// <summary>
        /// The definition names serve both as dictionary keys when a definition is created and as
        /// the test in each fill method. Renaming one means solids in drawings made with the old
        /// name no longer match, and their sets are skipped.
        /// </summary>
        internal const string PressurePipePropertyName = "PressurePipeProperties";
        internal const string FittingPropertyName = "PressureFittingProperties";
        internal const string AppurtenancePropertyName = "PressureAppurtenanceProperties";

        #region PressurePipeSolid Section
        /// <summary>
        /// Pipe property table. Item1 is the property name and Item2 is the type: "Real" becomes a
        /// Real property and any other string becomes Text in Addproperty. Each name must equal a
        /// case label in AddPropertiesToPipesolid, otherwise that property is created but never
        /// filled and keeps its empty default.
        /// </summary>
        static Tuple<string, string>[] PressurePipProperties()
        {
            Tuple<string, string>[] result =
            {
                new Tuple<string,string>("Name","Text"),
                new Tuple<string,string>("Description","Text"),
                new Tuple<string,string>("StyleName","Text"),
                new Tuple<string,string>("NetworkName","Text"),
                new Tuple<string,string>("Material","Text"),
                new Tuple<string,string>("ReferenceAlignmentName","Text"),
                new Tuple<string,string>("ReferenceSurfaceName","Text"),
                new Tuple<string,string>("StartEasting","Real"),
                new Tuple<string,string>("StartNorthing","Real"),
                new Tuple<string,string>("StartElevation","Real"),
                new Tuple<string,string>("EndEasting","Real"),
                new Tuple<string,string>("EndNorthing","Real"),
                new Tuple<string,string>("EndElevation","Real"),
                new Tuple<string,string>("WallThickness","Real"),
                new Tuple<string,string>("Slope","Real"),
                new Tuple<string,string>("NominalDiameter","Real"),
                new Tuple<string,string>("OuterDiameter","Real"),
                new Tuple<string,string>("InnerDiameter","Real"),
                new Tuple<string,string>("Length3DCenterToCenter","Real"),
                new Tuple<string,string>("Length2DCenterToCenter","Real"),
                new Tuple<string,string>("StartStation","Real"),
                new Tuple<string,string>("EndStation","Real"),
                new Tuple<string,string>("PartFamilyName","Text"),
                new Tuple<string,string>("DiameterNominal","Text"),
                new Tuple<string,string>("ConnectionPointCount","Real"),
                new Tuple<string,string>("MaxCover","Real"),
                new Tuple<string,string>("MinCover","Real"),
                new Tuple<string,string>("ModelName","Text"),
            };
            return result;
        }

        /// <summary>
        /// Creates the pipe property set definition in the active document's database. The passed
        /// transaction is used only to check for an existing definition and to register the new
        /// object, so it should belong to that same database.
        /// </summary>
        public static void AddingPropertysetDefinationPipe(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            DictionaryPropertySetDefinitions definitions = new DictionaryPropertySetDefinitions(db);

            #region PressurePipes


            // Returns early if a definition with this name already exists. The existing definition
            // is left as it is, so names added to the table later never reach drawings that
            // already contain it.
            if (definitions.Has(PressurePipePropertyName, ta)) return;



            PropertySetDefinition setDef = new PropertySetDefinition();
            // Initialises the new definition with the database's standard settings before its
            // description and properties are set.
            setDef.SetToStandard(db);
            setDef.SubSetDatabaseDefaults(db);
            setDef.Description = "Property Set For Pressure Pipe Solids";
            // Adds one PropertyDefinition per table entry, in table order.
            foreach(Tuple<string,string> property in PressurePipProperties())
            {
                Addproperty(setDef, property.Item1, db, property.Item2);
            }

            // The definition is stored in the named dictionary first and then registered with the
            // transaction, so it becomes permanent only when the caller commits.
            definitions.AddNewRecord(PressurePipePropertyName,setDef);
            ta.AddNewlyCreatedDBObject(setDef, true);
            #endregion


        }




        /// <summary>
        /// Writes a pipe's current values into the pipe property set on the given solid. The set
        /// must already be attached through ApplyPropertySetDefination. Other property sets on the
        /// solid are ignored.
        /// </summary>
        public static void AddPropertiesToPipesolid(PressurePipe pipe, PressurePipeNetwork network, Solid3d PipeSolidBody, Transaction ta)
        {
      
            // Collects the IDs of every property set attached to the solid. If none is attached,
            // the loop below does nothing.
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idcol = PropertyDataServices.GetPropertySets(PipeSolidBody);

            // Start and end points are read once, outside the loops, and supply the easting and
            // northing values (X and Y).
            var pipeStartpoint = pipe.StartPoint;
            var pipeEndpoint = pipe.EndPoint;

            foreach (ObjectId item in idcol)
            {
                // Each set is opened for write even though most are skipped by the name test. The
                // definition is opened only to read its name and property list.
                PropertySet pSet = ta.GetObject(item, OpenMode.ForWrite) as PropertySet;
                PropertySetDefinition pSetDef =
                  ta.GetObject(pSet.PropertySetDefinition,
                               OpenMode.ForRead)
                  as PropertySetDefinition;


                // Only the set whose definition carries the pipe name is filled. This lets a solid
                // hold other sets without them being overwritten.
                if (pSetDef.Name != PressurePipePropertyName)
                {
                    continue;
                }

                // Iterates the definition's properties rather than the table, so properties in an
                // older definition in the drawing are filled as long as their names match a case.
                foreach (PropertyDefinition filter in pSetDef.Definitions)
                {

                    // Turns the property name into the integer ID that SetAt needs.
                    var PropertyID = pSet.PropertyNameToId(filter.Name);
                    // A property whose name has no case is left untouched. Every write sits in its
                    // own empty try/catch, so a failing value, such as a part-data field that is
                    // missing, skips only that property and the rest are still written.
                    switch (filter.Name)
                    {
                        case "Name":
                            try { pSet.SetAt(PropertyID, pipe.Name); } catch { }
                            break;
                        case "Description":
                            try { pSet.SetAt(PropertyID, pipe.Description); } catch { }
                            break;
                        case "StyleName":
                            try { pSet.SetAt(PropertyID, pipe.StyleName); } catch { }
                            break;
                        case "NetworkName":
                            try { pSet.SetAt(PropertyID, pipe.NetworkName); } catch { }
                            break;
                        case "Material":
                            // Material, family, nominal diameter, connection count and model name
                            // come from the part's catalogue data through SetPartProperties, not
                            // from typed members.
                            try { SetPartProperties("Material", pipe, pSet, PropertyID); } catch { }
                            break;
                        case "ReferenceAlignmentName":
                            try { pSet.SetAt(PropertyID, pipe.ReferenceAlignmentName); } catch { }
                            break;
                        case "ReferenceSurfaceName":
                            try { pSet.SetAt(PropertyID, pipe.ReferenceSurfaceName); } catch { }
                            break;
                        case "StartEasting":
                            // Easting and northing come from the start point's X and Y, while
                            // elevation uses the StartElevation member rather than the point's Z.
                            try { pSet.SetAt(PropertyID, pipeStartpoint.X); } catch { }
                            break;
                        case "StartNorthing":
                            try { pSet.SetAt(PropertyID, pipeStartpoint.Y); } catch { }
                            break;
                        case "StartElevation":
                            try { pSet.SetAt(PropertyID, pipe.StartElevation); } catch { }
                            break;
                        case "EndEasting":
                            try { pSet.SetAt(PropertyID, pipeEndpoint.X); } catch { }
                            break;
                        case "EndNorthing":
                            try { pSet.SetAt(PropertyID, pipeEndpoint.Y); } catch { }
                            break;
                        case "EndElevation":
                            try { pSet.SetAt(PropertyID, pipe.EndElevation); } catch { }
                            break;
                        case "WallThickness":
                            try { pSet.SetAt(PropertyID, pipe.WallThickness); } catch { }
                            break;
                        case "Slope":
                            try { pSet.SetAt(PropertyID, pipe.Slope); } catch { }
                            break;
                        case "NominalDiameter":
                            try { pSet.SetAt(PropertyID, pipe.NominalDiameter); } catch { }
                            break;
                        case "OuterDiameter":
                            try { pSet.SetAt(PropertyID, pipe.OuterDiameter); } catch { }
                            break;
                        case "InnerDiameter":
                            try { pSet.SetAt(PropertyID, pipe.InnerDiameter); } catch { }
                            break;
                        case "Length3DCenterToCenter":
                            try { pSet.SetAt(PropertyID, pipe.Length3DCenterToCenter); } catch { }
                            break;
                        case "Length2DCenterToCenter":
                            try { pSet.SetAt(PropertyID, pipe.Length2DCenterToCenter); } catch { }
                            break;
                        case "StartStation":
                            try { pSet.SetAt(PropertyID, pipe.StartStation); } catch { }
                            break;
                        case "EndStation":
                            try { pSet.SetAt(PropertyID, pipe.EndStation); } catch { }
                            break;
                        case "PartFamilyName":
                            try { SetPartProperties("PartFamilyName", pipe, pSet, PropertyID); } catch { }
                            break;
                        case "DiameterNominal":
                            try { SetPartProperties("DiameterNominal", pipe, pSet, PropertyID); } catch { }
                            break;
                        case "ConnectionPointCount":
                            try { SetPartProperties("ConnectionPointCount", pipe, pSet, PropertyID); } catch { }
                            break;
                        case "MaxCover":
                            try { pSet.SetAt(PropertyID, pipe.MaximumCover); } catch { }
                            break;
                        case "MinCover":
                            try { pSet.SetAt(PropertyID, pipe.MinimumCover); } catch { }
                            break;
                        case "ModelName":
                            try { SetPartProperties("ModelName", pipe, pSet, PropertyID); } catch { }
                            break;

                    }
                }
            }

        }
        #endregion

        #region PressureFittingSolid Section
        /// <summary>
        /// Fitting property table. It replaces the pipe's start/end geometry with insertion-point
        /// values and adds Angle. Names must match the case labels in AddPropertiesTofittingsolid.
        /// </summary>
        static Tuple<string, string>[] PressureFittingProperties()
        {
            Tuple<string, string>[] result =
            {
                new Tuple<string,string>("Name","Text"),
                new Tuple<string,string>("Description","Text"),
                new Tuple<string,string>("StyleName","Text"),
                new Tuple<string,string>("NetworkName","Text"),
                new Tuple<string,string>("Material","Text"),
                new Tuple<string,string>("ReferenceAlignmentName","Text"),
                new Tuple<string,string>("ReferenceSurfaceName","Text"),
                new Tuple<string,string>("InsertionEasting","Real"),
                new Tuple<string,string>("InsertionNorthing","Real"),
                new Tuple<string,string>("InsertionElevation","Real"),
                new Tuple<string,string>("InsertionPointStation","Real"),
                new Tuple<string,string>("InsertionPointOffset","Real"),
                new Tuple<string,string>("PartFamilyName","Text"),
                new Tuple<string,string>("DiameterNominal","Text"),
                new Tuple<string,string>("ConnectionPointCount","Real"),
                new Tuple<string,string>("Angle","Real"),
                new Tuple<string,string>("ModelName","Text"),

            };
            return result;
        }

        /// <summary>
        /// Same steps as the pipe version, for the fitting definition name. It returns without
        /// changes if that name already exists in the drawing.
        /// </summary>
        public static void AddingPropertysetDefinationFitting(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            DictionaryPropertySetDefinitions definitions = new DictionaryPropertySetDefinitions(db);

            #region PressurePipes


            if (definitions.Has(FittingPropertyName, ta)) return;

            PropertySetDefinition setDef = new PropertySetDefinition();
            setDef.SetToStandard(db);
            setDef.SubSetDatabaseDefaults(db);
            setDef.Description = "Property Set For Pressure Pipe Fittings";
            foreach (Tuple<string, string> property in PressureFittingProperties())
            {
                Addproperty(setDef, property.Item1, db, property.Item2);
            }
            
            definitions.AddNewRecord(FittingPropertyName, setDef);
            ta.AddNewlyCreatedDBObject(setDef, true);
            #endregion

      

        }




        /// <summary>
        /// Writes a fitting's values into the fitting property set on the given solid. Sets with
        /// any other definition name are skipped, and each property write ignores its own failure.
        /// </summary>
        public static void AddPropertiesTofittingsolid(PressureFitting fitting, PressurePipeNetwork network, Solid3d PipeSolidBody, Transaction ta)
        {
            
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idcol = PropertyDataServices.GetPropertySets(PipeSolidBody);

            // The fitting's location supplies all three insertion coordinates. Elevation here is
            // the point's Z.
            var fittingLocation = fitting.Location;

            foreach (ObjectId item in idcol)
            {
                PropertySet pSet = ta.GetObject(item, OpenMode.ForWrite) as PropertySet;
                PropertySetDefinition pSetDef =
                  ta.GetObject(pSet.PropertySetDefinition,
                               OpenMode.ForRead)
                  as PropertySetDefinition;


                if (pSetDef.Name != FittingPropertyName)
                {
                    continue;
                }


                foreach (PropertyDefinition filter in pSetDef.Definitions)
                {

                    var PropertyID = pSet.PropertyNameToId(filter.Name);

                    switch (filter.Name)
                    {
                        case "Name":
                            try { pSet.SetAt(PropertyID, fitting.Name); } catch { }
                            break;
                        case "Description":
                            try { pSet.SetAt(PropertyID, fitting.Description); } catch { }
                            break;
                        case "StyleName":
                            try { pSet.SetAt(PropertyID, fitting.StyleName); } catch { }
                            break;
                        case "NetworkName":
                            try { pSet.SetAt(PropertyID, fitting.NetworkName); } catch { }
                            break;
                        case "Material":
                            try { SetPartProperties("Material", fitting, pSet, PropertyID); } catch { }
                            break;
                        case "ReferenceAlignmentName":
                            try { pSet.SetAt(PropertyID, fitting.ReferenceAlignmentName); } catch { }
                            break;
                        case "ReferenceSurfaceName":
                            try { pSet.SetAt(PropertyID, fitting.ReferenceSurfaceName); } catch { }
                            break;
                        case "InsertionEasting":
                            try { pSet.SetAt(PropertyID, fittingLocation.X); } catch { }
                            break;
                        case "InsertionNorthing":
                            try { pSet.SetAt(PropertyID, fittingLocation.Y); } catch { }
                            break;
                        case "InsertionElevation":
                            try { pSet.SetAt(PropertyID, fittingLocation.Z); } catch { }
                            break;
                        case "InsertionPointStation":
                            try { pSet.SetAt(PropertyID, fitting.InsertionPointStation); } catch { }
                            break;
                        case "InsertionPointOffset":
                            try { pSet.SetAt(PropertyID, fitting.InsertionPointOffset); } catch { }
                            break;
                        case "PartFamilyName":
                            try { SetPartProperties("PartFamilyName", fitting, pSet, PropertyID); } catch { }
                            break;
                        case "DiameterNominal":
                            try { SetPartProperties("DiameterNominal", fitting, pSet, PropertyID); } catch { }
                            break;
                        case "ConnectionPointCount":
                            try { SetPartProperties("ConnectionPointCount", fitting, pSet, PropertyID); } catch { }
                            break;
                        case "Angle":
                            // Angle exists only for fittings. It is read from the catalogue field
                            // and converted to a number by SetPartProperties.
                            try { SetPartProperties("Angle", fitting, pSet, PropertyID); } catch { }
                            break;
                        case "ModelName":
                            try { SetPartProperties("ModelName", fitting, pSet, PropertyID); } catch { }
                            break;


                    }
                }

            }

        }

        #endregion

        #region PressureAppurtenanceSolid Section
        /// <summary>
        /// Appurtenance property table. It matches the fitting table without Angle, and its names
        /// must match the case labels in AddPropertiesToAppurtenancesolid.
        /// </summary>
        static Tuple<string, string>[] PressureAppurtenanceProperties()
        {
            Tuple<string, string>[] result =
            {
                new Tuple<string,string>("Name","Text"),
                new Tuple<string,string>("Description","Text"),
                new Tuple<string,string>("StyleName","Text"),
                new Tuple<string,string>("NetworkName","Text"),
                new Tuple<string,string>("Material","Text"),
                new Tuple<string,string>("ReferenceAlignmentName","Text"),
                new Tuple<string,string>("ReferenceSurfaceName","Text"),
                new Tuple<string,string>("InsertionEasting","Real"),
                new Tuple<string,string>("InsertionNorthing","Real"),
                new Tuple<string,string>("InsertionElevation","Real"),
                new Tuple<string,string>("InsertionPointStation","Real"),
                new Tuple<string,string>("InsertionPointOffset","Real"),
                new Tuple<string,string>("PartFamilyName","Text"),
                new Tuple<string,string>("DiameterNominal","Text"),
                new Tuple<string,string>("ConnectionPointCount","Real"),
                new Tuple<string,string>("ModelName","Text"),
            };
            return result;
        }

        /// <summary>
        /// Same steps as the pipe version, for the appurtenance definition name. It returns without
        /// changes if that name already exists in the drawing.
        /// </summary>
        public static void AddingPropertysetDefinationAppurtenance(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            DictionaryPropertySetDefinitions definitions = new DictionaryPropertySetDefinitions(db);

            #region PressurePipes


            if (definitions.Has(AppurtenancePropertyName, ta)) return;

           
            PropertySetDefinition setDef = new PropertySetDefinition();
            setDef.SetToStandard(db);
            setDef.SubSetDatabaseDefaults(db);
            setDef.Description = "Property Set For Pressure Appurtenance";
            foreach (Tuple<string, string> property in PressureAppurtenanceProperties())
            {
                Addproperty(setDef, property.Item1, db, property.Item2);
            }
            definitions.AddNewRecord(AppurtenancePropertyName, setDef);
            ta.AddNewlyCreatedDBObject(setDef, true);
            #endregion



        }




        /// <summary>
        /// Writes an appurtenance's values into the appurtenance property set on the given solid.
        /// It follows the same name test and per-property failure handling as the pipe and fitting
        /// versions.
        /// </summary>
        public static void AddPropertiesToAppurtenancesolid(PressureAppurtenance Appurtenance, PressurePipeNetwork network, Solid3d PipeSolidBody, Transaction ta)
        {

            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection idcol = PropertyDataServices.GetPropertySets(PipeSolidBody);

            // The location is read once and supplies the easting, northing and elevation from X, Y
            // and Z.
            var appurtenanceLocation = Appurtenance.Location;

            foreach (ObjectId item in idcol)
            {
                PropertySet pSet = ta.GetObject(item, OpenMode.ForWrite) as PropertySet;
                PropertySetDefinition pSetDef =
                  ta.GetObject(pSet.PropertySetDefinition,
                               OpenMode.ForRead)
                  as PropertySetDefinition;

                if (pSetDef.Name != AppurtenancePropertyName)
                {
                    continue;
                }


                foreach (PropertyDefinition filter in pSetDef.Definitions)
                {

                    var PropertyID = pSet.PropertyNameToId(filter.Name);

                    switch (filter.Name)
                    {
                        case "Name":
                            try { pSet.SetAt(PropertyID, Appurtenance.Name); } catch { }
                            break;
                        case "Description":
                            try { pSet.SetAt(PropertyID, Appurtenance.Description); } catch { }
                            break;
                        case "StyleName":
                            try { pSet.SetAt(PropertyID, Appurtenance.StyleName); } catch { }
                            break;
                        case "NetworkName":
                            try { pSet.SetAt(PropertyID, Appurtenance.NetworkName); } catch { }
                            break;
                        case "Material":
                            try { SetPartProperties("Material", Appurtenance, pSet, PropertyID); } catch { }
                            break;
                        case "ReferenceAlignmentName":
                            try { pSet.SetAt(PropertyID, Appurtenance.ReferenceAlignmentName); } catch { }
                            break;
                        case "ReferenceSurfaceName":
                            try { pSet.SetAt(PropertyID, Appurtenance.ReferenceSurfaceName); } catch { }
                            break;
                        case "InsertionEasting":
                            try { pSet.SetAt(PropertyID, appurtenanceLocation.X); } catch { }
                            break;
                        case "InsertionNorthing":
                            try { pSet.SetAt(PropertyID, appurtenanceLocation.Y); } catch { }
                            break;
                        case "InsertionElevation":
                            try { pSet.SetAt(PropertyID, appurtenanceLocation.Z); } catch { }
                            break;
                        case "InsertionPointStation":
                            try { pSet.SetAt(PropertyID, Appurtenance.InsertionPointStation); } catch { }
                            break;
                        case "InsertionPointOffset":
                            try { pSet.SetAt(PropertyID, Appurtenance.InsertionPointOffset); } catch { }
                            break;
                        case "PartFamilyName":
                            try { SetPartProperties("PartFamilyName", Appurtenance, pSet, PropertyID); } catch { }
                            break;
                        case "DiameterNominal":
                            try { SetPartProperties("DiameterNominal", Appurtenance, pSet, PropertyID); } catch { }
                            break;
                        case "ConnectionPointCount":
                            try { SetPartProperties("ConnectionPointCount", Appurtenance, pSet, PropertyID); } catch { }
                            break;
                        case "ModelName":
                            try { SetPartProperties("ModelName", Appurtenance, pSet, PropertyID); } catch { }
                            break;


                    }
                }

            }

        }

        #endregion



        #region General Funcitons
        /// <summary>
        /// Attaches the named definition to an object. The definition must already be in the active
        /// drawing's dictionary, for example from the matching AddingPropertysetDefination method.
        /// Otherwise the lookup returns a default ObjectId and that is what gets passed on.
        /// </summary>
        public static void ApplyPropertySetDefination(DBObject obj, string PropertyName, Transaction ta)
        {
            ObjectId psDefId = GetPropertySetDefinationID(PropertyName, ta);

            PropertyDataServices.AddPropertySet(obj, psDefId);

        }

        /// <summary>
        /// Builds one property definition and appends it to the set. Only the exact string "Real"
        /// gives a Real type; "real" or any other value falls back to Text. Both types get an empty
        /// string as default data.
        /// </summary>
        static void Addproperty(PropertySetDefinition propertyset, string Name, Autodesk.AutoCAD.DatabaseServices.Database db, string datatype)
        {
            PropertyDefinition property = new PropertyDefinition();
            property.SetToStandard(db);
            property.SubSetDatabaseDefaults(db);
            property.Name = Name;
            if (datatype == "Real")
            {
                property.DataType = Autodesk.Aec.PropertyData.DataType.Real;
            }
            else
            {
                property.DataType = Autodesk.Aec.PropertyData.DataType.Text;
            }
            property.DefaultData = string.Empty;

            propertyset.Definitions.Add(property);
        }

        /// <summary>
        /// Finds a property set definition by exact, case-sensitive name in the active document's
        /// dictionary. It opens each record for read with the given transaction and returns the
        /// first match. If no record matches, the result is a default ObjectId whose IsNull is
        /// true.
        /// </summary>
        public static ObjectId GetPropertySetDefinationID(string name, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            var dbb = Autodesk.AutoCAD.ApplicationServices.Core.
                Application.DocumentManager.MdiActiveDocument.Database;
            var dc = new Autodesk.Aec.PropertyData.DatabaseServices.DictionaryPropertySetDefinitions(dbb);

            ObjectId Idfound = new ObjectId();

            // Records are checked in dictionary order and the loop stops at the first matching
            // name.
            foreach (ObjectId id in dc.Records)
            {
                // A record that is not a PropertySetDefinition becomes null through the cast, so
                // reading its Name throws. The empty catch then skips that record and the search
                // continues.
                try
                {
                    Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psDef = ta.GetObject(id, OpenMode.ForRead)
                        as Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition;

                    if (psDef.Name == name)
                    {
                        Idfound = id;
                        break;
                    }
                }
                catch
                {

                }
            }
            return Idfound;
        }

        /// <summary>
        /// Fills one property from the part's catalogue data by mapping the property name to a
        /// field key. For example, "Material" reads ID_MATERIAL and "ModelName" reads MODEL_NAME. A
        /// PropertyName not listed writes nothing.
        /// </summary>
        static void SetPartProperties(string PropertyName, Autodesk.Civil.DatabaseServices.PressurePart part, PropertySet pset, int propertyId)
        {
            if (PropertyName == "Material")
            {
                // Text fields are written with the field's Value as it is. If the part has no
                // field with that key, FirstOrDefault yields null and reading Value throws, and
                // the caller's empty catch leaves the property unchanged.
                pset.SetAt(propertyId, part.PartData.Where(p => p.Name == "ID_MATERIAL").FirstOrDefault().Value);
            }
            else if (PropertyName == "PartFamilyName")
            {
                pset.SetAt(propertyId, part.PartData.Where(p => p.Name == "PART_FAMILY_NAME").FirstOrDefault().Value);
            }
            else if (PropertyName == "DiameterNominal")
            {
                pset.SetAt(propertyId, part.PartData.Where(p => p.Name == "DIAMETER_NOMINAL").FirstOrDefault().Value);

            }
            else if (PropertyName == "ConnectionPointCount")
            {
                pset.SetAt(propertyId, Convert.ToDouble(part.PartData.Where(p => p.Name == "CONNECTION_POINT_COUNT").FirstOrDefault().Value));
            }
            else if (PropertyName == "Angle")
            {
                pset.SetAt(propertyId, Convert.ToDouble(part.PartData.Where(p => p.Name == "ANGLE").FirstOrDefault().Value));
            }
            else if (PropertyName == "ModelName")
            {
                pset.SetAt(propertyId, part.PartData.Where(p => p.Name == "MODEL_NAME").FirstOrDefault().Value);
            }
        }

        #endregion






    }
}
