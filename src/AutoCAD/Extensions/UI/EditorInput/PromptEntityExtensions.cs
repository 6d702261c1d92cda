using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.EditorInput;

namespace AutoCAD.Extensions.UI.EditorInput
{
    public static class PromptEntityExtensions
    {
        /// <summary>
        /// Asks the user to pick one of the candidates, of the allowed types when any are given (else of type T).
        /// A pick outside the candidates is refused with their names, read through displayMemberPath, and asked again.
        /// </summary>
        public static PromptEntityIdResult<T> GetEntityId<T>(this Editor ed, string message, Func<IEnumerable<ObjectId<T>>> candidates, string displayMemberPath, params Type[] allowedTypes)
            where T : Autodesk.AutoCAD.DatabaseServices.DBObject
        {
            var options = new PromptEntityOptions(message);
            options.SetRejectMessage($"\nThe object is not a {typeof(T).Name}.");
            foreach (Type type in allowedTypes.Length > 0 ? allowedTypes : new[] { typeof(T) })
                options.AddAllowedClass(type, allowedTypes.Length > 0);
            while (true)
            {
                PromptEntityResult result = ed.GetEntity(options);
                if (result.Status != PromptStatus.OK)
                    return new PromptEntityIdResult<T>(result.Status, ObjectId<T>.Null, result.PickedPoint);
                var ids = candidates().ToList();
                if (ids.Any(id => id.OId == result.ObjectId))
                    return new PromptEntityIdResult<T>(PromptStatus.OK, result.ObjectId, result.PickedPoint);
                var names = TransactionHelper.Wrap(ta => ids.Select(id => typeof(T).GetProperty(displayMemberPath)?.GetValue(id.GetObject(ta))).ToList());
                ed.WriteMessage($"\n{string.Join(", ", names)}");
            }
        }
    }
}
