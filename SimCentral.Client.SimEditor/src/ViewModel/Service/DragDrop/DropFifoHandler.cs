namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using DataServices.Interfaces;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// Class to handle the dropping of FIFO model onto a Model Connector
    /// </summary>
    /// <seealso cref="SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler" />
    /// <seealso cref="Ixvoto.Utilities.DependencyContainer.ISetContext{SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropHandler,
    /// SimCentral.Client.SimEditor.ViewModel.Service.DragDrop.IDragDropManager}" />
    [Export(typeof(IDragDropHandler))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DropFifoHandler : IDragDropHandler, ISetContext<IDragDropHandler, IDragDropManager>
    {
        /// <summary>
        /// The default drag drop manager
        /// </summary>
        private IDragDropManager dragDropManager;

        /// <summary>
        /// Gets the fifo connectors.
        /// </summary>
        /// <value>
        /// The fifo connectors.
        /// </value>
        internal Dictionary<string, string> FifoConnectors { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Sets the context that will be used when handling anything in the default drag drop manager handlers.
        /// </summary>
        /// <param name="context">The context that will be used.</param>
        /// <returns>
        /// The object handling the dependency.
        /// </returns>
        public IDragDropHandler With(IDragDropManager context)
        {
            this.dragDropManager = context;
            return this;
        }

        /// <summary>
        /// Gets a number indicating the order in which things are checked.
        /// </summary>
        public int Order => 300;

        /// <summary>
        /// Allows to change the drop behavior on DragOver
        /// </summary>
        /// <param name="itemType">Model or FluidType or CurveType </param>
        /// <param name="dragItemData">Object that is dragged</param>
        /// <param name="dragItemFormat">Format of the object that is being dragged</param>
        /// <param name="dragItemSource">source of the object that is dragged</param>
        /// <param name="dragItemTarget">Target of the Object being dragged</param>
        /// <param name="effects">Drag drop effects</param>
        /// <returns>return true if the drop is valid, false otherwise</returns>
        public bool DragOver(string itemType, System.Windows.IDataObject dragItemData, string dragItemFormat, Syncfusion.UI.Xaml.Diagram.INode dragItemSource, IEnumerable<INotifyPropertyChanged> dragItemTarget, ref DragDropEffects effects)
        {
            // Only palette models are considered here; fluid and curve type drops go through the
            // handler with order 100.
            if (itemType == "Model")
            {
                // The last connector in the target list is used, so when several items lie under
                // the cursor the innermost one wins.
                if (dragItemTarget.OfType<ISimConnectorViewModel>().LastOrDefault() is ISimConnectorViewModel simConnectorViewModel)
                {
                    // The connector map is rebuilt on every DragOver, so it only ever describes
                    // the connector currently under the cursor.
                    this.FifoConnectors.Clear();
                    // Validation fills FifoConnectors as a side effect; DoDrop relies on that map
                    // being non-empty to know the last DragOver found a valid insertion.
                    bool result = this.ValidateDragItemForFifo(simConnectorViewModel, dragItemData);
                    string shadowNodeName = this.dragDropManager.Utilities.GetItemName(dragItemData);
                    string title = this.GetTooltip(result, dragItemData, shadowNodeName, simConnectorViewModel);
                    effects = result ? DragDropEffects.Copy : DragDropEffects.None;
                    dragDropManager.Messenger.ShowMessageOnShadowNode(dragItemSource, title);
                    // Returns true even for an invalid drop, so this handler claims the connector
                    // and shows the invalid tooltip with a None effect.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        /// <param name="isValid">if set to <c>true</c> [is valid].</param>
        /// <param name="dragItemData">The drag item data.</param>
        /// <param name="shadowNodeName">Name of the shadow node.</param>
        /// <param name="simConnectorViewModel">The sim connector view model.</param>
        /// <returns>Tool tip text</returns>
        private string GetTooltip(bool isValid, IDataObject dragItemData, string shadowNodeName, ISimConnectorViewModel simConnectorViewModel)
        {
            string msg = isValid ? string.Format(CultureInfo.CurrentCulture, SimEditorResources.ValidFifoMsg, shadowNodeName, simConnectorViewModel.ID) :
                string.Format(CultureInfo.CurrentCulture, SimEditorResources.InvalidFifoMsg, shadowNodeName, simConnectorViewModel.ID);
            string modelWarningTooltip = this.GetModelDragWarning(dragItemData);
            // The ownership warning is appended on a new line only when there is one, so a valid
            // drop with no warning shows a single line.
            return string.IsNullOrWhiteSpace(modelWarningTooltip) ? msg : msg + "\n" + modelWarningTooltip;
        }

        /// <summary>
        /// Gets the model drag warning.
        /// </summary>
        /// <param name="dragItemData">The drag item data.</param>
        /// <returns>Model warning tooltip message</returns>
        private string GetModelDragWarning(IDataObject dragItemData)
        {
            var model = this.dragDropManager.Utilities.GetDragItemSourceModel(dragItemData);
            return ModelDragWarningHelper.GetModelWarningTooltipOnDrag(model?.Owner, this.dragDropManager.Flowsheet?.Owner);
        }

        /// <summary>
        /// Handles the PreDrag action
        /// </summary>
        public void PreDrag() => this.FifoConnectors.Clear();

        /// <summary>
        /// Defines the drop behavior for specified conditions
        /// </summary>
        /// <param name="itemType">
        /// The item Type.
        /// </param>
        /// <param name="dataObject">
        /// Object that is dragged.
        /// </param>
        /// <param name="target">
        /// Target of the Object being dragged.
        /// </param>
        /// <param name="point">
        /// Point of where to drop the model.
        /// </param>
        /// <param name="dragItemFormat">format of the dragged data object
        /// </param>
        /// <returns>
        /// whether the extended handler has taken care of the drop or not
        /// </returns>
        public bool DoDrop(string itemType, IDataObject dataObject, IEnumerable<INotifyPropertyChanged> target, Point point, string dragItemFormat)
        {
            // An empty map means the last DragOver did not validate this connector, so the drop is
            // left to other handlers.
            if (itemType == "Model" && this.FifoConnectors.Any())
            {
                if (target.OfType<ISimConnectorViewModel>().LastOrDefault() is ISimConnectorViewModel simConnectorViewModel)
                {
                    var dropNodeInfo = this.dragDropManager.Utilities.GetDropNodeInfoForPaletteItem(dataObject, point, dragItemFormat);
                    dropNodeInfo.ThrowIfNullArgument(nameof(dropNodeInfo));
                    // The new node takes the rotation of the connector's target node so it lines
                    // up with the existing flow direction.
                    dropNodeInfo.GraphicalDoubles["Rotation"] = ((Syncfusion.UI.Xaml.Diagram.INode)(IModelReferenceViewModel)simConnectorViewModel.TargetNode).RotateAngle;
                    if (this.dragDropManager.GraphicalFlowsheet != null)
                    {
                        dropNodeInfo.Strings["OwnerFlowsheetId"] = this.dragDropManager.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
                        // The owner flowsheet id goes both into the node strings and into the
                        // connector map, so the server can resolve the connectors in the same
                        // flowsheet.
                        this.FifoConnectors["OwnerFlowsheetId"] = this.dragDropManager.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
                    }

                    var usingModelType = simConnectorViewModel.GetUsingModelType();
                    this.dragDropManager.Flowsheet.CreateModelAndConnector(dropNodeInfo.Type, dropNodeInfo.FullName, dropNodeInfo.GraphicalDoubles, dropNodeInfo.Strings, new List<string>(), this.FifoConnectors, usingModelType);
                    // Cleared after use so a later drop cannot replay a stale connector rewiring.
                    this.FifoConnectors.Clear();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates if target is a valid dragged item for acting as FIFO model.
        /// </summary>
        /// <param name="simConnectorViewModel">The target sim connector view model.</param>
        /// <param name="dragObjectData">The dragged Model's data.</param>
        /// <returns>true or false</returns>
        internal bool ValidateDragItemForFifo(ISimConnectorViewModel simConnectorViewModel, IDataObject dragObjectData)
        {
            // Both ends must be attached; a dangling connector cannot have a model inserted into
            // it.
            if (simConnectorViewModel.SourcePort != null && simConnectorViewModel.TargetPort != null)
            {
                if (simConnectorViewModel.IsConnectionModel && !ValidateConnectionModel(simConnectorViewModel))
                {
                    return false;
                }

                IBasePortViewModel sinkPortViewModel = simConnectorViewModel.TargetPort as IBasePortViewModel;
                IBasePortViewModel sourcePortViewModel = simConnectorViewModel.SourcePort as IBasePortViewModel;
                var source = this.dragDropManager.Utilities.GetDragItemSourceModel(dragObjectData);
                source.ThrowIfNullArgument(nameof(source));
                // The dropped model needs an Out port matching the target port's model type,
                // because it will feed the original target. It also needs an In port matching the
                // source port's model type, because it will take over the old connector.
                var sinkModelOutPortList = GetPortDeclarationsByDirectionAndModelType(source, "Out", sinkPortViewModel.Port.ModelType);
                var sinkModelIn = GetPortDeclarationsByDirectionAndModelType(source, "In", sourcePortViewModel.Port.ModelType);

                // Only the first unconditional port of each direction is used, by SequenceId, so a
                // model with several matching ports always connects through its lowest-sequence
                // ones.
                if (sinkModelIn.Count > 0 && sinkModelOutPortList.Count > 0)
                {
                    this.PrepareConnectorsInfoForFifo(sinkPortViewModel, sinkModelOutPortList[0], sinkModelIn[0], (string)simConnectorViewModel.ID);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Prepares the connectors information for dropped FIFO.
        /// </summary>
        /// <param name="portViewModel">The target port view model.</param>
        /// <param name="shadowModelOutPort">Shadow Model output port.</param>
        /// <param name="shadowModelInPort">Shadow Model input port.</param>
        /// <param name="connectorName">Connector Id that is being hijacked.</param>
        internal void PrepareConnectorsInfoForFifo(IBasePortViewModel portViewModel, IPortDeclaration shadowModelOutPort, IPortDeclaration shadowModelInPort, string connectorName)
        {
            IPortInstance targetPortConfigurationObject = portViewModel.Port;

            // The last two key levels identify the target port relative to its model.
            var targetPortId = targetPortConfigurationObject.PrimaryKeyInfo.GetPrimaryKeySuffix(2);

            // If the target port's parent reference object is not top, adding that reference name.
            if (!"ParentCanvas".Equals(((IModelReferenceViewModel)portViewModel.Node).GraphicalObject.Name))
            {
                this.FifoConnectors.Add("ToReference", ((IModelReferenceViewModel)portViewModel.Node).GraphicalObject.Name);
            }

            string shadowModelOutPortId, shadowModelInPortId;
            // With more than three key levels and "Models" at level 1, the model sits inside an
            // embedded model, so two suffix levels are kept instead of one to stay unique.
            if (shadowModelOutPort.PrimaryKeyInfo.OriginalLevels.Count > 3 &&
                string.Equals(shadowModelOutPort.PrimaryKeyInfo.OriginalLevels[1], "Models", StringComparison.OrdinalIgnoreCase))
            {
                // If the shadow model is embedded in an embedded model
                shadowModelOutPortId = shadowModelOutPort.PrimaryKeyInfo.GetPrimaryKeySuffix(2);
                shadowModelInPortId = shadowModelInPort.PrimaryKeyInfo.GetPrimaryKeySuffix(2);
            }
            else
            {
                shadowModelOutPortId = shadowModelOutPort.PrimaryKeyInfo.GetPrimaryKeySuffix(1);
                shadowModelInPortId = shadowModelInPort.PrimaryKeyInfo.GetPrimaryKeySuffix(1);
            }

            // "Dirty" reattaches the old connector to the new model's In port. "New" creates a
            // connector from the new model's Out port to the old target. Both use "portId&id".
            string removingConnectorString = $"{shadowModelInPortId}&{connectorName}";
            string creatingConnectorString = $"{shadowModelOutPortId}&{targetPortId}";
            this.FifoConnectors.Add("Dirty", removingConnectorString);
            this.FifoConnectors.Add("New", creatingConnectorString);
        }

        /// <summary>
        /// Validates the connection model.
        /// </summary>
        /// <param name="simConnectorViewModel">The sim connector view model.</param>
        /// <returns>true or false</returns>
        private static bool ValidateConnectionModel(ISimConnectorViewModel simConnectorViewModel)
        {
            var simConnector = simConnectorViewModel.Connector as IConnectionModel;
            var hiddenModel = simConnector.ReferencedModel;
            // A connection model is accepted only if its hidden model exists and has no "not
            // found" error for its own model type.
            return hiddenModel != null &&
                   hiddenModel.ErrorList.FirstOrDefault(e => e.ErrorType == ModelErrorType.Disconnected &&
                   e.Tooltip.Contains(string.Format(CultureInfo.InvariantCulture, "Model type {0} not found", hiddenModel.ModelType))) == null;
        }

        /// <summary>
        /// Gets the port declarations by direction and model type.
        /// </summary>
        /// <param name="model">Model to fetch Port declarations.</param>
        /// <param name="direction">Direction of port declaration.</param>
        /// <param name="modeltype">Model type of Port Declaration</param>
        /// <returns>List of Port declarations</returns>
        private static List<IPortDeclaration> GetPortDeclarationsByDirectionAndModelType(IModel model, string direction, string modeltype)
        {
            return model.PortDeclarations
                                      .Where(item => item.Direction == direction && item.ModelType == modeltype && string.IsNullOrEmpty(item.ConditionName))
                                      .OrderBy(a => a.SequenceId).ToList();
        }
    }
}
