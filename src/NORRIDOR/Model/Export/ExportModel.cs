using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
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
            using (var ta = Database.TransactionManager.StartTransaction())
            {
                var pointHandling = new PointHandling();
                pointHandling.AddPointsToList(ta);
                Points = pointHandling.ListOfPoints;
                ta.Commit();
            }
            Families_Point = Points.Select(p => p.CodeName).Distinct().Select(c => new CpiFamily { Name = c }).ToList();
        }

        public CivilDocument CivilDocument { get; }

        public Database Database { get; }

        public string DrawingName { get; }

        public CPIReferencePoint ReferencePoint { get; }

        /// <summary>
        /// The file to write.
        /// </summary>
        public string CpiFilePath { get; set; }

        public List<ExportablePoint> Points { get; }

        /// <summary>
        /// One family per point code.
        /// </summary>
        public List<CpiFamily> Families_Point { get; }
    }
}
