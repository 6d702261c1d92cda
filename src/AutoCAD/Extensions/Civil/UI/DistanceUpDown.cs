/*
 * A number spinner that turns its value into text as a Distance and reads typed text back the same
 * way. ShowUnit is true by default and decides whether the unit is written.
 */
using System.Windows;

using AutoCAD.Extensions.Civil.DatabaseServices;

using MELDERIA.Toolkit.WPF.Controls;

namespace AutoCAD.Extensions.Civil.UI
{

    public class DistanceUpDown : NumberUpDown
    {
        public static readonly DependencyProperty ShowUnitProperty = DependencyProperty.Register("ShowUnit", typeof(bool), typeof(DistanceUpDown), new PropertyMetadata(true));

        public bool ShowUnit { get => (bool)GetValue(ShowUnitProperty); set => SetValue(ShowUnitProperty, value); }

        protected override string Format(double value)
        {
            return new Distance(value).ToString(ShowUnit);
        }

        protected override bool TryParse(string text, out double value)
        {
            var result = Distance.TryParse(text, out var distance);
            // The parsed distance is assigned even when parsing failed, so callers must check the
            // returned flag before using value.
            value = distance;
            return result;
        }
    }
}
