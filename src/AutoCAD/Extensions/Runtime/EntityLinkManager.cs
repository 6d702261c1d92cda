/*
 * Keeps per-document handler objects and a link map between drawing objects. DocumentEventHandlers
 * stores, for each open document, a set of DocumentEventHandler instances made by factories
 * registered per handler type. It adds them to new documents and disposes them when a document is
 * about to be destroyed. LinkManager is such a handler: it maps a source ObjectId to a set of
 * target ObjectIds, reads that map once from a named dictionary of Xrecords and writes it back
 * when the drawing begins saving. Modified sources are queued and passed to UpdateLinkedEntities
 * when the command ends. Erasing an object drops its links but remembers them, so an unerase can
 * restore them.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Runtime;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using NLog;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AutoCAD.Extensions.Runtime
{
    /// <summary>
    /// Holds one set of handlers per open document; factories are applied to documents already open
    /// at registration and to each document created afterwards.
    /// </summary>
    public class DocumentEventHandlers
    {
        private static DocumentEventHandlers _instance;

        /// <summary>
        /// Singleton pattern
        /// </summary>
        private static DocumentEventHandlers Instance
        {
            // Created on the first call to Get or Register, so the constructor sees the documents
            // that are open at that moment.
            get
            {
                if (_instance == null)
                {
                    _instance = new DocumentEventHandlers();
                }
                return _instance;
            }
        }

        private Dictionary<Document, HashSet<DocumentEventHandler>> DocumentHandlers { get; } = new Dictionary<Document, HashSet<DocumentEventHandler>>();

        private Dictionary<Type, Func<Document, DocumentEventHandler>> RegisteredHandlers { get; } = new Dictionary<Type, Func<Document, DocumentEventHandler>>();

        private DocumentEventHandlers()
        {
            // Documents already open start with an empty set; they only receive handlers through
            // Register.
            foreach (Document doc in Application.DocumentManager)
            {
                this.DocumentHandlers.Add(doc, new HashSet<DocumentEventHandler>());
            }
            Application.DocumentManager.DocumentCreated += (s, e) =>
            {
                HashSet<DocumentEventHandler> handlers = new HashSet<DocumentEventHandler>();
                foreach (Func<Document, DocumentEventHandler> registeredHandler in this.RegisteredHandlers.Values)
                {
                    // Each registered factory is called once for the new document, giving it one
                    // handler per registered type.
                    handlers.Add(registeredHandler(e.Document));
                }
                this.DocumentHandlers.Add(e.Document, handlers);
            };
            Application.DocumentManager.DocumentToBeDestroyed += (s, e) =>
            {
                // A document missing from the map is ignored; otherwise its handlers are removed
                // from the map and then disposed.
                if (this.DocumentHandlers.TryGetValue(e.Document, out var handlers))
                {
                    this.DocumentHandlers.Remove(e.Document);
                    // cleanup
                    foreach (var item in handlers)
                    {
                        item.Dispose();
                    }
                }
            };
        }
        public static T Get<T>(Document document)
        {
            // Returns the first handler in the document's set that is a T, or default(T) if there
            // is none; a document that is not in the map makes the indexer throw
            // KeyNotFoundException.
            return Instance.DocumentHandlers[document].OfType<T>().FirstOrDefault();
        }
        public static void Register<THandler>(Func<Document, THandler> create) where THandler : DocumentEventHandler
        {
            // Only the first factory for a handler type is kept for future documents, but
            // documents already open get a handler from create either way.
            if (!Instance.RegisteredHandlers.ContainsKey(typeof(THandler)))
            {
                Instance.RegisteredHandlers.Add(typeof(THandler), create);
            }
            foreach (var doc in Instance.DocumentHandlers.Keys)
            {
                Instance.DocumentHandlers[doc].Add(create(doc));
            }
        }
    }
    public abstract partial class LinkManager : DocumentEventHandler
    {
        /// <summary>
        /// Ids of linked sources modified during the current command; OnCommandEnded drains it.
        /// </summary>
        protected HashSet<ObjectId> EntitiesToUpdate { get; }
        protected ILogger Logger { get; }

        /// <summary>
        /// Key in the named objects dictionary under which this manager's links are stored.
        /// </summary>
        private readonly string _application;

        protected LinkManager(
            Document document,
            string application,
            ILogger logger) : base(document)
        {
            EntitiesToUpdate = new HashSet<ObjectId>();
            _application = application;
            Logger = logger ?? LogManager.CreateNullLogger();
            // Links are read only once, here; after that the in-memory map is the working copy
            // until SaveLinks writes it back.
            _links = LoadLinks();
        }

        public HashSet<ObjectId> GetLinkedObjects(ObjectId from)
        {
            // The stored set itself is returned, so changes a caller makes to it change the links;
            // an unlinked id gets a new empty set that is not stored.
            if (_links.TryGetValue(from, out var linkedObjects))
            {
                return linkedObjects;
            }
            else
            {
                return new HashSet<ObjectId>();
            }
        }

        public void Link(ObjectId from, ObjectId to)
        {
            // Links are one-way, and the HashSet collapses duplicates, so linking A to B twice
            // leaves one entry.
            if (_links.TryGetValue(from, out var linkedObjects))
            {
                linkedObjects.Add(to);
            }
            else
            {
                _links.Add(from, new HashSet<ObjectId>() { to });
            }
        }

        public void Unlink(ObjectId from)
        {
            // Drops every target of from; links in which from is a target stay in place.
            _links.Remove(from);
        }

        public void Unlink(ObjectId from, ObjectId to)
        {
            if (_links.TryGetValue(from, out var linkedObjects))
            {
                linkedObjects.Remove(to);
            }
        }

        private DBDictionary GetLinkDictionary(Transaction ta, OpenMode openMode)
        {
            using (var namedObjectsDictionary = (DBDictionary)ta.GetObject(Document.Database.NamedObjectsDictionaryId, OpenMode.ForRead))
            {
                // If the entry is missing, a read gets a new empty dictionary that is never added
                // to the drawing, while a write creates the entry and registers it with the
                // transaction.
                if (!namedObjectsDictionary.Contains(_application))
                {
                    switch (openMode)
                    {
                        case OpenMode.ForRead:
                            return new DBDictionary();
                        case OpenMode.ForWrite:
                            DBDictionary linkDictionary = new DBDictionary();
                            // The named objects dictionary was opened for read, so it must be
                            // upgraded before SetAt.
                            namedObjectsDictionary.UpgradeOpen();
                            namedObjectsDictionary.SetAt(_application, linkDictionary);
                            ta.AddNewlyCreatedDBObject(linkDictionary, true);
                            return linkDictionary;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(openMode));
                    }
                }
                return (DBDictionary)ta.GetObject(namedObjectsDictionary.GetAt(_application), openMode);
            }
        }

        /// <summary>
        /// Gets an <see cref="ObjectId"/> from a known <paramref name="handle"/>.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        private static ObjectId GetObjectId(Database db, string handle)
        {
            // Keys are handle strings parsed as hexadecimal to match Handle.ToString in SaveLinks;
            // for example, "1A" becomes handle 26. A key that is not hex makes long.Parse throw.
            return db.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(long.Parse(handle, NumberStyles.HexNumber)), 0);
        }

        private Dictionary<ObjectId, HashSet<ObjectId>> LoadLinks()
        {
            return Document.Database.Wrap(ta =>
            {
                using (DBDictionary linkDictionary = GetLinkDictionary(ta, OpenMode.ForRead))
                {
                    Dictionary<ObjectId, HashSet<ObjectId>> links = new Dictionary<ObjectId, HashSet<ObjectId>>();
                    // Each entry is one source: its key is the source's handle and its Xrecord
                    // holds the target ids.
                    foreach (var item in linkDictionary)
                    {
                        ObjectId key = GetObjectId(Document.Database, item.Key);
                        using (var xrecord = (Xrecord)ta.GetObject(item.Value, OpenMode.ForRead))
                        {
                            // Every value is cast to ObjectId, matching the code 330 values that
                            // SaveLinks writes.
                            HashSet<ObjectId> values = xrecord.Select(tv => (ObjectId)tv.Value).ToHashSet();
                            links.Add(key, values);
                        }
                    }
                    return links;
                }
            });
        }
        private void SaveLinks()
        {
            Document.Database.Wrap(ta =>
            {
                using (DBDictionary linkDictionary = GetLinkDictionary(ta, OpenMode.ForWrite))
                {
                    // A copy of the entries, as stale ones are removed from the dictionary below
                    foreach (var item in linkDictionary.Cast<DBDictionaryEntry>().ToArray())
                    {
                        ObjectId objectId = GetObjectId(Document.Database, item.Key);
                        // Entries whose source is no longer in _links are erased, so the saved
                        // dictionary follows the in-memory map.
                        if (!_links.ContainsKey(objectId))
                        {
                            DBObject staleRecord = ta.GetObject(item.Value, OpenMode.ForWrite);
                            try
                            {
                                staleRecord.Erase();
                                linkDictionary.Remove(item.Key);
                            }
                            finally
                            {
                                staleRecord?.Dispose();
                            }
                        }
                    }
                    // Existing Xrecords are overwritten in place, and new sources get an Xrecord
                    // registered with the transaction.
                    foreach (var item in _links)
                    {
                        string key = item.Key.Handle.ToString();
                        // A source whose last target was removed with Unlink(from, to) still has a
                        // key in _links and so still gets an Xrecord, with no values in it.
                        var value = new ResultBuffer(item.Value.Select(id => new TypedValue(330, id)).ToArray());
                        if (linkDictionary.Contains(key))
                        {
                            using (var xrecord = (Xrecord)ta.GetObject(linkDictionary.GetAt(key), OpenMode.ForWrite))
                            {
                                xrecord.Data = value;
                            }
                        }
                        else
                        {
                            Xrecord xrecord = new Xrecord()
                            {
                                Data = value
                            };
                            linkDictionary.SetAt(key, xrecord);
                            ta.AddNewlyCreatedDBObject(xrecord, true);
                        }
                    }
                }
            });
        }

        protected override void OnCommandEnded(object sender, CommandEventArgs e)
        {
            // Iterates a snapshot, so the set can change during the updates without breaking the
            // loop; a failure for one source is logged and the remaining sources still run.
            foreach (ObjectId id in EntitiesToUpdate.ToArray())
            {
                try
                {
                    // If a queued source was unlinked before the command ended, _links[id] throws,
                    // and that exception is logged like any other.
                    UpdateLinkedEntities(_links[id].ToArray());
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error updating linked entities of {0}.", id);
                }
            }
            // Cleared after all updates, so ids queued while the loop ran are dropped as well.
            EntitiesToUpdate.Clear();
        }
        protected override void OnObjectModified(object sender, ObjectEventArgs e)
        {
            // Only sources that have links are queued; modifying an object that is only a target
            // triggers nothing.
            if (_links.ContainsKey(e.DBObject.Id))
            {
                EntitiesToUpdate.Add(e.DBObject.Id);
            }
        }
        protected override void OnObjectErased(object sender, ObjectErasedEventArgs e)
        {
            // An unerased object, as after an undone erase, gets back the links its erase dropped
            if (!e.Erased)
            {
                // Each record holds the erased id together with the link's source and target, so
                // links in which the object was at either end are restored.
                foreach (var link in _erasedLinks.Where(l => l.Erased == e.DBObject.Id))
                {
                    Link(link.From, link.To);
                }
                _erasedLinks.RemoveAll(l => l.Erased == e.DBObject.Id);
                return;
            }
            // An erased object cannot be linked anymore
            EntitiesToUpdate.Remove(e.DBObject.Id);
            // Records every link that has the erased object as source or target before the links
            // are removed; with A linked to B and C, and D linked to A, erasing A records (A,A,B),
            // (A,A,C) and (A,D,A).
            _erasedLinks.AddRange(_links.SelectMany(l => l.Value.Where(to => l.Key == e.DBObject.Id || to == e.DBObject.Id).Select(to => (e.DBObject.Id, l.Key, to))));
            _links.Remove(e.DBObject.Id);
            // Erased linked objects cannot be linked anymore
            foreach (var item in _links.Values)
            {
                item.Remove(e.DBObject.Id);
            }
        }

        protected override void OnBeginSave(object sender, DatabaseIOEventArgs e)
        {
            // Writing at BeginSave puts the current links into the drawing being saved.
            SaveLinks();
        }
    }
}
