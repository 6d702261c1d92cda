/*
 * Turns the drawing's COGO points into a tree of CPI containers for export. AddPointsToList
 * collects each point number once as an ExportablePoint. ReturnContainer then groups model.Points
 * by code name, sets each point's type and size from the family with the same name, and builds one
 * object per point under a per-code container. Points whose geometry comes back as more than one
 * vertex list go through AddTreeContainer and become a composite container with top and base
 * solids. The result is added to the container file only if at least one code group is exported.
 */
using Acaddbmgd = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NORRIDOR.Model
{
    public partial class PointHandling
    {
        /// <summary>
        /// Handles the PointTreeExport Special
        /// </summary>
        /// <param name="Vertices">Vertices for the Tree Box</param>
        private static void AddTreeContainer(string externalId, List<List<Point3dCollection>> Vertices, CpiContainer codeNameContainer,
            ExportablePoint Point, Transaction ta,
            ExportModel model)
        {
            // The tree container's id is the point's own id plus "_tree", so it stays unique per
            // point because the handle is part of externalId.
            CpiContainer treeContainer = new CpiContainer(CpiId.GetId(), externalId + "_tree");
            treeContainer.Name = Point.Name;//the name of the Object is the PointName
            treeContainer.SetDBDBIMKeyProperty(Point.ObjectId, treeContainer);
            treeContainer.IsComposite = true;
            // The point is opened read-only here only to read its extended data a few lines below.
            DBObject obj = ta.GetObject(Point.ObjectId, OpenMode.ForRead);
            // This object only collects properties; its Properties list is then given to the
            // container, and the object itself is never added anywhere.
            CpiObject treeContainerProperties = new CpiObject(1, "test");
            // GetPointInfortamtion picks the subclass from Point.Type, which ReturnContainer has
            // already set from the family, and that subclass writes the point's properties.
            PointInformation.GetPointInfortamtion(Point).SetCpiPointProperties(treeContainerProperties, ta);
            CivilHelper.SetExtendedDataProperties(obj, treeContainerProperties.Properties, ta);
            treeContainer.Properties = treeContainerProperties.Properties;
            // round changes only once, in the first pass, so the first vertex list becomes the top
            // and every later list becomes a base object.
            int round = 0;
            foreach (List<Point3dCollection> FacesWithVertices in Vertices)
            {
                if (round == 0)
                {
                    CpiObject treetop = new CpiObject(CpiId.GetId(), externalId + "_treetop");
                    treetop.CpiObjectName = "top";
                    treetop.objectType = CpiObjectType.Solids;
                    treetop.VertixofEachFace = FacesWithVertices;
                    // The transformation is called after VertixofEachFace is set, the same order
                    // the single-object path in ReturnContainer uses.
                    treetop.CpiObjectTransformation(model);
                    treetop.C3DLayerInfo = new C3DLayerInfo("treetop", "31", "127", "0");
                    // Point.Size was parsed from the family's TextBoxValue in ReturnContainer
                    // before this method was called.
                    treetop.SetTreeTopProperties(Point.Size);
                    treeContainer.Objects.Add(treetop);
                    round += 1;
                }
                else if (round == 1)
                {
                    CpiObject treebase = new CpiObject(CpiId.GetId(), externalId + "_treebase");
                    treebase.CpiObjectName = "base";
                    treebase.objectType = CpiObjectType.Solids;
                    treebase.VertixofEachFace = FacesWithVertices;
                    treebase.CpiObjectTransformation(model);
                    treebase.C3DLayerInfo = new C3DLayerInfo("treebase", "127", "95", "0");
                    treebase.SetTreeBaseProperties(Point.Size);
                    treeContainer.Objects.Add(treebase);
                }
            }
            // The tree goes into SubContainers, not into Objects, so it sits beside the plain
            // point objects of the same code.
            codeNameContainer.SubContainers.Add(treeContainer);
        }

        /// <summary>
        /// adds each point to ListOfPoints
        /// </summary>
        public void AddPointsToList(Transaction ta)
        {
            // Point numbers already seen, so the first point with a given number wins and later
            // ones are skipped; Contains is a linear search.
            List<int> ListOfID = new List<int>();
            foreach (ObjectId objectId in CivilApplication.ActiveDocument.CogoPoints)
            {
                CogoPoint p = ta.GetObject(objectId, OpenMode.ForRead) as CogoPoint;

                if (!ListOfID.Contains(p.PointNumber))
                {
                    ListOfID.Add(p.PointNumber);
                    // Every point starts as CPIPOINT; ReturnContainer later replaces the type with
                    // the family's selected value.
                    ExportablePoint P = new ExportablePoint(objectId);
                    P.Name = p.PointName;
                    P.Type = ExportablePointType.CPIPOINT;
                    // RawDescription becomes CodeName, the key that ReturnContainer uses to group
                    // points and match them to families.
                    P.CodeName = p.RawDescription;
                    P.FullDescription = p.FullDescription;
                    ListOfPoints.Add(P);
                }
            }
        }

        /// <summary>
        /// returns a CpiContainer with every Point
        /// </summary>
        public void ReturnContainer(Transaction ta, ExportModel model, CpiContainerFile cpicontainerfile)
        {
            // For a drawing named Site this gives "Site::Points", the prefix for every container
            // and object id below.
            string externalid = model.DrawingName + "::" + CpiObjectType.Points.ToString();
            CpiContainer PointContainer = new CpiContainer(CpiId.GetId(), externalid);
            PointContainer.Name = CpiObjectType.Points.ToString();

            List<CpiContainer> ListOfPointCodes = new List<CpiContainer>();

            foreach (var codenameGroup in model.Points
                .GroupBy(s => s.CodeName, (key, exportablepoint) => new { CodeName = key, ExportablePoints = exportablepoint.ToList() }).ToList())
            {
                string CodeName = codenameGroup.CodeName;

                // A family whose Name equals the code must exist, because First throws
                // InvalidOperationException when nothing matches.
                CpiFamily f = model.Families_Point.Where(f => f.Name == CodeName).First();
                // Groups whose family has Export set to false are skipped completely, so none of
                // their points are emitted.
                if (f.Export != false)
                {
                    CpiContainer codeNameContainer = new CpiContainer(CpiId.GetId(), externalid + "_" + CodeName);
                    codeNameContainer.Name = CodeName;

                    ListOfPointCodes.Add(codeNameContainer);

                    foreach (ExportablePoint Point in codenameGroup.ExportablePoints)
                    {
                        Point.Type = f.Selectedvalue;
                        // Invariant culture means "1.5" parses as 1.5 whatever the machine's
                        // regional settings are.
                        Point.Size = Convert.ToDouble(f.TextBoxValue, CultureInfo.InvariantCulture);
                        // Adding the handle keeps ids unique when several points share a name
                        // within one code.
                        string PointId = codeNameContainer.CivilId + "_" + Point.Name + "_" + Point.ObjectId.OId.Handle.Value.ToString();

                        CpiObject PointObject = new CpiObject(CpiId.GetId(), PointId);
                        PointObject.CpiObjectName = Point.Name;
                        // The point type is mapped to CpiObjectType by member name; if no name
                        // matches, objectType keeps its default.
                        if (Enum.TryParse(Point.Type.ToString(), out CpiObjectType type))
                        {
                            PointObject.objectType = type;
                        }

                        List<List<Point3dCollection>> FacesWithVertices = PointInformation.GetPointInfortamtion(Point).GetFacesWithVertices(ta);
                        // More than one vertex list marks a composite shape, which is handled as a
                        // tree container instead of a single object.
                        if (FacesWithVertices.Count > 1)
                        {
                            //Point is a special PointTree
                            AddTreeContainer(PointId, FacesWithVertices, codeNameContainer, Point, ta, model);
                        }
                        else
                        {
                            // On this path only the first vertex list is used; for plain points
                            // there is exactly one.
                            PointObject.VertixofEachFace = FacesWithVertices.First();
                            PointObject.CpiObjectTransformation(model);
                            PointInformation.GetPointInfortamtion(Point).SetCpiPointProperties(PointObject, ta);
                            PointInformation.GetPointInfortamtion(Point).SetLayerInfo(PointObject, ta);
                            PointObject.SetDBDBIMKeyProperty(Point.ObjectId, PointObject);
                            codeNameContainer.Objects.Add(PointObject);
                        }

                    }
                }
            }
            // SubContainers is replaced only when a code group produced a container, so the check
            // below sees either those groups or whatever the container started with.
            if (ListOfPointCodes.Count() > 0)
            {
                PointContainer.SubContainers = ListOfPointCodes;
            }

            if (PointContainer.SubContainers.Count > 0)
            {
                cpicontainerfile.Add(PointContainer);
            }
        }
    }
}
