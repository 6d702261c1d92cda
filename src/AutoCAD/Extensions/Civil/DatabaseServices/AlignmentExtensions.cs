/*
 * Gives typed ids of every alignment in a Civil document and of each alignment's profiles, and
 * picks an offset from an alignment. PickOffset asks the editor for a point and measures it across
 * the alignment's direction at a station. It returns the prompt status, the offset and the point
 * in a PromptOffsetResult, with a NaN offset when the prompt is not OK.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    /// <summary>
    /// The result of picking an offset from an alignment.
    /// </summary>
    public class PromptOffsetResult
    {
        public PromptOffsetResult(PromptStatus status, Distance offset, Point3d pickedPoint)
        {
            Status = status;
            Offset = offset;
            PickedPoint = pickedPoint;
        }

        public PromptStatus Status { get; }

        public Distance Offset { get; }

        public Point3d PickedPoint { get; }
    }

    public static class AlignmentExtensions
    {
        public static IEnumerable<ObjectId<Alignment>> GetAllAlignments(this CivilDocument civilDoc)
            => civilDoc.GetAlignmentIds().Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>().Select(id => new ObjectId<Alignment>(id));

        public static IEnumerable<ObjectId<Profile>> GetProfiles(this ObjectId<Alignment> alignmentId)
            => TransactionHelper.Wrap(ta => alignmentId.GetObject(ta).GetProfileIds().Cast<Autodesk.AutoCAD.DatabaseServices.ObjectId>().Select(id => new ObjectId<Profile>(id)).ToList());

        /// <summary>
        /// Asks the user for a point and gives its offset from the alignment at the station, right positive.
        /// </summary>
        public static PromptOffsetResult PickOffset(this Alignment alignment, string message, Station station)
        {
            PromptPointResult result = Application.DocumentManager.CurrentDocument.Editor.GetPoint(message);
            if (result.Status != PromptStatus.OK)
                return new PromptOffsetResult(result.Status, double.NaN, result.Value);
            double x0 = 0, y0 = 0, x1 = 0, y1 = 0;
            // Offsets 0 and 1 at the station give a unit vector across the alignment. The dot
            // product of the picked point with it is the offset. For example, if offset 1 lies one
            // unit east and the pick is 3 east and 4 north, the offset is 3.
            alignment.PointLocation(station, 0, ref x0, ref y0);
            alignment.PointLocation(station, 1, ref x1, ref y1);
            return new PromptOffsetResult(PromptStatus.OK, (result.Value.X - x0) * (x1 - x0) + (result.Value.Y - y0) * (y1 - y0), result.Value);
        }
    }
}
