/*
 * Starts WPF drag-and-drop gestures from a framework element based on the type of its DataContext,
 * and puts editable items into edit mode on a left-button release. Mouse handlers are wired on
 * Loaded and removed on Unloaded or detach. Each mouse move with the left button held tries the
 * view model types in a fixed order, and the first match builds its drag text through
 * DragDropService. Excluded or incomplete items still start a drag, but with an empty string and
 * DragDropEffects.None. The public static overloads take the source element explicitly, and the
 * virtual instance overloads pass AssociatedObject to them.
 */
using Ixvoto.Utilities;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.SimManager;
using System;
using System.Windows;
using System.Windows.Input;
using SimCentral.Client.Shared.Helpers;
using System.Linq;
using SimCentral.Client.ViewModel.ElevatedReference;
using SimCentral.Client.ViewModel.Parameters;
using ParameterViewModel = SimCentral.Client.ViewModel.SimManager.ParameterViewModel;

namespace SimCentral.Client.ViewModel.Behaviors
{
    /// <summary>
    /// A behavior for handling drag-drop interactions in the application.
    /// Extends the base Behavior class and applies to FrameworkElements.
    /// </summary>
    public class DoDragDropBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Called when the behavior is attached to the associated FrameworkElement.
        /// Subscribes to the <see cref="FrameworkElement.Loaded"/> and <see cref="FrameworkElement.Unloaded"/> events.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Mouse handlers are added only once the element is loaded and are removed again on
            // unload, so an element that is loaded, unloaded and reloaded carries one subscription
            // at a time instead of starting duplicate drags.
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        /// <summary>
        /// Called when the behavior is detached from the associated FrameworkElement.
        /// Unsubscribes from the <see cref="FrameworkElement.Loaded"/> and <see cref="FrameworkElement.Unloaded"/> events.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            // Mouse handlers are also removed here, because the behavior can be detached while the
            // element is still loaded and Unloaded has not run.
            AssociatedObject.MouseLeftButtonUp -= AssociatedObjectMouseLeftButtonUp;
            AssociatedObject.MouseMove -= AssociatedObjectMouseMove;

