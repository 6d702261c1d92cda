/*
 * Station wraps a double measured along an alignment and reads and writes it with the active Civil
 * document's station settings. Every Parse overload funnels into Parse(string, NumberStyles,
 * IFormatProvider), which passes the given provider to the settings' GetNumberFormatInfo; TryParse
 * wraps that and turns FormatException into false. The parameterless ToString uses the same
 * settings, while ToString(format, provider) is a bare double format. StationConverter exchanges
 * Station and double for TypeDescriptor conversions.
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
	/// represents a station
	/// </summary>
	[TypeConverter(typeof(StationConverter))]
	public struct Station : IFormattable, IComparable<Station>
	{
		/// <summary>
		/// No exponent or currency symbol is accepted; parentheses mean negative, so "(12.5)"
		/// parses as -12.5, and group separators are skipped, so "1,250.5" reads as 1250.5 when
		/// those are the separators in use.
		/// </summary>
		public static NumberStyles ParsingNumberStyle => NumberStyles.AllowLeadingWhite |
														 NumberStyles.AllowTrailingWhite |
														 NumberStyles.AllowLeadingSign |
														 NumberStyles.AllowTrailingSign |
														 NumberStyles.AllowParentheses |
														 NumberStyles.AllowDecimalPoint |
														 NumberStyles.AllowThousands;

		/// <summary>
		/// Resolved from the active document on each access, so parsing and ToString() need an
		/// active Civil document.
		/// </summary>
		public static SettingsStation Settings => CivilApplication.ActiveDocument.Settings.DrawingSettings.AmbientSettings.Station;

		public double Value { get; set; }

		public Station(double value)
		{
			Value = value;
		}

		/// <summary>
		/// this enables us use stations as double
		/// </summary>
		public static implicit operator Station(double value) => new Station(value);

		/// <summary>
		/// for those who really need it as an actual double
		/// </summary>
		public static implicit operator double(Station value) => value.Value;

		public int CompareTo(Station other)
		{
			return Value.CompareTo(other.Value);
		}


		public static Station Parse(string s)
		{
			return Parse(s, ParsingNumberStyle, NumberFormatInfo.CurrentInfo);
		}

		public static Station Parse(string s, IFormatProvider formatProvider)
		{
			return Parse(s, ParsingNumberStyle, formatProvider);
		}


		public static Station Parse(string s, NumberStyles style)
		{
			return Parse(s, style, NumberFormatInfo.CurrentInfo);
		}


		public static Station Parse(string s, NumberStyles style, IFormatProvider formatProvider)
		{
			// The settings build the NumberFormatInfo from the caller's provider, so the drawing's
			// station settings take part in every parse.
			NumberFormatInfo formatInfo = Settings.GetNumberFormatInfo(NumberFormatInfo.GetInstance(formatProvider));
			return new Station(double.Parse(s, style, formatInfo));
		}

		public static bool TryParse(string s, out Station result)
		{
			// The settings' own NumberFormatInfo is passed as the provider, and Parse runs it
			// through GetNumberFormatInfo a second time.
			return TryParse(s, ParsingNumberStyle, Settings.GetNumberFormatInfo(), out result);
		}

		public static bool TryParse(string s, NumberStyles style, IFormatProvider provider, out Station result)
		{
			try
			{
				// Only FormatException turns into false; a null string makes double.Parse throw
				// ArgumentNullException, which reaches the caller.
				result = Parse(s, style, provider);
				return true;
			} catch(FormatException)
			{
				// result becomes zero through the implicit double conversion.
				result = 0;
				return false;
			}
		}
		public override string ToString()
		{
			// Formats with the drawing's station format string and separators, the ones Parse reads.
			NumberFormatInfo formatInfo = Settings.GetNumberFormatInfo();
			return ToString(formatInfo.GetFormatString(), formatInfo);
		}
		/// <summary>
		/// Plain double formatting: no station settings apply unless the caller passes them in, as
		/// ToString() does.
		/// </summary>
		public string ToString(string format, IFormatProvider? formatProvider)
		{
			return Value.ToString(format, formatProvider);
		}

		/// <summary>
		/// left is a copy of the caller's struct, so changing it here leaves both operands
		/// untouched.
		/// </summary>
		public static Station operator +(Station left, Station right)
		{
			left.Value += right.Value;
			return left;
		}
		public static Station operator -(Station left, Station right)
		{
			left.Value -= right.Value;
			return left;
		}
		public static bool operator >(Station left, Station right)
		{
			return left.Value > right.Value;
		}
		public static bool operator >=(Station left, Station right)
		{
			return left.Value >= right.Value;
		}
		public static bool operator <(Station left, Station right)
		{
			return left.Value < right.Value;
		}
		public static bool operator <=(Station left, Station right)
		{
			return left.Value <= right.Value;
		}
		/// <summary>
		/// Raw double equality with no tolerance: two NaN stations compare unequal.
		/// </summary>
		public static bool operator ==(Station left, Station right)
		{
			return left.Value == right.Value;
		}
		public static bool operator !=(Station left, Station right)
		{
			return left.Value != right.Value;
		}
	}

	/// <summary>
	/// A converter to convert doubles to Stations and the other way round
	/// </summary>
	public class StationConverter : TypeConverter
	{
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
				return new Station(d);
			return base.ConvertFrom(context, culture, value);
		}

		public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object value, Type destinationType)
		{
			// Both checks must hold; any other target type, or a value that is not a Station, goes
			// to the base converter.
			if(value is Station station)
				if(destinationType == typeof(double))
					return station.Value;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
