/*
 * Keeps a local entity collection in step with a filter registered on a browse service: it
 * registers the filter, polls the service for changes and applies the added, updated and deleted
 * entities. The constructor, ApplyFilter, UpdateFilter and ReplaceFilter build a register request
 * from the Filter and send it on a pool thread. A successful reply sets the current filter id and
 * marks the monitor connected. Start launches a loop that polls every 50 ms until the first
 * successful reply and every 500 ms after that, passing each batch to ProcessChanges, which
 * updates Entities and notifies the monitor collection manager through the dispatcher captured by
 * Start. BrowseAsync instead retries for one initial snapshot, while Stop and Dispose cancel the
 * loop, and Dispose also unregisters the recorded filter ids and clears Entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Entities.BrowseFilters;
using Ixvoto.Utilities.Memory;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;

using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    ///     This is the monitor class, it is based on an entity filter that is registered in the browse service.
    ///     When a monitor is disposed it will clean up all its resources and unregister its filters from the service.
    /// </summary>
    public sealed class Monitor: Disposable, IInternalMonitor
    {
        /// <summary>
        /// Local copy of the filter's entities, looked up by unique key when updates and deletes
        /// arrive; it is cleared by ApplyFilter, by a successful BrowseAsync snapshot and by
        /// Dispose.
        /// </summary>
        public EntityCollection Entities { get; }

        /// <summary>
        /// Raised by the property setters only when a value actually changes, carrying the property
        /// name supplied by CallerMemberName.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IncludeSubModel { get; set; }
        /// <summary>
        /// Milliseconds BrowseAsync waits after each unsuccessful attempt; the constructor sets it
        /// to 100.
        /// </summary>
        public int BrowseWaitTime { get; set; }
        /// <summary>
        /// Number of attempts BrowseAsync makes; because its loop is do-while, a value of 0 or less
        /// still gives one attempt.
        /// </summary>
        public int RetryCount { get; set; }
        /// <summary>
        /// Every filter id this monitor has sent a registration for; ids are only ever added here,
        /// and Dispose unregisters each of them.
        /// </summary>
        private readonly List<Guid> filterList = new List<Guid>();
        /// <summary>
        /// Token source for the poll loop; Stop and Dispose cancel, dispose and null it, and Start
        /// creates a fresh one when it is null.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Used both as the poll interval suggested to the service at registration and as the wait
        /// between polls once a first successful reply has arrived.
        /// </summary>
        private static readonly TimeSpan MinPollingInterval = TimeSpan.FromMilliseconds(500);
        private readonly IMonitorCollectionManager monitorCollectionManager;
        /// <summary>
        /// Shared by all monitors and incremented atomically, so each instance gets a distinct
        /// MonitorId starting at 1.
        /// </summary>
        private static int monitorIdCounter;
        private readonly IBrowseHierarchiesProxyWrapper browseService;
        private Filter.Filter filter;
        private Dispatcher dispatcher;
        /// <summary>
        /// Id of the current filter; Guid.Empty makes polling and unregistering skip the service,
        /// and a successful registration replaces it with the id the service hands back.
        /// </summary>
        private Guid filterId;

        private bool isConnected;
        private bool isRunning;
        private ArchestrAResult lastArchestrAResult;
        private uint virtualCount;
        private uint virtualOffset;
        /// <summary>
        /// False after each successful registration until a poll succeeds; while it is false the
        /// poll loop waits 50 ms instead of MinPollingInterval.
        /// </summary>
        private bool initialResponseReceived;
        /// <summary>
        /// Shared across monitors: raised on each successful registration and lowered on each
        /// successful unregistration.
        /// </summary>
        private static long registerCount;
        private string name;

        public Monitor(IBrowseHierarchiesProxyWrapper browseService, Filter.Filter filter, Guid filterId,
                        IMonitorCollectionManager monitorCollectionManager = null)
        {
            // A null manager falls back to the shared default used by ProcessChanges for its
            // notifications.
            this.monitorCollectionManager = monitorCollectionManager ?? Browsing.MonitorCollectionManager.Default;
            this.browseService = browseService;
            Entities = new EntityCollection(10);
            this.filter = filter;
            this.filterId = filterId;
            // Runs before the property defaults below are set; the request is built on this thread
            // and only the service call moves to a pool thread, so the registration may still be
            // in flight when the constructor returns. Nothing is sent if the proxy is missing,
            // untrusted or faulted.
            RegisterFilter(filter);
            MonitorId = Interlocked.Increment(ref monitorIdCounter);
            IncludeSubModel = true;
            BrowseWaitTime = 100;
            RetryCount = 10;
        }

        /// <summary>
        /// Adds or removes the key's string form in the selected attributes and then re-registers,
        /// so the next request lists the change in PropertiesToInclude; without a filter nothing
        /// happens.
        /// </summary>
        public void UpdateFilter(Ixvoto.Utilities.Entities.BrowseFilters.Filter key, bool include = true)
        {
            if (filter != null)
            {
                if (include)
                {
                    filter.SelectedAttributes.Add(key.ToString());
                }
                else
                {
                    filter.SelectedAttributes.Remove(key.ToString());
                }

                RegisterFilter(filter);
            }
        }

        /// <summary>
        /// Replaces the whole attribute list, then re-registers under the current filter id.
        /// </summary>
        public void ReplaceFilter(IEnumerable<string> filters)
        {
            if (filter != null)
            {
                filter.SelectedAttributes.Clear();
                filter.SelectedAttributes.ListAddRange(filters);
                RegisterFilter(filter);
            }
        }

        /// <summary>
        /// Order matters: the token is cancelled first so the poll loop ends after its current
        /// poll, IsRunning goes false to lower the active monitor counter, and the filters are
        /// unregistered while filterId still holds an id.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeCancellationTokenSource();
                IsRunning = false;

                if (filterId != Guid.Empty)
                {
                    UnRegisterFilter();
                }

                UnRegisterCollectionEventHandler();
                dispatcher = null;
                IsConnected = false;
            }

            base.Dispose(disposing);
        }

        private void UnRegisterCollectionEventHandler()
        {
            // Resetting the count raises PropertyChanged when it was non-zero; the handlers are
            // removed before Entities is cleared.
            VirtualCount = 0;
            Entities.UnRegisterAllCollectionChangedEventHandler();
            Entities.Clear();
        }

        private void DisposeCancellationTokenSource()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Result of the last register, poll, unregister or session call; the setter compares with
        /// CompareTo and raises PropertyChanged only when the result differs.
        /// </summary>
        public ArchestrAResult LastArchestrAResult
        {
            get => lastArchestrAResult;
            private set
            {
                if (value.CompareTo(lastArchestrAResult) == 0)
                {
                    return;
                }

                lastArchestrAResult = value;
                OnPropertyChanged();
            }
        }

        public bool IsConnected
        {
            get => isConnected;
            internal set
            {
                if (value == isConnected)
                {
                    return;
                }

                isConnected = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Because equal values return early, the performance counter moves once per real
        /// transition, so repeated Stop or Dispose calls decrement it only once.
        /// </summary>
        public bool IsRunning
        {
            get => isRunning;
            private set
            {
                if (value == isRunning)
                {
                    return;
                }

                isRunning = value;
                if (isRunning)
                {
                    AppSettingsManager.PerformanceCounters.IncrementCounter("ActiveMonitorCount");
                }
                else
                {
                    AppSettingsManager.PerformanceCounters.DecrementCounter("ActiveMonitorCount");
                }

                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Index of the first returned entity within the service's full result, as reported by the
        /// last successful poll.
        /// </summary>
        public uint VirtualOffset
        {
            get => virtualOffset;
            private set
            {
                if (value == virtualOffset)
                {
                    return;
                }

                virtualOffset = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Total entity count reported by the last successful poll; reset to 0 on Dispose.
        /// </summary>
        public uint VirtualCount
        {
            get => virtualCount;
            private set
            {
                if (value == virtualCount)
                {
                    return;
                }

                virtualCount = value;
                OnPropertyChanged();
            }
        }

        public int MonitorId { get; }

        /// <summary>
        /// The name is stored even when already running, so later measurement blocks of the running
        /// loop use it; a second Start otherwise returns at once. Without a dispatcher, the calling
        /// thread's dispatcher is used, and that is where collection notifications are queued.
        /// </summary>
        public void Start(string name, Dispatcher currentDispatcher = null)
        {
            this.name = name;
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;
            dispatcher = currentDispatcher ?? Dispatcher.CurrentDispatcher;
            // Stop nulls the source, so restarting after Stop needs a new one.
            if (cancellationTokenSource == null)
            {
                cancellationTokenSource = new CancellationTokenSource();
            }

            // The loop runs on a pool thread; passing the token to Task.Run means a token already
            // cancelled keeps the loop from starting at all.
            Task.Run(ProcessChangedNodesAsync, cancellationTokenSource.Token);
        }

        /// <summary>
        /// Unlike Dispose, this leaves the filter registered and Entities intact, so Start can
        /// resume polling.
        /// </summary>
        public void Stop()
        {
            IsRunning = false;
            DisposeCancellationTokenSource();
        }

        /// <summary>
        /// filterId is set before RegisterFilter because the request takes its FilterId from the
        /// field; if the proxy is unusable, the id still changes but the new filter is neither
        /// stored nor sent.
        /// </summary>
        public void ApplyFilter(Filter.Filter registerFilter, Guid newFilterId)
        {
            Entities.Clear();
            filterId = newFilterId;
            RegisterFilter(registerFilter);
        }

        /// <summary>
        /// Polls once per attempt for an initial snapshot instead of running the loop, and a delay
        /// follows every failed attempt, including the last. With the defaults (10 attempts, 100
        /// ms), a service that never gives an initial success costs 10 calls and about 1 s of
        /// waiting, and the task returns null; an exception ends the retries at once, also
        /// returning null.
        /// </summary>
        public Task<EntityCollection> BrowseAsync()
        {
            return Task.Run(async () =>
            {
                var retryCount = 0;
                EntityCollection entityCollection = null;
                do
                {
                    try
                    {
                        if (GetChangedNodesAndAddToEntities(ref entityCollection))
                        {
                            break; // success
                        }
                    }
                    catch
                    {
                        break;
                    }

                    retryCount++;
                    await Task.Delay(BrowseWaitTime);
                } while (retryCount < RetryCount);

                return entityCollection;
            });
        }

        /// <summary>
        /// Only a successful reply flagged as initial counts: Entities is then replaced by the
        /// added entities, and the same items go into a new collection handed back through the ref.
        /// Non-initial replies, with their updates and deletes, are dropped.
        /// </summary>
        private bool GetChangedNodesAndAddToEntities(ref EntityCollection entityCollection)
        {
            GetChangedNodesFromBrowseService(out var isInitialResult, out var entitiesAdded, out var archestrAResult);

            var success = archestrAResult.Success && isInitialResult;
            if (success)
            {
                // clear the entities
                Entities.Clear();
                entityCollection = new EntityCollection(entitiesAdded.Count);
                foreach (var browseEntity in entitiesAdded)
                {
                    entityCollection.Add(browseEntity);
                    Entities.Add(browseEntity);
                }
            }

            return success;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// With no filter id nothing is called and LastArchestrAResult keeps its value; with an
        /// unusable proxy the preset failed result is passed on, so no changes are applied and that
        /// failure is published as the last result.
        /// </summary>
        private void GetChangesFromService()
        {
            if (filterId == Guid.Empty)
            {
                return;
            }

            var isInitialResult = false;
            uint indexOfFirstEntityWithinTotalResults = 0;
            uint totalEntityCount = 0;
            EntityInfoCollection entitiesAdded = null;
            EntityInfoCollection entitiesUpdated = null;
            StringCollection entitiesDeleted = null;
            var archestrAResult = new ArchestrAResult { Success = false };

            if (browseService?.V3InnerProxy != null &&
                browseService.V3InnerProxy.ConnectionStatus != NuGet.ASB.Consumers.Base.V3.Common.ProxyTrustLevel.None &&
                browseService.V3InnerProxy.State != System.ServiceModel.CommunicationState.Faulted)
            {
                archestrAResult = GetChangedNodes(archestrAResult, ref isInitialResult, ref indexOfFirstEntityWithinTotalResults,
                    ref totalEntityCount, ref entitiesAdded, ref entitiesUpdated, ref entitiesDeleted);
            }

            ReconnectAndProcessChanges(archestrAResult, totalEntityCount, indexOfFirstEntityWithinTotalResults,
                isInitialResult, entitiesAdded, entitiesUpdated, entitiesDeleted);

            LastArchestrAResult = archestrAResult;
        }

        private void ReconnectAndProcessChanges(ArchestrAResult archestrAResult, uint totalEntityCount,
            uint indexOfFirstEntityWithinTotalResults, bool isInitialResult, EntityInfoCollection entitiesAdded, EntityInfoCollection entitiesUpdated, StringCollection entitiesDeleted)
        {
            // Failed polls change nothing; a success marks the first response as received, which
            // switches the loop to the slower interval.
            if (archestrAResult.Success)
            {
                initialResponseReceived = true;
                VirtualCount = totalEntityCount;
                VirtualOffset = indexOfFirstEntityWithinTotalResults;
                ProcessChanges(isInitialResult, entitiesAdded, entitiesUpdated, entitiesDeleted);
            }
        }

        /// <summary>
        /// An exception is turned into the passed-in failed result, carrying the exception message,
        /// so the poll loop keeps going instead of ending.
        /// </summary>
        private ArchestrAResult GetChangedNodes(ArchestrAResult archestrAResult, ref bool isInitialResult,
            ref uint indexOfFirstEntityWithinTotalResults, ref uint totalEntityCount,
            ref EntityInfoCollection entitiesAdded,
            ref EntityInfoCollection entitiesUpdated, ref StringCollection entitiesDeleted)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(name, "🛜GetChangedNodes"))
            {
                try
                {
                    archestrAResult = browseService.GetChangedNodes(filterId, out isInitialResult,
                        out indexOfFirstEntityWithinTotalResults, out totalEntityCount, out entitiesAdded,
                        out entitiesUpdated, out entitiesDeleted);
                }
                catch (Exception e)
                {
                    var localizedTextCollection = new LocalizedTextCollection();
                    var localizedText = new LocalizedText { Locale = "1033", Text = e.Message };
                    localizedTextCollection.Add(localizedText);
                    archestrAResult.ErrorMessages = localizedTextCollection;
                }

                return archestrAResult;
            }
        }

        /// <summary>
        /// Calls the service without a catch, so exceptions reach BrowseAsync and stop its retries;
        /// counts, updates and deletes are discarded.
        /// </summary>
        private void GetChangedNodesFromBrowseService(out bool isInitialResult, out EntityInfoCollection entitiesAdded,
            out ArchestrAResult archestrAResult)
        {
            archestrAResult = browseService.GetChangedNodes(filterId, out isInitialResult,
                out _, out _, out entitiesAdded,
                out _, out _);
        }

        /// <summary>
        /// Added entities are applied first for both kinds of reply. An initial reply only adds on
        /// top of what Entities holds and reports its added and updated entities with empty old and
        /// deleted lists; a later reply also applies updates and deletes and reports only when
        /// something changed.
        /// </summary>
        public void ProcessChanges(bool isInitialResult, EntityInfoCollection entitiesAdded,
            EntityInfoCollection entitiesUpdated, StringCollection entitiesDeleted)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(name, "ProcessChanges"))
            {
                foreach (var entityInfo in entitiesAdded)
                {
                    Entities.Add(entityInfo);
                }

                if (isInitialResult)
                {
                    // In case we have received null or no changes, raise a reset event so that the ui can get updated.
                    if (Entities.Count == 0)
                    {
                        // Queued on the dispatcher so collection handlers run on the thread that
                        // owns the UI (at normal priority; Mono's WindowsBase has only this overload).
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            Entities.RaiseCollectionChanged(
                                new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
                                    System.Collections.Specialized.NotifyCollectionChangedAction
                                        .Reset));
                        }));
                    }

                    // Initial replies are reported to the manager even when all their lists are
                    // empty.
                    monitorCollectionManager.RaiseCollectionChanged(this, dispatcher, entitiesAdded, entitiesUpdated,
                        Array.Empty<EntityInfo>(), Array.Empty<EntityInfo>());
                }
                else
                {
                    // Old entries are looked up before the new ones are added, so listeners
                    // receive both the previous and the new version.
                    GetUpdatedEntities(entitiesUpdated, out var oldEntities);

                    GetDeletedEntities(entitiesDeleted, out var deletedEntities);

                    if (entitiesAdded.Count > 0 || entitiesUpdated.Count > 0 || deletedEntities.Count > 0)
                    {
                        monitorCollectionManager.RaiseCollectionChanged(this, dispatcher, entitiesAdded, entitiesUpdated,
                            oldEntities, deletedEntities);
                    }
                    else
                    {
                        // ie - no updates
                        LogUtilities.LogDebug("empty request processed");
                    }
                }
            }
        }

        /// <summary>
        /// Keys not held locally are skipped, so deletedEntities holds only entities actually
        /// removed; on an exception the ones removed so far are kept and reported.
        /// </summary>
        private void GetDeletedEntities(StringCollection entitiesDeleted,
            out List<EntityInfo> deletedEntities)
        {
            deletedEntities = new List<EntityInfo>();
            try
            {
                foreach (var deletedUniqueKey in entitiesDeleted)
                {
                    if (Entities.TryGetValue(deletedUniqueKey, out var deletedEntity))
                    {
                        Entities.Remove(deletedEntity);
                        deletedEntities.Add(deletedEntity);
                    }
                }
            }
            catch (Exception x)
            {
                LogUtilities.LogError(x);
            }
        }

        /// <summary>
        /// An update for a key not held locally is still added but contributes no old entry, so
        /// oldEntities can be shorter than entitiesUpdated.
        /// </summary>
        private void GetUpdatedEntities(EntityInfoCollection entitiesUpdated, out List<EntityInfo> oldEntities)
        {
            oldEntities = new List<EntityInfo>(entitiesUpdated.Count);

            try
            {
                foreach (var entityInfo in entitiesUpdated)
                {
                    if (Entities.TryGetValue(entityInfo.UniqueKey, out var oldEntity))
                    {
                        oldEntities.Add(oldEntity);
                    }

                    Entities.Add(entityInfo);
                }
            }
            catch (Exception x)
            {
                LogUtilities.LogError(x);
            }
        }

        /// <summary>
        /// Everything up to Task.Run runs on the caller's thread; the filter id is recorded in
        /// filterList before the service replies, so Dispose tries to unregister it even when the
        /// registration fails.
        /// </summary>
        internal async Task RegisterFilter(Filter.Filter filterRequest)
        {
            if (browseService?.V3InnerProxy == null ||
                browseService.V3InnerProxy.ConnectionStatus == NuGet.ASB.Consumers.Base.V3.Common.ProxyTrustLevel.None ||
                browseService.V3InnerProxy.State == System.ServiceModel.CommunicationState.Faulted)
            {
                return;
            }

            filter = filterRequest;
            var request = CreateRegisterFilterRequest();

            if (!filterList.Contains(filterId))
            {
                filterList.Add(filterId);
            }

            UpdateFilterRequest(request);

            SetSortOrder(request);

            await Task.Run(() =>
            {
                RegisterFilterWithService(request);
            });
        }

        private void UpdateFilterRequest(RegisterFilterRequest request)
        {
            // A cursor index takes precedence; cursor criteria are sent only when there is no
            // index.
            if (filter.CursorIndex.HasValue)
            {
                request.RowNumber = filter.CursorIndex.Value;
            }
            else if (filter.CursorCriteria != null)
            {
                request.CursorCriteria = EntityMapper.FilterConvertor(filter.CursorCriteria);
            }

            foreach (var attribute in filter.SelectedAttributes)
            {
                request.PropertiesToInclude.Add(attribute);
            }
        }


        /// <summary>
        /// Sort properties keep the order of SortAttributes, and any sort order other than
        /// Ascending is sent as descending.
        /// </summary>
        private void SetSortOrder(RegisterFilterRequest request)
        {
            request.SortOrder = new SortPropertyCollection();
            foreach (var sortAttribute in filter.SortAttributes)
            {
                var sortProperty = new SortProperty
                {
                    Ascending = sortAttribute.SortOrder == Filter.SortOrder.Ascending,
                    PropertyName = sortAttribute.Name
                };
                request.SortOrder.Add(sortProperty);
            }
        }

        /// <summary>
        /// The filter criteria are mapped to the service form, and PropertiesToInclude starts empty
        /// for UpdateFilterRequest to fill.
        /// </summary>
        private RegisterFilterRequest CreateRegisterFilterRequest()
        {
            var request = new RegisterFilterRequest
            {
                FilterCriteria = EntityMapper.FilterConvertor(filter.FilterCriteria),
                MaxResults = filter.MaxEntities,
                PropertiesToInclude = new StringCollection(),
                SuggestedPollIntervalTimeSpan = MinPollingInterval,
                FilterId = filterId
            };
            return request;
        }

        /// <summary>
        /// The service may rewrite FilterId through the ref argument. On success that id becomes
        /// current, the poll loop goes back to 50 ms polling until a poll succeeds, and the monitor
        /// counts as connected. A failure leaves filterId and IsConnected as they were.
        /// </summary>
        private void RegisterFilterWithService(RegisterFilterRequest request)
        {
            var archestrAResult = CallBrowseServiceRegisterFilter(request);
            if (archestrAResult.Success)
            {
                initialResponseReceived = false;
                filterId = request.FilterId;
                if (!filterList.Contains(filterId))
                {
                    filterList.Add(filterId);
                }

                IsConnected = true;
                Interlocked.Increment(ref registerCount);
            }

            LastArchestrAResult = archestrAResult;
        }

        /// <summary>
        /// A thrown call becomes a failed result holding the exception message, so it surfaces
        /// through LastArchestrAResult rather than as an exception from the registration task.
        /// </summary>
        private ArchestrAResult CallBrowseServiceRegisterFilter(RegisterFilterRequest request)
        {
            try
            {
                return browseService.RegisterFilter(ref request.FilterId, request.SortOrder,
                    request.PropertiesToInclude, request.MaxResults, request.SuggestedPollIntervalTimeSpan,
                    request.FilterCriteria, request.CursorCriteria, request.RowNumber);
            }
            catch (Exception e)
            {
                var localizedTextCollection = new LocalizedTextCollection();
                var localizedText = new LocalizedText { Locale = "1033", Text = e.Message };
                localizedTextCollection.Add(localizedText);
                return new ArchestrAResult { Success = false, ErrorMessages = localizedTextCollection };
            }
        }

        /// <summary>
        /// When the proxy is usable, sends an unregister for every recorded id, not just the
        /// current one; the first success clears filterId, and LastArchestrAResult ends up holding
        /// the result for the last id.
        /// </summary>
        private void UnRegisterFilter()
        {
            if (browseService == null || filterId == Guid.Empty)
            {
                return;
            }

            if (browseService.V3InnerProxy != null && browseService.V3InnerProxy.ConnectionStatus != NuGet.ASB.Consumers.Base.V3.Common.ProxyTrustLevel.None &&
                browseService.V3InnerProxy.State != System.ServiceModel.CommunicationState.Faulted)
            {
                foreach (var guid in filterList)
                {
                    UnRegisterFilter(guid);
                }
            }
        }

        /// <summary>
        /// Passes the token straight to the service; thrown and returned failures alike surface
        /// only through LastArchestrAResult.
        /// </summary>
        public void ActivateSession(string securityToken)
        {
            ArchestrAResult archestrAResult;
            try
            {
                archestrAResult = browseService.ActivateSession(securityToken);
            }
            catch (Exception e)
            {
                var localizedTextCollection = new LocalizedTextCollection();
                var localizedText = new LocalizedText { Locale = "1033", Text = e.Message };
                localizedTextCollection.Add(localizedText);
                archestrAResult = new ArchestrAResult { Success = false, ErrorMessages = localizedTextCollection };
            }

            LastArchestrAResult = archestrAResult;
        }

        /// <summary>
        /// filterId is cleared on any successful unregister, whichever id was sent.
        /// </summary>
        private void UnRegisterFilter(Guid guid)
        {
            ArchestrAResult archestrAResult;
            try
            {
                archestrAResult = browseService.UnregisterFilter(guid);
            }
            catch (Exception e)
            {
                var localizedTextCollection = new LocalizedTextCollection();
                var localizedText = new LocalizedText { Locale = "1033", Text = e.Message };
                localizedTextCollection.Add(localizedText);
                archestrAResult = new ArchestrAResult { Success = false, ErrorMessages = localizedTextCollection };
            }

            if (archestrAResult.Success)
            {
                Interlocked.Decrement(ref registerCount);
                filterId = Guid.Empty;
            }

            LastArchestrAResult = archestrAResult;
        }

        /// <summary>
        /// An exception ends the loop with a log entry and leaves IsRunning true, so a later Start
        /// returns without starting a new loop.
        /// </summary>
        private async Task ProcessChangedNodesAsync()
        {
            try
            {
                // Stop and Dispose end the loop by cancelling the token source it captured. It is
                // only checked between polls, and the delays take no token, so the loop can run up
                // to one more poll and wait after Stop.
                var token = cancellationTokenSource?.Token ?? new CancellationToken(true);
                while (!token.IsCancellationRequested)
                {
                    using (LogUtilities.DiagCommunication.Measure.Block(name, "ProcessIBrowse"))
                    {
                        GetChangesFromService();
                    }

                    // Polls fast until a first success, then at MinPollingInterval; for example, a
                    // registration whose first poll fails waits 50 ms before the next poll.
                    if (initialResponseReceived == false)
                    {
                        await Task.Delay(50);
                        continue;
                    }

                    await Task.Delay(MinPollingInterval);
                }
            }
            catch (Exception e)
            {
                LogUtilities.LogError(e);
            }
        }

        public int EntitiesCount { get; set; }
    }
}
