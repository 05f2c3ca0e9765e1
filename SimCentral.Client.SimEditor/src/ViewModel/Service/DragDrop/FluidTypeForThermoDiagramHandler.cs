namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop;
    using Syncfusion.UI.Xaml.Diagram; // For Syncfusion.UI.Xaml.Diagram

    /// <summary>
    /// FluidTypeForThermoDiagramHandler accepts and handles events for dragging items with valid type as FluidType
    /// on target node with type as ThermoDiagram.
    /// </summary>

    [System.ComponentModel.Composition.Export(typeof(IDragDropHandler))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class FluidTypeForThermoDiagramHandler : IDragDropHandler
    {
        /// <summary>
        /// The drag and drop manager
        /// </summary>
        private IDragDropManager dragDropManager;

        /// <summary>
        /// Set the dependency context.
        /// </summary>
        /// <param name="context">
        /// drag drop manager service context.
        /// </param>
        /// <returns>
        /// IDragDropHandler instance.
        /// </returns>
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
                return 99;
            }
        }

        /// <summary>
        /// This will be called by Drag drop manager to check is the item can be
        /// dropped on target.
        /// </summary>
        /// <param name="itemType"> Type of element .</param>
        /// <param name="dragItemData">source object of drag drop operation.</param>
        /// <param name="dragItemFormat">Format of source object.</param>
        /// <param name="dragItemSource">syncfusion diagram node.</param>
        /// <param name="dragItemTarget">list of target object on which drag drop is performed.</param>
        /// <param name="effects">Drag and drop effects that allowed by the drag source. </param>
        /// <returns>true if item can be dropped </returns>
        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            // The last matching entry in the target list is taken, so when several thermo diagram
            // view models are present the one listed last wins.
            var target = dragItemTarget.OfType<ISimThermoDiagramViewModel>().LastOrDefault();

            if (itemType == "FluidType" && target != null)
            {
                // With Ctrl held the handler still returns true but sets the effect to None. That
                // claims the drag, so handlers later in the chain do not offer a drop, and no
                // tooltip is shown.
                if (this.CancelDragForCustomObjectsIfCrtlKeyPressed(ref effects))
                {
                    return true;
                }

                // The tooltip reads as "<fluid type label> => <dragged item name>", built by
                // GetTooltipForCustomObjects.
                var canDrop = SimEditorResources.FluidType;
                var message = this.GetTooltipForCustomObjects(canDrop, dragItemData);

                // The effect is forced to Copy whatever the drag source allowed.
                effects = DragDropEffects.Copy;

                this.dragDropManager.Messenger.ShowMessageOnTarget(target, message);
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is called by Drag drop manager to perform final drop operation.
        /// </summary>
        /// <param name="itemType"> Type of element .</param>
        /// <param name="dataObject">Data to be droped . </param>
        /// <param name="target">object of sim edit on which drag drop is performed.</param>
        /// <param name="point">location of drop on drawing surface.</param>
        /// <param name="dragItemFormat">display name of the element.</param>
        /// <returns>true if drop is performed successfully else false</returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            if (itemType == "FluidType")
            {
                var simEditViewModel = target.OfType<ISimThermoDiagramViewModel>().LastOrDefault();
                if (simEditViewModel != null)
                {
                    // A heat curve whose configuration basis is FluidChange does not take a fluid
                    // type dropped this way. The drop then returns false even though DragOver
                    // accepted it.
                    if (CanSendUpdateToServer(simEditViewModel))
                    {
                        var dropNodeInfo = this.dragDropManager.Utilities.GetDropNodeInfoForPaletteItem(dataObject, point, dragItemFormat);

                        // The palette item's full name is sent to the server as the FluidTypeStr
                        // property. The local diagram is not changed here, so the value only shows
                        // once the server update comes back.
                        simEditViewModel.ThermoDiagram.UpdateValueOnServer("FluidTypeStr", dropNodeInfo.FullName);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the server can be updated.
        /// </summary>
        /// <param name="thermoDiagramViewModel">The thermo diagram view model.</param>
        /// <returns><c>true</c> if this server can be updated, <c>false</c> otherwise.</returns>
        private static bool CanSendUpdateToServer(ISimThermoDiagramViewModel thermoDiagramViewModel)
        {
            // Thermo diagrams that are not heat curves are always allowed. Only a heat curve in
            // FluidChange mode blocks the update.
            var heatCurve = thermoDiagramViewModel.ThermoDiagram as IHeatCurve;
            return heatCurve == null || heatCurve.ConfigurationBasis != ConfigurationBasis.FluidChange;
        }

        /// <summary>
        /// This is called by Drag drop manager before every drag operation
        /// </summary>
        public void PreDrag()
        {
        }

        /// <summary>
        /// If more than one object for getting dropped not allow it on Target
        /// </summary>
        /// <param name="effects">Drag and drop effects that allowed by the drag source.</param>
        /// <returns>true if more than one object</returns>
        private bool CancelDragForCustomObjectsIfCrtlKeyPressed(ref DragDropEffects effects)
        {
            // Despite the method name, true here means the drop is refused. The caller uses true
            // to claim the drag with effect None.
            var allowDrop = this.dragDropManager.IsCtrlKeyPressed();

            if (allowDrop)
            {
                effects = DragDropEffects.None;
            }

            return allowDrop;
        }

        /// <summary>
        /// Gets the tooltip for custom objects.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="data">The data.</param>
        /// <returns>display for tooltip</returns>
        internal string GetTooltipForCustomObjects(string propertyName, IDataObject data)
        {
            // The result reads as "<propertyName> => <item name>".
            return string.Format(CultureInfo.CurrentCulture, "{0} => {1}", propertyName, this.dragDropManager.Utilities.GetItemName(data));
        }
    }
}
