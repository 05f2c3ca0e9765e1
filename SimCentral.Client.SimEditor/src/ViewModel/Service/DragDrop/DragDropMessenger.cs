namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.SimEditor.Interfaces;
    using Syncfusion.UI.Xaml.Diagram;
    using Syncfusion.UI.Xaml.Diagram.Controls;

    /// <summary>
    /// Class that implements <see cref="IDragDropMessenger" />.
    /// </summary>
    internal class DragDropMessenger : IDragDropMessenger
    {
        private readonly IDictionary resourceDictionary;
        private IModelChangeMessenger lastModelChangeNode;

        /// <summary>
        /// Constructs drag drop messenger with given resources
        /// </summary>
        /// <param name="resourceDictionary">Any resources needed to construct messages to user</param>
        public DragDropMessenger(IDictionary resourceDictionary)
        {
            this.resourceDictionary = resourceDictionary;
        }

        /// <summary>
        /// Clears the messages.
        /// </summary>
        /// <param name="shadowNodeViewModel">The shadow node view model.</param>
        public void ClearMessages(INode shadowNodeViewModel)
        {
            // The shadow node and the previous target are cleared together so no hint outlives the
            // current drag step.
            ClearMessageOnShadowNode(shadowNodeViewModel);
            ClearMessageOnPreviousDropTarget();
        }

        private static void ClearMessageOnShadowNode(INode shadowNodeViewModel)
        {
            if (shadowNodeViewModel != null)
            {
                // Setting annotations to null removes the message and makes
                // ShowMessageOnShadowNode build a new annotation next time.
                shadowNodeViewModel.Annotations = null;
            }
        }

        private void ClearMessageOnPreviousDropTarget()
        {
            if (this.lastModelChangeNode != null)
            {
                // The message is blanked with an empty string before the reference is dropped, so
                // the target does not keep showing stale text.
                this.lastModelChangeNode.ShowModelChangeMessage(string.Empty);
                this.lastModelChangeNode = null;
            }
        }

        /// <summary>
        /// Shows the message on the drop target.
        /// </summary>
        /// <param name="targetViewModel">The target view model.</param>
        /// <param name="modelChangeTooltip">The model change tooltip.</param>
        /// <exception cref="System.InvalidOperationException">only one message should be displayed while doing drag'n'drop</exception>
        public void ShowMessageOnTarget(IModelChangeMessenger targetViewModel, string modelChangeTooltip)
        {
            targetViewModel.ThrowIfNullArgument(nameof(targetViewModel));

            // Only one target may show a message at a time; ClearMessages must run before the next
            // target is shown, or this throws.
            if (this.lastModelChangeNode != null)
            {
                throw new InvalidOperationException("only one message should be displayed while doing drag'n'drop");
            }

            targetViewModel.ShowModelChangeMessage(modelChangeTooltip);
            // Remembered so the next ClearMessages can blank this target's message.
            this.lastModelChangeNode = targetViewModel;
        }

        /// <summary>
        /// Shows the message on shadow node.
        /// </summary>
        /// <param name="shadowNodeViewModel">The shadow node view model.</param>
        /// <param name="message">The message.</param>
        public void ShowMessageOnShadowNode(INode shadowNodeViewModel, string message)
        {
            ModelChangeAnnotationViewModel viewModel;

            // A shadow node without annotations gets one new message annotation, so repeated calls
            // only update its text.
            if (shadowNodeViewModel.Annotations == null)
            {
                viewModel = new ModelChangeAnnotationViewModel(this.resourceDictionary);
                shadowNodeViewModel.Annotations = new ObservableCollection<IAnnotation>();
                var annotations = (ObservableCollection<IAnnotation>)shadowNodeViewModel.Annotations;
                annotations.Add(viewModel);
            }
            else
            {
                // Reuses the annotation created above, which is always the first entry; the cast
                // assumes the collection was built by this method.
                viewModel = (ModelChangeAnnotationViewModel)((ObservableCollection<IAnnotation>)shadowNodeViewModel.Annotations)[0];
            }

            viewModel.ModelChangeMessage = message;
        }
    }
}
