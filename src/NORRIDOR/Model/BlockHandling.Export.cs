/*
 * Writes the blocks to the file by handing the model, the file and one transaction of the model's
 * database to a fresh BlockHandling, then committing once that call returns.
 */
using Autodesk.AutoCAD.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;

namespace NORRIDOR.Model
{
    public partial class BlockHandling
    {
        /// <summary>
        /// Starts empty for each instance; ExportModel fills it through ListoutBlocks.
        /// </summary>
        public List<ExportableBlock> ListofBlock { get; } = new List<ExportableBlock>();

        /// <summary>
        /// Adds the Blocks container of the model's blocks to the file
        /// </summary>
        public static void ExportBlocks(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            using (Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                new BlockHandling().ListOutExportedBlocksForContainer(model, cpicontainerfile, ta);
                ta.Commit();
            }
        }
    }
}
