/*
 * Lets rows of an Infragistics XamDataGrid be dragged as variables, parameters or elevated
 * references. On a left mouse press in a cell area it first writes the clicked row's data item
 * into the SelectedItem of the grid's DataContext. It then reads that same SelectedItem back and,
 * by its view-model type, hands it to one DoDragDropBehavior setter. The DataContext is used
 * through dynamic, so at run time it must expose a readable and writable SelectedItem property. A
 * selected item of no recognised type gets a drag that carries an empty string and allows no
 * effect.
 */
namespace SimCentral.Client.View.Behaviors
{
    using System.Linq;
    using System.Windows;
    using SimCentral.Client.Shared.Utilities;
    using SimCentral.Client.ViewModel.Behaviors;
    using SimCentral.Client.ViewModel.ElevatedReference;
    using SimCentral.Client.ViewModel.Parameters;
    using SimCentral.Client.ViewModel.Variables;
    using Microsoft.Xaml.Behaviors;
    using Infragistics.Windows.DataPresenter;
    using System.Windows.Input;
    using System.Windows.Controls;

    /// <summary>
    /// Represents a behavior that can drag variables and parameters from the grid.
    /// </summary>
    public class DataRecordCellAreaDragDropBehavior : Behavior<DataRecordCellArea>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.RegisterEvents();
        }

        protected override void OnDetaching()
        {
            this.UnRegisterEvents();
            base.OnDetaching();
        }

        private void RegisterEvents()
        {
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.AssociatedObjectPreviewMouseLeftButtonDown;
        }

        private void UnRegisterEvents()
        {
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.AssociatedObjectPreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// Virtual so a derived behavior can change how the selection is taken; the base version
        /// acts only when the sender is a DataRecordCellArea with a FieldLayout, because the owning
        /// grid is reached through FieldLayout.DataPresenter.
        /// </summary>
        protected virtual void UpdateSelectedItem(object sender, MouseEventArgs e)
        {
            var dataRecordCellArea = sender as DataRecordCellArea;
            if (dataRecordCellArea != null && dataRecordCellArea.FieldLayout != null)
            {
                UpdateSeletedItem(e, dataRecordCellArea);
            }
        }

        private static void UpdateSeletedItem(MouseEventArgs e, DataRecordCellArea dataRecordCellArea)
        {
            var grid = dataRecordCellArea.FieldLayout.DataPresenter as XamDataGrid;
            if (grid != null)
            {
                UpdateSelectedItem(e, grid.DataContext);
            }
        }

        /// <summary>
        /// Overwrites SelectedItem even when no record is found under the mouse, so a press outside
        /// a record's content sets it to null.
        /// </summary>
        private static void UpdateSelectedItem(MouseEventArgs e, dynamic dataContext)
        {
            if (dataContext == null)
            {
                return;
            }

            dataContext.SelectedItem = GetSelectedItem(e);
        }

        private static object GetSelectedItem(MouseEventArgs e)
        {
            DataRecord dataRecord = GetDataRecord(e);
            if (dataRecord == null)
            {
                return null;
            }

            return dataRecord.DataItem;
        }

        /// <summary>
        /// Takes the record from the DataContext of e.Source when that source is a ContentControl;
        /// any other source, or a DataContext that is not a DataRecord, yields null.
        /// </summary>
        private static DataRecord GetDataRecord(MouseEventArgs e)
        {
            var contentControl = e.Source as ContentControl;
            if (contentControl == null)
            {
                return null;
            }
            return contentControl.DataContext as DataRecord;
        }

        /// <summary>
        /// Selection must be updated first, because SetDropData reads the drag payload back from
        /// the SelectedItem that this step has just written.
        /// </summary>
        private void AssociatedObjectPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.UpdateSelectedItem(sender, e);
            this.SetDropData(sender, e);
        }

        protected virtual void SetDropData(object sender, MouseButtonEventArgs e)
        {
            var dataRecordCellArea = sender as DataRecordCellArea;
            if (dataRecordCellArea != null && dataRecordCellArea.FieldLayout != null)
            {
                this.SetDropData(e, dataRecordCellArea);
            }
        }

        /// <summary>
        /// A press whose original source has a type listed in DragDropUtilities.AllTypes, or a type
        /// named TextBoxView, starts no drag at all.
        /// </summary>
        private void SetDropData(MouseButtonEventArgs e, DataRecordCellArea dataRecordCellArea)
        {
            var grid = dataRecordCellArea.FieldLayout.DataPresenter as XamDataGrid;
            if (grid != null && !DragDropUtilities.AllTypes.Contains(e.OriginalSource.GetType()) && e.OriginalSource.GetType().Name != "TextBoxView")
            {
                this.SetDropData(grid);
            }
        }

        /// <summary>
        /// Reads SelectedItem through dynamic binding; a null DataContext ends the drag setup
        /// before any binding is attempted.
        /// </summary>
        private void SetDropData(FrameworkElement grid)
        {
            if (grid.DataContext == null)
            {
                return;
            }

            dynamic dataContext = grid.DataContext;
            SetDropDataForGrid(grid, dataContext.SelectedItem);
        }

        /// <summary>
        /// Tries the handlers in a fixed order and stops at the first that returns true; for
        /// example, a VariableViewModel is taken by the variable handler and never reaches the
        /// parameter ones. Only when all five return false is the no-effect drag started, and a
        /// null item does nothing.
        /// </summary>
        private static void SetDropDataForGrid(DependencyObject grid, object selectedItem)
        {
            if (selectedItem != null)
            {
                if (PerformVariableDragDrop(grid, selectedItem) ||
                    PerformVariableElementDragDrop(grid, selectedItem) ||
                    PerformParameterDragDrop(grid, selectedItem) ||
                    PerformParameterElementDragDrop(grid, selectedItem) ||
                    PerformElevatedReferenceDragDrop(grid, selectedItem))
                {
                    return;
                }

                CancelDragDrop(grid);
            }
        }

        private static bool PerformVariableDragDrop(DependencyObject grid, object selectedItem)
        {
            var variableViewModel = selectedItem as VariableViewModel;
            if (variableViewModel != null)
            {
                SetVariableDragDrop(grid, variableViewModel);
                return true;
            }

            return false;
        }

        private static bool PerformElevatedReferenceDragDrop(DependencyObject grid, object selectedItem)
        {
            var viewModel = selectedItem as ElevatedReferenceViewModel;
            if (viewModel != null)
            {
                SetElevatedReferenceDragDrop(grid, viewModel);
                return true;
            }

            return false;
        }

        private static bool PerformVariableElementDragDrop(DependencyObject grid, object selectedItem)
        {
            var variableElementViewModel = selectedItem as VariableElementViewModel;
            if (variableElementViewModel != null)
            {
                DoDragDropBehavior.SetVariableElementDragDrop(grid, variableElementViewModel.VariableElement);
                return true;
            }

            return false;
        }

        private static bool PerformParameterDragDrop(DependencyObject grid, object selectedItem)
        {
            var parameterViewModel = selectedItem as ParameterViewModel;
            if (parameterViewModel != null)
            {
                DoDragDropBehavior.SetParameterDragDrop(grid, parameterViewModel.Parameter);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the other handlers, this one can match the type and still return false when
        /// DoDragDropBehavior.SetParameterElementDragDrop does, which lets the chain fall through
        /// to elevated references.
        /// </summary>
        private static bool PerformParameterElementDragDrop(DependencyObject grid, object selectedItem)
        {
            var parameterElementViewModel = selectedItem as ParameterElementViewModelBase;
            return parameterElementViewModel != null && DoDragDropBehavior.SetParameterElementDragDrop(grid, parameterElementViewModel);
        }

        /// <summary>
        /// Starts a drag whose data is an empty string in the string format and whose allowed
        /// effects are None, so no drop target can accept it.
        /// </summary>
        private static void CancelDragDrop(DependencyObject grid)
        {
            var data = new DataObject();
            data.SetData(DataFormats.StringFormat, string.Empty);
            DragDrop.DoDragDrop(grid, data, DragDropEffects.None);
        }

        /// <summary>
        /// Variable drags pass the variable, its original primary key and its value, and allow only
        /// Copy; elevated references below follow the same shape.
        /// </summary>
        private static void SetVariableDragDrop(DependencyObject grid, VariableViewModel variableViewModel)
        {
            DoDragDropBehavior.SetVariableDragDrop(grid, variableViewModel.Variable, variableViewModel.OriginalPrimaryKey, variableViewModel.Value, DragDropEffects.Copy);
        }

        private static void SetElevatedReferenceDragDrop(DependencyObject grid, ElevatedReferenceViewModel viewModel)
        {
            DoDragDropBehavior.SetElevatedReferenceDragDrop(grid, viewModel.ElevatedReference, viewModel.OriginalPrimaryKey, viewModel.Value, DragDropEffects.Copy);
        }
    }
}
