using System;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using Ixvoto.Utilities.Logging;

using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using ModelCompileMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelCompileMethods;

namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
    /// <summary>
    /// Class defines behavior that is internal to the flowsheet build
    /// and defintion process.
    /// </summary>
    [DebuggerDisplay("{Name} InternalPortConnector")]
    [Obsolete("ModelBase design is deprecated in perf, replace with usage of NewCode.Connector")]
    public class InternalPortConnector : PortConnector
    {
        /// <summary>
        /// Creates InternalPortConnector in model from a IConnection
        /// from a connection template.
        /// </summary>
        /// <param name="owner">The model, the new InternalPortConnector will belong to</param>
        /// <param name="template">Specification to create this instance of a
        /// InternalPortConnector from</param>
        public InternalPortConnector
        (
            ModelBase owner, 
            IConnection template) 
          : base(owner, template.Name)
        { 
            this.ownerModel = owner;
            this.sourceTemplate = template;
            this.sourceTemplateRevision = template.Revision;

            // A template in error that does not need a runtime check yields an empty connector: no
            // container flag, no ports and no connection counts.
            if (template.HasTemplateError && !template.State.RequiresRuntimeCheck)
            {
                return;
            }

            SetContainerProperty(template);

            if(!this.Container)
            {
                SetFromPortRelativeKey(template);
                SetToPortRelativeKey(template);

                // The single link adds one connection to each end port without recompiling the
                // owner model. ResetConnection later applies the matching -1.
                ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(this.FromPort, this.ToPort, 1);
            }
            else
            {
                AddSetOfConnections(template);
            }

           
        }

         /// <summary>
        /// Creates simple InternalPortConnector in model.
        /// </summary>
        /// <param name="owner">The model, the new InternalPortConnector will belong to</param>
        /// <param name="name">Name of the InternalPortConnector</param>
        /// <param name="connectionFrom">Connection From RelativeKey</param>
        /// <param name="connectionTo">Connection To RelativeKey</param>
        /// <param name="updateConnectorName">Update Connector Name </param>
        private InternalPortConnector
        (
            ModelBase owner,
            string name, 
            RelativeKey connectionFrom,
            RelativeKey connectionTo,
            bool updateConnectorName = true)
          : base(owner, name)
        { 
            this.ownerModel = owner;
            this.Container = false;
            this.IsConnectionElement = true;

            // With updateConnectorName true, the property setters are used. Otherwise SetFromPort
            // and SetToPort are called with explicit flags, which is what the multi-port path
            // needs.
            if (updateConnectorName)
            {
                this.FromPort = connectionFrom;
                this.ToPort = connectionTo;
            }
            else
            {
                this.SetFromPort(connectionFrom, false, true);
                this.SetToPort(connectionTo, false, true); 
            }
        }

        /// <inheritdoc/>
        public override void UpdateConnectorName(bool isAdd, bool isToPort)
        {
            RelativeKey portRelativeKey = this.FromPort;
            if (isToPort)
            {
                portRelativeKey = this.ToPort;
            }

            if (portRelativeKey is null)
            {
                return;
            }
           
            if (!this.PrimaryKeyDictionary.TryGetValueFromSubmodelName(portRelativeKey.NameKey, out ISimObject submodelElement))
            {
                return;
            }

            if (((submodelElement is PortInstance instance)) && (!ModelCompileMethods.IsPortOnModelGivenPortConnectionRelativePath(portRelativeKey.RelativePath)))
            {
                instance.ConnectorName = isAdd ? this.Name : string.Empty;
            }
        }

        /// <summary>
        /// Flag is true if this InternalPortConnector is container connector.
        /// </summary>
        public bool Container { get; set; }

        /// <summary>
        /// Flag is true if this InternalPortConnector is a part of 
        /// another PortConnector container.
        /// </summary>
        public bool IsConnectionElement { get; }

        /// <inheritdoc/>
        public void ResetConnection()
        {
            // The count is captured before the loop because each removal shrinks instances.
            // Removing from the end keeps the remaining indices stable.
            var number = instances!.Count;
            if (this.Container)
            {
                // Element connection counts are decremented inside
                // DisconnectAndRemoveInstanceElement, so the container itself never adjusts counts
                // here.
                for(int i=0;i<number;i++)
                {
                    var instance = instances.Last();
                    DisconnectAndRemoveInstanceElement(instance);
                }

                ((ModelBase)Owner!).SetInternalPortConnectorWarning(this.PrimaryKey, false);
            }
            else
            {
                // The single-link counts are decremented before Disconnect. This mirrors the +1
                // applied when the connector was built.
                ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(this.FromPort, this.ToPort, -1);

                this.Disconnect();

                RemoveMultiPortInSubmodel(this);
                ResetConnectorNameOnSubmodelPorts(this);
            }
        }

        /// <inheritdoc/>
        public override bool IsContainer()
        {
            return Container;
        }

        /// <inheritdoc/>
        public override IEnumerable<ModelBase> Elements => this.instances!;

        /// <inheritdoc/>
        public override IReadOnlyList<ModelBase> AllModelsRecursive(List<ModelBase> models = null)
        {
            models = models ?? new List<ModelBase>();

            if (this.Container)
            {
                return models;
            }
            else
            {
                //Add self
                models.Add(this);

                AllModelsChildrenRecursive(models);
            }

            return models;
        }

        /// <summary>
        /// An updater method to signal this InternalPortConnector to
        /// update itself.
        /// </summary>
        /// <param name="template">A template to be used to update this
        /// InternalPortConnector</param>
        public void Update(IConnection template)
        {
            // A null template is ignored. Re-entry during an update is also ignored, because
            // updateInProgress stays set until the finally block runs.
            if ((template == null) || updateInProgress)
            {
                return;
            }

            // Prevent item from recursively updating during event
            // notification cascade.
            try
            {
                updateInProgress = true;

                //Set to latest template 
                this.sourceTemplate = template;

                // A revision change means the template or its parameters changed since the last
                // read. For containers this forces a full rebuild before resizing.
                bool loadArrayOfConnections = false;
                if (this.sourceTemplateRevision != template.Revision)
                {
                    loadArrayOfConnections = true;
                }
                this.sourceTemplateRevision = template.Revision;

                // An erroneous template clears all live connections, unless the template still
                // requires a runtime check.
                if ((template.HasTemplateError) && (!template.State.RequiresRuntimeCheck))
                {
                    ResetConnection();
                    return;
                }

                SetContainerProperty(template);

                if (!this.Container)
                {
                    UpdateNonContainerConnection(template);
                }
                else
                {
                    if (loadArrayOfConnections)
                    {
                        //If the parameter values changes then for multi-port connectors
                        //the internal connectors in submodlels in the 1's must be recalculated. 
                        ResetConnection();
                    }

                    //Resize array elements if iterator parameter has changed
                    ResizeArrayOfPortConnectors();
                }
            }
            finally
            {
                updateInProgress = false;
            }
        }

        /// <summary>
        /// Checks if the From or To port of this connector is already used in another connection.
        /// </summary>
        /// <returns>true if the same From or To port exists in another connection</returns>
        public bool DoesSameFromOrToPortExistsInAnotherConnection()
        {
            return DoesSameFromOrToPortExistsInAnotherConnection(this.FromPort, this.ToPort);
        }

        /// <summary>
        /// Updates this InternalPortConnector from its current source template.
        /// </summary>
        public void Update()
        {
            Update(this.sourceTemplate);
        }

        /// <summary>
        /// Generates the relative key paths of the connections
        /// from the connection template passed in.
        /// </summary>
        /// <param name="template">Specification to create the connections from</param>
        /// <param name="owner">Owner model</param>
        /// <returns></returns>
        public static List<string> GenerateSetOfConnectionsRelativeKeyPaths
        (
            IConnection template,
            ModelBase owner
        )
        {
            List<string> connections = new List<string>();

            if (!IsContainer(template))
            {
                connections.Add(Connection.GenerateFromRelativePath(template, owner));
                connections.Add(Connection.GenerateToRelativePath(template, owner));
            }
            else
            {
                IConnectionState templateState = template.State;

                CalculateStartAndEndOfIteration(templateState,
                   out int start, out int end, owner);

                for (int iterator = start; iterator <= end; iterator++)
                {
                    RelativeKey connection = CalculateConnectionFromRelativeKey
                        (template, templateState, iterator, owner);
                    connections.Add(connection.RelativePath);

                    connection = CalculateConnectionToRelativeKey(template, templateState, iterator,
                        owner);
                    connections.Add(connection.RelativePath);
                }

            }
            return connections;
        }

        /// <inheritdoc/>
        public void UpdateConnectionCountWithCompilation()
        {
            if(!this.Container)
            {
                ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(this.FromPort, this.ToPort);
            }
        }

        #region Non-Array Connection Update

        private void UpdateNonContainerConnection(IConnection template)
        {
            ModelBase owner = (ModelBase) this.Owner;

            string fromRelativePath = Connection.GenerateFromRelativePath(template, owner);
            string fromPortWithIndex = fromRelativePath;

            // A multi-port end is addressed through its element named after the template, for
            // example "path[Name]". That indexed path is what the current port is compared
            // against.
            if (IsFromMultiPort())
            {
                fromPortWithIndex = fromRelativePath + "[" + sourceTemplate!.Name + "]";
            }

            string toRelativePath = Connection.GenerateToRelativePath(template, owner);
            string toPortWithIndex = toRelativePath;

            if (IsToMultiPort())
            {
                toPortWithIndex = toRelativePath + "[" + sourceTemplate!.Name + "]";
            }

            //Update only when one of the ports other than not valid
            bool updatePorts = !alreadyConnected;

            if (!updatePorts)
            {
                if ((this.FromPort is null) || (!this.FromPort.RelativePath!.Equals(fromPortWithIndex, StringComparison.Ordinal)))
                {
                    updatePorts = true;
                }
                else if ((this.ToPort is null) || (!this.ToPort.RelativePath!.Equals(toPortWithIndex, StringComparison.Ordinal)))
                {
                    updatePorts = true;
                }
                else if (this.FromPort is null || this.ToPort is null || this.NeedsReconnectDueToFromOrToPortBecomingAvailable())
                {
                    updatePorts = true;
                }
            }
            
            // ResetConnection runs first so the old counts and names are released before the new
            // ports are set. Skipping it would double-count the port connections.
            if(updatePorts)
            {
                //If both ports are not valid, Update()
                //is no-op as position has not changed
                this.ResetConnection();

                RelativeKey connectionFromRelativeKey = null;
                RelativeKey connectionToRelativeKey = null;

                connectionFromRelativeKey = fromRelativePath is null ? null :
                    new RelativeKey(Owner!, fromRelativePath);

                connectionToRelativeKey = toRelativePath is null ? null :
                    new RelativeKey(Owner!, toRelativePath);

                var multiPortSubmodelsCreated = true;

                if (this.IsMultiPortConnection())
                {
                    //If relative key is not found in submodel, it should be created.
                    //This is done in case of a model having both a existing 
                    //multi-port element with streams and a new element with stream name
                    multiPortSubmodelsCreated = CreateMultiPortsAndCalculateFromToRelativeKeys(ref connectionFromRelativeKey,
                        ref connectionToRelativeKey, sourceTemplate!.Name);
                }

                // When multi-port elements cannot be created, the ports are left unset. Revision
                // is still bumped so observers see the change.
                if (multiPortSubmodelsCreated)
                {
                    this.SetFromPort(connectionFromRelativeKey, false, updateConnectionCount: false);
                    this.SetToPort(connectionToRelativeKey, false, updateConnectionCount: false);

                    // Counts are updated only after a successful Connect, so a failed connection
                    // leaves port counts untouched.
                    if (this.Connect(false, false))
                    {
                        ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(this.FromPort, this.ToPort);
                    }
                }

                this.Revision++;
            }
        }

        private bool DoesSameFromOrToPortExistsInAnotherConnection(RelativeKey from, RelativeKey to)
        {
            // The duplicate check applies only to templates needing runtime checks, and only when
            // both ends are known. A match on either end counts as a duplicate.
            return sourceTemplate!.State.RequiresRuntimeCheck && from is not null &&
                   to is not null &&
                   ((ModelBase)Owner!).ModelConnectorDictionary.Any(cc => !ReferenceEquals(cc, this) && (from.Equals(cc.FromPort) || to.Equals(cc.ToPort)));
        }
        #endregion

        #region Array Connection Update

        #region General Methods

        private static bool IsContainer(IConnection template)
        {
            // A start-iterator expression makes an indexed array container. A multi-port end on
            // the model's own port also makes a container.
            bool isContainer = (template.State.StartIteratorExpression != null) ||
            (IsMultiPortConnectionContainer(template));

            return isContainer;       
        }

        private void SetContainerProperty(IConnection template)
        {
            this.Container = IsContainer(template);
        }

        /// <summary>
        /// Checks if multi-sort connector(containing) either from(or) to port is 
        /// available as an elements. If yes, then it has to reconnect
        /// </summary>
        /// <returns>true if reconnect required</returns>
        private bool NeedsReconnectDueToFromOrToPortBecomingAvailable()
        {
            PortInstance fromPmmPort = GetFromPort();
            PortInstance toPmmPort = GetToPort();

            //Check the From (or) To Port is NOT a multiport element till now
            if ((fromPmmPort != null) && string.IsNullOrEmpty(fromPmmPort.ConnectorName))
            {
                return true;
            }
            //Check the From (or) To Port is NOT a multiport element till now
            else if ((toPmmPort != null) && string.IsNullOrEmpty(toPmmPort.ConnectorName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method is used to check if the 'StartIteratorExpression' is used or not.
        /// </summary>
        /// <returns> true  - if connector from port or to port is dynamic and dependent on Start iterator</returns>
        private bool IsIteratorUsed()
        {
            return !(string.IsNullOrEmpty(sourceTemplate.StartIteratorExpression));
        }

        /// <summary>
        /// This method is used for Updating Array port connectors, when
        /// model :
        /// - has arrays of connections
        /// - has multi-multi-port connections
        /// - has multi-single port connections
        /// </summary>
        private void ResizeArrayOfPortConnectors()
        {
            if (!this.Container)
            {
                return;
            }

            //Handles the multi-'port connections' case via a special update logic if model has 'no array of connections' 
            if (IsMultiPortConnection(sourceTemplate) && (!IsIteratorUsed()))
            {
                //Call Separate method for all the logic of adding and updating instances related to multi - multi port connector resize
                AddUpdateSetOfMultiPortConnections();
                return;
            }

            CalculateStartAndEndOfIteration(sourceTemplate.State, out int start, out int end, (ModelBase)this.Owner!);

            // startIterator is remembered so a later shift of the range start forces a full
            // rebuild. Trimming or appending only handles changes at the end.
            bool startIterationHasNotChanged = (this.startIterator == start);
            this.startIterator = start;

            //If connection is updateble, then do not need to check start iterator parameter value(PMM-28243)
            if (startIterationHasNotChanged && sourceTemplate.State.RequiresRuntimeCheck)
            {
                var relativeKey = CalculateConnectionFromRelativeKey(sourceTemplate, sourceTemplate.State, start, (ModelBase)this.Owner!);

                //The ConnectionFrom port is different from the ConnectionFrom mentioned in connection template(PMM-28243)
                if (instances!.Count > 0 && !relativeKey.Equals(this.instances!.First().FromPort))
                {
                    startIterationHasNotChanged = false;
                }
            }

            if (startIterationHasNotChanged)
            {
                //Update internal and external connections if 'ConnectionFrom port' indexed parameter has changed (PMM-28332)
                if (AddOrRemoveConnectionElementsAtTheEnd(sourceTemplate, end, start))
                {
                    //If there are deleted connections in the internal port connectors, delete all connections and re-connect them again.
                    RemoveExistingAndRecomputeConnections(start, end);
                }
                else
                {
                    //Lambdaexpression is used in ConnnectionFrom port or ConnectionTo port,then need to check if the connect is -1 on Port other than the port used in lambda expression
                    foreach (var instance in this.instances!)
                        {
                        // When sizes already match, only elements not yet connected are retried.
                        // They may have been blocked before by a port that was unavailable at the
                        // time.
                        if ((!instance.alreadyConnected && instance.Connect(false, false)))
                        {
                            ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(instance.FromPort, instance.ToPort, noCompilation: true);
                        }
                    }
                }
            }
            else
            {
                //If there are deleted connectors in the array of connectors,delete all connections and re-connect
                RemoveExistingAndRecomputeConnections(start, end);
            }

            //Remove internal port connectors whose From (or) To port is NOT available any longer. 
            RemoveConnectorsWhoseFromOrToPortIsNotValid();
        }

        private void RemoveExistingAndRecomputeConnections(int start, int end)
        {
            this.ResetConnection();
            this.AddSetOfConnectionsAndConnectPorts(sourceTemplate!, start, end);
        }

        /// <summary>
        /// Method will add new connections at the end to equalize the total number of connections to number of start and end iteration
        /// Unit A  [110 , 120 ; 99]
        /// Connector iteration Start : 110 End : 120
        /// FromPort - "Unit A[Pmm2]"
        /// if Startindexof Parameter "Pmm2" is 110 then by default it has total 10 instances from 110 to 120.
        /// When parameter "Pmm2" value changes to 99, Internalportconnectors also increases at end equalziing it to total number of iteration(start to end iteration)
        /// Total collections will have 110 - 120 and 99 - 109 and creates a new internal port
        /// Unit A  [99 , 120 ; 110]
        /// </summary>
        /// <param name="end">End iteration</param>
        /// <param name="start">start iteration</param>
        /// <param name="template">Current Connection Template IConnection</param>
        /// <returns>returns true if Removing connection elements(instances) is required.</returns>
        private bool AddOrRemoveConnectionElementsAtTheEnd(IConnection template, int end, int start)
        {
            // Instance count for an inclusive range: start 110, end 120 gives 120 + 1 - 110 = 11.
            // An inverted range (end < start) gives 0, so every existing element is removed.
            int shouldBeNumberOfInstance = ((end < start) ? 0 : end + 1 - start);

            int currentlyAvailableInstances = this.instances.Count;

          
            // A positive difference means surplus elements to remove, and a negative one means
            // that many elements are missing. Example: 11 present and 14 wanted gives -3.
            int shouldBeAddedOrRemovedInstances = currentlyAvailableInstances - shouldBeNumberOfInstance;
            if (shouldBeAddedOrRemovedInstances >= 0)
            {
                //Remove instances (if value of the FromPort index is less than before)
                for (int i = 0; i < shouldBeAddedOrRemovedInstances; i++)
                {
                    var instance = instances.Last();
                    DisconnectAndRemoveInstanceElement(instance);
                }
            }
            else
            {
                //Add instances (if value of the FromPort index is greater than before)
                start += currentlyAvailableInstances;
                end = start + (shouldBeAddedOrRemovedInstances * -1) - 1;
                // Fewer additions than requested means some elements were skipped because their
                // From or To port is already used elsewhere. The caller then rebuilds the whole
                // array instead of leaving gaps.
                if ((AddSetOfConnectionsAndConnectPorts(template, start, end) < -shouldBeAddedOrRemovedInstances))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Method to remove internal port connectors whose From (or) To
        /// port is NOT available any longer
        /// </summary>
        private void RemoveConnectorsWhoseFromOrToPortIsNotValid()
        {
            int number = instances!.Count;
            // The scan goes from the end and stops at the first valid or already-marked element.
            // Only an invalid tail is trimmed, and invalid elements in the middle are kept.
            for (int i = 0; i < number; i++)
            {
                //Enumerate instances in reverse to handle 'remove instance while enumerating' collection
                var instance = instances.Last();
                if (instance.AreConnectorFromAndToPortsValid() || (instance.MarkToBeDeleted))
                {
                    break;
                }

                // Marking before removal prevents the same element from being processed twice
                // through re-entrant calls.
                instance.MarkToBeDeleted = true;
                DisconnectAndRemoveInstanceElement(instance, true);
            }
        }

        private void DisconnectAndRemoveInstanceElement(InternalPortConnector instance, bool isCompileOwnerModelRequired = false)
        {
            RemoveMultiPortInSubmodel(instance);

            // Callers that skip recompiling the owner decrement counts up front. Otherwise the
            // compiling update runs after the element is detached, so the count reflects its
            // absence.
            if(!isCompileOwnerModelRequired)
            {
                //Reduce connection count if owner model is not recompiled
                ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(instance.FromPort, instance.ToPort, -1);
            }

            ResetConnectorNameOnSubmodelPorts(instance);
            instance.Disconnect();
            // The element is removed from both the local list and the owner model, keeping
            // Elements and the owner's children in step.
            instances!.Remove(instance);
            ((ModelBase)Owner!).RemoveChild(instance);

            if(isCompileOwnerModelRequired)
            {
                //Recompile owner model to calculate frompot,toport and pre-connector count
                ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(instance.FromPort, instance.ToPort, -1);
            }
        }

        /// <summary>
        /// Reset Connector Name in Port Instance when Internal port Connector is Deleted
        /// </summary>
        /// <param name="ipcInstance">Internal port Connector Instance</param>
        private static void ResetConnectorNameOnSubmodelPorts(InternalPortConnector ipcInstance)
        {
            if(ipcInstance.FromPort != null && ipcInstance.ToPort != null && ipcInstance.FromPort.SimObject != null && ipcInstance.ToPort.SimObject != null)
            {
                PortInstance fromPmmPort = (PortInstance)ipcInstance.FromPort.SimObject;
                PortInstance toPmmPort = (PortInstance)ipcInstance.ToPort.SimObject;

                // A port name is cleared only if it still names this connector, so a port already
                // taken over by another connector keeps its name.
                if (fromPmmPort.ConnectorName == ipcInstance.Name)
                {
                    fromPmmPort.ConnectorName = string.Empty;
                }

                if (toPmmPort.ConnectorName == ipcInstance.Name)
                {
                    toPmmPort.ConnectorName = string.Empty;
                }
            }
        }

        private int AddSetOfConnectionsAndConnectPorts(IConnection template, int start, int end)
        {
                //Do NOT recompile the owner model after connecting (to save time)         
            var numberOfConnectorsAdded = this.AddSetOfConnections(template, start, end, underConstruction:false);
            ConnectPorts(numberOfConnectorsAdded);

            return numberOfConnectorsAdded;
        }

        #endregion

        /// <summary>
        /// This method is used to Create Instance of Internal port connector and Add and  Connect Port in the Array Elements(Array Index) of the  IConnection Template
        /// </summary>
        /// <param name="template">Current Connection Template IConnection</param>
        private void AddSetOfConnections(IConnection template)
        {
            //Handles the multi 'port connections' case via a special update logic if model has no indexed connections
            if (IsMultiPortConnection(template))
            {
                //Call Separate method for all the logic of updating instances related to multi-multi port connector
                AddUpdateSetOfMultiPortConnections();
                return;
            }

            CalculateStartAndEndOfIteration(template.State, out int start, out int end, (ModelBase)this.Owner!);

            //Needed to track whether iterator value change needs update to number of instances (PMM-29493)
            this.startIterator = start;
             
            //Do NOT recompile the owner model after connecting and set isUnderConstruction to true(to save time)
            AddSetOfConnections(template, start, end, underConstruction:true);
        }

        /// <summary>
        /// Method used for making connections for the newly added elements only between FromPort and ToPorts.
        /// </summary>
        /// <param name="numberOfNewConnectors">count of ports that needs to be connected</param>
        void ConnectPorts(int numberOfNewConnectors)
        {
            if(numberOfNewConnectors <= 0)
            {
                return;
            }

            // Recompile from from the first added IPCConnectors
             int startOfDoNoRecompileConnection = instances!.Count - numberOfNewConnectors;
             int end = instances.Count-1;
            
             // Every new connector except the last connects with its second argument true. Only
             // the final one passes false, which appears to be the call that compiles, so
             // compilation runs once per batch instead of once per element.
             for (int i = startOfDoNoRecompileConnection; i < end; i++)
             {
                 instances[i].Connect(false, true);
             }
            
             //Compile from the last added IPCConnector
             //In Final run marked connection should revert
             instances[end].Connect(false, false);
        }

        int AddSetOfConnections(IConnection template, int start, int end, bool underConstruction = false)
        {
            ModelBase owner = (ModelBase) this.Owner!;
            IConnectionState templateState = template.State;

            // Element names are numbered from 1 after the existing count, not by the iterator
            // value. Skipped elements do not consume a number, so names stay contiguous.
            int iterator = this.instances!.Count + 1;
            int counter = 0;

            for (int index = start; index <= end; index++)
            {
                // Example: template "C" with 3 existing elements names the next one "C[4]".
                string name = string.Join(string.Empty, template.Name, "[", iterator, "]");

                RelativeKey connectionFromRelativeKey = CalculateConnectionFromRelativeKey(template, templateState, index, owner, true);

                RelativeKey connectionToRelativeKey = CalculateConnectionToRelativeKey(template, templateState, index, owner, true);

                // Submodel sequence indexes are recorded only for strictly consecutive pairs (to =
                // from + 1, from > 0). Otherwise both ends are reset to 0.
                CheckIncrementOrderOfFromToIndex(connectionFromRelativeKey, connectionToRelativeKey);

                CreateMultiPortsAndCalculateFromToRelativeKeys(ref connectionFromRelativeKey,
                    ref connectionToRelativeKey, name);

                // A duplicate end port skips the element with a logged warning and no count
                // change. The returned counter excludes it.
                if (DoesSameFromOrToPortExistsInAnotherConnection(connectionFromRelativeKey, connectionToRelativeKey))
                {
                    LogUtilities.LogWarning("Port connection element: " +
                        this.FlattenName() + " with element name: " + name +
                        "  is not added to the simulation as same From or To port exists in another connection");
                }
                else
                {
                    InternalPortConnector connection = new InternalPortConnector(owner, name, connectionFromRelativeKey, connectionToRelativeKey);
                    owner.AddSimObject(connection);
                    this.instances.Add(connection);

                    //Do NOT recompile and relink ports while underConstruction (to save time )
                    if (underConstruction)
                    {
                        ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(connectionFromRelativeKey, connectionToRelativeKey, 1);
                    }
                    else
                    {
                        ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(connectionFromRelativeKey, connectionToRelativeKey, 1);
                    }

                    iterator += 1;
                    counter += 1;
                }
            }
            return counter;
        }

        static RelativeKey CalculateConnectionToRelativeKey
        (
            IConnection template,
            IConnectionState templateState,
            int iterator, 
            ModelBase owner,
            bool recordIndex = false
        )
        {
            RelativeKey connectionRelativeKey;
            if (templateState.ConnectionToIteratorTokenExpression == null)
            {
                 connectionRelativeKey = new RelativeKey(owner, template.ConnectionTo.RelativePath);
            }
            else
            {
                var toPortIndex = Parser.ParameterDictionary.ComputeValueFromLambdaExpression(
                    templateState.ConnectionToIteratorTokenLambdaExpression, owner, iterator);

                var relativePath = Connection.GenerateRelativePathIndexingIntoArrayOfSubmodels
                    (template.ConnectionTo.RelativePath, toPortIndex);
                connectionRelativeKey = new RelativeKey(owner, relativePath);

                if (recordIndex)
                {
                    SetSubmodelIndex(connectionRelativeKey, toPortIndex);
                }
            }
            return connectionRelativeKey;
        }

        static RelativeKey CalculateConnectionFromRelativeKey
        (
           IConnection template,
           IConnectionState templateState,
           int iterator,
           ModelBase owner,
           bool recordIndex = false
        )
        {
            RelativeKey connectionRelativeKey;
            if (templateState.ConnectionFromIteratorTokenExpression == null)
            {
                connectionRelativeKey = new RelativeKey(owner, template.ConnectionFrom.RelativePath);
            }
            else
            {
                var fromPortIndex = Parser.ParameterDictionary.ComputeValueFromLambdaExpression(
                    templateState.ConnectionFromIteratorTokenLambdaExpression, owner, iterator);

                var relativePath = Connection.GenerateRelativePathIndexingIntoArrayOfSubmodels
                    (template.ConnectionFrom.RelativePath, fromPortIndex);
                connectionRelativeKey = new RelativeKey(owner, relativePath);

                // The From index is recorded only when it evaluates to 1, whereas the To index is
                // recorded for any value.
                if(recordIndex && fromPortIndex == 1)
                {
                    SetSubmodelIndex(connectionRelativeKey, fromPortIndex);
                }
            }
            return connectionRelativeKey;
        }

        static int GetSubmodelIndex(RelativeKey connectionRelativeKey)
        {
            // The sequence is read from the owner of the port's submodel. 0 means the port is not
            // in a submodel array.
            if (connectionRelativeKey.SimObject is ModelBase submodelInstance && 
                submodelInstance.Owner is ModelBase submodelInArrayParent)
            {
                return submodelInArrayParent.Sequence;
            }

            //If non submodel in array is used, then no checks are needed
            return 0;
        }

         static void SetSubmodelIndex(RelativeKey connectionRelativeKey, int calculatedIndexToExpr)
        {
            if (connectionRelativeKey.SimObject is ModelBase submodelInstance &&
                submodelInstance.Owner is ModelBase submodelInArrayParent)
            {
                submodelInArrayParent.Sequence = calculatedIndexToExpr;
            }
        }

        static void CheckIncrementOrderOfFromToIndex(RelativeKey connectionFromRelativeKey,
                                                     RelativeKey connectionToRelativeKey)
        {
            var fromPortSubmodelIndex = GetSubmodelIndex(connectionFromRelativeKey);
            var toPortSubmodelIndex = GetSubmodelIndex(connectionToRelativeKey);

            if (!(fromPortSubmodelIndex > 0 && toPortSubmodelIndex - fromPortSubmodelIndex == 1))
            {
                SetSubmodelIndex(connectionFromRelativeKey, 0);
                SetSubmodelIndex(connectionToRelativeKey, 0);
            }
        }

        static void CalculateStartAndEndOfIteration(IConnectionState templateState, out int start,
            out int end, ModelBase owner)
        {
            var startIteratorLambdaExpression = templateState.StartIteratorLambdaExpression;
            // Item2 of each expression tuple is evaluated against the owner's integer parameters.
            // Both bounds are inclusive in every loop that uses them.
            start = ComputeValueFromLambdaExpression(startIteratorLambdaExpression.Item2, owner);

            var endIteratorLambdaExpression = templateState.EndIteratorLambdaExpression;
            end = ComputeValueFromLambdaExpression(endIteratorLambdaExpression.Item2, owner);
        }

        void SetToPortRelativeKey(IConnection template)
        {
            var toPortRelativePath = Connection.GenerateToRelativePath(template, (ModelBase)this.Owner!);

            this.ToPort = GenerateRelativeKey(toPortRelativePath);
        }

        RelativeKey GenerateRelativeKey(string? targetRelativePath)
        {
            if (targetRelativePath != null)
            {
                return  new RelativeKey(this.Owner!, targetRelativePath);
            }
            else
            {
                return null;
            }
        }

        void SetFromPortRelativeKey(IConnection template)
        {
            var fromPortRelativePath = Connection.GenerateFromRelativePath(template, (ModelBase)this.Owner!);
            this.FromPort = GenerateRelativeKey(fromPortRelativePath);
        }

        static int ComputeValueFromLambdaExpression(Func<IDictionary<string, ISimObjectInConditionExpressions>,
                                                      int> function, ModelBase owner)
        {
            var dictionary = Parser.ParameterDictionary.DictionaryOfIntegerParametersInOwnerModel(owner);

            var evaluatedTreeQuad = function.Invoke(dictionary);

            return evaluatedTreeQuad;
        }

        #endregion

        #region Commonly Required for Both Array and Multiport

        /// <summary>
        /// Method is used to generate all the Multi-Port connections that are defined in combination with Multi-Port elements in the container.
        /// If the multi- sort name is defined in the port then return empty list for relative paths. 
        /// If there is only multi-port defined in port and container; create connections based on 
        /// resolved value of the parameter that is defined either in the 'FromPort' OR 'ToPort'.
        /// </summary>
        /// <param name="templateConnection">Connector information used to make port connections.</param>
        /// <param name="ownerModel">The submodel to which the connector will belong to.</param>
        /// <param name="portConnectionsMap">Connection Port Maps</param>
        /// <returns>list of connection relative paths formed</returns>
        public static List<string> GenerateMultiportConnectionsRelativePaths(IConnection templateConnection, ModelBase ownerModel,
                                                                                Dictionary<string, List<string>> portConnectionsMap)
        {
            List<string> connections = new List<string>();

            // An empty result is returned unless exactly one end is a multi-port and both ends are
            // port types.
            if ((!(templateConnection.ConnectionFrom.SimObject is PortType templateScopeFromPort)) ||
                    (!(templateConnection.ConnectionTo.SimObject is PortType templateScopeToPort)) ||
                    ((templateScopeFromPort.IsMultiple) && (templateScopeToPort.IsMultiple)))
            {
                //returning empty list of relativePaths if the the Ports in the connector are not of type single port. 
                return connections;
            }

            if (templateScopeFromPort.IsMultiple)
            {
                //'FromPort' is a multi-port. Connections are made based on 'ToPort'.
                GenerateMultiportConnectionsRelativePaths(templateConnection.ConnectionFrom.RelativePath,
                                                          templateConnection.State.ConnectionToIteratorTokenExpression,
                                                          templateConnection.ConnectionTo.RelativePath,
                                                          ownerModel, portConnectionsMap, connections);
            }
            else if (templateScopeToPort.IsMultiple)
            {
                //'ToPort' is a multi-port. Connections are made based on 'FromPort'.
                GenerateMultiportConnectionsRelativePaths(templateConnection.ConnectionTo.RelativePath,
                                                          templateConnection.State.ConnectionFromIteratorTokenExpression,
                                                          templateConnection.ConnectionFrom.RelativePath,
                                                          ownerModel, portConnectionsMap, connections);
            }

            return connections;
        }

        /// <summary>
        /// Method is used to check if the Port connection is container connection (OR) not.
        /// If the multi-port name is defined in the port, based on which connection needs to be created then it is 
        /// not a container. Example : 'opSteam' in port is defined as multi-port. If the connection defined is  
        /// "sT001.opSteam[name]:sT100".  In this case the connection defination is satisfied and connection needs  to be created.
        /// If the multi-port name is NOT defined in the port, then check for containers based on conditions defined. Example : 'opSteam' in 
        /// port is defined as multi-port. If the connection defined is "sT001.opSteam:sT100". In this case the connection is not satisfied as
        /// multi-port name is not defined  and connection needs to be created.
        /// </summary>
        /// <param name="templateConnection">Connector information used to make port connections.</param>
        /// <returns>result containing if the connection is a container (true) (or) not (false)</returns>
        public static bool IsMultiPortConnectionContainer(IConnection templateConnection)
        {
            bool isContainer = false;

            if ((templateConnection.ConnectionFrom.SimObject is PortType templateScopeFromPort)
                && (templateConnection.ConnectionTo.SimObject is PortType templateScopeToPort))
            {
                // Only a multi-port on the model's own port, not one inside a submodel, makes the
                // connection a container.
                if ((templateScopeFromPort.IsMultiple) && (ModelCompileMethods.IsPortOnModelGivenPortConnectionRelativePath(templateConnection.ConnectionFrom.RelativePath))
                    || ((templateScopeToPort.IsMultiple) && (ModelCompileMethods.IsPortOnModelGivenPortConnectionRelativePath(templateConnection.ConnectionTo.RelativePath))))
                {
                    isContainer = true;
                }
            }

            return isContainer;
        }

        /// <summary>
        /// Checks if connection is a Multi-Port Connection.
        /// </summary>
        /// <param name="templateConnection">Connection</param>
        /// <returns></returns>
        public static bool IsMultiPortConnection(IConnection templateConnection)
        {
            bool isMulti = false;

            if ((templateConnection.ConnectionFrom.SimObject is PortType templateScopeFromPort)
            && (templateConnection.ConnectionTo.SimObject is PortType templateScopeToPort))
            {
                if (templateScopeFromPort.IsMultiple || templateScopeToPort.IsMultiple)
                {
                    isMulti = true;
                }
            }

            return isMulti;
        }

        /// <summary>
        /// Checks if connection is a Multi-Port Connection.
        /// </summary>
        public bool IsMultiPortConnection()
        {
            return IsMultiPortConnection(this.sourceTemplate!);
        }

        /// <summary>
        /// Method is used to check if the Connection has MultiPorts on both from and to Port. 
        /// 'True' - If the connection is both 'FromPort' and 'ToPort' is  a Multi-Port. (eg: sTO1.opSteam[SteamID]:sTO2.opSteam[SteamID]).
        /// 'False' - If the connection is either 'FromPort' OR 'ToPort' is  a Multi-Port. (eg: sTO1.opSteam:sTO2.opSteam[SteamID] 
        ///                                                                              OR  sTO1.opSteam[SteamID]:sTO2.opSteam)
        /// </summary>
        /// <returns>true if its a connection between multi-port on both  sides.</returns>
        public bool IsConnectionBetweenMultiPortsOnBothSides()
        {

            bool isMultiOnBothSides = false;

            if ((sourceTemplate.ConnectionFrom.SimObject is PortType templateScopeFromPort)
                && (sourceTemplate.ConnectionTo.SimObject is PortType templateScopeToPort))
            {
                if (templateScopeFromPort.IsMultiple && templateScopeToPort.IsMultiple)
                {
                    isMultiOnBothSides = true;
                }
            }

            return isMultiOnBothSides;
        }

        /// <summary>
        /// Method is used to check if the port passed as a string is used in the internal port connector or not
        /// </summary>
        /// <param name="portName">Port name which needs to be checked to find if the port is used in the connector </param>
        /// <returns>Flag indicating if the port name is used in the connector or not.</returns>
        public bool IsPortUsedInConnector(string portName)
        {
            return sourceTemplate.ConnectionFrom.RelativePath.Equals(portName, StringComparison.OrdinalIgnoreCase) ||
                   sourceTemplate.ConnectionTo.RelativePath.Equals(portName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Method is to handle updating of internal port connector, when single port stream names are modified
        /// having 'MultiiPorts' in the internal port connector.
        /// </summary>
        /// <param name="oldStreamName">old stream name for the multi-port element</param>
        /// <param name="newStreamName">new stream name for the multi-port element </param>
        public void RenamePortConnectorElement(string oldStreamName, string newStreamName)
        {
            string oldName = this.Name + "[" + oldStreamName + "]";
            string newName = this.Name + "[" + newStreamName + "]";

            // The indexer throws if no connector is named "Name[old]". Callers must pass an
            // existing stream name.
            InternalPortConnector portConnectorElement = (InternalPortConnector)this.ownerModel.ModelConnectorDictionary[oldName];
            // The element is removed and re-added under its new name so the kernel and instances
            // are keyed by the current name.
            ownerModel.Kernel.RemoveSimObject(portConnectorElement.Name);
            this.instances!.Remove(portConnectorElement);

            portConnectorElement.Name = newName;

            ownerModel.Kernel.AddSimObject(portConnectorElement);
            this.instances.Add(portConnectorElement);

            UpdateExternalAndInternalMultiPortEndPoints(portConnectorElement, oldStreamName, newStreamName);

            portConnectorElement.Revision++;
        }

        void UpdateExternalAndInternalMultiPortEndPoints(InternalPortConnector ipcElement, string oldStreamName, string newStreamName)
        {
            string fromRelativePath = Connection.GenerateFromRelativePath(sourceTemplate!, ownerModel);
            RelativeKey connectionFromRelativeKey = GenerateRelativeKey(fromRelativePath);

            string toRelativePath = Connection.GenerateToRelativePath(sourceTemplate!, ownerModel);
            RelativeKey connectionToRelativeKey = GenerateRelativeKey(toRelativePath);


            RelativeKey externalMultiPort = null;
            bool isFromPortExternalMultiPort = false;

            GetExternalMultiPort(connectionFromRelativeKey, connectionToRelativeKey,
                                 ref externalMultiPort, ref isFromPortExternalMultiPort);

            // The external element is looked up by the new stream name. When none matches, the
            // else branch rebuilds the external end path as "path[new]".
            PortInstance externalMultiPortElement = ((PortInstance)externalMultiPort.SimObject).Instances.FirstOrDefault(e => e.ConnectorName == newStreamName);

            //Port connector element whose External end is connected to a matching multi-port element is
            //identified and internal connectors are updated to point properly once again

            RelativeKey otherEndOfConnection;

            if (externalMultiPortElement != null)
            {
                otherEndOfConnection = new RelativeKey(ownerModel, externalMultiPortElement.Name);

                PortInstance submodelMultiPortElement;

                if (isFromPortExternalMultiPort && (otherEndOfConnection.SimObject != null))
                {
                    ipcElement.SetFromPort(otherEndOfConnection, false, false);

                    submodelMultiPortElement = (PortInstance)ipcElement.ToPort.SimObject;
                    if (submodelMultiPortElement != null)
                    {
                        submodelMultiPortElement.ConnectorName = newStreamName;

                        ipcElement.ResetToMultiPortElementWhenStreamIsRenamed(oldStreamName, newStreamName, submodelMultiPortElement);
                    }
                }
                else
                {

                    submodelMultiPortElement = (PortInstance)ipcElement.FromPort.SimObject;
                    if (submodelMultiPortElement != null)
                    {
                        submodelMultiPortElement.ConnectorName = newStreamName;
                        ipcElement.ResetFromMultiPortElementWhenStreamIsRenamed(oldStreamName, newStreamName, submodelMultiPortElement);
                    }
                    ipcElement.SetToPort(otherEndOfConnection, false, false);

                }

                UpdateVariableParameterConnections(ipcElement, isFromPortExternalMultiPort, externalMultiPortElement, submodelMultiPortElement);
            }
            else
            {
                PortInstance otherEndConnectorElement;

                //In case of non-matching stream name
                if (isFromPortExternalMultiPort)
                {
                    otherEndConnectorElement = (PortInstance)ipcElement.ToPort.SimObject;
                    otherEndConnectorElement.ConnectorName = newStreamName;
                    ipcElement.ResetToMultiPortElementWhenStreamIsRenamed(oldStreamName, newStreamName, otherEndConnectorElement);

                    var fromPortKey = new RelativeKey(ownerModel, (fromRelativePath + "[" + newStreamName + "]"));
                    ipcElement.SetFromPort(fromPortKey, false, false);

                }
                else
                {
                    otherEndConnectorElement = (PortInstance)ipcElement.FromPort.SimObject;
                    otherEndConnectorElement.ConnectorName = newStreamName;
                    ipcElement.ResetFromMultiPortElementWhenStreamIsRenamed(oldStreamName, newStreamName, otherEndConnectorElement);

                    var toPortKey = new RelativeKey(ownerModel, (toRelativePath + "[" + newStreamName + "]"));
                    ipcElement.SetToPort(toPortKey, false, false);

                }

               
            }

        }
        #endregion
        private static void UpdateVariableParameterConnections(InternalPortConnector ipcElement, bool isFromPortExternalMultiPort, PortInstance fromOrToExternalMultiPortElement, PortInstance fromOrToSubmodelMultiPortElement)
        {
             if (isFromPortExternalMultiPort)
                    {
                ipcElement.UpdateVariableParameterConnections(fromOrToExternalMultiPortElement, fromOrToSubmodelMultiPortElement);
            }
                    else
                    {
                ipcElement.UpdateVariableParameterConnections(fromOrToSubmodelMultiPortElement, fromOrToExternalMultiPortElement);
                    }
        }

        #region Updating Multi Multi - Port Connector Update.

        /// <summary>
        /// This method is used to add/update the set of connections when both ends of the models are multi-ports.
        /// This is termed as multi-multi port connector in this code.
        /// </summary>
        private void AddUpdateSetOfMultiPortConnections()
        {

            PortType templateScopeFromPort = sourceTemplate.ConnectionFrom.SimObject as PortType;
            PortType templateScopeToPort = sourceTemplate.ConnectionTo.SimObject as PortType;

            this.ownerModel.SetInternalPortConnectorWarning(this.PrimaryKey, false);

            if (templateScopeFromPort != null && templateScopeToPort != null && templateScopeFromPort.IsMultiple && templateScopeToPort.IsMultiple)
            {
                string fromRelativePath = Connection.GenerateFromRelativePath(sourceTemplate, ownerModel);
                RelativeKey connectionFromRelativeKey = GenerateRelativeKey(fromRelativePath);

                string toRelativePath = Connection.GenerateToRelativePath(sourceTemplate, ownerModel);
                RelativeKey connectionToRelativeKey = GenerateRelativeKey(toRelativePath);

                // call the complex set of multi-port connectors.
                AddUpdateSetOfMultiPortConnections(sourceTemplate, connectionFromRelativeKey, connectionToRelativeKey);
            }
            else if (templateScopeFromPort != null && templateScopeFromPort.IsMultiple)
            {
                string fromRelativePath = Connection.GenerateFromRelativePath(sourceTemplate, ownerModel);
                RelativeKey connectionFromRelativeKey = GenerateRelativeKey(fromRelativePath);
                //  call the setofmulti port connections method by passing relative key and boolean of true.
                AddUpdateSetOfMultiPortConnections(connectionFromRelativeKey, true);
            }
            else if (templateScopeToPort != null && templateScopeToPort.IsMultiple)
            {
                string toRelativePath = Connection.GenerateToRelativePath(sourceTemplate, ownerModel);
                RelativeKey connectionToRelativeKey = GenerateRelativeKey(toRelativePath);
                //  call the setofmulti port connections method by passing relative key and boolean of false.
                AddUpdateSetOfMultiPortConnections(connectionToRelativeKey, false);
            }
        }

        /// <summary>
        /// This method is used to update the internal port connectors from model that are having both FromPort and ToPort as multi-port.
        /// </summary>
        /// <param name="templateConnection">Template related to Internal Port Connector.</param>
        /// <param name="fromPortRelativeKey">PortInstance relative key.</param>
        /// <param name="toPortRelativeKey">PortInstance relative key.</param>
        private void AddUpdateSetOfMultiPortConnections(IConnection templateConnection,
                                                        RelativeKey fromPortRelativeKey,
                                                        RelativeKey toPortRelativeKey)
        {

            RelativeKey externalMultiPort = null;
            bool isFromPortExternalMultiPort = false;
            GetExternalMultiPort(fromPortRelativeKey, toPortRelativeKey, ref externalMultiPort,
                                 ref isFromPortExternalMultiPort);

            string indexParameterName = GetIndexParameterName(templateConnection, isFromPortExternalMultiPort);

            // When the external multi-port or its object is gone, all derived connectors are
            // removed.
            if ((externalMultiPort is null) || (externalMultiPort.SimObject is null))
            {
                //If a multi-port element corresponding to the port is removed, the connector should be removed as well
                ResetConnection();
                return;
            }

            PortInstance multiPort = (PortInstance)(externalMultiPort.SimObject);


            // Connectors whose index name no longer appears among the multi-port's elements are
            // removed before the current elements are processed.
            DisconnectOutdatedMultiPortConnectors(multiPort.ElementsIndexNames);

            foreach (PortInstance multiPortElement in multiPort.Instances)
            {
                string connectorName = multiPortElement.ConnectorName;

                //If different stream name is used, connections in both ends are calculated using element name suffix
                string externalMultiPortElementConnectorName
                    = GetExternalMultiPortElementConnectorName(connectorName);

                //Index of the port that's stream name is same as the element name is found
                //If -1 is returned, no change in setof connections related to index parameter is required
                int indexParamValue = GetSubmodelIndexFromParameterElementValue(indexParameterName, externalMultiPortElementConnectorName, this.ownerModel);

                RelativeKey fromRelativeKey =
                    GetFromRelativeKeyForMultiPortConnection(multiPortElement, isFromPortExternalMultiPort, indexParamValue, templateConnection);

                RelativeKey toRelativeKey =
                        GetToRelativeKeyForMultiPortConnection(multiPortElement, isFromPortExternalMultiPort, indexParamValue, templateConnection);

                this.CreateMultiPortAndAddPortConnection(multiPortElement,
                                    toRelativeKey, fromRelativeKey,
                                    isFromPortExternalMultiPort,
                                    externalMultiPortElementConnectorName);
            }
        }

        static void GetExternalMultiPort(RelativeKey fromPortRelativeKey,
                                           RelativeKey toPortRelativeKey,
                                           ref RelativeKey externalMultiPort,
                                           ref bool isFromPortExternalMultiPort)
        {
            //Level of port in the relative path is used to calculate external end of connection,
            //which is connected to a multi-port in current or child model 

            int fromPortLevel = GetPortLevel(fromPortRelativeKey);
            int toPortLevel = GetPortLevel(toPortRelativeKey);

            //If current model's port is multi-port, then instances of that port
            //are used as references for creating connection array
            //else, external port's relative key is used for indexing

            if (fromPortLevel < toPortLevel)
            {
                externalMultiPort = fromPortRelativeKey;
                isFromPortExternalMultiPort = true;
            }
            else if (fromPortLevel > toPortLevel)
            {
                externalMultiPort = toPortRelativeKey;
            }
        }

        /// <summary>
        /// This Method is added to crreate new multi-port element and append the relaitive path with element name for FromPort or ToPort if the multi-form of ports 
        /// is define between the submodels define Stream tags for the sub models. < submodels type = "T004" pmmversion = "3.0.0.322" instance = "T001" >< element streams = "Model1"/ >
        /// This method is used to create connection if the stream tags are missing in the sub model.
        /// </summary>
        /// <param name="connectionFromRelativeKey">FromPort Relative Key which needs to be verifed if the keys needs modification.</param>
        /// <param name="connectionToRelativeKey">ToPort Relative Key which needs to be verified if the keys needs modification.</param>
        /// <param name="connectorName">Connector table name is used to create multi-multi port element name.</param>
        /// <returns>Status Returns if the New Multi-port Element is created and port connection are correct. </returns>
        bool CreateMultiPortsAndCalculateFromToRelativeKeys(ref RelativeKey connectionFromRelativeKey,
                                                                         ref RelativeKey connectionToRelativeKey,
                                                                           string connectorName)
        {
            
            if ((connectionFromRelativeKey.SimObject is not PortInstance  fromPort) || (connectionToRelativeKey.SimObject is not  PortInstance  toPort))
            {
                return false;
            }

            bool multiPortCreated = false;
            
            if (fromPort.IsContainer())
            {
                // A container port gets an element named after the connector, created only if none
                // exists. The relative key is moved to that element.
                if (MultiPortElementDoesNotExist(connectorName, fromPort))
                {
                    fromPort.Connect(connectorName, true);
                    PortInstance multiPortElement = fromPort[connectorName];
                    connectionFromRelativeKey = new RelativeKey(ownerModel, multiPortElement.RelativePath);
                    multiPortCreated = true;
                }
            }
            else
            {
                multiPortCreated = true;
            }

            // When the From element already exists, the method returns false before touching the
            // To side, so no ports are set.
            if(!multiPortCreated)
            {
                return false;
            }

            multiPortCreated = false;

            if (toPort.IsContainer())
            {
                if (MultiPortElementDoesNotExist(connectorName, toPort))
                {
                    toPort.Connect(connectorName, true);
                    PortInstance multiPortElement = toPort[connectorName];
                    connectionToRelativeKey = new RelativeKey(ownerModel, multiPortElement.RelativePath);
                    multiPortCreated= true;
                }
            }
            else
            {
                multiPortCreated = true;
            }

            return multiPortCreated;
        }

        /// <summary>
        /// This method will try to remove the outdated port connectios , if the connection does not 
        /// satisfy the conditions to remove a connector. 
        /// There by we try to add a new port connection 
        /// </summary>
        /// <param name="externalMultiPortElement"> Multi Port which is external to the model </param>
        /// <param name="connectionToRelativeKey"> relative Key for the to port </param>
        /// <param name="connectionFromRelativeKey"> relative Key for the from port </param>
        /// <param name="isFromPortExternalMultiPort"> flag to check if the from Port is a Multi Port external to the model </param>
        /// <param name="externalMultiPortElementConnectorName"> Multi port connector Name </param>
        void CreateMultiPortAndAddPortConnection(PortInstance externalMultiPortElement,
                                                   RelativeKey connectionToRelativeKey,
                                                   RelativeKey connectionFromRelativeKey,
                                                   bool isFromPortExternalMultiPort,
                                                   string externalMultiPortElementConnectorName)
        {
            string internalPortConnectorElementName = string.Join(string.Empty, sourceTemplate.Name, "[",
                                                                 externalMultiPortElementConnectorName, "]");
            RelativeKey internalPortConnectorElementKey = isFromPortExternalMultiPort ? connectionToRelativeKey : connectionFromRelativeKey;


            if (internalPortConnectorElementKey != null && internalPortConnectorElementKey.SimObject != null)
            {
                if (internalPortConnectorElementKey.SimObject is PortInstance internalMultiPort && MultiPortElementDoesNotExist(externalMultiPortElementConnectorName, internalMultiPort))
                {
                    internalMultiPort.Connect(externalMultiPortElementConnectorName, true);
                    PortInstance multiPortElement = internalMultiPort[externalMultiPortElementConnectorName];
                    var multiPortElementKey = new RelativeKey(ownerModel, multiPortElement.RelativePath);

                    var externalMultiPortElementFlattenedRelativePath = isFromPortExternalMultiPort ? new RelativeKey(ownerModel, externalMultiPortElement.Name) : new RelativeKey(ownerModel, multiPortElement.RelativePath);
                    var internalOtherEndKey = isFromPortExternalMultiPort ? new RelativeKey(ownerModel, multiPortElement.RelativePath) : new RelativeKey(ownerModel, externalMultiPortElement.Name);

                    DisconnectOutdatedMultiPortConnector(internalPortConnectorElementName,
                                                         externalMultiPortElementFlattenedRelativePath,
                                                         internalOtherEndKey);

                    // Elements are matched by name. An existing name means the connection was
                    // already built, for example when reading the model.
                    bool multiPortConnectionNotAlreadyPresent = instances.All(i => i.Name != internalPortConnectorElementName);

                    //New connection is added only if a multi-port element connection
                    //is not already added to submodel, which is the case in read method
                    //where array of connections are read according to the indexed parameter
                    if (multiPortConnectionNotAlreadyPresent)
                    {
                        if (externalMultiPortElementFlattenedRelativePath.SimObject != null && internalOtherEndKey.SimObject != null)
                        {
                            AddAndConnectInternalPortConnectorElementMultiport(internalPortConnectorElementName,
                                                                           externalMultiPortElementFlattenedRelativePath,
                                                                           internalOtherEndKey);
                        }
                    }
                }
            }
            else
            {
                DisconnectOutdatedMultiPortConnector(internalPortConnectorElementName, connectionFromRelativeKey, connectionToRelativeKey);
            }

        }

        /// <summary>
        /// This Method returns the status if the multi-port element exist. 
        /// </summary>
        /// <param name="connectorName">connectorName in for which the port needs to be checked if it exists</param>
        /// <param name="multiPortContainer">Multi-Port Container in which the internal element has to be added.</param>
        /// <returns>return false , if the multi-port element exists based on the check conditions. </returns>
        static bool MultiPortElementDoesNotExist(string connectorName, PortInstance multiPortContainer)
        {
            return !multiPortContainer.IsPortElementAvailable(connectorName)
                                                                           &&
                                                                            !((ModelBase)(multiPortContainer.Owner!)).HaveSubmodel(multiPortContainer.Name + "[" + connectorName + "]");
        }

        /// <summary>
        /// This method returns the stream name of the Multi-Port element on the external model to which the connection is made.
        /// If the submodel file has stream tags missing, then the stream name is taken based on the connection defined in the 
        /// parent flow sheet in which the connection are defined between the sub models.
        /// </summary>
        /// <param name="externalMultiPortElementConnectorName">connector name to which the multiport connection is made externally.</param>
        /// <returns>the connection name to which the multiport connection is made</returns>
        string GetExternalMultiPortElementConnectorName(string externalMultiPortElementConnectorName)
        {
            string connectionName = externalMultiPortElementConnectorName;

            //Check if stream tags are missing in the submodel files
            var externalConnector = ((IModelBase)((ISimulation)this.TopObject!).MainFlowsheet).FindConnectorByName(externalMultiPortElementConnectorName);

            if (externalConnector != null)
            {
                var externalConnection = externalConnector.InterpolateToConnectionModel();
                if (externalConnection != null)
                {
                    connectionName = externalConnection.ReferencedModelInstance.Name;
                }
            }

            return connectionName;
        }

        void AddUpdateSetOfMultiPortConnections(RelativeKey multiPortRelativeKey, bool isFromPortMultiple)
        {
            if (multiPortRelativeKey != null)
            {
                if (multiPortRelativeKey.SimObject != null)
                {
                    PortInstance multiPort = (PortInstance)multiPortRelativeKey.SimObject;
                    DisconnectOutdatedMultiPortConnectors(multiPort.ElementsIndexNames);

                    foreach (PortInstance multiPortElement in multiPort.Instances)
                    {
                        string indexParameterName = GetIndexParameterName(sourceTemplate, isFromPortMultiple);

                        string connectorName = multiPortElement.ConnectorName;

                        //If different stream name is used, connections in both ends are calculated using element name suffix
                        string externalMultiPortElementConnectorName
                                = GetExternalMultiPortElementConnectorName(connectorName);

                        //Index of the port that's stream name is same as the element name is found
                        //If -1 is returned, no change in setof connections related to index parameter is required
                        int indexParamValue = GetSubmodelIndexFromParameterElementValue(indexParameterName, externalMultiPortElementConnectorName, ownerModel);

                        RelativeKey connectionFromRelativeKey =
                            GetFromRelativeKeyForMultiPortConnection(multiPortElement, isFromPortMultiple, indexParamValue, sourceTemplate);

                        RelativeKey connectionToRelativeKey =
                            GetToRelativeKeyForMultiPortConnection(multiPortElement, isFromPortMultiple, indexParamValue, sourceTemplate);

                        string internalPortConnectorElementName = string.Join(string.Empty, sourceTemplate.Name, "[",
                                                                                externalMultiPortElementConnectorName, "]");

                        DisconnectOutdatedMultiPortConnector(internalPortConnectorElementName, connectionFromRelativeKey, connectionToRelativeKey);

                        bool multiPortConnectionAlreadyPresent = IsPortAlreadyConnected(
                            connectionFromRelativeKey, connectionToRelativeKey, isFromPortMultiple);

                        // An existing link combined with repeated values in the index parameter
                        // array raises the owner's warning for this connector. The warning was
                        // cleared at the start of the pass.
                        if(multiPortConnectionAlreadyPresent && AreThereDuplicateValuesInIndexParameterArray(indexParameterName, ownerModel))
                        {
                            ownerModel.SetInternalPortConnectorWarning(this.PrimaryKey, true);
                        }

                        bool multiPortConnectionNotAlreadyPresent = (instances.All(i => i.Name != internalPortConnectorElementName));

                        //New connection is added only if a multi-port element connection
                        //is not already added to submodel, which is the case in read method
                        //where array of connections are read according to the indexed parameter
                        if (multiPortConnectionNotAlreadyPresent && (connectionFromRelativeKey.SimObject != null) && (connectionToRelativeKey.SimObject != null))
                        {
                            // A second link is never added to the same end port, even under a
                            // different element name.
                            if(!multiPortConnectionAlreadyPresent)
                            {
                                AddAndConnectInternalPortConnectorElementMultiport(internalPortConnectorElementName,
                                                                           connectionFromRelativeKey,
                                                                           connectionToRelativeKey);
                            }
                        }
                    }
                }
            }
        }

        static bool AreThereDuplicateValuesInIndexParameterArray(string indexParameterName, ModelBase ownerModel)
        {
            bool hasDuplicateValues = false;

            if (ownerModel.ParameterDictionary.TryGetSimObject(indexParameterName, out IParameterInstance indexParam) && (indexParam.ArraySize > 0))
            {
                // Duplicates are detected by equal InstanceValue among the array elements.
                hasDuplicateValues = indexParam.ArrayElements.GroupBy(ae => ae.InstanceValue).Any(gr => gr.Count() > 1);
            }

            return hasDuplicateValues;
        }

        /// <summary>
        /// Only the single, non-multi end is compared, because that end identifies an existing
        /// link. A null port in any element would throw here.
        /// </summary>
        bool IsPortAlreadyConnected(RelativeKey connectionFromRelativeKey, RelativeKey connectionToRelativeKey, bool isFromPortMultiple)
        {
            bool isMultiPortConnectionAlreadyAvailable = false;
            if (isFromPortMultiple)
            {
                if(instances.Any(ipc=>ipc.ToPort.RelativePath == connectionToRelativeKey.RelativePath))
                {
                    isMultiPortConnectionAlreadyAvailable = true;
                }
            }
            else
            {
                if (instances.Any(ipc => ipc.FromPort.RelativePath == connectionFromRelativeKey.RelativePath))
                {
                    isMultiPortConnectionAlreadyAvailable = true;
                }
            }

            return isMultiPortConnectionAlreadyAvailable;
        }

        void AddAndConnectInternalPortConnectorElementMultiport(string internalPortConnectorName,
                                         RelativeKey connectionFromRelativeKey,
                                         RelativeKey connectionToRelativeKey)
        {            
            InternalPortConnector ipcElement = new InternalPortConnector(ownerModel, internalPortConnectorName, connectionFromRelativeKey, connectionToRelativeKey, updateConnectorName: false);           
            this.ownerModel.AddSimObject(ipcElement);
            this.instances.Add(ipcElement);

            //PMM-29435 multi-multi case is not compiled to keep the connector in sync between both sides of model port
            ModelCompileMethods.UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(connectionFromRelativeKey, connectionToRelativeKey); 
            ipcElement.Connect(false, false);
        }

        /// <summary>
        /// Return the ViewModel instance of To port instance when multi-port is selected
        /// </summary>
        /// <param name="multiPortElement">multi-port element of the connection</param>
        /// <param name="isFromPortMultiple">flag indicating if the from port is the multi-port</param>
        /// <param name="submodelIndex">index of the submodel in the array, -1 if not indexed</param>
        /// <param name="templateConnection">template of the connection</param>
        /// <returns>returns the to port instance if instance is singleport and if its multi-port
        /// by observing from port , the port instance corresponding to that from port key instnace is returned</returns>
        RelativeKey GetToRelativeKeyForMultiPortConnection( PortInstance multiPortElement,
                                                    bool isFromPortMultiple, int submodelIndex, IConnection templateConnection)
        {
            RelativeKey mutliToPortRelativeKey;

            if (isFromPortMultiple)
            {
                if (submodelIndex == -1)
                {
                    mutliToPortRelativeKey = new RelativeKey(ownerModel, templateConnection.ConnectionTo.RelativePath);
                }
                else
                {
                    string relativePath = Connection.GenerateRelativePathIndexingIntoArrayOfSubmodels
                        (templateConnection.ConnectionTo.RelativePath, submodelIndex);
                    mutliToPortRelativeKey = new RelativeKey(ownerModel, relativePath);
                }
            }
            else
            {
                mutliToPortRelativeKey = new RelativeKey(ownerModel, multiPortElement.Name);
            }

            return mutliToPortRelativeKey;
        }

        /// <summary>
        /// Return the ViewModel instance of From port instance when multi-port is selected
        /// </summary>
        /// <param name="multiPortElement">multi-port element of the connection</param>
        /// <param name="isFromPortMultiple">flag indicating if the from port is the multi-port</param>
        /// <param name="submodelIndex">index of the submodel in the array, -1 if not indexed</param>
        /// <param name="templateConnection">template of the connection</param>
        /// <returns>returns the from port instance if instance is singleport and if its multi-port
        /// by observing from port , the port instance corresponding to that from port key instace is returned</returns>
        RelativeKey GetFromRelativeKeyForMultiPortConnection( PortInstance multiPortElement,
                                                     bool isFromPortMultiple, int submodelIndex, IConnection templateConnection)
        {
            RelativeKey multiFromPortRelativeKey;

            if (isFromPortMultiple)
            {
                multiFromPortRelativeKey = new RelativeKey(ownerModel, multiPortElement.Name);
            }
            else
            {
                if (submodelIndex == -1)
                {
                    multiFromPortRelativeKey = new RelativeKey(ownerModel, templateConnection.ConnectionFrom.RelativePath);
                }
                else
                {
                    string relativePath = Connection.GenerateRelativePathIndexingIntoArrayOfSubmodels
                        (templateConnection.ConnectionFrom.RelativePath, submodelIndex);
                    multiFromPortRelativeKey = new RelativeKey(ownerModel, relativePath);
                }

            }

            return multiFromPortRelativeKey;
        }

        /// <summary>
        /// Return template's Index parameter name based on isFromPortMultiple
        /// </summary>
        /// <param name="templateConnection">template</param>
        /// <param name="isFromPortMultiple"></param>
        /// <returns>template's Index parameter name</returns>
        static string GetIndexParameterName(IConnection templateConnection, bool isFromPortMultiple)
        {
            string indexParameterName;

            if (!isFromPortMultiple)
            {
                indexParameterName = templateConnection.State.ConnectionFromIteratorTokenExpression;
            }
            else
            {
                indexParameterName = templateConnection.State.ConnectionToIteratorTokenExpression;
            }

            return indexParameterName;
        }

        void DisconnectOutdatedMultiPortConnectors(IEnumerable<string> currentConnectorNamesInMultiPort)
        {
            if (this.instances!.Count == 0)
            {
                return;
            }

            //Internal Port connectors are deleted first to avoid index mismatch during comparison
            RemoveConnectorsWhoseFromOrToPortIsNotValid();

            foreach (var instance in (from node in instances.Select(
                                                    instance => new { instance, matchFound = currentConnectorNamesInMultiPort.Any(
                                                                                        connectorName => instance.IndexName.Equals(
                                                                                                                                    connectorName,
                                                                                                                                    StringComparison.Ordinal
                                                                                                                    )
                                                    )
                                      }
                                    )
                                    where !node.matchFound
                                    select node.instance

                                   ).ToList()
                    )
            {
                DisconnectAndRemoveInstanceElement(instance, true);
            }

        }

        void DisconnectOutdatedMultiPortConnector(string internalPortConnectorName, RelativeKey connectionFromRelativeKey, RelativeKey connectionToRelativeKey)
        {
            InternalPortConnector existingConnection
                        = instances!.FirstOrDefault(i => i.Name == internalPortConnectorName);

                if (existingConnection != null)
                {
                    if ((existingConnection.FromPort.RelativePath != connectionFromRelativeKey.RelativePath)
                        || (existingConnection.ToPort.RelativePath != connectionToRelativeKey.RelativePath) || connectionFromRelativeKey.SimObject == null || connectionToRelativeKey.SimObject == null)
                    {
                        DisconnectAndRemoveInstanceElement(existingConnection, true);
                    }
                }
        }

        /// <summary>
        /// Return the index value to which the size of the array needs to be checked to add or reduce IPCs for the FromPort and ToPort
        /// </summary>
        /// <param name="indexParamName">Name of the parameter that is to be used for indexing of the array</param>
        /// <param name="indexName">Name of the stream that represents the index(DefiningElementName)</param>
        /// <param name="ownerModel">Owner model of the index parameter</param>
        /// <returns>returns the value of the index when a multi-port stream name is found inside the array of Multiore and ToPorts in the model</returns>
        static int GetSubmodelIndexFromParameterElementValue(string indexParamName,
                                                                        string indexName, ModelBase ownerModel)
        {
            if (string.IsNullOrEmpty(indexParamName))
            {
                return -1;
            }
            
            var indexParamValue = 0;

            //Check if a multi-port stream 'name' is available in any of the arrays of connector template
            if (ownerModel.ParameterDictionary.TryGetSimObject(indexParamName, out IParameterInstance indexParam) && indexParam.ArraySize > 0)
            {
                IParameterState arrayElement = indexParam.GetArrayElement(indexName);
                if (arrayElement is not null)
                {
                    //value of the size of the array that has stream name to which the connection needs to be associated with 
                    indexParamValue = (int)arrayElement.InstanceValue;
                }
            }

            return indexParamValue;
        }

        string IndexName
        {
            get
            {
                string connectorName = string.Empty;
                if (IsConnectionElement)
                {
                    // The name inside the last brackets is taken, so "C[s1]" gives "s1". Names
                    // without brackets, or with "[" first, give an empty string.
                    int leftSquareBracketIndex = Name.LastIndexOf('[');
                    int rightSquareBracketIndex = Name.LastIndexOf(']');

                    if(leftSquareBracketIndex>0 && rightSquareBracketIndex >0)
                    {
                        return Name.Substring(leftSquareBracketIndex + 1, (Name.Length - leftSquareBracketIndex) - 2);
                    }
                }
                   
                return connectorName;
            }
        }

        /// <summary>
        /// This method will create a list of relative paths based on the matched Addtional Collections for ports with same streams names as the child model instance name.
        /// </summary>
        /// <param name="multiPortRelativePath"> Relative Path of the Multiport</param>
        /// <param name="indexParameterName"> Index Parameter Name which is used for Stream mismatch</param>
        /// <param name="singlePortInArraySubmodelRelativePath">Submodel Single Port Relative Path</param>
        /// <param name="ownerModelBase">Owner Model</param>
        /// <param name="portConnectionsMap">Connection Port Maps</param>
        /// <param name="listOfRelativeKeyPaths">List of Relative Key Paths</param>
        static void GenerateMultiportConnectionsRelativePaths(string multiPortRelativePath, string indexParameterName,
                                                              string singlePortInArraySubmodelRelativePath, ModelBase ownerModelBase,
                                                              Dictionary<string, List<string>> portConnectionsMap, List<string> listOfRelativeKeyPaths)
        {
            // The map is keyed by "OwnerName.multiPortPath". A missing key, a null map or an empty
            // list adds no paths.
            string redundantPortConnectionMapKey = string.Join(".", (ownerModelBase.Name), multiPortRelativePath);

            if ((portConnectionsMap != null) && (portConnectionsMap.TryGetValue(redundantPortConnectionMapKey, out List<String> portNames) && (portNames.Count > 0)))
            {
                foreach (string portName in portNames)
                {
                    int connectionIndex = GetSubmodelIndexFromParameterElementValue(indexParameterName, portName, ownerModelBase);
                    string relativePath = Connection.GenerateRelativePathIndexingIntoArrayOfSubmodels
                        (singlePortInArraySubmodelRelativePath, connectionIndex);

                    listOfRelativeKeyPaths.Add(relativePath);
                }
            }
        }

        private static void RemoveMultiPortInSubmodel(InternalPortConnector ipcInstance)
        {
            int fromPortLevel = GetPortLevel(ipcInstance.FromPort);
            int toPortLevel = GetPortLevel(ipcInstance.ToPort);

            bool isfromPortMultiElement = IsMultiPortElement(ipcInstance.FromPort);
            bool isToPortMultiElement = IsMultiPortElement(ipcInstance.ToPort);

            /*
            1) Level 1 - Current Model
            2) Level 2+ - Child Model
            3) Remove MAP in child model if multi port element is selected at the child element 
            */

            if (isfromPortMultiElement && fromPortLevel > 1)
            {
                RemoveMultiPortInSubmodel(ipcInstance.FromPort);
            }

            if (isToPortMultiElement && toPortLevel > 1)
            {
                RemoveMultiPortInSubmodel(ipcInstance.ToPort);
            }
        }

        static bool IsMultiPortElement(RelativeKey portKey)
        {
            return portKey is not null && portKey.SimObject is not null &&

                    ((PortInstance)portKey.SimObject).IsPortElement;
        }

        static int GetPortLevel(RelativeKey portKey)
        {
            var level = 0;

            if (portKey is not null && !string.IsNullOrEmpty(portKey.RelativePath))
            {
                level = portKey.RelativePath.Split(new[] { '.' }).Length;
            }

            return level;
        }

        /// <summary>
        /// Removes Multi-Port element in child model
        /// </summary>
        /// <param name="fromOrToPortRelativeKey">RelativeKey of From or To port</param>

        private static void RemoveMultiPortInSubmodel(RelativeKey fromOrToPortRelativeKey)
        {
            //Remove the multi-port element,reset connector name and disconnect the connector so that pre-connector count will be recalculated(PMM-30434)
            if (fromOrToPortRelativeKey is not null)
            {
                if (fromOrToPortRelativeKey.SimObject is not null)
                {
                    PortInstance multiPortElement = (PortInstance)fromOrToPortRelativeKey.SimObject;
                    // The element disconnects by its own connector name, which also clears that
                    // name so the connection count is recalculated.
                    multiPortElement.DisConnect(multiPortElement.ConnectorName);
                }
            }
        }

        bool IsFromMultiPort()
        {
            if (sourceTemplate.ConnectionFrom.SimObject is PortType templateScopeFromPort && templateScopeFromPort.IsMultiple)
            {
                return true;
            }

            return false;
        }

        bool IsToMultiPort()
        {
            if (sourceTemplate.ConnectionTo.SimObject is PortType templateScopeToPort && templateScopeToPort.IsMultiple)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Hold reference to source template
        /// </summary>
        private IConnection? sourceTemplate;

        /// <summary>
        /// Hold to the revision number of the connection template when read last time
        /// </summary>
        private int sourceTemplateRevision;

        /// <summary>
        /// Reference to owner model
        /// </summary>
        private readonly ModelBase ownerModel;
        
        private readonly List<InternalPortConnector> instances = new List<InternalPortConnector>();

        /// <summary>
        /// This flag helps track when the start iterator is changed, as 
        /// change in start iterator presents updates to the connection Count Properties
        /// </summary>
        private int startIterator = -1;

        /// <summary>
        /// Flag will be true when update is in progress, this flag
        /// prevents model from recursive updates
        /// </summary>
        private bool updateInProgress;
    
        #endregion
    }
}
