using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A block reference to export, with its block name, layer, colour and the representation it is
    /// exported as.
    /// </summary>
    public class ExportableBlock
    {
        public ExportableBlock(ObjectId objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<BlockReference> ObjectId { get; }

        public string LayerName { get; set; }

        public string BlockName { get; set; }

        public ObjectId LayerID { get; set; }

        public ObjectId BlockID { get; set; }

        public Color Color { get; set; }

        public ExportableBlockType Type { get; set; }
    }
}
