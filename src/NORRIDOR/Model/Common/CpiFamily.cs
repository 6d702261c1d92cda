using NORRIDOR.Model.Export;

namespace NORRIDOR.Model.Common
{
    /// <summary>
    /// One group of objects the dialog offers for export (a layer, point code, block, corridor,
    /// alignment or GIS layer), with its child groups.
    /// </summary>
    public class CpiFamily
    {
        public string Name { get; set; }

        /// <summary>
        /// Ticked state; null is the undecided state of a partly ticked group.
        /// </summary>
        public bool? Export { get; set; } = true;

        /// <summary>
        /// The name of the parent group.
        /// </summary>
        public string ToolTip { get; set; }

        public List<CpiFamily> Members { get; set; } = new List<CpiFamily>();

        /// <summary>
        /// The shape chosen for a point code.
        /// </summary>
        public ExportablePointType Selectedvalue { get; set; }

        /// <summary>
        /// The size typed for a point code's shape, in metres.
        /// </summary>
        public string TextBoxValue { get; set; }

        /// <summary>
        /// The representation chosen for a block name.
        /// </summary>
        public ExportableBlockType SelectedvalueBlock { get; set; }

        /// <summary>
        /// The size typed for a block name's shape, in metres.
        /// </summary>
        public double TextBoxValueBlock { get; set; }

        /// <summary>
        /// The shape chosen for the points of a GIS layer.
        /// </summary>
        public ExportablePointType SelectedvalueGIS { get; set; } = ExportablePointType.POINT;

        /// <summary>
        /// The size of the shape chosen for the points of a GIS layer, in metres.
        /// </summary>
        public double TextBoxValueGIS { get; set; }
    }
}
