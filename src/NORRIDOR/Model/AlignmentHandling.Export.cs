using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    public partial class AlignmentHandling
    {
        /// <summary>
        /// The alignments with at least one entity, as the last ProcessAlignmentData found them.
        /// </summary>
        public static List<ExportableAlignment> ListOfAlignments { get; set; } = new List<ExportableAlignment>();

        /// <summary>
        /// Adds the Alignments container of the model's ticked alignments to the file.
        /// </summary>
        public static void ExportAlignments(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            ProcessAlignmentData(model.CivilDocument, model, cpicontainerfile);
        }
    }
}
