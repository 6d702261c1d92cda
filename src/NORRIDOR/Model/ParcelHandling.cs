/*
 * Collects parcels from the implied (pre-command) selection into ParcelCollection groups for
 * export. GetSelectedParcelCollections reads the selection, and ParcelList opens a transaction and
 * filters the ids with IsValidParcel. For each valid parcel, it clears the static Parcels
 * collection and adds the selected parcel first. SetParcelInformation then appends data for every
 * parcel with a base curve in the working database.
 */
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;
using AutoCAD.Extensions.DatabaseServices;
using NORRIDOR.Model.Common;
using NORRIDOR.Model.Export;
using System.Collections.Generic;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace NORRIDOR.Model
{
    public partial class ParcelHandling
    {
        /// <summary>
        /// Opens the id through the top transaction, so it must run inside one. Objects that are
        /// not parcels, and parcels with no base curve, are rejected.
        /// </summary>
        public static bool IsValidParcel(ObjectId id)
        {
            Autodesk.AutoCAD.DatabaseServices.DBObject obj = id.GetObject(OpenMode.ForRead);
            var parcel = obj as Parcel;
            if (parcel == null)
                return false;
            if (parcel.BaseCurve == null)
                return false;
            return true;
        }
        public static List<ParcelCollection> GetSelectedParcelCollections(Editor editor)
        {
            List<ParcelCollection> parcels = new List<ParcelCollection>();

            // Returns an empty list, never null, when there is no editor or no active document.
            if (editor == null || Application.DocumentManager.MdiActiveDocument == null)
                return parcels;

            // SelectImplied reads the objects picked before the command started. If nothing was
            // picked the status is not OK and the empty list is returned.
            PromptSelectionResult psr = editor.SelectImplied();
            if (psr.Status != PromptStatus.OK)
            {
                return parcels;
            }

            ObjectId[] ids = psr.Value.GetObjectIds();
            ParcelList(editor, parcels, ids);


            return parcels;
        }

        private static void ParcelList(Editor editor, List<ParcelCollection> parcels, ObjectId[] ids)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (Transaction trans = doc.Database.TransactionManager.StartTransaction())
            {
                for (int i = 0; i < ids.Length; i++)
                {
                    // Filtering here keeps non-parcel selections away from the cast below.
                    if (!ParcelHandling.IsValidParcel(ids[i]))
                    {
                        continue;
                    }
                    // An exception for one id is discarded, so the remaining selected parcels are
                    // still processed.
                    try
                    {
                        Parcel parcel = (Parcel)trans.GetObject(ids[i], OpenMode.ForRead);

                        if (parcel != null)
                        {

                            // Clearing and then seeding Parcels puts the selected parcel ahead of
                            // the database-wide entries that SetParcelInformation appends.
                            Parcels.Clear();
                            Parcels.Add(new ExportableParcel(ids[i]));
                            SetParcelInformation(trans);
                            ParcelCollection collection = Parcels;
                            parcels.Add(collection);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        private static void SetParcelInformation(Transaction ta)
        {
            // Scans every Parcel in the working database, not just the selection. Each is opened
            // through the top transaction, and parcels without a base curve are skipped.
            foreach (ObjectId oid in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType(RXObject.GetClass(typeof(Parcel))))
            {
                Parcel p = oid.GetObject(OpenMode.ForRead) as Parcel;
                if (p != null)
                {
                    if (p.BaseCurve != null)
                    {
                        ExportableParcel parcel = new ExportableParcel((ObjectId<Parcel>)p.ObjectId);
                        parcel.Name = p.Name;
                        parcel.Style = p.StyleName;
                        parcel.Description = p.Description;
                        parcel.Area = p.Area;
                        parcel.LayerName = p.Layer;
                        // Site name and description are resolved by helpers that receive the
                        // passed transaction.
                        parcel.SiteName = GetSiteName(p, ta);
                        parcel.SiteDescription = GetSiteDescription(p, ta);


                        Parcels.Add(parcel);
                    }
                }
            }
        }
    }
}
