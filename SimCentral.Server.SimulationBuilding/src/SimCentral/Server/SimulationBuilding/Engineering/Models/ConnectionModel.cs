/*
 * Links two external ports through a hidden two-port model instance. Parameters and variables flow
 * from the from-port into the instance's input, and from its output on to the to-port. Connect
 * drives the full path: it checks the ports, validates the instance through ValidateCompatibility,
 * wires both legs and binds the connections unless a bulk connect is running. When only one side
 * can be used, ConnectPartially wires just that side, gated by CanConnectPartially and by the
 * FromPortReset and ToPortReset flags that Connect clears on each call. The reset, disconnect and
 * rename paths release the hidden instance's ports or rewrite the stored connection keys.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;

    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using static SimCentral.Server.SimulationBuilding.Engineering.Models.ModelConnectorMethods;

    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// Connection model is use to exchange information between two models (instances)
    /// </summary>
    [Obsolete("This is legacy implementation, use NewCode.ConnectorModel")]
    public class ConnectionModel : PortConnector, IConnectionModel
    {
        /// <summary>
        /// Hidden instance whose single input and output ports carry the link. It stays null when
        /// the two-argument constructor is used, and then Connect and CanConnectPartially return
        /// false until the property is set.
        /// </summary>
        private IModelInstance referencedModelInstance;

        /// <summary>
        /// When set, ConnectPartially skips wiring the from side. CanConnectPartially counts it as
        /// a reason to attempt a partial connect only when both ports exist. Connect clears it on
        /// each call.
        /// </summary>
        public bool FromPortReset { get; set; }

        /// <summary>
        /// When set, ConnectPartially skips wiring the to side, and on its own it makes
        /// CanConnectPartially return true. Connect clears it on each call.
        /// </summary>
        public bool ToPortReset { get; set; }

        public string OldInputConnectorName { get; set; }

        public string OldOutputConnectorName { get; set; }

        public Dictionary<string, string> OutConnectorStrings { get; set; }

        public Dictionary<string, double> OutConnectorDouble { get; set; }

        public ConnectionModel(IFlowsheet flowsheet, string name, IModelInstance referencedModelInstance)
            : base(flowsheet, name)
        {
            this.referencedModelInstance = referencedModelInstance;
            // Both the constructor and the setter flag the instance as hidden, so any instance
            // stored through them is marked that way.
            this.referencedModelInstance.IsHiddenModel = true;
        }

        public ConnectionModel(Flowsheet flowsheet, string name)
            : base(flowsheet, name)
        {
        }

        [NotNull]
        public IModelInstance ReferencedModelInstance
        {
            get
            {
                return this.referencedModelInstance;
            }

            set
            {
                // The value goes through ThrowIfNullArgument before it replaces the stored
                // instance.
                value.ThrowIfNullArgument(nameof(this.ReferencedModelInstance));
                this.referencedModelInstance = value;
                this.referencedModelInstance.IsHiddenModel = true;
            }
        }


        /// <summary>
        /// Connects the streams into the model instance/template model.
        /// If ports are not compatible, they will be connected partially.
        /// </summary>
        /// <param name="isBulkConnectInProgress">Should broaden port compatibility for bulk connect</param>
        public override bool Connect(bool isBulkConnectInProgress = false, bool isForExpandingInternalPort = false)
        {
            // The flags are cleared first, so a reset recorded before this call cannot block the
            // partial wiring reached from the invalid-ports branch below.
            this.FromPortReset = false;
            this.ToPortReset = false;
            if (this.referencedModelInstance == null)
            {
                return false;
            }

            var fromPort = this.GetFromPort();
            var toPort = this.GetToPort();
            // When a port is missing or invalid, only the present one's model type key is checked
            // against the hidden instance, with the from side checked first. A port with no
            // primary key is checked with an empty key. A compatible port leads to a partial
            // connect, but the method still returns false because the link is incomplete.
            if (!ArePortsValid(fromPort, toPort))
            {
                if (fromPort != null)
                {
                    var key = fromPort.ModelTypePrimaryKey != null ?
                       fromPort.ModelTypePrimaryKey.OriginalKey :
                       string.Empty;
                    if (ModelConnectorMethods.FindSingleCompatiblePortForConnectionModelType(
                        (ModelBase)this.referencedModelInstance, key) == null)
                    {
                        return false;
                    }
                }
                else if (toPort != null)
                {
                    var key = toPort.ModelTypePrimaryKey != null ?
                       toPort.ModelTypePrimaryKey.OriginalKey :
                       string.Empty;
                    if (ModelConnectorMethods.FindSingleCompatiblePortForConnectionModelType(
                        (ModelBase)this.referencedModelInstance, key) == null)
                    {
                        return false;
                    }
                }

                // If both ports are null, the checks above are skipped and ConnectPartially
                // returns early through CanConnectPartially, so nothing is wired.
                this.ConnectPartially();
                return false;
            }

            var modelTypePrimaryKey = fromPort.ModelTypePrimaryKey != null ?
                fromPort.ModelTypePrimaryKey.OriginalKey :
                string.Empty;
            // The instance must pass ValidateCompatibility and also expose a port compatible with
            // the from-port's key. Otherwise both external ports and their matching hidden ports
            // are disconnected.
            PortInstance inPort;
            PortInstance outPort;

            //this will validate that the connection model type is of the 2 port type
            if (!this.ValidateCompatibility(isBulkConnectInProgress, out inPort, out outPort) 
                || ModelConnectorMethods.FindSingleCompatiblePortForConnectionModelType(
                (ModelBase)this.referencedModelInstance, modelTypePrimaryKey) == null)
            {
                FreePortsIfIncompatible(fromPort, toPort);
                return false;
            }

            // From here the connector counts as connected and both external ports carry its name.
            // CanConnectPartially compares ConnectorName with this name later on.
            this.alreadyConnected = true;

            fromPort.ConnectorName = this.Name;
            toPort.ConnectorName = this.Name;

            if (inPort == null || outPort == null)
            {
                return false;
            }

            // Parameters and variables are added from the from-port only, then copied along two
            // legs: from-port into the hidden input, and hidden output into the to-port.
            this.AddParameters(fromPort);
            this.AddParameterConnections(fromPort, inPort, isForExpandingInternalPort);
            this.AddParameterConnections(outPort, toPort, isForExpandingInternalPort);

            this.AddVariables(fromPort);
            this.AddVariableConnections(fromPort, inPort);
            this.AddVariableConnections(outPort, toPort);

            // Both hidden ports are marked as connected under this connector's name.
            inPort.Connect(this.Name, true);
            outPort.Connect(this.Name, true);

            // During a bulk connect binding is skipped, so the connections added here stay unbound
            // after this call.
            if (!isBulkConnectInProgress)
            {
                this.BindConnections(false);
            }

            return true;
        }

        public override void Disconnect()
        {
            // After the base disconnect, a partial reconnect is attempted, so a side that still
            // qualifies under CanConnectPartially is wired again.
            base.Disconnect();
            this.ConnectPartially();
        }

        private void ConnectPartially()
        {
            PortInstance fromPort, toPort;
            if (!CanConnectPartially(out fromPort, out toPort))
            {
                return;
            }

            PortInstance inPort, outPort;

            // The return value is ignored. Whichever hidden input or output was found is used, and
            // a null one just skips its side.
            this.ValidateCompatibility(false, out inPort, out outPort);

            this.alreadyConnected = true;

            // At most one side is wired, and the from side wins when both qualify. A side is
            // skipped when its reset flag is set or when the external port's model type differs
            // from the hidden port's.
            if (fromPort != null && inPort != null && !this.FromPortReset && AreModelTypesEqual(fromPort, inPort))
            {
                fromPort.ConnectorName = this.Name;
                this.AddParameters(fromPort);
                this.AddParameterConnections(fromPort, inPort, false);

                this.AddVariables(fromPort);
                this.AddVariableConnections(fromPort, inPort);

                inPort.Connect(this.Name, true);
            }
            else if (toPort != null && outPort != null && !this.ToPortReset && AreModelTypesEqual(toPort, outPort))
            {
                toPort.ConnectorName = this.Name;
                // On this side, parameters and variables are taken from the hidden output rather
                // than from the external port.
                this.AddParameters(outPort);
                this.AddParameterConnections(outPort, toPort, false);
                this.AddVariables(outPort);
                this.AddVariableConnections(outPort, toPort);

                outPort.Connect(this.Name, true);
            }

            // Binding runs even when neither branch wired anything.
            this.BindConnections(false);
        }

        private bool CanConnectPartially(out PortInstance fromPort, out PortInstance toPort)
        {
            fromPort = this.GetFromPort();
            toPort = this.GetToPort();

            if (this.referencedModelInstance == null || this.MarkToBeDeleted)
            {
                return false;
            }

            // Because && binds tighter than ||, ToPortReset alone returns true, whereas
            // FromPortReset counts only when both ports exist.
            if ((fromPort != null && toPort != null && this.FromPortReset) || this.ToPortReset)
            {
                return true;
            }

            // Otherwise a partial connect needs exactly one port, whose model type is not deleted
            // and whose ConnectorName already equals this connector's name. For example, a lone
            // to-port named for another connector returns false.
            if ((fromPort == null && toPort == null)
                || (fromPort != null && toPort != null)
                || (fromPort != null && fromPort.ModelTypeDeleted)
                || (toPort != null && toPort.ModelTypeDeleted)
                || (fromPort == null && toPort != null && toPort.ConnectorName != this.Name)
                || (fromPort != null && toPort == null && fromPort.ConnectorName != this.Name))
            {
                return false;
            }

            return true;
        }

        public override void ResetToPort(bool isPortElement)
        {
            base.ResetToPort(isPortElement);
            // The hidden instance's first non-multiple output port is released to match the reset
            // to-port.
            this.DisconnectReferencedModelPort(DirectionType.Output);
        }

        public override void ResetFromPort(bool isPortElement)
        {
            base.ResetFromPort(isPortElement);
            // The hidden instance's first non-multiple input port is released to match the reset
            // from-port.
            this.DisconnectReferencedModelPort(DirectionType.Input);
        }

        /// <summary>
        /// If a MultiPort Element is connected to a stream, that streams name
        /// is used to create the connection endpoints. This renames those
        /// endpoints to use a new stream name when the stream is renamed.
        /// </summary>
        /// <param name="newConnectorName">The new name of the stream.</param>
        public void RenameFromToMultiPortElementEndPoints(string newConnectorName)
        {
            // The hidden instance's name is passed as the old stream name to both endpoint resets.
            var oldStreamName = ((ISimObject)this.ReferencedModelInstance).Name;
            PortInstance fromMultiPortElement = null;
            PortInstance toMultiPortElement = null;

            var fromPort = GetPort(this.FromPort);
            if (fromPort != null && fromPort.IsPortElement)
            {
                fromMultiPortElement = fromPort;
                ResetFromMultiPortElementWhenStreamIsRenamed(oldStreamName, newConnectorName, fromMultiPortElement);
            }

            var toPort = GetPort(this.ToPort);
            if (toPort != null && toPort.IsPortElement)
            {
                toMultiPortElement = toPort;
                ResetToMultiPortElementWhenStreamIsRenamed(oldStreamName, newConnectorName, toMultiPortElement);
            }

            // Non-element sides stay null, so UpdateVariableParameterConnections leaves those ends
            // alone and returns at once when neither side is an element.
            this.UpdateVariableParameterConnections(fromMultiPortElement, toMultiPortElement);
        }

        public override void UpdateVariableParameterConnections(PortInstance fromMultiPortElement, PortInstance toMultiPortElement)
        {
            if (fromMultiPortElement == null && toMultiPortElement == null)
            {
                return;
            }

            foreach (var connection in this.ConnectionDictionary)
            {
                // The index is always the last level of the from key and is reused for the to key,
                // so both rewritten ends share it.
                var indexKey = connection.ConnectionFrom.NameKey.OriginalLevels.Last();
                // Only keys containing '[' are rebuilt, relative to the element's owner and name.
                // Keys without an index are kept.
                if (fromMultiPortElement != null
                    && connection.ConnectionFrom.NameKey.OriginalKey.Contains('['))
                {
                    connection.ConnectionFrom = new RelativeKey(fromMultiPortElement.Owner, fromMultiPortElement.Name, indexKey);
                }

                if (toMultiPortElement != null
                    && connection.ConnectionTo.NameKey.OriginalKey.Contains('['))
                {
                    connection.ConnectionTo = new RelativeKey(toMultiPortElement.Owner, toMultiPortElement.Name, indexKey);
                }
            }
        }
               
        /// <summary>
        /// Validates the compatibility. If there is a problem with the existing references to connection
        /// model type that means that number of inputs and outputs of the connection model type have changed. 
        /// In that case, the connection model type reference should be fixed and for that purpose reference
        /// will be returned even if model validation fails.
        /// </summary>
        /// <param name="isBulkConnectInProgress">if set to <c>true</c> [is bulk connect in progress].</param>
        /// <param name="inPort">The in port.</param>
        /// <param name="outPort">The out port.</param>
        private bool ValidateCompatibility(bool isBulkConnectInProgress, out PortInstance inPort, out PortInstance outPort)
        {
            ModelBase refModModb = (ModelBase)this.referencedModelInstance;
            inPort = null;
            outPort = null;

            // A missing template leaves tempModel null, which skips the template check below.
            refModModb.TryFindModelTemplate(out LmModelBase tempModel);

            // Rejection needs all four conditions: no bulk connect, simulation-level validation
            // not turned off, a template found, and that template not a connection model. In that
            // case both ports stay null.
            if (!isBulkConnectInProgress && !GetNoSimTemplateValidation(refModModb) && tempModel != null && !tempModel.IsConnectionModel)
            {
                return false;
            }

            // The first non-multiple input and output are taken; with several candidates,
            // enumeration order decides which one.
            inPort = (PortInstance)refModModb.PortInstanceDictionary.FirstOrDefault(p => !((PortInstance)p).IsMultiple && p.Direction == DirectionType.Input);
            outPort = (PortInstance)refModModb.PortInstanceDictionary.FirstOrDefault(p => !((PortInstance)p).IsMultiple && p.Direction == DirectionType.Output);
            return inPort != null && outPort != null;
        }

        private static bool GetNoSimTemplateValidation(ModelBase baseModel)
        {
            // The simulation sits two TopObject levels up. When either level is null, validation
            // stays on.
            var simulation = baseModel.TopObject?.TopObject;
            if (simulation != null)
            {
                return ((ISimulationInternal)simulation).NoConnectionModelTemplateValidation;
            }

            return false;
        }

        private void DisconnectReferencedModelPort(DirectionType portDirection)
        {
            if (this.referencedModelInstance != null)
            {
                // Same selection rule as ValidateCompatibility, so the port released here is the
                // one that Connect wires.
                var port = (PortInstance) ((ModelBase)this.referencedModelInstance).PortInstanceDictionary.FirstOrDefault(
                    p => !((PortInstance)p).IsMultiple && p.Direction == portDirection);
                if (port != null)
                {
                    port.DisConnect(this);
                }
            }
        }

        private void FreePortsIfIncompatible(PortInstance fromPort, PortInstance toPort)
        {
            // Each present external port is released together with its hidden counterpart: the
            // from-port with the input, the to-port with the output.
            if (fromPort != null)
            {
                fromPort.DisConnect(this);
                this.DisconnectReferencedModelPort(DirectionType.Input);
            }

            if (toPort != null)
            {
                toPort.DisConnect(this);
                this.DisconnectReferencedModelPort(DirectionType.Output);
            }
        }

        internal static bool AreModelTypesEqual([NotNull] IModelBase fromPort, [NotNull] IModelBase toPort)
        {
            // The comparison uses ==, so the result depends on how ModelType's type defines
            // equality.
            return fromPort.ModelType == toPort.ModelType;
        }
    }
}
