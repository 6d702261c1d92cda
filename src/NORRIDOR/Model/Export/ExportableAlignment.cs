using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// An alignment of the drawing to export, with its name, layer, type and colour.
    /// </summary>
    public class ExportableAlignment
    {
        public ExportableAlignment(ObjectId objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<Alignment> ObjectId { get; }

        public string Name { get; set; }

        public string Layer { get; set; }

        public ObjectId LayerId { get; set; }

        public string Type { get; set; }

        public string Description { get; set; }

        public Color Color { get; set; }

        public ObjectId BlockId { get; set; }
    }
}
