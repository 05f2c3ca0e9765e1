/*
 * Mirrors a XamDataGrid's selection into the bindable SelectedItems list of underlying data items,
 * and keeps SequenceSortEnable true only while the first field layout is sorted by the single
 * field "SequenceId". OnAttached subscribes handlers for selection changes, record activation,
 * record initialization, edit start, sorting, sorted and key down. The records collection handler
 * is added on Loaded and removed on Unloaded or detach. Sorting is forwarded to a command from
 * DataGridSelectionManager. Delete selects the active record before deleting, and a cleared sort
 * is replaced by an ascending SequenceId sort.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Selection;
using Microsoft.Xaml.Behaviors;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace SimCentral.Client.Shared.Behaviors
{
    public class XamDataGridSelectedItemsBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Holds the data items behind the selected cells and records, not the grid objects
        /// themselves; it is replaced with a new list on each selection change.
        /// </summary>
        public IEnumerable SelectedItems
        {
            get { return (IEnumerable)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        /// <summary>
        /// Recomputed after sorting, record initialization and selection changes, so a value
        /// written from a binding is overwritten at the next such event.
        /// </summary>
        public bool SequenceSortEnable
        {
            get { return (bool)GetValue(SequenceSortEnableProperty); }
            set { SetValue(SequenceSortEnableProperty, value); }
        }
        /// <summary>
        /// Acts as a one-shot request: the next record activation scrolls to the active record,
        /// clears the record selection and sets this back to false.
        /// </summary>
        public bool ShowOnlyActiveRecord
        {
            get { return (bool)GetValue(ShowOnlyActiveRecordProperty); }
            set { SetValue(ShowOnlyActiveRecordProperty, value); }
        }
        /// <summary>
        /// The registered name "SelectedItems" must match the CLR property for bindings to resolve;
        /// the default is null until the first selection change.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItems",
                                                                                                 typeof(IEnumerable),
                                                                                                 typeof(XamDataGridSelectedItemsBehavior),
                                                                                                 new FrameworkPropertyMetadata(null) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty SequenceSortEnableProperty = DependencyProperty.Register("SequenceSortEnable",
                                                                                                           typeof(bool),
                                                                                                           typeof(XamDataGridSelectedItemsBehavior),
                                                                                                           new FrameworkPropertyMetadata(false) { BindsTwoWayByDefault = true });
        public static readonly DependencyProperty ShowOnlyActiveRecordProperty = DependencyProperty.Register("ShowOnlyActiveRecord",
                                                                                                           typeof(bool),
                                                                                                           typeof(XamDataGridSelectedItemsBehavior),
                                                                                                           new FrameworkPropertyMetadata(false) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Records.CollectionChanged is not hooked here because it is subscribed on Loaded.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemsChanged += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs>(AssociatedObjectSelectedItemsChanged);
            AssociatedObject.RecordActivated += AssociatedObjectRecordActivated;
            AssociatedObject.InitializeRecord += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>(AssociatedObjectInitializeRecord);
            AssociatedObject.EditModeStarting += new System.EventHandler<EditModeStartingEventArgs>(AssociatedObjectEditModeStarting);
            AssociatedObject.Sorted += new System.EventHandler<SortedEventArgs>(AssociatedObjectSorted);
            AssociatedObject.KeyDown += AssociatedObjectKeyDown;
            AssociatedObject.Sorting += AssociatedObjectSorting;
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        /// <summary>
        /// Pairs with the Loaded handler so the records handler is attached only between Loaded and
        /// Unloaded.
        /// </summary>
        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Records.CollectionChanged -= RecordsCollectionChanged;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Records.CollectionChanged += RecordsCollectionChanged;
        }

        /// <summary>
        /// When records are added, the previous record selection is dropped and the first added
        /// record becomes active and selected. The cast expects that record to be a DataRecord; any
        /// other record type throws.
        /// </summary>
        private void RecordsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Focus first record
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AssociatedObject.SelectedItems.Records.Clear();
                var dataRecord = (DataRecord)e.NewItems[0];
                dataRecord.IsActive = true;
                dataRecord.IsSelected = true;
            }
        }

        private void AssociatedObjectSorting(object sender, SortingEventArgs e)
        {
            // A null command leaves the grid's own sorting to run alone; otherwise the command
            // receives the sorted field's name as its parameter.
            if (DataGridSelectionManager.GetSortColumnCommand(AssociatedObject) != null)
            {
                DataGridSelectionManager.GetSortColumnCommand(AssociatedObject).Execute(e.Field.Name);
            }
        }
        /// <summary>
        /// Only Delete is handled. If the active record is not selected, it is selected first so
        /// the delete includes it, and afterwards the record then active is deselected so no
        /// selection is left behind.
        /// </summary>
        void AssociatedObjectKeyDown(object sender, KeyEventArgs e)
        {
            // Check if the active record is selected, If not then select the active record as the delete click and delete actions are intentional
            if (!e.Key.Equals(Key.Delete)) return;
            if (AssociatedObject.ActiveRecord != null && !AssociatedObject.ActiveRecord.IsSelected)
            {
                AssociatedObject.ExecuteCommand(DataPresenterCommands.ToggleActiveRecordSelectionState);
                AssociatedObject.ActiveRecord.IsSelected = true;
            }

            AssociatedObject.ExecuteCommand(DataPresenterCommands.DeleteSelectedDataRecords);

            if (AssociatedObject.ActiveRecord != null)
            {
                AssociatedObject.ActiveRecord.IsSelected = false;
            }
        }

        /// <summary>
        /// A null SortDescription re-adds the default SequenceId sort before the flag is
        /// recomputed, so the flag reads the restored sort.
        /// </summary>
        void AssociatedObjectSorted(object sender, SortedEventArgs e)
        {
            //Set default sort if under some circumstances application is setting sort descriptors to null
            if (e.SortDescription == null)
            {
                SetDefaultSort();
            }

            InitSequenceSortEnable();
        }

        /// <summary>
        /// Adds to FieldLayouts[0] without clearing the existing sorted fields, so at least one
        /// field layout must exist when this runs.
        /// </summary>
        private void SetDefaultSort()
        {
            FieldSortDescription sort = new FieldSortDescription
            {
                Direction = ListSortDirection.Ascending,
                FieldName = "SequenceId"
            };
            AssociatedObject.FieldLayouts[0].SortedFields.Add(sort);
        }

        /// <summary>
        /// With no field layouts the flag keeps its previous value.
        /// </summary>
        private void InitSequenceSortEnable()
        {
            if (AssociatedObject.FieldLayouts != null && AssociatedObject.FieldLayouts.Count > 0)
            {
                SequenceSortEnable = SortFieldEnabled();
                return;
            }
        }

        /// <summary>
        /// Example: SortedFields holding only SequenceId gives true; SequenceId plus one more field
        /// gives false because the count is 2; an empty or null collection gives false.
        /// </summary>
        private bool SortFieldEnabled()
        {
            if (AssociatedObject.FieldLayouts[0].SortedFields != null && AssociatedObject.FieldLayouts[0].SortedFields.Count == 1)
            {
                return AssociatedObject.FieldLayouts[0].SortedFields.Any(i => i.FieldName == "SequenceId");
            }

            return false;
        }

        /// <summary>
        /// Marks the cell being edited as selected, so it becomes part of the grid's selection.
        /// </summary>
        internal void AssociatedObjectEditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            e.Cell.IsSelected = true;
        }

        /// <summary>
        /// Refreshes the record's sort position so a new or changed record lands in sorted order.
        /// Tag serves as a marker: a record with a null Tag and Index above 0 is scrolled into view
        /// once and then tagged "Done", so later initializations skip it. The record at index 0 is
        /// never tagged or scrolled.
        /// </summary>
        void AssociatedObjectInitializeRecord(object sender, InitializeRecordEventArgs e)
        {
            e.Record.RefreshSortPosition();
            InitSequenceSortEnable();

            if (e.Record.Tag == null)
            {
                if (e.Record.Index > 0)
                {
                    AssociatedObject.BringRecordIntoView(e.Record);
                    e.Record.Tag = "Done";
                }
            }
        }

        /// <summary>
        /// Builds a new list with one entry per selected item: a cell maps to its record's data
        /// item, a data record maps to its own data item, and any other selectable item adds null.
        /// Example: selecting two cells in the same row yields that row's data item twice.
        /// </summary>
        internal void AssociatedObjectSelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e)
        {
            var selectItems = new List<object>();
            foreach (var item in AssociatedObject.SelectedItems)
            {
                object dataItem = null;

                var selectableItem = item as ISelectableItem;
                var cell = selectableItem as Cell;
                if (cell != null)
                {
                    dataItem = cell.Record.DataItem;
                }

                var dataRecord = selectableItem as DataRecord;
                if (dataRecord != null)
                {
                    dataItem = dataRecord.DataItem;
                }

                selectItems.Add(dataItem);
            }

            // A fresh list instance each time gives two-way bindings a new reference to push to
            // the source.
            SelectedItems = selectItems;

            //If Modifying the Sequence have to re-read the SequenceSortEnable flag
            InitSequenceSortEnable();
        }

        /// <summary>
        /// Only runs while ShowOnlyActiveRecord is set; clearing the flag means later activations
        /// keep the normal selection.
        /// </summary>
        void AssociatedObjectRecordActivated(object sender, RecordActivatedEventArgs e)
        {
            if (ShowOnlyActiveRecord)
            {
                AssociatedObject.BringRecordIntoView(AssociatedObject.ActiveRecord);
                AssociatedObject.SelectedItems.Records.Clear();
                ShowOnlyActiveRecord = false;
            }
        }

        /// <summary>
        /// Removing through a new delegate works because delegate equality compares target and
        /// method. The null check covers detaching when no grid is associated.
        /// </summary>
        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
                AssociatedObject.Loaded -= AssociatedObjectLoaded;
                AssociatedObject.Records.CollectionChanged -= RecordsCollectionChanged;
                AssociatedObject.SelectedItemsChanged -= new System.EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs>(AssociatedObjectSelectedItemsChanged);
                AssociatedObject.RecordActivated -= AssociatedObjectRecordActivated;
                AssociatedObject.InitializeRecord -= new System.EventHandler<Infragistics.Windows.DataPresenter.Events.InitializeRecordEventArgs>(AssociatedObjectInitializeRecord);
                AssociatedObject.EditModeStarting -= new System.EventHandler<EditModeStartingEventArgs>(AssociatedObjectEditModeStarting);
                AssociatedObject.Sorted -= new System.EventHandler<SortedEventArgs>(AssociatedObjectSorted);
                AssociatedObject.KeyDown -= AssociatedObjectKeyDown;
                AssociatedObject.Sorting -= AssociatedObjectSorting;
            }

            base.OnDetaching();
        }
    }
}
