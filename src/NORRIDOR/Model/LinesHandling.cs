/*
 * Builds one Lines container for the drawing from model.Lines, grouping lines by layer name into
 * one sub-container per layer whose line family is set to export. Each line's database object is
 * opened in a single shared transaction, and its vertices and properties come from the exporter
 * GetLineExporter picks for it. The resulting object gets a handle-based id, transformation, layer
 * info, extended data and a DBIM key. Failures are swallowed at the line, layer and whole-export
 * level, so a failing item is silently left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using Autodesk.Aec.DatabaseServices;
using AcRx = Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;

namespace NORRIDOR.Model
{
    public class LinesHandling
    {
        public LinesHandling()
        {
        }

        public static void ExportLines(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            new LinesHandling().AddFamilyLinesToCpiContainerFile(model, cpicontainerfile);
        }
        

        public void AddFamilyLinesToCpiContainerFile(ExportModel model, CpiContainerFile cpicontainerfile)
        {
            try
            {
                using (Transaction ta = model.Database.TransactionManager.StartTransaction())
                {

                    CpiContainer lineContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.Lines.ToString()}");
                    lineContainer.Name = CpiObjectType.Lines.ToString();

                    List<CpiContainer> lineGroupContainers = new List<CpiContainer>();

                    #region L i n e s

                    List<ExportableLine> allLines = model.Lines;

                    // GroupBy keeps the groups in the order their layer names first appear, and it
                    // compares names case-sensitively.
                    var groupedListOfXLines = allLines.GroupBy(l => l.LayerName, (key, exportableline) => new { LayerName = key, Lines = exportableline.ToList() }).ToList();
                    
                    foreach (var lineGroup in groupedListOfXLines)
                    {
                        try
                        {
                            // First throws when no line family has this layer name, and the
                            // group's catch turns that into skipping the whole layer. A null
                            // Export is not equal to false, so such a layer is still exported.
                            bool? export = model.Families_Line.Where(f => f.Name == lineGroup.LayerName).First().Export;
                            if (export == false) continue;

                            CpiContainer newLineGroup = new CpiContainer(CpiId.GetId(), $"{lineContainer.CivilId}_{lineGroup.LayerName}");
                            newLineGroup.Name = lineGroup.LayerName;
                            // The group is added to the list before its lines are processed, so a
                            // layer whose lines all fail or yield no points still appears as an
                            // empty sub-container.
                            lineGroupContainers.Add(newLineGroup);

                            foreach (var line in lineGroup.Lines)
                            {
                                try
                                {
                                    DBObject o = ta.GetObject(line.ObjectId, OpenMode.ForRead);
                                    
                                    Point3dCollection v = CpiBaseLineObject.GetLineExporter(o).GetVertices(ta, model);
                                    // A line with no vertices has nothing to draw, so it gets no
                                    // id and is not added to the group.
                                    if (v.Count == 0) continue;
                                    // The id joins the drawing name with the handle's decimal
                                    // value; for example, handle 2A in drawing Site gives
                                    // Site::_Line_42.
                                    string id = $"{model.DrawingName}::_Line_{o.ObjectId.Handle.Value.ToString()}";
                                    var cpiObject = new CpiObject(CpiId.GetId(), id);
                                    cpiObject.IsClosed = CpiBaseLineObject.GetLineExporter(o).GetIsClosed();
                                    cpiObject.CpiObjectName = line.Name;
                                    cpiObject.objectType = CpiObjectType.Lines;

                                    cpiObject.VertixofEachFace.Add(v);

                                    cpiObject.CpiObjectTransformation(model);
                                    //Set Layer
                                    cpiObject.SetLayerInfo(line.LayerId, line.BlockId, ta, line.Color);

                                    // Properties must be assigned before the next call, which
                                    // works on this same list; the count passed in is the vertex
                                    // count just produced.
                                    cpiObject.Properties = CpiBaseLineObject.GetLineExporter(o).GetProperties(v.Count);
                                    CivilHelper.SetExtendedDataProperties(ta.GetObject(line.ObjectId.OId, OpenMode.ForRead), cpiObject.Properties, ta);
                                    cpiObject.SetDBDBIMKeyProperty(line.ObjectId, cpiObject);
                                    newLineGroup.Objects.Add(cpiObject);
                                }
                                catch { }
                            }
                        }
                        catch { }
                    }
                    if (lineGroupContainers.Count() > 0) lineContainer.SubContainers = lineGroupContainers;
                    // The container reaches the file only when it holds at least one layer
                    // sub-container.
                    if(lineContainer.SubContainers.Count > 0) cpicontainerfile.Add(lineContainer);
                }
                #endregion L i n e s
            }
            catch { }
        }
    }
}
