using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A COGO point to export, with its code and the representation chosen for that code.
    /// </summary>
    public class ExportablePoint
    {
        public ExportablePoint(ObjectId objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<CogoPoint> ObjectId { get; }

        public string Name { get; set; }

        public ExportablePointType Type { get; set; }

        public string CodeName { get; set; }

        public string FullDescription { get; set; }

        public double Size { get; set; }
    }
}
