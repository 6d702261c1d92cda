using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A curve entity of the drawing (line, polyline, arc, feature line ...) to export; lines are
    /// grouped by their layer.
    /// </summary>
    public class ExportableLine
    {
        public ExportableLine(ObjectId<Curve> objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<Curve> ObjectId { get; }

        public string Name { get; set; }

        public string LayerName { get; set; }

        public ObjectId LayerId { get; set; }

        public ObjectId BlockId { get; set; }

        public Color Color { get; set; }
    }
}
