using Autodesk.AutoCAD.Geometry;

namespace NORRIDOR.Model
{
    abstract partial class CpiParcelObject
    {
        public Export.ExportableParcel ParcelToExport { get; set; }

        /// <summary>
        /// The boundary's vertices, without the closing one.
        /// </summary>
        public abstract Point3dCollection GetVertices();
    }
}
