/*
 * A numeric box with spin buttons. Clicking the template's up and down buttons, pressing the Up
 * and Down keys or turning the mouse wheel over the input box moves Value by Change. Optional
 * Minimum and Maximum clamp Value whenever either bound changes and whenever the text is rebuilt
 * from Value. CanIncrement and CanDecrement are recomputed at those same moments, so the template
 * can disable a button at a bound. Template parts are looked up by name, and any part that is
 * missing is skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MELDERIA.Toolkit.WPF.Controls
{
    [TemplatePart(Name = PART_InputBox, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_UpSpinButton, Type = typeof(System.Windows.Controls.Primitives.ButtonBase))]
    [TemplatePart(Name = PART_DownSpinButton, Type = typeof(System.Windows.Controls.Primitives.ButtonBase))]
    public class NumberUpDown : NumberBox
    {
        private const string PART_InputBox = "InputBox";
        private const string PART_DownSpinButton = "DownSpinButton";
        private const string PART_UpSpinButton = "UpSpinButton";

        /// <summary>
        /// A negative Change would make the up button and key decrease the value, since Increment
        /// simply adds it.
        /// </summary>
        public static readonly DependencyProperty ChangeProperty = DependencyProperty.Register("Change", typeof(double), typeof(NumberUpDown),
            new PropertyMetadata(1.0));
        /// <summary>
        /// Registered without default metadata, so both flags read false until
        /// UpdateSpinButtonEnabled first runs.
        /// </summary>
        public static readonly DependencyProperty CanDecrementProperty = DependencyProperty.Register("CanDecrement", typeof(bool), typeof(NumberUpDown));
        public static readonly DependencyProperty CanIncrementProperty = DependencyProperty.Register("CanIncrement", typeof(bool), typeof(NumberUpDown));
        /// <summary>
        /// A null bound means no limit on that side. Changing either bound runs the same
        /// clamp-then-refresh sequence.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double?), typeof(NumberUpDown),
            new PropertyMetadata(OnMaximumChanged));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double?), typeof(NumberUpDown),
            new PropertyMetadata(OnMinimumChanged));

        /// <summary>
        ///     Gets or sets the step value to increment or decrement the value
        ///     when the spin buttons are selected.
        /// </summary>
        public double Change
        {
            get { return (double)GetValue(ChangeProperty); }
            set { SetValue(ChangeProperty, value); }
        }

        /// <summary>
        ///     Gets if the value can be decremented.
        /// </summary>
        /// <returns>
        ///     true if the value can be decremented; otherwise false.
        /// </returns>
        public bool CanDecrement
        {
            get { return (bool)GetValue(CanDecrementProperty); }
            set { SetValue(CanDecrementProperty, value); }
        }

        /// <summary>
        ///     Gets if the value can be incremented.
        /// </summary>
        /// <returns>
        ///     true if the value can be incremented; otherwise false.
        /// </returns>
        public bool CanIncrement
        {
            get { return (bool)GetValue(CanIncrementProperty); }
            set { SetValue(CanIncrementProperty, value); }
        }

        /// <summary>
        ///     Gets or sets the maximum value for the NumberUpDown.
        /// </summary>
        public double? Maximum
        {
            get { return (double?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Static callback required by PropertyMetadata; it casts the sender to its owning instance
        /// and forwards the call.
        /// </summary>
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var up = (NumberUpDown)d;
            up.OnMaximumChanged();
        }

        private void OnMaximumChanged()
        {
            // The value is clamped before the flags are refreshed, so the flags reflect the
            // clamped value.
            CoerceValue();
            UpdateSpinButtonEnabled();
        }

        /// <summary>
        ///     Gets or sets the minimum value for the NumberUpDown.
        /// </summary>
        public double? Minimum
        {
            get { return (double?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var up = (NumberUpDown)d;
            up.OnMinimumChanged();
        }

        private void OnMinimumChanged()
        {
            CoerceValue();
            UpdateSpinButtonEnabled();
        }

        static NumberUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumberUpDown), new FrameworkPropertyMetadata(typeof(NumberUpDown)));
        }

        private void CoerceValue()
        {
            // Lifted comparisons against a null bound are false, so a missing bound never clamps,
            // and the same holds when the value or the bound is NaN. Example: Maximum 10 and Value
            // 12 sets Value to 10. Only one side is corrected per call, with Maximum checked
            // first.
            if (Value > Maximum)
            {
                Value = Maximum.Value;
            }
            else if (Value < Minimum)
            {
                Value = Minimum.Value;
            }
        }

        private void Decrement()
        {
            // The step is not checked against the bounds here; with Minimum 0, Value 0.5 and
            // Change 1, this line alone yields -0.5.
            Value -= Change;
        }

        private void Increment()
        {
            Value += Change;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Handlers go onto the parts found in the current template, and a part that is missing
            // simply gets none.
            System.Windows.Controls.Primitives.ButtonBase spinDown = GetTemplateChild(PART_DownSpinButton) as System.Windows.Controls.Primitives.ButtonBase;
            if (spinDown != null)
            {
                spinDown.Click += (s, e) => Decrement();
            }

            System.Windows.Controls.Primitives.ButtonBase spinUp = GetTemplateChild(PART_UpSpinButton) as System.Windows.Controls.Primitives.ButtonBase;
            if (spinUp != null)
            {
                spinUp.Click += (s, e) => Increment();
            }

            TextBox inputBox = GetTemplateChild(PART_InputBox) as TextBox;
            if (inputBox != null)
            {
                // PreviewKeyDown tunnels, so the arrow keys are seen here before the inner TextBox
                // uses them for caret movement.
                inputBox.PreviewKeyDown += (s, e) => OnNumberBoxKeyDown(e);
                inputBox.MouseWheel += (s, e) => OnScroll(e);
            }
        }

        private void OnNumberBoxKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Marking the event handled keeps the TextBox from also acting on the arrow key;
                // every other key passes through untouched.
                case Key.Up:
                    Increment();
                    e.Handled = true;
                    break;
                case Key.Down:
                    Decrement();
                    e.Handled = true;
                    break;
            }
        }

        private void OnScroll(MouseWheelEventArgs e)
        {
            // Only the sign of Delta matters: a notch of +120 and a burst of +240 each step once.
            if(e.Delta > 0)
            {
                Increment();
            }
            else if(e.Delta < 0)
            {
                Decrement();
            }
            // The event is marked handled even for a zero Delta, so an enclosing ScrollViewer does
            // not scroll while the pointer is over the box.
            e.Handled = true;
        }

        protected override void UpdateTextFromValue()
        {
            // Clamping and refreshing the button state first means the base formats the bounded
            // value, not the raw one.
            CoerceValue();
            UpdateSpinButtonEnabled();
            base.UpdateTextFromValue();
        }

        private void UpdateSpinButtonEnabled()
        {
            // A missing or NaN bound keeps the button enabled; otherwise the button is enabled
            // only strictly inside the bound. Example: Maximum 10 with Value 10 gives CanIncrement
            // false, while Value 9.5 gives true.
            CanIncrement = Maximum == null || double.IsNaN(Maximum.Value) || Value < Maximum;
            CanDecrement = Minimum == null || double.IsNaN(Minimum.Value) || Value > Minimum;
        }
    }
}
