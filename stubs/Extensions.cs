// Stand-in for the CAD host's API (what the AutoCAD.Extensions library reads: the civil drawing settings,
// command-line prompts, document and database events, the named-objects dictionary with its records,
// system variables, profiles, description keys, point groups and curve geometry): plain in-memory
// objects, not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.Civil
{
    /// <summary>
    /// Holds in-memory imitations of the Civil 3D and AutoCAD objects the library reads. Drawing
    /// settings are plain typed property holders, and profiles and alignments have straight-line
    /// geometry. An editor answers prompts from a queue filled beforehand. Documents and databases
    /// raise their events only when a method such as RunCommand, CloseAndDiscard, Modify or SaveAs
    /// is called. Objects join a database through Add or AddObject, and DBDictionary.SetAt adds a
    /// new entry's object the same way. Curves become point chains, so intersection and projection
    /// work segment by segment.
    /// </summary>
    public enum AngleUnitType { DecimalDegrees, Radians, Gradians }
    public enum AngleFormatType { Decimal, DegreesMinutesSeconds }
    public enum LinearUnitType { Meter, Foot }
    public enum GradeFormatType { Percentage, PerMille, RisePerRun, Angle }
    public enum DropDecimalWholeType { No, Yes }
    public enum DropLeadingZeroType { No, Yes }
    public enum DecimalCharacterType { Period, Comma }
    public enum DigitGroupingCharacterType { None, Comma, Period, Space }
}

namespace Autodesk.Civil.Settings
{
    public partial class PropertyEnum<T> where T : struct, Enum { public T Value { get; set; } }

    public partial class PropertyInt32 { public int Value { get; set; } }

    public partial class SettingsRoot { public SettingsDrawing DrawingSettings { get; } = new(); }

    public partial class SettingsDrawing { public SettingsAmbient AmbientSettings { get; } = new(); }

    /// <summary>The drawing's ambient settings; a new drawing has metres, decimal degrees, percent grades and
    /// periods as decimal characters, with no digit grouping.</summary>
    public partial class SettingsAmbient
    {
        public SettingsAngle Angle { get; } = new();
        public SettingsDistance Distance { get; } = new();
        public SettingsGrade Grade { get; } = new();
        public SettingsStation Station { get; } = new();

        public partial class SettingsUnitlessNumber
        {
            public PropertyInt32 Precision { get; } = new() { Value = 3 };
            public PropertyEnum<DecimalCharacterType> DecimalCharacter { get; } = new();
            public PropertyEnum<DigitGroupingCharacterType> DigitGroupingCharacter { get; } = new();
        }

        public partial class SettingsAngle : SettingsUnitlessNumber
        {
            public PropertyEnum<AngleUnitType> Unit { get; } = new();
            public PropertyEnum<AngleFormatType> Format { get; } = new();
            public PropertyEnum<DropDecimalWholeType> DropDecimalForWholeNumbers { get; } = new();
            public PropertyEnum<DropLeadingZeroType> DropLeadingZerosForDegrees { get; } = new();
        }

        public partial class SettingsDistance : SettingsUnitlessNumber { public PropertyEnum<LinearUnitType> Unit { get; } = new(); }

        public partial class SettingsGrade : SettingsUnitlessNumber { public PropertyEnum<GradeFormatType> Format { get; } = new(); }

        public partial class SettingsStation : SettingsUnitlessNumber { }
    }
}

namespace Autodesk.Civil.ApplicationServices
{
    public partial class CivilDocument
    {
        public Autodesk.Civil.Settings.SettingsRoot Settings { get; } = new();

        /// <summary>The ids of the COGO points in model space.</summary>
        public ObjectIdCollection GetAllPointIds()
        {
            var ids = new ObjectIdCollection();
            foreach (var id in CogoPoints) ids.Add(id);
            return ids;
        }
    }
}

namespace Autodesk.Civil.DatabaseServices
{
    /// <summary>Stand-in only to create: a group of the given point numbers.</summary>
    public partial class PointGroup : DBObject
    {
        private readonly uint[] numbers;
        public PointGroup(params uint[] numbers) { this.numbers = numbers; }
        public uint[] GetPointNumbers() => (uint[])numbers.Clone();
    }

    /// <summary>A profile of an alignment, given by its vertical intersection points (station, elevation),
    /// between which the elevation runs straight.</summary>
    public partial class Profile : Entity
    {
        private readonly (double Station, double Elevation)[] points;

