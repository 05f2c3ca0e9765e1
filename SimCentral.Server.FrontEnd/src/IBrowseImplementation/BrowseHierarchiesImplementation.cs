using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using Ixvoto.Utilities.Tracked;
using SimCentral.Server.IDataAndIBrowse.NuGet;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Implements IBrowse
    /// This class is responsible for processing initial and subsequent IBrowse requests.
    /// IBrowse is implemented within Hierarchies SimNamespace.  
    /// </summary>
    [CLSCompliant(false)]
    public class BrowseHierarchiesImplementation : ISimBrowse, IDisposable
    {
        /// <summary>
        /// The registered filters map,
        /// Holds all the registered filters for the current simulation process
        /// </summary>
        private readonly MonitoredDictionary<Guid, IFilterInfo> registeredFiltersMap = new MonitoredDictionary<Guid, IFilterInfo>("IBrowseFilter");

        private static long nextHandleField;

        /// <summary>
        /// The maximum page size used when additional entities are asked for. Used for paging and claused of this class as well.
        /// </summary>
        public const int MaxAddEntitiesPageSize = 500;
        /// <summary>
        /// Describes simulation relationshipId
        /// </summary>
        public const ulong SimCentralSimNamespaceRelationshipId = 1000;
        /// <summary>
        /// Describes uom relationshipId
        /// </summary>
        public const ulong SimCentralUomNamespaceRelationshipId = 1001;
        /// <summary>
        /// Describes delegate for getting names of a collection of simulations
        /// </summary>
        private Func<List<ISimulationProperties>> getSimNamesInRepositoryFunc;
        /// <summary>
        /// Describes delegate for getting names of a collection of UOM slates
        /// </summary>
        private Func<List<string>> getUomSlateNamesInRepositoryFunc;
        /// <summary>
        /// Describes the relationshipId of IBrowse server node
        /// </summary>
        private readonly Dictionary<ulong, string> relationshipIdsMap = new Dictionary<ulong, string>();
        /// <summary>
        /// Describes the collection of metadata for NodeId
        /// </summary>
        private readonly Dictionary<ushort, SimulationNamespaceNodeInfo> nodeIdsCache = new Dictionary<ushort, SimulationNamespaceNodeInfo>();
        /// <summary>
        /// Describes the unique dictionary for a name
        /// </summary>
        private readonly Dictionary<string, ushort> uniqueNamesMap = new Dictionary<string, ushort>();
        /// <summary>
        /// Describes the simulations that are currently being opened, by simulation name
        /// </summary>
        private readonly ConcurrentDictionary<string, Task> openSimulationTasksMap = new ConcurrentDictionary<string, Task>();
        /// <summary>
        /// Describes a call back for registering NodeID in memory cache
        /// </summary>
        private Action<SourceHandle, SimulationNamespaceNodeInfo> nodeIdRegistererAction;
        private readonly List<string> openedSimulations = new List<string>();
        /// <summary>
        /// Describes the active browse filter of each connection
        /// </summary>
        private readonly ConcurrentDictionary<Guid, BrowseFilter> activeBrowseFilter = new ConcurrentDictionary<Guid, BrowseFilter>();
        /// <summary>
        /// Describes the dictionary of entity filters
        /// </summary>
        private readonly Dictionary<Guid, IEntityFilter> entityFilters = new Dictionary<Guid, IEntityFilter>();
        /// <summary>
        /// Describes the dictionary for last entity information cache
        /// </summary>
        private readonly Dictionary<Guid, EntityInfoCache> lastEntityInfoCacheMap = new Dictionary<Guid, EntityInfoCache>();
        /// <summary>
        /// Describes a method to check equality of EntityInfo variables
        /// </summary>
        private readonly EntityComparer entityComparer = new EntityComparer();
        /// <summary>
        /// Describes a map of USerDataExtractor objects
        /// </summary>
        private readonly Dictionary<string, IUserDataExtractor> userDataExtractorMap = new Dictionary<string, IUserDataExtractor>();
        private ISimManagerHelper simManagerHelper;
        private ArchestraBrowseNode lastNodeBrowsed;
        private Guid connectionId = Guid.Empty;
        private static int skipTimes = 0;
        private const string PipeSeparator = "|";
        private static readonly Regex SimNameSearch = new Regex(@"((?<NameSpace>\w+)::(?<SimName>[\w\s\-]+))$");

        /// <summary>
        /// Initializes a new instance of the BrowseHierarchiesImplementation class
        /// </summary>
        public BrowseHierarchiesImplementation()
            : this(new BrowseHierarchiesSimulationImplementationFactory())
        {
            SimSession.EnterGate();
        }

        /// <summary>
        /// Gets a ConcurrentDictionary mapping filter GUIDs to the filter structure object.
        /// </summary>
        public ConcurrentDictionary<Guid, BrowseFilter> Filters { get; } = new ConcurrentDictionary<Guid, BrowseFilter>();

        /// <summary>
        /// Initializes a new instance of the BrowseHierarchiesImplementation class
        /// </summary>
        public BrowseHierarchiesImplementation(IBrowseHierarchiesSimulationImplementationFactory factory)
        {
            SetDelegatesSimAndTaskManager(factory);
            Initialize();
        }

        /// <summary>
        /// Gets the registered filters map instance.
        /// </summary>
        public MonitoredDictionary<Guid, IFilterInfo> RegisteredFiltersMap
        {
            get
            {
                return this.registeredFiltersMap;
            }
        }

        /// <summary>
        /// Instantiates simulation and task factory implementaions
        /// </summary>
        private void SetDelegatesSimAndTaskManager(IBrowseHierarchiesSimulationImplementationFactory factory)
        {
            SetDelegates(factory);
            SetSimAndTaskManager(factory);
        }

        /// <summary>
        /// Instantiantes simulation implemenation 
        /// </summary>
        /// <param name="factory"></param>
        private void SetSimAndTaskManager(IBrowseHierarchiesSimulationImplementationFactory factory)
        {
            simManagerHelper = factory.SimManagerHelperImplementation;
        }

        /// <summary>
        /// Instantiantes Delegates implementaions 
        /// </summary>
        /// <param name="factory"></param>
        private void SetDelegates(IBrowseHierarchiesSimulationImplementationFactory factory)
        {
            getSimNamesInRepositoryFunc = factory.SimRepositoryFunction;
            getUomSlateNamesInRepositoryFunc = factory.UomSlatesRepositoryFunction;
        }

        /// <summary>
        /// Instantiate name spaces: MSO SimNamespace and UOM SimNamespace, dictionary of Extractors for the objects
        /// </summary>
        private void Initialize()
        {
            this.relationshipIdsMap.Add(SimCentralSimNamespaceRelationshipId, "Sim");
            this.relationshipIdsMap.Add(SimCentralUomNamespaceRelationshipId, "Uom");
            this.userDataExtractorMap.Add("Model", new ModelGraphicDataExtractor());
            this.userDataExtractorMap.Add("VariableReference", new ReferenceGraphicDataExtractor());
            //This action item is called when nodes are browsed to register the node info of a node id
            nodeIdRegistererAction = (x, y) =>
                {
                    lock (this.nodeIdsCache)
                    {
                        this.nodeIdsCache.Remove(x.SourceId);
                        this.nodeIdsCache.Add(x.SourceId, y);
                    }
                };
        }

        /// <summary>
        /// Closes the simulations opened by this instance
        /// </summary>
        /// <param name="disposing">True when called from Dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (this.openedSimulations)
                {
                    foreach (string simName in this.openedSimulations)
                    {
                        this.simManagerHelper.CloseSimulation(simName);
                    }
                }
            }
        }

        /// <summary>
        /// Releases the resources of this instance
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Describes the metadata for simulation namespace node ID
        /// </summary>
        public class SimulationNamespaceNodeInfo
        {
            /// <summary>
            /// Gets or sets the Simulation object unique name
            /// </summary>
            public string UniqueName { get; set; }
            /// <summary>
            /// Gets or sets the Simulation object handle
            /// </summary>
            public long Handle { get; set; }
            /// <summary>
            /// Gets or sets the item type of the Simulation object
            /// </summary>
            public string ItemType { get; set; }
            /// <summary>
            /// Gets or sets the handle of the Simulation object
            /// </summary>
            public long TopHandle { get; set; }
        }

        #region ISimBrowse members

        /// <summary>
        /// This is a function implementation of IBrowse:GetRelationships.
        /// This function will return all relationships supported by this IBrowse service.
        /// </summary>
        /// <param name="relationships">This is an out parameter of IBrowse:GetRelationships</param>
        /// <returns>
        /// Returns Status
        /// </returns>
        public ArchestrAResult GetRelationships(out ArchestraRelationshipCollection relationships)
        {
            try
            {
                ArchestrAResult result = ArchestrAResult.Create();
                relationships = new ArchestraRelationshipCollection();
                foreach (ArchestraRelationship archestraRelationshipId in this.relationshipIdsMap.Keys.Select(key => new ArchestraRelationship
                {
                    Id = key,
                    Name = this.relationshipIdsMap[key],
                    Type = ArchestraRelationshipType.Hierarchical
                }).ToList())
                {
                    relationships.Add(archestraRelationshipId);
                }

                return result;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:Browse.
        /// This function will return all or a subset of child objects that live within the starting node.
        /// </summary>
        /// <param name="nodesToBrowse">This is an in parameter of IBrowse:Browse</param>
        /// <param name="maxResult">Maximum Results of IBrowse:Browse</param>
        /// <param name="fillUserData">FillUserData of IBrowse:Browse</param>
        /// <param name="allDescendants">Brings all descendents if maxResult is unlimited</param>
        /// <param name="browseResult">This is an out parameter of IBrowse:Browse</param>
        /// <returns>
        /// Returns Status
        /// </returns>
        public ArchestrAResult Browse(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendants, out ArchestraBrowseResult browseResult)
        {
            try
            {
                ArchestrAResult result = ArchestrAResult.Create();
                browseResult = new ArchestraBrowseResult();

                ulong continuationPoint = 0;
                if (nodesToBrowse.RelationshipId == SimCentralSimNamespaceRelationshipId)
                {
                    browseResult.TargetNodes = BrowseSimulationNamespace(nodesToBrowse, maxResult, ref continuationPoint, allDescendants);
                    if (continuationPoint > 0)
                    {
                        browseResult.ContinuationPoint = continuationPoint;
                    }
                }

                if (nodesToBrowse.RelationshipId == SimCentralUomNamespaceRelationshipId)
                {
                    browseResult.TargetNodes = BrowseRepository(nodesToBrowse, this.getUomSlateNamesInRepositoryFunc, "UomSlate", maxResult, ref continuationPoint);
                }

                return result;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Adds all nodes that are descendents of a Model type node, and adds them to a node collection.
        /// </summary>
        /// <param name="nodes">ArchestraNodeCollection containing model type ArchestraTrees</param>
        /// <param name="maxResult">Max result number</param>
        private void AddAllModelDecendents(ArchestraNodeCollection nodes, uint maxResult)
        {
            IEnumerable<ArchestraNode> modelTypeNodes = nodes.Where(node => node.UserData.Equals("Model", StringComparison.Ordinal));

            ArchestraNodeCollection allChildren = new ArchestraNodeCollection();
            foreach (ArchestraNode node in modelTypeNodes)
            {
                ArchestraNodeCollection children = this.GetAllChildren(node.Node.NodeID, node.Node.RelationshipId, maxResult);
                if (children.Count > 0)
                {
                    foreach (ArchestraNode insiderNode in children)
                    {
                        allChildren.Add(insiderNode);
                    }
                }
            }

            if (allChildren.Count > 0)
            {
                foreach (ArchestraNode descendentNode in allChildren)
                {
                    nodes.Add(descendentNode);
                }
            }
        }

        /// <summary>
        /// Gets all the children of the first ArchestraNode node that appear in nodeId.
        /// </summary>
        /// <param name="nodeId">Node Id</param>
        /// <param name="relationshipId">Related id</param>
        /// <param name="maxResult">Max result number</param>
        /// <returns>ArchestraNodeCollection of nodeId param</returns>
        private ArchestraNodeCollection GetAllChildren(SourceHandle nodeId, ulong relationshipId, uint maxResult)
        {
            ulong continuationPoint = 0;
            ArchestraBrowseNode archestraNode = GetBrowseNode(nodeId, relationshipId);
            return this.BrowseSimulationNamespace(archestraNode, maxResult, ref continuationPoint, true);
        }

        /// <summary>
        /// Creates a browse node for a node id and relationship id
        /// </summary>
        /// <param name="nodeId">Node Id</param>
        /// <param name="relationshipId">Related id</param>
        /// <returns>The browse node</returns>
        private static ArchestraBrowseNode GetBrowseNode(SourceHandle nodeId, ulong relationshipId)
        {
            return new ArchestraBrowseNode
            {
                Direction = default(ArchestraBrowseDirection),
                NodeID = nodeId,
                RelationshipId = relationshipId
            };
        }

        /// <summary>
        /// Browses the simulation namespace: the repository at the root, otherwise a simulation or a model
        /// </summary>
        /// <param name="nodesToBrowse"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <param name="allDescendents"></param>
        /// <returns></returns>
        private ArchestraNodeCollection BrowseSimulationNamespace(ArchestraBrowseNode nodesToBrowse, uint maxResult, ref ulong continuationPoint, bool allDescendents)
        {
            this.Relicense();
            if (nodesToBrowse.NodeID.SourceId == 0)
            {
                return this.BrowseRepository(nodesToBrowse, this.getSimNamesInRepositoryFunc, "Simulation", maxResult, ref continuationPoint);
            }

            ArchestraNodeCollection nodes = new ArchestraNodeCollection();
            KeyValuePair<ushort, SimulationNamespaceNodeInfo> keyValuePair = this.nodeIdsCache.FirstOrDefault(item => item.Key == nodesToBrowse.NodeID.SourceId);
            if (keyValuePair.Value != null)
            {
                SimulationNamespaceNodeInfo nodeInfo = keyValuePair.Value;
                if (nodeInfo.ItemType.Equals("Simulation", StringComparison.Ordinal))
                {
                    nodes = this.BrowseSimulation(nodesToBrowse, nodeInfo, maxResult, ref continuationPoint);
                }
                else if (nodeInfo.ItemType.Equals("Model", StringComparison.Ordinal))
                {
                    nodes = this.BrowseModel(nodesToBrowse, nodeInfo, maxResult, ref continuationPoint);
                }
            }

            if (allDescendents && nodes.Count > 0)
            {
                this.AddAllModelDecendents(nodes, maxResult);
            }

            return nodes;
        }

        /// <summary>
        /// Notifies all sessions of the simulation manager
        /// </summary>
        private void Relicense()
        {
            if (this.simManagerHelper.SimulationManager != null)
            {
                foreach (ISimSessionInternal session in ((IServerManagers)this.simManagerHelper.SimulationManager).GetSimSessions())
                {
                    NextGenServices.Contract.ISimSessionService.ISimSession simSession = (NextGenServices.Contract.ISimSessionService.ISimSession)session;
                    simSession.Diagnostics("TestHarnessModeComplete");
                    simSession.Ping("{}");
                }
            }
        }

        /// <summary>
        /// Browses the repository 
        /// </summary>
        /// <param name="nodesToBrowse"></param>
        /// <param name="namesFunction"></param>
        /// <param name="itemType"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <returns></returns>
        private ArchestraNodeCollection BrowseRepository(ArchestraBrowseNode nodesToBrowse, Func<List<ISimulationProperties>> namesFunction, string itemType, uint maxResult, ref ulong continuationPoint)
        {
            ArchestraNodeCollection nodes = new ArchestraNodeCollection();
            List<ISimulationProperties> metadatas = namesFunction();
            IReadOnlyList<ISimulationProperties> filteredItems = this.FilterSimulations(metadatas);
            int totalCount = filteredItems.Count;
            for (int i = (int)continuationPoint; i < totalCount; i++)
            {
                ISimulationProperties metadata = filteredItems[i];
                string uniqueName = this.GenerateUniqueName(nodesToBrowse.RelationshipId, metadata.Name);
                ArchestraBrowseNode archestraBrowseNode = this.CreateArchestraNode(nodesToBrowse, string.Empty, uniqueName, GetUserData(metadata, itemType), itemType, out var archestraNode, out var simulationNamespaceNodeInfo);
                this.nodeIdRegistererAction(archestraBrowseNode.NodeID, simulationNamespaceNodeInfo);
                nodes.Add(archestraNode);

                // Checks whether the continuation point is exceeded
                if (!this.ValidateContinuationPoint(nodesToBrowse, ref continuationPoint, maxResult, nodes.Count, totalCount))
                {
                    break;
                }
            }

            return nodes;
        }

        /// <summary>
        /// Browses the repository by names
        /// </summary>
        /// <param name="nodesToBrowse"></param>
        /// <param name="namesFunction"></param>
        /// <param name="itemType"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <returns></returns>
        private ArchestraNodeCollection BrowseRepository(ArchestraBrowseNode nodesToBrowse, Func<List<string>> namesFunction, string itemType, uint maxResult, ref ulong continuationPoint)
        {
            ArchestraNodeCollection nodes = new ArchestraNodeCollection();
            List<string> names = namesFunction();
            this.GetSimulationSpecificUOMSlates(names, nodesToBrowse.NodeID?.SourceId);
            int totalCount = names.Count;
            for (int i = (int)continuationPoint; i < totalCount; i++)
            {
                string uniqueName = this.GenerateUniqueName(nodesToBrowse.RelationshipId, names[i]);
                ArchestraBrowseNode archestraBrowseNode = this.CreateArchestraNode(nodesToBrowse, string.Empty, uniqueName, itemType, itemType, out var archestraNode, out var simulationNamespaceNodeInfo);
                this.nodeIdRegistererAction(archestraBrowseNode.NodeID, simulationNamespaceNodeInfo);
                nodes.Add(archestraNode);

                // Checks whether the continuation point is exceeded
                if (!this.ValidateContinuationPoint(nodesToBrowse, ref continuationPoint, maxResult, nodes.Count, totalCount))
                {
                    break;
                }
            }

            return nodes;
        }

        /// <summary>
        /// Adds the UOM slates of the simulation the node belongs to
        /// </summary>
        /// <param name="simulationMetadatas">The slate names to add to</param>
        /// <param name="sourceId">The node's source id</param>
        private void GetSimulationSpecificUOMSlates(List<string> simulationMetadatas, ushort? sourceId)
        {
            if (sourceId.HasValue && sourceId.Value > 0)
            {
                KeyValuePair<ushort, SimulationNamespaceNodeInfo> keyValuePair = this.nodeIdsCache.FirstOrDefault(item => item.Key == sourceId);
                if (keyValuePair.Value != null)
                {
                    string simName = ExtractSimName(keyValuePair.Value.UniqueName);
                    this.simManagerHelper.TryFindingSimulation(simName, out ISimulation simulation);
                    if (simulation != null)
                    {
                        simulationMetadatas.AddRange(FormatSimSlate(simulation));
                    }
                }
            }
        }

        /// <summary>
        /// Formats the slates of a simulation as names with their creation date
        /// </summary>
        /// <param name="simulation">The simulation</param>
        /// <returns>The formatted slate names</returns>
        private static IEnumerable<string> FormatSimSlate(ISimulation simulation)
        {
            List<string> slateNames = new List<string>();
            foreach (Slate slate in ((ISimulationSlate)simulation).Slates)
            {
                slateNames.Add(NamespaceKey.NamespacePrefix.Sim + slate.Name + PipeSeparator + slate.CreatedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture));
            }

            return slateNames;
        }
        
        /// <summary>
        /// Browse Simulation and returns all child nodes
        /// </summary>
        /// <param name="nodesToBrowse"></param>
        /// <param name="nodeInfo"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <returns></returns>
        internal ArchestraNodeCollection BrowseSimulation(ArchestraBrowseNode nodesToBrowse, BrowseHierarchiesImplementation.SimulationNamespaceNodeInfo nodeInfo, uint maxResult, ref ulong continuationPoint)
        {
            ArchestraNodeCollection archestraNodeCollection = new ArchestraNodeCollection();
            string simName = BrowseHierarchiesImplementation.ExtractSimName(nodeInfo.UniqueName);
            Tuple<ISimulation, Task<Task>> tuple = this.LoadSimulation(simName, nodesToBrowse.NodeID);
            ISimulation simulation = tuple.Item1;
            archestraNodeCollection.LiaTaskPromise = tuple.Item2;
            if (simulation == null)
                return archestraNodeCollection;
            archestraNodeCollection.SimulationReady = simulation.Ready;
            ISimObject simObject;
            simulation.PrimaryKeyDictionary.TryGetValueFromHandle(nodeInfo.Handle, out simObject);
            bool hasSpecType = simObject.ItemType.Equals(SimObject.ItemTypes.Flowsheet);
            if (hasSpecType)
            {
                ulong tempContinuationPoint = continuationPoint;
                archestraNodeCollection = this.BrowseModel(nodesToBrowse, nodeInfo, simulation, (IModelBase)simulation.MainFlowsheet, maxResult, ref continuationPoint);
                if (maxResult > 0U)
                {
                    // calculate current max result for snapshots based on how many model type nodes exist (since snapshots are originally browsed with full MaxResult)
                    long currentMax = maxResult - archestraNodeCollection.Count;
                    if (tempContinuationPoint == continuationPoint && currentMax >= 0)
                    {
                        continuationPoint = 0;
                        if (currentMax == 0 && this.lastNodeBrowsed == null)
                        {
                            this.lastNodeBrowsed = nodesToBrowse;
                            return archestraNodeCollection;
                        }

                        maxResult = (uint) currentMax;
                    }
                }

                foreach (ArchestraNode node in BrowseSnapshots(nodesToBrowse, nodeInfo, simulation, maxResult, ref continuationPoint))
                {
                    archestraNodeCollection.Add(node);
                }
            }
            return archestraNodeCollection;
        }
        private ArchestraNodeCollection BrowseSnapshots(ArchestraBrowseNode nodesToBrowse, BrowseHierarchiesImplementation.SimulationNamespaceNodeInfo nodeInfo, ISimulation simulation, uint maxResult, ref ulong continuationPoint)
        {
            ArchestraNodeCollection snapshotNodeCollection = new ArchestraNodeCollection();
            if (!this.IsSnapshotFilterActive())
            {
                return snapshotNodeCollection;
            }

            ArchestraNodeCollection nodes = new ArchestraNodeCollection();
            Collection<Snapshot> snapshots = simulation.Snapshots;
            int totalCount = snapshots.Count;
            for (int i = (int) continuationPoint; i < totalCount; ++i)
            {
                var snapshot = snapshots[i];
                var iterateThroughSnapshots = ProcessArchetraBrowseNode(nodesToBrowse, simulation, nodeInfo, maxResult, ref continuationPoint, snapshot, nodes, totalCount);
                if (!iterateThroughSnapshots)
                {
                    break;
                }
            }

            return nodes;
        }
        private bool IsSnapshotFilterActive()
        {
            BrowseFilter activeBrowseFilter;
            if (!this.activeBrowseFilter.TryGetValue(this.connectionId, out activeBrowseFilter))
            {
                return true;
            }

            BrowseFilterValue snapshotFilterValue =
                BrowseHierachiesFilterInfoParser.Parse(activeBrowseFilter).FilterValue
                .FirstOrDefault(v => v.Operator == BrowseFilterOperator.Equal);
            return snapshotFilterValue == null || snapshotFilterValue.Value == null || snapshotFilterValue.Value.Count <= 0 || BrowseHierachiesFilterInfoParser.ReadFilterValue(snapshotFilterValue).Contains("Snapshot");
        }
        /// <summary>
        /// Browses the children of the model a node refers to
        /// </summary>
        /// <param name="nodesToBrowse"></param>
        /// <param name="nodeInfo"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <returns></returns>
        private ArchestraNodeCollection BrowseModel(ArchestraBrowseNode nodesToBrowse, SimulationNamespaceNodeInfo nodeInfo, uint maxResult, ref ulong continuationPoint)
        {
            ArchestraNodeCollection archestraNodeCollection = new ArchestraNodeCollection();
            ISimulation simulation = this.simManagerHelper.FindSimulation(nodeInfo.TopHandle);
            if (simulation != null)
            {
                ISimObject simObject;
                simulation.PrimaryKeyDictionary.TryGetValueFromHandle(nodeInfo.Handle, out simObject);
                IModelBase model = simObject as IModelBase;
                return this.BrowseModel(nodesToBrowse, nodeInfo, simulation, model, maxResult, ref continuationPoint);
            }
            return archestraNodeCollection;
        }

        /// <summary>
        /// Browses the (filtered) children of a model
        /// </summary>
        /// <param name="nodesToBrowse"></param>
        /// <param name="nodeInfo"></param>
        /// <param name="simulation"></param>
        /// <param name="model"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <returns></returns>
        private ArchestraNodeCollection BrowseModel(ArchestraBrowseNode nodesToBrowse, SimulationNamespaceNodeInfo nodeInfo, ISimulation simulation, IModelBase model, uint maxResult, ref ulong continuationPoint)
        {
            ArchestraNodeCollection nodes = new ArchestraNodeCollection();
            (string queryResult, IReadOnlyList<ISimObject> children) = this.FilterChildrensList(model);
            int totalCount = children.Count;
            for (int i = (int)continuationPoint; i < totalCount; i++)
            {
                if (!this.ProcessArchetraBrowseNode(nodesToBrowse, simulation, nodeInfo, maxResult, ref continuationPoint, children[i], nodes, totalCount, queryResult))
                {
                    break;
                }
            }

            return nodes;
        }
        
        /// <summary>
        /// Check if there is any possibiliy to process ArchestraBrowseNode
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="nodeInfo"></param>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <param name="nodes"></param>
        /// <param name="totalCount"></param>
        /// <returns>True if success, else returns False</returns>
        private bool ProcessArchetraBrowseNode(ArchestraBrowseNode nodesToBrowse, ISimulation simulation, SimulationNamespaceNodeInfo nodeInfo, uint maxResult, ref ulong continuationPoint, ISimObject simObject, ArchestraNodeCollection nodes, int totalCount, string queryResult = "")
        {
            string unique = GenerateUniqueName(nodesToBrowse.RelationshipId, nodeInfo.UniqueName, simObject.Name);
            string containedName = simObject.ItemTypeString;
            IModelBase modelBase = simObject as IModelBase;
            if (modelBase != null && !string.IsNullOrEmpty(modelBase.ModelType))
            {
                containedName = modelBase.ModelType;
            }

            AddArchestraNode(nodesToBrowse, simulation, simObject, nodes,
                queryResult, containedName, unique, out SimulationNamespaceNodeInfo simulationNamespaceNodeInfo);

            ProcessArrayElements(simObject as IVariableInstance, nodes, nodesToBrowse);

            return ValidateContinuationPoint(nodesToBrowse, ref continuationPoint, maxResult, nodes.Count, totalCount);
        }

        private void AddArchestraNode(ArchestraBrowseNode nodesToBrowse, ISimulation simulation, ISimObject simObject, ArchestraNodeCollection nodes, string queryResult, string containedName, string uniqueName, out SimulationNamespaceNodeInfo simulationNamespaceNodeInfo)
        {
            string userData = this.GetUserData(simObject, queryResult);
            ArchestraBrowseNode node =
                this.CreateArchestraNode(nodesToBrowse, containedName, uniqueName, userData, simObject.ItemTypeString, out var archestraNode, out simulationNamespaceNodeInfo);
            simulationNamespaceNodeInfo.Handle = simObject.ObjectId;
            simulationNamespaceNodeInfo.TopHandle = simulation.ObjectId;
            this.nodeIdRegistererAction(node.NodeID, simulationNamespaceNodeInfo);
            nodes.Add(archestraNode);
        }

        private void ProcessArrayElements(IVariableInstance variable, ArchestraNodeCollection nodes, ArchestraBrowseNode nodesToBrowse)
        {
            if (variable == null)
            {
                return;
            }

            NewCode.ModelKernel modelKernel = (NewCode.ModelKernel)variable.Owner;
            ref NewCode.Variable vr = ref ((NewCode.VariableWrapper)variable).VariableRef;
            if (variable.ArraySize <= 0 || vr.GetVariableDataArray().Length <= 0)
                return;
            NewCode.VariableData[] variableDataArray = vr.GetVariableDataArray();
            for (int index = 0; index < variableDataArray.Length; index++)
            {
                string nameSpace = string.Empty;
                string variableName = NewCode.VariableSvc.GetElementName(ref vr, modelKernel, index);
                nameSpace = string.Join(".", modelKernel.GetSubmodelFullName(), variableName);
                this.CreateArchestraNode(nodesToBrowse, "Variable.Array", nameSpace, "Variable", "Variable", out var archestraNode, out var simulationNamespaceNodeInfo);
                nodes.Add(archestraNode);
            }
        }

        private bool ValidateContinuationPoint(ArchestraBrowseNode nodesToBrowse, ref ulong continuationPoint, uint maxResult, int nodeCount, int totalCount)
        {
            ulong tempContinuationPoint = continuationPoint;

            // Checks whether the continuation point is exceeded
            CheckContinuationPoint(maxResult, ref continuationPoint, nodeCount, totalCount);
            if (continuationPoint > tempContinuationPoint)
            {
                if (this.lastNodeBrowsed == null)
                {
                    this.lastNodeBrowsed = nodesToBrowse;
                }

                return false;
            }

            return true;
        }
        
        private (string QueryType, IReadOnlyList<ISimObject> List) FilterChildrensList(IModelBase model)
        {
            var results = model.GetChildrenList();
            if (this.activeBrowseFilter.TryGetValue(this.connectionId, out var activeFilter))
            {
                var result = ProcessAllObjectsVariedDataFilters(model, activeFilter);
                string queryType = result.QueryType;
                var list = result.List;
                if (list.Count > 0)
                {
                    return (queryType, list);
                }
            }
            var filtered = results.Where(simObject =>
            {
                bool result = false;
                if (simObject.ItemType == SimObject.ItemTypes.VariableChild &&
                    simObject is IVariableInstance variable)
                {
                    if (!variable.IsScalar)
                    {
                        result = variable.IsArrayVariableWithNoElements;
                    }
                }

                if (simObject.ItemType == SimObject.ItemTypes.ParameterChild &&
                    simObject is IParameterInstance parameter)
                {
                    if (!parameter.IsScalar)
                        result = parameter.IsArrayParameterWithNoElements;
                    else
                        result = false;
                }
                return result == false;
            }
                ).ToList();

            // Since referencing is the only consumer of query type result so far, empty string is returned for query type
            return (string.Empty, this.activeBrowseFilter.TryGetValue(this.connectionId, out activeFilter) ? new BrowseHierachiesModelBrowseFilterWrapper(model).Filter(activeFilter) : filtered);
        }

        /// <summary>
        /// Process any new data filter, currently we support Graphic Object and Graphic attribute data filter
        /// </summary>
        /// <param name="model">Modle base instance</param>
        /// <param name="filter">BrowseFilter instance</param>
        /// <returns>queryType and a list of ISimObject item</returns>
        internal static (string QueryType, IReadOnlyList<ISimObject> List) ProcessAllObjectsVariedDataFilters(IModelBase model, BrowseFilter filter)
        {
            // For new data filter data type, please modify this method
            var filterElement = BrowseHierachiesFilterInfoParser.Parse(filter, "Graphic Attributes");

            if (filterElement.FilterValue.IsNullOrEmpty())
            {
                return (string.Empty, Array.Empty<ISimObject>());
            }

            var operatorType = BrowseFilterOperator.Equal;
            var graphicType = BrowseHierachiesFilterInfoParser.ReadFilterValue(filterElement, operatorType, 0);
            var objectList = new List<ISimObject>();

            ProcessGraphicObjects(model, graphicType, objectList);

            return (graphicType, objectList);
        }

        private static void ProcessGraphicObjects(IModelBase model, string queryType, List<ISimObject> objectList)
        {
            if (queryType.Equals("Graphic", StringComparison.Ordinal))
            {
                objectList.AddRange(model.AllSubmodels);
                List<ISimObject> variableList = new List<ISimObject>();
                objectList.AddRange(variableList);
            }
        }

        /// <summary>
        /// Finds the simulation, or starts opening it when it isn't open yet.
        /// </summary>
        /// <param name="simName"> The simulation's repository name. </param>
        /// <param name="nodeId"> The simulation's node id. </param>
        /// <returns> The simulation if found and the task that loads it. </returns>
        internal Tuple<ISimulation, Task<Task>> LoadSimulation(string simName, SourceHandle nodeId = null)
        {
            Task<Task> loadTask = this.simManagerHelper.TryFindingSimulation(simName, out ISimulation simulation)
                ? Task.FromResult(this.AddSimulationToSessionIfNotAdded(simName))
                : this.OpenSimulation(((ICommonManagers)this.simManagerHelper.SimulationManager).TrackedTaskFactory, simName, nodeId);
            if (simulation != null)
            {
                this.RegisterOpenedSimulation(simName, nodeId, simulation);
            }

            return Tuple.Create(simulation, loadTask);
        }

        /// <summary>
        /// Starts opening a simulation unless it is already being opened.
        /// </summary>
        /// <param name="trackedTaskFactory"> The tracked task factory. </param>
        /// <param name="simName"> The simulation's repository name. </param>
        /// <param name="nodeId"> The simulation's node id. </param>
        /// <returns> The started open task, or null when the simulation is already being opened. </returns>
        private Task<Task> OpenSimulation(ITrackedTaskFactory trackedTaskFactory, string simName, SourceHandle nodeId)
        {
            Task<Task> openSimulationTask = null;
            if (!this.openSimulationTasksMap.TryGetValue(simName, out Task openTask))
            {
                openSimulationTask = new Task<Task>(id =>
                {
                    Task readyTask;
                    try
                    {
                        Tuple<ISimulation, Task> opened = this.simManagerHelper.OpenSimulation(simName);
                        ISimulation simulation = opened.Item1;
                        readyTask = opened.Item2;
                        this.RegisterOpenedSimulation(simName, nodeId, simulation);
                    }
                    finally
                    {
                        this.openSimulationTasksMap.TryRemove(simName, out openTask);
                        trackedTaskFactory.Remove((int)id);
                    }

                    return readyTask;
                }, trackedTaskFactory.Add(simName));
                this.openSimulationTasksMap.TryAdd(simName, openTask);
                openSimulationTask.Start();
            }

            return openSimulationTask;
        }

        /// <summary>
        /// Opens the simulation in the session when it isn't there yet.
        /// </summary>
        /// <param name="simName"> The simulation's repository name. </param>
        /// <returns> The task that opens the simulation, or a completed task. </returns>
        private Task AddSimulationToSessionIfNotAdded(string simName)
        {
            Task sessionTask = null;
            if (!this.simManagerHelper.TryFindingSimulationInSession(simName, out ISimulation _))
            {
                sessionTask = this.simManagerHelper.OpenSimulation(simName)?.Item2;
            }

            return sessionTask ?? Task.CompletedTask;
        }

        /// <summary>
        /// Registers opened simulations so we know what we have open.
        /// </summary>
        /// <param name="simName"> The simulation's repository name. </param> 
        /// <param name="nodeId"> The simulation's node id. </param>
        /// <param name="simulation"> The simulation being registered. </param>
        private void RegisterOpenedSimulation(string simName, SourceHandle nodeId, ISimulation simulation)
        {
            // The open task registers from its own thread, while browse calls register nodes and
            // open simulations.
            lock (this.openedSimulations)
            lock (this.nodeIdsCache)
            {
                if (!this.openedSimulations.Contains(simName))
                {
                    this.openedSimulations.Add(simName);
                }
                KeyValuePair<ushort, SimulationNamespaceNodeInfo> keyValuePair = this.nodeIdsCache.FirstOrDefault(item => nodeId != null && item.Key == nodeId.SourceId);
                if (keyValuePair.Value != null)
                {
                    SimulationNamespaceNodeInfo namespaceNodeInfo = keyValuePair.Value;
                    namespaceNodeInfo.Handle = simulation.ObjectId;
                    namespaceNodeInfo.TopHandle = simulation.ObjectId;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the user data
        /// </summary>
        /// <param name="simulationMetadata"></param>
        /// <param name="itemType"></param>
        /// <returns></returns>
        private static string GetUserData(ISimulationProperties simulationMetadata, string itemType)
        {
            var stringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder builder = stringBuilder.Builder;
            builder.Append(simulationMetadata.Creator);
            builder.Append(PipeSeparator);
            builder.Append(simulationMetadata.Created.ToString(CultureInfo.InvariantCulture));
            builder.Append(PipeSeparator);
            builder.Append(simulationMetadata.Modified.ToString(CultureInfo.InvariantCulture));
            builder.Append(PipeSeparator);
            builder.Append(simulationMetadata.Description);
            builder.Append(PipeSeparator);
            builder.Append(itemType);

            builder.Append(PipeSeparator);
            builder.Append(simulationMetadata.Created.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture));
            builder.Append(PipeSeparator);
            return stringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Gets user data, which is a pipe delimited string including: item type, name, and description
        /// </summary>
        /// <param name="simObject">ISimObject</param>
        /// <returns>Pipe delimited string including item type, name, and description</returns>
        private static string GetUserData(ISimObject simObject)
        {
            string userData = string.Empty;
            switch (simObject.ItemType)
            {
                case SimObject.ItemTypes.ParameterChild:
                    IParameterInstance parameter = simObject as IParameterInstance;
                    Ixvoto.Utilities.AssertUtilities.IsNotNull(parameter);

                    userData = BuildParameterUserData(parameter);
                    break;

                case SimObject.ItemTypes.Snapshot:
                    ISnapshot snapshot = simObject as ISnapshot;
                    Ixvoto.Utilities.AssertUtilities.IsNotNull(snapshot);

                    userData = BuildSnapshotUserData(snapshot);
                    break;

                default:
                    userData = simObject.ItemTypeString;
                    break;
            }

            return userData;
        }

        /// <summary>
        /// Determines the SimObject data depending on the query result type
        /// </summary>
        /// <param name="simObject"></param>
        /// <param name="queryResult"></param>
        /// <returns></returns>
        private string GetUserData(ISimObject simObject, string queryResult)
        {
            string graphicData = string.Empty;
            if (!string.IsNullOrWhiteSpace(queryResult))
            {
                if (this.userDataExtractorMap.TryGetValue(simObject.ItemTypeString, out IUserDataExtractor extractor))
                    graphicData = extractor.Extract(simObject);
            }
            else
            {
                graphicData = GetUserData(simObject);
            }

            return graphicData;
        }

        private static string BuildSnapshotUserData(ISnapshot snapshot)
        {
            var stringBuilder = PooledStringBuilder.GetInstance();
            StringBuilder builder = stringBuilder.Builder;
            builder.Append(@"ItemType = ");
            builder.Append(snapshot.ItemType);
            builder.Append(@"|");
            builder.Append(snapshot.Name);
            builder.Append(@"|");
            builder.Append(snapshot.Description);
            builder.Append(@"|");
            builder.Append(snapshot.IsSolved);
            builder.Append(@"|");
            builder.Append(snapshot.SimulationMode);
            builder.Append(@"|");
            builder.Append(snapshot.CreatedDate);
            builder.Append(@"|");
            builder.Append(snapshot.CreatedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture));
            return stringBuilder.ToStringAndFree();
        }

        private static string BuildParameterUserData(IParameterInstance parameter)
        {
            // userData is to display parameters on Connectivity when General Findmodel and Find All are done.
            LmParameterDataType currentParamDataType = parameter.LmParameterDataType;

            if (currentParamDataType == LmParameterDataType.LmScalar ||
                currentParamDataType == LmParameterDataType.LmMatrix)
            {
                var stringBuilder = PooledStringBuilder.GetInstance();
                StringBuilder builder = stringBuilder.Builder;
                builder.Append(@"ItemType = ");
                builder.Append(parameter.ItemType);
                builder.Append(@"|");
                builder.Append(@"ValidTypeForReports");
                return stringBuilder.ToStringAndFree();
            }

            return parameter.ItemTypeString;
        }

        /// <summary>
        /// Check if the continutationPoint is exceeded
        /// </summary>
        /// <param name="maxResult"></param>
        /// <param name="continuationPoint"></param>
        /// <param name="nodesCount"></param>
        /// <param name="totalCount"></param>
        private static void CheckContinuationPoint(uint maxResult, ref ulong continuationPoint, int nodesCount, int totalCount)
        {
            if (maxResult > 0 && nodesCount == maxResult && nodesCount < totalCount)
            {
                continuationPoint += maxResult;
            }
        }

        /// <summary>
        /// Filters the Simulation node ID results based on Types like Snaphot/Parameter etc.
        /// </summary>
        /// <param name="simulations"></param>
        /// <returns></returns>
        private IReadOnlyList<ISimulationProperties> FilterSimulations(IReadOnlyList<ISimulationProperties> simulations)
        {
            BrowseHierachiesSimulationBrowseFilterWrapper filterImpl = new BrowseHierachiesSimulationBrowseFilterWrapper(simulations);
            IReadOnlyList<ISimulationProperties> finalItems = simulations;
            if (this.activeBrowseFilter.TryGetValue(this.connectionId, out BrowseFilter activeFilter))
            {
                finalItems = filterImpl.Filter(activeFilter);
            }

            return finalItems;
        }

        /// <summary>
        /// Generates Name space ID's for nodes
        /// </summary>
        /// <param name="relationshipId"></param>
        /// <param name="tokens"></param>
        /// <returns></returns>
        private string GenerateUniqueName(ulong relationshipId, params string[] tokens)
        {
            if (tokens.Length <= 1)
            {
                return this.relationshipIdsMap[relationshipId] + @"::" + tokens[0];
            }

            if (string.IsNullOrWhiteSpace(BrowseHierarchiesImplementation.ExtractSimName(tokens[0])))
            {
                return string.Join(".", tokens);
            }

            return tokens[0] + @"." + tokens[1];
        }

        private static string ExtractSimName(string uniqueName)
        {
            string simName = string.Empty;
            Match match = BrowseHierarchiesImplementation.SimNameSearch.Match(uniqueName);
            if (match.Success)
            {
                simName = match.Groups[@"SimName"].Value;
            }

            return simName;
        }

        /// <summary>
        /// Creates an archestra node
        /// </summary>
        /// <param name="nodesToBrowse">The node being browsed</param>
        /// <param name="containedName">Item type</param>
        /// <param name="uniqueName">Item unique identifier</param>
        /// <param name="userData">Item user data</param>
        /// <param name="itemType">Item type</param>
        /// <param name="archestraNode">Byref; Return the archestra node based upon the inputs.</param>
        /// <param name="simulationNamespaceNodeInfo">Byref; Return the namepsace node info</param>
        /// <returns>Archestra Node</returns>
        private ArchestraBrowseNode CreateArchestraNode(ArchestraBrowseNode nodesToBrowse,
            string containedName, string uniqueName, string userData, string itemType, out ArchestraNode archestraNode,
            out SimulationNamespaceNodeInfo
                simulationNamespaceNodeInfo)
        {
            ushort idIndex = this.GetNextNodeId(uniqueName);
            ArchestraBrowseNode currentNode = new ArchestraBrowseNode
            {
                Direction = nodesToBrowse.Direction,
                NodeID = new SourceHandle { SourceId = idIndex },
                RelationshipId = nodesToBrowse.RelationshipId
            };

            archestraNode = new ArchestraNode
            {
                ContainedName = containedName,
                UniqueName = uniqueName,
                Node = currentNode,
                UserData = userData
            };

            simulationNamespaceNodeInfo = new SimulationNamespaceNodeInfo { UniqueName = archestraNode.UniqueName, ItemType = itemType };
            return currentNode;
        }

        /// <summary>
        /// Gets the next node id given a unique name
        /// </summary>
        private ushort GetNextNodeId(string uniqueName)
        {
            ushort idIndex;
            if (!this.uniqueNamesMap.ContainsKey(uniqueName))
            {
                idIndex = NextHandle;
                this.uniqueNamesMap.Add(uniqueName, idIndex);
            }
            else
            {
                idIndex = this.uniqueNamesMap[uniqueName];
            }

            return idIndex;
        }

        /// <summary>
        /// This is a function implementation of IBrowse:BrowseNext.
        /// This function will return the additional children who's numbers exceeded maxResults within Browsing process.
        /// </summary>
        /// <param name="continuationPoint">This is an in parameter of IBrowse:BrowseNext</param>
        /// <param name="maxResult">This is an in parameter of IBrowse:BrowseNext</param>
        /// <param name="browseResult">This is an in parameter of IBrowse:BrowseNext</param>
        /// <returns>
        /// Returns Status
        /// </returns>
        public ArchestrAResult BrowseNext(ulong continuationPoint, ushort maxResult, out ArchestraBrowseResult browseResult)
        {
            try
            {
                ArchestrAResult result = ArchestrAResult.Create();

                browseResult = new ArchestraBrowseResult();

                if (this.lastNodeBrowsed == null)
                {
                    return result;
                }

                ulong continuationPointLocal = continuationPoint;
                if (this.lastNodeBrowsed != null && this.lastNodeBrowsed.RelationshipId == SimCentralSimNamespaceRelationshipId)
                {
                    browseResult.TargetNodes = this.BrowseSimulationNamespace(this.lastNodeBrowsed, maxResult, ref continuationPointLocal, false);
                    if (continuationPointLocal > 0)
                    {
                        browseResult.ContinuationPoint = continuationPointLocal;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:AddBrowseFilter.
        /// This function will return Signal User requested to add  the browsefilter.
        /// </summary>
        /// <param name="filters">This is an in parameter of IBrowse:AddBrowseFilter</param>
        /// <returns>Returns Status</returns>
        public ArchestrAResult AddBrowseFilter(BrowseFilterCollection filters)
        {
            try
            {
                ArchestrAResult result = ArchestrAResult.Create();
                if (filters == null)
                {
                    result.Success = false;
                    return result;
                }

                this.FiltersGetOrAdd(filters);
                return result;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        private void FiltersGetOrAdd(BrowseFilterCollection filters)
        {
            foreach (BrowseFilter requestFilter in filters)
            {
                this.Filters.GetOrAdd(this.connectionId, requestFilter);
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:DeleteBrowseFilter.
        /// This function will return Signal User requested to delete a browsefilter.
        /// </summary>
        /// <param name="filters">This is an in parameter of IBrowse:DeleteBrowseFilter</param>
        /// <returns>Returns Status</returns>
        public ArchestrAResult DeleteBrowseFilter(BrowseFilterCollection filters)
        {
            try
            {
                ArchestrAResult result = ArchestrAResult.Create();
                if (filters == null)
                {
                    return result;
                }

                bool filtersRemoved = false;
                Array.ForEach(filters.ToArray(), f =>
                {
                    // If the filter to be deleted exists in Filters, the operation was successful.
                    if (this.Filters.ContainsKey(this.connectionId))
                    {
                        filtersRemoved = true;

                        // Clean up active filter's information
                        this.activeBrowseFilter.TryRemove(this.connectionId, out _);

                        // Does not fail when the filter does not exist
                        this.Filters.TryRemove(this.connectionId, out _);
                    }
                });

                if (filtersRemoved)
                {
                    result = ArchestrAResult.Create();
                }

                return result;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:SelectBrowseFilter.
        /// This function will return Signal User requested to select a browsefilter.
        /// </summary>
        /// <param name="filter">This is an in parameter of IBrowse:SelectBrowseFilter</param>
        /// <returns>Returns Status</returns>
        public ArchestrAResult SelectBrowseFilter(BrowseFilter filter)
        {
            try
            {
                ArchestrAResult result = ArchestrAResult.Create();
                this.Filters.TryGetValue(this.connectionId, out BrowseFilter filterFromCache);

                // Client may send just the GUID and/or the filter name and other client may send all information of a filter.
                if (filterFromCache == null || string.IsNullOrWhiteSpace(filterFromCache.FilterName))
                {
                    return result;
                }

                this.activeBrowseFilter.AddOrUpdate(this.connectionId, filterFromCache, (id, v) => filterFromCache);

                return result;
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:GetNodeDetail.
        /// This function returns complete information about each ArchestraNode.
        /// </summary>
        /// <param name="nodeID">This is an in parameter of IBrowse:GetNodeDetail</param>
        /// <param name="fillUserData">This is an in parameter of IBrowse:GetNodeDetail</param>
        /// <param name="entity">This is an in parameter of IBrowse:GetNodeDetail</param>
        /// <returns>
        /// Returns Status
        /// </returns>
        public ArchestrAResult GetNodeDetail(UInt64Collection nodeID, bool fillUserData, out ArchestrAEntityCollection entity)
        {
            try
            {
                entity = new ArchestrAEntityCollection();
                return ArchestrAResult.Create();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:ActivateSession.
        /// This function is called when a security token is provided by the client on connection.
        /// </summary>
        /// <param name="securityToken">This is an in parameter of IBrowse:ActivateSession</param>
        /// <returns>
        /// Returns Status
        /// </returns>

        public ArchestrAResult ActivateSession(string securityToken)
        {
            try
            {
                if (int.TryParse(securityToken, out int sessionId))
                {
                    this.simManagerHelper.SessionId = sessionId;
                }

                return ArchestrAResult.Create();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:GetChangedNodes.
        /// This function is called repeatedly at the rate of registered poll interval or when a notification is received.
        /// </summary>
        /// <param name="filterId">This is an in parameter of IBrowse:GetChangedNodes.</param>
        /// <param name="isInitialResult">This is an out parameter of IBrowse:GetChangedNodes.</param>
        /// <param name="indexOfFirstEntityWithinTotalResults">This is an out parameter of IBrowse:GetChangedNodes.</param>
        /// <param name="totalEntityCount">This is an out parameter of IBrowse:GetChangedNodes.</param>
        /// <param name="added">This is an out parameter of IBrowse:GetChangedNodes.</param>
        /// <param name="updated">This is an out parameter of IBrowse:GetChangedNodes.</param>
        /// <param name="deleted">This is an out parameter of IBrowse:GetChangedNodes.</param>
        /// <returns>Returns Status</returns>
        public ArchestrAResult GetChangedNodes(Guid filterId, out bool isInitialResult, out uint indexOfFirstEntityWithinTotalResults, out uint totalEntityCount, out EntityInfoCollection added, out EntityInfoCollection updated, out StringCollection deleted)
        {
            using (AutoStopwatch _ = LogUtilities.DiagCommunication.Measure.Block(null, "ProcessIBrowse"))
            {
                isInitialResult = false;
                indexOfFirstEntityWithinTotalResults = 0;
                totalEntityCount = 0;
                added = new EntityInfoCollection();
                updated = new EntityInfoCollection();
                deleted = new StringCollection();
                bool result = false;
                IFilterInfo filterRequest = null;
                Stopwatch processFilterStopWatch = null;
                Stopwatch getChangedEntitiesStopWatch = null;

                try
                {
                    if (LogUtilities.DiagServerCmdLogging.IsDiagnosticFlagsOn)
                    {
                        processFilterStopWatch = Stopwatch.StartNew();
                    }
                    this.ProcessFilter(filterId, ref isInitialResult, added, updated, deleted, ref result, ref filterRequest);
                    if (LogUtilities.DiagServerCmdLogging.IsDiagnosticFlagsOn)
                    {
                        processFilterStopWatch.Stop();
                    }

                    if (this.entityFilters.TryGetValue(filterId, out IEntityFilter filter))
                    {
                        if (LogUtilities.DiagServerCmdLogging.IsDiagnosticFlagsOn)
                        {
                            getChangedEntitiesStopWatch = Stopwatch.StartNew();
                        }
                        filter.GetChangedEntities(out added, out updated, out deleted);
                        if (LogUtilities.DiagServerCmdLogging.IsDiagnosticFlagsOn)
                        {
                            getChangedEntitiesStopWatch.Stop();
                        }
                    }
                }
                catch (IOException ex)
                {
                    LogUtilities.LogError(ex);
                    throw;
                }
                catch (InvalidOperationException)
                {
                    LogUtilities.LogDebug("GetChangedNode trapped InvalidOperationException from further propagation.  Will retry.");
                }
                catch (Exception ex)
                {
                    LogUtilities.LogDebug(ex);
                }
                LogBrowseOperation(filterId, isInitialResult, added, updated, deleted, processFilterStopWatch, getChangedEntitiesStopWatch);

                return new ArchestrAResult { Success = result };
            }
        }

        private void LogBrowseOperation(Guid filterId, bool isInitialResult, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, Stopwatch processFilterStopWatch, Stopwatch getChangedEntitiesStopWatch)
        {
            if (LogUtilities.DiagServerCmdLogging.IsDiagnosticFlagsOn)
            {
                void LogOperation(string operation, int count, bool inIsInitialResult)
                {
                    LogUtilities.DiagServerCmdLogging.LogInfo(
                          "GetChangedNodes :: Entities " + operation + " {0}{1}{2}, filterId: {3}, skipTimes: {4}, isInitialResult: {5}",
                          count,
                          processFilterStopWatch == null ? string.Empty : ", ProcessFilter took: {0}".FormatWith(processFilterStopWatch.Elapsed),
                          getChangedEntitiesStopWatch == null ? string.Empty : ", GetChangedEntities took: {0}".FormatWith(getChangedEntitiesStopWatch.Elapsed),
                          filterId, BrowseHierarchiesImplementation.skipTimes, inIsInitialResult);
                    BrowseHierarchiesImplementation.skipTimes = 0;
                }
                try
                {
                    bool hasOutput = false;
                    if (added.Count > 0)
                    {
                        LogOperation("added", added.Count,isInitialResult);
                        hasOutput = true;
                    }

                    if (updated.Count > 0)
                    {
                        LogEntityInfoCollection(updated);
                        hasOutput = true;
                        LogOperation("updated", updated.Count, isInitialResult);
                    }

                    if (deleted.Count > 0)
                    {
                        LogStringCollection(deleted);
                        hasOutput = true;
                        LogOperation("deleted", deleted.Count, isInitialResult);
                    }

                    // if no output, rev up the skip count
                    if (!hasOutput)
                    {
                        skipTimes++;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.DiagServerCmdLogging.WriteLine(ex);
                }
            }
        }

        [Conditional("DIAG_GETCHANGED_NODES")]
        private static void LogStringCollection(StringCollection keys)
        {
            foreach (string key in keys)
            {
                LogUtilities.DiagServerCmdLogging.LogInfo("Key = {0}", key);
            }
        }

        [Conditional("DIAG_GETCHANGED_NODES")]
        private static void LogEntityInfoCollection(EntityInfoCollection keys)
        {
            foreach (EntityInfo key in keys)
            {
                LogUtilities.DiagServerCmdLogging.LogInfo("Key = {0}", key.UniqueKey);
            }
        }

        /// <summary>
        /// This function processes the filter information in order to return added/updated/deleted entities.
        /// </summary>
        /// <param name="filterId">The filter id to be processed</param>
        /// <param name="isInitialResult">Whether the current result set to be returned back to the client is the initial result.</param>
        /// <param name="added">The added entities</param>
        /// <param name="updated">The updated entities</param>
        /// <param name="deleted">The deleted entities</param>
        /// <param name="result">The return status denotes whether the IBrowse operation succeeds</param>
        /// <param name="filterRequest">The filter object that contains all filter criterias</param>
        private void ProcessFilter(Guid filterId, ref bool isInitialResult, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, ref bool result, ref IFilterInfo filterRequest)
        {
            if (this.registeredFiltersMap.TryGetValue(filterId, out filterRequest))
            {
                long dependencyRevisionNumber = this.GetDependencyRevisionNumber(filterRequest);
                bool filterMatched = false;
                EntityInfoCollection currentEntities;
                result = filterRequest.ProcessChangedEntities(this.simManagerHelper, this.lastEntityInfoCacheMap, ref isInitialResult, out currentEntities, ref filterMatched, added, updated, deleted, dependencyRevisionNumber);

                if(filterMatched == true)
                {
                    // The state of the model is changed, and the filter selected is a model type. No update will be done this time, but the client will be notified to login to the current model.
                    return;
                }

                if (result || currentEntities?.Count >= BrowseHierarchiesImplementation.MaxAddEntitiesPageSize)
                {
                    this.ProcessEntitiesOutParameters(filterRequest, filterRequest.DataType, isInitialResult, currentEntities, added, updated, deleted, filterId, filterRequest.Key.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        private long GetDependencyRevisionNumber(IFilterInfo filterRequest)
        {
            long key = filterRequest.Key;
            string dependencyDataType = filterRequest.DependencyDataType;
            List<IFilterInfo> filters = this.registeredFiltersMap.Select(item => item.Value).Where(f => f.Key == key && f.DataType == dependencyDataType).ToList();
            long dependencyRevisionNumber = 0;
            if (filters.Count > 0)
            {
                dependencyRevisionNumber = filters.Max(item => item.DependencyRevisionNumber);
            }

            return dependencyRevisionNumber;
        }

        /// <summary>
        /// This is a function implementation of IBrowse:RegisterFilter.
        /// This function adds the passed filter information to the service and creates a polling timer to deliver/return data to the caller based upon the filter information.
        /// </summary>
        /// <param name="filterId">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="sortOrder">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="propertiesToInclude">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="maxResults">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="suggestedPollInterval">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="filterCriteria">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="cursorCriteria">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="rowNumber">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <param name="clientConnectionId">This is an in parameter of IBrowse:RegisterFilter</param>
        /// <returns>
        /// Returns Status
        /// </returns>
        public ArchestrAResult RegisterFilter(ref Guid filterId, SortPropertyCollection sortOrder, StringCollection propertiesToInclude, uint maxResults, TimeSpan suggestedPollInterval, FilterExpression filterCriteria, FilterExpression cursorCriteria, uint rowNumber, Guid clientConnectionId)
        {
            try
            {
                this.connectionId = clientConnectionId;
                IFilterInfo filterRequest = BrowseHierachiesFilterInfoParser.ParseFilter(filterCriteria, propertiesToInclude, this.simManagerHelper);
                if (filterRequest == null)
                {
                    return new ArchestrAResult() { Success = false };
                }

                filterRequest.FilterId = filterId;
                if (!this.registeredFiltersMap.ContainsKey(filterId))
                {
                    this.registeredFiltersMap.Add(filterId, filterRequest);
                }
                else
                {
                    if (filterRequest is ISimulationFilterInfo simulationFilterInfo)
                    {
                        if (simulationFilterInfo.PropertiesToInclude.Contains("SpecifiedOverridden"))
                        {
                            simulationFilterInfo.UpdateObjectQueryStructure(Structure.ChangedSpecs, false);
                        }
                        else
                        {
                            simulationFilterInfo.UpdateObjectQueryStructure(Structure.Reduced, true);
                        }
                        if(simulationFilterInfo.ObjectQueryStructure != ((ISimulationFilterInfo)this.registeredFiltersMap[filterId]).ObjectQueryStructure)
                        {
                            this.lastEntityInfoCacheMap.Remove(filterId);
                        }
                    }
                    this.registeredFiltersMap[filterId] = filterRequest;
                }

                return new ArchestrAResult() { Success = true };
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// This is a function implementation of IBrowse:UnregisterFilter.
        /// This function removes the information for the filter id and stop it's polling which was passd in through our IBrowse:RegisterFilter
        /// </summary>
        /// <param name="filterId">This is an in parameter of IBrowse:UnregisterFilter</param>
        /// <returns>
        /// Returns Status
        /// </returns>
        public ArchestrAResult UnregisterFilter(Guid filterId)
        {
            try
            {
                if (this.registeredFiltersMap.ContainsKey(filterId))
                {
                    this.registeredFiltersMap.Remove(filterId);
                }

                if (this.entityFilters.TryGetValue(filterId, out IEntityFilter entityFilter))
                {
                    entityFilter.Dispose();
                    this.entityFilters.Remove(filterId);
                }

                this.lastEntityInfoCacheMap.Remove(filterId);
                return new ArchestrAResult() { Success = true };
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        private static ushort NextHandle => (ushort)Interlocked.Increment(ref nextHandleField);

        /// <summary>
        /// Called upon completion of processing that outputs entity lists.
        /// </summary>
        /// <param name="filterRequest"></param>
        /// <param name="dataType">Filter data type</param>
        /// <param name="isInitialResult">Has this been called for IBrowse.GetChangedNodeResult?</param>
        /// <param name="currentEntities">Current entities that relate to the filter</param>
        /// <param name="added">Added Entities</param>
        /// <param name="updated">Updated entities</param>
        /// <param name="deleted">Deleted entities</param>
        /// <param name="filterId">filter guid</param>
        /// <param name="simKey">filter object key</param>
        private void ProcessEntitiesOutParameters(IFilterInfo filterRequest, string dataType, bool isInitialResult, EntityInfoCollection currentEntities, EntityInfoCollection added, EntityInfoCollection updated, StringCollection deleted, Guid filterId, string simKey)
        {
            EntityInfoCache lastEntityInfoCache = this.lastEntityInfoCacheMap[filterId];
            if (isInitialResult)
            {
                lastEntityInfoCache.Entities.Clear();
                foreach (EntityInfo entityInfo in currentEntities)
                {
                    added.Add(entityInfo);
                    lastEntityInfoCache.Entities.Add(entityInfo);
                    if (filterRequest.IsPaging)
                    {
                        // only add MaxAddEntitiesPageSize at one time
                        if (added.Count > MaxAddEntitiesPageSize)
                        {
                            // with the nature of async events we may miss some events that occur after a page update
                            // so, back down DependencyRevisionNumber
                            filterRequest.DependencyRevisionNumber--;
                            return;
                        }
                    }
                }

                return;
            }

            EntityInfoCollection localAdded = new EntityInfoCollection();
            this.FindAndProcessAddedEntities(dataType, currentEntities, localAdded, lastEntityInfoCache);
            this.FindAndProcessUpdatedAndDeletedEntities(dataType, currentEntities, updated, deleted, lastEntityInfoCache, simKey, filterId);

            if (filterRequest.IsPaging && updated.Count == 0 && deleted.Count == 0 && localAdded.Count > 0 && currentEntities.Count > localAdded.Count)
            {
                // with the nature of async events we may miss some events that occur after a page update
                // so, call it again to return changes since revision number was rewound
                foreach (EntityInfo entityInfo in localAdded.Take(MaxAddEntitiesPageSize))
                {
                    added.Add(entityInfo);
                    lastEntityInfoCache.Entities.Add(entityInfo);
                }

                if (localAdded.Count > MaxAddEntitiesPageSize)
                {
                    // with the nature of async events we may miss some events that occur after a page update
                    // so, back down DependencyRevisionNumber
                    filterRequest.DependencyRevisionNumber--;
                    return;
                }
            }
            else
            {
                foreach (EntityInfo entityInfo in localAdded)
                {
                    added.Add(entityInfo);
                }

                // reset cache with current entities
                lastEntityInfoCache.Entities.Clear();
                foreach (EntityInfo entityInfo in currentEntities)
                {
                    lastEntityInfoCache.Entities.Add(entityInfo);
                }
            }
        }

        /// <summary>
        /// Method that will process added and updated entities
        /// </summary>
        /// <param name="currentEntities">Collection of EntityInfo which is current.</param>
        /// <param name="updated">Collection of updated entities to send to client.</param>
        /// <param name="deleted">Collection of deleted entities to send to client.</param>
        /// <param name="lastEntityInfoCache">Cached Entities previously sent to client.</param>
        private void FindAndProcessUpdatedAndDeletedEntities(string dataType, EntityInfoCollection currentEntities, EntityInfoCollection updated, StringCollection deleted, EntityInfoCache lastEntityInfoCache, string simKey, Guid filterId)
        {
            AttributesComparer comparer = AttributesComparerFactory.Create(dataType);
            EntityInfoCollection lastEntityInfoCachedEntities = lastEntityInfoCache.Entities;
            EntityInfo[] oldUpdated = lastEntityInfoCachedEntities.Intersect(currentEntities, this.entityComparer).ToArray();
            EntityInfo[] currUpdated = currentEntities.Intersect(lastEntityInfoCachedEntities, this.entityComparer).ToArray();
            int updatedLength = oldUpdated.Length;
            for (int i = 0; i < updatedLength; ++i)
            {
                EntityInfo previousEntityInfo = oldUpdated[i];
                EntityInfo currEntityInfo = currUpdated[i];

                if (currEntityInfo.Revision > previousEntityInfo.Revision)
                {
                    EntityInfo updatedEntityInfo = string.Equals(simKey, currEntityInfo.UniqueKey, StringComparison.Ordinal) ? currEntityInfo : comparer.CreateDiffEntity(currEntityInfo, previousEntityInfo);
                    if (updatedEntityInfo != null)
                    {
                        updated.Add(updatedEntityInfo);
                    }
                }
            }

            IEnumerable<string> currentVisiableKeys = lastEntityInfoCachedEntities.Except(currentEntities, this.entityComparer).Select(e => e.UniqueKey); //All S3D & Model Child Entity will be in this List.

            IList<string> hiddenKeys = null; // All hidden Entity will be in hiddenKeys List

            // currentVisibleKeys contains both type of deleted and hidden entities, filter them first.
            bool filterTwoPhasedChanges = false;
            IFilterInfo filterRequest;
            if (this.registeredFiltersMap.TryGetValue(filterId, out filterRequest))
            {
                // Process hidden entity change only when filter property contains isSpecifiedOverridden, else all hidden entity will be considered as deleted.
                if (currentVisiableKeys.Any() && filterRequest.PropertiesToInclude.Contains("SpecifiedOverridden"))
                {
                    // There are changes, but not model level change, as HiddenSnapshotEntityFilterInfo overrides IsModelLevelEntity property.
                    SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation sim = this.simManagerHelper.FindSimulation(filterRequest.Key);
                    currentVisiableKeys = currentVisiableKeys.Where(e =>
                        long.TryParse(e, out long handle) &&
                        !sim.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(handle, out ISimObject
                            simObject)); // Keeps only the keys of objects that no longer exist.
                }

                filterTwoPhasedChanges = filterRequest.CommitTwoPhasedDeletedEntities(currentVisiableKeys, out hiddenKeys);
            }

            // Get all deleted entities.
            IEnumerable<string> twoPhasedSelectDeleted = filterTwoPhasedChanges == true ? hiddenKeys : currentVisiableKeys; // revised currentVisiableKeys relias the deleted entities
            foreach (string key in twoPhasedSelectDeleted)
            {
                deleted.Add(key);
            }
        }

        private void FindAndProcessAddedEntities(string dataType, EntityInfoCollection currentEntities, EntityInfoCollection added, EntityInfoCache lastEntityInfoCache)
        {
            // Include the root flowsheet entity if any entities are present and the data type is the main flowsheet hierarchy
            if (dataType == "ModelHierarchyMainFlowSheet" && currentEntities.Count > 0)
            {
                added.Add(currentEntities[0]);
            }

            foreach (EntityInfo entityInfo in currentEntities.Except(lastEntityInfoCache.Entities, this.entityComparer))
            {
                added.Add(entityInfo);
            }
        }

        internal class EntityComparer : IEqualityComparer<EntityInfo>
        {
            public bool Equals(EntityInfo x, EntityInfo y)
            {
                return string.Equals(x.UniqueKey, y.UniqueKey, StringComparison.Ordinal);
            }

            public int GetHashCode(EntityInfo obj)
            {
                return obj.UniqueKey.GetHashCode();
            }
        }
    }
}
