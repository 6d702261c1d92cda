/*
 * A headered content control that adds three values for its template: Description as extra
 * content, LabelWidth as a GridLength that defaults to Auto, and Orientation as a Dock value that
 * places the header. The static constructor sets the default style key to this type, so the
 * control takes its look from a style keyed to ContentLabel.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MELDERIA.Toolkit.WPF.Controls
{
    [TemplatePart(Name = "PART_Header", Type = typeof(ContentPresenter)), TemplatePart(Name = "Part_Content", Type = typeof(ContentPresenter))]
    public class ContentLabel : HeaderedContentControl
    {
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(object), typeof(ContentLabel), new PropertyMetadata(null));
        [Category("Common"), Description("Inhalt des beschreibenden Feldes")]
        public object Description
        {
            get => GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }


        public static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("LabelWidth", typeof(GridLength), typeof(ContentLabel), new PropertyMetadata(GridLength.Auto));
        [Category("Layout"), Description("The Width of the Label")]
        public GridLength LabelWidth
        {
            get => (GridLength)GetValue(LabelWidthProperty);
            set => SetValue(LabelWidthProperty, value);
        }


        /// <summary>
        /// No default is given, so Orientation starts at Dock.Left, the first value of Dock.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Dock), typeof(ContentLabel));
        [Category("Layout"), Description("Location of the Header.")]
        public Dock Orientation
        {
            get => (Dock)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }


        static ContentLabel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentLabel), new FrameworkPropertyMetadata(typeof(ContentLabel)));
        }
    }
}