        /// <summary>Stand-in only: a profile through the points, in station order.</summary>
        public Profile(string name, params (double Station, double Elevation)[] points) { Name = name; this.points = points.OrderBy(p => p.Station).ToArray(); }

        public string Name { get; set; }
        public double StartingStation => points[0].Station;
        public double EndingStation => points[^1].Station;

        /// <summary>Throws ArgumentException outside the profile's stations, as the host does.</summary>
        public double ElevationAt(double station)
        {
            if (station < StartingStation || station > EndingStation) throw new ArgumentException("station out of range", nameof(station));
            // Elevations run straight between points even across a vertical curve, where Civil 3D
            // follows the curve's parabola.
            int i = Math.Max(1, Array.FindIndex(points, p => p.Station >= station));
            var (s0, z0) = points[i - 1];
            var (s1, z1) = points[i];
            return s1 == s0 ? z1 : z0 + (z1 - z0) * (station - s0) / (s1 - s0);
        }
    }

    public partial class Alignment
    {
        private readonly ObjectIdCollection profileIds = new();

        /// <summary>The stand-in's alignments start at station 0.</summary>
        public double StartingStation => 0;
        public double EndingStation => Length;

        /// <summary>Stand-in only: adds the profile to the database as one of this alignment's.</summary>
        public ObjectId AddProfile(Profile profile)
        {
            var id = Database.AddObject(profile, ObjectId);
            profileIds.Add(id);
            return id;
        }

        public ObjectIdCollection GetProfileIds() => profileIds;

        /// <summary>The point at the station and the offset from it, positive to the right.</summary>
        public void PointLocation(double station, double offset, ref double easting, ref double northing)
        {
            var p = GetPointAtDist(station);
            double ahead = Math.Min(station + 1e-6, Length), back = Math.Max(station - 1e-6, 0);
            var t = GetPointAtDist(ahead) - GetPointAtDist(back);
            t = t / t.Length;
            easting = p.X + offset * t.Y;
            northing = p.Y - offset * t.X;
        }
    }

    public partial class PointDescriptionKey : DBObject
    {
        internal PointDescriptionKey(string code) { DisplayName = code; }
        public string DisplayName { get; }
    }

    public partial class PointDescriptionKeySet : DBObject
    {
        private readonly ObjectIdCollection keys = new();
        public string Name { get; private set; }
        public static ObjectId Create(Database database, string name) => database.Add(new PointDescriptionKeySet { Name = name });
        /// <summary>A new key of the code, shown by its code.</summary>
        public ObjectId Add(string code) { var id = Database.AddObject(new PointDescriptionKey(code), ObjectId); keys.Add(id); return id; }
        public ObjectIdCollection GetPointDescriptionKeyIds() { var ids = new ObjectIdCollection(); foreach (var k in keys) ids.Add(k); return ids; }
    }

