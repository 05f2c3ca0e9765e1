/*
 * Represents a model port that takes either a single connection or, when its port type is
 * multiple, acts as a container holding one element port per connected stream, keyed by stream
 * name. Connect and DisConnect are the entry points. A single port only sets its connection count
 * and pushes that count down through linked submodel ports, recompiling owners whose conditions
 * depend on the number of connections. A multiport creates or removes an element named
 * Name[stream], registers it with the owner model, then refreshes internal connectors, stream-list
 * equations, parent connection elements and variable connections in that order. Listeners on
 * ConnectionsChanged get Add, Move, Replace and Remove notifications carrying stream names. The
 * Test members let condition expressions compare the connection count against integers; other
 * operand types throw.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    [DebuggerDisplay("{Name} PortInstance --> {ModelType}")]
    [Obsolete("ModelBase design is deprecated in perf")]
    public class PortInstance : ModelBase, ISimObjectInConditionExpressions, IPortInstance
    {
        /// <summary>
        /// Message thrown by the condition tests when the operand is a string, double or bool,
        /// since only integer comparisons against the connection count are supported.
        /// </summary>
        private const string NumberOfConnectionsMustBeAnInteger = "NumberOfConnections must be an integer.";
        /// <summary>
        /// Separator used by RelativePath between owner name and port name.
        /// </summary>
        private const string PrimaryKeyDelimiterString = ".";
        /// <summary>
        /// Set to true by Initialize when the port type is multiple, or directly through
        /// IsMultiple; element ports of a multiport get it too because they share the container's
        /// port type.
        /// </summary>
        private bool                                                   isMultiple;
        private bool                                                   isMultiPortElement;
        /// <summary>
        /// Back-reference from an element port to the multiport that created it; set only in
        /// CreateAddMultiport, so it stays null on single ports and on containers.
        /// </summary>
        private PortInstance                                           container;
        /// <summary>
        /// Element ports of a container keyed by stream name; stays empty on single and element
        /// ports, and Initialize replaces it with a fresh dictionary for multiple port types.
        /// </summary>
        private Dictionary<string, PortInstance>                       multiPorts           = new Dictionary<string, PortInstance>();
        /// <summary>
        /// Backs ConnectionsChanged; callers check HasHandler before building event args, so no
        /// args are allocated when nobody listens.
        /// </summary>
        private readonly WeakEvent<EventHandler<NotifyCollectionChangedEventArgs>> connectionsChanged = new WeakEvent<EventHandler<NotifyCollectionChangedEventArgs>>();
        private PortType portType;
        /// <summary>
        /// Stream name this port is attached to; empty until connected, and reset to empty when a
        /// single port disconnects.
        /// </summary>
        private string                                                 connectorName        = string.Empty;

        /// <summary>
        /// Does not call Initialize, so portType stays null and the multiport flags stay false
        /// until PortType or IsMultiple are assigned; code that reads portType.Direction or passes
        /// portType on needs it set first.
        /// </summary>
        public PortInstance(ISimObject owner, string name, NameKey modelTypeKey)
            : base(owner, name, ModelImplementationType.PortInstance, modelTypeKey)
        {
        }

        /// <summary>
        /// Passes the lightweight flag to the base, then runs Initialize with the default element
        /// flag 0, so a multiple port type here is treated as a container and loses its copied
        /// children.
        /// </summary>
        public PortInstance(ISimObject owner, string name, PortType source, bool instantiate, bool lightweight) : base(owner, name, source, ModelImplementationType.PortInstance, instantiate, lightweight)
        {
            Initialize(source);
        }

        /// <summary>
        /// isMultipleElement is 1 only when CreateAddMultiport builds an element; Initialize then
        /// keeps the copied parameters, variables and conditions instead of deleting them.
        /// </summary>
        public PortInstance(ISimObject owner, string name, PortType source, bool instantiate, int isMultipleElement = 0)
            : base(owner, name, source, ModelImplementationType.PortInstance, instantiate)
        {
            Initialize(source, isMultipleElement);
        }

        /// <summary>
        /// This body copies only connectorName; Initialize is not called, so portType and the
        /// multiport flags are not set by this constructor.
        /// </summary>
        public PortInstance(ISimObject owner, string name, PortInstance source, bool instantiate)
            : base(owner, name, source, ModelImplementationType.PortInstance, instantiate)
        {
            if (source != null)
            {
                // Guarded because a null source is allowed here; the connector name then stays
                // empty.
                this.connectorName = source.connectorName;
            }
        }

        /// <summary>
        /// Taking a ModelBase owner, this is the form CreateAddMultiport uses when full
        /// instantiation is turned off.
        /// </summary>
        public PortInstance(ModelBase owner, string name, PortType template, int isMultipleElement = 0)
            : base(owner, name, template, ModelImplementationType.PortInstance)
        {
            Initialize(template, isMultipleElement);
            // The template's direction is converted by its name to LmModelDirectionType, and the
            // parsed value is then cast to DirectionType.
            Direction = (DirectionType)Enum.Parse(typeof(LmModelDirectionType), template.Direction.ToString());
        }

        /// <summary>
        /// Subscriptions go through the WeakEvent wrapper rather than a plain delegate field.
        /// </summary>
        public event EventHandler<NotifyCollectionChangedEventArgs> ConnectionsChanged
        {
            add
            {
                this.connectionsChanged.AddHandler(value);
            }

            remove
            {
                this.connectionsChanged.RemoveHandler(value);
            }
        }

        /// <summary>
        /// Number of handlers currently subscribed to ConnectionsChanged, or 0 when the event
        /// wrapper is absent.
        /// </summary>
        internal int GetConnectionsChangedHandlersCount()
        {
            var count = 0;
            if (connectionsChanged != null)
            {
                count = this.connectionsChanged.GetHandlersCount();
            }

            return count;
        }

        /// <summary>
        /// Read from the port type, so it is null when no type is set; the setter discards any
        /// assigned value.
        /// </summary>
        public override string Description
        {
            get
            {
                return this.portType?.Description;
            }

            set
            {
                return;
            }
        }

        public PortInstance Container => container;

        /// <summary>
        /// Lazily yields variables, then parameters, then conditions; callers that delete children
        /// copy this sequence first, because deleting while it is being enumerated would change the
        /// dictionaries being read.
        /// </summary>
        public override IEnumerable<ISimObject> Children
        {
            get
            {
                foreach (var variableInstance in VariableDictionary)
                {
                    yield return variableInstance;
                }

                foreach (var parameterInstance in ParameterDictionary)
                {
                    yield return parameterInstance;
                }

                foreach (var conditonInstance in ConditionDictionary)
                {
                    yield return conditonInstance;
                }
            }
        }

        /// <summary>
        /// For example, owner "Pump1" and port "Inlet" give "Pump1.Inlet".
        /// </summary>
        public string RelativePath => string.Join(PrimaryKeyDelimiterString, Owner.Name, Name);

        /// <summary>
        /// Only a container has entries here; single and element ports report no elements.
        /// </summary>
        public override IEnumerable<ModelBase> Elements => this.multiPorts.Values;

        public override IEnumerable<string> ElementsIndexNames => this.multiPorts.Keys;

        /// <summary>
        /// A single port returns a one-item read-only list of itself, and a container returns its
        /// element ports, which may be empty. An element port has IsMultiple true and an empty
        /// dictionary of its own, so it returns nothing rather than itself.
        /// </summary>
        public IEnumerable<PortInstance> Instances
        {
            get
            {
                if (!this.IsMultiple)
                {
                    return new ReadOnlyCollection<PortInstance>(new[] { this });
                }

                return this.multiPorts.Values;
            }
        }

        /// <summary>
        /// Dictionary lookup, so an unknown stream name throws KeyNotFoundException;
        /// IsPortElementAvailable can be checked first.
        /// </summary>
        public PortInstance this[string streamName] => this.multiPorts[streamName];

        /// <summary>
        ///     Used while copy and pasting to correctly update the stream value for multiport
        /// </summary>
        /// <param name="simObjectItem">i.e. ports[8].Stream</param>
        /// <param name="mapOfNewAndOldStreamNames">The map of old and new stream names.</param>
        /// <returns></returns>
        public string GetCopiedSimObjectNameFromStreamMap(string simObjectItem, Dictionary<string, string> mapOfNewAndOldStreamNames)
        {
            // Stays null unless this is an element port whose ConnectorName is in the map. For
            // example, ConnectorName "S1" mapped to "S5" turns "ports[S1].Stream" into
            // "ports[S5].Stream".
            string copiedStreamBlockName = null;
            if (this.isMultiPortElement)
            {
                var oldStreamName = this.ConnectorName;
                string newStreamName;
                if (mapOfNewAndOldStreamNames != null && mapOfNewAndOldStreamNames.TryGetValue(oldStreamName, out newStreamName))
                {
                    // Replace rewrites every bracketed group in the item, not only the first, so
                    // "a[x].b[y]" becomes "a[S5].b[S5]".
                    var regex = new Regex(@"\[([^\]]+)\]"); //gets the stream name between []
                    copiedStreamBlockName = regex.Replace(simObjectItem, "[" + newStreamName + "]");
                }
            }

            return copiedStreamBlockName;
        }

        private void Initialize(PortType source, int isMultipleElement = 0)
        {
            // Stored first because later members read Direction, Description and the IsMultiple
            // flag from it.
            this.portType = source;
            var childNodesToBeDeleted = new List<ISimObject>();
            if (this.portType.IsMultiple)
            {
                this.isMultiple = true;
                // A new empty dictionary, so nothing the base constructor copied from a source is
                // kept as elements.
                this.multiPorts = new Dictionary<string, PortInstance>();
                //Skip copying parameters,variables and conditions Attributes for PortElements of MultiPorts as they are duplicates
                if (isMultipleElement == 1)
                {
                    // Element ports keep their parameters, variables and conditions; only the
                    // container gives them up.
                    return;
                }

                // A container keeps no parameters, variables or conditions of its own; these live
                // on its element ports.
                childNodesToBeDeleted.AddRange(this.ParameterDictionary);
                childNodesToBeDeleted.AddRange(this.VariableDictionary);
                childNodesToBeDeleted.AddRange(this.ConditionDictionary);
            }

            // For a single port the list is empty when this call is reached.
            ModelCompileMethods.DeleteChildFromDictionary(this, null, childNodesToBeDeleted);
        }

        /// <summary>
        /// The base visit runs first, then the port-specific visit; the visitor must also implement
        /// ISimObjectVisitor, or the as-cast hands null to VisitPort.
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            this.VisitPort(visitor as ISimObjectVisitor);
        }

        public void VisitPort(ISimObjectVisitor visitor)
        {
            visitor.VisitPort(this);
        }

        /// <summary>
        ///     TRUE if this port can be connected to multiple streams.
        ///     False if it is single connection port.
        /// </summary>
        public bool IsMultiple
        {
            get
            {
                return this.isMultiple;
            }

            // Changes only the flag; it neither creates nor clears element ports.
            set
            {
                this.isMultiple = value;
            }
        }

        /// <summary>
        ///     True if the port instance is a port element of the MultiPorts
        /// </summary>
        public bool IsPortElement
        {
            get
            {
                return this.isMultiPortElement;
            }

            set
            {
                this.isMultiPortElement = value;
            }
        }

        /// <summary>
        ///     The port's dotted path from the simulation down (Flowsheet.Model.Port).
        /// </summary>
        public string TagName => OriginalFullName;

        /// <summary>
        ///     For single port ConnectorName is set at the connect time.
        ///     For multiport element ConnectorName is set at port creation time.
        /// </summary>
        public string ConnectorName
        {
            get
            {
                return this.connectorName;
            }

            set
            {
                this.connectorName = value;
            }
        }

        public ILmModelBase PortType
        {
            get
            {
                return this.portType;
            }

            set
            {
                // An assigned value that is not a PortType is stored as null.
                this.portType = value as PortType;
            }
        }

        IPortInstance IPortInstance.Container
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// True only for a PortInstance that is multiple and not an element; null and non-port
        /// models give false.
        /// </summary>
        public static bool IsMultiPortContainer(ModelBase model)
        {
            var isMulti = false;
            var port = model as PortInstance;
            if (port != null && port.IsMultiple && !port.IsPortElement)
            {
                isMulti = true;
            }

            return isMulti;
        }

        /// <summary>
        /// A single port always sets its count to 1, so connecting it twice still leaves 1. With
        /// compileAndFullInstantation the new count is also pushed through linked submodel ports
        /// and their owners are recompiled; without it only the count changes.
        /// </summary>
        public void Connect(string streamName, bool compileAndFullInstantation = true)
        {
            if (!this.IsMultiple)
            {
                //if there are no other connections in place, we should call Model compile because [V2011R1-#069] SimCentral rules may be configured directly, e.g. "Owner.Port.IsConnected"
                //connection status has changed, we need to know this directly.
                if (compileAndFullInstantation)
                {
                    SetConnectionCountOfPortWithOutModelCompilation(1);
                    PropagateConnectionCountForCompilation(this);
                }
                else
                {
                    SetConnectionCountOfPortWithOutModelCompilation(1);
                }
                
                return;
            }

            // An element forwards to its container, so the new stream becomes a sibling element
            // rather than a child of this element.
            if (this.IsPortElement)
            {
                this.container.CreateAddMultiport(streamName, compileAndFullInstantation);
                return;
            }

            // Returns without change when an element for streamName already exists.
            this.CreateAddMultiport(streamName, compileAndFullInstantation);
        }

        public void Connect(IPortConnector portConnector)
        {
            //[RequestID:Task420056-#156]
            var connectionModel = portConnector.InterpolateToConnectionModel();
            // Uses the name of the model instance referenced by the connection model when there is
            // one, otherwise the connector's own name.
            var streamName = connectionModel == null ? portConnector.Name : connectionModel.ReferencedModelInstance.Name;
            this.Connect(streamName);
        }

        /// <summary>
        /// A single port resets its count to 0 and always propagates, with no option to skip
        /// compilation, then clears ConnectorName. A multiport removes the element for streamName,
        /// and this also works when called on an element because RemovePort goes through the
        /// container.
        /// </summary>
        public void DisConnect(string streamName)
        {
            if (!this.IsMultiple)
            {
                //DisConnect status has changed, we need to know this directly.
                SetConnectionCountOfPortWithOutModelCompilation(0);
                PropagateConnectionCountForCompilation(this);

                this.ConnectorName = "";
                return;
            }

            this.RemovePort(streamName);
        }

        public void DisConnect(IPortConnector portConnector)
        {
            var connectionModel = portConnector.InterpolateToConnectionModel();
            var streamName = connectionModel == null ? portConnector.Name : connectionModel.ReferencedModelInstance.Name;
            this.DisConnect(streamName);
        }

        public override bool IsContainer()
        {
            return this.IsMultiPortContainer();
        }

        /// <summary>
        /// Does nothing if streamName has no element. The element is renamed to
        /// Name[newStreamName], re-registered with the kernel and re-keyed here, then connectors,
        /// equations and variable connections are refreshed as after a connect. If newStreamName is
        /// already a key, the Add below throws after the element was already renamed and
        /// re-registered.
        /// </summary>
        public void RenamePortElement(string streamName, string newStreamName)
        {
            PortInstance portElement;
            if (!multiPorts.TryGetValue(streamName, out portElement))
            {
                return;
            }

            var nodeName = Name + "[" + newStreamName + "]";
            
            // Owner must be a ModelBase; its Kernel is used without a null check.
            var ownerModelBase = Owner as ModelBase;

            // Removed by the current name, so this must run before Name changes, or the old entry
            // would stay in the kernel.
            ownerModelBase.Kernel.portInstanceDictionary.Remove(portElement.Name);

            portElement.Name = nodeName;
            portElement.ConnectorName = newStreamName;
            ownerModelBase.Kernel.AddSimObject(portElement);

            this.multiPorts.Remove(streamName);
            this.multiPorts.Add(newStreamName, portElement);
            
            //V2016R1-#85 - to avoid changesets raising events unnecessarily on connections changed
            if (this.connectionsChanged.HasHandler)
            {
                // Replace notification with the new name as new item and the old name as old item.
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, new List<string> { newStreamName }, new List<string> { streamName });
                OnConnectionsChanged(args);
            }

            // Connectors joining multiports on both sides rename their element in place; others
            // are rebuilt with Update.
            UpdateMultiPortInternalConnectorsOnRename(ownerModelBase, this, streamName, newStreamName);

            // Stream-list equations are realized first, then container-variable equations are
            // realized and checked, the same order used when connecting and removing.
            RealizeEquationArrayElementsForModel(ownerModelBase);
            RealizeEquationWithMultiPortVariables(ownerModelBase);
            this.UpdateConnectionsForParentModel();
            UpdateVariableConnectionsOnSelfAndChildrenAndPortConnectors(ownerModelBase);
        }

        /// <summary>
        ///     Recursively compile parent and child models based on number of connections, up
        ///     until there are no submodels involved to update based on additional connections.
        /// </summary>
        /// <param name="sourcePort">The source port.</param>
        private void PropagateConnectionCountForCompilation(PortInstance sourcePort)
        {
            // Walks down a chain of linked ports. Each pass copies this port's ConnectionCount to
            // the next linked submodel port, compiles an affected model, and continues from that
            // port. It stops when no further linked submodel port is found. Every port in the
            // chain gets the same count as this port.
            do
            {
                var previousPortToUpdate = UpdateConnectionCountOnSubmodelPorts(sourcePort);

                //this is compiled more than once because the connection count is linked to other submodels and
                //propagated down submodels.
                CompileOwnerModelIfConditionsExistOnNumberOfConnections((ModelBase)previousPortToUpdate?.Owner, (ModelBase)sourcePort.Owner);

                sourcePort = previousPortToUpdate;
            } while (sourcePort != null);
        }

        private bool IsMultiPortContainer()
        {
            return this.IsMultiple && !this.isMultiPortElement;
        }

        /// <summary>
        /// Finds the first connector in the source port's owner model that continues the chain. For
        /// an inlet, the connector runs from the source port and the target is its ToPort; for any
        /// other direction it runs into the source and the target is its FromPort. The target is
        /// used only if it is a PortInstance owned by a different model. The direction tested is
        /// always this port's, not the source's.
        /// </summary>
        private PortInstance UpdateConnectionCountOnSubmodelPorts(PortInstance sourcePort)
        {
            //count should be updated the connection counts accurately there including the sub-level ports 
            var model = (ModelBase)sourcePort.Owner;

            // Snapshot of the connectors taken before any counts are set on other ports.
            var connections = model.ModelConnectorDictionary.ToList();
            PortInstance portToUpdate = null;

            if (this.portType.Direction == LmModelDirectionType.Inlet)
            {
                //pass connection count info to connected port if its one of the submodel
                var connection = connections.FirstOrDefault(e => e.FromPort != null && e.FromPort.SimObject == sourcePort);
                if (connection?.ToPort != null)
                {
                    if (connection.ToPort.SimObject is PortInstance inputPort && inputPort.Owner != model)
                    {
                        inputPort.SetConnectionCountOfPortWithOutModelCompilation(ConnectionCount);
                        portToUpdate = inputPort;
                    }
                }
            }
            else
            {
                var connection = connections.FirstOrDefault(e => e.ToPort != null && e.ToPort.SimObject == sourcePort);
                if (connection?.FromPort != null)
                {
                    if (connection.FromPort.SimObject is PortInstance outputPort && outputPort.Owner != model)
                    {
                        outputPort.SetConnectionCountOfPortWithOutModelCompilation(ConnectionCount);
                        portToUpdate = outputPort;
                    }
                }
            }

            return portToUpdate;
        }

        public bool IsPortElementAvailable(string streamName)
        {
            return this.multiPorts.ContainsKey(streamName);
        }

        /// <summary>
        /// Creates one element per stream; a stream that already has an element is ignored, so
        /// duplicate connects are no-ops. For port "Inlet" and stream "S1" the element is named
        /// "Inlet[S1]".
        /// </summary>
        private void CreateAddMultiport(string streamName, bool compileAndFullInstantation)
        {
            if (IsPortElementAvailable(streamName))
            {
                return;
            }

            var nodeName = Name + "[" + streamName + "]";

            var ownerModelBase = (ModelBase)Owner;

            // Full instantiation uses the instantiating constructor; otherwise the template
            // constructor. Both pass 1, so the element keeps the children its container deleted.
            var portElement = compileAndFullInstantation ? new PortInstance(Owner, nodeName, portType, true, 1) : new PortInstance(ownerModelBase, nodeName, portType, 1);
            
            // Set after construction because no constructor fills in the element flag, the
            // container link or the stream name.
            portElement.isMultiPortElement = true;
            portElement.container = this; //point the 'container object'
            portElement.ConnectorName = streamName; //explicitly set since LmModelBase will set the streamname differently

            ownerModelBase.AddSimObject(portElement);

            //increment the connection count
            SetConnectionCountOfPortWithOutModelCompilation(ConnectionCount + 1);
            this.SwitchFromSingleToMultipleInProgress = false;
            portElement.SetConnectionCountOfPortWithOutModelCompilation(1);

            //[682355]-// Need to check in this method (since changing of connections can affect multicapable loops and multiports)
            if (compileAndFullInstantation && ownerModelBase.HasAnyConditionBasedOnNumberOfConnections())
            {
                // The compile runs before the element is added to multiPorts, so Elements and
                // Instances do not list it yet during this compile.
                ModelCompileMethods.Compile(ownerModelBase, new WorkInProgress()); 
            }

            multiPorts.Add(streamName, portElement);

            //V2016R1-#85 - to avoid changesets raising events unnecessarily on connections changed
            if (this.connectionsChanged.HasHandler)
            {
                // Add notification for the new stream at index 0, raised before connectors,
                // equations and fluid types are refreshed.
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<string> { streamName }, 0);
                OnConnectionsChanged(args);
            }

            // Internal connectors that use this container are refreshed so they pick up the new
            // element.
            UpdateMultiPortInternalConnectors(ownerModelBase, this);

            RealizeEquationArrayElementsForModel(ownerModelBase);
            RealizeEquationWithMultiPortVariables(ownerModelBase);
            this.UpdateConnectionsForParentModel();

            // Fluid types for the new element are compiled, then its parameters and variables for
            // those fluid types.
            ModelCompileMethods.CompileFluidTypes(portElement);
            ModelCompileMethods.CompileParametersVariablesForFluidType(portElement);

            //V2016R1-#85 - to avoid changesets raising events unnecessarily on connections changed
            if (this.connectionsChanged.HasHandler)
            {
                // A second notification, with Move action and index 0 to 0, follows once the
                // element's fluid types, parameters and variables are compiled, so listeners hear
                // about the stream both before and after that step.
                var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, new List<string> { streamName }, 0, 0);
                OnConnectionsChanged(args);
            }


            UpdateVariableConnectionsOnSelfAndChildrenAndPortConnectors(ownerModelBase);
        }

        /// <summary>
        /// Only connectors flagged as container connectors and referring to this port's name are
        /// rebuilt. They are gathered before any Update runs, so the enumeration of
        /// ModelConnectorDictionary finishes before connectors change.
        /// </summary>
        private static void UpdateMultiPortInternalConnectors(ModelBase ownerModel, PortInstance portInstance)
        {
            var internalConnectorsToBeUpdated = new List<InternalPortConnector>();
            foreach (var connector in ownerModel.ModelConnectorDictionary)
            {
                var internalConnection = connector as InternalPortConnector;
                if (internalConnection != null && internalConnection.Container)
                {
                    if (internalConnection.IsPortUsedInConnector(portInstance.Name))
                    {
                        internalConnectorsToBeUpdated.Add(internalConnection);
                    }
                }
            }

            foreach (var internalConnector in internalConnectorsToBeUpdated)
            {
                internalConnector.Update();
            }
        }

        private static void UpdateMultiPortInternalConnectorsOnRename(ModelBase ownerModel, PortInstance portInstance, string oldStreamName, string newStreamName)
        {
            var internalConnectorsToBeUpdated = new List<InternalPortConnector>();
            foreach (var connector in ownerModel.ModelConnectorDictionary)
            {
                var internalConnection = connector as InternalPortConnector;
                if (internalConnection != null && internalConnection.Container)
                {
                    if (internalConnection.IsPortUsedInConnector(portInstance.Name))
                    {
                        internalConnectorsToBeUpdated.Add(internalConnection);
                    }
                }
            }

            foreach (var internalConnector in internalConnectorsToBeUpdated)
            {
                if (internalConnector.IsConnectionBetweenMultiPortsOnBothSides())
                {
                    internalConnector.RenamePortConnectorElement(oldStreamName, newStreamName);
                }
                else
                {
                    internalConnector.Update();
                }
            }
        }

        /// <summary>
        /// Equations that use container variables are expanded to the current set of elements and
        /// then checked against the model instance.
        /// </summary>
        private static void RealizeEquationWithMultiPortVariables(ModelBase model)
        {
            var equationsWithPortContainers = model.EquationDictionary.OfType<EquationInstance>().Where(e => e.HasContainerVariables);
            foreach (var equationInstance in equationsWithPortContainers)
            {
                equationInstance.RealizeEquationArrayElementsForModel();
                equationInstance.CheckEquationInModelInstance();
            }
        }

        /// <summary>
        /// Equations whose variables depend on the stream list are only expanded here, not checked;
        /// an equation with both flags is expanded here and again in
        /// RealizeEquationWithMultiPortVariables.
        /// </summary>
        private static void RealizeEquationArrayElementsForModel(ModelBase model)
        {
            var equationsWithPortContainersBasedOnStreamLists = model.EquationDictionary.OfType<EquationInstance>().Where(e => e.HasVariablesBasedOnStreamList);
            foreach (var equationInstance in equationsWithPortContainersBasedOnStreamLists)
            {
                equationInstance.RealizeEquationArrayElementsForModel();
            }
        }

        /// <summary>
        ///     Takes the connections for this port and merges them up
        ///     to the appropriate structure in the child model This is
        ///     merged in the parent model in the ConnectionElements collection.
        /// </summary>
        private void UpdateConnectionsForParentModel()
        {
            // For each non-internal connection found recursively under the owner, that
            // connection's owner model rebuilds its connection elements from both endpoints.
            var model = Owner as ModelBase;
            if (model == null) //true for top-level connections for all ports
            {
                return;
            }

            foreach (var connection in model.ConnectionsRecursive)
            {
                if (connection.InternalConnection)
                {
                    continue; //exclude internal connections from calculations.
                }

                ((ModelBase)connection.Owner).UpdateConnectionElements(connection, connection.ConnectionFrom, connection.ConnectionTo);
            }
        }

        /// <summary>
        /// Does nothing when the owner is marked for deletion or streamName has no element, so the
        /// count is left unchanged. Called on an element, it works on that element's container. The
        /// container's count is lowered last, directly through ConnectionCount, without the
        /// compile-free setter or the propagation used by Connect.
        /// </summary>
        private void RemovePort(string streamName)
        {
            var portContainer = this;
            var model = (ModelBase)Owner;
            if (model.MarkToBeDeleted)
            {
                return; // Should not perform other operations if model is not valid.
            }

            //if we've an input to single multiport
            if (this.container != null)
            {
                portContainer = this.container;
            }

            if (portContainer.multiPorts.TryGetValue(streamName, out var port))
            {
                var ownerModelBase = portContainer.Owner as ModelBase;
                // Flagged before its internal connections and the object are removed, so the rest
                // of the removal sees it as deleted.
                port.MarkToBeDeleted = true;
                RemoveMultiPortConnections(ownerModelBase, port);
                ModelUpdateMethods.RemoveSimObject(ownerModelBase, port);
                portContainer.multiPorts.Remove(streamName);

                //V2016R1-#85 - to avoid changesets raising events unnecessarily on connections changed
                if (portContainer.connectionsChanged.HasHandler)
                {
                    var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<string> { streamName }, 0);
                    portContainer.OnConnectionsChanged(args);
                }

                UpdateConnectionsForParentModel();
                UpdateMultiPortInternalConnectors(ownerModelBase, portContainer);
                RealizeEquationArrayElementsForModel(ownerModelBase);
                RealizeEquationWithMultiPortVariables(model);
                UpdateVariableConnectionsOnSelfAndChildrenAndPortConnectors(ownerModelBase);

                //[V2014R1-#907]-remove error related to connected parameters 
                if (!string.IsNullOrEmpty(((ModelBase)port.Owner).ErrorDueToConnectedParameters))
                {
                    ((ModelBase)port.Owner).ErrorDueToConnectedParameters = null;
                }

                //Decrement the connection count
                portContainer.ConnectionCount--;
            }
        }

        /// <summary>
        /// Rebuilds variable connections on the model, then on each submodel in depth-first order.
        /// </summary>
        private static void UpdateVariableConnectionsOnSelfAndChildrenAndPortConnectors(ModelBase model)
        {
            ModelCompileMethods.UpdateVariableConnections(model);
            foreach (var submodel in model.DeepFirstBrowseSubmodels)
            {
                ModelCompileMethods.UpdateVariableConnections(submodel);
            }
        }

        /// <summary>
        /// Collects internal connections whose from or to endpoint belongs to a port with the
        /// element's name, then deletes them all in one call. Ports are matched by name, not by
        /// reference, so any port named e.g. "Inlet[S1]" counts.
        /// </summary>
        private static void RemoveMultiPortConnections(ModelBase model, PortInstance portElement)
        {
            var internalConnections = new List<ISimObject>();
            //collect all internal connections that are connected to this port. Those connections should be deleted from diagram
            foreach (var connection in model.ConnectionDictionary)
            {
                if (!connection.InternalConnection)
                {
                    continue;
                }

                PortInstance connectedPortFrom = null;
                PortInstance connectedPortTo = null;
                // Endpoints may have no object; those sides are treated as unconnected.
                if (connection.ConnectionFrom.SimObject != null)
                {
                    connectedPortFrom = connection.ConnectionFrom.SimObject.Owner as PortInstance;
                }

                if (connection.ConnectionTo.SimObject != null)
                {
                    connectedPortTo = connection.ConnectionTo.SimObject.Owner as PortInstance;
                }

                var isConnectedWithFrom = connectedPortFrom != null && connectedPortFrom.Name == portElement.Name;
                var isConnectedWithTo = connectedPortTo != null && connectedPortTo.Name == portElement.Name;
                if (isConnectedWithFrom || isConnectedWithTo)
                {
                    internalConnections.Add(connection);
                }
            }

            //Delete all Internal Connections which are connected to this port.
            ModelCompileMethods.DeleteChildFromDictionary(model, null, internalConnections);
        }

        /// <summary>
        ///     Container ports once created can not be changed to non-multiple port types and vice-versa, Thus for a given port
        ///     type(multiple/non-multiple) to be switched to reverse type(non-multiple/multiple) old port object has to be
        ///     removed and new ports of reverse type has to be generated and renamed to old port
        /// </summary>
        public void SwitchSingleToMultipleType()
        {
            // Deletes all variables, parameters and conditions of this port; it changes neither
            // IsMultiple nor the port type. The HashSet also drops repeated children.
            var childNodesToBeDeleted = new HashSet<ISimObject>();
            foreach (var child in this.Children)
            {
                childNodesToBeDeleted.Add(child);
            }

            ModelCompileMethods.DeleteChildFromDictionary(this, null, childNodesToBeDeleted);
        }

        private void OnConnectionsChanged(NotifyCollectionChangedEventArgs e)
        {
            // This port is passed as sender, so for multiport changes the sender is always the
            // container.
            this.connectionsChanged.Raise(this, e);
        }

        /// <summary>
        ///     Gets whether this port connection count is used as a condition for deciding the equations of that port only.
        /// </summary>
        /// <param name="submodelConnectionCountUpdated">The submodel connection count updated.</param>
        /// <param name="model">The model.</param>
        private static void CompileOwnerModelIfConditionsExistOnNumberOfConnections(ModelBase submodelConnectionCountUpdated, ModelBase model)
        {
            // A missing or deleted model stops the work, and at most one model is compiled per
            // call: the owner if it has connection-count conditions, otherwise the submodel if it
            // exists, is not deleted and has such conditions.
            if (model == null || model.MarkToBeDeleted) //whether the switching of connections for multiports did successfully.
            {
                return;
            }

            if (model.HasAnyConditionBasedOnNumberOfConnections())
            {
                ModelCompileMethods.Compile(model, new WorkInProgress()); //BulkUpdate if this is slow
            }
            else if (submodelConnectionCountUpdated != null && !submodelConnectionCountUpdated.MarkToBeDeleted && submodelConnectionCountUpdated.HasAnyConditionBasedOnNumberOfConnections()
                ) //Whether undo switching multiports involves deletion of port and getting updated here leading to null exception
            {
                ModelCompileMethods.Compile(submodelConnectionCountUpdated, new WorkInProgress()); //BulkUpdate if this is slow
            }
        }

        #region Reactonic Properties

        /// <summary>
        /// Condition overloads for integers compare ConnectionCount with the operand and ignore the
        /// expression text; for example, with a count of 2, TestGreaterThan(expression, 1) is true
        /// and TestEqual(expression, 1) is false. Double and bool operands throw ArgumentException,
        /// and string operands throw ArgumentException or NotImplementedException depending on the
        /// operator.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestEqual(string expression, int obj)
        {
            return ConnectionCount == obj;
        }

        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            return ConnectionCount > obj;
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return ConnectionCount >= obj;
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestLessThan(string expression, int obj)
        {
            return ConnectionCount < obj;
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return ConnectionCount <= obj;
        }

        public bool TestNotEqual(string expression, string obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestNotEqual(string expression, double obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        public bool TestNotEqual(string expression, int obj)
        {
            return ConnectionCount != obj;
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException(NumberOfConnectionsMustBeAnInteger);
        }

        /// <summary>
        /// A port cannot be tested as a boolean condition; only integer comparisons on its
        /// connection count work.
        /// </summary>
        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        public int GetIntValue()
        {
            // Even though conditions can compare the count as an integer, the port itself cannot
            // be read as an integer parameter.
            throw new ArgumentException("Port can't be use as integer parameter");
        }

        #endregion
    }

}
