using System;
using System.Windows;

using Infragistics.Windows.DataPresenter;

using Microsoft.Xaml.Behaviors;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.ModelEditor;

namespace SimCentral.Client.Shell.Behaviors
{
    /// <summary>
    /// A behavior attached to a <see cref="XamDataGrid"/> to execute the logic when dropping or updating the drag drop effect.
    /// </summary>
    public class XamDataGridDragDropOperationsBehavior : Behavior<XamDataGrid>
    {
        /// <summary>
        /// Defines the <see cref="DroppedType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DroppedTypeProperty = DependencyProperty.Register("DroppedType", typeof(string), typeof(XamDataGridDragDropOperationsBehavior), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets and sets the type of object dropped on <see cref="XamDataGrid"/>.
        /// </summary>
        public string DroppedType
        {
            get { return (string)GetValue(DroppedTypeProperty); }
            set { SetValue(DroppedTypeProperty, value); }
        }

        /// <summary>
        /// Called when the behavior instance is attached to <see cref="XamDataGrid"/>.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        /// <summary>
        /// Called before the behavior detaches itself from <see cref="XamDataGrid"/>.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;
            base.OnDetaching();
        }

        /// <summary>
        /// Occurs when <see cref="XamDataGrid"/> is loaded.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data for the event.</param>
        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // Drag handlers are attached only while the grid is loaded and removed again on
            // unload, so a grid that is loaded again is not subscribed twice.
            AssociatedObject.Drop += AssociatedObjectDrop;
            AssociatedObject.DragEnter += AssociatedObjectDragEnter;
            AssociatedObject.DragOver += AssociatedObjectDragOver;
        }

        /// <summary>
        /// Occurs when a drag moves over the control boundary.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data for the event.</param>
        private void AssociatedObjectDragOver(object sender, DragEventArgs e)
        {
            UpdateDragDropEffect(e, DroppedType);
        }

        /// <summary>
        /// Occurs when a drag enters the control boundary.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data for the event.</param>
        private void AssociatedObjectDragEnter(object sender, DragEventArgs e)
        {
            UpdateDragDropEffect(e, DroppedType);
        }

        /// <summary>
        /// Occurs when the drag and drop operation is completed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data for the event.</param>
        private void AssociatedObjectDrop(object sender, DragEventArgs e)
        {
            ExecuteAddModelPortsCommand(e);
        }

        /// <summary>
        /// Executes the command based on the model under the sender.
        /// </summary>
        /// <param name="e">Provides the model.</param>
        private void ExecuteAddModelPortsCommand(DragEventArgs e)
        {
            var modelDropped = DomainDependentSymbolPaletteItemUtilities.GetModel(e);
            // Only asserts; execution continues and the chosen command receives whatever GetModel
            // returned.
            Ixvoto.Utilities.AssertUtilities.IsNotNull(modelDropped);

            var modelEditorViewModel = AssociatedObject.DataContext as ModelEditorViewModel;
            if (modelEditorViewModel == null)
            {
                return;
            }

            // Throws if DroppedType is null. Any value other than "PortTemplate" adds a model
            // rather than ports.
            if (DroppedType.Equals("PortTemplate", System.StringComparison.Ordinal))
            {
                modelEditorViewModel.AddPortsCommand.Execute(modelDropped);
            }
            else
            {
                modelEditorViewModel.AddModelCommand.Execute(modelDropped);
            }
        }

        /// <summary>
        /// Updates the drag and drop effect for the element based on the model from sender.
        /// </summary>
        /// <param name="e">Gets the model used to update the drag and drop effect.</param>
        /// <param name="requiredClassification">Updates the drag and drop effect, only if required classification matches with the model classification.</param>
        private void UpdateDragDropEffect(DragEventArgs e, string requiredClassification)
        {
            // Asserts that DroppedType is set before any drag feedback is computed.
            Ixvoto.Utilities.AssertUtilities.IsNotNullOrEmpty(requiredClassification, "");

            var model = DomainDependentSymbolPaletteItemUtilities.GetModel(e);
            var modelEditorViewModel = AssociatedObject.DataContext as ModelEditorViewModel;

            // The helper's true result means the drop is refused, so true maps to None and false
            // maps to Copy.
            e.Effects = CanUpdateDragDropEffect(requiredClassification, model, modelEditorViewModel) ? DragDropEffects.None : DragDropEffects.Copy;

            // Marked handled so the grid's own drag logic does not overwrite the chosen effect.
            e.Handled = true;
        }

        /// <summary>
        /// Determine if we can update the drag and drop effect.
        /// </summary>
        private static bool CanUpdateDragDropEffect(string requiredClassification, IModel model, ModelEditorViewModel modelEditorViewModel)
        {
            Ixvoto.Utilities.AssertUtilities.IsNotNull(modelEditorViewModel);
            // Refuses a missing model, a missing classification, a classification other than the
            // required one, or a model whose name is the same as the edited model's, ordinally
            // compared. Throws if the data context is not a ModelEditorViewModel, because
            // modelEditorViewModel.Model is then read through a null reference.
            return model is null || model.Classification is null || model.Classification != requiredClassification || modelEditorViewModel.Model.Name.Equals(model.Name, System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Occurs when <see cref="XamDataGrid"/> is unloaded.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event data for the event.</param>
        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Drop -= AssociatedObjectDrop;
            AssociatedObject.DragEnter -= AssociatedObjectDragEnter;
            AssociatedObject.DragOver -= AssociatedObjectDragOver;
        }
    }
}
