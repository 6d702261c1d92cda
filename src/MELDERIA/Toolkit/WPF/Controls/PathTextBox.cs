/*
 * Abstract base for a labelled path entry. The outer control is itself a TextBox, but its template
 * supplies an inner TextBox whose text is bound to the outer Text through a list of validation
 * rules. The template also supplies an optional browse button that calls the subclass's Browse.
 * Subclasses extend GetPathValidationRules to add checks, and that list is read only when the
 * template is applied. Focus arriving at the outer control is passed to the inner box, so typing
 * always goes there.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MELDERIA.Toolkit.WPF.Controls
{
    [TemplatePart(Name = PART_Header, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_BrowseButton, Type = typeof(Button))]
    [TemplatePart(Name = PART_Text, Type = typeof(TextBox))]
    public abstract class PathTextBox : TextBox
    {
        /// <summary>
        /// These names must match the element names in the control's template for the parts to be
        /// found.
        /// </summary>
        protected const string PART_BrowseButton = "PART_BrowseButton";
        protected const string PART_Header = "PART_Header";
        protected const string PART_Text = "PART_Text";

        /// <summary>
        /// The value is typed object, so any content can serve as the button label.
        /// </summary>
        public static readonly DependencyProperty BrowseButtonLabelProperty = DependencyProperty.Register("BrowseButtonLabel", typeof(object), typeof(PathTextBox),
            new PropertyMetadata("Durchsuchen..."));
        public static readonly DependencyProperty BrowseButtonWidthProperty = DependencyProperty.Register("BrowseButtonWidth", typeof(double), typeof(PathTextBox),
            new PropertyMetadata(90.0));
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(PathTextBox),
            new PropertyMetadata(string.Empty));
        /// <summary>
        /// NaN is WPF's automatic size, so the header sizes to its content unless a width is set.
        /// </summary>
        public static readonly DependencyProperty HeaderWidthProperty = DependencyProperty.Register("HeaderWidth", typeof(double), typeof(PathTextBox),
            new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(PathTextBox),
            new PropertyMetadata(Orientation.Horizontal));
        public static readonly DependencyProperty ValidateEmptyProperty = DependencyProperty.Register("ValidateEmpty", typeof(bool), typeof(PathTextBox),
            new PropertyMetadata(true));
        public static readonly DependencyProperty ValidateInvalidCharProperty = DependencyProperty.Register("ValidateInvalidChar", typeof(bool), typeof(PathTextBox),
            new PropertyMetadata(true));

        [System.ComponentModel.Category("Common")]
        [System.ComponentModel.Description("Label of the Browse Button")]
        public object BrowseButtonLabel
        {
            get { return GetValue(BrowseButtonLabelProperty); }
            set { SetValue(BrowseButtonLabelProperty, value); }
        }

        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("The Width of the Label")]
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double BrowseButtonWidth
        {
            get { return (double)GetValue(BrowseButtonWidthProperty); }
            set { SetValue(BrowseButtonWidthProperty, value); }
        }

        [System.ComponentModel.Category("Common")]
        [System.ComponentModel.Description("Pfad zu ...")]
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// LengthConverter lets XAML give this width as Auto, which becomes NaN, or with units such
        /// as in or cm.
        /// </summary>
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("The Width of the Header")]
        [System.ComponentModel.TypeConverter(typeof(LengthConverter))]
        public double HeaderWidth
        {
            get { return (double)GetValue(HeaderWidthProperty); }
            set { SetValue(HeaderWidthProperty, value); }
        }

        [System.ComponentModel.Category("Layout")]
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        [System.ComponentModel.Category("Validation")]
        [System.ComponentModel.Description("Validate extension against FileDialogFilter")]
        public bool ValidateEmpty
        {
            get { return (bool)GetValue(ValidateEmptyProperty); }
            set { SetValue(ValidateEmptyProperty, value); }
        }

        [System.ComponentModel.Category("Validation")]
        [System.ComponentModel.Description("Validate extension against FileDialogFilter")]
        public bool ValidateInvalidChar
        {
            get { return (bool)GetValue(ValidateInvalidCharProperty); }
            set { SetValue(ValidateInvalidCharProperty, value); }
        }

        protected abstract void Browse();

        /// <summary>
        /// The inner box found as PART_Text; null until OnApplyTemplate has run.
        /// </summary>
        protected System.Windows.Controls.TextBox TextBox { get; private set; }

        protected PathTextBox()
        {
            // GotFocus also bubbles up from the inner box itself, in which case the Focus call
            // finds that box already focused.
            GotFocus += (s, e) => TextBox.Focus();
        }

        static PathTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PathTextBox), new FrameworkPropertyMetadata(typeof(PathTextBox)));
        }

        /// <summary>
        /// Virtual so subclasses can call it first and then append. The LinkedList keeps insertion
        /// order, which is the order in which the binding runs the rules.
        /// </summary>
        protected virtual ICollection<ValidationRule> GetPathValidationRules()
        {
            ICollection<ValidationRule> rules = new LinkedList<ValidationRule>();
            if (ValidateEmpty)
            {
                rules.Add(new EmptyPathRule());
            }
            if (ValidateInvalidChar)
            {
                rules.Add(new InvalidCharRule());
            }
            return rules;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            TextBox = GetTemplateChild(PART_Text) as TextBox;
            // The inner box writes to the outer Text on every keystroke. Under the default
            // validation step, a value that any rule rejects is not written, so the outer Text
            // keeps the last valid path while the inner box shows the error.
            var binding = new Binding("Text")
            {
                Source = this,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            foreach(var rule in GetPathValidationRules())
            {
                binding.ValidationRules.Add(rule);
            }
            TextBox.SetBinding(System.Windows.Controls.TextBox.TextProperty, binding);

            // A template without the button still works; it just offers no browsing.
            Button b = GetTemplateChild(PART_BrowseButton) as Button;
            if (b != null)
            {
                b.Click += (s, e) => Browse();
            }
        }
    }
}
