/*
 * Reads simulations, snapshots, unit-of-measure slates, variables and formula values from a browse
 * client and a data client, and keeps what it reads in caches for one workbook. Browsing starts
 * from the simulation-namespace relationship node, narrows results with item-type filters, and
 * fills the simulation, snapshot and slate caches. The refresh methods then match those caches
 * against the identifiers and default names held by the workbook preference manager. Formula reads
 * go through GetFormulaValue, which answers from the bulk formula cache while InCacheMode is on
 * and clears that cache once no entry is left uncalculated. A long-running task started by the
 * constructor polls command status for handles registered through GetCommandResultAsync, until
 * CleanUp cancels it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.ExcelAddIn.SharedData.DataModel;
using SimCentral.ExcelAddIn.SharedData.ObjectBuilders;
using SimCentral.ExcelAddIn.SharedData.Exceptions;
using Newtonsoft.Json.Linq;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;
using FilterType = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.FilterType;
using SourceHandle = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.SourceHandle;
using ArchestrAResult = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult;
using Value = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.Value;

namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    ///     Caches Snapshots and Simulations in the Repository.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [CLSCompliant(false)]
    public class SimulationDataContext : ISimulationDataContext
    {
        /// <summary>
        /// Item name whose boolean value IsSimulationLoading reads through ReadBoolValue; {0} is
        /// the simulation name, so "Plant1" gives "Sim::Plant1:IsSimulationLoading".
        /// </summary>
        private const string SimLoadStatusRegistryFormat = @"Sim::{0}:IsSimulationLoading";
        /// <summary>
        /// Placeholders are {2} simulation, {0} model, {3} separator and {1} variable. Simulation
        /// "S", model "M" and variable "V" give "Sim::S.M.V:ListofUnits". With an empty model the
        /// separator is also empty, which gives "Sim::S.V:ListofUnits".
        /// </summary>
        private const string AvailableUnits = "Sim::{2}.{0}{3}{1}:ListofUnits";
        /// <summary>
        /// Positions in the collection returned by BrowseClient.GetRelationships: 0 is read for the
        /// simulation namespace and 1 for the UOM slate browse in GetUomSlates.
        /// </summary>
        private const int SimRelationshipId = 0;
        private const int UOMSlateRelationshipId = 1;
        /// <summary>
        /// Positions of fields in the '|'-separated UserData of a simulation node, used by
        /// UpdateSimulationsCacheWithTargetNodes; position 4 is never read.
        /// </summary>
        private const int CreatorIndex = 0;
        private const int CreatedIndex = 1;
        private const int ModifiedIndex = 2;
        private const int DescriptionIndex = 3;
        private const int UniqueIdentifierIndex = 5;
        /// <summary>
        /// Number of leading characters removed from a node's unique name before use; "Sim::" is
        /// five characters, so "Sim::Plant1" becomes "Plant1".
        /// </summary>
        private const int NamePrefixCount = 5;
        /// <summary>
        /// Milliseconds (60 seconds) copied into TimeOut by the constructor; it bounds the wait
        /// loops in OpenSimulationIfNotOpened and ReadSnapshotsForSpecifiedSimulationNode.
        /// </summary>
        private const double DefaultTimeOut = 60000;
        /// <summary>
        /// Zero means not fetched yet. FetchSimulationRelationshipBrowserNode fills it once and
        /// reuses it, and OpenSimulationIfNotOpened builds its browse node from it.
        /// </summary>
        private ulong simNamespaceRelationshipId;
        /// <summary>
        /// Ordered by SimulationMetadata.Comparer; SortedSet.Add ignores an entry that the comparer
        /// ranks equal to one already present.
        /// </summary>
        private readonly SortedSet<SimulationMetadata> simulationsCache = new SortedSet<SimulationMetadata>(new SimulationMetadata.Comparer());
        /// <summary>
        /// Maps slate unique identifier to slate name. GetUomSlates clears it before every refill,
        /// and Dictionary.Add throws if one browse result repeats an identifier.
        /// </summary>
        private readonly Dictionary<string, string> repositoryUomSlatesCache = new Dictionary<string, string>();
        /// <summary>
        /// Appended to by FillSnapshotCacheCollection and cleared at the start of each
        /// GetSnapshotMetadataList call.
        /// </summary>
        private readonly IList<SnapshotMetadata> snapshotsCache = new List<SnapshotMetadata>();
        /// <summary>
        /// Handed to every formula builder together with the OpenSimulationIfNotOpened callback,
        /// and emptied by CleanUp.
        /// </summary>
        internal IList<string> OpenedSimulations { get; set; }
        /// <summary>
        /// Per simulation name, its models and connectors sorted by ModelName. An entry is dropped
        /// when the simulation's revision changes, and CleanUp sets the whole field to null.
        /// </summary>
        internal Dictionary<string, List<ModelAndConnectorData>> SimModelsAndConnectorsCache = new Dictionary<string, List<ModelAndConnectorData>>();
        /// <summary>
        /// First revision read per simulation by GetSimulationRevision; GetModelName compares later
        /// revisions against it.
        /// </summary>
        internal Dictionary<string, int> SimRevisionsCache = new Dictionary<string, int>();
        /// <summary>
        /// Keyed by the formula's ToString text; filled by CreateBulkFormulaCache and read by
        /// GetFormulaValue while InCacheMode is true.
        /// </summary>
        private readonly Dictionary<string, ZaldeLinFormula> bulkFormulaCache = new Dictionary<string, ZaldeLinFormula>();
        /// <summary>
        /// Marker for a value that could not be computed; GetSimulationRevision treats a result
        /// equal to it as having no revision.
        /// </summary>
        public const string ExcelError = "#N/A";

        /// <summary>
        /// Returns the same set instance, so callers see later clears and refills rather than a
        /// snapshot of the contents.
        /// </summary>
        internal IReadOnlyCollection<SimulationMetadata> SimulationsCache
        {
            get { return simulationsCache; }
        }

        /// <summary>
        /// Write handle to the builder created by SetValue for it; GetWriteStatus looks the builder
        /// up by handle to apply returned item statuses.
        /// </summary>
        private readonly Dictionary<uint, ZaldeLinFormulaBuilder> builderDictionary = new Dictionary<uint, ZaldeLinFormulaBuilder>();
        public string AssociatedWorkbookName { get; private set; }

        /// <summary>
        /// Loops that test retryCount &lt;= maxRetryCount after incrementing make at most three
        /// attempts: after attempts 1 and 2 the test passes, and after attempt 3 it fails.
        /// </summary>
        private readonly int maxRetryCount = 2;

        /// <summary>
        /// Orders model names when FillSimModelsCacheWithModelsAndConnectors stores a simulation's
        /// models.
        /// </summary>
        private readonly AlphaNumericStringComparer alphaNumericStringComparer = new AlphaNumericStringComparer();

        /// <summary>
        /// Uses a new WorkbookPreferenceManager and an empty workbook name. The workbook-filtered
        /// event handlers then act only on events whose WorkbookName is also empty.
        /// </summary>
        public SimulationDataContext()
            : this(new WorkbookPreferenceManager(), string.Empty)
        {
        }

        /// <summary>
        /// Every subscription made here is undone in CleanUp. The polling task starts before the
        /// constructor returns, so each instance runs a background task until CleanUp is called.
        /// </summary>
        public SimulationDataContext(IWorkbookPreferenceManager workbookPreferenceManager, string workbook)
        {
            WorkbookManager = workbookPreferenceManager ?? throw new ArgumentNullException("workbookPreferenceManager");
            AssociatedWorkbookName = workbook;
            WorkbookManager.UomSlateUniqueIdentifierChanged += WorkbookPreferenceManagerUomSlateUniqueIdentifierChanged;
            WorkbookManager.UniqueIdentifierChanged += WorkbookPreferenceManagerUniqueIdentifierChanged;
            WorkbookManager.SnapshotUniqueIdentifierChanged +=
                WorkbookPreferenceManagerSnapshotUniqueIdentifierChanged;

            OpenedSimulations = new List<string>();
            // Polling reads only pollList and SimSessionService, so it does not depend on TimeOut
            // being assigned first.
            SetupCmdPolling();
            TimeOut = DefaultTimeOut;
        }

        /// <summary>
        /// Cancelling makes the pending Task.Delay fail, which the polling loop catches and uses to
        /// end. Nulling the source lets a second CleanUp skip this block. The handlers must be
        /// removed, or the preference manager keeps calling into this instance.
        /// </summary>
        public void CleanUp()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }

            OpenedSimulations?.Clear();

            WorkbookManager.UomSlateUniqueIdentifierChanged -= WorkbookPreferenceManagerUomSlateUniqueIdentifierChanged;
            WorkbookManager.UniqueIdentifierChanged -= WorkbookPreferenceManagerUniqueIdentifierChanged;
            WorkbookManager.SnapshotUniqueIdentifierChanged -= WorkbookPreferenceManagerSnapshotUniqueIdentifierChanged;

            // dotnet - Do not do this in access member. Instead, explicitly clear the caches.
            SimModelsAndConnectorsCache = null;
            // After this, GetModelName and GetSimulationRevision reach a null dictionary, so they
            // must not be called once CleanUp has run.
            SimRevisionsCache = null;
        }

        /// <summary>
        /// Every 200 ms the task walks pollList, asks SimSessionService for each handle's status,
        /// completes the waiting task of every finished handle, and then removes those handles.
        /// </summary>
        private void SetupCmdPolling()
        {
            // If Cleanup() gets called before SetUpCmdPolling(), both of them cancel Source Token multiple times and ThreadCanceledException is raised.
            // To avoid this, searched all over excel and no other caller is calling the cleanup, so just added the check, if cancellationTokenSource is null.
            // Instead of moving this function right after cleanup, not sure why it is placed before.
            if (cancellationTokenSource == null)
            {
                // The field initializer already creates a source, so during construction the
                // existing one is reused and only a source nulled by CleanUp is replaced.
                cancellationTokenSource = new CancellationTokenSource();
            }
            // The token is captured once so the loop keeps watching the same source after CleanUp
            // nulls the field.
            var pollingToken = cancellationTokenSource.Token;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    while (!pollingToken.IsCancellationRequested)
                    {
                        // Finished handles are collected and removed only after the foreach, so
                        // the loop never removes entries from the dictionary it is enumerating.
                        var itemsToRemovedFromPollList = new List<int>();
                        foreach (var simWriteHandle in pollList)
                        {
                            StatusMsg status;
                            try
                            {
                                status = SimSessionService.GetCmdStatus(simWriteHandle.Key);
                            }
                            catch (Exception ex)
                            {
                                // The handle stays in pollList and is queried again on the next pass.
                                LogUtilities.LogError(ex);
                                continue;
                            }
                            // Aborted, Success and Error end polling for a handle; any other state
                            // leaves it for the next pass.
                            if (IsFinished(status.Status))
                            {
                                itemsToRemovedFromPollList.Add(simWriteHandle.Key);
                                // Completes the task returned by GetCommandResultAsync. The source
                                // was created with default options, so continuations awaiting it
                                // may run inline on this polling thread.
                                simWriteHandle.Value.SetResult(status);
                            }
                        }
                        // The explicit IDictionary.Remove drops the handle, so a later
                        // GetCommandResultAsync with the same number can register again.
                        foreach (var removeItem in itemsToRemovedFromPollList)
                        {
                            ((IDictionary<int, TaskCompletionSource<StatusMsg>>)pollList).Remove(removeItem);
                        }
                        // When the token is cancelled, Wait throws an AggregateException wrapping
                        // a TaskCanceledException, which the handler below treats as a normal
                        // stop.
                        Task.Delay(200, pollingToken).Wait();
                    }
                }
                catch (AggregateException ex)
                {
                    // Cancellation ends the task quietly. Any other AggregateException is logged
                    // and also ends polling for this instance.
                    if (ex.InnerException is TaskCanceledException)
                    {
                        return;
                    }
                    LogUtilities.LogError(ex);
                }
                catch (Exception ex)
                {
                    LogUtilities.LogError(ex);
                    // Rethrowing faults the polling task, so no handle is polled after this.
                    throw;
                }
            }, pollingToken, TaskCreationOptions.LongRunning, TaskScheduler.Current);
        }

        /// <summary>
        /// Acts only for this instance's workbook: it reloads snapshots for that workbook's default
        /// simulation, then sets the default snapshot name from the new identifier.
        /// </summary>
        private void WorkbookPreferenceManagerSnapshotUniqueIdentifierChanged(object sender, UniqueIdentifierChangedEventArgs e)
        {
            if (e.WorkbookName == AssociatedWorkbookName)
            {
                GetSnapshotMetadataList(WorkbookManager.GetDefaultSimulationName(e.WorkbookName));
                RefreshSnapshotCache(e.WorkbookName);
            }
        }

        /// <summary>
        ///     To be used when any UI component raises simulation unique identifier changed event.
        /// </summary>
        private void WorkbookPreferenceManagerUniqueIdentifierChanged(object sender, UniqueIdentifierChangedEventArgs e)
        {
            // dotnet - this code gets executed even if the workbook in event args does not match the workbook in this instance of SimulationDataContext. Need to explicitly verify. In our system - we always check that the event args and the current instance data context are same - but better to check in this function. (another option is to use a subject / observer design pattern)
            // dotnet - See the explanation about why we use WorkbookName instead of CurrentWorkbookName
            if (e.WorkbookName == AssociatedWorkbookName)
            {
                // this will refresh the cache with new simulation names.
                GetSimulationMetadataList();
                RefreshCache(e.WorkbookName);
            }
        }

        /// <summary>
        /// Unlike the other two handlers this one does not check the workbook name. It reloads
        /// slates for the associated workbook's default simulation, then resets the default slate
        /// of the workbook named in the event.
        /// </summary>
        private void WorkbookPreferenceManagerUomSlateUniqueIdentifierChanged(object sender, UniqueIdentifierChangedEventArgs e)
        {
            // this will refresh the cache with new simulation names.
            GetUomSlates();
            RefreshUomSlateCache(e.WorkbookName);
        }

        /// <summary>
        /// Adds to the existing set without clearing it; GetSimulationMetadataList clears first.
        /// Each node's UserData needs at least six '|'-separated fields, or index 5 throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal IReadOnlyCollection<SimulationMetadata> UpdateSimulationsCacheWithTargetNodes(ArchestraBrowseResult browseResult)
        {
            // browse result's target node can be empty if SL is not built in .NET - we ignore it.
            if (browseResult == null || browseResult.TargetNodes == null)
            {
                return simulationsCache;
            }
            // unique name could be = Sim::FullSimulationName
            // We need to save just the Simulation Name, hence we strip Sim::        
            foreach (var node in browseResult.TargetNodes)
            {
                // For example "creator|created|modified|desc|x|id" gives Creator "creator",
                // Description "desc" and UniqueIdentifier "id".
                var userDataArray = node.UserData.Split('|');
                var simulationMetadata = new SimulationMetadata
                {
                    Name = node.UniqueName.Remove(0, NamePrefixCount),
                    Description = userDataArray[DescriptionIndex],
                    Creator = userDataArray[CreatorIndex],
                    Created = userDataArray[CreatedIndex],
                    Modified = userDataArray[ModifiedIndex],
                    UniqueIdentifier = userDataArray[UniqueIdentifierIndex], // userData doesn't exist in the sessions folder
                    NodeId = node.Node.NodeID
                };
                simulationsCache.Add(simulationMetadata);
            }
            return simulationsCache;
        }

        /// <summary>
        /// Removes the prefix, splits the rest on '|', and keys the slate name by its identifier. A
        /// remainder of "SlateA|id1" stores key "id1" with value "SlateA". Nodes lacking either
        /// part are skipped.
        /// </summary>
        private IDictionary<string, string> UpdateRepositoryUomSlatesCacheWithTargetNodes(ArchestraNodeCollection targetNodes)
        {
            // browse result's target node can be empty if SL is not built in .NET - we ignore it.
            if (targetNodes == null)
            {
                return repositoryUomSlatesCache;
            }
            // unique name could be = $UOMSlates.SlateName|UniqueIdentifier
            // We need to save just the Slate Name, hence we strip $UOMSlates.        
            foreach (var node in targetNodes)
            {
                var slateNodeUniqueNameArray = node.UniqueName.Remove(0, NamePrefixCount).Split('|');
                if (slateNodeUniqueNameArray.Length > 1 && !string.IsNullOrEmpty(slateNodeUniqueNameArray[0]) && !string.IsNullOrEmpty(slateNodeUniqueNameArray[1]))
                {
                    repositoryUomSlatesCache.Add(slateNodeUniqueNameArray[1], slateNodeUniqueNameArray[0]);
                }
            }
            return repositoryUomSlatesCache;
        }

        /// <summary>
        /// Expects itemIds already registered, as GetAvailableUnits does. The items are
        /// unregistered right after the read whatever its result. Only the first value is used, and
        /// null is returned when the read fails or yields no payload.
        /// </summary>
        internal IList<string> GetVariableUnits(ulong[] itemIds)
        {
            RuntimeValueCollection values;
            ArchestrAResult result = DataClient.ReadItems(itemIds, out values);
            DataClient.UnregisterItems(itemIds);
            if (result.Success && values.Count > 0 && values[0].Value != null && values[0].Value.Payload != null)
            {
                var reader = new VariantReader(values[0].Value);
                // GetAsStringArray returns object, so the cast fixes the expected type; a null
                // array gives a null result through the conditional call.
                var items = (string[])reader.GetAsStringArray();
                return items?.ToList();
            }
            return null;
        }

        /// <summary>
        /// When the relationship cannot be fetched, this returns the blank node set up by
        /// FetchSimulationRelationshipBrowserNode. Otherwise it searches the namespace root for
        /// "Sim::" plus the name, and a miss yields a new empty node.
        /// </summary>
        private ArchestraBrowseNode GetSimulationNode(string simulationName)
        {
            ArchestraBrowseNode nodeToBrowse;
            if (!FetchSimulationRelationshipBrowserNode(out nodeToBrowse))
            {
                return nodeToBrowse;
            }
            return BrowseNode(nodeToBrowse, "Sim::" + simulationName);
        }

        /// <summary>
        /// Walks one path segment per call. ++index is evaluated before the path argument, so the
        /// segment appended is the next one. For [S, M, V] called with index 1 and "Sim::S.M", the
        /// second call searches "Sim::S.M.V" and stops because 2 is not below 2.
        /// </summary>
        private ArchestraBrowseNode BrowseModelNode(ArchestraBrowseNode nodeToBrowse, string[] variablePath, int index, string searchPath)
        {
            ArchestraBrowseNode browserNode = BrowseNode(nodeToBrowse, searchPath);
            if ((variablePath.Length - 1) > index)
            {
                browserNode = BrowseModelNode(browserNode, variablePath, ++index, searchPath + "." + variablePath[index]);
            }
            return browserNode;
        }

        /// <summary>
        /// Browses the children of nodeToBrowse and keeps the first whose unique name equals
        /// nodeNameToSearch ignoring case. A missing result list or no match returns a new empty
        /// node.
        /// </summary>
        internal ArchestraBrowseNode BrowseNode(ArchestraBrowseNode nodeToBrowse, string nodeNameToSearch)
        {
            ArchestraBrowseResult result;
            BrowseClient.Browse(nodeToBrowse, 0, false, false, out result);

            if (result.TargetNodes == null)
            {
                return new ArchestraBrowseNode();
            }

            ArchestraNode node = result.TargetNodes.FirstOrDefault(t => t.UniqueName.Equals(nodeNameToSearch, StringComparison.OrdinalIgnoreCase));
            if (node == null || node.UniqueName == null)
            {
                return new ArchestraBrowseNode();
            }

            // The match is returned with ForwardOrDown direction, so passing it to another browse
            // goes into its children.
            var browserNode = new ArchestraBrowseNode
            {
                Direction = ArchestraBrowseDirection.ForwardOrDown,
                NodeID = node.Node.NodeID,
                RelationshipId = node.Node.RelationshipId
            };
            return browserNode;
        }

        /// <summary>
        /// Splits on dots, so "S.M.V" gives [S, M, V] and a name without dots gives one element;
        /// null or whitespace input gives null.
        /// </summary>
        private static string[] GetVariablePath(string nameSpacePath)
        {
            if (string.IsNullOrWhiteSpace(nameSpacePath))
            {
                return null;
            }
            string[] pathIndividualItems = nameSpacePath.Split('.');
            if (pathIndividualItems.Length < 1)
            {
                return null;
            }
            return pathIndividualItems;
        }

        /// <summary>
        /// Builds the same SCSETVALUE formula text that formulas passed to SetValue produce, so
        /// that GetWriteValue can match on the string.
        /// </summary>
        private string BuildFormula(string workbookName, string modelName, string variableName, string uom, string simulationName)
        {
            //SCSETVALUE, "Simulation Name", "Model Name", "Variable Name",Unit Of Measurement
            var localFormulaValue = new ZaldeLinFormula
            {
                ItemKey = "SCSETVALUE",
                SimulationName = simulationName,
                ModelName = modelName,
                VariableName = variableName,
                Uom = uom,
                DefaultUOMSlate = WorkbookManager.GetDefaultUomSlate(workbookName)
            };

            return localFormulaValue.ToString();
        }

        // modelType: If it is empty, return the indexed model name as it is.
        // modelType: If it is not-empty, return the name of nth model of the mentioned type. E.g. For Model Type = HEATER, an index of 1 shall return name of the first HEATER model in the simulartion.
        // return the model name if the model with the corresponding index and type is found. Otherwise, return an empty string.
        internal string GetModelNameFromSimModelsAndConnectorsCache(string simulation, string modelType, int modelIndex)
        {
            if (modelIndex <= 0)
            {
                return string.Empty;
            }

            List<ModelAndConnectorData> models;
            if (SimModelsAndConnectorsCache.TryGetValue(simulation, out models))
            {
                if (!string.IsNullOrWhiteSpace(modelType))
                {
                    return models.Where(t => t.ModelType.IndexOf(modelType, StringComparison.OrdinalIgnoreCase) >= 0).ElementAtOrDefault(modelIndex - 1)?.ModelName;
                }
                return models.ElementAtOrDefault(modelIndex - 1)?.ModelName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Keeps only the first revision recorded for a simulation; later changes go through
        /// UpdateSimRevisionCacheAndSimModelsAndConnectorCacheOnSimRevisionUpdate.
        /// </summary>
        private void PopulateSimRevisionsCache(string simulation, int revision)
        {
            if (!SimRevisionsCache.ContainsKey(simulation))
            {
                SimRevisionsCache.Add(simulation, revision);
            }
        }

        /// <summary>
        /// Acts only for a simulation already in SimRevisionsCache. For example, cached 3 and
        /// incoming 4 stores 4 and drops the cached models, so GetModelName reloads them. An
        /// unknown simulation is left untouched.
        /// </summary>
        internal void UpdateSimRevisionCacheAndSimModelsAndConnectorCacheOnSimRevisionUpdate(string simulation, int revision)
        {
            if (SimRevisionsCache.ContainsKey(simulation) && SimRevisionsCache[simulation] != revision)
            {
                SimRevisionsCache[simulation] = revision;
                SimModelsAndConnectorsCache.Remove(simulation);
            }
        }

        /// <summary>
        /// Browses up to three times while the result is null or empty. If every attempt is empty
        /// nothing is stored, so the next GetModelName tries again. Callers must check the key
        /// first, because Dictionary.Add throws on an existing simulation.
        /// </summary>
        internal void FillSimModelsCacheWithModelsAndConnectors(string simulationName)
        {
            var cachedCollection = new List<ModelAndConnectorData>();

            ArchestraNodeCollection allModelsAndConnectors;
            int retryCount = 0;
            do
            {
                allModelsAndConnectors = GetModelsAndConnectors(simulationName, null, false);
                retryCount += 1;
                Thread.Yield();
            }
            while (retryCount <= maxRetryCount && (allModelsAndConnectors == null || allModelsAndConnectors.Count == 0));

            if (allModelsAndConnectors != null && allModelsAndConnectors.Count > 0)
            {
                // Arrange the models in natural sort order using a natural string comparer.
                foreach (var node in allModelsAndConnectors)
                {
                    cachedCollection.Add(new ModelAndConnectorData(node.ContainedName, node.UniqueName));
                }
                // The list is stored sorted by ModelName with alphaNumericStringComparer; that
                // order defines the 1-based index used by
                // GetModelNameFromSimModelsAndConnectorsCache.
                SimModelsAndConnectorsCache.Add(simulationName, cachedCollection.OrderBy(e => e.ModelName, alphaNumericStringComparer).ToList());
            }
        }

        /// <summary>
        /// Installs and selects a filter on item type Model or ModelConnector, browses from the
        /// given simulation node, and deletes the filter afterward so later browses are unfiltered.
        /// Another try is made only while the simulation reports loading, no targets came back, and
        /// fewer than three attempts have been made.
        /// </summary>
        private ArchestraNodeCollection GetAllModelsAndConnectors(string simulationName, SourceHandle nodeId, ulong relationshipId, bool allDescendants)
        {
            ArchestraBrowseNode nodeToBrowseTargets = new ArchestraBrowseNode
            {
                Direction = ArchestraBrowseDirection.ForwardOrDown,
                NodeID = nodeId,
                RelationshipId = relationshipId
            };

            // this is to fetch iModelClasses in Model folder
            var browseFilters = GetBrowseModelFilter();

            BrowseClient.AddBrowseFilter(browseFilters);
            BrowseClient.SelectBrowseFilter(browseFilters.FirstOrDefault());

            ArchestraBrowseResult result;
            int retryCount = 0;
            bool isSimLoading;
            bool retryCheck;
            do
            {
                // The loading flag is read before each browse, so a simulation that has finished
                // loading gets no retry even if its browse returned nothing.
                isSimLoading = IsSimulationLoading(simulationName);
                BrowseClient.Browse(nodeToBrowseTargets, 0, false, allDescendants, out result);
                retryCount += 1;
                Thread.Yield();
                retryCheck = (retryCount <= maxRetryCount) && (result.TargetNodes == null);
            }
            while (retryCheck && isSimLoading);

            BrowseClient.DeleteBrowseFilter(browseFilters);
            return result.TargetNodes;
        }

        /// <summary>
        /// The flag counts as false when the item cannot be registered or read, which ends the
        /// retry loop in GetAllModelsAndConnectors.
        /// </summary>
        private bool IsSimulationLoading(string simulationName)
        {
            string itemName = string.Format(CultureInfo.InvariantCulture, SimLoadStatusRegistryFormat, simulationName);
            return ReadBoolValue(itemName);
        }

        /// <summary>
        /// An empty string stands for any failed registration or read, which
        /// GetNewSimulationLicenseError treats as no error.
        /// </summary>
        private string ReadStringValue(string itemName)
        {
            var variant = ReadValue(itemName);
            if (variant == null)
            {
                return string.Empty;
            }

            return (string)variant.GetAsString();
        }

        private bool ReadBoolValue(string itemName)
        {
            var variant = ReadValue(itemName);
            if (variant == null)
            {
                return false;
            }

            return (bool)variant.GetAsBool();
        }

        /// <summary>
        /// Registers the single item, reads it, unregisters it, and wraps the first value. It
        /// returns null if registration fails, the read fails, nothing is returned, or the payload
        /// is null. Unregistering happens before the result check, so a registered item is always
        /// released.
        /// </summary>
        private VariantReader ReadValue(string itemName)
        {
            string[] items = { itemName };
            ulong[] itemIds = new ulong[1];

            { // Datamanagement
                ArchestrAResult result = DataClient.RegisterItems(items, ref itemIds);
                if (!result.Success)
                {
                    return null;
                }
            } // End Datamanagement

            RuntimeValueCollection runtimeValues;
            { // Datamanagement
                ArchestrAResult result = DataClient.ReadItems(itemIds, out runtimeValues);
                DataClient.UnregisterItems(itemIds);
                if (!result.Success || runtimeValues.Count <= 0 || runtimeValues[0].Value.Payload == null)
                {
                    return null;
                }
            } // End Datamanagement
            return new VariantReader(runtimeValues[0].Value);
        }

        /// <summary>
        /// Browses the given node with a filter on ItemType against the simulation name, then
        /// deletes the filter so it does not apply to later browses.
        /// </summary>
        private ArchestraNodeCollection GetSimNode(ArchestraBrowseNode nodeToBrowse, string simulationName)
        {
            var browseFilters = GetBrowseSimFilter(simulationName);

            BrowseClient.AddBrowseFilter(browseFilters);
            BrowseClient.SelectBrowseFilter(browseFilters.FirstOrDefault());

            ArchestraBrowseResult result;
            BrowseClient.Browse(nodeToBrowse, 0, false, false, out result);
            BrowseClient.DeleteBrowseFilter(browseFilters);

            return result.TargetNodes;
        }

        /// <summary>
        /// Builds one filter named "ModelsOrConnectors" that keeps nodes whose ItemType attribute
        /// is in the set {Model, ModelConnector}.
        /// </summary>
        private static BrowseFilterCollection GetBrowseModelFilter()
        {
            BrowseFilterValueCollection collectionToFilter = new BrowseFilterValueCollection();
            collectionToFilter.Add(new BrowseFilterValue
            {
                Operator = BrowseFilterOperator.In,
                Value = new ValueCollection
                {
                    new Value {Item = "Model", DataType = ValueConverter.GetDataType("Model")},
                    new Value {Item = "ModelConnector", DataType = ValueConverter.GetDataType("ModelConnector")}
                }
            });

            BrowseFilterValueCollection currentFilter = collectionToFilter;
            BrowseFilterElementCollection filterCollection = new BrowseFilterElementCollection();
            filterCollection.Add(new BrowseFilterElement
            {
                AppliesTo = FilterType.Attribute,
                Type = ElementType.Attribute,
                Name = "ItemType",
                FilterValue = currentFilter
            });

            BrowseFilterElementCollection elementCollection = filterCollection;
            BrowseFilterCollection filterCollection1 = new BrowseFilterCollection();
            filterCollection1.Add(new BrowseFilter
            {
                FilterName = "ModelsOrConnectors",
                Filters = elementCollection
            });
            return filterCollection1;
        }

        /// <summary>
        /// Builds one filter named "SimulationFilter" that keeps nodes whose ItemType attribute is
        /// in a one-value set holding simulationName.
        /// </summary>
        private static BrowseFilterCollection GetBrowseSimFilter(string simulationName)
        {
            var collectionToFilter = new BrowseFilterValueCollection();
            collectionToFilter.Add(new BrowseFilterValue
            {
                Operator = BrowseFilterOperator.In,
                Value = new ValueCollection
                {
                    new Value {Item = simulationName, DataType = ValueConverter.GetDataType(simulationName)}
                }
            });

            var filterCollection = new BrowseFilterElementCollection();
            filterCollection.Add(new BrowseFilterElement
            {
                AppliesTo = FilterType.Attribute,
                Type = ElementType.Attribute,
                Name = "ItemType",
                FilterValue = collectionToFilter
            });

            var filterCollection1 = new BrowseFilterCollection();
            filterCollection1.Add(new BrowseFilter
            {
                FilterName = "SimulationFilter",
                Filters = filterCollection
            });
            return filterCollection1;
        }

        /// <summary>
        /// Reloads the simulation list to find the node, throwing InvalidSimulationException for an
        /// unknown name, then repeats an all-descendants browse of it. It stops when targets come
        /// back or TimeOut runs out, and returns the same way in both cases. Formula builders
        /// receive it as their open callback.
        /// </summary>
        internal void OpenSimulationIfNotOpened(string simulationName)
        {
            SimulationMetadata simulationMetadata = GetSimulationMetadataBySimulationName(simulationName);
            var simulationNode = new ArchestraBrowseNode
            {
                Direction = ArchestraBrowseDirection.ForwardOrDown,
                NodeID = simulationMetadata.NodeId,
                RelationshipId = simNamespaceRelationshipId
            };

            // Define a Timespan of 60 seconds
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(TimeOut);
            Stopwatch stopWatch = Stopwatch.StartNew();
            ArchestraBrowseResult result;
            do
            {
                BrowseClient.Browse(simulationNode, 1, false, true, out result);
                if (result.TargetNodes == null)
                {
                    Thread.Yield();
                }
            } while (stopWatch.Elapsed < timeSpan && result.TargetNodes == null);
        }

        /// <summary>
        /// Compares upper-invariant forms, so "plant1" finds "Plant1". Each call reloads the whole
        /// simulation list from the server.
        /// </summary>
        private SimulationMetadata GetSimulationMetadataBySimulationName(string simulationName)
        {
            var simulations = GetSimulationMetadataList();
            var simulation = simulations.Where(s => s.Name.ToUpperInvariant().Equals(simulationName.ToUpperInvariant(), StringComparison.Ordinal)).FirstOrDefault();
            if (simulation == null)
            {
                throw new InvalidSimulationException();
            }
            return simulation;
        }

        /// <summary>
        /// Clearing also ends cache mode, so later GetFormulaValue calls build their formulas
        /// individually.
        /// </summary>
        private void ClearBulkFormulaCache()
        {
            bulkFormulaCache.Clear();
            InCacheMode = false;
        }

        private void Connect()
        {
            if (!DataClient.IsConnected)
            {
                DataClient.Connect();
            }
        }

        /// <summary>
        /// The server is asked for relationships only while the stored id is zero; a server id of
        /// zero is therefore asked for again on every call. It returns false when the server gives
        /// no relationship at index 0. The returned node uses a new SourceHandle, meaning the
        /// namespace root.
        /// </summary>
        private bool FetchSimulationRelationshipBrowserNode(out ArchestraBrowseNode nodeToBrowse)
        {
            nodeToBrowse = new ArchestraBrowseNode();
            if (simNamespaceRelationshipId == 0)
            {
                // find list of relationships associated with the server.
                // index {0-simulation namespace 1 - component namespace}
                ArchestraRelationshipCollection serverRelationships = BrowseClient.GetRelationships();
                if (serverRelationships == null || serverRelationships.Count - 1 < SimRelationshipId)
                {
                    return false;
                }
                simNamespaceRelationshipId = serverRelationships[SimRelationshipId].Id;
            }
            //setup the node so that that sim namespace is browsed for all simulations.
            nodeToBrowse.Direction = ArchestraBrowseDirection.ForwardOrDown;
            nodeToBrowse.NodeID = new SourceHandle();
            nodeToBrowse.RelationshipId = simNamespaceRelationshipId;
            return true;
        }

        /// <summary>
        /// Browses the simulation node every 100 ms until it returns at least one node or TimeOut
        /// runs out. With the default 60000 ms that is at most 600 passes, since each pass sleeps
        /// 100 ms.
        /// </summary>
        private void ReadSnapshotsForSpecifiedSimulationNode(SourceHandle nodeId, ulong relationshipId)
        {
            var nodeToBrowseSnapshots = new ArchestraBrowseNode
            {
                Direction = ArchestraBrowseDirection.ForwardOrDown,
                NodeID = nodeId,
                RelationshipId = relationshipId
            };

            //define a timespan of 60 seconds
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(TimeOut);
            Stopwatch stopWatch = Stopwatch.StartNew();

            ArchestraBrowseResult result;
            // Keep Retrying till timeout
            do
            {
                BrowseClient.Browse(nodeToBrowseSnapshots, 0, false, false, out result);
                Thread.Sleep(100);
            } while (stopWatch.Elapsed < timeSpan && (result.TargetNodes == null || (result.TargetNodes != null && result.TargetNodes.Count == 0)));

            // An empty but non-null result still reaches FillSnapshotCacheCollection, which then
            // adds nothing.
            if (result.TargetNodes == null)
            {
                return;
            }

            FillSnapshotCacheCollection(result.TargetNodes);
        }

        /// <summary>
        /// Keeps nodes whose UserData starts with "ItemType = Snapshot" and reads fields 1 through
        /// 6 of it, so fewer than seven fields throws. Entries are appended to the cache without
        /// clearing it.
        /// </summary>
        private void FillSnapshotCacheCollection(ArchestraNodeCollection archestraNodes)
        {
            //filter all the nodes to get just snapshots.
            var snapshotNodes = archestraNodes.Where(node => node.UserData.StartsWith("ItemType = Snapshot", StringComparison.OrdinalIgnoreCase)).ToList();

            foreach (var snapNode in snapshotNodes)
            {
                var userDataArray = snapNode.UserData.Split('|');
                // The entry named $DefaultSnapshot is never added, so it cannot be chosen as a
                // default snapshot by name or identifier.
                if (userDataArray[1] != "$DefaultSnapshot")
                {
                    snapshotsCache.Add(new SnapshotMetadata
                    {
                        Name = userDataArray[1],
                        Description = userDataArray[2],
                        Solved = userDataArray[3],
                        Mode = userDataArray[4],
                        CreationDate = userDataArray[5],
                        UniqueIdentifier = userDataArray[6]
                    });
                }
            }
        }

        /// <summary>
        /// Makes one browse of the node's children and keeps those whose UserData marks a variable
        /// or parameter. Unique names are then made distinct and reduced to their last segment by
        /// GetVariableList.
        /// </summary>
        private IList<string> FetchVariableNames(ArchestraBrowseNode nodeToBrowse)
        {
            ArchestraBrowseResult result;
            BrowseClient.Browse(nodeToBrowse, 0, false, false, out result);
            if (result.TargetNodes == null)
            {
                return new List<string>();
            }

            // Variables addded in SL 6.1 (in use now) has user data of input or output, so we need to retrieve those.
            // However, variables from old simulations (built with simulation package <= 6.0) is still supported and has user data defined as "Variable".
            IEnumerable<string> variables =
                from node in result.TargetNodes
                where node.UserData.Equals("Variable", StringComparison.OrdinalIgnoreCase) ||
                      node.UserData.Equals("Parameter", StringComparison.OrdinalIgnoreCase) ||
                      node.UserData.StartsWith("ItemType = Parameter", StringComparison.OrdinalIgnoreCase)
                select node.UniqueName;

            variables = variables.ToList().Distinct();
            return GetVariableList(variables);
        }

        /// <summary>
        /// Keeps the last dot-separated segment and skips repeats. "Sim::S.A.Temp" and
        /// "Sim::S.B.Temp" both give "Temp", which is listed once. A name without dots is kept
        /// whole.
        /// </summary>
        private static IList<string> GetVariableList(IEnumerable<string> uniqueNames)
        {
            var variableList = new List<string>();
            foreach (string uniqueName in uniqueNames)
            {
                var namesList = uniqueName.Split('.');
                string variableName = namesList.Length > 1 ? namesList[namesList.Length - 1] : uniqueName;
                if (!variableList.Contains(variableName))
                {
                    variableList.Add(variableName);
                }
            }
            return variableList;
        }

        private static bool IsFinished(StatusMsg.State messageState)
        {
            return messageState == StatusMsg.State.Aborted ||
                   messageState == StatusMsg.State.Success ||
                   messageState == StatusMsg.State.Error;
        }

        public SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.IBrowseHierarchiesClient BrowseClient { get; set; }

        public SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime.IDataClientV2 DataClient { get; set; }

        /// <summary>
        /// Queried by the polling task for every registered handle; each failing query is logged
        /// and the handle is tried again on the next pass.
        /// </summary>
        public ISimSession SimSessionService { get; set; }

        /// <summary>
        /// Key looked up in the per-session license JSON by GetNewSimulationLicenseError.
        /// </summary>
        public int SessionId { get; set; }

        /// <summary>
        /// In cache mode, a formula whose text is cached is marked calculated and answered from the
        /// cache. Otherwise a one-formula builder is constructed. waitForConstruct decides whether
        /// Objects is read only after the Construct task finishes or as soon as Construct returns.
        /// Both paths end in OnAsyncFormulaCompleted.
        /// </summary>
        private object GetFormulaValue(ZaldeLinFormula formula, bool waitForConstruct)
        {
            object cellValue = null;
            var formulaString = formula.ToString();
            if (InCacheMode && bulkFormulaCache.ContainsKey(formulaString))
            {
                // Marking the entry calculated before OnAsyncFormulaCompleted lets the last
                // outstanding cached formula trigger the cache clear.
                bulkFormulaCache[formulaString].IsFormulaCalculated = true;
                cellValue = bulkFormulaCache[formulaString].ItemValue;
                OnAsyncFormulaCompleted();
                return cellValue;
            }

            var builder = new ZaldeLinFormulaBuilder(DataClient, new[] { formula }, OpenSimulationIfNotOpened, OpenedSimulations);
            Task task = ExtensionBuilder.Construct(builder);

            if (waitForConstruct)
            {
                task.Wait();
            }

            if (builder.Objects != null && builder.Objects.Length != 0)
            {
                cellValue = builder.Objects[0].ItemValue;
            }

            OnAsyncFormulaCompleted();
            return cellValue;
        }

        /// <summary>
        /// Runs whenever HasPendingFormulas is false, which includes an empty cache. Outside cache
        /// mode, every formula read therefore clears the cache and raises AsyncFormulasCompleted
        /// with null sender and null arguments.
        /// </summary>
        private void OnAsyncFormulaCompleted()
        {
            // clear cache only when the last async call is completed.
            if (!HasPendingFormulas)
            {
                ClearBulkFormulaCache();
                AsyncFormulasCompleted?.Invoke(null, null);
            }
        }

        /// <summary>
        /// Gets a list of all the simulations in the repository.
        /// </summary>
        /// <returns><see cref="SimulationMetadata"/>List of Simulations in the Repository</returns>
        public virtual IReadOnlyCollection<SimulationMetadata> GetSimulationMetadataList()
        {
            simulationsCache.Clear();
            Connect();

            ArchestraBrowseNode nodeToBrowseSourceHandle;
            if (!FetchSimulationRelationshipBrowserNode(out nodeToBrowseSourceHandle))
            {
                return simulationsCache;
            }

            ArchestraBrowseResult result;
            BrowseClient.Browse(nodeToBrowseSourceHandle, 0, false, false, out result);
            return UpdateSimulationsCacheWithTargetNodes(result);
        }

        /// <summary>
        /// Refreshes the simulation identifier by name.
        /// </summary>
        /// <param name="workbookName">Name of the workbook.</param>
        public void RefreshSimIdentifierByName(string workbookName)
        {
            if (simulationsCache.Count == 0)
            {
                LogUtilities.LogInfo("Simulation Cache Count : " + simulationsCache.Count);
                LogUtilities.LogInfo("Simulations are not populated in cache from repository. ");
                // simulations are not populated in the cache
                GetSimulationMetadataList();
                LogUtilities.LogInfo("Simulation Cache Count Post GetSimulation try once : " + simulationsCache.Count);
            }
            var simulationUsingUniqueIdentifier = simulationsCache.FirstOrDefault(s => s.UniqueIdentifier.Equals(WorkbookManager.GetUniqueIdentifier(workbookName), StringComparison.Ordinal));
            if (simulationUsingUniqueIdentifier == null)
            {
                var simulationUsingName = simulationsCache.FirstOrDefault(s => s.Name.Equals(WorkbookManager.GetDefaultSimulationName(workbookName), StringComparison.Ordinal));
                if (simulationUsingName == null)
                {
                    WorkbookManager.SetDefaultSimulationName(workbookName, string.Empty);
                    LogUtilities.LogInfo("SimulationDataContext.RefreshSimIdentiferByName is trying to set UniqueIdentifier to null");
                    WorkbookManager.SetUniqueIdentifier(workbookName, string.Empty, false);
                }
                else
                {
                    WorkbookManager.SetUniqueIdentifier(workbookName, simulationUsingName.UniqueIdentifier, false);
                }
            }
        }

        /// <summary>
        /// Refreshes the snap identifier by name.
        /// </summary>
        /// <param name="workbookName">Name of the workbook.</param>
        /// <param name="canResetDefaultSnapshot">Indicates whether the default snapshot can be reset.</param>
        public void RefreshSnapIdentifierByName(string workbookName, bool canResetDefaultSnapshot)
        {
            GetSnapshotMetadataList(WorkbookManager.GetDefaultSimulationName(workbookName));
            if (!canResetDefaultSnapshot && !snapshotsCache.Any())
            {
                return;
            }
            var snapshotUsingUniqueIdentifier = snapshotsCache.FirstOrDefault(s => s.UniqueIdentifier != null && s.UniqueIdentifier.Equals(WorkbookManager.GetSnapshotUniqueIdentifier(workbookName), StringComparison.OrdinalIgnoreCase));
            if (snapshotUsingUniqueIdentifier == null)
            {
                var snapshotUsingName = snapshotsCache.FirstOrDefault(s => s.UniqueIdentifier != null && s.Name.Equals(WorkbookManager.GetDefaultSnapshotName(workbookName), StringComparison.OrdinalIgnoreCase));
                if (snapshotUsingName == null)
                {
                    WorkbookManager.SetDefaultSnapshotName(workbookName, string.Empty);
                    WorkbookManager.SetSnapshotUniqueIdentifier(workbookName, string.Empty, false);
                }
                else
                {
                    WorkbookManager.SetSnapshotUniqueIdentifier(workbookName, snapshotUsingName.UniqueIdentifier, false);
                }
            }
        }

        /// <summary>
        /// Refreshes the cache.
        /// </summary>
        public void RefreshCache(string workbookName)
        {
            RefreshSimIdentifierByName(workbookName);
            RefreshSnapIdentifierByName(workbookName, true);
            var simulationUsingUniqueIdentifier = simulationsCache.FirstOrDefault(s => s.UniqueIdentifier.Equals(WorkbookManager.GetUniqueIdentifier(workbookName), StringComparison.Ordinal));
            if (simulationUsingUniqueIdentifier != null)
            {
                WorkbookManager.SetDefaultSimulationName(workbookName, simulationUsingUniqueIdentifier.Name);
            }
            RefreshSnapshotCache(workbookName);
            RefreshUomSlateCache(workbookName);
        }

        /// <summary>
        /// Refreshes the uom slate cache.
        /// </summary>
        public void RefreshUomSlateCache(string workbookName)
        {
            WorkbookManager.SetDefaultUomSlate(workbookName, string.Empty);
            if (WorkbookManager.GetUomSlateUniqueIdentifier(workbookName) != null && repositoryUomSlatesCache.ContainsKey(WorkbookManager.GetUomSlateUniqueIdentifier(workbookName)))
            {
                WorkbookManager.SetDefaultUomSlate(workbookName, repositoryUomSlatesCache[WorkbookManager.GetUomSlateUniqueIdentifier(workbookName)]);
            }
            else
            {
                // Ideal value for Default Uom Slate is empty.
                WorkbookManager.SetDefaultUomSlate(workbookName, "No Slate");
            }
        }

        /// <summary>
        /// Refreshes the snapshot cache.
        /// </summary>
        /// <param name="workbookName"></param>
        public void RefreshSnapshotCache(string workbookName)
        {
            // We need to update the default snapshot name based on the default snapshot identifier.
            var snapshotUsingUniqueIdentifier = snapshotsCache.FirstOrDefault(s => s.UniqueIdentifier != null && s.UniqueIdentifier.Equals(WorkbookManager.GetSnapshotUniqueIdentifier(workbookName), StringComparison.OrdinalIgnoreCase));
            if (snapshotUsingUniqueIdentifier != null)
            {
                WorkbookManager.SetDefaultSnapshotName(workbookName, snapshotUsingUniqueIdentifier.Name);
            }
        }

        /// <summary>
        /// Unselects the default snapshot.
        /// </summary>
        public void UnSelectDefaultSnapshot(string workbookName)
        {
            WorkbookManager.SetSnapshotUniqueIdentifier(workbookName, string.Empty);
            WorkbookManager.SetDefaultSnapshotName(workbookName, string.Empty);
        }

        /// <summary>
        /// Retrieves the UOM slate that can be used to convert the raw units exposed by the server.
        /// </summary>
        /// <returns>A key value pair with all the UOM Slates located in the server.</returns>
        public virtual IDictionary<string, string> GetUomSlates()
        {
            repositoryUomSlatesCache.Clear();
            Connect();

            // find list of relationships associated with the server.
            // index {0-simulation namespace 1 - component namespace}
            ArchestraRelationshipCollection serverRelationships = BrowseClient.GetRelationships();

            var targetNodeId = WorkbookManager.WorkbookPreferences.ContainsKey(AssociatedWorkbookName) ? GetSimulationNode(WorkbookManager.GetDefaultSimulationName(AssociatedWorkbookName)).NodeID : null;
            var nodeToBrowseSourceHandle = new ArchestraBrowseNode
            {
                Direction = ArchestraBrowseDirection.ForwardOrDown,
                NodeID = targetNodeId ?? new SourceHandle(),
                RelationshipId = serverRelationships[UOMSlateRelationshipId].Id
            };

            ArchestraBrowseResult result;
            BrowseClient.Browse(nodeToBrowseSourceHandle, 0, false, false, out result);
            return UpdateRepositoryUomSlatesCacheWithTargetNodes(result.TargetNodes);
        }

        /// <summary>
        /// Gets a list of all Snapshots in the specified Simulation.
        /// </summary>
        /// <param name="simulationName">The name of the Simulation from which the Snapshots will be retrieved.</param>
        /// <returns><see cref="SnapshotMetadata"/>List of Snapshots</returns>
        public virtual IList<SnapshotMetadata> GetSnapshotMetadataList(string simulationName)
        {
            snapshotsCache.Clear();
            if (String.IsNullOrEmpty(simulationName))
            {
                return snapshotsCache;
            }

            Connect();

            ArchestraBrowseNode nodeToBrowseSnap;
            if (!FetchSimulationRelationshipBrowserNode(out nodeToBrowseSnap))
            {
                return snapshotsCache;
            }

            ArchestraNodeCollection nodes = GetSimNode(nodeToBrowseSnap, simulationName);
            if (nodes == null || nodes.Count <= 0)
            {
                return snapshotsCache;
            }

            ReadSnapshotsForSpecifiedSimulationNode(nodes[0].Node.NodeID, nodes[0].Node.RelationshipId);
            return snapshotsCache;
        }

        /// <summary>
        /// Gets the list of variables.
        /// </summary>
        /// <param name="path">Specifies the path relfecting the simulation name provided by the user.</param>
        /// <returns><see cref="IList{System.String}"/>List of all the variables.</returns>
        public IList<string> GetVariableList(string path)
        {
            var variableList = new List<string>();
            var pathIndividualItems = GetVariablePath(path);
            if (pathIndividualItems == null)
            {
                return variableList;
            }

            var node = GetSimulationNode(pathIndividualItems[0]);
            if (pathIndividualItems.Length > 1)
            {
                var searchPath = "Sim::" + pathIndividualItems[0] + "." + pathIndividualItems[1];
                ArchestraBrowseNode treeNode = BrowseModelNode(node, pathIndividualItems, 1, searchPath);
                return FetchVariableNames(treeNode);
            }
            return FetchVariableNames(node);
        }

        /// <summary>
        /// Populates the available units for a single variable.
        /// </summary>
        /// <param name="simulationName">The simulation name.</param>
        /// <param name="modelName">The model name.</param>
        /// <param name="variableName">the name of the variable</param>
        /// <returns></returns>
        public IList<string> GetAvailableUnits(string simulationName, string modelName, string variableName)
        {
            Connect();
            try
            {
                OpenSimulationIfNotOpened(simulationName);
            }
            catch (InvalidSimulationException e)
            {
                LogUtilities.WriteLine(e);
                return null;
            }
            // The dot is added only when a model is named, so the item name never gets an empty
            // model segment between two dots.
            string modelDot = string.IsNullOrEmpty(modelName) ? "" : ".";
            string unitsItemName = string.Format(CultureInfo.InvariantCulture, AvailableUnits, modelName, variableName, simulationName, modelDot);
            string[] units = { unitsItemName };
            ulong[] ids = new ulong[1];
            { // Datamanagement
                ArchestrAResult result = DataClient.RegisterItems(units, ref ids);
                if (!result.Success)
                {
                    return null;
                }
            } // End Datamanagement

            return GetVariableUnits(ids);
        }

        /// <summary>
        /// Gets a return simulation value based on the simulation name, model name, variable name and UOM.
        /// </summary>
        /// <param name="workbookName">The associated workbook</param>
        /// <param name="modelName">The model name.</param>
        /// <param name="variableName">The variable name.</param>
        /// <param name="uom">The units of measure.</param>
        /// <param name="simulationName">The simulation name.</param>
        /// <param name="snapshotName">Name of the snapshot.</param>
        /// <param name="waitForConstruct">if set to <c>true</c> [wait for construct].</param>
        /// <returns>
        ///     <see cref="Object" /> Returns the value depending upon the simulation and UOM.
        /// </returns>
        public object GetValue(string workbookName, string modelName, string variableName, string uom, string simulationName, string snapshotName, bool waitForConstruct)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCVALUE",
                SimulationName = simulationName,
                ModelName = modelName,
                VariableName = variableName,
                Uom = uom,
                DefaultUOMSlate = WorkbookManager.GetDefaultUomSlate(workbookName),
                SnapshotName = snapshotName
            };

            var formulaValue = GetFormulaValue(newFormula, waitForConstruct);

            // A missing value becomes double.NaN, so this overload never returns null.
            if (formulaValue == null)
            {
                formulaValue = double.NaN;
            }

            return formulaValue;
        }

        /// <summary>
        /// Gets a return simulation value based on the simulation name, model name, variable name and UOM.
        /// </summary>
        /// <param name="workbookName">The associated workbook</param>
        /// <param name="modelName">The model name.</param>
        /// <param name="variableName">The variable name.</param>
        /// <param name="uom">The units of measure.</param>
        /// <param name="simulationName">The simulation name.</param>
        /// <param name="snapshotName">Name of the snapshot.</param>
        /// <param name="time">The time.</param>
        /// <returns>
        ///     <see cref="Object" /> Returns the value depending upon the simulation and UOM.
        /// </returns>
        public object GetValue(string workbookName, string modelName, string variableName, string uom, string simulationName, string snapshotName, double time)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCDYNVALUE",
                SimulationName = simulationName,
                ModelName = modelName,
                VariableName = variableName,
                Uom = uom,
                DefaultUOMSlate = WorkbookManager.GetDefaultUomSlate(workbookName),
                SnapshotName = snapshotName,
                TimeValue = time
            };

            var formulaValue = GetFormulaValue(newFormula, false);
            return formulaValue;
        }

        /// <summary>
        /// Gets the simulation revision count.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <returns>
        /// The revision count of the specified simulation
        /// </returns>
        public int GetSimulationRevision(string simulationName)
        {
            // SCSIMULATIONREVISION, "Simulation Name"
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCSIMULATIONREVISION",
                SimulationName = simulationName,
            };

            object result;
            int retryCount = 0;
            do
            {
                result = GetFormulaValue(newFormula, false);
                if (result == null)
                {
                    result = GetFormulaValue(newFormula, false);
                    retryCount += 1;
                    Thread.Yield();
                }
            }
            while (retryCount <= maxRetryCount && result == null);

            var currentRevision = -1;
            if (result != null && !result.Equals(ExcelError))
            {
                currentRevision = Convert.ToInt32(result, CultureInfo.InvariantCulture);
                PopulateSimRevisionsCache(simulationName, currentRevision);
            }
            return currentRevision;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="formulas">The formulas.</param>
        /// <param name="formulaBuilder">The builder.</param>
        /// <returns>WriteHandle UInt32</returns>
        public uint SetValue(ZaldeLinFormula[] formulas, out ZaldeLinFormulaBuilder formulaBuilder)
        {
            var builder = new SetObjectDirector<ZaldeLinFormula>();
            formulaBuilder = new ZaldeLinFormulaBuilder(DataClient, formulas, OpenSimulationIfNotOpened, OpenedSimulations) { IdentifyUniqueFormulaForWrite = true };
            builder.Construct(formulaBuilder);
            CreateWriteFormulaCache(formulas, builder.WriteHandle);
            if (!builderDictionary.ContainsKey(builder.WriteHandle))
            {
                builderDictionary.Add(builder.WriteHandle, formulaBuilder);
            }

            return builder.WriteHandle;
        }

        /// <summary>
        /// Gets the write value.
        /// </summary>
        /// <param name="workbookName">The associated workbook</param>
        /// <param name="modelName">The model name.</param>
        /// <param name="variableName">The variable name.</param>
        /// <param name="uom">The units of measure.</param>
        /// <param name="simulationName">The simulation name.</param>
        /// <returns>Value of the Variable.</returns>
        public object GetWriteValue(string workbookName, string modelName, string variableName, string uom, string simulationName)
        {
            string localFormulaValue = BuildFormula(workbookName, modelName, variableName, uom, simulationName);
            int valueMatchedAtIndex = bulkWriteFormulaCache.FindIndex(i => i.ToString().Equals(localFormulaValue, StringComparison.OrdinalIgnoreCase));
            if (valueMatchedAtIndex != -1)
            {
                var matchedValue = bulkWriteFormulaCache[valueMatchedAtIndex].ItemValue;
                bulkWriteFormulaCache.RemoveAt(valueMatchedAtIndex);
                return matchedValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the write status.
        /// </summary>
        /// <param name="writeHandle">The write handle.</param>
        public bool GetWriteStatus(uint writeHandle)
        {
            ItemStatusCollection statuses;
            DataClient.GetWriteStatus(writeHandle, out statuses);
            if (statuses.Count > 0)
            {
                builderDictionary[writeHandle].UpdateWriteValuesFromItemStatus(statuses);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a cache with the specified formulas.
        /// </summary>
        /// <param name="formulas">The formulas.</param>
        public void CreateWriteFormulaCache(ZaldeLinFormula[] formulas, uint writeHandle)
        {
            if (formulas == null)
            {
                throw new ArgumentNullException("formulas");
            }
            bulkWriteFormulaCache.Clear();
            foreach (var formula in formulas)
            {
                bulkWriteFormulaCache.Add(formula);
            }
        }

        /// <summary>
        /// Gets the name of the model.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="modelIndex">Index of the model.</param>
        /// <param name="revision">The version.</param>
        /// <returns>Name of the model based on the index and model type.</returns>
        public string GetModelName(string simulation, string modelType, int modelIndex, int revision)
        {
            if (string.IsNullOrEmpty(simulation))
            {
                return string.Empty;
            }
            UpdateSimRevisionCacheAndSimModelsAndConnectorCacheOnSimRevisionUpdate(simulation, revision);
            if (!SimModelsAndConnectorsCache.ContainsKey(simulation))
            {
                FillSimModelsCacheWithModelsAndConnectors(simulation);
            }
            return GetModelNameFromSimModelsAndConnectorsCache(simulation, modelType, modelIndex);
        }

        /// <summary>
        /// Gets the models and connectors.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="snapshotName">Name of the snapshot.</param>
        /// <param name="allDescendants">if set to <c>true</c> [all descendants].</param>
        /// <returns></returns>
        public ArchestraNodeCollection GetModelsAndConnectors(string simulationName, string snapshotName, bool allDescendants)
        {
            if (string.IsNullOrEmpty(simulationName))
            {
                throw new ArgumentNullException("simulationName");
            }
            Connect();

            ArchestraBrowseNode nodeToBrowseSnap;
            if (!FetchSimulationRelationshipBrowserNode(out nodeToBrowseSnap))
            {
                return null;
            }

            ArchestraNodeCollection archestraNodes = GetSimNode(nodeToBrowseSnap, simulationName);
            // only one node was returned from search, this node has to by sim node itself
            if (archestraNodes == null || archestraNodes.Count <= 0)
            {
                return null;
            }

            // cannot reuse simulation node, since BrowseModelNode() in SimSciModelItem.cs relies on a fresh ArchestraBrowseNode
            if (archestraNodes[0].Node != null)
            {
                archestraNodes = GetAllModelsAndConnectors(simulationName, archestraNodes[0].Node?.NodeID, archestraNodes[0].Node.RelationshipId, allDescendants);
            }

            return archestraNodes;
        }

        /// <summary>
        /// Get the UOM value.
        /// </summary>
        /// <param name="modelName">Name of the model.</param>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="uom">The units of measure.</param>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <returns>Value of the specified variable in specified uom context.</returns>
        public object GetUomValue(string modelName, string variableName, string uom, string simulationName)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCUOM",
                SimulationName = simulationName,
                ModelName = modelName,
                VariableName = variableName,
                UomSlate = uom
            };
            return GetFormulaValue(newFormula, false);
        }

        /// <summary>
        /// Reads an SCSOLSTATE formula for the simulation and snapshot through the usual
        /// cache-or-build path.
        /// </summary>
        public object GetSolState(string simulationName, string snapshotName)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCSOLSTATE",
                SimulationName = simulationName,
                SnapshotName = snapshotName
            };
            return GetFormulaValue(newFormula, false);
        }

        /// <summary>
        /// Reads an SCMODELSTATE formula for one model through the usual cache-or-build path.
        /// </summary>
        public object GetModelState(string simulationName, string modelName)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCMODELSTATE",
                SimulationName = simulationName,
                ModelName = modelName
            };

            return GetFormulaValue(newFormula, false);
        }

        /// <summary>
        /// Reads an SCMODE formula for the simulation and snapshot through the usual cache-or-build
        /// path.
        /// </summary>
        public object GetSimulationMode(string simulationName, string snapshotName)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCMODE",
                SimulationName = simulationName,
                SnapshotName = snapshotName
            };

            return GetFormulaValue(newFormula, false);
        }

        /// <summary>
        /// Parses the LicenseError item as JSON keyed by session id and returns this session's
        /// error only when it is non-empty and its revision differs from the last one seen. With
        /// revisions 2, 2 and then 3, the first and third calls return the error. A first call with
        /// revision 0 returns empty, because licenseRevision starts at 0.
        /// </summary>
        public string GetNewSimulationLicenseError(string simulationName)
        {
            string json = ReadStringValue(string.Format(CultureInfo.InvariantCulture, @"Sim::{0}:LicenseError", simulationName));
            if (string.IsNullOrEmpty(json))
            {
                return string.Empty;
            }

            Dictionary<int, JObject> sessions = JObject.Parse(json).ToObject<Dictionary<int, JObject>>();
            JObject sessionInfo;
            if (!sessions.TryGetValue(SessionId, out sessionInfo))
            {
                return string.Empty;
            }
            string licenseError = (string)sessionInfo["LicenseError"];
            int newRevision = (int)sessionInfo["Revision"];

            if (string.IsNullOrEmpty(licenseError))
            {
                return string.Empty;
            }

            // The stored revision changes only when an error is present, so a pass with no error
            // does not reset the comparison.
            int oldRevision = licenseRevision;
            licenseRevision = newRevision;
            if (oldRevision == newRevision)
            {
                return string.Empty;
            }

            return licenseError;
        }

        /// <summary>
        /// Revision of the last license error checked; zero until GetNewSimulationLicenseError
        /// first sees an error.
        /// </summary>
        private int licenseRevision;

        /// <summary>
        /// False for an empty cache; otherwise true while any cached formula is not yet marked
        /// calculated.
        /// </summary>
        public bool HasPendingFormulas
        {
            get
            {
                // does simulation values exists
                if (!bulkFormulaCache.Any())
                {
                    return false;
                }
                return bulkFormulaCache.Any(formula => !formula.Value.IsFormulaCalculated);
            }
        }

        /// <summary>
        /// Raised by OnAsyncFormulaCompleted with null sender and null arguments, so handlers must
        /// not rely on either.
        /// </summary>
        public event EventHandler AsyncFormulasCompleted;

        /// <summary>
        /// Null from the formula stays null because of the conditional ToString.
        /// </summary>
        public string GetModelDescription(string simulationName, string modelName)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCMODELDESC",
                SimulationName = simulationName,
                ModelName = modelName
            };

            return GetFormulaValue(newFormula, false)?.ToString();
        }

        /// <summary>
        /// Creates a cache with the specified formulas.
        /// </summary>
        /// <param name="formulas">The formulas.</param>
        public void CreateBulkFormulaCache(ZaldeLinFormula[] formulas)
        {
            if (formulas == null)
            {
                throw new ArgumentNullException("formulas");
            }

            // entering cache mode
            InCacheMode = true;
            bulkFormulaCache.Clear();
            foreach (var formula in formulas)
            {
                if (!bulkFormulaCache.ContainsKey(formula.ToString()) && formula.IncludeInCache)
                {
                    bulkFormulaCache.Add(formula.ToString(), formula);
                }
            }
            var formulaBuilder = new ZaldeLinFormulaBuilder(DataClient, bulkFormulaCache.Values.ToArray(), OpenSimulationIfNotOpened, OpenedSimulations) { IdentifyUniqueFormulaForWrite = false };
            ExtensionBuilder.Construct(formulaBuilder);
            if (formulaBuilder.Objects != null)
            {
                foreach (var item in formulaBuilder.Objects)
                {
                    bulkFormulaCache[item.ToString()] = item;
                }
            }
        }

        /// <summary>
        /// Returns a task that the polling loop completes once the handle reaches a finished state.
        /// A handle already waiting gets an immediate Error status, and the earlier registration
        /// stays in place.
        /// </summary>
        public Task<StatusMsg> GetCommandResultAsync(int handle)
        {
            var tcs = new TaskCompletionSource<StatusMsg>();
            if (!pollList.TryAdd(handle, tcs))
            {
                return Task.FromResult(new StatusMsg { Status = StatusMsg.State.Error });
            }

            return tcs.Task;
        }

        public object GetSnapshotDescription(string simulationName, string snapshotName)
        {
            var newFormula = new ZaldeLinFormula
            {
                ItemKey = "SCSNAPSHOTDESC",
                SimulationName = simulationName,
                SnapshotName = snapshotName
            };

            return GetFormulaValue(newFormula, false);
        }

        /// <summary>
        /// Milliseconds allowed for the open-simulation and snapshot browse loops; the constructor
        /// sets it to 60000.
        /// </summary>
        public double TimeOut { get; set; }

        /// <summary>
        /// These accessors return the live collections, so callers see, and can change, the same
        /// instances the methods clear and refill.
        /// </summary>
        public Dictionary<string, string> RepositoryUomSlatesCache
        {
            get { return repositoryUomSlatesCache; }
        }

        public IList<SnapshotMetadata> SnapshotsCache
        {
            get { return snapshotsCache; }
        }

        public IWorkbookPreferenceManager WorkbookManager { get; private set; }

        public Dictionary<string, ZaldeLinFormula> BulkFormulaCache
        {
            get { return bulkFormulaCache; }
        }

        /// <summary>
        /// Set by CreateBulkFormulaCache and cleared with the cache in ClearBulkFormulaCache; while
        /// true, GetFormulaValue checks the bulk cache first.
        /// </summary>
        public bool InCacheMode { get; set; }

        /// <summary>
        /// Concurrent because GetCommandResultAsync adds from caller threads while the polling task
        /// enumerates it and removes entries.
        /// </summary>
        private readonly ConcurrentDictionary<int, TaskCompletionSource<StatusMsg>> pollList =
            new ConcurrentDictionary<int, TaskCompletionSource<StatusMsg>>();

        /// <summary>
        /// Created here so that SetupCmdPolling, run from the constructor, reuses this source
        /// rather than creating one.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Holds the latest write batch from CreateWriteFormulaCache; GetWriteValue removes entries
        /// as it matches them.
        /// </summary>
        private List<ZaldeLinFormula> bulkWriteFormulaCache = new List<ZaldeLinFormula>();

    }
}
