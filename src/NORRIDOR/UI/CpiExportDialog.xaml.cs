using System.Windows;
using NORRIDOR.Model;
using NORRIDOR.Model.Export;

namespace NORRIDOR.UI
{
    /// <summary>
    /// The export options: the families of every category with their ticks, shapes and sizes, the output
    /// file, the reference point, the arc interval and the GIS point level, all written into the model.
    /// </summary>
    public partial class CpiExportDialog : Window
    {
        public CpiExportDialog(ExportModel model)
        {
            Model = model;
            InitializeComponent();
            DataContext = this;
        }

        public ExportModel Model { get; }

        /// <summary>
        /// The shapes PointInformation makes for a COGO point code.
        /// </summary>
        public ExportablePointType[] PointShapes { get; } =
            { ExportablePointType.CPIPOINT, ExportablePointType.SPHERE, ExportablePointType.CUBE, ExportablePointType.Tree };

        /// <summary>
        /// The shapes Exporter.Gis makes for a GIS point layer.
        /// </summary>
        public ExportablePointType[] GisPointShapes { get; } =
            { ExportablePointType.POINT, ExportablePointType.SPHERE, ExportablePointType.CUBE, ExportablePointType.Tree };

        public Array BlockShapes { get; } = Enum.GetValues(typeof(ExportableBlockType));

        public Array GisPointLevels { get; } = Enum.GetValues(typeof(GIS_POINT));

        private void OnLoadReferencePoint(object sender, RoutedEventArgs e)
        {
            Model.ReferencePoint.Load();
        }

        private void OnSaveReferencePoint(object sender, RoutedEventArgs e)
        {
            Model.ReferencePoint.Save();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
