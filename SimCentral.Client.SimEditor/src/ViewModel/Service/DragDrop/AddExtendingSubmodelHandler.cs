/*
 * Handles a Shift-drag of a model item onto a model reference on the diagram and turns it into a
 * request to add the dragged model as an extension submodel of the target. The drag-drop manager
 * passed to With is the shared state. It answers the Shift-key check, decodes the dragged data and
 * shows the drag tooltip, so With must run before DragOver or DoDrop. DragOver only builds the
 * tooltip from the dragged item's name plus any model warning. DoDrop validates the pair and, if
 * it passes, asks the target model to create the extension on the server; a rejection shows an
 * information box instead.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;

using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;

using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so the manager stored by With is not
    /// shared between importers.
    /// </summary>
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddExtendingSubmodelHandler : IDragDropHandler
    {
        private readonly IDisplayMessageService displayMessageService;

        private IDragDropManager dragDropManager;

        [ImportingConstructor]
        public AddExtendingSubmodelHandler(IDisplayMessageService displayMessageService)
        {
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));
            this.displayMessageService = displayMessageService;
        }

        public IDragDropHandler With(IDragDropManager context)
        {
            dragDropManager = context;
            return this;
        }

        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, INode dragItemSource, 
                                               System.Collections.Generic.IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            // This handler acts only when all three hold: Shift is down, the item type is Model
            // and the format is not Text. Otherwise it returns false and leaves the drag
            // unclaimed.
            if (!dragDropManager.IsShiftKeyPressed() || itemType != "Model" || dragItemFormat == "Text")
            {
                return false;
            }

            // The last model reference in the target list is used. With none, no tooltip is shown,
            // but the drag is still claimed by the final return true.
            var targetModel = dragItemTarget.OfType<IModelReferenceViewModel>().LastOrDefault();
            
            if (targetModel != null)
            {
                var message = GetTooltipMessage(dragItemData, targetModel.Model.Name);
                if (!string.IsNullOrEmpty(message))
                {
                    // Copy and Move are allowed only when a non-empty tooltip exists; otherwise
                    // effects keeps whatever value the caller passed in.
                    effects = DragDropEffects.Copy | DragDropEffects.Move;
                    dragDropManager.Messenger.ShowMessageOnShadowNode(dragItemSource, message);

                    return true;
                }
            }

            return true;
        }

        public bool DoDrop(string itemType, IDataObject dataObject, System.Collections.Generic.IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            if (!dragDropManager.IsShiftKeyPressed() || itemType != "Model" || dragItemFormat == "Text")
            {
                return false;
            }

            var targetModelViewModel = target.OfType<IModelReferenceViewModel>().LastOrDefault();

            // The dragged model must decode from the data object and a model reference must be
            // under the drop. If either is null nothing is created, yet true is still returned.
            var draggedSubmodel = dragDropManager.Utilities.GetDragItemSourceModel(dataObject);
            if (targetModelViewModel != null && draggedSubmodel != null)
            {
                var draggedSubmodelCatalogName = draggedSubmodel.PrimaryKeyInfo.FullName;
                if (ValidateAddSubmodel(targetModelViewModel.Model.FullModelType, draggedSubmodel))
                {
                    targetModelViewModel.Model.CreateExtensionSubmodelOnServer(draggedSubmodelCatalogName);
                }
            }

            return true;
        }

        public void PreDrag()
        {
        }

        public int Order => 250;

        private bool ValidateAddSubmodel(string targetModelInstanceType, IModel draggedSubmodelType)
        {
            // Models that are not replaceable are rejected, and the message names the dragged
            // model.
            if (!draggedSubmodelType.IsReplaceableModel)
            {
                var message = string.Format(CultureInfo.CurrentCulture, SimEditorResources.AddExtensionNonReplaceableTypeErrorMessage, draggedSubmodelType.Name);

                displayMessageService.DisplayMessage(message, SimEditorResources.AddExtensionSubmodelTitle, message,
                        MessageBoxButton.OK, MessageBoxImage.Information, null);
                
                return false;
            }

            // Rejects extending a model with its own type by an exact string comparison of the
            // target's full model type with the dragged model's full catalog name.
            if (targetModelInstanceType == draggedSubmodelType.PrimaryKeyInfo.FullName)
            {
                displayMessageService.DisplayMessage(SimEditorResources.AddExtensionSameModelTypeErrorMsg, SimEditorResources.AddExtensionSubmodelTitle, 
                        SimEditorResources.AddExtensionSameModelTypeErrorMsg, MessageBoxButton.OK, MessageBoxImage.Information, null);
                
                return false;
            }

            return true;
        }

        private string GetTooltipMessage(IDataObject dragItemObject, string targetModelInstanceName)
        {
            var message = string.Empty;
            string customUniqueFormat = dragDropManager.Utilities.GetDragItemFormat(dragItemObject);
            var dragItemName = dragDropManager.Utilities.GetDragItemName(dragItemObject, customUniqueFormat);
            if (!string.IsNullOrEmpty(dragItemName))
            {
                message = string.Format(CultureInfo.CurrentCulture, SimEditorResources.AddExtensionSubmodelDragItemMsg, dragItemName, targetModelInstanceName);
            }
            var modelDropWarning = GetModelDragWarning(dragItemObject);
            // The drag text and the warning are joined with a newline. If the item name is empty
            // but a warning exists, the result is a newline plus the warning; that is non-empty,
            // so DragOver still shows it and sets the effects.
            return string.IsNullOrWhiteSpace(modelDropWarning) ? message : message + "\n" + modelDropWarning;
        }

        private string GetModelDragWarning(IDataObject dragItemData)
        {
            IModel model = dragDropManager.Utilities.GetDragItemSourceModel(dragItemData);
            // A null dragged model gives a null library owner through the null-conditional.
            // Non-null owners must be an ILibrary and an ISimulation respectively, or the casts
            // throw InvalidCastException.
            return ModelDragWarningHelper.GetModelWarningTooltipOnDrag((ILibrary)model?.Owner, (ISimulation)dragDropManager.Flowsheet?.Owner);
        }
    }
}
