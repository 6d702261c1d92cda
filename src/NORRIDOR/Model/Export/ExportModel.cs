using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using NORRIDOR.Model.Common;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// What one export works on: the drawing's exportable objects, the choices made in the dialog and
    /// the settings of the file.
    /// </summary>
    public class ExportModel
    {
        public ExportModel(CivilDocument civilDocument)
        {
            CivilDocument = civilDocument;
            Database = HostApplicationServices.WorkingDatabase;
            DrawingName = CivilHelper.GetDrawingName();
            ReferencePoint = new CPIReferencePoint(Properties.Settings.Default.ReferencePath, CivilHelper.GetFilePath());
            Lines = GetLines();
            Families_Line = Lines.Select(l => l.LayerName).Distinct().Select(name => new CpiFamily { Name = name }).ToList();
            using (var ta = Database.TransactionManager.StartTransaction())
            {
                var pointHandling = new PointHandling();
                pointHandling.AddPointsToList(ta);
                Points = pointHandling.ListOfPoints;
                ta.Commit();
            }
            Families_Point = Points.Select(p => p.CodeName).Distinct().Select(c => new CpiFamily { Name = c }).ToList();
            Alignments = GetAlignments();
            Families_Alignments = Alignments.Select(a => new CpiFamily { Name = a.Name }).ToList();
        }

        public CivilDocument CivilDocument { get; }

        public Database Database { get; }

        public string DrawingName { get; }

        public CPIReferencePoint ReferencePoint { get; }

        /// <summary>
        /// The file to write.
        /// </summary>
        public string CpiFilePath { get; set; }

        /// <summary>
        /// Every curve entity of the drawing.
        /// </summary>
        public List<ExportableLine> Lines { get; }

        /// <summary>
        /// One family per layer that holds lines.
        /// </summary>
        public List<CpiFamily> Families_Line { get; }

        /// <summary>
        /// The step, along the curve, between the points sampled on arcs, circles and ellipses.
        /// </summary>
        public double AlignmentArcInterval { get; set; } = 1.0;

        private List<ExportableLine> GetLines()
        {
            var lines = new List<ExportableLine>();
            using (Transaction ta = Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId<Curve> curveId in Database.GetAllObjectIdsOfType<Curve>())
                {
                    Curve curve = (Curve)ta.GetObject(curveId.OId, OpenMode.ForRead);
                    lines.Add(new ExportableLine(curveId)
                    {
                        Name = curve.GetType().Name,
                        LayerName = curve.Layer,
                        LayerId = curve.LayerId,
                        BlockId = curve.BlockId,
                        Color = curve.Color
                    });
                }
            }
            return lines;
        }

        public List<ExportablePoint> Points { get; }

        /// <summary>
        /// One family per point code.
        /// </summary>
        public List<CpiFamily> Families_Point { get; }

        /// <summary>
        /// Every alignment of the drawing that has at least one entity.
        /// </summary>
        public List<ExportableAlignment> Alignments { get; }

        /// <summary>
        /// One family per alignment, by its name.
        /// </summary>
        public List<CpiFamily> Families_Alignments { get; }

        private List<ExportableAlignment> GetAlignments()
        {
            var alignments = new List<ExportableAlignment>();
            using (Transaction ta = Database.TransactionManager.StartTransaction())
            {
                foreach (ObjectId alignmentId in CivilDocument.GetAlignmentIds())
                {
                    var alignment = (Alignment)ta.GetObject(alignmentId, OpenMode.ForRead);
                    if (alignment.Entities.Count == 0) continue;
                    alignments.Add(new ExportableAlignment(alignmentId)
                    {
                        Name = alignment.Name,
                        Layer = alignment.Layer,
                        LayerId = alignment.LayerId,
                        Type = alignment.AlignmentType.ToString(),
                        Description = alignment.Description,
                        Color = alignment.Color,
                        BlockId = alignment.BlockId
                    });
                }
            }
            return alignments;
        }
    }
}