            base.OnDetaching();
        }

        /// <summary>
        /// Handles the Unloaded event of the associated object.
        /// Unsubscribes from the <see cref="FrameworkElement.MouseLeftButtonUp"/> and <see cref="FrameworkElement.MouseMove"/> events.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MouseLeftButtonUp -= AssociatedObjectMouseLeftButtonUp;
            AssociatedObject.MouseMove -= AssociatedObjectMouseMove;
        }

        /// <summary>
        /// Handles the Loaded event of the associated object.
        /// Subscribes to the <see cref="FrameworkElement.MouseLeftButtonUp"/> and <see cref="FrameworkElement.MouseMove"/> events.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event data.</param>
        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MouseLeftButtonUp += AssociatedObjectMouseLeftButtonUp;
            AssociatedObject.MouseMove += AssociatedObjectMouseMove;
        }

        private static void SetEditMode<T>(T selectedSimObject) where T : IEditSimObject
        {
            // The item is marked selected before the edit-mode command runs, and the command
            // receives a null parameter.
            selectedSimObject.IsItemSelected = true;
            selectedSimObject.EditModeCommand.Execute(null);
        }

        private void AssociatedObjectMouseMove(object sender, MouseEventArgs e)
        {
            // Moves made without the left button held are ignored. Each check below tests the
            // DataContext against one view model type and returns true when it handled the move,
            // so the first matching type wins and later checks are skipped.
            if (!IsLeftButtonPressed(e))
            {
                return;
            }

            if (ApplyDragDropToVariable())
            {
                return;
            }

            if (ApplyDragDropToVariableElement())
            {
                return;
            }

            if (ApplyDragDropToParameter())
            {
                return;
            }

            if (ApplyDragDropToParameterElement())
            {
                return;
            }

            if (ApplyDragDropToElevatedReference())
            {
                return;
            }

            // Plots are the last case, so there is no result to test; a DataContext that matches
            // none of the types starts no drag at all.
            ApplyDragDropToPlot();
        }

        private bool ApplyDragDropToParameter()
        {
            if (AssociatedObject.DataContext is ParameterViewModel viewModel)
            {
                ApplyDragDropToParameter(viewModel);

                return true;
            }

            return false;
        }

        private bool ApplyDragDropToParameterElement()
        {
            if (AssociatedObject.DataContext is ParameterElementViewModelBase viewModel)
            {
                ApplyDragDropToParameterElement(viewModel);

                return true;
            }

            return false;
        }

        //For variable elements
        private bool ApplyDragDropToVariableElement()
        {
            if (AssociatedObject.DataContext is VariableElementViewModel viewModel)
            {
                ApplyDragDropToVariableElement(viewModel);

                return true;
            }

            return false;
        }

        //For non-array variables
        private bool ApplyDragDropToVariable()
        {
            if (AssociatedObject.DataContext is VariableViewModel viewModel)
            {
                ApplyDragDropToVariable(viewModel);

                return true;
            }

            return false;
        }

        private bool ApplyDragDropToElevatedReference()
        {
            if (AssociatedObject.DataContext is ElevatedReferenceViewModel viewModel)
            {
                ApplyDragDropToElevatedReference(viewModel);

                return true;
            }

            return false;
        }

        private void ApplyDragDropToVariable(VariableViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            SetVariableDragDrop(viewModel);
        }

        private void ApplyDragDropToElevatedReference(ElevatedReferenceViewModel viewModel)
        {
            SetElevatedReferenceDragDrop(viewModel);
        }

        public virtual void SetVariableDragDrop(VariableViewModel viewModel)
        {
            // A null Value is replaced by an empty string before the drag text is built.
            var viewModelValue = viewModel.Value == null ? "" : viewModel.Value;
            SetVariableDragDrop(AssociatedObject, viewModel.Variable, viewModel.OriginalPrimaryKey, viewModelValue, DragDropEffects.Copy);
        }

        public virtual bool IsLeftButtonPressed(MouseEventArgs e)
        {
            return e.LeftButton.Equals(MouseButtonState.Pressed);
        }

        public static void SetVariableDragDrop(DependencyObject grid, IVariable variable, string originalPrimaryKey, string value, DragDropEffects dragEffect)
        {
            // The variable is registered in the active simulation before DoDragDrop runs. WPF's
            // DoDragDrop blocks until the drop ends, so a drop target already finds the variable
            // in the simulation's collections.
            string itemName = DragDropService.GetVariableDragContent(variable, originalPrimaryKey, value);
            AddVariableToFlowsheet(variable);

            DataObject data = new ();
            data.SetData(DataFormats.StringFormat, itemName);
            DragDrop.DoDragDrop(grid, data, dragEffect);
        }

        public virtual void SetElevatedReferenceDragDrop(ElevatedReferenceViewModel viewModel)
        {
            // A null Value becomes an empty string, the same as on the variable path.
            var value = viewModel.Value ?? "";
            SetElevatedReferenceDragDrop(AssociatedObject, viewModel.ElevatedReference, viewModel.OriginalPrimaryKey, value, DragDropEffects.Copy);
        }

        public static void SetElevatedReferenceDragDrop(DependencyObject grid, IElevatedReference reference,
            string originalPrimaryKey, string value, DragDropEffects dragEffect)
        {
            // Content is dragged only when the reference and its ReferenceObject both exist and
            // the object's ServerObjectType is not excluded. Otherwise the gesture still runs as
            // an empty drag that nothing can accept.
            if (reference?.ReferenceObject != null && !IsPartOfExcludedType(reference.ReferenceObject.ServerObjectType))
            {
                var itemName = DragDropService.GetElevatedReferenceDragContent(reference, originalPrimaryKey, value);

                DataObject data = new ();
                data.SetData(DataFormats.StringFormat, itemName);
                DragDrop.DoDragDrop(grid, data, dragEffect);
                return;
            }

            CancelDragDrop(grid);
        }

        private static bool IsPartOfExcludedType(string type)
        {
            // The comparison is ordinal and case-sensitive: "Enumeration" is excluded, but
            // "enumeration" is not, and a null type matches none of them. The same list is used
            // for both elevated references and parameters.
            return string.Equals(type, "Fluid Type", StringComparison.Ordinal) ||
                    string.Equals(type, "Enumeration", StringComparison.Ordinal) ||
                    string.Equals(type, "Curve Type", StringComparison.Ordinal) ||
                    string.Equals(type, "Model Type", StringComparison.Ordinal);
        }

        private static void AddVariableToFlowsheet(IVariable variable)
        {
            var variables = ServerFactory.ClientDataModel.ActiveSimulation.MainFlowsheet.Sim.AllVariablesInSimulation;
            // Variables are matched by ObjectId, so dragging a variable that is already present
            // adds nothing.
            var containsVariable = variables.Any(v => v.ObjectId == variable.ObjectId);

            if (!containsVariable)
            {
                // The cast requires a concrete Variable. Both the list and the keyed dictionary
                // are updated, and the dictionary indexer replaces any entry that already has the
                // same key.
                var newVariable = (Variable)variable;
                variables.Add(newVariable);
                ServerFactory.ClientDataModel.ActiveSimulation.MainFlowsheet.Sim.AllVariablesInSimulationDictionary[variable.PrimaryKeyInfo.GetOriginalPrimaryKeySuffix(2)] = newVariable;
            }
        }

        public void ApplyDragDropToPlot()
        {
            // A plot in editing mode does not start a drag, which leaves mouse moves free for
            // editing.
            if (AssociatedObject.DataContext is PlotViewModel viewModel && !viewModel.IsEditingMode)
            {
                SetPlotDragDrop(viewModel);
            }
        }

        public virtual void SetPlotDragDrop(PlotViewModel plotViewModel)
        {
            var plot = plotViewModel.Plot;

            var itemName = DragDropService.GetPlotDragContent(plot);
            // Unlike the other paths, the string itself is passed as the drag data, not wrapped in
            // a DataObject built here.
            DragDrop.DoDragDrop(AssociatedObject, itemName, DragDropEffects.Copy);
        }

        private void ApplyDragDropToVariableElement(VariableElementViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            SetVariableElementDragDrop(viewModel);
        }

        public virtual void ApplyDragDropToParameterElement(ParameterElementViewModelBase viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            SetParameterElementDragDrop(AssociatedObject, viewModel);
        }

        public static bool SetParameterElementDragDrop(DependencyObject grid, ParameterElementViewModelBase viewModel)
        {
            bool result = false;
            if (viewModel.ParameterElementModel != null)
            {
                // Only elements flagged as other or string type produce content. A null
                // ParameterElementModel, or any other type, leaves result false, so the empty drag
                // runs and false is returned.
                if (viewModel.IsParameterOtherType || viewModel.IsParameterStringType)
                {
                    var itemName = DragDropService.GetArrayElementDragContent(viewModel.ParameterElementModel.Owner,
                         viewModel.ParameterElementModel.ParameterElementName, viewModel.ParameterElementModel.GuiDisplayUnits);
                    SetDragDropData(grid, itemName);
                    result = true;
                }
            }
            
            if (!result)
            {
                CancelDragDrop(grid);
            }

            return result;
        }

        public virtual void SetVariableElementDragDrop(VariableElementViewModel viewModel)
        {
            SetVariableElementDragDrop(AssociatedObject, viewModel.VariableElementModel);
        }

        public static void SetVariableElementDragDrop(DependencyObject grid, VariableElement variableElement)
        {
            if (variableElement != null)
            {
                // The drag text comes from the element's owner, name and GUI display units.
                var itemName = DragDropService.GetArrayElementDragContent(variableElement.Owner, variableElement.VariableElementName, variableElement.GuiDisplayUnits);
                SetDragDropData(grid, itemName);
            }
            else
            {
                CancelDragDrop(grid);
            }
        }

        private void ApplyDragDropToParameter(ParameterViewModel viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            SetParameterDragDrop(viewModel);
        }

        public virtual void SetParameterDragDrop(ParameterViewModel viewModel)
        {
            SetParameterDragDrop(AssociatedObject, viewModel.Parameter);
        }

        public static void SetParameterDragDrop(DependencyObject grid, IParameter parameter)
        {
            // Content is dragged only when the parameter and its GuiParameterType are both
            // non-null and the type is not in the excluded list.
            if (parameter != null && parameter.GuiParameterType != null && !IsPartOfExcludedType(parameter.GuiParameterType))
            {
                var itemName = DragDropService.GetParameterDragContent(parameter);
                SetDragDropData(grid, itemName);
            }
            else
            {
                CancelDragDrop(grid);
            }
        }

        private static void CancelDragDrop(DependencyObject grid)
        {
            // A cancel still calls DoDragDrop, with an empty string and DragDropEffects.None, so
            // the gesture completes but no drop target can copy anything.
            DataObject data = new ();
            data.SetData(DataFormats.StringFormat, string.Empty);
            DragDrop.DoDragDrop(grid, data, DragDropEffects.None);
        }

        private static void SetDragDropData(DependencyObject grid, string itemName)
        {
            DataObject data = new ();
            data.SetData(DataFormats.StringFormat, itemName);
            DragDrop.DoDragDrop(grid, data, DragDropEffects.Copy);
        }

        private void AssociatedObjectMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (AssociatedObject.DataContext is IEditSimObject viewModel)
            {
                SetEditMode(viewModel);
            }

            // The event is marked handled even when the DataContext is not editable, so the
            // release does not keep routing to ancestor elements.
            e.Handled = true;
        }
    }
}
