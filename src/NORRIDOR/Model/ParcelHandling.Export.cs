using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;

namespace NORRIDOR.Model
{
    public partial class ParcelHandling
    {
        public static ParcelCollection Parcels { get; } = new ParcelCollection();

        public static string GetSiteName(Parcel parcel, Transaction ta)
        {
            return ((Site)ta.GetObject(parcel.SiteId, OpenMode.ForRead)).Name;
        }

        public static string GetSiteDescription(Parcel parcel, Transaction ta)
        {
            return ((Site)ta.GetObject(parcel.SiteId, OpenMode.ForRead)).Description;
        }

        /// <summary>
        /// Adds the Parcels container, one closed line object per parcel, to the file. A collection
        /// holds the selected parcel first and then every parcel of the drawing; the collections of
        /// several selected parcels are one shared list, so it is exported once.
        /// </summary>
        public static void ExportParcels(CpiContainerFile cpicontainerfile, ExportModel model)
        {
            using (Transaction ta = model.Database.TransactionManager.StartTransaction())
            {
                CpiContainer parcelContainer = new CpiContainer(CpiId.GetId(), $"{model.DrawingName}::{CpiObjectType.Parcels}");
                parcelContainer.Name = CpiObjectType.Parcels.ToString();

                foreach (ExportableParcel parcel in model.Parcels.Distinct().SelectMany(c => c.Skip(1)))
                {
                    Parcel p = (Parcel)ta.GetObject(parcel.ObjectId, OpenMode.ForRead);
                    CpiParcelObject boundary = CpiParcelObject.GetBoundaryType(p.BaseCurve, parcel);
                    if (boundary == null) continue;
                    parcel.Length = boundary.GetLength();
                    Point3dCollection v = boundary.GetVertices();

                    var cpiObject = new CpiObject(CpiId.GetId(), $"{model.DrawingName}::_Parcel_{p.ObjectId.Handle.Value}");
                    cpiObject.IsClosed = true;
                    cpiObject.CpiObjectName = parcel.Name;
                    cpiObject.objectType = CpiObjectType.Parcels;
                    cpiObject.VertixofEachFace.Add(v);
                    cpiObject.CpiObjectTransformation(model);
                    cpiObject.SetLayerInfo(p.LayerId, p.BlockId, ta, p.Color);
                    cpiObject.Properties = boundary.GetProperties(v.Count);
                    CivilHelper.SetExtendedDataProperties(p, cpiObject.Properties, ta);
                    cpiObject.SetDBDBIMKeyProperty(parcel.ObjectId, cpiObject);
                    parcelContainer.Objects.Add(cpiObject);
                }

                // With no parcel selected there is no collection, and no container is written.
                if (parcelContainer.HasObjects) cpicontainerfile.Add(parcelContainer);
                ta.Commit();
            }
        }
    }
}
