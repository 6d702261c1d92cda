using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A corridor solid to export, with the corridor, region, code, side and stations read from its
    /// property sets.
    /// </summary>
    public class ExportableCorridor
    {
        public ExportableCorridor(ObjectId<Solid3d> objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<Solid3d> ObjectId { get; }

        public string CorridorName { get; set; }

        public string RegionName { get; set; }

        public string CodeName { get; set; }

        public string SegmentStartStation { get; set; }

        public string SegmentEndStation { get; set; }

        public string Description { get; set; }

        public string Side { get; set; }

        public double Area { get; set; }
    }
}
