using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    ///     A model that connects two ports, thereby connecting build-in models together.
    /// </summary>
    [DebuggerDisplay("{Name} PortConnector From:{fromPort.RelativePath} To:{toPort.RelativePath}")]
    [Obsolete("ModelBase design is deprecated in perf, replace with usage of NewCode.Connector")]
    public class PortConnector : ModelBase, IPortConnector
    {
        private RelativeKey fromPort;
        private RelativeKey toPort;
        protected internal bool alreadyConnected = false;

        /// <summary>
        ///     Initializes a new instance of the PortConnector class.
        /// </summary>
        /// <param name="owner">  The owner. </param>
        /// <param name="name">   The name. </param>
        public PortConnector(ISimObject owner, string name)
            : base(owner, name, ModelImplementationType.PortConnector)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the PortConnector class.
        /// </summary>
        /// <param name="flowsheet">A flowsheet parent.</param>
        /// <param name="name">The name.</param>
        public PortConnector(Flowsheet flowsheet, string name)
            : base(flowsheet, name, ModelImplementationType.PortConnector)
        {
            // Equations are enabled only for connectors created directly under a flowsheet.
            AllowEquations = true;
        }

        /// <summary>
        ///     Initializes a new instance of the PortConnector class.
        /// </summary>
        /// <param name="owner">     The owner. </param>
        /// <param name="name">      The name. </param>
        /// <param name="source">    Source entity. </param>
        /// <param name="instantiate">      if set to <c>true</c> [instantiate]. </param>
        /// <param name="lightweight">if set to <c>true</c> [lightweight]. </param>
        public PortConnector(ISimObject owner, string name, LmModelBase source, bool instantiate, bool lightweight)
            : base(owner, name, source, ModelImplementationType.PortConnector, instantiate, lightweight)
        {
            // The model type key is cleared, and both ports are then set through the properties,
            // so the full setter logic runs during construction.
            ModelTypePrimaryKey = null;
            FromPort = source.FromPort;
            ToPort = source.ToPort;
        }

        /// <summary>
        ///     Initializes a new instance of the PortConnector class.
        /// </summary>
        /// <param name="owner">  The owner. </param>
        /// <param name="name">   The name. </param>
        /// <param name="source"> Source entity. </param>
        /// <param name="instantiate">   if set to <c>true</c> [instantiate]. </param>
        public PortConnector(ISimObject owner, string name, LmModelBase source, bool instantiate)
            : base(owner, name, source, ModelImplementationType.PortConnector, instantiate)
        {
            ModelTypePrimaryKey = null;
            FromPort = source.FromPort;
            ToPort = source.ToPort;
        }

        public PortConnector(ISimObject owner, string name, PortConnector source, bool instantiate)
            : base(owner, name, source, ModelImplementationType.PortConnector, instantiate)
        {
            ModelTypePrimaryKey = null;
            FromPort = source.FromPort;
            ToPort = source.ToPort;
        }

        /// <summary>
        ///     Gets or Sets the from port.
        /// </summary>
        /// <value> The from port. </value>
        public RelativeKey FromPort
        {
            get
            {
                return fromPort;
            }

            set
            {
                SetFromPort(value, updateConnectorName: true, updateConnectionCount: true);
            }
        }

        /// <summary>
        ///     Gets or Sets the to port.
        /// </summary>
        /// <value> The to port. </value>
        public RelativeKey ToPort
        {
            get
            {
                return toPort;
            }

            set
            {
                SetToPort(value, updateConnectorName: true, updateConnectionCount: true);
            }
        }

        /// <summary>
        ///     Called when SimIO diagram requests a change to the 
        ///     <see cref="ModelBase.GraphicalObjectsDictionary" />.
        /// </summary>
        /// <param name="doubleProperties">  </param>
        public override void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
        {
            // The flowsheet receives positions keyed only by the last segment, such as Left or
            // Top.
            var message = new Dictionary<string, double>();
            ParseEndPositions(message, doubleProperties);
            ((IFlowsheet)Owner).SetPortConnectorPositions(Name, "ParentCanvas", message, string.Empty, string.Empty);
        }
        
        /// <summary>
        /// Port connector belonging to flowsheet can be have different ports, if the port of the connector is flowsheet port associated to a child model. Which are Stream(s) and Utility(s) in Simio.
        /// If the Stream/Utility name is updated, we need to update the names of the Stream/Utility inside the multiport element.
        /// </summary>
        /// <param name="newConnectorName"></param>
        public void ResetFromToMultiPortElementEndPoints([NotNull]string newConnectorName)
        {
            // Multiport element renames only apply to connectors owned by a flowsheet. Other
            // owners are left unchanged.
            if (!(Owner is Flowsheet))
            {
                return;
            }

            // multiport element name has the following format stream1[utilityname]
            // where stream1 is the multiport element name and utilityname is the first generated port element names based on the 
            // number of utilities
            // generated based on port container multiport element definition.
            // example: Stream112[ShellSide]
            var oldConnectorName = Name;
            // The current Name is captured before any port is touched, because port element names
            // embed the connector name and are renamed from this old value.
            PortInstance fromMultiPortElement = null;
            PortInstance toMultiPortElement = null;
            
            var fromPortInstance = GetPort(FromPort);
            if (fromPortInstance != null)
            {
                fromPortInstance.ConnectorName = newConnectorName;
                if (fromPortInstance.IsPortElement)
                {
                    fromMultiPortElement = fromPortInstance;
                    // The port keeps its new connector name even when it is a port element. The
                    // element and the key are then renamed to match it.
                    ResetFromMultiPortElementWhenStreamIsRenamed(oldConnectorName, newConnectorName, fromMultiPortElement);
                }
            }

            var toPortInstance = GetPort(ToPort);
            if (toPortInstance != null)
            {
                toPortInstance.ConnectorName = newConnectorName;
                if (toPortInstance.IsPortElement)
                {
                    toMultiPortElement = toPortInstance;
                    ResetToMultiPortElementWhenStreamIsRenamed(oldConnectorName, newConnectorName, toMultiPortElement);
                }
            }

            UpdateVariableParameterConnections(fromMultiPortElement, toMultiPortElement);
        }

        public virtual void UpdateVariableParameterConnections(PortInstance fromMultiPortElement, PortInstance toMultiPortElement)
        {
            // With neither end a port element, the existing connection keys are still valid, so
            // nothing is rebuilt.
            if (fromMultiPortElement == null && toMultiPortElement == null)
            {
                return;
            }

            foreach (var childConnection in ConnectionDictionary)
            {
                // The last name level of ConnectionFrom is used for both ends. This holds because
                // connections are built with the same child name on each side. For example,
                // Stream007[ShellSide].T becomes Stream007[Stream008].T.
                var connectionFromLastLevel = childConnection.ConnectionFrom.NameKey.OriginalLevels.Last();
                if (fromMultiPortElement != null)
                {
                    childConnection.ConnectionFrom = new RelativeKey(fromMultiPortElement.Owner, fromMultiPortElement.Name, connectionFromLastLevel);
                }

                if (toMultiPortElement != null)
                {
                    childConnection.ConnectionTo = new RelativeKey(toMultiPortElement.Owner, toMultiPortElement.Name, connectionFromLastLevel);
                }
            }
        }

        /// <summary>
        /// Returns true when either end resolves to a port element. Unresolved ends count as not
        /// being elements.
        /// </summary>
        public bool IsFromOrToMultiportElement()
        {
            var fromPortInstance = GetPort(FromPort);
            if (fromPortInstance != null && fromPortInstance.IsPortElement)
            {
                return true;
            }
            var toPortInstance = GetPort(ToPort);
            if (toPortInstance != null && toPortInstance.IsPortElement)
            {
                return true;
            }

            return false;
        }

        public bool ValidatePort()
        {
            // The from side must be an Outlet and the to side an Inlet.
            var dir = DirectionType.Outlet;
            string msg;
            // CheckPort writes this connector's name onto every port that passes, even if a later
            // check here rejects the pair. The messages are not used.
            var evalFromPort = CheckPort(FromPort, dir, out msg);
            dir = DirectionType.Inlet;
            var evalToPort = CheckPort(ToPort, dir, out msg);
            if (!evalFromPort && !evalToPort)
            {
                return false;
            }

            if (!evalFromPort)
            {
                return false;
            }

            if (!evalToPort)
            {
                return false;
            }

            // A connector whose two ends are the same key is rejected.
            if (Equals(FromPort, ToPort))
            {
                return false;
            }

            // Both ends must share a model type. The casts require each SimObject to be a
            // ModelBase.
            if (!Equals(((ModelBase)FromPort.SimObject).ModelType, ((ModelBase)ToPort.SimObject).ModelType))
            {
                return false;
            }

            return true;
        }

        private bool CheckPort(RelativeKey input, DirectionType dir, out string msg)
        {
            if (input == null)
            {
                msg = "because the port is not defined.";
                return false;
            }

            var modelInstance = input.SimObject as PortInstance;
            if (modelInstance != null)
            {
                // Both whole ports and multiport elements are accepted.
                if (modelInstance.Implementation != ModelImplementationType.Port && modelInstance.Implementation != ModelImplementationType.PortElement)
                {
                    msg = "because it is not a 'Port' type.";
                    return false;
                }

                if (modelInstance.Direction != dir)
                {
                    msg = "because the port direction is wrong.";
                    return false;
                }

                msg = string.Empty;
                modelInstance.ConnectorName = Name;
                return true;
            }

            msg = "because the port does not exist.";
            return false;
        }

        /// <summary>
        /// Order matters here. The old port's connector name is cleared while fromPort still holds
        /// the old key, because UpdateConnectorName reads the field, not the argument.
        /// </summary>
        public void SetFromPort(RelativeKey value, bool updateConnectorName, bool updateConnectionCount = true)
        {
            if (updateConnectorName)
            {
                if (fromPort != null)
                {
                    fromPort.PreviousSimObject = null;
                }

                UpdateConnectorName(isAdd: false, isToPort: false);
                if (updateConnectionCount)
                {
                    // The count is compared against the old key before the field is overwritten.
                    UpdateConnectionCount(value, this.fromPort);
                }

                // A null endpoint means the connector carries nothing, so its copied children are
                // dropped.
                if (value == null)
                {
                    ModelConnectorMethods.RemoveConnectorChildren(portConnector: this);
                }
            }
            // When updateConnectorName is false, this assignment is the only effect.
            fromPort = value;
            if (updateConnectorName)
            {
                // The Revision bump and the solve/analyze flag only happen on the full path, so
                // renames through the false path do not mark the flowsheet dirty.
                Revision++;
                UpdateConnectorName(isAdd: true, isToPort: false);
                SetNeedsSolveAnalyzeForTopObject(true, true, false);
            }

        }

        public virtual void UpdateConnectorName(bool isAdd, bool isToPort)
        {
            RelativeKey port = fromPort;
            if (isToPort)
            {
                port = toPort;
            }

            if (port == null)
            {
                return;
            }

            ISimObject model;
            // The port is looked up through this connector's own primary key dictionary. If it is
            // not found, nothing changes.
            var flag = this.PrimaryKeyDictionary.TryGetValueFromSubmodelName(port.NameKey, out model);
            if (!flag)
            {
                return;
            }

            PortInstance instance = model as PortInstance;
            if (instance != null)
            {
                // Detaching writes an empty string, not null. Connect treats both as unset.
                instance.ConnectorName = isAdd ? this.Name : string.Empty;
            }
        }

        /// <summary>
        ///     Sets the from port.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetFromPort(RelativeKey value)
        {
            if (fromPort != null)
            {
                fromPort.PreviousSimObject = null;
            }
            UpdateConnectionCount(value, this.fromPort);
            fromPort = value;

            // of there is no value to relative key, means we need to NULL out any previously connected things
            if (value == null)
            { 
                ModelConnectorMethods.RemoveConnectorChildren(portConnector: this);
            }

            Revision++;
            // set connector name for port
            UpdateConnectorName(isAdd: true, isToPort: false);
            SetNeedsSolveAnalyzeForTopObject(true, true, false);
        }

        /// <summary>
        ///     Sets the to port.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetToPort(RelativeKey value, bool updateConnectorName, bool updateConnectionCount = true)
        {
            if (updateConnectorName)
            {
                if (toPort != null)
                {
                    toPort.PreviousSimObject = null;
                }

                // The to side removes children before updating the count, which is the reverse of
                // the from side. Both run before the field changes.
                UpdateConnectorName(isAdd: false, isToPort: true);
                if (value == null)
                {
                    ModelConnectorMethods.RemoveConnectorChildren(portConnector: this);
                }

                if (updateConnectionCount)
                {
                    UpdateConnectionCount(value, this.toPort);
                }
            }
            toPort = value;
            if (updateConnectorName)
            {
                Revision++;
                UpdateConnectorName(isAdd: true, isToPort: true);
                SetNeedsSolveAnalyzeForTopObject(true, true, false);
            }
        }

        /// <summary>
        ///     Sets the to port.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetToPort(RelativeKey value)
        {
            if (toPort != null)
            {
                toPort.PreviousSimObject = null;
            }
            if (value == null)
            {
                ModelConnectorMethods.RemoveConnectorChildren(portConnector: this);
            }

            UpdateConnectionCount(value, this.toPort);
            toPort = value;

            Revision++;
            // set connector name for port
            UpdateConnectorName(isAdd: true, isToPort: true);
            SetNeedsSolveAnalyzeForTopObject(true, true, false);
        }

        /// <summary>
        /// Returns null both for a null key and for a key that resolves to something other than a
        /// PortInstance.
        /// </summary>
        public static PortInstance GetPort(RelativeKey portRelativeKey)
        {
            if (portRelativeKey == null)
            {
                return null;
            }
            var modelInstance = portRelativeKey.SimObject as PortInstance;
            if (modelInstance != null)
            {
                return modelInstance;
            }

            return null;
        }

        public void ResetFromMultiPortElementWhenStreamIsRenamed(string oldConnectorName, string newConnectorName,
            PortInstance fromMultiPortElement)
        {
            ResetFromOrToMultiPortElementWhenStreamIsRenamed(oldConnectorName, newConnectorName, fromMultiPortElement, true);
        }

        public void ResetToMultiPortElementWhenStreamIsRenamed(string oldConnectorName, string newConnectorName,
            PortInstance toMultiPortElement)
        {
            ResetFromOrToMultiPortElementWhenStreamIsRenamed(oldConnectorName, newConnectorName, toMultiPortElement, false);
        }

        private void ResetFromOrToMultiPortElementWhenStreamIsRenamed(string oldConnectorName, string newConnectorName,
            PortInstance multiPortElement, bool resetFromPort)
        {
            // The container's element is renamed first, so the new relative path built below
            // resolves to an existing element.
            multiPortElement.Container.RenamePortElement(oldConnectorName, newConnectorName);

            // reset the new from port relative path by replacing the oldConnectorName with newConnectorName
            // elementName Stream007[ShellSide] from Port would become Stream007[Stream008]
            var newMultiPortRelativePath = multiPortElement.Container.Name + "[" + newConnectorName + "]";

            if (resetFromPort)
            {
                // Passing false for both flags only swaps the key. The port's connector name is
                // not cleared, the connection count is not reset, children are not removed, and
                // the connector's Revision is not bumped. The element's Revision is bumped below
                // instead.
                SetFromPort(new RelativeKey(Owner, multiPortElement.Owner.Name, newMultiPortRelativePath), false, false);
            }
            else
            {
                SetToPort(new RelativeKey(Owner, multiPortElement.Owner.Name, newMultiPortRelativePath), false, false);
            }
            multiPortElement.Revision++;
        }

        /// <summary>
        /// The old endpoint's count is reset only when it existed and the new key is null or
        /// resolves to a different object. Reassigning the same object keeps its count.
        /// </summary>
        private void UpdateConnectionCount(RelativeKey newKey, RelativeKey oldKey)
        {
            if (oldKey != null && oldKey.SimObject != null)
            {
                if (newKey == null || newKey.SimObject != oldKey.SimObject)
                {
                    SetDefaultConnectionCount(oldKey, this);
                }
            }
        }

        private static void SetDefaultConnectionCount(RelativeKey oldKey, PortConnector connectorModel)
        {
            var oldModel = oldKey.SimObject as ModelBase;
            if (oldModel != null)
            {
                // Models already marked for deletion keep their count. Connector children are
                // removed either way.
                if (!oldModel.MarkToBeDeleted)
                {
                    oldModel.ConnectionCount = 0;
                }
                ModelConnectorMethods.RemoveConnectorChildren(connectorModel);
            }
        }

        /// <summary>
        ///     Parses the end positions from the DoublesDictionary array for the PortConnector. Message Structure "End:EndName:Left", "End:EndName:Top".
        /// </summary>
        /// <param name="positions"> The property dictionary to output the parsed values. </param>
        /// <param name="msgDoubles"> The double dictionary supplied by the SimIO diagram. </param>
        private static void ParseEndPositions(IDictionary<string, double> positions, IDictionary<string, double> msgDoubles)
        {
            if (msgDoubles != null)
            {
                foreach (var v in msgDoubles)
                {
                    // Only the third colon-separated part is kept: "End:EndName:Left" becomes
                    // "Left". A key with fewer than three parts throws IndexOutOfRangeException.
                    // Keys sharing a last part overwrite each other, so the last one read wins.
                    positions[v.Key.Split(':')[2]] = v.Value;
                }
            }
        }

        #region ISimObject Members

        /// <summary>
        ///     'Accepts' the given visitor
        /// </summary>
        /// <param name="visitor"> The visitor. </param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitModelConnector(visitor as ISimObjectVisitor);
        }

        public void VisitModelConnector(ISimObjectVisitor visitor)
        {
            visitor.VisitModelConnector(this);
        }

        #endregion

        #region Undo/Redo

        public void PropagatePort(string key)
        {
            // When there is no simulation top object or no undo tracking, nothing is recorded.
            var simulation = TopObject as ISimulation;
            if (simulation?.SimulationUndoRedo != null)
            {
                simulation.SimulationUndoRedo.TrackConnector(this, key);
            }
        }

        #endregion Undo/Redo

        public IConnectionModel InterpolateToConnectionModel()
        {
            var currentObj = this as IConnectionModel;
            // Returns this instance only when it implements IConnectionModel and has a referenced
            // model instance. Otherwise it returns null.
            if (currentObj != null && currentObj.ReferencedModelInstance != null)
            {
                return currentObj;
            }

            return null;
        }

        /// <summary>
        /// <para>Connects the current PortConnector by checking the From and To Ports and creates an appropriate connection.</para>
        /// If the connection connects to a multiport element 
        /// then a new port element is created with the name
        /// {multiportname[portconnectorname]} the numbering will be done if 
        /// the multiport name (1, 2, 3,...).Once the connection is made 
        /// the current PortConnector is removed from the FlowsheetPortDictionary and 
        /// the newly created portelement is added as a port to the FlowsheetPortDictionary
        /// </summary>
        /// <returns> <value>true</value> if connection is successful, otherwise <value>false</value>. </returns>
        public virtual bool Connect(bool isBulkConnectInProgress = false, bool isForExpandingInternalPort = false)
        {
            PortInstance fromPort = GetFromPort();
            PortInstance toPort = GetToPort();

            if (!ArePortsValid(fromPort, toPort))
            {
                return false;
            }

            // The flag is set before names, parameters and connections are added, so it stays true
            // if any of those steps throws.
            alreadyConnected = true;

            // Only empty connector names are filled. A name already set on a port is kept.
            if (string.IsNullOrEmpty(fromPort.ConnectorName))
            {
                fromPort.ConnectorName = Name;
            }

            if (string.IsNullOrEmpty(toPort.ConnectorName))
            {
                toPort.ConnectorName = Name;
            }

            // Parameters come before their connections, and variables before theirs, so the kernel
            // holds the from port's dictionaries when the connections are added.
            AddParameters(fromPort);
            AddParameterConnections(fromPort, toPort, isForExpandingInternalPort);
            AddVariables(fromPort);
            AddVariableConnections(fromPort, toPort);
            
            if (!isBulkConnectInProgress)
            {
                // The following solve just makes sure that parameter set through the UI for Port OwnerFlowsheet
                // gets propagated down correctly.
                // During Bulk connect operations, since for every connection it re-sets the internal port instances, which propagated
                // the parameter set by the user for Port Owner flowsheet,this SolveDown is not required.
                BindConnections();                
            }

            return true;
        }

        protected bool AreConnectorFromAndToPortsValid()
        {
            var toPortInstance = GetFromPort();
            var fromPortInstance = GetToPort();
            return ArePortsValid(toPortInstance, fromPortInstance);
        }

        protected static bool ArePortsValid(PortInstance fromPort, PortInstance toPort)
        {
            // A port whose model type has been deleted counts as invalid, like a missing port.
            if (fromPort == null || fromPort.ModelTypeDeleted || toPort == null || toPort.ModelTypeDeleted)
            {
                return false;
            }

            return true;
        }

        protected PortInstance GetFromPort()
        {
            if(FromPort == null) return null;
            // The key is rebuilt from the relative path against this connector's owner, so
            // resolution always starts from the owner and not from the key's own base.
            RelativeKey fromPortRelativeKey = new RelativeKey(Owner,
                new string[] { FromPort.RelativePath });
            return fromPortRelativeKey.SimObject as PortInstance;
        }

        protected PortInstance GetToPort()
        {
            if (ToPort == null) return null;
            RelativeKey fromPortRelativeKey = new RelativeKey(Owner,
                new string[] { ToPort.RelativePath });
            return fromPortRelativeKey.SimObject as PortInstance;
        }

        protected void AddVariables(ModelBase fromPort)
        {
            // replace the Kernel.VariableDictionary with From variable dictionary. 
            // Hence Definitions of ToPortInstance are removed, because removing Port connector removes From and To portinstances from the owner flowsheet
            // After removing the definitions, the from instances are brought back to the owner flowsheet.
            Kernel.VariableDictionary = fromPort.VariableDictionary;
        }

        protected void AddParameters(ModelBase fromPort)
        {
            // replace the Kernel.ParameterDictionary with From parameter dictionary. 
            // Hence Definitions of ToPortInstance are removed, because removing Port connector removes From and To portinstances from the owner flowsheet
            // After removing the definitions, the from instances are brought back to the owner flowsheet.
            Kernel.ParameterDictionary = fromPort.ParameterDictionary;
        }

        protected void AddParameterConnections(ModelBase fromPortInstance, ModelBase toPortInstance, bool isForExpandingInternalPort = false)
        {
            foreach (var childObj in fromPortInstance.ParameterDictionary)
            {
                RelativeKey connectionFromRelativeKey = new RelativeKey(fromPortInstance.Owner, fromPortInstance.Name, childObj.Name);
                RelativeKey connectionToRelativeKey = new RelativeKey(toPortInstance.Owner, toPortInstance.Name, childObj.Name);
                // An existing connection with the same from and to keys is logged and skipped, so
                // calling Connect again does not duplicate connections.
                Connection foundConnection = GetConnection(connectionFromRelativeKey, connectionToRelativeKey);
                if (foundConnection != null)
                {
                    var info = "Parameter connection: " + foundConnection.FlattenName() +
                               " is not added to the simulation as same connection From:" + connectionFromRelativeKey +
                               " or To " + connectionToRelativeKey + " exists";
                    LogUtilities.LogDebug(info);
                }
                else
                {
                    AddConnection(null, "Parameter", connectionFromRelativeKey, connectionToRelativeKey);

                    // PreviousSimObject is read from the keys that were just handed to
                    // AddConnection. The casts assume every entry in the source parameter
                    // dictionary resolves to an IParameterInstance on both ends; any other type
                    // throws InvalidCastException here.
                    var sourceParamValue = ((IParameterInstance)connectionFromRelativeKey.PreviousSimObject).InstanceValue;
                    var destinationParam = ((IParameterInstance)connectionToRelativeKey.PreviousSimObject);

                    // Values normally flow from source to destination. When the source fluid type
                    // is empty, the flow reverses: a non-empty destination value is copied back
                    // into the source, so connecting never wipes out a fluid type already chosen
                    // downstream.
                    if (IsNullOrEmptyFluidTypeSourceParamValue(connectionFromRelativeKey, sourceParamValue))
                    {
                        // The cast requires the destination InstanceValue to be a string or null;
                        // any other type throws InvalidCastException.
                        if (!string.IsNullOrEmpty((string)destinationParam.InstanceValue))
                            ((IParameterInstance)connectionFromRelativeKey.PreviousSimObject).SetInstanceValue(destinationParam.InstanceValue);
                    }
                    else
                    {
                        // Expanding an internal port propagates the value further down. A normal
                        // connect only updates the destination parameter.
                        if (isForExpandingInternalPort)
                            destinationParam.SetValueAndPropagate(sourceParamValue);
                        else
                            destinationParam.SetValueAndUpdate(sourceParamValue);
                    }
                }
            }
        }

        private Connection GetConnection(RelativeKey connectionFromRelativeKey, RelativeKey connectionToRelativeKey)
        {
            return ConnectionDictionary.FirstOrDefault(c => c.ConnectionFrom.Equals(connectionFromRelativeKey) &&
                                                            c.ConnectionTo.Equals(connectionToRelativeKey));
        }

        /// <summary>
        /// Returns true when the value is null, or when the state is a fluid-type state whose
        /// string value is empty. A non-fluid state with a non-null value always gives false, so
        /// ordinary parameters always take the forward path.
        /// </summary>
        private static bool IsNullOrEmptyFluidTypeSourceParamValue(RelativeKey connectionFromRk, object sourceParamValue)
        {
            var sourceParamState = ((Parameter)connectionFromRk.PreviousSimObject).State as ParameterStateFluidType;
            var strValue = sourceParamState?.InstanceStringValue ?? string.Empty;
            if (sourceParamValue == null || (sourceParamState != null && string.IsNullOrEmpty(strValue)))
            {
                return true;
            }

            return false;
        }

        protected void AddVariableConnections(ModelBase fromPort, ModelBase toPort)
        {
            foreach (var childObj in fromPort.VariableDictionary)
            {
                RelativeKey connectionFromRelativeKey = new RelativeKey(fromPort.Owner, fromPort.Name, childObj.Name);
                RelativeKey connectionToRelativeKey = new RelativeKey(toPort.Owner, toPort.Name, childObj.Name);
                Connection foundConnection = GetConnection(connectionFromRelativeKey, connectionToRelativeKey);
                if (foundConnection != null)
                {
                    var info = "Variable connection: " + foundConnection.FlattenName() + " is not added to the simulation as same connection From:" + connectionFromRelativeKey + " or To "+ connectionToRelativeKey +" exists";
                    LogUtilities.LogDebug(info);
                }
                else
                {
                    AddConnection(null, "Variable", connectionFromRelativeKey, connectionToRelativeKey);
                }
            }
        }

        /// <summary>
        /// Disconnects this instance.
        /// 
        /// Resets the connector model models and ports back to the starting state.
        /// </summary>
        public virtual void Disconnect()
        {
            // When both port owners are being deleted, everything is left as is, and the connector
            // keeps its dictionaries and connections.
            if (IsBulkDeleteInProgress())
            {
                return;
            }

            // New empty dictionaries detach the kernel from the from port's dictionaries without
            // emptying them.
            Kernel.VariableDictionary = new SimObjectDictionary<IVariableInstance>();
            Kernel.ParameterDictionary = new SimObjectDictionary<IParameterInstance>();

            foreach (Connection item in ConnectionDictionary)
            {
                // Each connection is reset and removed from the primary key dictionary before the
                // list is cleared, so no stale entries remain after the clear.
                item.ResetConnection(this);
                PrimaryKeyDictionary.RemoveItem(item);
            }

            ((SimObjectDictionary<Connection>)ConnectionDictionary).Clear();
            alreadyConnected = false;
        }

        private bool IsBulkDeleteInProgress()
        {
            var isBulkDeleteInProgress = false;
            // The result is true only when both ports resolve and both owners are marked for
            // deletion. A single marked side still goes through a normal disconnect.
            if (FromPort != null && ToPort != null)
            {
                var fromPort = GetFromPort();
                var toPort = GetToPort();
                if (fromPort != null && toPort != null)
                {
                    var fromPortOwner = (ModelBase)(fromPort.Owner);
                    var toPortOwner = (ModelBase)(toPort.Owner);
                    if (fromPortOwner != null && toPortOwner != null && fromPortOwner.MarkToBeDeleted &&
                        toPortOwner.MarkToBeDeleted)
                    {
                        isBulkDeleteInProgress = true;
                    }
                }
            }
            return isBulkDeleteInProgress;
        }

        /// <summary>
        /// Resets the toPort. 
        /// In the PortConnectorModel, a value is assigned to <see cref="ToPort"/> property once we connect the PortConnector to the tooPort.
        /// This method will revert the <see cref="ToPort" /> property to null value. 
        /// </summary>
        public virtual void ResetToPort(bool isPortElement)
        {
            GraphicalObject graphicalObject = (GraphicalObject)GetGraphicalObject("ParentCanvas");
            if (isPortElement)
            {
                // If it is port element, while doing copy paste or bulk connect, from port and to port coordinates are important to reflect the multiportelement
                graphicalObject.TargetPortLength = null;
                // For port elements, the stored length is dropped both from the property and from
                // the doubles dictionary.
                graphicalObject.DoublesDictionary.Remove("TargetPortLength");
            }
            graphicalObject.StringsDictionary.Remove("ToReference");
            // Going through the property runs the full SetToPort path: the connector name is
            // cleared, the count is reset, and children are removed.
            ToPort = null;
        }

        /// <summary>
        /// Resets the fromPort. 
        /// In the PortConnectorModel, a value is assigned to <see cref="FromPort"/> property once we connect the PortConnector to the fromPort.
        /// This method will revert the <see cref="FromPort" /> property to null value. 
        /// </summary>
        public virtual void ResetFromPort(bool isPortElement)
        {
            GraphicalObject graphicalObject = (GraphicalObject)GetGraphicalObject("ParentCanvas");
            if (isPortElement)
            {
                // If it is port element, while doing copy paste or bulk connect, from port and to port coordinates are important to reflect the multiportelement
                graphicalObject.SourcePortLength = null;
                graphicalObject.DoublesDictionary.Remove("SourcePortLength");
            }
            graphicalObject.StringsDictionary.Remove("FromReference");
            // Going through the property runs the full SetFromPort path: the connector name is
            // cleared, the count is reset, and children are removed.
            FromPort = null;
        }

        public void RestorePortStartPointFromOtherConnector(IPortConnector connectorDeleted)
        {
        }

        public void RestorePortEndPointFromOtherConnector(IPortConnector connectorDeleted)
        {
        }

        #region Read Only Attributes

        /// <summary>
        /// To port Model
        /// </summary>
        public ISimObject ToPortModel => toPort.SimObject;

        /// <summary>
        /// From port Model
        /// </summary>
        public ISimObject FromPortModel => fromPort.SimObject;

        /// <summary>
        ///     Gets the relative From Port path.
        /// </summary>
        /// <value>
        ///     The from port relative path. Returns &quot;&lt;FromPath&gt;&quot; when 
        ///     <see cref="FromPort" /> is <value>null</value>.
        /// </value>
        public string FromPortRelativePath
        {
            get
            {
                if (fromPort == null)
                {
                    // This placeholder is returned instead of null so that display text always has
                    // a value.
                    return "<FromPath>";
                }

                return fromPort.RelativePath;
            }
        }

        /// <summary>
        ///     Gets the relative To Port path.
        /// </summary>
        /// <value>
        ///     The To port relative path. Returns &quot;&lt;ToPath&gt;&quot; when 
        ///     <see cref="ToPort" /> is <value>null</value>.
        /// </value>
        public string ToPortRelativePath
        {
            get
            {
                if (toPort == null)
                {
                    return "<ToPath>";
                }

                return toPort.RelativePath;
            }
        }
        #endregion Read Only Attributes

        public bool IsLineStyleUpdateByUser { get; set; }
    }
}
