/*
 * Opens one transaction on the model's database, has a new PointHandling fill the file through
 * ReturnContainer, then commits.
 */
using Autodesk.AutoCAD.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    public partial class PointHandling
    {
        /// <summary>
        /// Each ExportPoints call makes a new PointHandling, so every export starts with an empty
        /// list.
        /// </summary>
        public List<ExportablePoint> ListOfPoints { get; } = new List<ExportablePoint>();

        /// <summary>
        /// Adds the Points container of the model's points to the file
        /// </summary>
        public static void ExportPoints(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            using (Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                new PointHandling().ReturnContainer(ta, model, cpicontainerfile);
                // Reached only if ReturnContainer does not throw; otherwise the transaction is
                // disposed without a commit.
                ta.Commit();
            }
        }
    }
}
