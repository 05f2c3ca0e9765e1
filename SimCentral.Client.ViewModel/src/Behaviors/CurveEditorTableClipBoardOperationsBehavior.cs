/*
 * Customizes paste, select-all and clipboard-error handling for a XamDataGrid that shows a curve
 * table of independent and dependent values. On Paste, the clipboard text is parsed into rows of
 * two numbers. Shown values from the active row on are overwritten and the chart axes rescaled.
 * The pairs are then converted from display to internal units, rows from the active record down
 * are updated on the server in one batch, and any pairs left over are appended as new rows. Grid
 * handlers are hooked on Loaded and removed on Unloaded, while OnAttached and OnDetaching manage
 * only those two subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.Controls.Events;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.ViewModel.CurveEditor;
using DataPresenterCommands = Infragistics.Windows.DataPresenter.DataPresenterCommands;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    /// Expects a grid whose DataContext is a CurveEditorViewModel and whose first field layout has
    /// IndependentValue and DependentValue fields; the paste path casts and indexes on these.
    /// </summary>
    public class CurveEditorTableClipBoardOperationsBehavior: Behavior <XamDataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Grid events are subscribed only once the grid is loaded and dropped on unload, so a
            // grid that is unloaded and loaded again ends with one subscription of each handler.
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            base.OnDetaching();
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.ExecutingCommand -= ClipboardCommands;
            AssociatedObject.PreviewKeyDown -= AssociatedObjectKeyDown;
            AssociatedObject.ClipboardOperationError -= AssociatedObjectClipboardOperationError;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.ExecutingCommand += ClipboardCommands;
            AssociatedObject.PreviewKeyDown += AssociatedObjectKeyDown;
            AssociatedObject.ClipboardOperationError += AssociatedObjectClipboardOperationError;
        }

        private static void AssociatedObjectClipboardOperationError(object sender, ClipboardOperationErrorEventArgs e)
        {
            // Stops the grid from showing its own message for a failed clipboard operation.
            e.DisplayErrorMessage = false;
        }

        private void AssociatedObjectKeyDown(object sender, KeyEventArgs e)
        {
            // Matches Ctrl held alone; with Shift or Alt also held the comparison fails and the
            // selection is not touched.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A)
            {
                var datagrid=(XamDataGrid) sender;
                // Adds every top-level record to the selection; the event is not marked handled,
                // so the grid still receives the key.
                datagrid.SelectedItems.Records.AddRange(datagrid.Records.ToArray());
            }
        }


        /// <summary>
        /// Runs before every grid command. Both value fields are first made editable by clipboard
        /// again, undoing a block set by an earlier failed paste; any command other than Paste
        /// stops there and goes ahead unchanged.
        /// </summary>
        public void ClipboardCommands(object sender, ExecutingCommandEventArgs e)
        {
            var datagrid=(XamDataGrid)sender;
            void SetDisallowModificationViaClipboard(bool isDisallow)
            {
                datagrid.FieldLayouts[0].Fields["IndependentValue"].DisallowModificationViaClipboard = isDisallow;
                datagrid.FieldLayouts[0].Fields["DependentValue"].DisallowModificationViaClipboard = isDisallow;
            }
            SetDisallowModificationViaClipboard(false);
            
            if (e.Command != DataPresenterCommands.Paste) return;
            // Clipboard contents with no text format, or text data that is not a string, reach the
            // parser as null and count as unreadable.
            var tuples = CreateTuplesListFromPastedData(Clipboard.GetData(DataFormats.Text) as string);
            if (tuples == null)
            {
                // The clipboard text could not be read as two columns of numbers, so both value
                // fields are blocked from clipboard changes for the paste that goes ahead in the grid.
                SetDisallowModificationViaClipboard(true);
                return;
            }

            // An empty list, for example from clipboard text made only of line breaks, changes
            // nothing here.
            if (tuples.Count > 0)
            {
                GetVariablesFromActiveRecord(sender, out var activeRecordIndex, out var numberOfRowsInTable, out var curveTypeTableViewModel);
                // Runs before unit conversion, so the item view models receive the values in
                // display units, as pasted.
                SetAxesMinimumAndMaximumValues(tuples, activeRecordIndex, numberOfRowsInTable, curveTypeTableViewModel);
                ConvertTuplesToInternalUnits(tuples, curveTypeTableViewModel);

                var activeCurveTypeTable = curveTypeTableViewModel.ActiveCurveTypeTable;
                var numberOfUpdatedRows = UpdateExistingRecordsInTheServer(activeCurveTypeTable, numberOfRowsInTable, activeRecordIndex, tuples);

                //Remove the updated rows from the tuple list
                for (int ind = 0; ind < numberOfUpdatedRows+1; ind++)
                {
                    tuples.RemoveAt(0);
                }

                //the remaining rows in the tuple list will be added to the table
                if (tuples.Count > 0)
                {
                    activeCurveTypeTable.AddNewCurveTableRowsToCurveTableInServer(tuples);
                }
            }

            
        }

        /// <summary>
        /// The paste starts at the grid's active record, so ActiveRecord must be set; the row count
        /// is taken from the grid's top-level records.
        /// </summary>
        private static void GetVariablesFromActiveRecord(object sender, out int activeRecordIndex, out int numberOfRowsInTable, out CurveEditorViewModel curveTypeTableViewModel)
        {
            var dataGrid = (XamDataGrid) sender;
            activeRecordIndex = dataGrid.ActiveRecord.Index;
            numberOfRowsInTable = dataGrid.Records.Count;
            curveTypeTableViewModel = (CurveEditorViewModel)dataGrid.DataContext;
        }

        private static int UpdateExistingRecordsInTheServer(
            SimCentral.Client.DataServices.DataModel.CurveTypeTable activeCurveTypeTable, int numberOfRowsInTable,
            int activeRecordIndex, IReadOnlyList<Tuple<double, double>> tuples)
        {
            // Only rows from the active one to the end can be overwritten; the loop also stops
            // once the pairs run out.
            var numberOfRowsToUpdate = numberOfRowsInTable - activeRecordIndex;
            // Starts at −1, so after the loop it holds the offset of the last updated row rather
            // than a count.
            var numberOfUpdatedRows = -1;
            // Collects every row change so they reach the server in a single UpdateDoublesOnServer
            // call, which is made even when the dictionary stays empty.
            var keyValuePairs = new Dictionary<string, double>();
            for (int ind = 0; ind < numberOfRowsToUpdate; ind++)
            {
                if (ind> tuples.Count-1)break;
                numberOfUpdatedRows++;
                var rowIndex = activeRecordIndex + numberOfUpdatedRows;
                activeCurveTypeTable.AppendCurveTableRowForUpdate(rowIndex,
                    tuples[ind].Item1, tuples[ind].Item2, keyValuePairs);
            }

            activeCurveTypeTable.UpdateDoublesOnServer(keyValuePairs);
            return numberOfUpdatedRows;
        }

        private static List<Tuple<double, double>> CreateTuplesListFromPastedData(string clipboardData)
        {
            if (GetDataFromClipboardSuccess(clipboardData, out var dataPoints))
            {
                    var processVariableTableDataPointList = new List<Tuple<double, double>>();
                    // The row count comes from the parsed rows in dataPoints.
                    for (var rows = 1; rows <= dataPoints.GetLength(0); rows++)
                    {
                        // The inner loop runs once, pairing column 0 with column 1 of each parsed
                        // row.
                        for (var columns = 0; columns < 1; columns++)
                        {
                            processVariableTableDataPointList.Add(new Tuple<double, double>(dataPoints[rows-1, columns], dataPoints[rows-1, columns+1]));
                        }
                    }
                    return processVariableTableDataPointList;
            }
            // Null marks text that did not parse; an empty list marks text with no rows.
            return null;
        }

        private static void SetAxesMinimumAndMaximumValues(List<Tuple<double, double>> tuples, int startingRow, int numberofRecordsInTable, CurveEditorViewModel curveTypeTableViewModel)
        {
            // Item view models are written directly only when the paste has fewer pairs than the
            // table has rows; the axis range is recalculated in every case.
            if (tuples.Count < numberofRecordsInTable)
            {
                var curveTypeTableItemViewModels = curveTypeTableViewModel.ActiveCurveTypeTableItems;
                // Stops at the table's last row; pairs beyond it are not written here and reach
                // the table only through the server append.
                for (int ind = 0; ind < tuples.Count && ind+startingRow < numberofRecordsInTable; ind++)
                {
                    var item = tuples[ind];
                    curveTypeTableItemViewModels[startingRow+ind].IndependentValue = item.Item1;
                    curveTypeTableItemViewModels[startingRow+ind].DependentValue = item.Item2;
                }
                
            }
            curveTypeTableViewModel.SetMinimumAndMaximumValuesForAxesInChart();
        }


        /// <summary>
        /// http://www.omniref.com/ruby/gems/infragistics/7.3.20073/files/auto-complete/examples/data_presenter_custom_copy_paste.cs
        /// </summary>
        private static bool GetDataFromClipboardSuccess(string clipboardData, out double[,] dataPoints)
        {
            if (clipboardData == null)
            {
                dataPoints = null;
                return false;
            }

            // Rows are split on line feed and blank entries dropped, so a trailing newline adds no
            // row. A carriage return left by Windows line endings stays at the end of the second
            // cell; double.TryParse's default style allows trailing white space, so that cell
            // still parses.
            var rows = clipboardData.Split('\n').Where((d) => !string.IsNullOrEmpty(d)).ToArray();
            var numberOfRowsInPastedDate = rows.GetLength(0);

            // Filled while rows are checked; on any bad row the method returns false and the
            // caller ignores this partly filled array.
            dataPoints = new double[numberOfRowsInPastedDate, 2];

            //if a row does not have exactly two columns, exit. 
            for (var i = 0; i < rows.Length; i++)
            {
                var columns = rows[i].Split('\t');
                var numberOfColumns = columns.GetLength(0);
                if (numberOfColumns != 2) return false;

                // double.TryParse without a format provider uses the current culture, so decimal
                // and group separators follow the user's settings.
                for (var j = 0; j < numberOfColumns; j++)
                {
                    // A cell that does not parse as a double, such as a header, fails the whole
                    // paste as well.
                    if (!double.TryParse(columns[j], out var d)) return false;
                    dataPoints[i, j] = d;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts the display units to the internal units
        /// </summary>
        private static void ConvertTuplesToInternalUnits(ICollection<Tuple<double, double>> tuples, CurveEditorViewModel curveTypeTableViewModel)
        {
            // The two columns are copied out first because tuples are immutable and the collection
            // is rebuilt from these lists.
            var independentColumnData = new List<double>(tuples.Count);
            independentColumnData.AddRange(tuples.Select((t) => t.Item1));
            var dependentColumnData = new List<double>(tuples.Count);
            dependentColumnData.AddRange(tuples.Select((t) => t.Item2));

            var selectedIndependentVariableUnits = curveTypeTableViewModel.SelectedIndependentVariableDisplayUnits;
            string independentVariableInternalUnit = curveTypeTableViewModel.SelectedIndependentVariableInternalUnit;
            // Conversion runs only when a display unit is selected and differs ordinally from the
            // internal unit; otherwise the pairs stay as pasted.
            if (CanUpdateIndependentVariableUnits(selectedIndependentVariableUnits, independentVariableInternalUnit))
            {
                // Clearing and rebuilding changes the caller's list in place, which is how the
                // converted values reach ClipboardCommands.
                tuples.Clear();
                for (int ind = 0; ind < independentColumnData.Count; ind++)
                {
                    var independentVariable = independentColumnData[ind];
                    independentColumnData[ind] = curveTypeTableViewModel.ChangeTableCellValueToInternalUnits(selectedIndependentVariableUnits, independentVariable, false);
                    tuples.Add(new Tuple<double, double>(independentColumnData[ind], dependentColumnData[ind]));
                }
            }

            var selectedDependentVariableUnits = curveTypeTableViewModel.SelectedDependentVariableDisplayUnits;
            string selectedDependentVariableInternalUnit = curveTypeTableViewModel.SelectedDependentVariableInternalUnit;
            if (CanUpdateSelectedDependentVariableUnits(
                selectedDependentVariableUnits,
                selectedDependentVariableInternalUnit))
            {
                tuples.Clear();
                for (int ind = 0; ind < dependentColumnData.Count; ind++)
                {
                    var dependentVariable = dependentColumnData[ind];
                    dependentColumnData[ind] = curveTypeTableViewModel.ChangeTableCellValueToInternalUnits(selectedDependentVariableUnits, dependentVariable, true);
                    // Pairs each converted dependent value with the independent column as already
                    // converted above, so when both units differ neither conversion is lost.
                    tuples.Add(new Tuple<double, double>(independentColumnData[ind], dependentColumnData[ind]));
                }
            }
        }

        /// <summary>
        /// A null display unit means no conversion; a null internal unit with a non-null display
        /// unit counts as different.
        /// </summary>
        private static bool CanUpdateSelectedDependentVariableUnits(string selectedDependentVariableDisplayUnits, string dependentVariableInternalUnit)
        {
            return selectedDependentVariableDisplayUnits != null && !selectedDependentVariableDisplayUnits.Equals(dependentVariableInternalUnit, StringComparison.Ordinal);
        }

        private static bool CanUpdateIndependentVariableUnits(string selectedIndependentVariableDisplayUnits, string independentVariableInternalUnit)
        {
            return selectedIndependentVariableDisplayUnits != null && !selectedIndependentVariableDisplayUnits.Equals(independentVariableInternalUnit, StringComparison.Ordinal);
        }
    }
}
