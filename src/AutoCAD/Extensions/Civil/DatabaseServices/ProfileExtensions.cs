/*
 * Helpers for Civil profiles that flatten every alignment's profiles, let the user pick one
 * profile of an alignment, and read an elevation as null instead of failing for stations out of
 * range.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;

using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using AutoCAD.Extensions.UI.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
	public static class ProfileExtensions
	{

		public static IEnumerable<ObjectId<Profile>> GetAllProfiles(this CivilDocument civilDoc)
		{
			// Deferred query: alignments and their profiles are read only when the result is
			// enumerated.
			return from aId in civilDoc.GetAllAlignments() from pId in aId.GetProfiles() select pId;
		}

		public static PromptEntityIdResult<Profile> PickProfile(this ObjectId<Alignment> alignmentId, string message)
		{
			// The profiles are supplied as a lambda, so GetEntityId decides when to read them.
			return Application.DocumentManager.CurrentDocument.Editor.GetEntityId(message, 
				() => alignmentId.GetProfiles(),
				"Name");
		}

		public static double? SaveGetElevationAt(this Profile profile, Station station)
		{
			try
			{
				// Bounds are inclusive: for a profile from 0 to 500, station 500 gives an
				// elevation and 500.01 gives null; an ArgumentException from ElevationAt also maps
				// to null, while other exceptions pass through.
				if(station >= profile.StartingStation && station <= profile.EndingStation)
					return profile.ElevationAt(station);
				return null;
			} catch(ArgumentException)
			{
				return null;
			}
		}

	}
}
