namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;

    /// <summary>
    /// Class to handle the dropping of fluid and curve models onto the flowsheet.  If there is no fluid or curve in the template, bring up a warning.
    /// </summary>
    /// <seealso cref="SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler" />
    /// <seealso cref="Ixvoto.Utilities.DependencyContainer.ISetContext{SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler, SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropManager}" />
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FluidCurveTypeChangeHandler : IDragDropHandler, ISetContext<IDragDropHandler, IDragDropManager>
    {
        private IDragDropManager dragDropManager;

        /// <summary>
        /// Sets the context that will be used when handling anything.
        /// </summary>
        /// <param name="context">The context that will be used.</param>
        /// <returns>The object handling the dependency.</returns>
        public IDragDropHandler With(IDragDropManager context)
        {
            this.dragDropManager = context;
            return this;
        }

        /// <summary>
        /// Gets a number indicating the order in which things are checked.
        /// </summary>
        public int Order => 100;

        /// <summary>
        /// Allows to change the drop behavior on DragOver
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <param name="dragItemData">Object that is dragged</param>
        /// <param name="dragItemFormat">Format of the object that is being dragged</param>
        /// <param name="dragItemSource">source of the object that is being dragged</param>
        /// <param name="dragItemTarget">Target of the Object being dragged</param>
        /// <param name="effects">Drag drop effects</param>
        /// <returns>true if the drop is valid, false otherwise</returns>
        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, Syncfusion.UI.Xaml.Diagram.INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            // The type check comes first, so model drops are never claimed by this handler.
            return (itemType == "FluidType" || itemType == "CurveType") && this.ShowModelChangeToolTip(itemType, dragItemData, dragItemTarget, ref effects);
        }

        /// <summary>
        /// Shows the model tooltip.
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <param name="dragItemData">Object that is dragged</param>
        /// <param name="dragItemTarget">Target of the Object being dragged</param>
        /// <param name="effects">Drag drop effects</param>
        /// <returns>true if the custom object tooltip message is generated.</returns>
        private bool ShowModelChangeToolTip(string itemType, IDataObject dragItemData, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            IModelReferenceViewModel target = dragItemTarget.OfType<IModelReferenceViewModel>().LastOrDefault();

            // With no model reference under the cursor the drag is still claimed, so no other
            // handler reacts to a fluid or curve type drag.
            if (target == null || this.CancelDragForCustomObjectsIfCrtlKeyPressed(ref effects))
            {
                // Holding Ctrl also claims the drag with a None effect.
                return true;
            }

            // The change is offered only when the model's template already contains a fluid or
            // curve of the dragged kind.
            string tooltip = this.GetTooltipForCustomObjects(itemType, itemType == "FluidType" ? target.Model.HasFluidInTemplate : target.Model.HasCurveInTemplate, dragItemData);

            if (string.IsNullOrEmpty(tooltip))
            {
                // An empty tooltip means the template lacks the required kind, so the drop is
                // refused and no message is shown.
                effects = DragDropEffects.None;
            }
            else
            {
                effects = System.Windows.DragDropEffects.Copy;
                this.dragDropManager.Messenger.ShowMessageOnTarget(target, tooltip);
            }

            return true;
        }

        /// <summary>
        /// Determines whether the item to drop is for Fluid or curve.
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <returns>True if drop item is fluid or curve</returns>
        private static bool IsCurveOrFluidTypeChange(string itemType)
        {
            return itemType == "FluidType" || itemType == "CurveType";
        }

        /// <summary>
        /// Declares a DragOver operation to be none when ctrl key is pressed
        /// </summary>
        /// <param name="effects">
        /// Effect of dragging the drop item on target
        /// </param>
        /// <returns>
        /// Whether ctrl key is pressed or not
        /// </returns>
        private bool CancelDragForCustomObjectsIfCrtlKeyPressed(ref DragDropEffects effects)
        {
            bool isCtrlKeyPressed = this.dragDropManager.IsCtrlKeyPressed();
            if (isCtrlKeyPressed)
            {
                effects = System.Windows.DragDropEffects.None;
            }

            return isCtrlKeyPressed;
        }

        /// <summary>
        /// Handles the PreDrag actions.
        /// </summary>
        public void PreDrag()
        {
            // Nothing to do here;
        }

        /// <summary>
        /// Handles the dropping of fluid and curve
        /// </summary>
        /// <param name="itemType">
        /// The item type.
        /// </param>
        /// <param name="dataObject">
        /// The data object.
        /// </param>
        /// <param name="target">
        /// The target.
        /// </param>
        /// <param name="point">
        /// The point.
        /// </param>
        /// <param name="dragItemFormat">
        /// the dragged data's format of the dragged data object
        /// </param>
        /// <returns>
        /// Whether any end drag action is performed or not
        /// </returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            if (IsCurveOrFluidTypeChange(itemType))
            {
                IModelReferenceViewModel modelRef = target.OfType<IModelReferenceViewModel>().LastOrDefault();

                if (modelRef != null)
                {
                    var dropInfo = this.dragDropManager.Utilities.GetDropNodeInfoForPaletteItem(dataObject, point, dragItemFormat);
                    // The palette item type is mapped to a server action; a type missing from the
                    // map throws here.
                    return modelRef.Model.ChangeModelType(NodeUtilities.LibraryItemTypeToServerActions[dropInfo.Type], dropInfo.FullName);
                }
            }

            return false;
        }

        /// <summary>
        /// returns tool tip text for custom objects
        /// </summary>
        /// <param name="itemType"> Fluid or Curve or model</param>
        /// <param name="hasRequiredTemplate">Whether platform model has required template or not</param>
        /// <param name="data">Drag drop data</param>
        /// <returns>
        /// Tool tip text
        /// </returns>
        internal string GetTooltipForCustomObjects(string itemType, bool hasRequiredTemplate, IDataObject data)
        {
            string message = string.Empty;

            if (!hasRequiredTemplate)
            {
                return message;
            }

            // Example: a fluid type named "Water" would read "FluidType => Water".
            return string.Format(CultureInfo.CurrentCulture, "{0} => {1}", itemType, this.dragDropManager.Utilities.GetItemName(data));
        }
    }
}
