/*
 * Supplies one editing template for list items: a TextBox bound to the given member path and
 * string format. UpdateSourceTrigger=PropertyChanged writes the text back to the item on every
 * keystroke.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

namespace MELDERIA.Toolkit.WPF.Controls
{
    public class EditableDisplayMemberTemplateSelector : DataTemplateSelector
    {
        public EditableDisplayMemberTemplateSelector(string displayMemberPath, string stringFormat)
        {
            _displayMemberPath = displayMemberPath;
            _stringFormat = stringFormat;
            // When there is neither a path nor a format, the path becomes ".", which binds the
            // TextBox to the item itself.
            if (string.IsNullOrEmpty(_displayMemberPath) && string.IsNullOrEmpty(_stringFormat))
            {
                _displayMemberPath = ".";
            }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The template is parsed from XAML on the first call and then reused for every item
            // and container.
            if (_contentTemplate is null)
            {
                XmlReader reader = XmlReader.Create(new StringReader($@"<DataTemplate
        xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""
        xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml""
        >
        <TextBox x:Name=""PART_TextBox"" Text=""{{Binding Path={_displayMemberPath}, StringFormat={_stringFormat}, UpdateSourceTrigger=PropertyChanged}}"" />
    </DataTemplate>
    "));
                _contentTemplate = XamlReader.Load(reader) as DataTemplate;
            }

            return _contentTemplate;
        }

        private DataTemplate _contentTemplate;
        private readonly string _displayMemberPath;
        private readonly string _stringFormat;
    }
}
