/*
 * Holds an angle in radians and formats it in the unit chosen for display. The constructor that
 * takes a unit converts degrees or gradians to radians, while the single-argument constructor and
 * the implicit conversion store the number unchanged. Formatting, precision and leading-zero rules
 * are read from the active Civil document's ambient angle settings on every access, so a document
 * must be open and the output follows later changes to the drawing. All ToString overloads end in
 * the four-argument one, which converts back from radians with To and adds the unit suffix.
 */
using System;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.Settings;
using System.Globalization;
using AutoCAD.Extensions.Civil.Settings;
using Autodesk.Civil;

namespace AutoCAD.Extensions.Civil.DatabaseServices;

public struct Angle : IComparable<Angle>, IFormattable
{
    public bool DropDecimalForWholeNumbers => Settings.DropDecimalForWholeNumbers.Value == Keywords.Yes;

    public bool DropLeadingZerosForDegrees => Settings.DropLeadingZerosForDegrees.Value == Keywords.Yes;

    /// <summary>
    /// Built from the drawing's precision, so a precision of 3 gives "##0.000".
    /// </summary>
    public static string FormatString => "##0." + new string('0', Settings.Precision.Value);

    /// <summary>
    /// Looked up afresh on each use rather than cached, so every property built on it follows the
    /// active drawing.
    /// </summary>
    public static SettingsAmbient.SettingsAngle Settings => CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Angle;

    public AngleFormatType AngleFormat => Settings.Format.Value;

    public AngleUnitType DisplayUnit { get; set; }

    public string UnitSymbol => DisplayUnit.GetUnitSymbol();

    public double Value { get; set; }

    public bool Clockwise { get; set; }

    public bool IsInfinity => double.IsInfinity(Value);

    public bool IsNan => double.IsNaN(Value);

    /// <summary>
    /// The value is taken as radians, and the display unit comes from the drawing settings.
    /// </summary>
    public Angle(double value)
    {
        Clockwise = false;
        DisplayUnit = Settings.Unit.Value;
        Value = value;
    }

    /// <summary>
    /// Example: 90 in DecimalDegrees is stored as 90 * π / 180, about 1.5708, and DisplayUnit stays
    /// DecimalDegrees.
    /// </summary>
    public Angle(double value, AngleUnitType unit)
    {
        Clockwise = false;
        DisplayUnit = unit;

        switch (unit)
        {
            case AngleUnitType.DecimalDegrees:
                Value = value * Math.PI / 180.0;
                break;
            case AngleUnitType.Gradians:
                Value = value * Math.PI / 200.0;
                break;
            // Radians and any other unit are stored as given.
            default:
                Value = value;
                break;
        }
    }

    /// <summary>
    /// A plain double is therefore read as radians.
    /// </summary>
    public static implicit operator Angle(double value) => new(value);

    /// <summary>
    /// Only Value is compared, so DisplayUnit and Clockwise do not affect ordering, and double
    /// ordering puts NaN below every number.
    /// </summary>
    public int CompareTo(Angle other) => Value.CompareTo(other.Value);

    /// <summary>
    /// This reverses the constructor's conversion: π/2 gives 90 for DecimalDegrees and 100 for
    /// Gradians.
    /// </summary>
    public double To(AngleUnitType unit)
        => unit switch
        {
            AngleUnitType.DecimalDegrees => Value * 180f / Math.PI,
            AngleUnitType.Gradians => Value * 200f / Math.PI,
            _ => Value,
        };

    public override string ToString() => ToString(FormatString, NumberFormatInfo.CurrentInfo);

    public string ToString(string format) => ToString(format, NumberFormatInfo.CurrentInfo);

    public string ToString(IFormatProvider formatProvider) => ToString(FormatString, formatProvider);

    public string ToString(string format, IFormatProvider formatProvider)
    {
        // NaN and the infinities return before the settings are read.
        if (IsNan) return string.Empty;
        if (double.IsPositiveInfinity(Value)) return "∞";
        if (double.IsNegativeInfinity(Value)) return "-∞";

        var numberFormatInfo = Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));

        switch (DisplayUnit)
        {
            // Degrees-minutes-seconds output ignores the format argument. Precision, leading zeros
            // and the decimal character come from the drawing settings.
            case AngleUnitType.DecimalDegrees:
            {
                // convert to decimal degrees
                var degrees = To(AngleUnitType.DecimalDegrees);

                // formatting decimal degrees output
                if (AngleFormat == AngleFormatType.DegreesMinutesSeconds)
                {
                    // the size in seconds, rounded to the precision shown before it is split, so a
                    // whole degree that converts back a hair below stays a whole degree; the sign
                    // is written once, before the degrees
                    var seconds = Math.Round(Math.Abs(degrees) * 3600, Settings.Precision.Value, MidpointRounding.AwayFromZero);

                    // degrees
                    var degreesPart = Math.Truncate(seconds / 3600);

                    // minutes
                    var minutesPart = Math.Truncate((seconds - degreesPart * 3600) / 60);

                    // seconds
                    var secondsPart = seconds - degreesPart * 3600 - minutesPart * 60;

                    // Example with precision 2 and leading zeros kept: 12.5 degrees splits into
                    // 12, 30 and 0.00, giving 012° 30' 00.00" (a single quote marks the minutes, a
                    // double quote the seconds).
                    return $"{(degrees < 0 ? "-" : "")}{degreesPart.ToString(DropLeadingZerosForDegrees ? "##0" : "000")}° {
                        minutesPart.ToString(DropLeadingZerosForDegrees ? "#0" : "00")}' {
                        secondsPart.ToString((DropLeadingZerosForDegrees ? "#0" : "00") + "." + new string('0', Settings.Precision.Value), numberFormatInfo)}\"";
                }

                // Example: with format "##0.00", π/4 prints as "45.00 °".
                return $"{degrees.ToString(format, numberFormatInfo)} °";
            }
            case AngleUnitType.Radians:
                return $"{Value.ToString(format, numberFormatInfo)} rad";
            case AngleUnitType.Gradians:
                return $"{To(AngleUnitType.Gradians).ToString(format, numberFormatInfo)} gon";
            // A DisplayUnit without a case here produces no text.
            default:
                return string.Empty;
        }
    }
}
