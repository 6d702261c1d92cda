/*
 * A number box that displays and accepts values written as ratios. Plain numbers are still
 * accepted as input.
 */
using System;

using MELDERIA.Toolkit.WPF.Controls;

namespace AutoCAD.Extensions.Civil.UI
{
    public class RatioBox : NumberBox
    {
        protected override string Format(double value)
        {
            // Values below 1 in magnitude are shown inverted, so 0.5 becomes "1 : 2" and 4 becomes
            // "4 : 1".
            return Math.Abs(value) < 1
                ? $"1 : {1 / value}"
                : $"{value} : 1";
        }

        protected override bool TryParse(string text, out double value)
        {
            if (text.Contains(":"))
            {
                var split = text.Split(':');
                // Only the first two parts count. "3:2" gives 1.5, and a zero denominator yields
                // infinity or NaN through double division.
                if (double.TryParse(split[0], out double numerator) && double.TryParse(split[1], out double denominator))
                {
                    value = numerator / denominator;
                    return true;
                }
                value = double.NaN;
                return false;
            }
            // Text without a colon is parsed as a plain number.
            return base.TryParse(text, out value);
        }
    }
}
