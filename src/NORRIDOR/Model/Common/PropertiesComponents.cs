using NORRIDOR.Model.Export;

namespace NORRIDOR.Model.Common
{
    /// <summary>
    /// Lists shared between the scan of the corridor solids and the building of their containers.
    /// </summary>
    public static class PropertiesComponents
    {
        /// <summary>
        /// The corridor solids found by CorridorsHandling.ExportCorridorPropertySets.
        /// </summary>
        public static List<ExportableCorridor> ListOfExportableCorridors { get; } = new List<ExportableCorridor>();

        /// <summary>
        /// One container per corridor, filled by CorridorsHandling.CreateCorridorCpiObjects.
        /// </summary>
        public static List<CpiContainer> LocalCorridorContainers { get; } = new List<CpiContainer>();
    }
}
