/*
 * Mirrors the grid's selection into a two-way bound collection of the data items behind each
 * selected cell or record. Activating a record or starting a cell edit also selects it, so the
 * selection follows the active record and the edited cell.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Selection;
using Microsoft.Xaml.Behaviors;
using System.Collections.ObjectModel;
using System.Windows;

namespace SimCentral.Client.Shared.Behaviors
{
    public class XamDataGridActiveRecordSelectionBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Defaults to null, so a collection must be bound or set before the grid's selection first
        /// changes, because the handler clears and refills it in place.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItems",
                        typeof(ObservableCollection<object>),
                        typeof(XamDataGridActiveRecordSelectionBehavior),
                   new FrameworkPropertyMetadata(null) { BindsTwoWayByDefault = true });

        public ObservableCollection<object> SelectedItems
        {
            get { return (ObservableCollection<object>)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.SelectedItemsChanged += AssociatedObjectSelectedItemsChanged;
            this.AssociatedObject.EditModeStarting += AssociatedObjectEditModeStarting;
            this.AssociatedObject.RecordActivated += AssociatedObjectRecordActivated;
        }

        private void AssociatedObjectRecordActivated(object sender, RecordActivatedEventArgs e)
        {
            // The activated record is selected only while the grid holds at least one record.
            if (this.AssociatedObject.Records.Count > 0)
            {
                e.Record.IsSelected = true;
            }
        }

        internal void AssociatedObjectEditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            e.Cell.IsSelected = true;
        }

        internal void AssociatedObjectSelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Clearing and refilling the same instance, rather than assigning a new one, lets
            // bound views see the change through the collection's own notifications.
            SelectedItems.Clear();
            foreach (ISelectableItem item in this.AssociatedObject.SelectedItems)
            {
                object items = null;
                Cell cellItem = item as Cell;
                if (cellItem != null)
                {
                    items = cellItem.Record.DataItem;
                }
                // A cell adds its row's data item and a record adds its own, so two selected cells
                // in one row add that item twice. Any other kind of selectable item still adds an
                // entry, as null.
                DataRecord record = item as DataRecord;
                if (record != null)
                {
                    items = record.DataItem;
                }

                SelectedItems.Add(items);
            }
        }

        protected override void OnDetaching()
        {
            // Handlers are removed only while the grid is still attached.
            if (this.AssociatedObject != null)
            {
                this.AssociatedObject.SelectedItemsChanged -= AssociatedObjectSelectedItemsChanged;
                this.AssociatedObject.EditModeStarting -= AssociatedObjectEditModeStarting;
                this.AssociatedObject.RecordActivated -= AssociatedObjectRecordActivated;
            }
            base.OnDetaching();
        }

    }
}
