/*
 * Reads data out of the active Civil 3D drawing. SetExtendedDataProperties flattens the property
 * sets attached to an object into C3DSolidProperties, and GetDBDBimKey reads a "BimKey" value from
 * the object's DBDBIM entry. The other two helpers derive the drawing's path and a file-safe name
 * from the active document. GetDBDBimKey and GetFilePath return a fallback instead of throwing.
 */
using Autodesk.Aec.DatabaseServices;
using Autodesk.Aec.PropertyData;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.IO;

namespace NORRIDOR.Model.Common
{
	public class CivilHelper
	{
		/// <summary>
		/// Appends one entry for each property definition of every property set on the object,
		/// named "&lt;set name&gt;_&lt;property name&gt;". For example, property "Depth" = 2.5 in
		/// set "Geo" gives Name "Geo_Depth" with ValueDouble 2.5.
		/// </summary>
		public static void SetExtendedDataProperties(DBObject Civil3dObject, List<C3DSolidProperties> Properties, Transaction ta)
		{
			foreach (var setid in PropertyDataServices.GetPropertySets(Civil3dObject))
			{

				var propset = ta.GetObject(setid, OpenMode.ForRead) as PropertySet;
				var setdefinition = ta.GetObject(propset.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;

				foreach (var pd in setdefinition.Definitions)
				{
					var ID = propset.PropertyNameToId(pd.Name);
					var value = propset.GetAt(ID);

					// A failure while building one entry skips only that property, and the loop
					// goes on with the next one.
					try
					{
						// Only boxed double and int are typed. Long, float and every other value
						// fall through to text, and null or empty text becomes "--".
						if (value is double)
							Properties.Add(new C3DSolidProperties() { Name = setdefinition.Name + "_" + pd.Name, ValueDouble = Convert.ToDouble(value) });
						else if (value is int)
							Properties.Add(new C3DSolidProperties() { Name = setdefinition.Name + "_" + pd.Name, ValueLong = Convert.ToInt64(value) });
						else
						{
							var p = new C3DSolidProperties() { Name = setdefinition.Name + "_" + pd.Name };
							p.Value = value?.ToString() ?? "--";
							if (string.IsNullOrEmpty(p.Value)) p.Value = "--";
							Properties.Add(p);
						}

					}
					catch { }
				}
			}
		}

		public static string GetDBDBimKey(ObjectId objectId)
		{
			try
			{
				// Any exception, such as a missing DBDBIM entry or BimKey, gives an empty string,
				// which SetDBDBIMKeyProperty treats as no key.
				return objectId.Get("DBDBIM", OpenMode.ForRead).Get<string>("BimKey");
            }
			catch
			{
                return string.Empty;
            }
        }

		public static string GetFilePath()
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			HostApplicationServices host = HostApplicationServices.Current;
			try
			{
				return host.FindFile(doc.Name, doc.Database, FindFileHint.Default);
			}
			catch
			{
				// If the host cannot resolve the document, the path is built from the My Documents
				// folder plus the document name.
				return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + @"\" + doc.Name;
			}
		}

		public static string GetDrawingName()
		{
			// "My Road.dwg" becomes "My_Road".
			return Path.GetFileNameWithoutExtension(Application.DocumentManager.MdiActiveDocument.Name).Replace(" ", "_");
		}
	}
}
