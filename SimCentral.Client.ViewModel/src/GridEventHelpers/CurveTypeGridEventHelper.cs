/*
 * Handles edits and deletes in a curve table grid. Edit start records the cell's numeric value in
 * originalValue, and edit end compares it as text with the editor's value. On a numeric change, it
 * refreshes the chart axis ranges, converts the value to internal units by column and writes the
 * cell on the server. Deletes send the removed row indices to the server, and after deletion the
 * axis ranges are recomputed.
 */
using System;
using System.Globalization;
using System.Linq;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using SimCentral.Client.ViewModel.CurveEditor;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
   public class CurveTypeGridEventHelper : SimObjectGridEventHelper
   {
      private double originalValue;

      public void GridEditModeStarted(object sender, EditModeStartedEventArgs e)
      {
         if (e == null)
         {
            return;
         }

         var dataType = e.Cell.Field.DataType.Name;
         // Only Double or Nullable-typed fields update originalValue; for other fields it keeps
         // the value from the previous edit.
         if (dataType.Equals("Double", StringComparison.Ordinal) || dataType.Contains("Nullable"))
         {
                  // If the value is null or cannot be parsed, originalValue is set to NaN, so
                  // any number entered counts as a change.
                  if(e.Cell.ConvertedValue != null && double.TryParse(e.Cell.ConvertedValue.ToString(), out double priorValue))
               originalValue = priorValue;
                  else
               originalValue = double.NaN;
         }
      }

      public void GridEditModeEnded(object sender, EditModeEndedEventArgs e)
      {
         var curveEditorViewModel = (CurveEditorViewModel)((XamDataGrid)sender).DataContext;
         var curveTypeTableItemViewModel = (CurveTypeTableItemViewModel)e.Cell.Record.DataItem;

         if(curveTypeTableItemViewModel == null)
         {
            return;
         }

         var row = e.Cell.Record.Index;
         var column = e.Cell.Field.Index;

         // The comparison is textual and ordinal. For example, an original 2.5 ("2.5") against a
         // typed "2.50" counts as a change, and a NaN original ("NaN") differs from any typed
         // number.
         var previousCellString = originalValue.ToString(CultureInfo.InvariantCulture);
         if(e.Editor.Value == null)
         {
            return;
         }
         var newCellString = e.Editor.Value.ToString();

         //check for edit of data in cell to see if there was a change
         if(!previousCellString.Equals(newCellString, StringComparison.Ordinal))
         {
            double valueFromEditor;
            var newValueIsDouble = double.TryParse(newCellString, out valueFromEditor);

            //if valuefrom editor (new cell value) is not a valid double exit out of method call
            if (!newValueIsDouble)
            {
               return;
            }
           
            curveEditorViewModel.SetMinimumAndMaximumValuesForAxesInChart();

            string units;
            var convertedValue = valueFromEditor;
            // Column 0 uses the independent variable's display units and column 1 the dependent
            // variable's; any other column is sent unconverted.
            switch (column)
            {
               case 0:
                  units = curveEditorViewModel.SelectedIndependentVariableDisplayUnits;
                  convertedValue = curveEditorViewModel.ChangeTableCellValueToInternalUnits(units, valueFromEditor, false);
                  break;
               case 1:
                  units = curveEditorViewModel.SelectedDependentVariableDisplayUnits;
                  convertedValue = curveEditorViewModel.ChangeTableCellValueToInternalUnits(units, valueFromEditor, true);
                  break;
            }

            curveTypeTableItemViewModel.ActiveCurveTypeTable.UpdateCurveTableCellOnServer(row, column, convertedValue);

         }
      }
      public void DeletingCurveTypeTableItem(object sender, RecordsDeletingEventArgs e)
      {
         // No confirmation prompt is shown, and because the event is not cancelled, the grid goes
         // on with its own delete after the server removal is requested.
         e.DisplayPromptMessage = false;
         CurveTypeTableItemDeleting(e);
      }

      private static void CurveTypeTableItemDeleting(RecordsDeletingEventArgs e)
      {
         // Only the first record's data item is type-checked; when it is a curve table row, the
         // index of each deleted record is sent.
         var viewModel = ((DataRecord)e.Records[0]).DataItem as CurveTypeTableItemViewModel;
         if (viewModel != null)
         {
            var rowsToBeDeleted = e.Records.Select(record => record.Index);
            viewModel.ActiveCurveTypeTable.RemoveCurveTableRowsFromCurveTableInServer(rowsToBeDeleted);
         }
      }

      public void CurveTypeTableItemDeleted(object sender, RecordsDeletedEventArgs e)
      {
         SimObjectRecordsDeleted(sender, e);

         if (((XamDataGrid)sender).DataContext is CurveEditorViewModel viewModel)
         {
            viewModel.SetMinimumAndMaximumValuesForAxesInChart();
         }
      }
   }
}
