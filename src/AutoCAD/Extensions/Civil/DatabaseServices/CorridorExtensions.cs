using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices;

public static class CorridorExtensions
{
    /// <summary>
    /// Calculate all Corridors from the provided ACAD-Drawing.
    /// </summary>
    /// <param name="civilDoc">The drawing to calculate corridors in</param>
    /// <returns>Returns all Corridors found as ObjectIds in the drawing.</returns>
    public static IEnumerable<ObjectId<Corridor>> GetAllCorridors(this CivilDocument civilDoc)
        => civilDoc.CorridorCollection
        .Select(corridorId => new ObjectId<Corridor>(corridorId));

    /// <summary>
    /// Calculate all corridors that are in the active drawing.
    /// </summary>
    /// <returns>A IEnumerable containing the ObjectIds found corridors</returns>
    public static IEnumerable<ObjectId<Corridor>> GetAllCorridorsFromActiveDwg() => CivilApplication.ActiveDocument.GetAllCorridors();

    /// <summary>
    /// Ask the user to pick a Corridor in the current drawing
    /// </summary>
    /// <param name="message">The message to be displayed.</param>
    /// <returns>A PromptEntityIdResult with the Corridor-ObjectId of the selected Corridor</returns>
    public static PromptEntityIdResult<Corridor> PickCorridor(string message)
        => PromptEntityExtensions.GetEntityId<Corridor>(Application.DocumentManager.CurrentDocument.Editor, message, () => GetAllCorridorsFromActiveDwg(), "Name");
}
