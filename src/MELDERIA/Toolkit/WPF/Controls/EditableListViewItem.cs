/*
 * A list item for EditableListView. A click on an already selected item is marked handled before
 * the base mouse handler runs. When the content loads, the TextBox inside it can take focus with
 * the caret at the end.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MELDERIA.Toolkit.WPF.Controls
{
    public class EditableListViewItem : System.Windows.Controls.ListViewItem
    {
        static EditableListViewItem()
        {
            EventManager.RegisterClassHandler(typeof(EditableListViewItem), MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(OnMouseLeftButtonDown), true);
        }

        private TextBox _textBox;
        private bool _shouldFocus;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            DependencyObject border = base.GetTemplateChild("Bd");
            if (border is not null)
            {
                ContentPresenter content = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                content.Loaded += delegate (object s, RoutedEventArgs e)
                {
                    _textBox = VisualTreeHelper.GetChild((DependencyObject)s, 0) as TextBox;
                    // Focus is given once, because the flag is cleared after use. int.MaxValue
                    // puts the caret after the last character.
                    if (_textBox is not null && _shouldFocus)
                    {
                        _textBox.CaretIndex = int.MaxValue;
                        _textBox.Focus();
                        _shouldFocus = false;
                    }
                };
            }
        }

        private static void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The event is marked handled only for an already selected item, so the base handler
            // leaves that selection as it is.
            e.Handled = ((System.Windows.Controls.ListBoxItem)sender).IsSelected;

            ((EditableListViewItem)sender).OnMouseLeftButtonDown(e);
        }
    }
}
