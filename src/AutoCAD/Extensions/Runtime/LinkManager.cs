using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.Runtime
{
    public abstract partial class LinkManager
    {
        /// <summary>
        /// Each source's dependents.
        /// </summary>
        private readonly Dictionary<ObjectId, HashSet<ObjectId>> _links;

        /// <summary>
        /// The links an erase dropped, with the erased object, to be linked again if it is unerased.
        /// </summary>
        private readonly List<(ObjectId Erased, ObjectId From, ObjectId To)> _erasedLinks = new();

        /// <summary>
        /// Brings the dependents of a modified source up to date; called once per command.
        /// </summary>
        protected abstract void UpdateLinkedEntities(ObjectId[] dependents);
    }
}
