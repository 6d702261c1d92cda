// Stand-in for the CAD host's API (colours, runtime classes, application and documents): plain in-memory
// objects that let the add-in run; not the host.
using System.Collections;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByBlock, ByLayer, ByColor, ByAci }

    public partial class Color
    {
        private static readonly string[] AciNames = { "red", "yellow", "green", "cyan", "blue", "magenta", "white" };
        private static readonly System.Drawing.Color[] AciColors =
        {
            System.Drawing.Color.FromArgb(255, 0, 0), System.Drawing.Color.FromArgb(255, 255, 0), System.Drawing.Color.FromArgb(0, 255, 0),
            System.Drawing.Color.FromArgb(0, 255, 255), System.Drawing.Color.FromArgb(0, 0, 255), System.Drawing.Color.FromArgb(255, 0, 255),
            System.Drawing.Color.FromArgb(255, 255, 255), System.Drawing.Color.FromArgb(128, 128, 128), System.Drawing.Color.FromArgb(192, 192, 192),
        };
        private System.Drawing.Color rgb;

        public ColorMethod ColorMethod { get; private set; }
        public short ColorIndex { get; private set; }
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public bool IsByColor => ColorMethod == ColorMethod.ByColor;
        public bool IsByAci => ColorMethod == ColorMethod.ByAci;

        public static Color FromRgb(byte red, byte green, byte blue)
            => new Color { ColorMethod = ColorMethod.ByColor, rgb = System.Drawing.Color.FromArgb(red, green, blue) };

        public static Color FromColorIndex(ColorMethod method, short index) => new Color { ColorMethod = method, ColorIndex = index };

        /// <summary>The RGB value of a true colour, or of the ACI colours 1 to 9.</summary>
        public System.Drawing.Color ColorValue => IsByColor ? rgb
            : IsByAci && ColorIndex >= 1 && ColorIndex <= AciColors.Length ? AciColors[ColorIndex - 1]
            : throw new NotSupportedException("the stand-in resolves true colours and ACI 1 to 9 only");

        public string ColorNameForDisplay => IsByColor ? $"{rgb.R},{rgb.G},{rgb.B}"
            : IsByAci ? (ColorIndex >= 1 && ColorIndex <= AciNames.Length ? AciNames[ColorIndex - 1] : ColorIndex.ToString())
            : ColorMethod.ToString();
    }
}

namespace Autodesk.AutoCAD.Runtime
{
    public partial class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public partial class RXClass
    {
        internal RXClass(Type type) { Type = type; }
        internal Type Type { get; }
        public string Name => Type.Name;
        public bool IsDerivedFrom(RXClass other) => other.Type.IsAssignableFrom(Type);
    }

    public partial class RXObject
    {
        private static readonly Dictionary<Type, RXClass> classes = new();
        public static RXClass GetClass(Type type)
        {
            lock (classes)
            {
                if (!classes.TryGetValue(type, out var c)) classes[type] = c = new RXClass(type);
                return c;
            }
        }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    public partial class Window
    {
        public string Text { get; set; }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    public partial class Document
    {
        /// <summary>Stand-in only: a document named by its drawing path, over the given database.</summary>
        public Document(string name, Database database) { Name = name; Database = database; }
        public string Name { get; }
        public Database Database { get; }
    }

    public partial class DocumentCollection : IEnumerable<Document>
    {
        private readonly List<Document> documents = new();
        private Document active;

        /// <summary>Setting it also makes its database the working database.</summary>
        public Document MdiActiveDocument
        {
            get => active;
            set
            {
                // Assigning a document not yet in the list adds it and raises DocumentCreated
                // here; AutoCAD only activates documents it already has open.
                if (value != null && !documents.Contains(value))
                {
                    documents.Add(value);
                    DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(value));
                }
                active = value;
                HostApplicationServices.WorkingDatabase = value?.Database;
            }
        }

        /// <summary>
        /// Always the active document here, whereas AutoCAD's current document can differ from
        /// MdiActiveDocument.
        /// </summary>
        public Document CurrentDocument => active;
        public IEnumerator<Document> GetEnumerator() => documents.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static partial class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        /// <summary>
        /// A fixed version here; AutoCAD reports that of the running host.
        /// </summary>
        public static Version Version { get; } = new Version(24, 3);
        public static Windows.Window MainWindow { get; } = new Windows.Window { Text = "Civil 3D Host - [Drawing]" };
    }
}

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static partial class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        /// <summary>Shows the window modally and hands back its dialog result; the stand-in has no WPF
        /// reference, so it calls the window's own ShowDialog.</summary>
        public static bool? ShowModalWindow(object window)
            => (bool?)window.GetType().GetMethod("ShowDialog", Type.EmptyTypes).Invoke(window, null);
    }
}
