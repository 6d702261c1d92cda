/*
 * Builds an editing form for whatever object is the DataContext. Each public property of its
 * runtime type becomes an EditedProperty, which reads the property's DisplayAttribute to decide
 * visibility, label, tooltip, group and order, then builds a matching input control bound to that
 * property. ObjectEditor rebuilds the form inside the templated Panel whenever the template is
 * applied or DataContext changes. Named groups go into GroupBoxes and ungrouped properties go
 * straight into the panel. Every generated control's Margin is bound to the editor's ChildMargin,
 * so one setting spaces the whole form.
 */
using MELDERIA.Toolkit.WPF.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace MELDERIA.Toolkit.WPF.Controls
{
    [TemplatePart(Name = PART_Panel, Type = typeof(Panel))]
    public class ObjectEditor : Control
    {
        private const string PART_Panel = "Panel";
        public static readonly DependencyProperty ChildMarginProperty = DependencyProperty.Register("ChildMargin", typeof(Thickness), typeof(ObjectEditor),
            new PropertyMetadata(new Thickness(3)));

        static ObjectEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ObjectEditor), new FrameworkPropertyMetadata(typeof(ObjectEditor)));
        }

        /// <summary>
        /// Null until a template with the named Panel is applied; CreateControls does nothing while
        /// it is null.
        /// </summary>
        private Panel? _panel;

        public Thickness ChildMargin
        {
            get { return (Thickness)GetValue(ChildMarginProperty); }
            set { SetValue(ChildMarginProperty, value); }
        }

        private void CreateControls(object? dataContext)
        {
            // Clearing first means a null DataContext leaves an empty form instead of the previous
            // object's controls.
            if (_panel != null)
            {
                _panel.Children.Clear();
                if (dataContext == null)
                {
                    return;
                }
                // GetProperties with no flags returns public properties, static ones included.
                // Groups come out in the order their first member is reported. Properties with no
                // attribute or no GroupName share a null key.
                IEnumerable<IGrouping<string, EditedProperty>> properties = dataContext.GetType()
                    .GetProperties()
                    .Select(p => new EditedProperty(p))
                    .GroupBy(p => p.GetGroup());
                
                foreach (var g in properties)
                {
                    // Null, empty and whitespace-only group names are all treated as ungrouped and
                    // placed directly in the panel.
                    if (!string.IsNullOrWhiteSpace(g.Key))
                    {
                        GroupBox gb = new GroupBox { Header = g.Key };
                        // The GroupBox is added before its members are filtered, so a group whose
                        // members are all hidden still shows as an empty box.
                        _panel.Children.Add(gb.BindMargin(this));

                        StackPanel sp = new StackPanel();
                        gb.Content = sp;
                        // OrderBy on int? puts properties without an Order ahead of ordered ones.
                        // Ties keep reflection order because OrderBy is stable.
                        foreach (EditedProperty p in g.OrderBy(p => p.GetOrder()))
                        {
                            if (p.AutoGenerateField)
                            {
                                sp.Children.Add(p.CreateControlWithBinding(DataContext).BindMargin(this));
                            }
                        }
                    }
                    else
                    {
                        foreach (EditedProperty p in g.OrderBy(p => p.GetOrder()))
                        {
                            if (p.AutoGenerateField)
                            {
                                _panel.Children.Add(p.CreateControlWithBinding(DataContext).BindMargin(this));
                            }
                        }
                    }
                }
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _panel = GetTemplateChild(PART_Panel) as Panel;
            // Building here, once the panel exists, covers a DataContext that was set before the
            // template was applied.
            CreateControls(DataContext);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == DataContextProperty)
            {
                // The new value is passed in directly; a null value clears the form.
                CreateControls(e.NewValue);
            }
        }
    }

    internal static class ObjectEditorExtensions
    {
        /// <summary>
        /// Binds Margin to ChildMargin on the given editor, so later changes to ChildMargin reach
        /// every generated control. It returns the control so the call can be chained inside Add.
        /// </summary>
        public static Control BindMargin(this Control control, Object? objectEditor)
        {
            control.SetBinding(FrameworkElement.MarginProperty, 
                new Binding("ChildMargin") 
                    { 
                        Source = objectEditor,
                    });

            return control;
        }
    }

    /// <summary>
    /// Wraps one reflected property together with its optional DisplayAttribute and turns it into a
    /// bound control.
    /// </summary>
    public class EditedProperty
    {
        private readonly DisplayAttribute? _display;
        private readonly PropertyInfo _property;

        public EditedProperty(PropertyInfo property)
        {
            _property = property;
            _display = _property.GetCustomAttribute<DisplayAttribute>();
        }

        public bool AutoGenerateField
        {
            get
            {
                // With no attribute the property is shown. With one, only an explicit
                // AutoGenerateField of false hides it, because GetAutoGenerateField returns null
                // when the value is unset.
                if(_display == null)
                {
                    return true;
                }
                return _display.GetAutoGenerateField() != false;
            }
        }

        public bool CanWrite
        {
            get
            {
                // Requires a public setter, unlike PropertyInfo.CanWrite, which is true for a
                // setter of any access. This decides the binding direction, while enabling the
                // control uses PropertyInfo.CanWrite.
                return _property.SetMethod?.IsPublic == true;
            }
        }

        public Control CreateControlWithBinding(Object? bindingSource)
        {
            // The mode follows the accessors. A getter plus a public setter gives TwoWay, a getter
            // alone gives OneWay, a public setter alone gives OneWayToSource, and neither falls
            // back to Default.
            Binding binding = new Binding(_property.Name)
                {
                    Source = bindingSource,
                    Mode = _property.CanRead
                        ? CanWrite
                            ? BindingMode.TwoWay
                            : BindingMode.OneWay
                        : CanWrite
                            ? BindingMode.OneWayToSource
                            : BindingMode.Default,
                };

            // This is an exact type match, so bool? and other nullable types fail this and every
            // later test and end in the ContentControl branch.
            if(_property.PropertyType == typeof(bool))
            {
                // The check box carries its own label text, so it is returned without a
                // ContentLabel wrapper.
                CheckBox checkBox = new CheckBox
                    {
                        Content = GetName(),
                        IsEnabled = _property.CanWrite,
                        ToolTip = _display?.GetDescription(),
                    };
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
                return checkBox;
            }

            ContentLabel label
                = new ContentLabel
                    {
                        Header = GetName(),
                        Padding = new Thickness(0, 0, 3, 0),
                        ToolTip = _display?.GetDescription(),
                    };

            if (_property.PropertyType.IsEnum)
            {
                // Enums with at least 4 values get a ComboBox and smaller ones a radio group; a
                // three-value enum shows three radio buttons.
                Selector selector = Enum.GetValues(_property.PropertyType).Length >= 4
                    ? new ComboBox()
                    : new RadioButtonGroup();
                selector.SetBinding(ItemsControl.ItemsSourceProperty,
                        new Binding
                        {
                            Source = new Utilities.EnumerationExtension(_property.PropertyType)
                                .ProvideValue(null!),
                        });
                // Items are displayed by their Name, and the bound property receives their Value.
                selector.DisplayMemberPath = "Name";
                selector.SetBinding(Selector.SelectedValueProperty, binding);
                selector.SelectedValuePath = "Value";

                label.Content = selector;
            }
            else if (_property.PropertyType == typeof(byte) ||
                _property.PropertyType == typeof(double) ||
                _property.PropertyType == typeof(float) ||
                _property.PropertyType == typeof(int) ||
                _property.PropertyType == typeof(long) ||
                _property.PropertyType == typeof(short))
            {
                // No Minimum or Maximum is set, so the value is unbounded. Numeric types outside
                // this list, such as decimal or uint, end in the ContentControl branch.
                NumberUpDown upDown = new NumberUpDown();
                upDown.SetBinding(NumberBox.ValueProperty, binding);
                label.Content = upDown;
            }
            else if(_property.PropertyType == typeof(string))
            {
                // Strings are caught here before the IEnumerable branch, which they would
                // otherwise match. A writable one gets an editable TextBox and any other gets a
                // TextBlock.
                if (_property.CanWrite)
                {
                    TextBox textBox = new TextBox();
                    textBox.SetBinding(TextBox.TextProperty, binding);
                    label.Content = textBox;
                }
                else
                {
                    TextBlock textBlock = new TextBlock();
                    textBlock.SetBinding(TextBlock.TextProperty, binding);
                    label.Content = textBlock;
                }
            }
            else if(typeof(IEnumerable).IsAssignableFrom(_property.PropertyType))
            {
                // The attribute's ShortName, if any, chooses which member of each item is
                // displayed.
                CollectionEditor collectionEditor
                    = new CollectionEditor()
                    {
                        DisplayMemberPath = _display?.ShortName
                    };
                collectionEditor.SetBinding(ItemsControl.ItemsSourceProperty, binding);
                label.Content = collectionEditor;
            }
            else
            {
                ContentControl contentControl = new ContentControl();
                contentControl.SetBinding(ContentControl.ContentProperty, binding);
                label.Content = contentControl;
            }

            // Disables the input when the property has no setter, but a CollectionEditor is left
            // enabled either way.
            if(label.Content is UIElement l && l is not CollectionEditor)
            {
                l.IsEnabled = _property.CanWrite;
            }

            return label;
        }

        public string? GetGroup()
        {
            return _display?.GetGroupName();
        }

        public string GetName()
        {
            // Falls back to the property name when there is no attribute or the attribute gives no
            // Name.
            return _display?.GetName() ?? _property.Name;
        }

        public int? GetOrder()
        {
            return _display?.GetOrder();
        }
    }
}
