/*
 * Turns a GridView column into a check-box column. Once IsCheckBoxColumn becomes true, the header
 * shows a check box bound to AllItemsChecked, and each cell shows a check box bound to the item's
 * DisplayMemberPath property. AllItemsChecked has no storage of its own. Each read and each write
 * walks up to the owning ListView, finds the collection behind its ItemsSource binding by
 * reflection on the DataContext, and reads or writes the named bool on every item. Clicks on row
 * boxes raise PropertyChanged for AllItemsChecked, so the header reads the combined value again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MELDERIA.Toolkit.WPF.Utilities;

namespace MELDERIA.Toolkit.WPF.Controls
{
    /// <summary>
    /// Spalte zur Verwendung in der Gridview einer ListView.
    /// <para>Kann als Header ein CheckBox anzeigen, welches alle Items im CollectionItem checked oder unchecked setzt, abhängig vom gesetzten Property (Erweiterung DisplayMemberPath nötig!). 
    /// Im Content werden dann die Checkboxen der einzelnen Items abhängig vom dem Property dargestellt.</para>
    /// </summary>
    public class CheckGridViewColumn : GridViewColumn
    {
        #region Properties

        //AllItemsChecked
        [Description("Do not bind to!")]
        public bool? AllItemsChecked
        {
            // Returns true when every item's flag is true, false when every flag is false, and
            // null for a mix. For flags true, false, true neither All test holds, so the header
            // shows null. An empty collection gives true, because All is true when there are no
            // elements.
            get
            {
                try
                {
                    // The owning ListView is the first ListView among GetParents(). If there is
                    // none, First throws and the catch below returns null.
                    ListView lv = (ListView)this.GetParents().First(o => o is ListView);
                    var datacontext = lv.DataContext;
                    // If ItemsSource is not bound, GetBindingExpression yields null and the
                    // resulting exception is caught below. If ResolvedSourcePropertyName is null,
                    // the getter returns null.
                    string itempropertyname = lv.GetBindingExpression(ItemsControl.ItemsSourceProperty).ResolvedSourcePropertyName;

                    if (itempropertyname != null)
                    {
                        var COLLECTIONITEM = datacontext.GetType().GetProperty(itempropertyname).GetValue(datacontext);
                        // The query is deferred, so each All call below enumerates the collection
                        // and reflects on every item again. A missing or non-bool property throws
                        // and ends in the catch.
                        var ITEMPROPERTIES = from object o in (IEnumerable)COLLECTIONITEM
                                             select (bool)o.GetType().GetProperty(DisplayMemberPath).GetValue(o);

                        //if all items are true
                        if (ITEMPROPERTIES.All(b => b == true)) return true;
                        //if all items are false
                        if (ITEMPROPERTIES.All(b => b == false)) return false;
                    }
                    return null;
                }
                catch (Exception ex) { MessageBox.Show(ex.ToString()); return null; }
            }
            // Writes value to the DisplayMemberPath property of every item, with null mapped to
            // false. Items are written one at a time, so an exception part-way through leaves the
            // earlier items changed. Failures are shown in a message box, not rethrown.
            set
            {
                try
                {
                    ListView lv = (ListView)this.GetParents().First(o => o is ListView);
                    var datacontext = lv.DataContext;
                    string itempropertyname = lv.GetBindingExpression(ItemsControl.ItemsSourceProperty).ResolvedSourcePropertyName;

                    var COLLECTIONITEM = datacontext.GetType().GetProperty(itempropertyname).GetValue(datacontext);
                    foreach (var element in (IEnumerable)COLLECTIONITEM)
                    {
                        element.GetType().GetProperty(DisplayMemberPath).SetValue(element, value ?? false);
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.ToString()); }
            }
        }

        //DisplayMemberPath
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(CheckGridViewColumn), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Das Property des CollectionItem, auf das eine DisplayMemberBinding durchgeführt werden soll.
        /// </summary>
        [Category("Common"), Description("Das Property des CollectionItem, auf das eine DisplayMemberBinding durchgeführt werden soll.")]
        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        //IsCheckBoxColumn
        public static readonly DependencyProperty IsCheckBoxColumnProperty = DependencyProperty.Register("IsCheckBoxColumn", typeof(bool), typeof(CheckGridViewColumn), new PropertyMetadata(false, IsCheckBoxColumnChanged));
        [Category("Common"), Description("Set to True!")]
        public bool IsCheckBoxColumn
        {
            get => (bool)GetValue(IsCheckBoxColumnProperty);
            set => SetValue(IsCheckBoxColumnProperty, value);
        }
        private static void IsCheckBoxColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                CheckGridViewColumn COL = d as CheckGridViewColumn;
                // Only a change to true builds the templates. Setting it back to false leaves the
                // templates that were already assigned.
                if (COL != null && (bool)e.NewValue == true)
                {
                    DataTemplate HeaderTemplate_ = new DataTemplate();
                    FrameworkElementFactory VisualFactory_ = new FrameworkElementFactory(typeof(CheckBox));
                    // Header is copied into the check box as a fixed value at this moment, so
                    // Header must be set before IsCheckBoxColumn.
                    VisualFactory_.SetValue(ContentControl.ContentProperty, COL.Header);
                    HeaderTemplate_.VisualTree = VisualFactory_;
                    // AllItemsChecked is a plain CLR property, so this binding learns of changes
                    // only through the column's PropertyChanged notifications.
                    VisualFactory_.SetBinding(ToggleButton.IsCheckedProperty, new Binding("AllItemsChecked") { Source = COL });
                    COL.HeaderTemplate = HeaderTemplate_;

                    DataTemplate ContentTemplate_ = new DataTemplate();
                    FrameworkElementFactory ContentVisualFactory_ = new FrameworkElementFactory(typeof(CheckBox));
                    // The path is taken from DisplayMemberPath at this moment. A later change to
                    // DisplayMemberPath does not rebuild this binding.
                    ContentVisualFactory_.SetBinding(ToggleButton.IsCheckedProperty, new Binding(COL.DisplayMemberPath));
                    // A row ticked or unticked by the user changes AllItemsChecked, so the header
                    // box is told to read it again.
                    ContentVisualFactory_.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, a) => COL.OnPropertyChanged(new PropertyChangedEventArgs(nameof(AllItemsChecked)))));
                    ContentTemplate_.VisualTree = ContentVisualFactory_;
                    COL.CellTemplate = ContentTemplate_;
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
        }
        #endregion  Properties
    }
}
