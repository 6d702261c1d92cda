/*
 * Turns the drawing's hatches into a nested container tree, all inside one transaction.
 * ExportHatches opens each hatch and tags its container through the container overload of
 * SetProperties and through SetExtendedDataProperties. It then builds loop objects whose points
 * get the hatch elevation from GetVerticesWithElevation and whose tags come from the object
 * overload. Every container and object takes a fresh id from CpiId.GetId and a name built from the
 * drawing name and the hatch handle.
 */
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    public class HatchHandling
    {
        /// <summary>
        /// Adds the Hatches container to the file: one container per hatch, holding one closed line
        /// object per boundary loop at the hatch's elevation. Arcs of a loop are left as chords
        /// between their ends.
        /// </summary>
        public static void ExportHatches(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            using (Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                CpiContainer hatchContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.Hatches}");
                hatchContainer.Name = CpiObjectType.Hatches.ToString();

                foreach (ExportableHatch hatch in model.Hatches)
                {
                    // The ExportableHatch supplies the property values, while the entity itself is
                    // opened for its loops, handle, layer, block and colour.
                    Hatch entHatch = (Hatch)ta.GetObject(hatch.ObjectId, OpenMode.ForRead);
                    CpiContainer container = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::_Hatch_{entHatch.ObjectId.Handle.Value}");
                    container.Name = hatch.PatternName;
                    SetProperties(container, hatch);
                    SetExtendedDataProperties(entHatch, container, ta);

                    for (int i = 0; i < entHatch.NumberOfLoops; i++)
                    {
                        HatchLoop loop = entHatch.GetLoopAt(i);
                        Point3dCollection points = new Point3dCollection();
                        // Polyline loops give their vertices with the bulge dropped, and curve
                        // loops give each edge's start point, so a chain of n edges gives n
                        // points. Z is 0 here and is replaced by the hatch elevation below.
                        if (loop.IsPolyline)
                            foreach (BulgeVertex vertex in loop.Polyline) points.Add(new Point3d(vertex.Vertex.X, vertex.Vertex.Y, 0));
                        else
                            foreach (Curve2d edge in loop.Curves) points.Add(new Point3d(edge.StartPoint.X, edge.StartPoint.Y, 0));
                        // A loop with no points yields no object, but its index i is still used,
                        // so later loops keep their loop position in their ids and names.
                        if (points.Count == 0) continue;

                        CpiObject cpiobject = new CpiObject(CpiId.GetId(), $"{container.CivilId}_{i}");
                        // A loop that already ends at its start is not closed a second time.
                        cpiobject.IsClosed = points[0] != points[points.Count - 1];
                        cpiobject.CpiObjectName = $"Loop {i + 1}";
                        cpiobject.objectType = CpiObjectType.Hatches;
                        cpiobject.VertixofEachFace.Add(GetVerticesWithElevation(points, hatch.Elevation));
                        cpiobject.CpiObjectTransformation(model);
                        cpiobject.SetLayerInfo(entHatch.LayerId, entHatch.BlockId, ta, entHatch.Color);
                        SetProperties(cpiobject, hatch);
                        container.Objects.Add(cpiobject);
                    }
                    // The hatch container is added even when every loop was skipped, so such a
                    // hatch still appears with its properties.
                    hatchContainer.SubContainers.Add(container);
                }

                // The Hatches container is only added when the drawing has a hatch.
                if (hatchContainer.HasSubContainers) cpicontainerfile.Add(hatchContainer);
                // Committing ends the transaction; the hatches were only opened for reading.
                ta.Commit();
            }
        }

        /// <summary>
        /// Sets the Elevation of the points to the given value and returns the 3dPoints
        /// </summary>
        public static Point3dCollection GetVerticesWithElevation(Point3dCollection Points, double Elevation)
        {
            // A new collection is built, so the input points are left unchanged, and empty input
            // gives an empty result. For example, (2, 3, 0) with elevation 5 becomes (2, 3, 5).
            Point3dCollection Pts2 = new Point3dCollection();

            foreach (Point3d Pt in Points)
            {
                Pts2.Add(new Point3d(Pt.X, Pt.Y, Elevation));
            }
            return Pts2;
        }

        /// <summary>
        /// Tags a single loop object with the hatchentity component type, the hatch layer and the
        /// pattern name. Area, elevation and key stay on the container only.
        /// </summary>
        public static void SetProperties(CpiObject cpiobject, ExportableHatch hatch)
        {
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = "cpiComponentType",
                Value = "line"
            });
            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_ComponentType",
                Value = "hatchentity"
            });

            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_hatch_layer",
                Value = hatch.Layer
            });

            cpiobject.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_hatch_patterntype",
                Value = hatch.PatternName
            });
        }
        /// <summary>
        /// Tags the hatch container with the same text values as its loops, except that the
        /// component type is hatch. It adds the area in m2 and the elevation in m as doubles.
        /// </summary>
        public static void SetProperties(CpiContainer container, ExportableHatch hatch)
        {
            container.Properties.Add(new C3DSolidProperties()
            {
                Name = "cpiComponentType",
                Value = "line"
            });

            container.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_ComponentType",
                Value = "hatch"
            });


            container.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_hatch_layer",
                Value = hatch.Layer
            });


            container.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_hatch_patterntype",
                Value = hatch.PatternName
            });



            container.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_hatch_area_2D",
                ValueDouble = hatch.Area,
                Unit = "m2"
            });

            container.Properties.Add(new C3DSolidProperties()
            {
                Name = "norridor_c3d_hatch_elevation",
                ValueDouble = hatch.Elevation,
                Unit = "m"
            });

            // The key is only written when CivilHelper returns a non-empty string, so containers
            // without a key carry one property fewer.
            var dbimkey = CivilHelper.GetDBDBimKey(hatch.ObjectId);
            if (!string.IsNullOrEmpty(dbimkey))
            {
                container.Properties.Add(new C3DSolidProperties()
                {
                    Name = "norridor_c3d_DBDBIMKey",
                    Value = dbimkey
                });
            }
        }

        public static void SetExtendedDataProperties(Hatch entHatch, CpiContainer container, Transaction trans)
        {
            // Each property set attached to the hatch is read through its definition. Each defined
            // property becomes one text property named set name, underscore, property name, for
            // example Set_Prop.
            var psIds = PropertyDataServices.GetPropertySets(entHatch);

            foreach (ObjectId psId in psIds)
            {
                var ps = trans.GetObject(psId, OpenMode.ForRead, false, false) as PropertySet;
                var propSetDef = trans.GetObject(ps.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;

                foreach (PropertyDefinition pdef in propSetDef.Definitions)
                {
                    var propid = ps.PropertyNameToId(pdef.Name);
                    // A null value is written as an empty string and any other value through its
                    // ToString, appended after the properties from SetProperties.
                    var data = ps.GetAt(propid);

                    container.Properties.Add(new C3DSolidProperties()
                    {
                        Name = propSetDef.Name + "_" + pdef.Name,
                        Value = (data != null ? data.ToString() : null) ?? ""
                    });
                }
            }
        }
    }
}
