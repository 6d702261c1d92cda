using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A hatch to export: its layer, pattern, area and elevation.
    /// </summary>
    public class ExportableHatch
    {
        public ExportableHatch(ObjectId<Hatch> objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<Hatch> ObjectId { get; }

        public string Layer { get; set; }

        public string PatternName { get; set; }

        public double Area { get; set; }

        public double Elevation { get; set; }
    }
}
