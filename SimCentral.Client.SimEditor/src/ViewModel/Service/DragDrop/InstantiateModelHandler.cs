namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop;
    using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.DragDropInstantiator;
    using Syncfusion.UI.Xaml.Diagram; // For Syncfusion.UI.Xaml.Diagram.

    /// <summary>
    /// InstantiateModelHandler accepts and handles events for dragging items with valid type as Model
    /// on target which is not a model.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IDragDropHandler))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class InstantiateModelHandler : IDragDropHandler
    {
        /// <summary>
        /// DragItemFormat name for Syncfusion Palette
        /// </summary>
        private const string SyncFusionPaletteItemDragItemFormat = "Syncfusion.Windows.Diagram.DragObject";

        /// <summary>
        /// The drag and drop manager
        /// </summary>
        private IDragDropManager dragDropManager;

        /// <summary>
        /// The registered instantiators by object type
        /// </summary>
        private readonly Dictionary<string, IDragDropInstantiator> instantiatorsRegistry;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstantiateModelHandler"/> class.
        /// </summary>
        /// <param name="registeredInstantiators">The registered instantiators.</param>
        [System.ComponentModel.Composition.ImportingConstructor]
        public InstantiateModelHandler([System.ComponentModel.Composition.ImportMany] IDragDropInstantiator[] registeredInstantiators)
        {
            // ToDictionary throws if two imported instantiators report the same ObjectType. Each
            // ObjectType must therefore be unique across all exported instantiators.
            this.instantiatorsRegistry = registeredInstantiators.ToDictionary(instantiator => instantiator.ObjectType);
        }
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
                return 1000;
            }
        }

        /// <summary>
        /// Your chance to specify whether or not you want to handle the passed in data in
        /// DoDrop method and therefore get your chance to show custom feedback while dragging
        /// </summary>
        /// <param name="itemType">syncfusion diagram element type</param>
        /// <param name="dragItemData">object of drag drop say IDataObject</param>
        /// <param name="dragItemFormat">drag item format</param>
        /// <param name="dragItemSource">drag item source node</param>
        /// <param name="dragItemTarget">target of drag drop operation</param>
        /// <param name="effects">The effects.</param>
        /// <returns>true if can show preview else false</returns>
        public bool DragOver(string itemType, IDataObject dragItemData, string dragItemFormat, INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            // If it is a core item:
            if (InstantiateModelHandler.SyncFusionPaletteItemDragItemFormat.Equals(dragItemFormat, StringComparison.Ordinal))
            {
                // Only drags in the Syncfusion palette format are handled. This handler has the
                // highest order value of the three here, 1000, and accepts any palette item
                // without checking the target.
                effects = DragDropEffects.Copy | DragDropEffects.Move;

                // The warning is only informational; the drop stays allowed whatever mode mismatch
                // is reported.
                this.ShowModelDragWarning(dragItemData, dragItemSource);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the model drag warning.
        /// </summary>
        /// <param name="dragItemData">The drag item data.</param>
        /// <param name="dragItemSource">The drag item source.</param>
        private void ShowModelDragWarning(IDataObject dragItemData, INode dragItemSource)
        {
            var simModel = this.dragDropManager.Utilities.GetDragItemSourceModel(dragItemData);

            // The helper throws on a null library or simulation, so both the dragged model and the
            // flowsheet are checked first. Items that are not models get no warning.
            if (simModel != null && this.dragDropManager.Flowsheet != null)
            {
                var modelWarning = ModelDragWarningHelper.GetModelWarningTooltipOnDrag(simModel.Owner, this.dragDropManager.Flowsheet.Owner);
                if (!string.IsNullOrWhiteSpace(modelWarning))
                {
                    this.dragDropManager.Messenger.ShowMessageOnShadowNode(dragItemSource, modelWarning);
                }
            }
        }

        /// <summary>
        /// Handler will allow concrete implementations to do whatever they need if someone
        /// performs a drop operation using this custom format.
        /// </summary>
        /// <param name="itemType">syncfusion diagram item type</param>
        /// <param name="dataObject">data for drag drop source </param>
        /// <param name="target">target of drag drop operation</param>
        /// <param name="point">location on drawing surface at which drop was performed</param>
        /// <param name="dragItemFormat">drag item format</param>
        /// <returns>true if drop was performed true else false</returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            if (!InstantiateModelHandler.SyncFusionPaletteItemDragItemFormat.Equals(dragItemFormat, StringComparison.Ordinal))
            {
                return false;
            }

            // The palette item is resolved into creation info here, before choosing how to build
            // it. Its Name is the key used to look up an instantiator.
            var graphicalContainerInfo = this.dragDropManager.Utilities.GetDropNodeInfoForPaletteItem(dataObject, point, dragItemFormat);

            if (this.dragDropManager.GraphicalFlowsheet != null)
            {
                // The owning graphical flowsheet id is written in invariant culture so the number
                // text does not depend on the user's locale. An existing OwnerFlowsheetId entry is
                // overwritten.
                graphicalContainerInfo.Strings["OwnerFlowsheetId"] = this.dragDropManager.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
            }

            IDragDropInstantiator instantiator;
            // Names with no registered instantiator, such as ordinary model types, fall through to
            // a generic create request on the flowsheet.
            if (!this.instantiatorsRegistry.TryGetValue(graphicalContainerInfo.Name, out instantiator))
            {
                return this.dragDropManager.Flowsheet != null && this.dragDropManager.Flowsheet.RequestCreate(graphicalContainerInfo);
            }

           return this.dragDropManager.Flowsheet != null && instantiator.Instantiate(this.dragDropManager.Flowsheet, graphicalContainerInfo);
        }

        /// <summary>
        /// Called when [before drag on drag item].
        /// </summary>
        public void PreDrag()
        {
        }
    }
}
