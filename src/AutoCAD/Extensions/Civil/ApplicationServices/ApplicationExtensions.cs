/*
 * Exposes two static properties about the Civil environment. One forwards to the general workload
 * flags. The other takes the CPROFILE system variable and strips "<", ">" and "C3D_", so a profile
 * named "<C3D_de>" yields "de".
 */
using Autodesk.AutoCAD.ApplicationServices;

using System;

using AE = AutoCAD.Extensions;

namespace AutoCAD.Extensions.Civil.ApplicationServices
{
    public class ApplicationExtensions
    {
        /// <summary>
        /// Only delegates to the AvailableWorkloads flag check, so both always return the same
        /// result.
        /// </summary>
        [Obsolete("Use AutoCAD.Extensions.ApplicationServices.ApplicationExtensions.AvailableWorkloads.HasFlag(AutoCADWorkloads.Civil). Deprecated since 12.08.2019.")]
        public static bool IsCivilEnvironment
            => AE::ApplicationServices.ApplicationExtensions.AvailableWorkloads.HasFlag(AE::ApplicationServices.AutoCADWorkloads.Civil);

        /// <summary>
        /// Liefert die aktuell eingestellte Country in Form des Suffix AutoCAD.Extensions.Civil3D.Country.de bzw. AutoCAD.Extensions.Civil3D.Country.at
        /// </summary>
        public static string Country
            => ((string)Application.GetSystemVariable("CPROFILE")).Replace("<", "").Replace(">", "").Replace("C3D_", "");
    }
}
