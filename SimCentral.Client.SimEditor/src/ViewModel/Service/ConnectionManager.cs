/*
 * Handles connector events raised by the diagram canvas. The constructor wraps each graph event in
 * a DelegateCommand that unpacks the event arguments and routes them to a handler. When drawing
 * completes, the connector's info is tagged with its connection model, owning flowsheet and
 * endpoint reference names, then sent to the flowsheet as a create request. The locally drawn
 * connector is then removed from the view model. Finished edits rebuild segments from intermediate
 * points, and added connectors load their segments from points. Initialize must run before any
 * event arrives, because the handlers use the attached canvas and view model.
 */
namespace SimCentral.Client.SimEditor.ViewModel.Service {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;

    using Syncfusion.UI.Xaml.Diagram;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.DataServices;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.Shared.Interfaces;

    using SimCentral.Client.SimEditor.DataExtensions;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using DataServices.DataModel;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.Shared.Utilities;

    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ConnectionManager : ISimEditorPlugin {
        private readonly IDiagramConnectorUtilities connectorUtilities;

        private ISimCanvas attachedCanvas;

        private ISimulationEditorDiagramViewModel attachedViewModel;

        /// <summary>
        /// MEF supplies the connector utilities, and the constructor checks them before storing
        /// them.
        /// </summary>
        [ImportingConstructor]
        public ConnectionManager(IDiagramConnectorUtilities connectorUtilities) {
            Extensions.ThrowIfNullArgument(connectorUtilities, nameof(connectorUtilities));
            this.connectorUtilities = connectorUtilities;

            // The source and target commands cast their argument to ChangeEventArgs. The new value
            // provides the drag state, and the old value provides the port the end was attached to
            // before the change.
            this.ConnectorTargetChangedCommand = new DelegateCommand(arg => {
                var args = (ChangeEventArgs<object, ConnectorChangedEventArgs>)arg;
                this.ConnectorTargetChanged(args.NewValue.DragState, args.OldValue.Port, args.Item as IConnector);
            });
            this.ConnectorSourceChangedCommand = new DelegateCommand(arg => {
                var args = (ChangeEventArgs<object, ConnectorChangedEventArgs>)arg;
                this.ConnectorSourceChanged(args.NewValue.DragState, args.OldValue.Port, args.Item as IConnector);
            });
            this.ConnectorEditingCommand = new DelegateCommand(arg => {
                var args = (ConnectorEditingEventArgs)arg;
                ConnectorEditingChanged(args.DragState, args.Item as IConnector);
            });
            // Uses 'as', so a non-connector item arrives as null, and ConnectorAdded's type test
            // skips it.
            this.ItemAddedCommand = new DelegateCommand(arg => ConnectorAdded(arg as IConnector));
            this.ObjectDrawnCommand = new DelegateCommand(arg => {
                var args = (ObjectDrawnEventArgs)arg;
                this.DrawConnector(args.State, args.Item as IConnector);
            });
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel) {
            attachedCanvas = canvas;
            attachedViewModel = viewModel;
        }

        [GraphCommand("ItemAddedCommand")]
        public ICommand ItemAddedCommand { get; }

        [GraphCommand("ConnectorEditingCommand")]
        public ICommand ConnectorEditingCommand { get; }

        [GraphCommand("ConnectorSourceChangedCommand")]
        public ICommand ConnectorSourceChangedCommand { get; }

        [GraphCommand("ConnectorTargetChangedCommand")]
        public ICommand ConnectorTargetChangedCommand { get; }

        [GraphCommand("ObjectDrawnCommand")]
        public ICommand ObjectDrawnCommand { get; }

        /// <summary>
        /// Acts only on a completed drag with a connector. The drawn connector is removed from
        /// Connectors whether or not connector info was produced.
        /// </summary>
        internal void DrawConnector(DragState dragState, IConnector connector) {
            if (dragState != DragState.Completed || connector == null) {
                return;
            }

            var connectorInfo = this.connectorUtilities.GetConnectorInfo(connector);

            if (connectorInfo != null) {
                GetConnectionModelConfigurationInfo(connector, connectorInfo);

                if (attachedViewModel.GraphicalFlowsheet != null) {
                    // ObjectId is formatted with the invariant culture, so the stored id text does
                    // not depend on the user's locale.
                    connectorInfo.Strings["OwnerFlowsheetId"] = attachedViewModel.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
                }

                UpdateReferences(connector, connectorInfo);
                attachedViewModel.Flowsheet.RequestCreate(connectorInfo);
            }

            this.attachedViewModel.Connectors.Remove(connector);
        }

        /// <summary>
        /// Each end's name comes from its node's graphical object, and the node cast throws if the
        /// node is not an ISimGraphicalObjectViewModel. A reference is written when the info
        /// already holds that end's port key, or when the connector's stored reference differs from
        /// the name. Otherwise it is left out, as for a new connector without "FromPort" that is
        /// not an ISimConnectorViewModel.
        /// </summary>
        private static void UpdateReferences(IConnector connector, GraphicalContainerInfo connectorInfo) {
            if (connector.SourceNode != null) {
                var name = ((ISimGraphicalObjectViewModel)connector.SourceNode).GraphicalObject.Name;
                if (connectorInfo.Strings.ContainsKey("FromPort") || (connector is ISimConnectorViewModel sourceConnector && sourceConnector.ConnectorGraphicalObject.FromReference != name)) {
                    connectorInfo.Strings["FromReference"] = name;
                }
            }

            if (connector.TargetNode != null) {
                var name = ((ISimGraphicalObjectViewModel)connector.TargetNode).GraphicalObject.Name;
                if (connectorInfo.Strings.ContainsKey("ToPort") || (connector is ISimConnectorViewModel targetConnector && targetConnector.ConnectorGraphicalObject.ToReference != name)) {
                    connectorInfo.Strings["ToReference"] = name;
                }
            }
        }

        /// <summary>
        /// A plain port view model looks up its own simulation object's model type. Any other
        /// source port goes through the multiport lookup. UsingModelTypeName is added only when a
        /// configuration is found.
        /// </summary>
        private static void GetConnectionModelConfigurationInfo(IConnector connector,
            GraphicalContainerInfo connectorInfo) {
            ConnectionModelConfiguration connectionModelConfiguration;

            if (connector.SourcePort is BasePortViewModel sourcePortViewModel) {
                connectionModelConfiguration = GetConnectionModelConfiguration(
                    sourcePortViewModel.SimObject.Sim,
                    sourcePortViewModel.SimObject.FullModelType);
            }
            else {
                connectionModelConfiguration = GetConnectionModelConfigurationForMultiport(connector);
            }

            if (connectionModelConfiguration != null)
                connectorInfo.Strings.Add("UsingModelTypeName", connectionModelConfiguration.ConfiguredModelFullName);
        }

        /// <summary>
        /// The last active port is cleared first, even when the connector is not a
        /// SimConnectorViewModel. A null result from getConnectorInfo means the server is not
        /// updated. thumbName is passed through unchanged.
        /// </summary>
        private void UpdateConnectorChanged(IConnector connector, Func<IConnector, IConnectorInstance, GraphicalContainerInfo> getConnectorInfo, string thumbName) {
            SetLastActivePort(null);

            if (!(connector is SimConnectorViewModel viewModel)) {
                return;
            }

            var info = getConnectorInfo(connector, viewModel.Connector);

            if (info != null) {
                UpdateReferences(connector, info);
                viewModel.UpdateEndPointsOnServer(info, thumbName);
            }
        }

        /// <summary>
        /// For a node port, the last active port becomes that port's model. For a connector port,
        /// it becomes the instance found on the dock port's owning node by dock ID. Any other port
        /// type leaves it unchanged.
        /// </summary>
        private void SetSelectedPortTypeValue(IPort port) {
            switch (port) {
                case INodePort node: {
                    var nodePort = (SimPortViewModel)node;
                    SetLastActivePort(nodePort.Port);
                    break;
                }
                case IConnectorPort connectorPort: {
                    var owner = (IModelReferenceViewModel)((IDockPort)connectorPort.Connector).Node;
                    Extensions.ThrowIfNullArgument(owner, nameof(owner));
                    SetLastActivePort(owner.GetDockPortInstance(((IDockPort)connectorPort.Connector).ID));
                    break;
                }
            }
        }

        /// <summary>
        /// Stored on the flowsheet's ConnectionData, so it is shared with everything else that
        /// reads that flowsheet's connection data.
        /// </summary>
        public void SetLastActivePort(IPortInstance port) {
            attachedViewModel.Flowsheet.ConnectionData().LastActivePort = port;
        }

        /// <summary>
        /// Several canvas nodes can reference the same model; they are matched by reference
        /// equality with the port's owner. On each node, the matching port view model may be
        /// absent, in which case it is skipped.
        /// </summary>
        private void ResetPortAvailability(INotifyPropertyChanged targetPort) {
            if (targetPort is IBasePortViewModel vm) {
                var modelReferenceViewModels = ((IEnumerable)attachedCanvas.Nodes).OfType<IModelReferenceViewModel>().Where(a => a.Model == (IModel)vm.Port.Owner);
                foreach (var modelReferenceViewModel in modelReferenceViewModels) {
                    var port = (IBasePortViewModel)modelReferenceViewModel.Ports.FirstOrDefault(a => ((IBasePortViewModel)a).Port == vm.Port);

                    port?.SetPortVisibility();
                }
            }
        }

        /// <summary>
        /// Uses the same node and port lookup as ResetPortAvailability, but marks the port as
        /// available during a connection change.
        /// </summary>
        private void SetPortAvailableForConnection(INotifyPropertyChanged targetPort) {
            if (targetPort is IBasePortViewModel vm) {
                var modelReferenceViewModels = ((IEnumerable)attachedCanvas.Nodes).OfType<IModelReferenceViewModel>().Where(a =>
                    a.Model == (IModel)vm.Port.Owner);
                foreach (var modelReferenceViewModel in modelReferenceViewModels) {
                    var port = (IBasePortViewModel)modelReferenceViewModel.Ports.FirstOrDefault(a => ((IBasePortViewModel)a).Port == vm.Port);

                    port?.SetIsAvailableWhileConnectionChange();
                }
            }
        }

        /// <summary>
        /// Nothing happens until the drag completes. After that, a null connector throws, and
        /// connectors that are not ISimConnectorViewModel are ignored.
        /// </summary>
        internal static void ConnectorEditingChanged(DragState dragState, IConnector connector) {
            if (dragState != DragState.Completed) {
                return;
            }

            Extensions.ThrowIfNullArgument(connector, nameof(connector));

            if (connector is ISimConnectorViewModel connectorViewModel && connectorViewModel.RequiresIntermediatePoints()) {
                connectorViewModel.UpdateSegmentsFromPointsIfRequired(connectorViewModel.GetIntermediatePoints());
            }
        }

        internal static void ConnectorAdded(IConnector connector) {
            if (connector is SimConnectorViewModel connectorViewModel && connectorViewModel.Segments != null) {
                connectorViewModel.LoadSegmentsFromPoints();
            }
        }

        /// <summary>
        /// Only a SimConnectorPortViewModel source is looked up. Its dock ID text is compared,
        /// ignoring case, with "Owner.Name" for each port instance of the owning model; for
        /// example, "Pump1.Inlet" matches port Inlet owned by Pump1. Any other source port, or no
        /// match, returns null.
        /// </summary>
        private static ConnectionModelConfiguration GetConnectionModelConfigurationForMultiport(IConnector connector) {
            ConnectionModelConfiguration connectionModelConfiguration = null;
            var dockportId = string.Empty;
            IModel dataModelOwner = null;

            if (connector.SourcePort is SimConnectorPortViewModel viewModel) {
                dockportId = ((IDockPort)viewModel.Connector).ID.ToString();
                dataModelOwner = ((IModelReferenceViewModel)((IDockPort)viewModel.Connector).Node).Model;
            }

            var simPort = dataModelOwner?.PortInstances.FirstOrDefault(
                port => $"{port.Owner.Name}.{port.Name}".Equals(dockportId, StringComparison.OrdinalIgnoreCase));

            if (simPort != null) {
                connectionModelConfiguration = GetConnectionModelConfiguration(dataModelOwner.Sim, simPort.FullModelType);
            }

            return connectionModelConfiguration;
        }

        /// <summary>
        /// Returns the first connection model whose PortFullName matches ignoring case and whose
        /// ConfiguredModel is not the literal "[None]", or null if there is none.
        /// </summary>
        private static ConnectionModelConfiguration GetConnectionModelConfiguration(ISimulation sim, string portFullModelType) {
            return sim.ConnectionModels
                        .FirstOrDefault(item => item.PortFullName.Equals(portFullModelType, StringComparison.OrdinalIgnoreCase) &&
                                                item.ConfiguredModel != "[None]");
        }

        /// <summary>
        /// Relies on Initialize having run, since attachedCanvas is dereferenced. After this call,
        /// handlers that use the canvas or view model can no longer work.
        /// </summary>
        public void Dispose() {
            attachedCanvas.ObjectDrawnCommand = null;
            attachedCanvas.DragEnterCommand = null;
            attachedCanvas = null;
            attachedViewModel = null;
        }
    }
}
