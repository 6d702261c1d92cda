/*
 * A Selector whose items are wrapped in ListBoxItem containers. It offers Orientation, horizontal
 * by default, and RadioButtonMargin as layout properties for the default style to use.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MELDERIA.Toolkit.WPF.Controls
{
    [TemplatePart(Name = "RadioButtonGroup", Type = typeof(RadioButtonGroup))]
    public class RadioButtonGroup : Selector
    {
        /// <summary>
        /// Exposes the instance's hash code as a read-only property.
        /// </summary>
        public int HashCode => GetHashCode();
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(RadioButtonGroup), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// By default each button has 5 units of space on the left and right and none above or
        /// below.
        /// </summary>
        public static readonly DependencyProperty RadioButtonMarginProperty = DependencyProperty.Register("RadioButtonMargin", typeof(Thickness), typeof(RadioButtonGroup), new PropertyMetadata(new Thickness(5, 0, 5, 0)));

        static RadioButtonGroup()
        {
            // Makes the control use the style keyed to RadioButtonGroup, which is expected to lay
            // the containers out as radio buttons.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButtonGroup), new FrameworkPropertyMetadata(typeof(RadioButtonGroup)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            var item = new ListBoxItem();
            // Each container's Content is bound using DisplayMemberPath as the path. The binding
            // resolves against the container's data context, which the items control sets to the
            // item it wraps.
            item.SetBinding(ContentControl.ContentProperty, DisplayMemberPath);
            return item;
        }

        [Category("Layout")]
        [Description("Ausrichtung der RadioButtons")]
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

        [Category("Layout")]
        [Description("Äußerer Rand der einzelnen RadioButtons")]
        public Thickness RadioButtonMargin { get => (Thickness)GetValue(RadioButtonMarginProperty); set => SetValue(RadioButtonMarginProperty, value); }
    }
}
