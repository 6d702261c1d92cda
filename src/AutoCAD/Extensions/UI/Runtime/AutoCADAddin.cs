using Autodesk.AutoCAD.Runtime;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    /// The base of an add-in: the host creates it through the assembly's ExtensionApplication attribute,
    /// initialises it once the assembly is loaded and terminates it when the host closes.
    /// </summary>
    public abstract class AutoCADAddin : IExtensionApplication
    {
        protected AutoCADAddin(Type addinType)
        {
            AddinType = addinType;
        }

        /// <summary>
        /// The concrete add-in type, whose assembly holds the commands.
        /// </summary>
        public Type AddinType { get; }

        public void Initialize()
        {
            CreateRibbon();
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Creates ribbons, dockable palettes and other UI.
        /// </summary>
        protected abstract void CreateRibbon();
    }
}
