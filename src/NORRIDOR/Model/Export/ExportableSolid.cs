using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A 3D solid of the drawing that is not a corridor solid, with its layer, area and volume.
    /// </summary>
    public class ExportableSolid
    {
        public ExportableSolid(ObjectId<Solid3d> objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<Solid3d> ObjectId { get; }

        public string LayerName { get; set; }

        public double Area { get; set; }

        public double Volume { get; set; }
    }
}
