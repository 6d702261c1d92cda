/*
 * Edits a bound collection through an inner EditableListView: the New command adds an item and the
 * Delete command removes every selected item. Add and Remove are found by reflection on the real
 * collection, with a CollectionView unwrapped to its SourceCollection. Each command is enabled
 * only while its method was found. A new item comes from NewItem or, if that is unset, from the
 * collection's element type. Selection changes in the inner list are copied into this control's
 * SelectedItems, which Delete then reads.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace MELDERIA.Toolkit.WPF.Controls
{
    [TemplatePart(Name = PART_ListView, Type = typeof(EditableListView))]
    public class CollectionEditor : MultiSelector
    {
        #region 

        private const string PART_ListView = "PART_ListView";
        private EditableListView _listView;

        /// <summary>
        /// Both methods are looked up again on every ItemsSource change. Each is null when the
        /// collection has no public method of that name.
        /// </summary>
        private MethodInfo AddToItemsSource;
        private MethodInfo RemoveFromItemsSource;

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);

            var SOURCE = GetActualItemsSource(newValue);

            // Looked up for every collection, strings included (AddItem adds an empty string), so
            // Add never stays null or keeps the previous collection's method. GetMethod throws an
            // ambiguous-match error if the type has several public Add overloads.
            AddToItemsSource = SOURCE?.GetType().GetMethod("Add");

            RemoveFromItemsSource = SOURCE?.GetType().GetMethod("Remove");
        }
        #endregion


        /// <summary>
        /// Optional factory for New. When it is null, AddItem infers the item type; when it returns
        /// null, nothing is added.
        /// </summary>
        public static readonly DependencyProperty NewItemProperty = DependencyProperty.Register(
            nameof(NewItem),
            typeof(Func<object>),
            typeof(CollectionEditor));

        public Func<object> NewItem
        {
            get { return (Func<object>)GetValue(NewItemProperty); }
            set { SetValue(NewItemProperty, value); }
        }

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            nameof(SelectionMode),
            typeof(SelectionMode),
            typeof(CollectionEditor),
            new PropertyMetadata(SelectionMode.Extended, OnSelectionModeChanged));

        public SelectionMode SelectionMode
        {
            get { return (SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        /// <summary>
        /// Single turns multiple selection off; Multiple and Extended turn it on.
        /// </summary>
        private static void OnSelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SelectionMode mode = (SelectionMode)e.NewValue;

            ((CollectionEditor)d).CanSelectMultipleItems = mode != SelectionMode.Single;
        }

        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            nameof(View),
            typeof(ViewBase),
            typeof(CollectionEditor));

        public ViewBase View
        {
            get { return (ViewBase)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        static CollectionEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CollectionEditor), new FrameworkPropertyMetadata(typeof(CollectionEditor)));
        }

        public CollectionEditor()
        {
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.New, AddItem, CanAddItem));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteItem, CanDeleteItem));
            // The default value Extended never fires OnSelectionModeChanged, so the initial flag
            // is set here.
            CanSelectMultipleItems = SelectionMode != SelectionMode.Single;
        }

        private void AddItem(object sender, ExecutedRoutedEventArgs e)
        {
            Func<object> newItem = NewItem;

            if (newItem == null)
            {
                try
                {
                    // For a List<Person> this yields Person. For a non-generic collection it
                    // yields null, and the first throw below asks the caller to set NewItem.
                    Type newItemType = GetElementType(ItemsSource);

                    if (newItemType == null)
                        throw new InvalidOperationException("Could not infer Type of new Item through ItemsSource. Specify NewItem.");

                    if (newItemType.IsAbstract)
                        throw new InvalidOperationException("Could not infer Type of new Item through ItemsSource. Specify NewItem.");

                    if (newItemType == typeof(string))
                        newItem = () => String.Empty;
                    else
                        newItem = () => Activator.CreateInstance(newItemType);
                }
                catch (NullReferenceException ex) { throw new InvalidOperationException("Could not infer Type of new Item through ItemsSource. Specify NewItem.", ex); }
                catch (IndexOutOfRangeException ex) { throw new InvalidOperationException("Could not infer Type of new Item through ItemsSource. Specify NewItem.", ex); }
            }

            object addedItem = newItem();

            if (addedItem != null)
            {
                // The item goes into the underlying collection, not into the view. _listView is
                // set in OnApplyTemplate, so the template must contain PART_ListView for the focus
                // call here.
                AddToItemsSource.Invoke(GetActualItemsSource(ItemsSource), new object[] { addedItem });

                SelectedItem = addedItem;
                this._listView.Focus();
            }
        }

        private void CanAddItem(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = AddToItemsSource != null;
        }

        private void DeleteItem(object sender, ExecutedRoutedEventArgs e)
        {
            IEnumerable SOURCE = GetActualItemsSource(ItemsSource);

            // ToArray copies the selection first, because removing items from the source changes
            // SelectedItems while it would otherwise still be enumerated.
            foreach (object SELECTEDITEM in SelectedItems.Cast<object>().ToArray())
                RemoveFromItemsSource.Invoke(SOURCE, new object[] { SELECTEDITEM });
        }

        private void CanDeleteItem(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RemoveFromItemsSource != null;
        }

        /// <summary>
        /// A CollectionView is replaced by its SourceCollection. Any other value, null included, is
        /// returned unchanged.
        /// </summary>
        private static IEnumerable GetActualItemsSource(IEnumerable enumerable)
        {
            if (enumerable is CollectionView COLLECTIONVIEW)
                return COLLECTIONVIEW.SourceCollection;

            return enumerable;
        }

        /// <summary>
        /// Arrays give their element type. Other types give their first generic argument, so a
        /// Dictionary&lt;string, int&gt; gives string. A type with neither gives null.
        /// </summary>
        private static Type GetElementType(IEnumerable enumerable)
        {
            if (enumerable == null)
                return null;

            Type SOURCETYPE = GetActualItemsSource(enumerable).GetType();

            if (SOURCETYPE.HasElementType)
                return SOURCETYPE.GetElementType();

            return SOURCETYPE.GenericTypeArguments.FirstOrDefault();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _listView = GetTemplateChild(PART_ListView) as EditableListView;

            if (_listView is not null)
            {
                // Only the inner list's changes are copied outward, with removals applied before
                // additions. Each template application hooks the list view found at that time.
                _listView.SelectionChanged += delegate (object _, SelectionChangedEventArgs e)
                {
                    foreach (var RELOVEDITEM in e.RemovedItems) SelectedItems.Remove(RELOVEDITEM);
                    foreach (var ADDEDITEM in e.AddedItems) SelectedItems.Add(ADDEDITEM);
                };
            }
        }
    }
}
