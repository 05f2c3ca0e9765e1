/*
 * Attached properties that hook events on WPF DataGrids, Infragistics XamDataGrids, grid cells,
 * row headers and buttons to adjust selection. Each change callback detaches its handlers, then
 * reattaches them when the new value is true or non-null. IsClearSelectionRequired is the hub:
 * grid events flow into ClearSelection, which uses the static currentGrid field, shared by all
 * grids, to clear the previously used grid when another one becomes active, while cell, row-header
 * and button clicks deselect a row or clear a tagged grid. The other properties select a clicked
 * record, start editing in the first column, or send deleted records to a command.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Ixvoto.Utilities;
using Ixvoto.Utilities.View;
using Microsoft.Windows.Themes;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Behaviors
{
    /// <summary>
    /// Manager for updating selection manager for DataGrid Cell and DataGridRow header.
    /// </summary>
    public static class DataGridSelectionManager
    {
        /// <summary>
        /// Identifies the SelectionOnClick attached property.
        /// </summary>
        public static readonly DependencyProperty SelectionOnClickProperty =
         DependencyProperty.RegisterAttached(
          "SelectionOnClick",
          typeof(bool),
          typeof(DataGridSelectionManager),
          new PropertyMetadata(false, OnSelectionOnClickChanged));

        /// <summary>
        /// Identifies the IsDataGridCellEditRequired attached property.
        /// </summary>
        public static readonly DependencyProperty IsDataGridCellEditRequiredProperty =
         DependencyProperty.RegisterAttached(
          "IsDataGridCellEditRequired",
          typeof(bool),
          typeof(DataGridSelectionManager),
          new PropertyMetadata(false, OnCellEditRequiredChanged));

        /// <summary>
        /// SortColumnCommand DP.
        /// </summary>
        public static readonly DependencyProperty SortColumnCommandProperty =
         DependencyProperty.RegisterAttached(
          "SortColumnCommand",
          typeof(ICommand),
          typeof(DataGridSelectionManager),
          new FrameworkPropertyMetadata(null));

        /// <summary>
        /// DeleteActiveRecord Command DP.
        /// </summary>
        public static readonly DependencyProperty DeleteActiveRecordCommandProperty =
         DependencyProperty.RegisterAttached(
          "DeleteActiveRecordCommand",
          typeof(ICommand),
          typeof(DataGridSelectionManager),
          new PropertyMetadata(null, OnDeleteActiveRecordCommandChanged));

        /// <summary>
        /// IsClearSelectionRequired DP.
        /// </summary>
        public static readonly DependencyProperty IsClearSelectionRequiredProperty =
         DependencyProperty.RegisterAttached(
          "IsClearSelectionRequired",
          typeof(bool),
          typeof(DataGridSelectionManager),
          new PropertyMetadata(false, OnIsCellChangedUpdateRequiredChanged));

        /// <summary>
        /// Current visible grid.
        /// </summary>
        private static object currentGrid;

        /// <summary>
        /// Get SelectionOnClick property value.
        /// </summary>
        /// <param name="obj">Source object.</param>
        /// <returns>True if editable is enabled. Otherwise false.</returns>
        public static bool GetSelectionOnClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectionOnClickProperty);
        }

        /// <summary>
        /// Set isEditableEnable property value.
        /// </summary>
        /// <param name="obj">Source object.</param>
        /// <param name="value">Property value.</param>
        public static void SetSelectionOnClick(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectionOnClickProperty, value);
        }

        /// <summary>
        /// Called when isEditableEnable property is changed.
        /// </summary>
        /// <param name="dp">Target object.</param>
        /// <param name="e">DependencyPropertyChangedEventArgs.</param>
        private static void OnSelectionOnClickChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElements are wired, and only while the flag is true; the handler is removed
            // first so it is never attached twice.
            UIElement elem = dp as UIElement;
            if (elem != null)
            {
                elem.PreviewMouseDown -= OnCellValuePresenterChildPreviewMouseDown;
            }

            if (elem != null && (bool)e.NewValue)
            {
                elem.PreviewMouseDown += OnCellValuePresenterChildPreviewMouseDown;
            }
        }

        /// <summary>
        /// Called when any content is clicked inside the panel.
        ///  Deselects the active record and selectes the corresponding record.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Mouse Button event args.</param>
        private static void OnCellValuePresenterChildPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the element that carried SelectionOnClick; the public
            // SelectActiveRecord walks up from it to the enclosing CellValuePresenter, so a click
            // on any child inside a cell selects that cell's record. The mouse event is not marked
            // handled, so the click still reaches the element.
            SelectActiveRecord(sender as DependencyObject);
        }

        /// <summary>
        /// Return IsDataGridCellEditRequired flag.
        /// </summary>
        /// <param name="obj">Dependancy Object.</param>
        /// <returns>IsDataGridCellEditRequired flag.</returns>
        public static bool GetIsDataGridCellEditRequired(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDataGridCellEditRequiredProperty);
        }

        /// <summary>
        /// Set IsDataGridCellEditRequired flag.
        /// </summary>
        /// <param name="obj">Dependancy Object.</param>
        /// <param name="value">IsDataGridCellEditRequired flag.</param>
        public static void SetIsDataGridCellEditRequired(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDataGridCellEditRequiredProperty, value);
        }

        /// <summary>
        /// On Cell Edit Required.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <param name="e">Dependancy PropertyChangedEventArgs.</param>
        private static void OnCellEditRequiredChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var dataGrid = dp as DataGrid;
            // Runs only on a change to true; setting true again while it is already true raises no
            // callback, so the flag must go back to false before it can start another edit.
            if (dataGrid != null && (bool)e.NewValue)
            {
                // Keeps the current row's item but moves to the first column; the grid needs at
                // least one column, as Columns[0] throws on an empty collection. With the current
                // cell in column 2 of a row in a three-column grid, the new current cell is column
                // 0 of that same row.
                DataGridCellInfo dataGridCell = new DataGridCellInfo(dataGrid.CurrentCell.Item, dataGrid.Columns[0]);
                dataGrid.CurrentCell = dataGridCell;
                // BeginEdit acts on the CurrentCell set just above, so this order puts the
                // first-column cell into edit mode.
                dataGrid.BeginEdit();
            }
        }

        /// <summary>
        /// Set Sort Column Command.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <param name="value">Command</param>
       public static void SetSortColumnCommand(DependencyObject dp, ICommand value)
        {
            dp.SetValue(SortColumnCommandProperty, value);
        }

        /// <summary>
        /// Get Sort Column Command.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <returns>Sort Column Command.</returns>
        public static ICommand GetSortColumnCommand(DependencyObject dp)
        {
            if (dp != null)
            {
                // SortColumnCommand has no change callback; this getter is how other code reads
                // the command stored on an element, and it returns null for a null element.
                return (ICommand)dp.GetValue(SortColumnCommandProperty);
            }

            return null;
        }

        /// <summary>
        /// Set Delete Active Record Command.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <param name="value">Command.</param>
        public static void SetDeleteActiveRecordCommand(DependencyObject dp, ICommand value)
        {
            dp.SetValue(DeleteActiveRecordCommandProperty, value);
        }

        /// <summary>
        /// Get Delete Active Record Command.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <returns>Delete Active Record Command.</returns>
        public static ICommand GetDeleteActiveRecordCommand(DependencyObject dp)
        {
            if (dp != null)
            {
                return (ICommand)dp.GetValue(DeleteActiveRecordCommandProperty);
            }
 
            return null;
        }

        /// <summary>
        /// On Delete Active Record Command Changed.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <param name="e">Dependancy PropertyChangedEventArgs.</param>
        private static void OnDeleteActiveRecordCommandChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var xamDataGrid = dp as XamDataGrid;
            if (xamDataGrid != null)
            {
                // Replacing one command with another removes and re-adds both handlers, so each
                // grid keeps a single subscription; setting the command to null leaves the grid
                // unsubscribed.
                if (e.OldValue != null)
                {
                    xamDataGrid.RecordsDeleting -= OnRecordsDeleting;
                    xamDataGrid.RecordsDeleted -= OnRecordsDeleted;
                }

                if (e.NewValue != null)
                {
                    xamDataGrid.RecordsDeleting += OnRecordsDeleting;
                    xamDataGrid.RecordsDeleted += OnRecordsDeleted;
                }
            }
        }

        /// <summary>
        /// On Records Deleted.
        /// </summary>
        /// <param name="sender">SenderObject.</param>
        /// <param name="e">RecordsDeletedEventArgs.</param>
        private static void OnRecordsDeleted(object sender, RecordsDeletedEventArgs e)
        {
            XamDataGrid xamDataGrid = sender as XamDataGrid;
            // After deletion the record that is still active, if any, is marked selected and its
            // data presenter takes focus so keyboard input stays in the grid; with no active
            // record nothing changes.
            if (xamDataGrid != null && xamDataGrid.ActiveRecord != null)
            {
                xamDataGrid.ActiveRecord.IsSelected = true;
                xamDataGrid.ActiveRecord.DataPresenter.Focus();
            }
        }

        /// <summary>
        /// On Records Deleting.
        /// </summary>
        /// <param name="sender">Sender Object.</param>
        /// <param name="e">RecordsDeletingEventArgs.</param>
        private static void OnRecordsDeleting(object sender, RecordsDeletingEventArgs e)
        {
            // Suppresses the grid's own confirmation prompt; the deletion itself is not cancelled,
            // so the records are removed after the command has run for each of them.
            e.DisplayPromptMessage = false;

            var xamDataGrid = sender as XamDataGrid;
            if (xamDataGrid == null)
            {
                return;
            }

            foreach (var rec in e.Records)
            {
                DataRecord dataRecord = rec as DataRecord;
                // The command is read from the grid on each pass and receives the bound data item,
                // not the record wrapper; deleting three records executes it three times, once per
                // item, in the order of e.Records.
                GetDeleteActiveRecordCommand(xamDataGrid).Execute(dataRecord.DataItem);
            }
        }

        /// <summary>
        /// Sets IsClearSelectionRequired Flag.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <param name="value">IsClearSelectionRequired Flag.</param>
        public static void SetIsClearSelectionRequired(DependencyObject dp, bool value)
        {
            dp.SetValue(IsClearSelectionRequiredProperty, value);
        }

        /// <summary>
        /// Gets IsClearSelectionRequired Flag.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <returns>IsClearSelectionRequired Flag.</returns>
        public static bool GetIsClearSelectionRequired(DependencyObject dp)
        {
            // Treats a null element as false, so callers can query without a null check.
            return dp != null && (bool)dp.GetValue(IsClearSelectionRequiredProperty);
        }

        /// <summary>
        /// On Is Cell Changed Update Required Changed.
        /// </summary>
        /// <param name="dp">Dependancy Object.</param>
        /// <param name="e">Dependancy PropertyChangedEventArgs.</param>
        private static void OnIsCellChangedUpdateRequiredChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // A Button is handled entirely by ValidateButton and returns early, so it gets none of
            // the grid, cell or row-header wiring below.
            if (ValidateButton(dp, e))
            {
                return;
            }

            var xamDataGrid = dp as XamDataGrid;
            if (xamDataGrid != null)
            {
                // A XamDataGrid is tested before a DataGrid, and only the first matching type is
                // wired.
                XamDataGridEvents(xamDataGrid, e);
            }
            else
            {
                var dataGrid = dp as DataGrid;
                if (dataGrid != null)
                {
                    DataGridEvents(dataGrid, e);
                }
            }

            // Called for every element that is not a Button; it acts only on a DataGridRowHeader
            // or DataGridCell, so for grids it does nothing.
            DataGridRowUnSelectEvents(dp, e);
        }

        private static bool ValidateButton(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var button = dp as Button;
            if (button != null)
            {
                // OldValue of this bool property is a boxed bool, so the handler is removed on
                // every change; removing a handler that was never added has no effect.
                if (e.OldValue != null)
                {
                    button.PreviewMouseLeftButtonDown -= OnAccordionPreviewMouseLeftButtonDown;
                }

                if ((bool)e.NewValue)
                {
                    button.PreviewMouseLeftButtonDown += OnAccordionPreviewMouseLeftButtonDown;
                }

                // Returning true for any Button, whether the flag turned on or off, tells the
                // caller to stop.
                return true;
            }

            return false;
        }

        private static void OnAccordionPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var button = sender as Button;
            // The button's Tag must hold the XamDataGrid to clear; a null Tag or a Tag of another
            // type makes the click do nothing.
            if (button == null || button.Tag == null)
            {
                return;
            }

            var xamDataGrid = button.Tag as XamDataGrid;
            if (xamDataGrid != null)
            {
                // Clears the tagged grid directly without touching currentGrid, so the shared
                // tracking still points at whichever grid last raised an event.
                ClearXamDataGridSelection(xamDataGrid);
            }
        }

        private static void DataGridRowUnSelectEvents(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var dataGridRowHeader = dp as DataGridRowHeader;
            if (dataGridRowHeader != null)
            {
                // The row-header and cell checks are independent; an element matches at most one
                // of them.
                DataGridRowHeaderEvents(dataGridRowHeader, e);
            }

            var dataGridCell = dp as DataGridCell;
            if (dataGridCell != null)
            {
                DataGridCellEvents(dataGridCell, e);
            }
        }

        private static void DataGridCellEvents(DataGridCell dataGridCell, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                dataGridCell.PreviewMouseLeftButtonDown -= DataGridCellPreviewMouseLeftButtonDown;
            }

            // NewValue is a boxed bool, so the handler is attached only when the flag is true.
            if ((bool)e.NewValue)
            {
                dataGridCell.PreviewMouseLeftButtonDown += DataGridCellPreviewMouseLeftButtonDown;
            }
        }

        private static void DataGridRowHeaderEvents(DataGridRowHeader dataGridRowHeader, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                // Row headers share the cell handler, which tells the two apart by casting the
                // sender.
                dataGridRowHeader.PreviewMouseLeftButtonDown -= DataGridCellPreviewMouseLeftButtonDown;
            }

            if ((bool)e.NewValue)
            {
                dataGridRowHeader.PreviewMouseLeftButtonDown += DataGridCellPreviewMouseLeftButtonDown;
            }
        }

        private static void DataGridCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var cell = sender as DataGridCell;

            // A click through a read-only cell on a selected row deselects that row; editable
            // cells fall through so the click can start editing.
            if (cell != null && cell.IsReadOnly == true)
            {
                UnSelectRow(e, cell);
            }

            // Everything below applies only when the click landed on a DataGridHeaderBorder; any
            // other click ends here.
            if (!(e.OriginalSource is DataGridHeaderBorder))
            {
                return;
            }

            var rowHeader = sender as DataGridRowHeader;
            if (rowHeader != null)
            {
                // Clicking the header of an already selected row deselects it instead of leaving
                // it selected.
                UnSelectRow(e, rowHeader);
            }
        }

        private static void UnSelectRow(MouseButtonEventArgs e, DependencyObject control)
        {
            // Walks up the visual tree from the clicked element to its row, and from the row to
            // the owning grid.
            var row = VisualTreeHelperUtilities.GetAncestorByType<DataGridRow>(control);
            DataGrid dg = VisualTreeHelperUtilities.GetAncestorByType<DataGrid>(row);

            // An unselected row is left alone and the event continues, so the click selects it as
            // usual.
            if (row != null && row.IsSelected)
            {
                // Pending edits are committed before the row is deselected, so an in-progress cell
                // edit is not left open.
                dg.CommitEdit();
                row.IsSelected = false;
                // Marking the preview event handled keeps the grid's own mouse-down handling from
                // reselecting the row on this click.
                e.Handled = true;
            }
        }

        private static void DataGridEvents(DataGrid control, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                control.SelectionChanged -= OnDataGridSelectionChanged;
            }

            // A plain DataGrid is wired through SelectionChanged only; that one handler both
            // clears other grids and may give this grid focus.
            if ((bool)e.NewValue)
            {
                control.SelectionChanged += OnDataGridSelectionChanged;
            }
        }

        private static void XamDataGridEvents(XamDataGrid control, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                control.CellActivated -= OnXamDataGridCellActivated;
                control.RecordActivated -= OnXamDataGridRecordActivated;
                control.Loaded -= OnXamDataGridLoaded;
            }

            if ((bool)e.NewValue)
            {
                control.CellActivated += OnXamDataGridCellActivated;
                control.RecordActivated += OnXamDataGridRecordActivated;
                control.Loaded += OnXamDataGridLoaded;
            }
        }

        private static void OnXamDataGridLoaded(object sender, RoutedEventArgs e)
        {
            XamDataGrid xamDataGrid = sender as XamDataGrid;
            // Runs on every Loaded event, so these clipboard settings are reapplied each time the
            // grid is loaded, overriding values set earlier on the same FieldLayoutSettings.
            xamDataGrid.FieldLayoutSettings.AllowClipboardOperations = global::Infragistics.Windows.DataPresenter.AllowClipboardOperations.Cut;
            xamDataGrid.FieldLayoutSettings.CopyFieldLabelsToClipboard = true;
        }

        private static void OnXamDataGridRecordActivated(object sender, RecordActivatedEventArgs e)
        {
            // Activating a record in this grid makes it the tracked grid and clears the grid
            // tracked before it.
            ClearSelection(sender);
        }

        private static void OnDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ClearSelection(sender);
            // Focus handling runs only after this grid has been recorded as current and other
            // grids are cleared.
            SetFocusOnDataGrid(sender);
        }

        private static void SetFocusOnDataGrid(object sender)
        {
            // A user preference read from the client data model turns this focus behaviour off
            // entirely.
            if (DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance).Preferences.IsDataGridSetFocusDisabled)
            {
                return;
            }

            DataGrid dataGrid = sender as DataGrid;
            // Runs only when every item is selected: with 5 items in ItemsSource and 5 selected,
            // the grid is focused and SelectAll runs; with 4 selected nothing happens. Counting
            // enumerates the whole ItemsSource on each selection change.
            if (dataGrid != null && dataGrid.ItemsSource != null
               && dataGrid.SelectedItems.Count == dataGrid.ItemsSource.OfType<object>().Count())
            {
                // Setting FocusVisualStyle to null hides the focus rectangle that Focus would
                // otherwise draw around the grid.
                dataGrid.FocusVisualStyle = null;
                dataGrid.Focus();
                // SelectAll reasserts the full selection after focusing, so the grid holds
                // keyboard focus with all rows selected.
                dataGrid.SelectAll();
            }
        }

        private static void OnXamDataGridCellActivated(object sender, CellActivatedEventArgs e)
        {
            // Cell activation is treated like record activation: this grid becomes current and the
            // previously current grid is cleared.
            ClearSelection(sender);
        }

        /// <summary>
        /// Called when any content is clicked inside the panel.
        ///  Deselects the active record and selectes the corresponding record.
        /// </summary>
        /// <param name="target">Dependancy Object.</param>
        public static void ForceSelectActiveRecord(DependencyObject target)
        {
            // Unlike SelectActiveRecord, this skips the check for an already active record and
            // cell, so whenever a CellValuePresenter with a record is found above the target it
            // clears the selected records and reselects that record.
            CellValuePresenter cellValuePresenter = VisualTreeHelperUtilities.GetAncestorByType<CellValuePresenter>(target);
            if (cellValuePresenter != null && cellValuePresenter.Record != null)
            {
                // Selected records are cleared before activation so only the clicked record ends
                // up selected.
                cellValuePresenter.DataPresenter.SelectedItems.Records.Clear();
                cellValuePresenter.Record.IsActive = true;
                cellValuePresenter.IsActive = true;
                SelectActiveRecord(cellValuePresenter);
            }
        }

        /// <summary>
        /// Called when any content is clicked inside the panel.
        ///  Deselects the active record and selectes the corresponding record.
        /// </summary>
        /// <param name="target">Dependancy Object.</param>
        public static void SelectActiveRecord(DependencyObject target)
        {
            CellValuePresenter cellValuePresenter = VisualTreeHelperUtilities.GetAncestorByType<CellValuePresenter>(target);
            if (cellValuePresenter != null && cellValuePresenter.Record != null)
            {
                // When both the record and the cell are already active nothing changes, so
                // repeated clicks on the same cell keep any multi-record selection intact.
                if (!cellValuePresenter.Record.IsActive || !cellValuePresenter.IsActive)
                {
                    cellValuePresenter.DataPresenter.SelectedItems.Records.Clear();
                    cellValuePresenter.Record.IsActive = true;
                    cellValuePresenter.IsActive = true;
                    // Calls the private overload, which selects the record that is now active.
                    SelectActiveRecord(cellValuePresenter);
                }
            }
        }

        private static void SelectActiveRecord(CellValuePresenter cp)
        {
            // The toggle command runs only for an active record that is not yet selected, and
            // IsSelected is then set to true explicitly so the record ends up selected whatever
            // state the toggle left.
            if (cp.DataPresenter.ActiveRecord != null && !cp.DataPresenter.ActiveRecord.IsSelected)
            {
                cp.DataPresenter.ExecuteCommand(DataPresenterCommands.ToggleActiveRecordSelectionState);
                cp.DataPresenter.ActiveRecord.IsSelected = true;
            }
        }

        private static void ClearSelection(object sender)
        {
            // currentGrid is a static field shared by every grid using this manager; when an event
            // comes from a different grid than the last one, that last grid's selection is
            // cleared. Example: a cell activates in grid A, so currentGrid becomes A; then grid
            // B's selection changes, so A is cleared and currentGrid becomes B. Events from the
            // same grid clear nothing.
            if (currentGrid != null && currentGrid != sender)
            {
                ClearSelection();
            }

            // Recorded even on the first event, when there is nothing to clear yet.
            currentGrid = sender;
        }

        private static void ClearSelection()
        {
            // Any currentGrid that is not a XamDataGrid is handled as a WPF DataGrid, the only
            // other sender type the grid handlers pass in.
            if (currentGrid is XamDataGrid)
            {
                ClearXamDataGridSelection(currentGrid);
            }
            else
            {
                ClearDataGridSelection();
            }
        }

        private static void ClearDataGridSelection()
        {
            DataGrid currentActiveDataGrid = currentGrid as DataGrid;
            currentActiveDataGrid.UnselectAll();
            // Selection is removed first, then pending edits are committed.
            currentActiveDataGrid.CommitEdit();
        }

        private static void ClearXamDataGridSelection(object dataGrid)
        {
            (dataGrid as XamDataGrid).ActiveRecord = null;
            XamDataGrid xamDataGrid = dataGrid as XamDataGrid;
            xamDataGrid.SelectedItems.Records.Clear();
            xamDataGrid.SelectedItems.Cells.Clear();
        }
    }
}
