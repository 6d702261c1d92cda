using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace NORRIDOR.Model.Export
{
    /// <summary>
    /// A parcel to export: its name, style, site, area and perimeter.
    /// </summary>
    public class ExportableParcel
    {
        public ExportableParcel(ObjectId<Parcel> objectId)
        {
            ObjectId = objectId;
        }

        public ObjectId<Parcel> ObjectId { get; }

        public string Name { get; set; }

        public string Style { get; set; }

        public string Description { get; set; }

        public double Area { get; set; }

        /// <summary>
        /// The perimeter, set from the boundary when the parcel is exported.
        /// </summary>
        public double Length { get; set; }

        public string LayerName { get; set; }

        public string SiteName { get; set; }

        public string SiteDescription { get; set; }
    }
}
