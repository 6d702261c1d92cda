namespace AutoCAD.Extensions.ApplicationServices
{
    /// <summary>
    /// The product verticals of the running host.
    /// </summary>
    [Flags]
    public enum AutoCADWorkloads
    {
        AutoCAD = 1,
        Civil = 2,
    }

    public class ApplicationExtensions
    {
        /// <summary>
        /// AutoCAD, and Civil when the host's Civil application is loaded.
        /// </summary>
        public static AutoCADWorkloads AvailableWorkloads
            => AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetType("Autodesk.Civil.ApplicationServices.CivilApplication") != null)
                ? AutoCADWorkloads.AutoCAD | AutoCADWorkloads.Civil
                : AutoCADWorkloads.AutoCAD;
    }
}
