using NORRIDOR.Model.Export;
using System.ComponentModel;

namespace NORRIDOR.Model.Common
{
    /// <summary>
    /// One group of objects the dialog offers for export (a layer, point code, block, corridor,
    /// alignment or GIS layer), with its child groups.
    /// </summary>
    public class CpiFamily : INotifyPropertyChanged
    {
        public string Name { get; set; }

        private bool? _export = true;

        /// <summary>
        /// Ticked state; ticking or unticking a group ticks or unticks its members.
        /// </summary>
        public bool? Export
        {
            get => _export;
            set
            {
                _export = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Export)));
                if (value.HasValue) Members.ForEach(m => m.Export = value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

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
