/*
 * Links the ports of a model to the port connectors (waypipes) owned by its parent model, and
 * compiles those connectors. SearchConnectorAndConnect sends each port that has no connector name
 * to ConnectToConnector, which tests the port's key against every connector's From and To keys. A
 * match stores the connector name on the port; when the connector validates, it is reconnected and
 * its fluid types, parameters and variables are recompiled. The compile methods fill a connector's
 * kernel dictionaries from its From port and reconcile its Connection children. Existing
 * connection names are collected first, each needed connection is found or created and struck from
 * that list, and the leftovers are deleted and reported to the WorkInProgress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static class ModelConnectorMethods
    {
        #region compile actions on waypipes

        /// <summary>
        /// Searches the connector and makes a connection to other ports.
        /// </summary>
        /// <param name="model">The connected port ModelInstance.</param>
        public static void SearchConnectorAndConnect(ModelBase model)
        {
            // Only a model owned by a ModelBase is linked, since the connectors searched belong to
            // that owner.
            var parentModel = model.Owner as ModelBase;
            if (parentModel == null)
            {
                // A model without such an owner is left unchanged.
                return;
            }
            foreach (PortInstance port in model.PortInstanceDictionary.OfType<PortInstance>())
            {
                // Ports that already have a connector name are skipped, so a second run does not
                // rematch them.
                if (string.IsNullOrEmpty(port.ConnectorName))
                {
                    ConnectToConnector(model, port, parentModel, model);
                }
            }
        }

        /// <summary>
        /// Connects to connector.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="port">The port.</param>
        /// <param name="parentModel">The parent model.</param>
        /// <param name="modelSource">The modelSoruce contains name of the model in memory for simulations, and containing macro model for macro elements.</param>
        public static void ConnectToConnector(ModelBase model, PortInstance port, ModelBase parentModel, ISimObject modelSource)
        {
            // The key is built from modelSource rather than model: for a macro element the
            // instance name differs from the name the connectors refer to.
            var portName = GetPortName(port, modelSource);
            //For MacroElement, the name of the model instance is not equal to modelName, so the modelName is passed to the function.
            foreach (PortConnector submodelConnector in parentModel.ModelConnectorDictionary)
            {
                // Every connector is tested. If several match, each one overwrites the port's
                // connector name, so the last match in dictionary order is kept.
                ConnectToConnectorEach(model, port, parentModel, submodelConnector, portName);
            }
        }

        private static RelativeKey GetPortName(ModelBase port, ISimObject modelSource)
        {
            // The key combines the source's owner, the source's name and the port name, and is
            // compared by equality with the connector's end keys.
            return new RelativeKey(modelSource.Owner, modelSource.Name, port.Name);
        }

        private static void ConnectToConnectorEach(ModelBase model, PortInstance port, ModelBase parentModel,
                                                          PortConnector submodelConnector, RelativeKey portName)
        {

            #region Resolve either unpaired waypipe or waypipe with name mismatch

            // An inward port is first tested against the To end. Any port that fails that test,
            // inward or not, is then tested against the From end. A connector matching neither end
            // is left alone. On a match, the port stores that end's relative path as its connector
            // name.
            if (port.Direction == DirectionType.FromOutsideToInside &&
                Equals(submodelConnector.ToPort, portName))
            {
                port.ConnectorName = submodelConnector.ToPort.RelativePath;
            }
            else if (Equals(submodelConnector.FromPort, portName))
            {
                port.ConnectorName = submodelConnector.FromPort.RelativePath;
            }
            else
                return;

            #endregion

            #region After creating a hidden model, connect hidden model's ports to other ports

            //Rewire the ports (hidden models) and port connectors, and recompute the ports' metadata for rule statements compilation.
            if (submodelConnector.ValidatePort())
            {
                // The key is rebuilt relative to the parent model from the connector's From path,
                // and the overload below resolves it among the model's submodels.
                ModelConnectorMethods.ReconnectPortConnector(model,
                    new RelativeKey(parentModel, submodelConnector.FromPort.RelativePath), submodelConnector);
            }

            #endregion
        }
        #endregion

        private static void ReconnectPortConnector(ModelBase model, RelativeKey key, PortConnector submodelConnector)
        {
            // The connector is rewired only when that name resolves to a submodel that is a
            // ModelBase owned by a ModelBase; otherwise nothing happens.
            if (model.PrimaryKeyDictionary.TryGetValueFromSubmodelName(key.NameKey, out ISimObject networkModel))
                if (networkModel is ModelBase modelBase && modelBase.Owner is ModelBase )
                    ModelConnectorMethods.ReconnectPortConnector(submodelConnector);
        }

        /// <summary>
        /// Reconnect the port connector.
        /// </summary>
        /// <param name="connector">The port connector.</param>
        public static void ReconnectPortConnector(PortConnector connector)
        {
            // Both ends must resolve to port models before anything changes, so a half-resolved
            // connector keeps its current links; the built names are discarded.
            if (!TryGetPortName(connector, connector.FromPort, out _))
            {
                return;
            }

            if (!TryGetPortName(connector, connector.ToPort, out _))
            {
                return;
            }

            // Waypipe business rule: For connector's ports to be reconnected, metadata needs recomputation.
            connector.Disconnect();
            // After the links are rebuilt, fluid types are compiled first, then the parameters and
            // variables that are compiled for that fluid type.
            connector.Connect(false, false);
            ModelCompileMethods.CompileFluidTypes(connector);
            ModelCompileMethods.CompileParametersVariablesForFluidType(connector);
        }

        /// <summary>
        /// Connects to port connector.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="port">The port.</param>
        /// <param name="newModel">The new model.</param>
        public static void ConnectToConnectorFromConnectorName(ModelBase model, PortInstance port, ISimObject newModel)
        {
            // The connector is found by the port's stored connector name under this model's key,
            // and only a NetworkLink connector is changed. An outward port becomes the From end
            // and any other port the To end, keyed by the new model's owner and name.
            var submodelConnectorName = new PrimaryKey(model.PrimaryKey, port.ConnectorName);
            if (model.PrimaryKeyDictionary.TryGetValueFromSubmodelName(submodelConnectorName, out ISimObject submodel))
                if (submodel is PortConnector submodelConnector &&
                    submodelConnector.Implementation == ModelImplementationType.NetworkLink)
                    if (port.Direction == DirectionType.FromInsideToOutside)
                    {
                        submodelConnector.FromPort = new RelativeKey(newModel.Owner, newModel.Name, port.Name);
                    }
                    else
                        submodelConnector.ToPort = new RelativeKey(newModel.Owner, newModel.Name, port.Name);
        }

        /// <summary>
        /// Removes the connector's children.
        /// </summary>
        /// <param name="portConnector">The port connector.</param>
        public static void RemoveConnectorChildren(PortConnector portConnector)
        {
            // Removing the children amounts to disconnecting the connector.
            portConnector.Disconnect();
        }

        /// <summary>
        /// Disconnect the waypipe's ports and disconnect the waypipe from ports.
        /// </summary>
        /// <param name="portConnector">The waypipe.</param>
        public static void DisconnectPortsAndPortConnector(PortConnector portConnector)
        {
            // Each end is handled separately: when it resolves to a PortInstance, the port drops
            // this connector and its Revision rises by one. The connector is disconnected last
            // even when neither end resolved.
            if (portConnector.FromPort != null)
            {
                var fromPort = portConnector.FromPort.SimObject as PortInstance;
                if (fromPort != null)
                {
                    fromPort.DisConnect(portConnector);
                    fromPort.Revision += 1;
                }
            }

            if (portConnector.ToPort != null)
            {
                var toPort = portConnector.ToPort.SimObject as PortInstance;
                if (toPort != null)
                {
                    toPort.DisConnect(portConnector);
                    toPort.Revision += 1;
                }
            }

            portConnector.Disconnect();
        }

        /// <summary>
        /// Compiles the port connector variables.
        /// </summary>
        /// <param name="modelConnector">The model connector.</param>
        /// <param name="work">The work.</param>
        public static void CompilePortConnectorVariables(PortConnector modelConnector, WorkInProgress work)
        {
            // The From port model's VariableDictionary is used only when the connector sits inside
            // a ModelBase and that end resolves to a ModelBase. Any other case gets a new empty
            // dictionary, and work is not read.
            if (modelConnector.Owner is ModelBase && modelConnector.FromPort != null)
            {
                if (modelConnector.FromPort.SimObject is ModelBase model)
                {
                    modelConnector.Kernel.VariableDictionary = model.VariableDictionary;
                    return;
                }
            }

            modelConnector.Kernel.VariableDictionary = new SimObjectDictionary<IVariableInstance>();
        }

        /// <summary>
        /// Compiles the port connection parameters.
        /// </summary>
        /// <param name="portConnector">The port connector.</param>
        /// <param name="work">The work.</param>
        public static void CompilePortConnectorParameters(PortConnector portConnector, WorkInProgress work)
        {
            // Parameters follow the same rule as variables, with the same empty-dictionary
            // fallback.
            if (!(portConnector.Owner is ModelBase) || portConnector.FromPort == null)
            {
                portConnector.Kernel.ParameterDictionary = new SimObjectDictionary<IParameterInstance>();
            }
            else
            {
                if (!(portConnector.FromPort.SimObject is ModelBase model))
                {
                    portConnector.Kernel.ParameterDictionary = new SimObjectDictionary<IParameterInstance>();
                }
                else
                {
                    portConnector.Kernel.ParameterDictionary = model.ParameterDictionary;
                }
            }
        }

        /// <summary>
        /// Compiles the port connector connections.
        /// </summary>
        /// <param name="portConnector">The port connector.</param>
        /// <param name="work">The work.</param>
        public static void CompilePortConnectorConnections(PortConnector portConnector, WorkInProgress work)
        {
            // Each of the three guards clears every existing connection and reports it as removed:
            // no ModelBase owner, a missing end, or an end that does not resolve to a ModelBase.
            if (!(portConnector.Owner is ModelBase))
            {
                RemoveAllConnections(portConnector, work);
                return;
            }

            if (portConnector.FromPort == null ||
                portConnector.ToPort == null)
            {
                RemoveAllConnections(portConnector, work);
                return;
            }

            if (!(portConnector.FromPort.SimObject is ModelBase fromPort) ||
                !(portConnector.ToPort.SimObject is ModelBase toPort))
            {
                RemoveAllConnections(portConnector, work);
                return;
            }

            // The names are captured before reconciling. Each connection found or created below
            // strikes its name, so the names left at the end are stale.
            List<string> existingConnectionNames = GetExistingConnectionNames(portConnector);


            // For a connection model, the link runs through its hidden referenced model: From port
            // to the hidden inward port, then the hidden outward port to the To port. With no
            // referenced instance or no single matching pair, the connector is only disconnected
            // and its connections stay as they are.
            if (portConnector is IConnectionModel connectionModel)
            {
                ModelBase connectionModelInstance = (ModelBase)connectionModel.ReferencedModelInstance;
                if (connectionModelInstance == null)
                {
                    portConnector.Disconnect();
                    return;
                }

                string portType = GetPortType(fromPort);
                Tuple<PortInstance, PortInstance> matchingPorts = FindSingleCompatiblePortForConnectionModelType(connectionModelInstance, portType);
                if (matchingPorts == null)
                {
                    portConnector.Disconnect();
                    return;
                }

                PortInstance hiddenConnectionModelFromPort = matchingPorts.Item1;
                PortInstance hiddenConnectionModelToPort = matchingPorts.Item2;
                CreateParamVarConnectionIfNotExist(portConnector, work, fromPort, hiddenConnectionModelFromPort,
                    existingConnectionNames);
                CreateParamVarConnectionIfNotExist(portConnector, work, hiddenConnectionModelToPort, toPort,
                    existingConnectionNames);
            }
            else
            {
                // A plain connector links the From port straight to the To port.
                CreateParamVarConnectionIfNotExist(portConnector, work, fromPort, toPort,
                    existingConnectionNames);
            }

            // Whatever names were not struck above are deleted here.
            AddRemovedItems(portConnector, work, existingConnectionNames);
        }

        private static string GetPortType(ModelBase fromPort)
        {
            // A From port without a type key gives an empty type, which matches only hidden ports
            // whose key's OriginalKey is empty.
            if (fromPort.ModelTypePrimaryKey == null)
            {
                return string.Empty;
            }

            return fromPort.ModelTypePrimaryKey.OriginalKey;
        }

        private static void AddRemovedItems(PortConnector portConnector, WorkInProgress work, List<string> existingConnectionNames)
        {
            foreach (var connectionName in existingConnectionNames)
            {
                // A stale name is deleted only if it still names a Connection child. The deletion
                // gets a fresh WorkInProgress, while the shared work just records the removal.
                if (portConnector.TryGetChildByName(connectionName, out ISimObject removedItem))
                {
                    if (removedItem is Connection connection)
                    {
                        ModelCompileMethods.DeleteChildFromDictionary(portConnector, new WorkInProgress(), new List<ISimObject> { connection });
                        work.AddRemovedItem(connection);
                    }
                }
            }
        }

        private static List<string> GetExistingConnectionNames(PortConnector portConnector)
        {
            return portConnector.ConnectionDictionary.Select(v => v.Name).ToList();
        }

        /// <summary>
        /// If single compatible ports are found, returns them, else returns null.
        /// </summary>
        public static Tuple<PortInstance, PortInstance> FindSingleCompatiblePortForConnectionModelType(ModelBase hiddenModel, string portType)
        {
            // Ports match when their type's OriginalKey equals portType; ports with any other
            // direction are ignored. For example, one matching inward and one matching outward
            // port give the pair (inward, outward).
            PortInstance fromPort = null;
            PortInstance toPort = null;

            foreach (ModelBase portCandidate in hiddenModel.PortInstanceDictionary)
            {
                if (portCandidate.ModelTypePrimaryKey != null && portCandidate.ModelTypePrimaryKey.OriginalKey == portType)
                {
                    if (portCandidate.Direction == DirectionType.FromOutsideToInside)
                    {
                        if (fromPort != null)
                        {
                            // A second matching inward port makes the choice ambiguous, so the
                            // search stops with null.
                            Debug.Print("FromPort is !null when looking for a port. Found port {0}. Otherport is {1}.", ((PortInstance)portCandidate).TagName, fromPort.TagName);
                            return null;
                        }
                        else
                        { 
                            fromPort = (PortInstance)portCandidate;
                        }
                    }
                    else if (portCandidate.Direction == DirectionType.FromInsideToOutside)
                    {
                        if (toPort != null)
                        {
                            // The same applies to a second matching outward port.
                            Debug.Print("ToPort is !null when looking for a port. Found port {0}. Otherport is {1}.",
                                ((PortInstance)portCandidate).TagName, toPort.TagName);
                            return null;
                        }
                        else
                            toPort = (PortInstance)portCandidate;
                    }
                }
            }
            // If either direction had no match, the result is null as well.
            if (fromPort != null && toPort != null)
                return new Tuple<PortInstance, PortInstance>(fromPort, toPort);
            else
            {
                Debug.Print("PortConnector is found without any port compatible.");
                return null;
            }
        }

        private static bool TryGetPortName(PortConnector connector, RelativeKey portKey, out string fromPortName)
        {
            // On success the name is the owner name, a dot and the original submodel last name;
            // owner A with last name B gives A.B.
            ModelBase model = ModelUpdateMethods.GetPortFromFlowsheetName(connector, portKey);

            if (model == null)
            {
                fromPortName = string.Empty;
                return false;
            }

            fromPortName = model.Owner.Name + "." + model.OriginalSubmodelLastName;
            return true;
        }

        private static void CreateParamVarConnectionIfNotExist(PortConnector portConnector, WorkInProgress work, ModelBase fromPort, ModelBase toPort, List<string> existingConnectionNames)
        {
            CreateParameterConnectionsIfNotExisting(portConnector, work, fromPort, toPort, existingConnectionNames);

            CreateVariableConnectionsIfNotExisting(portConnector, work, fromPort, toPort, existingConnectionNames);
        }

        private static void CreateParameterConnectionsIfNotExisting(PortConnector portConnector, WorkInProgress work, ModelBase fromPort, ModelBase toPort, List<string> existingConnectionNames)
        {
            // One Parameter connection is wanted for each parameter of the From port, linking it
            // to the parameter of the same name on the To port. The To side is not checked for
            // that name.
            foreach (IParameterInstance parameterInFromPort in fromPort.ParameterDictionary)
            {
                CreateParameterConnectionsIfNotExistingEach(portConnector, work, fromPort, toPort,
                    existingConnectionNames, parameterInFromPort);
            }
        }

        private static void CreateParameterConnectionsIfNotExistingEach(PortConnector portConnector, WorkInProgress work, ModelBase fromPort, ModelBase toPort, List<string> existingConnectionNames, IParameterInstance parameterInFromPort)
        {
            var connectionFrom = new RelativeKey(fromPort, parameterInFromPort.Name);
            var connectionTo = new RelativeKey(toPort, parameterInFromPort.Name);

            // Only a parameter connection whose two name keys both match counts as existing, so a
            // variable connection with the same ends does not.
            Connection paramConnection = GetParamConnection(portConnector, connectionFrom, connectionTo);
            if (paramConnection == null)
            {
                paramConnection = portConnector.AddConnection(null, "Parameter", connectionFrom, connectionTo);
                work.AddNewItem(paramConnection);
            }

            //Remove the found connection from old connections.
            existingConnectionNames.RemoveAll(paramConn => paramConn.Equals(paramConnection.Name, StringComparison.OrdinalIgnoreCase));
        }

        private static Connection GetParamConnection(PortConnector portConnector, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            // The first matching connection in dictionary order is returned, or null when none
            // matches.
            return portConnector.ConnectionDictionary.FirstOrDefault(c => c.IsParameterConnection &&
                                                                          c.ConnectionFrom.NameKey.Equals(connectionFrom.NameKey) &&
                                                                          c.ConnectionTo.NameKey.Equals(connectionTo.NameKey));
        }

        private static void CreateVariableConnectionsIfNotExisting(PortConnector portConnector, WorkInProgress work, ModelBase fromPort, ModelBase toPort, List<string> existingConnectionNames)
        {
            // Variables are handled like parameters, with Variable connections to the same name on
            // the To port.
            foreach (IVariableInstance variableInFromPort in fromPort.VariableDictionary)
            {
                CreateVariableConnectionsIfNotExistingEach(portConnector, work, fromPort, toPort,
                    existingConnectionNames, variableInFromPort);
            }
        }

        private static void CreateVariableConnectionsIfNotExistingEach(PortConnector portConnector, WorkInProgress work, ModelBase fromPort, ModelBase toPort, List<string> existingConnectionNames, IVariableInstance variableInFromPort)
        {
            var connectionFrom = new RelativeKey(fromPort, variableInFromPort.Name);
            var connectionTo = new RelativeKey(toPort, variableInFromPort.Name);

            Connection varConnection = GetVarConnection(portConnector, connectionFrom, connectionTo);
            if (varConnection == null)
            {
                varConnection = portConnector.AddConnection(null, "Variable", connectionFrom, connectionTo);
                work.AddNewItem(varConnection);
            }

            //Remove the found connection from old connections.
            RemoveAll(existingConnectionNames, varConnection);

            // This runs after the port-to-port link for each variable.
            CreateVariableConnectionsInvolvingConnectorVariableIfNotExisting(portConnector, work, existingConnectionNames, variableInFromPort, connectionFrom);
        }

        private static void CreateVariableConnectionsInvolvingConnectorVariableIfNotExisting(PortConnector portConnector, WorkInProgress work, List<string> existingConnectionNames, IVariableInstance variableInFromPort, RelativeKey connectionFrom)
        {
            // Only an InternalPortConnector gets this extra connection, from the From port
            // variable to the connector's own variable of the same name. Its name is struck from
            // the stale list like the others.
            if (portConnector is InternalPortConnector)
            {
                var connectorVariableConnectionTo = new RelativeKey(portConnector, variableInFromPort.Name);
                var varConnection = GetVarConnection(portConnector, connectionFrom, connectorVariableConnectionTo);
                if (varConnection == null)
                {
                    varConnection = portConnector.AddConnection(null, "Variable",
                        connectionFrom, connectorVariableConnectionTo);
                    work.AddNewItem(varConnection);
                }

                //Remove the found connection from old connections.
                RemoveAll(existingConnectionNames, varConnection);
            }
        }

        private static void RemoveAll(List<string> existingConnectionNames, Connection varConnection)
        {
            // Names compare case-insensitively, so a kept connection named pc1 also removes a
            // stale entry PC1.
            existingConnectionNames.RemoveAll(varConn => varConn.Equals(varConnection.Name, StringComparison.OrdinalIgnoreCase));
        }

        private static Connection GetVarConnection(PortConnector portConnector, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            return portConnector.ConnectionDictionary.FirstOrDefault(c => c.IsVariableConnection &&
                                                                          c.ConnectionFrom.NameKey.Equals(connectionFrom.NameKey) &&
                                                                          c.ConnectionTo.NameKey.Equals(connectionTo.NameKey));
        }
        private static void RemoveAllConnections(ModelBase model, WorkInProgress work)
        {
            // The loop walks a ToList snapshot because RemoveChild changes the dictionary during
            // the loop.
            foreach (Connection connection in model.ConnectionDictionary.ToList())
            {
                model.RemoveChild(connection);
                work.AddRemovedItem(connection);
            }
        }
    }
}
