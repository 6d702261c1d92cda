using System.Globalization;
using Autodesk.Civil;
using Autodesk.Civil.Settings;

namespace AutoCAD.Extensions.Civil.Settings
{
    /// <summary>
    /// Number formats and unit symbols from the drawing's ambient settings.
    /// </summary>
    public static class SettingsExtensions
    {
        public static string GetUnitSymbol(this AngleUnitType unit) => unit switch
        {
            AngleUnitType.DecimalDegrees => "°",
            AngleUnitType.Gradians => "gon",
            _ => "rad",
        };

        public static string GetUnitSymbol(this LinearUnitType unit) => unit == LinearUnitType.Foot ? "ft" : "m";

        public static string GetUnitSymbol(this GradeFormatType format) => format switch
        {
            GradeFormatType.Percentage => "%",
            GradeFormatType.PerMille => "‰",
            GradeFormatType.Angle => "°",
            _ => "m/m",
        };

        /// <summary>
        /// A copy of the base (by default the current culture's) with the drawing's precision, decimal
        /// character and digit grouping character.
        /// </summary>
        public static NumberFormatInfo GetNumberFormatInfo(this SettingsAmbient.SettingsUnitlessNumber settings, NumberFormatInfo baseInfo = null)
        {
            var info = (NumberFormatInfo)(baseInfo ?? NumberFormatInfo.CurrentInfo).Clone();
            info.NumberDecimalDigits = settings.Precision.Value;
            info.NumberDecimalSeparator = settings.DecimalCharacter.Value == DecimalCharacterType.Comma ? "," : ".";
            info.NumberGroupSeparator = settings.DigitGroupingCharacter.Value switch
            {
                DigitGroupingCharacterType.Comma => ",",
                DigitGroupingCharacterType.Period => ".",
                DigitGroupingCharacterType.Space => " ",
                _ => "",
            };
            return info;
        }

        /// <summary>
        /// A format with the info's decimal digits, grouping thousands when it has a group separator.
        /// </summary>
        public static string GetFormatString(this NumberFormatInfo info)
            => (info.NumberGroupSeparator.Length > 0 ? "#,##0" : "0") + (info.NumberDecimalDigits > 0 ? "." + '0'.Repeat(info.NumberDecimalDigits) : "");

        public static string Repeat(this char c, int count) => new string(c, count);
    }
}
