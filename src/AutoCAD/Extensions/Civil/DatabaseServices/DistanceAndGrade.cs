/*
 * Wraps a double as a Distance or a Grade so drawing values can be compared, added and printed
 * with the active Civil document's ambient distance and grade settings. Every static Settings,
 * Unit and FormatString property reads those settings again on each access, so formatting and
 * parsing need an active Civil document and follow later setting changes. Distance parsing splits
 * off an optional unit token and checks it against the current unit symbol. All ToString overloads
 * funnel into one three-argument overload per type, and DistanceConverter lets
 * TypeDescriptor-based conversions exchange Distance and double.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using static Autodesk.Civil.Settings.SettingsAmbient;
using AutoCAD.Extensions.Civil.Settings;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
	/// <summary>
	/// represents a distance
	/// </summary>
	[TypeConverter(typeof(DistanceConverter))]
	public struct Distance : IComparable<Distance>, IFormattable
	{
		/// <summary>
		/// The integer part always shows at least one digit, and the fraction part is '0'.Repeat
		/// applied to the drawing's distance precision; with a format of "#########0.00", 3.14159
		/// prints as "3.14" and 0.5 as "0.50".
		/// </summary>
		public static string FormatString => "#########0." + '0'.Repeat(Settings.Precision.Value);
		/// <summary>
		/// Read through CivilApplication.ActiveDocument on every access, so each use needs an
		/// active Civil document and sees the current settings.
		/// </summary>
		public static SettingsDistance Settings => CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Distance;
		public static LinearUnitType Unit => Settings.Unit.Value;
		public static string UnitSymbol => Unit.GetUnitSymbol();

		public double Value { get; set; }

		/// <summary>
		/// NaN marks a missing distance, and ToString turns it into an empty string with no unit.
		/// </summary>
		public bool IsNan => double.IsNaN(Value);

		public Distance(double value)
		{
			Value = value;
		}

		/// <summary>
		/// this enables us use distances as double
		/// </summary>
		public static implicit operator Distance(double value) => new Distance(value);

		/// <summary>
		/// for those who really need it as an actual double
		/// </summary>
		public static implicit operator double(Distance value) => value.Value;

		public int CompareTo(Distance other)
		{
			return Value.CompareTo(other.Value);
		}

		public static Distance Parse(string s)
		{
			// Splits on single spaces, so "12.5 m" gives "12.5" and "m", and a bare number skips
			// the unit check; tokens past the second are ignored, while a double space yields an
			// empty second token that is compared against the unit symbol.
			string[] splits = s.Split(' ');
			if(splits.Length > 1 && splits[1] != UnitSymbol)
				throw new ArgumentException($"Expected unit '{UnitSymbol}'.");
			// Number separators come from the settings' GetNumberFormatInfo, whereas the overload
			// below uses the caller's style and provider as given.
			return new Distance(double.Parse(splits[0], Settings.GetNumberFormatInfo()));
		}

		public static Distance Parse(string s, NumberStyles style, IFormatProvider provider)
		{
			string[] splits = s.Split(' ');
			if(splits.Length > 1 && splits[1] != UnitSymbol)
				throw new ArgumentException($"Expected unit '{UnitSymbol}'.");
			return new Distance(double.Parse(splits[0], style, provider));
		}

		public override string ToString()
		{
			return ToString(FormatString, NumberFormatInfo.CurrentInfo, true);
		}

		public string ToString(bool addUnit)
		{
			return ToString(FormatString, NumberFormatInfo.CurrentInfo, addUnit);
		}

		public string ToString(string format, bool addUnit = true)
		{
			return ToString(format, NumberFormatInfo.CurrentInfo, addUnit);
		}

		public string ToString(IFormatProvider formatProvider, bool addUnit = true)
		{
			return ToString(FormatString, formatProvider, addUnit);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			return ToString(format, formatProvider, true);
		}

		public string ToString(string format, IFormatProvider formatProvider, bool addUnit)
		{
			if(IsNan)
				return string.Empty;

			// The caller's provider is turned into a NumberFormatInfo and handed to the settings'
			// GetNumberFormatInfo, whose result formats the value while the format string decides
			// the digits.
			NumberFormatInfo info = Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));
			string ret = Value.ToString(format, info);
			// The unit is joined with one space, the same shape Parse splits on, so "12.50 m" can
			// be read back when the symbol still matches.
			if(addUnit)
				ret += " " + UnitSymbol;
			return ret;
		}

		public static bool TryParse(string s, out Distance result)
		{
			// Only FormatException is caught: a wrong unit token throws ArgumentException from
			// Parse and a null string fails in Split, and both reach the caller.
			try
			{
				result = Distance.Parse(s);
				return true;
			} catch(FormatException)
			{
				// Failure yields zero through the implicit double conversion.
				result = 0;
				return false;
			}
		}


		public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Distance result)
		{
			try
			{
				result = Distance.Parse(s, style, provider);
				return true;
			} catch(FormatException)
			{
				result = 0;
				return false;
			}
		}

		public static Distance operator +(Distance left, Distance right)
		{
			// left is a copy of the caller's struct, so changing it here leaves both operands
			// untouched.
			left.Value += right.Value;
			return left;
		}
		public static Distance operator -(Distance left, Distance right)
		{
			left.Value -= right.Value;
			return left;
		}
		public static bool operator >(Distance left, Distance right)
		{
			return left.Value > right.Value;
		}
		public static bool operator >=(Distance left, Distance right)
		{
			return left.Value >= right.Value;
		}
		public static bool operator <(Distance left, Distance right)
		{
			return left.Value < right.Value;
		}
		public static bool operator <=(Distance left, Distance right)
		{
			return left.Value <= right.Value;
		}
		/// <summary>
		/// Raw double equality with no tolerance: two NaN distances compare unequal.
		/// </summary>
		public static bool operator ==(Distance left, Distance right)
		{
			return left.Value == right.Value;
		}
		public static bool operator !=(Distance left, Distance right)
		{
			return left.Value != right.Value;
		}
	}

	/// <summary>
	/// A converter to convert doubles to Distances and the other way round
	/// </summary>
	public class DistanceConverter : TypeConverter
	{
		/// <summary>
		/// Only double is added; other source types such as string fall back to the base converter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if(sourceType == typeof(double))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if(destinationType == typeof(double))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
		{
			if(value is double d)
				return new Distance(d);
			return base.ConvertFrom(context, culture, value);
		}

		public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
		{
			// Both checks must hold; a Distance asked for any other type, or a value that is not a
			// Distance, goes to the base converter.
			if(value is Distance distance)
				if(destinationType == typeof(double))
					return distance.Value;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// represents the grade of the terrain, that is 
	/// the amount of meters it declines or elevates per meter in horizontal plane
	/// </summary>
	public struct Grade : IComparable<Grade>, IFormattable
	{
		/// <summary>
		/// Like Distance, this resolves the active document's grade settings on every access.
		/// </summary>
		public static SettingsGrade Settings => CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Grade;
		public static string FormatString => "##0." + '0'.Repeat(Settings.Precision.Value);

		/// <summary>
		/// Stored as rise over run, so 0.04 means 4 m of height per 100 m horizontally.
		/// </summary>
		public double Value { get; set; }

		/// <summary>
		/// Instance members that read static settings, so every Grade prints in the same current
		/// format.
		/// </summary>
		public GradeFormatType GradeFormat => Settings.Format.Value;
		public string UnitSymbol => GradeFormat.GetUnitSymbol();


		public bool IsNan => double.IsNaN(Value);

		public Grade(double value)
		{
			Value = value;
		}

		/// <summary>
		/// this enables us use grades as double
		/// </summary>
		public static implicit operator Grade(double value) => new Grade(value);


		public int CompareTo(Grade other)
		{
			return Value.CompareTo(other.Value);
		}

		public override string ToString()
		{
			// Goes to the two-argument overload, which appends the unit.
			return ToString(FormatString, NumberFormatInfo.CurrentInfo);
		}

		public string ToString(bool addUnit)
		{
			return ToString(FormatString, NumberFormatInfo.CurrentInfo, addUnit);
		}

		public string ToString(string format, bool addUnit = true)
		{
			return ToString(format, NumberFormatInfo.CurrentInfo, addUnit);
		}

		public string ToString(IFormatProvider formatProvider, bool addUnit = true)
		{
			return ToString(FormatString, formatProvider, addUnit);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			return ToString(format, formatProvider, true);
		}

		public string ToString(string format, IFormatProvider formatProvider, bool addUnit)
		{
			if(IsNan)
				return string.Empty;

			NumberFormatInfo info = Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));
			string ret;
			// For a value of 0.04 and format "##0.00", Percentage prints "4.00", PerMille prints
			// "40.00" and RisePerRun prints "0.04".
			switch(GradeFormat)
			{
				// Angle and any unlisted format give an empty number, yet the unit is still
				// appended when addUnit is true.
				default:
				case GradeFormatType.Angle:
					ret = string.Empty;
					break;
				case GradeFormatType.Percentage:
					ret = (Value * 100).ToString(format, info);
					break;
				case GradeFormatType.RisePerRun:
					ret = (Value).ToString(format, info);
					break;
				case GradeFormatType.PerMille:
					ret = (Value * 1000).ToString(format, info);
					break;
			}
			if(addUnit)
				ret += " " + UnitSymbol;
			return ret;
		}

		/// <summary>
		/// Grades add as plain fractions on a copy of left; no equality operators are declared, so
		/// == does not compile for Grade.
		/// </summary>
		public static Grade operator +(Grade left, Grade right)
		{
			left.Value += right.Value;
			return left;
		}
		public static Grade operator -(Grade left, Grade right)
		{
			left.Value -= right.Value;
			return left;
		}
		public static bool operator >(Grade left, Grade right)
		{
			return left.Value > right.Value;
		}
		public static bool operator >=(Grade left, Grade right)
		{
			return left.Value >= right.Value;
		}
		public static bool operator <(Grade left, Grade right)
		{
			return left.Value < right.Value;
		}
		public static bool operator <=(Grade left, Grade right)
		{
			return left.Value <= right.Value;
		}
	}
}
