using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;

namespace AutoCAD.Extensions.EditorInput
{
    /// <summary>
    /// The result of a prompt for an entity of type T.
    /// </summary>
    public class PromptEntityIdResult<T> where T : Autodesk.AutoCAD.DatabaseServices.DBObject
    {
        public PromptEntityIdResult(PromptStatus status, ObjectId<T> objectId, Point3d pickedPoint)
        {
            Status = status;
            ObjectId = objectId;
            PickedPoint = pickedPoint;
        }

        public PromptStatus Status { get; }

        public ObjectId<T> ObjectId { get; }

        public Point3d PickedPoint { get; }
    }
}
