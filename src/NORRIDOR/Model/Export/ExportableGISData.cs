namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A visible layer of the map to export, with the kind of geometry its features have.
    /// </summary>
    public class ExportableGISData
    {
        public ExportableGISData(string layerName)
        {
            LayerName = layerName;
        }

        public string LayerName { get; }

        public GisType type { get; set; }
    }
}
