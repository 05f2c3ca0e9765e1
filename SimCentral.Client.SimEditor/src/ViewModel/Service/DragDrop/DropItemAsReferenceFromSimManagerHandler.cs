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
    using Ixvoto.Utilities.Utilities;
    using Shared.Helpers;
    using View;

    /// <summary>
    /// Class to handle the dropping of variables from the sim manager (as drag item) onto the flowsheet
    /// </summary>
    /// <remarks>
    /// It will create a Reference to the variable and place it on the canvas
    /// </remarks>
    /// <seealso cref="SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler" />
    /// <seealso cref="Ixvoto.Utilities.DependencyContainer.ISetContext{SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler, SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropManager}" />
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DropItemAsReferenceFromSimManagerHandler : IDragDropHandler, ISetContext<IDragDropHandler, IDragDropManager>
    {
        /// <summary>
        /// The default drag drop manager
        /// </summary>
        private IDragDropManager dragDropManager;

        /// <summary>
        /// Sets the context that will be used when handling anything in the default drag drop manager handlers.
        /// </summary>
        /// <param name="context">The context that will be used.</param>
        /// <returns>The object handling the dependency.
        /// </returns>
        public IDragDropHandler With(IDragDropManager context)
        {
            this.dragDropManager = context;
            return this;
        }

        /// <summary>
        /// Gets a number indicating the order in which things are checked.
        /// </summary>
        public int Order => 600;

        /// <summary>
        /// Defines the drop behavior for specified conditions
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <param name="dataObject">Object that is dragged</param>
        /// <param name="target">Target of the Object being dragged</param>
        /// <param name="point">Point of where to drop the model</param>
        /// <param name="dragItemFormat">format of the dragged data object</param>
        /// <returns>
        /// whether the handler has taken care of the drop or not
        /// </returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            var simCanvas = target.OfType<ISimCanvas>().LastOrDefault();
            // Only plain text drops onto a canvas are handled; the text holds the serialized
            // variable info.
            if (simCanvas != null && "Text".Equals(dragItemFormat, StringComparison.Ordinal))
            {
                var dragItemInfo = dataObject.GetData(dragItemFormat) as string;
                dragItemInfo.ThrowIfNullArgument(nameof(dragItemInfo));
                return this.CreateDropItemAsReference(point, dragItemInfo);
            }

            return false;
        }

        /// <summary>
        /// Handles the PreDrag action
        /// </summary>
        public void PreDrag()
        {
            // Nothing to do here;
        }

        /// <summary>
        /// Allows to change the drop behavior on DragOver
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType</param>
        /// <param name="dragItemData">Object that is dragged</param>
        /// <param name="dragItemFormat">Format of the object that is being dragged</param>
        /// <param name="dragItemSource">source of the object that is dragged</param>
        /// <param name="dragItemTarget">Target of the Object being dragged</param>
        /// <param name="effects">Drag drop effects</param>
        /// <returns>return true if the drop is valid, false otherwise</returns>
        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, Syncfusion.UI.Xaml.Diagram.INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            var source = (string)dragItemData.GetData(DataFormats.StringFormat);
            var target = dragItemTarget.OfType<ISimCanvas>().LastOrDefault();
            // Format and target are checked here, along with whether the text parses as variable
            // info. Anything else is left to later handlers.
            if (target != null && "Text".Equals(dragItemFormat, StringComparison.Ordinal) && source != null)
            {
                var sourceInfo = DragDropService.ParseInfo(source);
                if (sourceInfo != null)
                {
                    bool isScalar = sourceInfo.Value.type == "scalar";
                    // Only scalar variables reachable from the current flowsheet can become a
                    // reference; vectors show a None effect but the drag is still claimed.
                    if (isScalar && DragDropService.CanBeAccessFromFlowsheet(sourceInfo.Value.owningModelInfo, this.dragDropManager.Flowsheet))
                    {
                        effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        effects = DragDropEffects.None;
                    }

                    // Returns true for both outcomes, so no later handler overrides the None
                    // effect for a recognized variable.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the drop item as reference.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="dragItemInfo">The drag item information.</param>
        /// <returns>true or false</returns>
        private bool CreateDropItemAsReference(System.Windows.Point point, string dragItemInfo)
        {
            var sourceInfo = VariableReferenceHelper.GetReferenceData(dragItemInfo, this.dragDropManager.Flowsheet);
            // A null result means the text does not resolve to a variable visible from this
            // flowsheet, so the drop is declined.
            if (sourceInfo == null)
            {
                return false;
            }

            Dictionary<string, string> strings = new Dictionary<string, string>();
            if (this.dragDropManager.GraphicalFlowsheet != null)
            {
                strings["OwnerFlowsheetId"] = this.dragDropManager.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
            }

            // Only the drop point decides the placement geometry of a reference node.
            var doubles = this.dragDropManager.Utilities.GetDropNodeInfoForReferenceItem(point);
            this.dragDropManager.Flowsheet.CreateReference(doubles, strings, sourceInfo.Value.owningModelInfo, sourceInfo.Value.variable);

            return true;
        }
    }
}
