/*
 * Adds variable-specific grid behaviour to the shared handlers. Checkbox cell changes end edit
 * mode at once, and Boolean changes in model editor grids are written straight to the row's
 * variable view model. Deleting a derivative variable is cancelled when the same grid holds a
 * State variable with the matching name. That happens before the base delete handler runs, and its
 * CanDelete then skips such rows. Deleting curve variables is refused when every row would go.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using System;
using System.Linq;
using System.Windows;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
    public class VariableGridEventHelper : SimObjectGridEventHelper
    {
        /// <summary>
        /// Keyword grids only get the checkbox commit, and editor grids update the changed row's
        /// variable view model; any other sender or data context is ignored.
        /// </summary>
        public void GridCellChanged(object sender, CellChangedEventArgs e)
        {
            if (sender is XamDataGrid grid)
            {
                int row = e.Cell.Record.DataItemIndex;
                object dataContext = grid.DataContext;

                // Utilizes the viewmodel updates because of the special cased grids
                // KeywordView
                if (dataContext is KeywordViewModel || dataContext is IKeywordViewItem)
                {
                    KeywordViewUpdates(e);
                    return;
                }

                // ModelEditor
                if (!(dataContext is EditorViewModelBase))
                {
                    return;
                }

                UpdateModelEditorViewModelVariable(e, grid, row);
            }
        }

        private static void EndEditModeForXamCheckEditor(CellChangedEventArgs e)
        {
            if (e.Editor is XamCheckEditor)
            {
                // Ending edit mode commits a checkbox toggle at once instead of waiting for the
                // cell to lose focus.
                e.Cell.EndEditMode();
            }
        }


        public void MiniPiUpdate(object sender, CellChangedEventArgs e)
        {
            EndEditModeForXamCheckEditor(e);
        }

        public void VariableInspectorUpdate(object sender, CellChangedEventArgs e)
        {
            EndEditModeForXamCheckEditor(e);
        }

        private static void KeywordViewUpdates(CellChangedEventArgs e)
        {
            EndEditModeForXamCheckEditor(e);
        }


        private static void UpdateModelEditorViewModelVariable(CellChangedEventArgs e, FrameworkElement grid, int row)
        {
            if (grid.DataContext is EditorViewModelBase editorViewModel)
            {
                // The row index is the record's DataItemIndex; a null result from the editor
                // leaves the change unapplied.
                EditorBaseVariableViewModel variableViewModel = editorViewModel.GetVariableViewModel(row);

                if (variableViewModel != null)
                {
                    UpdateModelEditorViewModelVariable(variableViewModel, e);
                }
            }
        }

        private static void UpdateModelEditorViewModelVariable(EditorBaseVariableViewModel variableViewModel, CellChangedEventArgs e)
        {
            // Only Boolean fields with a non-null editor value are applied; field names not listed
            // in UpdateBoolean are ignored.
            if (e.Cell.Field.DataType.Name == "Boolean" && e.Editor.Value != null)
            {
                UpdateBoolean(variableViewModel, ((FieldItem)e.Cell.Field).Name, (bool)e.Editor.Value);
            }
        }


        internal static void UpdateBoolean(EditorBaseVariableViewModel variableViewModel, string fieldName, bool value)
        {
            switch (fieldName)
            {
                case "IsChangeRequired":
                    variableViewModel.IsChangeRequired = value;
                    break;
                case "IsFavorite":
                    variableViewModel.IsFavorite = value;
                    break;
                case "IsInvariant":
                    variableViewModel.IsInvariant = value;
                    break;
                case "IsGlobal":
                    variableViewModel.IsGlobal = value;
                    break;
                case "ConnectToTopLevel":
                    variableViewModel.ConnectToTopLevel = value;
                    break;
                case "TotalizedVariable":
                    variableViewModel.TotalizedVariable = value;
                    break;
            }
        }

        public void DeletingVariables(object sender, RecordsDeletingEventArgs e)
        {
            // This must run first, because it may set Cancel, which the base CanDelete reads to
            // skip derivative variables.
            CheckForDerivativeVariables(e);
            SimObjectRecordsDeleting(sender, e);
        }

        public void DeletingCurveVariables(object sender, RecordsDeletingEventArgs e)
        {
            // Deleting every item of a curve set is not allowed, so the deletion is cancelled
            if (e.Records.Count < e.Records[0].DataPresenter.DataSource.Cast<object>().Count())
            {
                SimObjectRecordsDeleting(sender, e);
            }
            else
            {
                e.Cancel = true;
            }
        }        

        public void DeletingParametricVariableOrCurveSet(object sender, RecordsDeletingEventArgs e)
        {
            SimObjectRecordsDeleting(sender, e);
        }

        private static void CheckForDerivativeVariables(RecordsDeletingEventArgs e)
        {
            foreach (var record in e.Records)
            {
                var dataRecord = record as DataRecord;
                AssertUtilities.IsNotNull(dataRecord);

                var variableViewModel = dataRecord.DataItem as EditorBaseVariableViewModel;
                AssertUtilities.IsNotNull(variableViewModel);
                ConfirmDerivativeVariablesDeletion(e, variableViewModel.Variable);
            }
        }

        private static void ConfirmDerivativeVariablesDeletion(Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs e, DataServices.Interfaces.IVariable variable)
        {
            if (variable.VarTypeAttribute == "Derivative")
            {
                // The first character and the last two are stripped, so a name "abcdef" gives
                // "bcd". Remove throws for names shorter than three characters.
                string nameWithoutDot = variable.Name.Remove(0, 1);
                string integratingVarName = nameWithoutDot.Remove(nameWithoutDot.Length - 2, 2);

                // Scans every row of the grid that raised the event, each expected to be an editor
                // variable view model. The first State variable whose name equals the stripped
                // name cancels the whole deletion.
                foreach (EditorBaseVariableViewModel modelVar in ((DataPresenterBase)((System.Windows.RoutedEventArgs)e).OriginalSource).DataSource.Cast<object>().Select(vm => vm as EditorBaseVariableViewModel))
                {
                    AssertUtilities.IsNotNull(modelVar);
                    if (modelVar.VarTypeAttribute == "State" && modelVar.Name.Equals(integratingVarName, StringComparison.Ordinal))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }
    }
}
