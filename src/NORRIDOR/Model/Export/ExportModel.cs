using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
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
            GisData = GISHandling.GetGisLayer();
            Families_GIS = GisData.Select(d => d.LayerName).Distinct().Select(name => new CpiFamily { Name = name }).ToList();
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
        /// The visible layers of the current map that hold features, with their kind of geometry.
        /// </summary>
        public List<ExportableGISData> GisData { get; }

        /// <summary>
        /// One family per GIS layer.
        /// </summary>
        public List<CpiFamily> Families_GIS { get; }

        /// <summary>
        /// The level of detail the points of GIS layers are written with.
        /// </summary>
        public GIS_POINT GisPointType { get; set; }
    }
}
