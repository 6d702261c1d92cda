/*
 * Base class that hooks a document's command-end event and its database's save, erase and modify
 * events in the constructor. Each event goes to an overridable hook that does nothing by default.
 * Dispose detaches the same four handlers.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using System;

namespace AutoCAD.Extensions.Runtime
{
    public abstract class DocumentEventHandler : IDisposable
    {
        public DocumentEventHandler(Document document)
        {
            Document = document;

            // Dispose reads Document.Database again to unsubscribe, so it must still be the
            // database subscribed here.
            Document.CommandEnded += OnCommandEnded;
            Document.Database.BeginSave += OnBeginSave;
            Document.Database.ObjectErased += OnObjectErased;
            Document.Database.ObjectModified += OnObjectModified;
        }

        public Document Document { get; }

        protected virtual void OnBeginSave(object sender, DatabaseIOEventArgs e) { }

        protected virtual void OnCommandEnded(object sender, CommandEventArgs e) { }

        protected virtual void OnObjectErased(object sender, ObjectErasedEventArgs e) { }

        protected virtual void OnObjectModified(object sender, ObjectEventArgs e) { }

        /// <summary>
        /// Call this to stop the callbacks, because the subscribed events keep this handler
        /// referenced until then.
        /// </summary>
        public void Dispose()
        {
            Document.CommandEnded -= OnCommandEnded;
            Document.Database.BeginSave -= OnBeginSave;
            Document.Database.ObjectErased -= OnObjectErased;
            Document.Database.ObjectModified -= OnObjectModified;
        }
    }
}
