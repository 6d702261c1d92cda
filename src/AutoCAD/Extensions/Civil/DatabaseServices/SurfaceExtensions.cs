/*
 * Finds and picks Civil surfaces by kind, with FlaggedSurfaceType flags selecting grid, grid
 * volume, TIN and TIN volume surfaces. IsType compares an id's runtime class against four RXClass
 * values cached once, and GetSurfaceIds filters the document's surface ids through it. PickSurface
 * turns the same flags into a list of allowed types for the editor prompt and supplies the
 * filtered ids of the active drawing as choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.EditorInput;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
	/// <summary>
	/// consists of some extensions about surfaces
	/// </summary>
	public static class SurfaceExtensions
	{
		/// <summary>
		/// Cached when the class initializes, so IsType compares against stored values instead of
		/// looking each class up per id.
		/// </summary>
		private static RXClass GridSurfaceClass = RXObject.GetClass(typeof(GridSurface));
		private static RXClass GridVolumeSurfaceClass = RXObject.GetClass(typeof(GridVolumeSurface));
		private static RXClass TinSurfaceClass = RXObject.GetClass(typeof(TinSurface));
		private static RXClass TinVolumeSurfaceClass = RXObject.GetClass(typeof(TinVolumeSurface));
	

		/// <summary>
		/// Lazy: ids are tested with IsType only as the sequence is enumerated, and each kept id is
		/// wrapped in a typed ObjectId&lt;Surface&gt;.
		/// </summary>
		public static IEnumerable<ObjectId<Surface>> GetSurfaceIds(this CivilDocument civilDoc, FlaggedSurfaceType surfacetype)
		{
			return civilDoc
				.GetSurfaceIds()
				.Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>()
				.Where(id => id.IsType(surfacetype))
				.Select(surfaceId => new ObjectId<Surface>(surfaceId));
		}

		public static IEnumerable<ObjectId<Surface>> GetSurfacesFromActiveDwg(FlaggedSurfaceType surfaceType)
		{
			return CivilApplication.ActiveDocument.GetSurfaceIds(surfaceType);
		}

		/// <summary>
		/// asks the user to select a surface, using the temporary command line
		/// </summary>
		/// <param name="surfaceType"></param>
		/// <param name="message"></param>
		/// <returns></returns>
		public static PromptEntityIdResult<Surface> PickSurface(string message, FlaggedSurfaceType surfaceType)
		{
			List<Type> allowedTypes = [];

			// HasFlag(All) is true when surfaceType has every bit of All; allowedTypes then stays
			// empty, while the candidate lambda still filters by surfaceType.
			if(!surfaceType.HasFlag(FlaggedSurfaceType.All))
			{
				if(surfaceType.HasFlag(FlaggedSurfaceType.GridSurface))
					allowedTypes.Add(typeof(GridSurface));
				if(surfaceType.HasFlag(FlaggedSurfaceType.GridVolumeSurface))
					allowedTypes.Add(typeof(GridVolumeSurface));
				if(surfaceType.HasFlag(FlaggedSurfaceType.TinSurface))
					allowedTypes.Add(typeof(TinSurface));
				if(surfaceType.HasFlag(FlaggedSurfaceType.TinVolumeSurface))
					allowedTypes.Add(typeof(TinVolumeSurface));
			}

			// The candidates come from a lambda, so the active drawing is read when GetEntityId
			// calls it.
			return Application.DocumentManager.CurrentDocument.Editor.GetEntityId(message, () => GetSurfacesFromActiveDwg(surfaceType), "Name", allowedTypes.ToArray());
		}
		
		public static bool IsType(this Autodesk.AutoCAD.DatabaseServices.ObjectId objectId, FlaggedSurfaceType surfaceType)
		{
			// Exact class equality, so a class derived from one of the four does not match. Flags
			// combine as alternatives: GridSurface | TinSurface accepts either kind, and a value
			// with none of the four flags returns false for every id.
			if(surfaceType.HasFlag(FlaggedSurfaceType.GridSurface) &&
				objectId.ObjectClass == GridSurfaceClass)
				return true;

			if(surfaceType.HasFlag(FlaggedSurfaceType.GridVolumeSurface) &&
				objectId.ObjectClass == GridVolumeSurfaceClass)
				return true;
			
			if(surfaceType.HasFlag(FlaggedSurfaceType.TinSurface) &&
				objectId.ObjectClass == TinSurfaceClass)
				return true;

			return
				surfaceType.HasFlag(FlaggedSurfaceType.TinVolumeSurface) &&
				objectId.ObjectClass == TinVolumeSurfaceClass;
		}
	}
}
