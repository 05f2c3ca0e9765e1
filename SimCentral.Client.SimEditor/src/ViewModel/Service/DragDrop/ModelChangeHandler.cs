namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop;
    using Syncfusion.UI.Xaml.Diagram; // For Syncfusion.UI.Xaml.Diagram

    /// <summary>
    /// ModelChangeHandler accepts and handles events for dragging items with valid type as Model
    /// on target which is a model.
    /// </summary>
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ModelChangeHandler : IDragDropHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelChangeHandler"/> class.
        /// </summary>
        /// <param name="displayMessageService">The display message service.</param>
        [ImportingConstructor]
        public ModelChangeHandler(IDisplayMessageService displayMessageService)
        {
            // The service is checked at construction because ValidateMergeModel always uses it to
            // ask the user for confirmation.
            displayMessageService.ThrowIfNullArgument("displayMessageService");
            this.displayMessageService = displayMessageService;
        }

        /// <summary>
        /// The drag and drop manager
        /// </summary>
        private IDragDropManager dragDropManager;

        /// <summary>
        /// The display message service
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// set the dependency context
        /// </summary>
        /// <param name="context">drag drop manager service context</param>
        /// <returns>reference to maintain dependency </returns>
        public IDragDropHandler With(IDragDropManager context)
        {
            this.dragDropManager = context;

            return this;
        }

        /// <summary>
        /// Gets the importance order of handlers
        /// </summary>
        public int Order
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// Your chance to specify whether or not you want to handle the passed in data in
        /// DoDrop method and therefore get our chance to show custom feedback while dragging
        /// </summary>
        /// <param name="itemType">Syncfusion item type</param>
        /// <param name="dragItemData">source object of drag drop operation</param>
        /// <param name="dragItemFormat">drag item format</param>
        /// <param name="dragItemSource">syncfusion node</param>
        /// <param name="dragItemTarget">target of drag drop operation</param>
        /// <param name="effects">Drag and drop effects that allowed by the drag source. </param>
        /// <returns>true if can show preview of data</returns>
        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            // A model change needs all three: Ctrl held, a "Model" item, and a model view model
            // under the cursor. Without Ctrl, the instantiate handler deals with the drag instead.
            var simModelViewModel = dragItemTarget.OfType<IModelReferenceViewModel>().LastOrDefault();

            //// If it is a core item:
            if (this.dragDropManager.IsCtrlKeyPressed() && itemType == "Model" && simModelViewModel != null)
            {
                var tooltipMessages = this.GetTooltip(dragItemData, simModelViewModel);
                // An empty tooltip makes DragOver return false. This happens when the drag format
                // is "Text" or the item name is empty, and the drag is then left to other
                // handlers.
                if (!string.IsNullOrEmpty(tooltipMessages))
                {
                    this.dragDropManager.Messenger.ShowMessageOnShadowNode(dragItemSource, tooltipMessages);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the final tooltip to show on drag
        /// </summary>
        /// <param name="dragItemData">Drag item data</param>
        /// <param name="simModelViewModel">The sim model view model.</param>
        /// <returns>Tooltip to show</returns>
        private string GetTooltip(IDataObject dragItemData, IModelReferenceViewModel simModelViewModel)
        {
            // A null source model gives a null flag, which is treated as not replaceable.
            var isReplaceableModel = this.dragDropManager.Utilities.GetDragItemSourceModel(dragItemData)?.IsReplaceableModel;

            if (isReplaceableModel ?? false)
            {
                // Replaceable models cannot be used as the new type. DoDrop matches this by
                // swallowing the drop.
                return SimEditorResources.CannotChangeModelTypeWithReplaceableModel;
            }

            var modelChangeMessage = this.GetModelChangeMessage(dragItemData, simModelViewModel.Model.FullModelType);

            var modelDragWarning = this.GetModelDragWarning(dragItemData);

            if (string.IsNullOrWhiteSpace(modelDragWarning))
            {
                return modelChangeMessage;
            }

            // Example: " Change model type from Pump to Valve " followed by a newline and the mode
            // warning.
            return modelChangeMessage + "\n" + modelDragWarning;
        }

        /// <summary>
        /// Gets the model drag warning.
        /// </summary>
        /// <param name="dragItemData">The drag item data.</param>
        /// <returns>The model warning</returns>
        private string GetModelDragWarning(IDataObject dragItemData)
        {
            var simModel = this.dragDropManager.Utilities.GetDragItemSourceModel(dragItemData);
            var flowsheet = this.dragDropManager.Flowsheet;
            // A missing model or flowsheet gives no warning, since the helper rejects null
            // arguments.
            if (simModel?.Owner == null || flowsheet?.Owner == null)
            {
                return string.Empty;
            }

            return ModelDragWarningHelper.GetModelWarningTooltipOnDrag(simModel.Owner, flowsheet.Owner);
        }

        /// <summary>
        /// Handler will alow concrete implementations to do whatever they need if someone
        /// performs a drop operation using this custom format.
        /// </summary>
        /// <param name="itemType">Syncfusion item type</param>
        /// <param name="dataObject">data for drag drop source</param>
        /// <param name="target">target of drag drop operation</param>
        /// <param name="point">location on drawing surface at which drop was performed</param>
        /// <param name="dragItemFormat">drag item format</param>
        /// <returns>true if drop was performed true else false</returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            var simModelViewModel = target.OfType<IModelReferenceViewModel>().LastOrDefault();
            // The Ctrl, target and item-type checks repeat DragOver's, because the drop can happen
            // after the state DragOver saw has changed.
            if (this.dragDropManager.IsCtrlKeyPressed() && simModelViewModel != null && itemType == "Model")
            {
                var isReplaceableModel = this.dragDropManager.Utilities.GetDragItemSourceModel(dataObject)?.IsReplaceableModel;

                if (isReplaceableModel ?? false)
                {
                    // Returning true without acting consumes the drop, so no other handler creates
                    // a new object from a replaceable model.
                    return true;
                }

                var dropNodeInfo = this.dragDropManager.Utilities.GetDropNodeInfoForPaletteItem(dataObject, point, dragItemFormat);

                return this.PerformModelChange(dropNodeInfo, simModelViewModel.Model);
            }

            return false;
        }

        /// <summary>
        /// This is called by Drag drop manager before every drag operation
        /// </summary>
        public void PreDrag()
        {
        }

        /// <summary>
        /// Gets the model change message.
        /// </summary>
        /// <param name="dragItemObject">The drag item object.</param>
        /// <param name="targetNodeFullModelType">The target node full model type.</param>
        /// <returns>Tooltip message</returns>
        private string GetModelChangeMessage(IDataObject dragItemObject, string targetNodeFullModelType)
        {
            // Only the last dot segment is shown. For example, "Lib.Units.Pump" becomes "Pump".
            var targetNodeModelType = targetNodeFullModelType.Split('.').Last();

            var dragItemFormat = this.dragDropManager.Utilities.GetDragItemFormat(dragItemObject);
            // This throws rather than returning empty when the item format cannot be found.
            dragItemFormat.ThrowIfNullArgument("dragItemFormat");
            // Drags in plain "Text" format carry no model name, so no change message is produced
            // for them.
            if (dragItemFormat != "Text")
            {
                var dragNodeModelType = this.dragDropManager.Utilities.GetDragItemName(dragItemObject, dragItemFormat);
                if (!string.IsNullOrEmpty(dragNodeModelType))
                {
                    // The leading and trailing spaces are part of the message text.
                    return string.Format(CultureInfo.CurrentCulture, " Change model type from {0} to {1} ", targetNodeModelType, dragNodeModelType);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs the model change.
        /// </summary>
        /// <param name="dropNodeInfo">The drop node info.</param>
        /// <param name="sourceModel">The source model.</param>
        /// <returns>true if change operation is performed</returns>
        private bool PerformModelChange(GraphicalContainerInfo dropNodeInfo, IModel sourceModel)
        {
            // Ctrl is checked again here, after the caller's own check.
            if (!this.dragDropManager.IsCtrlKeyPressed())
            {
                return false;
            }

            if (this.ValidateMergeModel(dropNodeInfo.FullName, sourceModel.FullModelType, sourceModel.Name))
            {
                // The server action is looked up from the shared "Model" mapping, and the full
                // dotted name of the dropped type is passed on.
                sourceModel.ChangeModelType(NodeUtilities.LibraryItemTypeToServerActions["Model"], dropNodeInfo.FullName);
            }

            // This returns true even when the user declines or the types match. The drop counts as
            // handled, so it never falls through to creating a new model.
            return true;
        }

        /// <summary>
        /// Asks user whether to replace the model
        /// when source and target objects are models
        /// </summary>
        /// <param name="dragNodeFullName">full name of object on which drag drop is performed</param>
        /// <param name="sourceNodeFullModelType">full model type of source node</param>
        /// <param name="sourceNodeName">Name of the source node</param>
        /// <returns>true if merge is allowed</returns>
        private bool ValidateMergeModel(string dragNodeFullName, string sourceNodeFullModelType, string sourceNodeName)
        {
            var sourceNode = sourceNodeFullModelType.Split('.').Last();
            var dragNodeType = dragNodeFullName.Split('.').Last();

            // The default button is No, so dismissing the dialog or pressing Enter leaves the
            // model unchanged.
            var result = this.displayMessageService.DisplayMessage(
                string.Format(CultureInfo.CurrentCulture, SimEditorResources.ModelTypeConfirmationMsg, sourceNodeName, sourceNode, dragNodeType),
                SimEditorResources.ChangeModelTypeTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                MessageBoxResult.No,
                null,
                "Yes",
                "No",
                string.Empty);

            bool doMerge = result == MessageBoxResult.Yes;
            if (!doMerge)
            {
                return false;
            }

            // The same-type check runs only after the user confirms. Comparing full names means
            // models with the same short name but different namespaces still count as different.
            if (sourceNodeFullModelType == dragNodeFullName)
            {
                this.displayMessageService.DisplayMessage(
                    SimEditorResources.ChangeModelTypeValidationMsg,
                    SimEditorResources.ChangeModelTypeTitle,
                    SimEditorResources.ChangeModelTypeValidationMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    null);

                return false;
            }

            return true;
        }
    }
}