    public static partial class PointDescriptionKeySetCollection
    {
        public static ObjectIdCollection GetPointDescriptionKeySets(Database database)
        {
            var ids = new ObjectIdCollection();
            foreach (var set in database.ObjectsOf<PointDescriptionKeySet>()) ids.Add(set.ObjectId);
            return ids;
        }
    }
}

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { OK, Error, Cancel }

    public partial class PromptEntityOptions
    {
        private readonly List<(Type Type, bool ExactMatch)> allowed = new();
        public PromptEntityOptions(string message) { Message = message; }
        public string Message { get; }
        internal string RejectMessage { get; private set; }
        public void SetRejectMessage(string message) => RejectMessage = message;
        public void AddAllowedClass(Type type, bool exactMatch) => allowed.Add((type, exactMatch));
        internal bool Allows(Type type) => allowed.Count == 0 || allowed.Any(a => a.ExactMatch ? a.Type == type : a.Type.IsAssignableFrom(type));
    }

    public partial class PromptEntityResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id, Point3d point) { Status = status; ObjectId = id; PickedPoint = point; }
        public PromptStatus Status { get; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public partial class PromptPointResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) { Status = status; Value = value; }
        public PromptStatus Status { get; }
        public Point3d Value { get; }
    }

    /// <summary>Answers prompts from the user's answers queued beforehand; with none left the prompt is cancelled.</summary>
    public partial class Editor
    {
        private readonly Queue<object> answers = new();

        /// <summary>Stand-in only: what the user will pick: an object id (picked at its id's point, the origin) or a point.</summary>
        public void Answer(params object[] picks) { foreach (var p in picks) answers.Enqueue(p); }

        /// <summary>Stand-in only: what was written to the command line.</summary>
        public string CommandLine { get; private set; } = "";

        public void WriteMessage(string message) => CommandLine += message;

        /// <summary>A pick of an object of a class the options do not allow is refused with the reject
        /// message and the prompt asked again.</summary>
        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            WriteMessage(options.Message);
            while (answers.Count > 0)
            {
                if (answers.Dequeue() is ObjectId id && options.Allows(id.Database.Lookup(id).GetType()))
                    return new PromptEntityResult(PromptStatus.OK, id, Point3d.Origin);
                WriteMessage(options.RejectMessage);
            }
            return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null, Point3d.Origin);
        }

        public PromptPointResult GetPoint(string message)
        {
            WriteMessage(message);
            return answers.Count > 0 && answers.Dequeue() is Point3d p ? new PromptPointResult(PromptStatus.OK, p) : new PromptPointResult(PromptStatus.Cancel, Point3d.Origin);
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string name) { GlobalCommandName = name; }
        public string GlobalCommandName { get; }
    }

    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public partial class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public partial class Document
    {
        public EditorInput.Editor Editor { get; } = new();
        public event CommandEventHandler CommandEnded;

        /// <summary>Stand-in only: the user runs a command; CommandEnded is raised when it returns.</summary>
        public void RunCommand(string globalName, Action command)
        {
            command();
            // If the command throws, CommandEnded is skipped and no other event is raised, whereas
            // the host reports a failed or cancelled command through its own events.
            CommandEnded?.Invoke(this, new CommandEventArgs(globalName));
        }

        /// <summary>Closes the document: DocumentToBeDestroyed is raised and it leaves the collection.</summary>
        public void CloseAndDiscard() => Application.DocumentManager.Close(this);
    }

    public partial class DocumentCollection
    {
        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentToBeDestroyed;

        internal void Close(Document document)
        {
            DocumentToBeDestroyed?.Invoke(this, new DocumentCollectionEventArgs(document));
            documents.Remove(document);
            if (active == document) MdiActiveDocument = documents.FirstOrDefault();
        }
    }

    public static partial class Application
    {
        /// <summary>
        /// Only CPROFILE exists until set. Reading any other name throws eInvalidInput, and
        /// SetSystemVariable stores any name. AutoCAD provides its full set of system variables and
        /// rejects setting an unknown one.
        /// </summary>
        private static readonly Dictionary<string, object> systemVariables = new(StringComparer.OrdinalIgnoreCase) { ["CPROFILE"] = "<<Unnamed Profile>>" };
        public static object GetSystemVariable(string name) => systemVariables.TryGetValue(name, out var v) ? v : throw new Runtime.Exception("eInvalidInput");
        public static void SetSystemVariable(string name, object value) => systemVariables[name] = value;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion { Current }

    public enum Intersect { OnBothOperands }

    public partial class DatabaseIOEventArgs : EventArgs
    {
        internal DatabaseIOEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public partial class ObjectErasedEventArgs : EventArgs
    {
        internal ObjectErasedEventArgs(DBObject obj, bool erased) { DBObject = obj; Erased = erased; }
        public DBObject DBObject { get; }
        public bool Erased { get; }
    }

    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public partial class Database
    {
        private ObjectId namedObjects;
        public event DatabaseIOEventHandler BeginSave;
        public event ObjectErasedEventHandler ObjectErased;
        public event ObjectEventHandler ObjectModified;

        public ObjectId NamedObjectsDictionaryId => namedObjects.IsNull ? namedObjects = Add(new DBDictionary()) : namedObjects;

        /// <summary>Raises BeginSave; the stand-in keeps the drawing in memory and writes no file.</summary>
        public void SaveAs(string fileName, DwgVersion version) => BeginSave?.Invoke(this, new DatabaseIOEventArgs(fileName));

        internal void RaiseModified(DBObject obj) => ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
        internal void RaiseErased(DBObject obj, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, erased));
    }

    public partial class DBObject
    {
        /// <summary>Stand-in only: the user changed the object; ObjectModified is raised.</summary>
        public void Modify() => Database.RaiseModified(this);
    }

    public static partial class SymbolUtilityServices
    {
        /// <summary>
        /// Gives the current space, which may be paper space, unlike the host, which always returns
        /// model space.
        /// </summary>
        public static ObjectId GetBlockModelSpaceId(Database db) => db.CurrentSpaceId;
    }

    public partial struct DBDictionaryEntry
    {
        internal DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Named entries; a new entry's object enters the database with it. Enumerates a snapshot of the entries.</summary>
    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private readonly Dictionary<string, ObjectId> entries = new(StringComparer.OrdinalIgnoreCase);
        public bool Contains(string key) => entries.ContainsKey(key);
        public ObjectId GetAt(string key) => entries.TryGetValue(key, out var id) ? id : throw new Runtime.Exception("eKeyNotFound");
        public ObjectId SetAt(string key, DBObject value) => entries[key] = value.ObjectId.IsNull ? Database.AddObject(value, ObjectId) : value.ObjectId;
        public void Remove(string key) => entries.Remove(key);
        public IEnumerator<DBDictionaryEntry> GetEnumerator() => entries.Select(e => new DBDictionaryEntry(e.Key, e.Value)).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public partial class ResultBuffer : IEnumerable<TypedValue>
    {
        private readonly TypedValue[] values;
        public ResultBuffer(params TypedValue[] values) { this.values = values; }
        public IEnumerator<TypedValue> GetEnumerator() => ((IEnumerable<TypedValue>)values).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Enumerates the values of its data.</summary>
    public partial class Xrecord : DBObject, IEnumerable<TypedValue>
    {
        public ResultBuffer Data { get; set; } = new();
        public IEnumerator<TypedValue> GetEnumerator() => Data.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Curve
    {
        /// <summary>The curve as a chain of points: a line's two ends or a 3D polyline's vertices.</summary>
        public Curve3d GetGeCurve() => this switch
        {
            Line l => new Curve3d(new[] { l.StartPoint, l.EndPoint }),
            Polyline3d p => new Curve3d(p.Vertices.Select(v => v.Position).Concat(p.Closed ? new[] { p.Vertices[0].Position } : Array.Empty<Point3d>()).ToArray()),
            _ => throw new NotSupportedException($"{GetType().Name} has no geometric curve in the stand-in"),
        };

        /// <summary>
        /// Always builds an open 3D polyline from the chain, where the host gives a curve of the
        /// matching kind, such as a line for a line segment.
        /// </summary>
        public static Curve CreateFromGeCurve(Curve3d curve) => new Polyline3d(new Point3dCollection(curve.Points), false);

        /// <summary>Adds the points where the two curves' chains cross.</summary>
        public void IntersectWith(Entity entity, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            // Here the other entity must be a line or 3D polyline, and the intersect type and
            // graphic markers are ignored. The host intersects any curve and honours the extension
            // options of the intersect type.
            var a = GetGeCurve().Points;
            var b = ((Curve)entity).GetGeCurve().Points;
            for (int i = 1; i < a.Length; i++)
                for (int j = 1; j < b.Length; j++)
                    if (Curve3d.Crossing(a[i - 1], a[i], b[j - 1], b[j]) is Point3d p && !points.Any(q => q.DistanceTo(p) < 1e-9))
                        points.Add(p);
        }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Plane
    {
        internal Point3d Origin { get; private init; }
        internal Vector3d Normal => XAxis.CrossProduct(YAxis);
    }

    /// <summary>A chain of points.</summary>
    public partial class Curve3d
    {
        internal Curve3d(Point3d[] points) { Points = points; }
        internal Point3d[] Points { get; }

        /// <summary>The chain projected straight onto the plane.</summary>
        public Entity3d GetOrthoProjectEntity(Plane projectionPlane)
        {
            var n = projectionPlane.Normal;
            return new Curve3d(Points.Select(p => p - (p - projectionPlane.Origin).DotProduct(n) * n).ToArray());
        }

        /// <summary>Where the segments meet, within a tolerance, or null.</summary>
        internal static Point3d? Crossing(Point3d p1, Point3d p2, Point3d q1, Point3d q2)
        {
            Vector3d u = p2 - p1, v = q2 - q1, w = p1 - q1;
            double a = u.DotProduct(u), b = u.DotProduct(v), c = v.DotProduct(v), d = u.DotProduct(w), e = v.DotProduct(w), den = a * c - b * b;
            double s = den < 1e-12 ? 0 : Math.Clamp((b * e - c * d) / den, 0, 1);
            double t = c < 1e-12 ? 0 : Math.Clamp((e + b * s) / c, 0, 1);
            s = a < 1e-12 ? 0 : Math.Clamp((t * b - d) / a, 0, 1);
            Point3d ps = p1 + s * u, qt = q1 + t * v;
            return ps.DistanceTo(qt) < 1e-9 ? ps : null;
        }
    }

    public partial class Curve3d : Entity3d { }

    public partial class Entity3d { }
}
