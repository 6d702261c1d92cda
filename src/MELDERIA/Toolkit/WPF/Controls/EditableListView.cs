/*
 * A ListView whose items can be edited in place. It creates EditableListViewItem containers. When
 * DisplayMemberPath or ItemStringFormat is set, it gives each container a template selector that
 * shows a TextBox bound to that member. The selector is rebuilt whenever DisplayMemberPath,
 * ItemStringFormat or ItemsSource changes, and it is handed to containers as they are prepared.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MELDERIA.Toolkit.WPF.Controls
{
    public class EditableListView : System.Windows.Controls.ListView
    {
        protected override void OnDisplayMemberPathChanged(string oldDisplayMemberPath, string newDisplayMemberPath)
        {
            base.OnDisplayMemberPathChanged(oldDisplayMemberPath, newDisplayMemberPath);

            UpdateEditableDisplayMemberTemplateSelector();
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            UpdateEditableDisplayMemberTemplateSelector();
        }

        protected override void OnItemStringFormatChanged(string oldItemStringFormat, string newItemStringFormat)
        {
            base.OnItemStringFormatChanged(oldItemStringFormat, newItemStringFormat);

            UpdateEditableDisplayMemberTemplateSelector();
        }

        private DataTemplateSelector _editableItemTemplateSelector;

        static EditableListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EditableListView), new FrameworkPropertyMetadata(typeof(EditableListView)));
            // The handler is registered with handledEventsToo set to true, so the list's own key
            // handling still runs when a TextBox inside an item has already handled the key.
            EventManager.RegisterClassHandler(typeof(EditableListView), Keyboard.KeyDownEvent, new KeyEventHandler(OnKeyDown), true);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new EditableListViewItem();
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            ((EditableListView)sender).OnKeyDown(e);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            ContentControl content = (ContentControl)element;
            // Only containers prepared after the selector changes receive it. With no selector,
            // the template chosen by the base class stays in place.
            if (_editableItemTemplateSelector is not null)
            {
                content.ContentTemplateSelector = _editableItemTemplateSelector;
            }
        }

        private void UpdateEditableDisplayMemberTemplateSelector()
        {
            // For example, DisplayMemberPath "Name" with no format yields a selector binding
            // Path=Name, while both values empty yield null.
            if (!String.IsNullOrEmpty(DisplayMemberPath) || !String.IsNullOrEmpty(ItemStringFormat))
            {
                _editableItemTemplateSelector = new MELDERIA.Toolkit.WPF.Controls.EditableDisplayMemberTemplateSelector(DisplayMemberPath, ItemStringFormat);
            }
            else
            {
                _editableItemTemplateSelector = null;
            }
        }
    }
}
