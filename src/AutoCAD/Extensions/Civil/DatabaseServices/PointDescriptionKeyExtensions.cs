/*
 * Gathers the ids of every point description key in a drawing, across all its key sets, and
 * returns them sorted by display name. The collecting and sorting happen inside the callback given
 * to TransactionHelper.Wrap, whose transaction ta opens each set and key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.Aec.DatabaseServices;

using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using AutoCAD.Extensions.UI.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
	public static class PointDescriptionKeyExtensions
	{

		public static IEnumerable<ObjectId<PointDescriptionKey>> GetAllPointDescriptionKeyIds(this Database db)
		{
			List<ObjectId<PointDescriptionKey>> keys = [];

			TransactionHelper.Wrap(ta =>
			{
				// Each set id is cast to the typed ObjectId wrapper so GetObject returns a
				// PointDescriptionKeySet.
				foreach(AutoCAD.Extensions.DatabaseServices.ObjectId<PointDescriptionKeySet> psId in from Autodesk.AutoCAD.DatabaseServices.ObjectId id in PointDescriptionKeySetCollection.GetPointDescriptionKeySets(db) select (AutoCAD.Extensions.DatabaseServices.ObjectId<PointDescriptionKeySet>)id)
				{
					using(PointDescriptionKeySet ps = psId.GetObject(ta))
					{
						foreach(Autodesk.AutoCAD.DatabaseServices.ObjectId id in ps.GetPointDescriptionKeyIds())
							keys.Add(id);
					}
				}

				// The comparer opens both keys on every comparison, so n keys cost about n log n
				// opens; names compare with string.CompareTo, which is culture-sensitive.
				keys.Sort((key1Id, key2Id) =>
				{
					using(PointDescriptionKey key1 = key1Id.GetObject(ta))
					{
						using(PointDescriptionKey key2 = key2Id.GetObject(ta))
						{
							return key1.DisplayName.CompareTo(key2.DisplayName);
						}
					}
				});
			});

			return keys;
		}
	}
}
