/*
 * Connects the client to a simulation session service and turns each server request into a command
 * whose result comes back later through IClientCallbacks. Most requests call the proxy and get an
 * integer handle. AddCommand then stores a callback for that handle in the command collection. A
 * background Timer ticks every ServerPollingTimeInMilliSec while holding backgroundTimerMutex: it
 * pings the server and steps the commands, the fetch container and the server callback. A
 * DispatcherTimer tick on the UI thread then pumps messages to ClientCallbacks, runs completed
 * command callbacks and moves queued exceptions. In UI-less mode the background tick does that
 * work itself. Callbacks must be attached before connecting. A communication failure sets
 * isShutdownRequested, which stops all later polling, and queues the error in TimerTickExceptions.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using System.Text.Json;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Reflection;
    using System.Diagnostics;
    using static Ixvoto.Utilities.AppSettingsManager;
    using System.ComponentModel.Composition;
    using System.Windows.Threading;
    using JetBrains.Annotations;
    using NextGenServices.Proxy.ISimSessionService;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.DataServices.Exceptions;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using System.Globalization;
    using SimCentral.Client.DataServices.Helpers;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using Ixvoto.Utilities.Utilities;

    internal partial class ClientDataAccess : IClientDataAccess, INotifyPropertyChanged, IDisposable, ISimulationDataAccess, IRoleDataAccess, ILibraryDataAccess, IHelpDataAccess, IUnitOfWorkDataAccess, IEntityDataAccess, ILicenseDataAccess
    {
        #region Export needed for Aspect

        /// <summary>
        /// Exported to the composition container as a single shared IExceptionContextLogger. When
        /// an exception is logged, it appends a snapshot of the queue state of whichever
        /// ClientDataAccess ServerFactory currently holds, so failures can be matched to pending
        /// server work.
        /// </summary>
        [Export(typeof(IExceptionContextLogger))]
        [PartCreationPolicy(CreationPolicy.Shared)]
        public class ClientDataAccessContext : IExceptionContextLogger
        {
            public void LogContext(Exception e)
            {
                LogUtilities.LogInfo("UOW State");
                LogUtilities.LogSeparatorLine();

                // The as-cast yields null when ServerFactory holds some other IClientDataAccess
                // implementation or none. In that case only the header and the two separator lines
                // are written.
                ClientDataAccess clientDataAccess = ServerFactory.ClientDataAccess as ClientDataAccess;
                if (clientDataAccess != null)
                {
                    LogUtilities.WriteLine("Connected to Server : {0}", clientDataAccess.IsConnectedToServer);
                    // Reading MsgQueueLen here is not passive: it also sets the MsgQueueLength
                    // performance counter and may open or close the diagnostic measure block.
                    LogUtilities.WriteLine("MsqQueueLen : {0}", clientDataAccess.MsgQueueLen);
                    LogUtilities.WriteLine("Pending command : {0}", clientDataAccess.commands.Count);
                    LogUtilities.WriteLine("Completed command : {0}", clientDataAccess.commands.CompletedCommandsCount);
                    LogUtilities.WriteLine("UOW to be processed by UI Thread: {0}", clientDataAccess.fetchUnitOfWorkMessages.Count());
                    LogUtilities.WriteLine("UOW to be processed : {0}", clientDataAccess.fetchUnitOfWorkContainer.PendingItemCount);
                }

                LogUtilities.LogSeparatorLine();
            }
        }

        #endregion

        /// <summary>
        /// Open diagnostic measurement that spans one busy period of the queue. It is created when
        /// MsgQueueLen is read as non-zero and disposed when it is next read as zero, and only
        /// while the DiagMsgQueueLen flag is on.
        /// </summary>
        private IDisposable MessageQueueLengthMeasure = null;
        /// <summary>
        /// Completed at the end of every background tick that gets the mutex, then replaced with a
        /// fresh source. It is first created in ConnectClient, so GetNextTickTask is only usable
        /// after a connection has been made.
        /// </summary>
        private TaskCompletionSource<object> nextTickCompletion;

        private int serverPollingTimeInMilliSec = ServerPollTimeInMilliSecDefault;
        public int ServerPollingTimeInMilliSec
        {
            get { return serverPollingTimeInMilliSec; }
            // Zero or negative input falls back to the 200 default, so setting 0 or -5 gives 200
            // while 50 stays 50. ConnectClient reads this value when it builds both timers, so a
            // change takes effect only on the next ConnectClient.
            set { serverPollingTimeInMilliSec = value <= 0 ? ServerPollTimeInMilliSecDefault : value; }
        }

        private const int ServerPollTimeInMilliSecDefault = 200;

        /// <summary>
        /// Pending server commands keyed by handle, each with its callback. RunStep advances them
        /// on the background tick, and ProcessCompletedCommands runs the finished callbacks on the
        /// display tick.
        /// </summary>
        private readonly ICommandCollection commands;
        /// <summary>
        /// Filled by the ServerCallback created in the constructor chain, and pumped to
        /// ClientCallbacks on each display tick.
        /// </summary>
        private readonly IUnitOfWorkMessageContainer messages;
        private readonly IServerCallback serverCallback;
        /// <summary>
        /// Shared with the FetchUnitOfWorkContainer built in the constructor chain. The display
        /// tick pumps it to ClientCallbacks.OnFetchUnitOfWork, so fetched units of work reach the
        /// UI through this container.
        /// </summary>
        private readonly IUnitOfWorkMessageContainer fetchUnitOfWorkMessages;
        private readonly IFetchUnitOfWorkContainer fetchUnitOfWorkContainer;
        private readonly DispatcherTimer uiTimer;
        private Timer backgroundTimer;
        /// <summary>
        /// Serialises background ticks against Disconnect and Dispose so that only one of them uses
        /// the proxy at a time. It is created unowned in ConnectClient and is null before the first
        /// connection.
        /// </summary>
        private Mutex backgroundTimerMutex;
        private bool disposed;
        private ISimSession proxy;
        /// <summary>
        /// Set by OnCommunicationException and never cleared by this class. Once it is true, every
        /// later background tick logs an error and returns without polling.
        /// </summary>
        private bool isShutdownRequested;
        /// <summary>
        /// Serialises the ping dictionaries sent by PingSimSession.
        /// </summary>
        private readonly JsonUtil jsonUtil;

        public IClientCallbacks ClientCallbacks { get; private set; }
        public IDataClientV2 IDataClient { get; private set; }
        public IBrowseHierarchiesProxyWrapper IBrowseClient { get; private set; }

        /// <summary>Temporary workaround to how CTV2 implementation isn't cancelling pending fetches for propertyPages.</summary>
        /// <param name="primaryKey">The primary key to remove.</param>
        /// <returns>True if the object was removed.</returns>
        public bool RemovePendingFetchItem(PrimaryKey primaryKey)
        {
            // Returns whatever the fetch container reports for this key, so false means no pending
            // fetch matched it.
            return fetchUnitOfWorkContainer.Remove(primaryKey);
        }

        public bool RemovePendingFetchItems(Predicate<PrimaryKey> match)
        {
            return fetchUnitOfWorkContainer.Remove(match);
        }

        /// <summary>
        /// Forwards to the container overload that tests each pending item by a pair of long
        /// values. The container chooses which two values it passes to match.
        /// </summary>
        public bool RemovePendingFetchItems(Func<long, long, bool> match)
        {
            return fetchUnitOfWorkContainer.Remove(match);
        }

        public ISlateDataAccess SlateDataAccess { get; }

        /// <summary>
        /// Model-writing license answer wrapped in a CacheValue built with the value 5000. The
        /// server is reached through CallServerHasModelWritingLicense only when the cache calls its
        /// factory.
        /// </summary>
        private readonly CacheValue<string> haveModelWritingLicenseCache;
        /// <summary>
        /// One license cache per library name, compared case-insensitively, so "Lib1" and "LIB1"
        /// share one entry. Entries are added on first request and never removed here.
        /// </summary>
        private readonly IDictionary<string, CacheValue<string>> haveLibraryLicenseCacheDictionary;
        /// <summary>
        /// Queue length last written by the diagnostic log in OnPropertyChanged, so a length that
        /// has not changed is not logged again.
        /// </summary>
        private int previousMsgQueueLen;
        private readonly Lazy<IUOWLongOperation> uowLongOperation;

        /// <summary>
        /// Builds two separate UnitOfWorkMessageContainer instances. The first receives server
        /// callback messages; the second receives fetched units of work. Passing the same instance
        /// for both would mix the two streams.
        /// </summary>
        public ClientDataAccess() : this(
            new CommunicationExceptionCollection(),
            new UnitOfWorkMessageContainer(),
            new UnitOfWorkMessageContainer())
        {
        }

        /// <summary>
        /// The CommandCollection and the ServerCallback share one exception collection, and the
        /// ServerCallback writes into messages, which the display tick later pumps.
        /// </summary>
        public ClientDataAccess(
            ICommunicationExceptionCollection exceptions,
            IUnitOfWorkMessageContainer messages,
            IUnitOfWorkMessageContainer fetchUnitOfWorkMessages)
            : this(
              exceptions,
              messages,
              fetchUnitOfWorkMessages,
              new CommandCollection(exceptions),
              new ServerCallback(messages, exceptions))
        {
        }

        /// <summary>
        /// The FetchUnitOfWorkContainer gets the same fetchUnitOfWorkMessages that this class
        /// pumps, which links fetching to delivery.
        /// </summary>
        public ClientDataAccess(
            ICommunicationExceptionCollection exceptions,
            IUnitOfWorkMessageContainer messages,
            IUnitOfWorkMessageContainer fetchUnitOfWorkMessages,
            ICommandCollection commands,
            IServerCallback serverCallback)
            : this(
                exceptions,
                messages,
                fetchUnitOfWorkMessages,
                commands,
                serverCallback,
                new FetchUnitOfWorkContainer(exceptions, fetchUnitOfWorkMessages))
        {
        }

        /// <summary>
        /// Only stores collaborators and prepares caches. Nothing contacts the server and no timer
        /// runs until Connect or ConnectClient. SessionId stays -1 until a ping returns a real id.
        /// </summary>
        public ClientDataAccess(
            ICommunicationExceptionCollection exceptions,
            IUnitOfWorkMessageContainer messages,
            IUnitOfWorkMessageContainer fetchUnitOfWorkMessages,
            ICommandCollection commands,
            IServerCallback serverCallback,
            IFetchUnitOfWorkContainer fetchUnitOfWorkContainer)
        {
            SlateDataAccess = new SlateDataAccess(this);

            TimerTickExceptions = exceptions;

            this.messages = messages;
            this.fetchUnitOfWorkMessages = fetchUnitOfWorkMessages;
            this.commands = commands;
            this.serverCallback = serverCallback;
            this.fetchUnitOfWorkContainer = fetchUnitOfWorkContainer;
            // -1 means no session. Connect asserts it is non-negative afterwards, and Dispose puts
            // it back to -1.
            SessionId = -1;
            // The display timer polls on the creating (UI) thread; a client without a UI never starts it.
            uiTimer = new DispatcherTimer();
            jsonUtil = new JsonUtil(null);
            haveModelWritingLicenseCache = new CacheValue<string>(CallServerHasModelWritingLicense, 5000);
            haveLibraryLicenseCacheDictionary = new Dictionary<string, CacheValue<string>>(StringComparer.OrdinalIgnoreCase);
            // The shared long operations the composition exports (UOWLongOperation): an extension's answer
            // (PostExtensionUoW) comes back through the callbacks to the task it made there.
            uowLongOperation = new Lazy<IUOWLongOperation>(() => ServiceProvider.GetService<IUOWLongOperation>());
        }

        /// <summary>
        /// The finalizer path disposes the exception collection and the fetch container and resets
        /// SessionId. It leaves the timers, mutex and proxy untouched, since those are handled only
        /// when disposing is true.
        /// </summary>
        ~ClientDataAccess() => Dispose(false);

        /// <summary>
        /// Handlers are stored on TimerTickExceptions rather than on this class, so the collection
        /// raises the event when it delivers error messages.
        /// </summary>
        public event ErrorMessageReceivedEventHandler ErrorMessageReceived
        {
            add { TimerTickExceptions.ErrorMessageReceived += value; }
            remove { TimerTickExceptions.ErrorMessageReceived -= value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Read only by ClientDiagnosticSource, and only when IsUiLess is true.
        /// </summary>
        public string ScriptingApiOptions { get; set; } = string.Empty;

        /// <summary>
        /// Must be set before ConnectClient. When it is true, no DispatcherTimer is started and
        /// each background tick runs DisplayThreadTimerTick itself.
        /// </summary>
        public bool IsUiLess { get; set; }
        public int SessionId { get; set; }

        /// <summary>
        /// The returned task completes after the next background tick that acquires the mutex, even
        /// when that tick caught an exception. Ticks skipped because the mutex was busy do not
        /// complete it.
        /// </summary>
        public Task GetNextTickTask()
        {
            return nextTickCompletion.Task;
        }

        /// <summary>
        /// The first read resolves IUOWLongOperation from ServiceProvider and caches it. Later
        /// reads return the same instance without another lookup.
        /// </summary>
        public IUOWLongOperation UOWLongOperation
        {
            get { return uowLongOperation.Value; }
        }

        /// <summary>
        /// Calls the server on every read. It returns -1 when there is no proxy or the server
        /// returns no info.
        /// </summary>
        public int ProcId
        {
            get
            {
                int processId = -1;

                if (proxy != null)
                {
                    var serverInfo = proxy.GetServerInfo();

                    if (serverInfo != null)
                    {
                        processId = serverInfo.ProcessId;
                    }
                }

                return processId;
            }
        }

        public string ThermoVersion
        {
            get
            {
                string thermoVersion = string.Empty;
                if (proxy != null)
                {
                    // A separate server call from GetServerInfo, made on each read. It yields an
                    // empty string when disconnected or when the call returns null.
                    var thermoServerInfo = proxy.GetThermoServerVersion();
                    if (thermoServerInfo != null)
                    {
                        thermoVersion = thermoServerInfo.Version;
                    }
                }

                return thermoVersion;
            }
        }

        public string LicenseExpiresIn
        {
            get
            {
                string expiresIn = string.Empty;
                var expiryData = proxy?.GetLicenseExpiryData();
                if (expiryData != null)
                {
                    // Both null and empty map to an empty string, so the property returns the
                    // server text or "" but never null.
                    expiresIn = string.IsNullOrEmpty(expiryData)
                        ? string.Empty
                        : expiryData;
                }
                return expiresIn;
            }
        }

        public string Version
        {
            get
            {
                string version = string.Empty;

                // Like ProcId, this makes a fresh GetServerInfo call on every read rather than
                // caching the answer.
                if (proxy != null)
                {
                    var serverInfo = proxy.GetServerInfo();
                    if (serverInfo != null)
                    {
                        version = serverInfo.Version;
                    }
                }

                return version;
            }
        }

        public int MsgQueueLen
        {
            get
            {
                // Measures the active simulation. If ServerFactory has no active simulation, its
                // two simulation counters add nothing.
                int msgQueueLen = GetMsgQueueLenForSimulation(SimCentral.Client.DataServices.DataModel.ServerFactory.ClientDataModel.ActiveSimulation);
                if (LogUtilities.DiagMsgQueueLen.IsDiagnosticFlagsOn)
                {
                    // Opens a block on the zero to non-zero transition and closes it on the return
                    // to zero. Readings taken while the flag is off leave any open block as it
                    // was.
                    if (msgQueueLen == 0 && this.MessageQueueLengthMeasure != null)
                    {
                        this.MessageQueueLengthMeasure.Dispose();
                        this.MessageQueueLengthMeasure = null;
                    }

                    if (msgQueueLen != 0 && this.MessageQueueLengthMeasure == null)
                    {
                        this.MessageQueueLengthMeasure = LogUtilities.DiagMsgQueueLen.Measure.Block(null, "MsgQueueLen");
                    }
                }

                // Every read updates the counter, including the repeated reads inside
                // OnPropertyChanged and the context logger.
                PerformanceCounters.SetCounterRawValue("MsgQueueLength", msgQueueLen);

                return msgQueueLen;
            }
        }

        /// <summary>
        /// Adds six counters, using zero for any part of the simulation chain that is null. For
        /// example, with 2 pending commands, 1 pending fetch, 0 completed commands, DataModelDelta
        /// 1 and a null sim, the result is 2+1+0+1+0+0 = 4.
        /// </summary>
        public int GetMsgQueueLenForSimulation(ISimulation sim)
        {
            // sum of all messages
            int msgQueueLen =
                commands.Count +
                fetchUnitOfWorkContainer.PendingItemCount +
                commands.CompletedCommandsCount +
                ServerFactory.ClientDataModel.DataModelDelta +
                (sim?.ContainerMonitoring?.PendingProcessingEntitiesCount ?? 0) +
                (sim?.ContainerMonitoring?.DataModelAttributes?.SubscriptionManager?.PendingUpdatesCount ?? 0); ;

            return msgQueueLen;
        }

        public ICommunicationExceptionCollection TimerTickExceptions { get; }

        public bool IsConnectedToServer { get; private set; }

        /// <summary>
        /// Only clears the flag. The timers keep running and the proxy stays open.
        /// </summary>
        public void ForceDisconnectState() => IsConnectedToServer = false;

        /// <summary>
        /// Follows the pattern used by most requests here: the server returns a handle at once, and
        /// the stream arrives later. The returned task completes when OnExportSimObject settles the
        /// source during the display tick. Without a proxy the task is already complete with null.
        /// </summary>
        public Task<Stream> ExportSimObject(
            string ownerName,
            string ownerType,
            long objectId,
            string objectType,
            Dictionary<string, string> options)
        {
            if (proxy != null)
            {
                int handle = proxy.ExportSimObject(ownerName, ownerType, objectId, objectType,
                    options);

                LogUtilities.LogInfo("Command: Export SimObject.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ExportSimObject)", handle);

                TaskCompletionSource<Stream> tsc = new TaskCompletionSource<Stream>();
                // The command collection invokes this with the handle once the server reports it
                // done. The result message is then read from the proxy by that handle.
                AddCommand(handle, cmd =>
                {
                    ClientCallbacks.OnExportSimObject(proxy.GetExportSimObjectMsg(cmd), tsc);
                });
                return tsc.Task;
            }
            return Task.FromResult<Stream>(null);
        }

        /// <summary>
        /// Same handle-and-callback flow as ExportSimObject. When disconnected, the task is already
        /// complete with false.
        /// </summary>
        public Task<bool> ImportSimObject(
            string ownerName,
            string ownerType,
            string objectType,
            long objectId,
            MemoryStream stream)
        {
            if (proxy != null)
            {
                int handle = proxy.ImportSimObject(ownerName, ownerType, objectType,
                    objectId, stream);

                LogUtilities.LogInfo("Command: Import SimObject.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ImportSimObject)", handle);

                TaskCompletionSource<bool> tsc = new TaskCompletionSource<bool>();
                AddCommand(handle, cmd =>
                {
                    ClientCallbacks.OnImportSimObject(proxy.GetImportSimObjectMsg(cmd), tsc);
                });
                return tsc.Task;
            }
            return Task.FromResult<bool>(false);
        }

        /// <summary>
        /// Factory for haveModelWritingLicenseCache. It pings with the EditAppServer license id and
        /// returns the server string for it.
        /// </summary>
        private string CallServerHasModelWritingLicense()
        {
            return PingGetCheckLicense(CalnoRa.Lic.Id.EditAppServer);
        }

        private string CallServerLibraryLicense(string libName)
        {
            return PingGetCheckLibraryLicense(libName);
        }

        /// <summary>
        /// Whether this reaches the server or returns a stored answer is up to CacheValue.
        /// </summary>
        public string ServerHasModelWritingLicense()
        {
            return haveModelWritingLicenseCache.Value;
        }

        /// <summary>
        /// Creates the cache for a library on its first request. The lambda captures libraryName as
        /// first given, so later lookups that differ only in case reuse that spelling in the ping.
        /// </summary>
        public string ServerHasLibraryLicense(string libraryName)
        {
            CacheValue<string> haveLibraryLicenseCache;
            if (!haveLibraryLicenseCacheDictionary.TryGetValue(libraryName, out haveLibraryLicenseCache))
            {
                haveLibraryLicenseCache = new CacheValue<string>(() => CallServerLibraryLicense(libraryName), 5000);
                haveLibraryLicenseCacheDictionary[libraryName] = haveLibraryLicenseCache;
            }
            return haveLibraryLicenseCache.Value;
        }

        /// <summary>
        /// Must be called before ConnectClient: ConnectClient calls OnConnect, and every command
        /// callback dereferences ClientCallbacks.
        /// </summary>
        public void AttachCallbacks(IClientCallbacks newClientCallbacks)
        {
            ClientCallbacks = newClientCallbacks;
        }

        /// <summary>
        /// Converts connection failures into connect exceptions. A FaultException whose code name
        /// is "LicenseError" becomes LicenseErrorConnectException, and other faults are rethrown
        /// unchanged. ServiceNotFoundException is logged and rethrown, and ConnectException passes
        /// through. Anything else is wrapped in UnexpectedConnectException. The catch order
        /// matters: the final Exception handler would otherwise swallow the specific cases.
        /// </summary>
        public void Connect()
        {
            try
            {
                ConnectAsDesktopUIClient();
            }
            catch (FaultException exception)
            {
                if (exception.Code?.Name == "LicenseError")
                {
                    LogUtilities.LogWarning("LicenseError: {0}", exception.Message);
                    throw new LicenseErrorConnectException(exception.Message);
                }
                throw;
            }
            catch (ServiceNotFoundException e)
            {
                LogUtilities.WriteLine(e.Message);
                throw;
            }
            catch (ConnectException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new UnexpectedConnectException(ex);
            }

            // Reached only when no exception escaped, so the session ping must have produced a
            // non-negative id.
            AssertUtilities.IsTrue(SessionId >= 0);
        }

        private void ConnectAsDesktopUIClient()
        {
            // The connector supplies three addresses. The first is the session endpoint, the
            // second is used for the data client and the third is handed to the browse wrapper.
            Tuple<string, string, string> serviceAddresses = ServiceProvider
                .Instance
                .GetService<IServerConnector>()
                .GetServiceAddresses();

            string endPointAddress = serviceAddresses.Item1;
            string browseEndPoint = serviceAddresses.Item2;
            string healthEndpointUrl = serviceAddresses.Item3;

            // An address containing "net.pipe" selects a named-pipe binding; any other address
            // gets the other self-hosted binding.
            var simSessionBinding = CoreServicesSupport.GetBindingAsSelfHosted(endPointAddress.Contains("net.pipe"));

            SimSessionServiceReferenceProxyObject simSessionClient = new SimSessionServiceReferenceProxyObject(
                simSessionBinding,
                new EndpointAddress(endPointAddress));

            // Reuses the session binding so the data endpoint uses the same transport settings as
            // the session.
            ASBDataProxyV2Wrapper dataClientWrapper = new ASBDataProxyV2Wrapper(
                simSessionBinding, // used for the Dataendpoint as well to be consistent
                new EndpointAddress(browseEndPoint));

            BrowseHierarchiesProxyWrapper browseClientWrapper = new BrowseHierarchiesProxyWrapper(healthEndpointUrl);

            // Sends a diagnostic source only for UI-less clients. For a desktop client
            // ClientDiagnosticSource returns empty and no call is made.
            SimSessionClientDiagnostic(simSessionClient);

            // The first Ping returns the session id. Any value of 0 or more counts as connected.
            this.SessionId = PingGetSessionId(simSessionClient);
            this.IsConnectedToServer = this.SessionId >= 0;

            LogUtilities.WriteLine("-- ConnectAsDesktopUIClient -- ");

            // IBrowseClient is set before ConnectClient, but IDataClient only after it. During
            // OnConnect, IDataClient therefore still holds its earlier value, which is null on the
            // first connection.
            IBrowseClient = browseClientWrapper;
            ConnectClient(simSessionClient);
            IDataClient = new IDataClientV2(dataClientWrapper);
        }

        private void SimSessionClientDiagnostic(SimSessionServiceReferenceProxyObject simSessionClient)
        {
            var diagSource = ClientDiagnosticSource();
            if (string.IsNullOrEmpty(diagSource))
                return;

            simSessionClient.Diagnostics(diagSource);
        }

        /// <summary>
        /// For example: a desktop client gives "", a UI-less client with options "x" gives
        /// "InitializeForScripting|x", and a UI-less client with no options gives
        /// "InitializeForTestHarness".
        /// </summary>
        private string ClientDiagnosticSource() =>
            IsUiLess == false
                ? string.Empty
                : !string.IsNullOrEmpty(ScriptingApiOptions)
                    ? "InitializeForScripting|" + ScriptingApiOptions
                    : "InitializeForTestHarness";

        /// <summary>
        /// Attaches a session and starts polling. It can take any ISimSession, not only the one
        /// built by ConnectAsDesktopUIClient. Any current connection is torn down first. The proxy
        /// is then handed to the three collaborators that poll it, OnConnect is raised, and the
        /// next-tick source and timers are created.
        /// </summary>
        public void ConnectClient(ISimSession client)
        {
            LogUtilities.WriteLine("entering ConnectClient()");

            AssertUtilities.IsNotNull(client);

            // cleanup the previous connection.
            if (proxy != null)
            {
                Disconnect();
            }

            proxy = client;

            // Commands, server callback and fetch container each call the proxy themselves during
            // RunStep, so all three must see the new session before the timer starts.
            commands.Proxy = proxy;
            serverCallback.Proxy = proxy;
            fetchUnitOfWorkContainer.Proxy = proxy;

            ClientCallbacks.OnConnect();

            // Created before the timer so the first tick always has a source to complete.
            nextTickCompletion = new TaskCompletionSource<object>();

            // Due time and period are both the poll interval, so the first tick comes one interval
            // after connecting. For example, at 200 ms the ticks fall at 200, 400 and 600 ms.
            this.backgroundTimer = new Timer(this.BackgroundTimerTick, null, TimeSpan.FromMilliseconds(ServerPollingTimeInMilliSec), TimeSpan.FromMilliseconds(ServerPollingTimeInMilliSec));
            this.backgroundTimerMutex = new Mutex(false);
            if (!IsUiLess)
            {
                // Launch timer on UI thread
                this.uiTimer.Interval = TimeSpan.FromMilliseconds(ServerPollingTimeInMilliSec);
                // Disconnect, which runs at the start of any reconnect, removes this handler, so
                // it is never attached twice.
                this.uiTimer.Tick += this.DisplayThreadTimerTick;
                this.uiTimer.Start();
            }

            LogUtilities.WriteLine("leaving ConnectClient()");
        }

        /// <summary>Tell the server that it's ok to clear out completion reports of the specified unit of work.</summary>
        /// <param name="handle">Unit of work handle passed by the client on UpdateUnitOfWork() calls.</param>
        public void ClearUnitOfWorkResults(int handle)
        {
            // Does nothing when disconnected.
            proxy?.ClearUnitOfWorkResults(handle);
        }

        /// <summary>
        /// Runs even when no proxy was ever attached; only the server part is skipped then. The
        /// sequence is: stop polling and take the mutex, close each open sim and tell the server,
        /// close the channel, raise OnDisconnect, release the mutex, stop both timers, drop
        /// subscriptions and flush the log.
        /// </summary>
        public void Disconnect()
        {
            ProcessPreDisconnect();

            if (proxy != null)
            {
                // Taken before proxy is cleared. It is null when the proxy is not this concrete
                // type, as with an injected ISimSession, and then CloseSimSession does nothing.
                var simSession = proxy as SimSessionServiceReferenceProxyObject;

                LogUtilities.LogInfo("before this.proxy.DisconnectClient()");
                try
                {
                    // Clean all sims from the model
                    foreach (var sim in ServerFactory.ClientDataModel.OpenSims)
                    {
                        // A CommunicationException from any sim ends the loop and also skips
                        // DisconnectClient, because both sit in the same try.
                        sim.Close(false);
                    }

                    proxy.DisconnectClient();
                }
                catch (CommunicationException)
                {
                }

                LogUtilities.LogInfo("after this.proxy.DisconnectClient()");

                CloseSimSession(simSession);

                ClientCallbacks.OnDisconnect();
                proxy = null;
            }

            backgroundTimerMutex?.ReleaseMutex();

            uiTimer.Stop();
            uiTimer.Tick -= this.DisplayThreadTimerTick;

            // The timer was already disposed in ProcessPreDisconnect. Clearing the reference here
            // lets the next ConnectClient build a new one and keeps Dispose from touching the old
            // one.
            if (backgroundTimer != null)
            {
                backgroundTimer.Dispose();
                backgroundTimer = null;
            }

            // Runs after the simulations are closed. The repository, template and slate monitors
            // are disposed and cleared first, then each open simulation's data connections are
            // dropped, and communication errors are swallowed.
            DeleteSubscription();

            ProcessPostDisconnect();
        }

        private static void DeleteSubscription()
        {
            try
            {
                DeleteRepositoryMonitorSubscription();

                foreach (var sim in ServerFactory.ClientDataModel.OpenSims)
                {
                     sim.ContainerMonitoring.DisconnectIBrowseIDataconnection(ServerFactory.ClientDataModel);
                }
            }
            catch (CommunicationException)
            {
            }
        }

        /// <summary>
        /// Each monitor is disposed and then nulled, so the method can run repeatedly and
        /// ListSlates can install a fresh repository monitor after a reconnect.
        /// </summary>
        private static void DeleteRepositoryMonitorSubscription()
        {
            if (ServerFactory.ClientDataModel.RepositoryMonitor != null)
            {
                ServerFactory.ClientDataModel.RepositoryMonitor.Dispose();
                ServerFactory.ClientDataModel.RepositoryMonitor = null;
            }

            if (ServerFactory.ClientDataModel.SimulationTemplates.Monitor != null)
            {
                ServerFactory.ClientDataModel.SimulationTemplates.Monitor.Dispose();
                ServerFactory.ClientDataModel.SimulationTemplates.Monitor = null;
            }

            foreach (var slate in ServerFactory.ClientDataModel.SlatesList)
            {
                if (slate.Monitor != null)
                {
                    slate.Monitor.Dispose();
                    slate.Monitor = null;
                }
            }
        }

        /// <summary>
        /// Tries a graceful close first and falls back to Abort when the channel reports a
        /// communication error. A null session is ignored.
        /// </summary>
        private static void CloseSimSession(SimSessionServiceReferenceProxyObject simSession)
        {
            if (simSession != null)
            {
                LogUtilities.WriteLine("before simSession.Close()");
                try
                {
                    simSession.Close();
                }
                catch (CommunicationException)
                {
                    // Abort the service host
                    simSession.Abort();
                }

                LogUtilities.WriteLine("after simSession.Close()");
            }
        }

        private void ProcessPreDisconnect()
        {
            LogUtilities.LogSeparatorLine();
            LogUtilities.WriteLine("entering ClientDataAccess.ProcessPreDisconnect()");

            // The null-conditional lets disconnect proceed when no IServerConnector is registered.
            ServiceProvider.Instance.GetService<IServerConnector>()?.Disconnect();

            LogUtilities.WriteLine("calling backgroundTimer.Dispose()");
            // Disposing a Timer prevents new callbacks but does not wait for one already in
            // progress.
            backgroundTimer?.Dispose();

            // A tick already polling finishes first, and no other polls while the session is told
            // to disconnect: the poll and DisconnectClient share the channel, whose replies Mono's
            // WCF would otherwise mix. Disconnect releases it.
            backgroundTimerMutex?.WaitOne();
        }

        /// <summary>
        /// Flushes the log so a disconnect followed by process exit still keeps its trace.
        /// </summary>
        private static void ProcessPostDisconnect()
        {
            LogUtilities.WriteLine("leaving ClientDataAccess.ProcessPostDisconnect()");
            LogUtilities.LogSeparatorLine();

            LogUtilities.Flush();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Exports the current library</summary>
        public Task ExportLibrary(string libraryName, string exportFileWithPathAndExtension)
        {
            if (proxy != null)
            {
                var tcs = new TaskCompletionSource<bool>();

                int handle = proxy.ExportLibrary(libraryName, Path.GetExtension(exportFileWithPathAndExtension));

                LogUtilities.LogInfo("Command: Export Library.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ExportLibrary)", handle);

                AddCommand(handle, cmd=>ClientCallbacks.OnExportLibrary(proxy.GetExportLibraryMsg(cmd), exportFileWithPathAndExtension, tcs));
                return tcs.Task;
            }
            return Task.FromResult<Stream>(null);
        }

        /// <summary>Exports the current library as a Stream</summary>
        public Task<Stream> ExportLibrary(string libraryName)
        {
            if (proxy != null)
            {
                int handle = proxy.ExportLibrary(libraryName, ".libx");

                LogUtilities.LogInfo("Command: Export Library.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ExportLibrary)", handle);

                TaskCompletionSource<Stream> tsc = new TaskCompletionSource<Stream>();
                AddCommand(handle, cmd => ClientCallbacks.OnExportLibrary(proxy.GetExportLibraryMsg(cmd), tsc));
                return tsc.Task;
            }
            return Task.FromResult<Stream>(null);
        }

        /// <summary>
        /// Only queues the key; no server call happens here. The fetch container calls the server
        /// on its background RunStep, and the results reach OnFetchUnitOfWork through
        /// fetchUnitOfWorkMessages on a display tick.
        /// </summary>
        public void FetchUnitOfWork(PrimaryKey primaryKey)
        {
            fetchUnitOfWorkContainer.Add(primaryKey);
        }

        public void FetchUnitOfWork(ISimObject simObject)
        {
            // The diagnostic line reads simObject.SimName, so a null simObject fails here when the
            // flag is on.
            if (LogUtilities.DiagBenchmarkNoisy.IsDiagnosticFlagsOn)
                LogUtilities.DiagBenchmarkNoisy.LogInfo("DiagBenchmarkNoisy - FetchUnitOfWork: {0}", simObject.SimName);

            fetchUnitOfWorkContainer.Add(simObject);
        }

        public void ReleaseUnitOfWork(PrimaryKey primaryKey)
        {
            // Releases by the key's OriginalKey text. The ISimObject overload instead identifies
            // the item by namespace, top object id and object id.
            proxy?.ReleaseUnitOfWorkName(primaryKey.OriginalKey);
        }

        public void ReleaseUnitOfWork(ISimObject simObject)
        {
            proxy?.ReleaseUnitOfWorkHandle(
                simObject.PrimaryKeyInfo.Namespace,
                simObject.TopObjectId,
                simObject.ObjectId);
        }

        #region ISlateDataAccess

        /// <summary>
        /// Uses no proxy and no command. A browse monitor on the repository is created and stored
        /// as RepositoryMonitor, which DeleteRepositoryMonitorSubscription disposes on disconnect.
        /// </summary>
        public void ListSlates()
        {
            var monitor = IDataAndIBrowseAttributes.BrowseRepositoryAttributes.GetIBrowse("SlateName", "UOMSlateList", "");
            ServerFactory.ClientDataModel.RepositoryMonitor = monitor;
            IDataAndIBrowseAttributes.BrowseRepositoryAttributes.SetupRepositoryMonitor(monitor);
        }

        #endregion

        #region IRoleDataAccess

        public void ListRoles()
        {
            if (proxy != null)
            {
                int handle = proxy.ListRoleInfo();

                LogUtilities.LogInfo("Command: List Roles.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ListRoles)", handle);

                // The role list arrives through OnListRoles on a display tick. If disconnected, no
                // request is made and no callback follows.
                AddCommand(handle, cmd => ClientCallbacks.OnListRoles(proxy.GetRoleInfo(cmd)));
            }
        }

        #endregion

        #region ILibraryDataAccess and ISimulationDataAccess

        /// <summary>
        /// Starts six listing requests along three routes. Slates use a browse monitor. Filters,
        /// components and libraries go through the fetch container. Roles and variable types are
        /// commands. The final notification lets bound views read the new queue length straight
        /// away.
        /// </summary>
        public void OnApplicationLoad()
        {
            ListSlates();
            ListRoles();
            ListFilters();
            ListComponents();
            ListLibraries();
            ListVariableTypes();

            this.OnPropertyChanged(nameof(ClientDataAccess.MsgQueueLen));
        }

        public void ListLibraries()
        {
            // A key with only the Lib namespace and no name asks for the whole library list.
            // Components, filters and sims use the same pattern with their own namespaces.
            var key = new PrimaryKey(PrimaryKey.KeyNamespace.Lib);
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - ListLibraries: {0}", key.FullName);

            FetchUnitOfWork(key);
        }

        private void ListComponents()
        {
            var key = new PrimaryKey(PrimaryKey.KeyNamespace.Comp);
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - ListComponents: {0}", key.FullName);

            FetchUnitOfWork(key);
        }

        private void ListFilters()
        {
            var key = new PrimaryKey(PrimaryKey.KeyNamespace.Filter);
            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - ListFilters: {0}", key.FullName);

            FetchUnitOfWork(key);
        }

        public void ListVariableTypes()
        {
            if (proxy != null)
            {
                int handle = proxy.ListVariableTypes();

                LogUtilities.LogInfo("Command: List Variable Types.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ListVariableTypes)", handle);

                // Variable types arrive through OnListVariableTypes when the command completes. If
                // disconnected, the request is skipped.
                AddCommand(handle, cmd =>
                    ClientCallbacks.OnListVariableTypes(proxy.GetVariableTypes(cmd)));
            }
        }

        #endregion

        /// <summary>
        /// Always raises PropertyChanged. With client command logging on and a changed MsgQueueLen,
        /// it also logs a breakdown that lists only the non-zero parts. For example, with 3 pending
        /// commands and 1 pending fetch: "MsgQueueLen: 4.  Pending cmds: 3, UOW tbp: 1, ". The
        /// breakdown also shows the UI-side fetch message count, which GetMsgQueueLenForSimulation
        /// does not add in.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

            if (!LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                return;

            if (propertyName != nameof(ClientDataAccess.MsgQueueLen))
                return;

            // Compared against the last logged value, so a steady queue is logged once rather than
            // on every 200 ms tick.
            if (previousMsgQueueLen == this.MsgQueueLen)
                return;

            StringBuilder sb = new StringBuilder();
            if (fetchUnitOfWorkMessages.Count() > 0)
            {
                sb.Append("UOW tbp UI: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", fetchUnitOfWorkMessages.Count());
                sb.Append(", ");
            }

            if (commands.Count > 0)
            {
                sb.Append("Pending cmds: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", commands.Count);
                sb.Append(", ");
            }

            if (fetchUnitOfWorkContainer.PendingItemCount > 0)
            {
                sb.Append("UOW tbp: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", fetchUnitOfWorkContainer.PendingItemCount);
                sb.Append(", ");
            }

            if (commands.CompletedCommandsCount > 0)
            {
                sb.Append("Completed cmds: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", commands.CompletedCommandsCount);
                sb.Append(", ");
            }

            // Look for non-zero for each of the DataModel counters that we read

            if (ServerFactory.ClientDataModel.DataModelDelta > 0)
            {
                sb.Append("DataModelDelta: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", ServerFactory.ClientDataModel.DataModelDelta);
                sb.Append(", ");
            }

            var activeSim = ServerFactory.ClientDataModel.ActiveSimulation;
            // With no active simulation the lifted comparison null > 0 is false, so both
            // simulation lines are skipped.
            if (activeSim?.ContainerMonitoring.PendingProcessingEntitiesCount > 0)
            {
                sb.Append("PendingProcessingEntitiesCount: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", activeSim.ContainerMonitoring.PendingProcessingEntitiesCount);
                sb.Append(", ");
            }

            if (activeSim?.ContainerMonitoring.DataModelAttributes.SubscriptionManager.PendingUpdatesCount > 0)
            {
                sb.Append("PendingUpdatesCount: ");
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", activeSim.ContainerMonitoring.DataModelAttributes.SubscriptionManager.PendingUpdatesCount);
                sb.Append(", ");
            }

            LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - MsgQueueLen: {0}.  {1}", this.MsgQueueLen, sb);

            previousMsgQueueLen = this.MsgQueueLen;
        }

        /// <summary>Starts the copy process on the server</summary>
        /// <param name="work">Pass in the UnitOfWork with all the details needed to initiate the copy 
        /// process.</param>
        public void CopySimObject(UnitOfWorkMsg work)
        {
            if (proxy != null)
            {
                try
                {
                    int handle = proxy.CopySimObject(work);
                    LogUtilities.LogInfo("Command: Copy.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, Copy)", handle);

                    AddCommand(handle, cmd =>
                        ClientCallbacks.OnCopySimObject(proxy.GetCopySimObjectHandle(cmd)));
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                }
            }
        }

        /// <summary>
        /// Returns null at once when disconnected. Otherwise the copied data dictionary is read
        /// from the proxy inside the command callback and becomes the task result.
        /// </summary>
        public Task<Dictionary<string, string>> CopyRecords(UnitOfWorkMsg work)
        {
            if (proxy == null)
                return Task.FromResult<Dictionary<string, string>>(null);

            var tcs = new TaskCompletionSource<Dictionary<string, string>>();

            try
            {
                int handle = proxy.CopyRecords(work);
                LogUtilities.LogInfo("Command: Copy Records.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, CopyRecords)", handle);

                AddCommand(handle, _ => tcs.SetResult(proxy.GetCopyRecordsMsg(handle).CopiedData));
            }
            catch (CommunicationObjectFaultedException ex)
            {
                LogUtilities.LogError(ex);
                OnCommunicationException(ex);
            }

            return tcs.Task;
        }

        /// <summary>
        /// The work is stamped with the local OS user name before sending. On completion the server
        /// handle is cleared first, and then the task completes with true.
        /// </summary>
        public Task PasteRecords(UnitOfWorkMsg work)
        {
            var tcs = new TaskCompletionSource<bool>();
            if (proxy != null)
            {
                try
                {
                    work.UserName = Environment.UserName;
                    int handle = proxy.PasteRecords(work);
                    LogUtilities.LogInfo("Command: Paste Records.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, PasteRecords)", handle);

                    AddCommand(handle, cmd =>
                    {
                        proxy.ClearCommandHandle(cmd);
                        tcs.SetResult(true);
                    });
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                }
            }
            return tcs.Task;

        }

        /// <summary>
        /// The server call is synchronous; the task only wraps its answer. Without a proxy the
        /// result is null.
        /// </summary>
        public Task<string> GetVariablesForSpecSet(string simName, int specSet)
        {
            if (proxy != null)
            {
                var tcs = new TaskCompletionSource<string>();
                try
                {
                    tcs.SetResult(proxy.GetVariablesForSpecSet(simName, specSet));
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                }

                return tcs.Task;
            }
            return Task.FromResult<string>(null);
        }

        /// <summary>
        /// Same as RemovePendingFetchItem, but the success flag is discarded.
        /// </summary>
        public void RemoveFetchedItem(PrimaryKey primaryKey)
        {
            fetchUnitOfWorkContainer.Remove(primaryKey);
        }

        public void CreateRole()
        {
            // The namespace text is the enum member name plus a colon, here "Role:". The new item
            // has no name and an empty string map.
            var uow = new UnitOfWorkMsg
            {
                Namespace = $"{PrimaryKey.KeyNamespace.Role}:",
                NameKey = null,
                ItemType = "UserRole",
                NewItems = new[]
                {
                    new ItemMsg {
                       Name = null,
                       ItemType = "UserRole" }
                }
            };

            uow.NewItems[0].Strings = new Dictionary<string, string>();
            UpdateUnitOfWork(uow);
        }

        public void RenameRole(string name, string newName, string clientId)
        {
            var uow = new UnitOfWorkMsg
            {
                Namespace = $"{PrimaryKey.KeyNamespace.Role}:",
                NameKey = null,
                ItemType = "UserRole",
                DirtyItems = new[]
                {
                    new ItemMsg {
                       Name = name,
                       ItemType = "UserRole" }
                }
            };

            // The "Rename" and "ClientID" keys tell the server this dirty item is a rename and
            // which client asked for it.
            uow.DirtyItems[0].Strings = new Dictionary<string, string>
            {
                { "Rename", newName },
                { "ClientID", clientId }
            };
            UpdateUnitOfWork(uow);
        }

        /// <summary>
        /// The payload is chosen by the runtime type name of value. A string goes into Strings,
        /// with field "Name" turned into the "Rename" key that RenameRole also uses. A bool goes
        /// into Bools. Any other type sends the dirty item with no values. For example,
        /// ("Op","Name","Op2") sends Strings {Rename: Op2}, and ("Op","Enabled",true) sends Bools
        /// {Enabled: true}. A null value throws at GetType.
        /// </summary>
        public void UpdateRole(string roleName, string fieldName, object value)
        {
            var uow = new UnitOfWorkMsg
            {
                Namespace = $"{PrimaryKey.KeyNamespace.Role}:",
                NameKey = null,
                ItemType = "UserRole",
                DirtyItems = new[]
                {
                    new ItemMsg {
                       Name = roleName,
                       ItemType = "UserRole",
                       ObjectRevision = 1}
                }
            };

            switch (value.GetType().Name)
            {
                case "String":
                    var v = (string)value;
                    uow.DirtyItems[0].Strings = fieldName == "Name"
                        ? new Dictionary<string, string>() { { "Rename", v } }
                        : new Dictionary<string, string>() { { fieldName, v } };
                    break;
                case "Boolean":
                    uow.DirtyItems[0].Bools = new Dictionary<string, bool>() { { fieldName, (bool)value } };
                    break;
            }

            UpdateUnitOfWork(uow);
        }

        /// <summary>
        /// One removed item per name, materialised with ToArray. An empty sequence still sends a
        /// unit of work with an empty RemovedItems array.
        /// </summary>
        public void DeleteRoles(IEnumerable<string> names)
        {
            var uow = new UnitOfWorkMsg
            {
                Namespace = $"{PrimaryKey.KeyNamespace.Role}:",
                NameKey = null,
                ItemType = "UserRole",
                RemovedItems = names.Select(n => new ItemMsg
                {
                    Name = n,
                    ItemType = "UserRole"
                }).ToArray()
            };

            UpdateUnitOfWork(uow);
        }

        #region Updating UnitOfWork

        /// <summary>
        /// Three outcomes: no proxy gives an already completed task; a faulted channel queues the
        /// error, stops polling and returns a faulted task; otherwise the task completes after
        /// OnUpdateUnitOfWork runs for this handle on a display tick.
        /// </summary>
        public Task UpdateUnitOfWork(UnitOfWorkMsg work)
        {
            if (proxy != null)
            {
                if (LogUtilities.IsDebugEnabled)
                {
                    LogHelper.LogDebug(work, "Sending Unit Of Work:");
                    LogHelper.LogDebug(work, RecordCommandInfoForLog(work));
                }

                try
                {
                    return UpdateUnitOfWorkOnServer(work);
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                    return Task.FromException(ex);
                }

            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// This Method is used to update Undo/Redo situation with client Id
        /// </summary>
        public Task<bool> UpdateUndoRedo(UnitOfWorkMsg work)
        {
            if (proxy != null)
            {
                try
                {
                    var tcs = new TaskCompletionSource<bool>();
                    var handle = proxy.UpdateUndoRedo(work);

                    LogUtilities.LogInfo("Command: Update Undo Redo.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, UpdateUndoRedo)", handle);

                    AddCommand(handle, _ => {
                        ClientCallbacks.OnUpdateUndoRedo(handle);
                        tcs.SetResult(true);
                    });
                    return tcs.Task;
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                    return Task.FromException<bool>(ex);
                }
            }
            return Task.FromResult<bool>(false);
        }

        /// <summary>
        /// Skips debug logging and the fault handling of UpdateUnitOfWork and discards the
        /// completion task. A CommunicationObjectFaultedException therefore reaches the caller.
        /// </summary>
        public void UpdateUnitOfWorkWithoutLogMessage(UnitOfWorkMsg work)
        {
            if (proxy != null)
            {
                UpdateUnitOfWorkOnServer(work);
            }
        }

        /// <summary>
        /// Callers must check proxy first. The handle the server returns here is the one
        /// OnUpdateUnitOfWork later receives, and the one ClearUnitOfWorkResults expects.
        /// </summary>
        private Task UpdateUnitOfWorkOnServer(UnitOfWorkMsg work)
        {
            var tcs = new TaskCompletionSource<bool>();
            AssertUtilities.IsNotNull(proxy);

            // Overwrites any user name the caller set with the local OS account name.
            work.UserName = Environment.UserName;
            var handle = proxy.UpdateUnitOfWork(work);
            LogUtilities.LogInfo("Command: Update UnitOfWork On Server.");
            LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, UpdateUnitOfWorkOnServer)", handle);

            AddCommand(handle, _ => {
                ClientCallbacks.OnUpdateUnitOfWork(handle);
                tcs.SetResult(true);
            });
            return tcs.Task;
        }

        /// <summary>
        /// Builds a string containing information about the commands in the unit of work message.
        /// </summary>
        private string RecordCommandInfoForLog(UnitOfWorkMsg work)
        {
            if (work == null)
                return "UOW is null";

            return UnitOfWorkMsgHelper.GetUnitOfWorkMsgInString(work);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The exception collection and fetch container are disposed on both paths. Only an
        /// explicit Dispose stops the timers, takes the mutex so no tick is polling, and
        /// disconnects and closes the session before releasing the mutex. SessionId returns to -1
        /// in every case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                this.TimerTickExceptions.Dispose();
                this.fetchUnitOfWorkContainer.Dispose();

                if (disposing)
                {
                    if (backgroundTimer != null)
                        backgroundTimer.Dispose();

                    // As in Disconnect: no poll shares the channel with DisconnectClient.
                    backgroundTimerMutex?.WaitOne();

                    if (uiTimer != null)
                    {
                        uiTimer.Stop();
                        uiTimer.Tick -= this.DisplayThreadTimerTick;
                    }

                    if (proxy != null)
                    {
                        // Unlike Disconnect, this call is not wrapped in a CommunicationException
                        // handler, and open sims are not closed first.
                        proxy.DisconnectClient();

                        CloseSimSession(proxy as SimSessionServiceReferenceProxyObject);
                        proxy = null;
                    }

                    backgroundTimerMutex?.ReleaseMutex();
                    disposed = true;
                }
                SessionId = -1;
            }
        }

        /// <summary>
        /// Call whenever you need the ClientDataAccess to change the state of any state
        /// shared with the non-UI thread when processing background messages.
        ///
        /// Ex: calling the SimSession->UpdateUnitOfWork() is hapenning on the non UI thread.
        /// </summary>
        protected void DisplayThreadTimerTick(object state, EventArgs args)
        {
            try
            {
                using (LogUtilities.DiagCommunication.Measure.Block(null, "Display Timer"))
                {
                    this.TriggerMsgQueueLenEvaluation();

                    // Update the UI with client callbacks
                    this.messages.PumpMessagesToUiThread(ClientCallbacks);
                    this.fetchUnitOfWorkMessages.PumpMessagesToUiThread(ClientCallbacks.OnFetchUnitOfWork);
                    // This is where every AddCommand callback runs, so ClientCallbacks methods and
                    // the task completions they trigger happen on this thread.
                    commands.ProcessCompletedCommands();

                    // Move Async Exceptions to the Ui Thread.
                    this.TimerTickExceptions.MoveExceptionsToUiThread();
                    this.TimerTickExceptions.MoveAllErrorMessagesToUiThread();
                }
            }
            catch (Exception e)
            {
                LogUtilities.LogInfo(e.StackTrace);
                LogUtilities.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Event to update MsgQueueLen.
        /// This event raises our MsqQueueLen change, notifying our models
        /// that they can query us for our updated MsgQueueLen.
        /// </summary>
        private void TriggerMsgQueueLenEvaluation()
        {
            this.OnPropertyChanged(nameof(ClientDataAccess.MsgQueueLen));
        }

        /// <summary>
        /// Polls the server. It exits early with an error log when there is no proxy or after a
        /// communication failure; at the default interval that log repeats every 200 ms. Exceptions
        /// are sorted by type: communication errors, direct or inside an AggregateException, stop
        /// polling; disposed objects are only logged; anything else is queued as unexpected.
        /// </summary>
        protected void BackgroundTimerTick(object state)
        {
            if (this.proxy == null || this.isShutdownRequested)
            {
                LogUtilities.LogError(
                    $"Proxy = {(this.proxy == null ? "NULL" : "NotNull")} ; isShutdownRequested = {this.isShutdownRequested}");
                return;
            }

            // Waits at most 10 ms. A tick that finds the mutex held, by a slow earlier tick or by
            // a disconnect, is skipped rather than queued behind it.
            if (this.backgroundTimerMutex.WaitOne(10))
            {
                try
                {
                    using (LogUtilities.DiagCommunication.Measure.Block(null, "Communication Timer"))
                    {
                        LogWarningIfCommunicationIsNotOpen();
                        PingCheckApplicationMessage(proxy);
                        commands.RunStep();
                        fetchUnitOfWorkContainer.RunStep();
                        serverCallback.RunStep();
                        if (IsUiLess)
                        {
                            // In UI-less mode the display work runs here under the same mutex, so
                            // message pumping never overlaps with polling.
                            DisplayThreadTimerTick(null, null);
                        }
                    }
                }
                catch (AggregateException aex)
                {
                    OnAggregateException(aex);
                }
                catch (CommunicationException cex)
                {
                    OnCommunicationException(cex);
                }
                catch (ObjectDisposedException ode)
                {
                    OnObjectDisposedException(ode);
                }
                catch (Exception ex)
                {
                    OnGeneralException(ex);
                }
                finally
                {
                    // The source is swapped before the old one completes. That way a continuation
                    // that immediately calls GetNextTickTask receives the fresh, pending task
                    // instead of the one just finished.
                    var currentCompletion = this.nextTickCompletion;
                    this.nextTickCompletion = new TaskCompletionSource<object>();
                    currentCompletion.SetResult(null);

                    this.backgroundTimerMutex.ReleaseMutex();
                }
            }
            else
            {
                LogUtilities.LogDebug("BackgroundTimerTick is skipped as previous one is still running");
            }
        }

        private void LogWarningIfCommunicationIsNotOpen()
        {
            // A proxy that is not a WCF channel, such as an injected ISimSession, gives null and
            // no warning.
            var channel = proxy as IClientChannel;
            if (channel != null && channel.State != CommunicationState.Opened)
            {
                LogUtilities.LogWarning("ClientDataAccess : simSession.State = " + channel.State);
            }
        }

        /// <summary>
        /// Queues the error as unexpected but leaves isShutdownRequested alone, so polling
        /// continues.
        /// </summary>
        private void OnGeneralException(Exception ex)
        {
            EnqueueTimerTickException(new UnexpectedTimerTickException(ex));
        }

        /// <summary>
        /// Only logged: nothing is queued for the UI and polling continues.
        /// </summary>
        private static void OnObjectDisposedException(ObjectDisposedException ex)
        {
            LogUtilities.WriteLine("Proxy is disposed:" + ex.Message);
        }

        private void OnAggregateException(AggregateException ae)
        {
            // Only the first CommunicationException among the inner exceptions is handled. An
            // aggregate with none is neither logged nor queued.
            var ce = ae.InnerExceptions.OfType<CommunicationException>().FirstOrDefault();
            if (ce != null)
            {
                OnCommunicationException(ce);
            }
        }

        private static void OutputCallerMethod(string description)
        {
            // Frame 0 is this method and frame 1 is OnCommunicationException, so frame 2 is
            // whoever reported the error, such as BackgroundTimerTick or UpdateUnitOfWork.
            MethodBase caller = new StackTrace().GetFrame(2).GetMethod();
            LogUtilities.WriteLine("{0:HH:mm:ss.ffff} - {1}({2})", DateTime.Now, description, caller.Name);
        }

        /// <summary>
        /// Reached from both the polling thread and request methods. Either way, all further
        /// background polling stops. A FaultException with code name "ApplicationState" is queued
        /// as ApplicationStateException with the server message. Every other communication error is
        /// queued as ServiceCommunicationException.
        /// </summary>
        private void OnCommunicationException(CommunicationException exception)
        {
            OutputCallerMethod(nameof(this.OnCommunicationException));
            LogUtilities.LogError("Start display exception info (OnCommunicationException())");

            this.isShutdownRequested = true;
            LogUtilities.LogError(exception, "stopping the timer tick due to a communication error");

            LogUtilities.LogError("End display exception info (OnCommunicationException())");

            if (exception is FaultException fe && fe.Code.Name == "ApplicationState")
            {
                EnqueueTimerTickException(new Exceptions.ApplicationStateException(fe.Message));
                return;
            }

            EnqueueTimerTickException(new ServiceCommunicationException(exception));
        }

        private void EnqueueTimerTickException(TimerTickException timerTickException)
        {
            TimerTickExceptions.Add(timerTickException);
        }

        #endregion

        #region IClientDataAccess PingGetCheckLicense and PingGetCheckLibraryLicense

        public string PingGetCheckLicense(CalnoRa.Lic.Id licId)
        {
            // Uses whatever proxy is current and makes a synchronous server round trip.
            return PingGetCheckLicense(proxy, licId);
        }

        public string PingGetCheckLibraryLicense(string libName)
        {
            return PingGetCheckLibraryLicense(proxy, libName);
        }

        #endregion

        #region IClientDataAccess RequestDirectAccess

        /// <summary>
        /// Requests direct data access to the specified platform
        /// </summary>
        /// <param name="request">JSON formatted request for direct access</param>
        /// <returns>A JSON formatted response to the request</returns>
        public async Task<string> RequestDirectAccess(string request)
        {
            return await proxy.RequestDirectAccess(request).ConfigureAwait(false);
        }

        #endregion

        #region Command

        /// <summary>
        /// The callback later receives the same handle, so result getters can use either the
        /// argument or the captured value.
        /// </summary>
        private void AddCommand(int handle, Action<int> callback)
        {
            commands.Add(handle, callback);
        }

        /// <summary>
        /// Bundles callback and status into one Tuple for the command collection's status-aware
        /// overload.
        /// </summary>
        private void AddCommand(int handle, Action<int> callback, IStatus status)
        {
            var callbackMap = new Tuple<Action<int>, IStatus>(callback, status);
            commands.Add(handle, callbackMap);
        }

        #endregion

        #region Ping APIs

        /// <summary>
        /// Sends {"CheckLicense": [licId]} and expects a JSON object keyed by the id's integer
        /// value as invariant text. For example, an id whose value is 7 is looked up as property
        /// "7". A missing property makes GetProperty throw KeyNotFoundException, and a non-string
        /// value makes GetString throw.
        /// </summary>
        private string PingGetCheckLicense(ISimSession simSession, CalnoRa.Lic.Id licId)
        {
            var ping = new Dictionary<string, object>
            {
                { "CheckLicense", new[] { licId } }
            };
            var propValue = JsonDocument.Parse(PingSimSession(simSession, ping)).RootElement;
            propValue = propValue.GetProperty(((int)licId).ToString(CultureInfo.InvariantCulture));
            return propValue.GetString();
        }

        private string PingGetCheckLibraryLicense(ISimSession simSession, string libName)
        {
            var ping = new Dictionary<string, object>
            {
                { "CheckLibraryLicense", new[] { libName } }
            };
            var propValue = JsonDocument.Parse(PingSimSession(simSession, ping)).RootElement;
            // JsonElement.GetProperty matches names case-sensitively, so the response key must
            // match libName exactly, even though the cache dictionary ignores case.
            propValue = propValue.GetProperty(libName);

            return propValue.GetString();
        }

        private string PingSimSession(ISimSession simSession, [CanBeNull] Dictionary<string, object> inPing)
        {
            // The only reason we return out the string instead of a Dictionary is becasue it already Dictionaryied
            // inside of the service we call.

            return simSession.Ping(inPing == null
                ? "{}"
                : this.jsonUtil.GetJsonString(inPing, null));
        }

        /// <summary>
        /// This call to SimSession.Ping has to come before any other call to SimSession so the Service knows which tenant the client is using.
        /// </summary>
        internal int PingGetSessionId(ISimSession simSession)
        {
            // Expects an integer SessionId at the top level of the ping response. Newtonsoft is
            // used here while the license pings use System.Text.Json; both only read the returned
            // string.
            var response = JObject.Parse(PingSimSession(simSession, null));
            return response.SelectToken("SessionId").Value<int>();
        }

        internal void PingCheckApplicationMessage(ISimSession simSession)
        {
            // The response is ignored. A FaultException from this ping reaches the
            // CommunicationException handler in BackgroundTimerTick, so an "ApplicationState"
            // fault becomes an ApplicationStateException and polling stops.
            PingSimSession(simSession, new Dictionary<string, object> { { "CheckApplicationMessage", string.Empty } });
        }

        #endregion

        #region IHelpDataAccess

        public void LoadHelp(string libraryName, string modelName)
        {
            if (proxy != null)
            {
                int handle = proxy.LoadHelp(libraryName, modelName);

                LogUtilities.LogInfo("Command: Load Help.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, LoadHelp)", handle);

                // Help content arrives through OnLoadHelp once the command completes. If
                // disconnected, nothing is sent.
                AddCommand(handle, cmd => ClientCallbacks.OnLoadHelp(proxy.GetLoadHelpMsg(cmd)));
            }
        }

        public void SaveHelp(string libraryName, string modelName, IEnumerable<byte> content, UnitOfWorkMsg uow)
        {
            if (proxy != null)
            {
                // The byte sequence is copied to an array for the call. The third argument is
                // passed as 0.
                int handle = proxy.SaveHelp(libraryName, modelName, 0, content.ToArray(), uow);

                LogUtilities.LogInfo("Command: Save Help.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, SaveHelp)", handle);

                AddCommand(handle, cmd => ClientCallbacks.OnSaveHelp(proxy.GetSaveHelpMsg(cmd)));
            }
        }

        #endregion

        #region IUnitOfWorkDataAccess

        /// <summary>Common DataAccess for Create Entity API</summary>
        /// <param name="createEntities">Composite Argument for Create Entity API</param>
        public Task<bool> CreateEntities(CreateEntityData[] createEntities)
        {
            // The lambda runs only inside ProcessIConfigRequest, after its proxy check. The out
            // unit-of-work Guid is discarded, and the returned result code serves as the command
            // handle.
            Func<ArchestrAResult> createEntityAction = () =>
            {
                Guid hUOW = Guid.Empty;
                ArchestrAResult result = proxy.CreateEntities(out hUOW, string.Empty, createEntities, "en-us");
                if (LogUtilities.IsDebugEnabled)
                {
                    LogUtilities.LogDebug("AddCommand({0}, CreateEntity)", result);
                }

                return result;
            };

            return ProcessIConfigRequest(createEntityAction);
        }

        /// <summary>Common DataAccess for Delete Entity API</summary>
        /// <param name="deleteEntityData">Composite Argument for Delete Entity API</param>
        public Task<bool> DeleteEntity(DeleteEntityData[] deleteEntityData)
        {
            // Same shape as CreateEntities: locale "en-us", unit-of-work Guid discarded, result
            // handed to ProcessIConfigRequest.
            Func<ArchestrAResult> createEntityAction = () =>
            {
                Guid hUOW = Guid.Empty;
                ArchestrAResult result = proxy.DeleteEntities(out hUOW, string.Empty, deleteEntityData, "en-us");
                if (LogUtilities.IsDebugEnabled)
                {
                    LogUtilities.LogDebug("AddCommand({0}, DeleteEntity)", result);
                }

                return result;
            };

            return ProcessIConfigRequest(createEntityAction);
        }

        /// <summary>Common DataAccess for Duplicate Entity API</summary>
        /// <param name="duplicateEntityData">Composite Argument for Duplicate Entity API</param>
        public Task<bool> DuplicateEntity(DuplicateEntityData[] duplicateEntityData)
        {
            Func<ArchestrAResult> createEntityAction = () =>
            {
                Guid hUOW = Guid.Empty;
                ArchestrAResult result = proxy.DuplicateEntities(out hUOW, string.Empty, duplicateEntityData, "en-us");
                if (LogUtilities.IsDebugEnabled)
                {
                    LogUtilities.LogDebug("AddCommand({0}, DuplicateEntity)", result);
                }

                return result;
            };

            return ProcessIConfigRequest(createEntityAction);
        }

        /// <summary>Common DataAccess for Set Entity Data API</summary>
        /// <param name="updateEntitys">Composite Argument for Set Entity Data API</param>
        public Task<bool> SetEntityDataOnServer(EntityData[] updateEntitys)
        {
            // Same shape as CreateEntities. The locale is written "en-US" here, and culture names
            // are not case-sensitive.
            Func<ArchestrAResult> createEntityAction = () =>
            {
                Guid hUOW = Guid.Empty;
                ArchestrAResult result = proxy.SetEntityData(out hUOW, string.Empty, updateEntitys, "en-US");
                if (LogUtilities.IsDebugEnabled)
                {
                    LogUtilities.LogDebug("AddCommand({0}, SetEntityDataOnServer)", result);
                }

                return result;
            };

            return ProcessIConfigRequest(createEntityAction);
        }

        /// <summary>Common Processor for IConfig Request</summary>
        /// <param name="iconfigAction">IConfig Action</param>
        /// <returns>Asynchronous Task of IConfig Request</returns>
        private Task<bool> ProcessIConfigRequest(Func<ArchestrAResult> iconfigAction)
        {
            var taskSource = new TaskCompletionSource<bool>();
            try
            {
                if (proxy == null)
                {
                    taskSource.SetResult(false);
                }
                else
                {
                    ArchestrAResult result = iconfigAction.Invoke();

                    if (result != null)
                    {
                        LogUtilities.LogInfo("Command: IConfig Request.");
                        LogUtilities.LogDebug("AddCommand({0}, IConfigRequest", result);

                        // The result code serves as the command handle, and the
                        // callback reports that same number to OnUpdateUnitOfWork.
                        AddCommand(result.resultCodeField,
                            _ =>
                            {
                                ClientCallbacks.OnUpdateUnitOfWork(result.resultCodeField);
                                taskSource.SetResult(true);
                            }
                        );
                    }
                    else
                    {
                        taskSource.SetResult(false);
                    }
                }
            }
            catch (CommunicationObjectFaultedException ex)
            {
                LogUtilities.LogError(ex);
                OnCommunicationException(ex);
                taskSource.SetException(ex);
            }

            return taskSource.Task;
        }

        #endregion

        #region ISimulationDataAccess

        public void ListSims()
        {
            // Like ListLibraries: the whole sim list is fetched through the fetch container, not
            // as a command.
            var key = new PrimaryKey(PrimaryKey.KeyNamespace.Sim);
            LogUtilities.LogInfo("Command: List Sim.");

            if (LogUtilities.DiagClientCmdLogging.IsDiagnosticFlagsOn)
                LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - ListSims: {0}", key.FullName);

            FetchUnitOfWork(key);
        }

        /// <summary>Common DataAccess for Creating Sim API</summary>
        public Task<bool> CreateSim(string creator, string templateId)
        {
            var taskCompletionSource = new TaskCompletionSource<bool>();

            try
            {
                if (proxy != null)
                {
                    var result = CreateEntitiesForSimulation(creator, templateId, out CreatedStatus createdStatus);

                    LogUtilities.LogInfo("Command: Create Sim.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, CreateSim)", result);

                    AddCommand(result.resultCodeField, cmd =>
                        {
                            ClientCallbacks.OnOpenSim(proxy.GetSimHandle(cmd), true);
                            taskCompletionSource.SetResult(true);
                        },
                        createdStatus);
                }
            }
            catch (CommunicationObjectFaultedException ex)
            {
                LogUtilities.LogError(ex);
                OnCommunicationException(ex);
                taskCompletionSource.SetResult(false);
            }

            return taskCompletionSource.Task;
        }

        /// <summary>Common DataAccess for Opening Sim API</summary>
        public Task<bool> OpenSim(string name)
        {
            // A single-element property array holds just the name. OpenSimWithMappedLibraries
            // sends name, missing libraries and mapped libraries, in that order.
            var desiredProperties = new[] { name };

            return this.OpenEntityForSimulation(desiredProperties);
        }

        /// <summary>Common DataAccess for Opening Sim API</summary>
        public Task<bool> OpenSimWithMappedLibraries(string name, string missingLibraries, string mappedLibraries)
        {
            var desiredProperties = new[] { name, missingLibraries, mappedLibraries };

            return this.OpenEntityForSimulation(desiredProperties);
        }

        /// <summary>Common DataAccess for Deleting Sim API</summary>
        public Task<bool> DeleteSim(ISimulation simulation)
        {
                var taskCompletionSource = new TaskCompletionSource<bool>();

                if (proxy != null)
                {
                    LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - Command started");

                    var result = DeleteEntitiesForSimulation(
                        simulation,
                        out DeletedStatus status);

                    LogUtilities.LogInfo("Command: Delete Sim.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, DeleteSim)", result);

                    AddCommand(result.resultCodeField, _ => {
                        ClientCallbacks.OnDeleteSim(proxy.ClearSimHandle(result.resultCodeField));
                        taskCompletionSource.SetResult(true);
                        LogUtilities.DiagClientCmdLogging.LogInfo("DiagClientCmdLogging - ClientCallbacks.OnDeleteSim done");
                    },
                    status);
                }
                else
                {
                    taskCompletionSource.SetResult(false);
                }

                return taskCompletionSource.Task;
        }

        /// <summary>Common DataAccess for Renaming Sim API</summary>
        public void RenameSim(ISimulation simulation, string newName, string clientId)
        {
            // No task is returned: completion is reported only through OnUpdateUnitOfWork with the
            // result code.
            if (proxy != null)
            {
                var result = RenameEntitiesForSimulation(
                    simulation.Name,
                    newName,
                    simulation.ObjectId,
                    clientId,
                    out RenameStatus status
                );

                LogUtilities.LogInfo("Command: Rename Sim.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, RenameSim)", result);

                AddCommand(result.resultCodeField, _ => ClientCallbacks.OnUpdateUnitOfWork(result.resultCodeField), status);
            }
        }

        /// <summary>Common DataAccess for Closing Sim API</summary>
        public void CloseSim(ISimulation simulation, bool isRevert)
        {
            if (proxy != null)
            {
                // The server receives only the object id and the revert flag; the name is not
                // sent.
                var simulationMsg = new SimulationMsg
                {
                    ObjectId = simulation.ObjectId,
                    IsRevert = isRevert
                };

                var handle = proxy.CloseSim(simulationMsg);

                LogUtilities.LogInfo("Command: Close Sim.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, CloseSim)", handle);

                AddCommand(handle, _ => ClientCallbacks.OnCloseSim(proxy.ClearCloseSimHandle(handle)));
            }
        }

        /// <summary>Common DataAccess for Copying Sim API</summary>
        public void CopySim(ISimulation simulation, string newName)
        {
            if (proxy != null)
            {
                var result = DuplicateEntitiesForSimulation(simulation.Name, newName, out DuplicateStatus status);

                LogUtilities.LogInfo("Command: Copy Sim.");
                LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, CopySim)", result);

                // Both names go to OnCopySim so the UI can relate the copy to its source.
                AddCommand(result.resultCodeField, cmd =>
                    ClientCallbacks.OnCopySim(proxy.GetSimHandle(cmd), simulation.Name, newName),
                    status);
            }
        }

        /// <summary>
        /// Common DataAccess for Exporting Sim API
        /// </summary>
        public Task<ExportError> ExportSim(ISimulation simulation, string exportFileWithPathAndExtension)
        {
            TaskCompletionSource<ExportError> tcs = new TaskCompletionSource<ExportError>();

            if (proxy != null)
            {
                try
                {
                    string format = Path.GetExtension(exportFileWithPathAndExtension);

                    int handle = proxy.ExportSim(simulation.Name, format);

                    LogUtilities.LogInfo("Command: Export Sim.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ExportSim)", handle);

                    AddCommand(handle, cmd =>
                        ClientCallbacks.OnExportSim(
                            proxy.GetExportSimulationMsg(cmd),
                            exportFileWithPathAndExtension,
                            !".zip".Equals(format, StringComparison.OrdinalIgnoreCase),
                            tcs));

                    return tcs.Task;
                }
                catch (CommunicationException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                    tcs.SetException(ex);
                }

                return tcs.Task;
            }

            return Task.FromResult<ExportError>(ExportError.None);
        }

        /// <summary>
        /// Common DataAccess for Importing Sim API
        /// </summary>
        public Task<ISimulation> ImportSim(string simulationName, string creator, MemoryStream simDataStream)
        {
            if (proxy != null)
            {
                TaskCompletionSource<ISimulation> tcs = new TaskCompletionSource<ISimulation>();
                try
                {
                    int handle = proxy.ImportSim(simulationName, creator, simDataStream);

                    LogUtilities.LogInfo("Command: Import Sim: {0}.", simulationName);
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, ImportSim)", handle);

                    // Raising DataModelDelta adds one to MsgQueueLen while the import is
                    // outstanding.
                    ServerFactory.ClientDataModel.DataModelDelta++;
                    AddCommand(handle, cmd =>
                    {
                        tcs.SetResult(ClientCallbacks.OnImportSim(proxy.GetImportSimulationMsg(cmd)));
                    });
                }
                catch (CommunicationException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                    tcs.SetException(ex);
                }
                catch (InsufficientMemoryException ex)
                {
                    LogUtilities.LogWarning(ex, "The simulation is too huge");
                    OnCommunicationException(ex);
                    tcs.SetException(ex);
                }

                return tcs.Task;
            }

            return Task.FromResult<ISimulation>(null);
        }

        /// <summary>
        /// Positional: the "DeleteSimulation" marker, then the name, then the object id as
        /// invariant text (42 becomes "42"). The order carries the meaning, so entries must not be
        /// reordered.
        /// </summary>
        private static DeleteEntityData[] GetDeleteEntityData(ISimulation simulation)
        {
            DeleteEntityData[] deleteEntityData = new DeleteEntityData[]
            {
                new DeleteEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = "DeleteSimulation"
                    }
                },

                new DeleteEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = simulation.Name
                    }
                },
                new DeleteEntityData
                {
                   handleField = new SourceHandle
                   {
                       namePathField = simulation.ObjectId.ToString(CultureInfo.InvariantCulture)
                   }
                }
            };

            return deleteEntityData;
        }

        /// <summary>
        /// Positional: the "CopySimulation" marker, the source name, then the new name.
        /// </summary>
        private static DuplicateEntityData[] GetDuplicateEntityData(string oldName, string newName)
        {
            DuplicateEntityData[] duplicateEntityData = new DuplicateEntityData[]
            {
                new DuplicateEntityData
                {
                    originalEntityField = new SourceHandle
                    {
                        namePathField = "CopySimulation"
                    }
                },

                new DuplicateEntityData
                {
                    originalEntityField = new SourceHandle
                    {
                        namePathField = oldName
                    }
                },
                new DuplicateEntityData
                {
                    originalEntityField = new SourceHandle
                    {
                        namePathField = newName
                    }
                }
            };

            return duplicateEntityData;
        }

        /// <summary>
        /// Positional, five entries: the "RenameSimulation" marker, old name, new name, object id
        /// as invariant text, then the client id.
        /// </summary>
        private static RenameEntityData[] GetRenameEntityData(string oldName, string newName, long objectId, string clientId)
        {
            RenameEntityData[] renameEntityData = new RenameEntityData[]
            {
                new RenameEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = "RenameSimulation"
                    }
                },

                new RenameEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = oldName
                    }
                },
                new RenameEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = newName
                    }
                },
                new RenameEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = objectId.ToString(CultureInfo.InvariantCulture)
                    }
                },
                new RenameEntityData
                {
                    handleField = new SourceHandle
                    {
                        namePathField = clientId
                    }
                }
            };

            return renameEntityData;
        }

        /// <summary>
        /// The first entry carries the "CreateSimulation" marker in its association type with an
        /// empty name. The creator and the template id follow as names.
        /// </summary>
        private static CreateEntityData[] GetCreateEntityDataForSimulation(string creator, string templateId)
        {
            CreateEntityData[] createEntityDataForCreateSim = new CreateEntityData[] {
                new CreateEntityData() {
                        nameField = string.Empty,
                        associationTypeNameField = "CreateSimulation"
                },
                new CreateEntityData
                {
                    nameField = creator
                },
                new CreateEntityData
                {
                    nameField = templateId
                }
            };
            return createEntityDataForCreateSim;
        }

        /// <summary>
        /// Common function for open entity
        /// </summary>
        private Task<bool> OpenEntityForSimulation(string[] desiredProperties)
        {
            if (proxy != null)
            {
                TaskCompletionSource<bool> tsc = new TaskCompletionSource<bool>();
                try
                {
                    var result = proxy.OpenEntityData(out var handle, string.Empty, new SourceHandle[] { }, desiredProperties, EntityDataFormat.Json, "en-us");
                    ServerFactory.ClientDataModel.DataModelDelta++;

                    LogUtilities.LogInfo("Command: Open Entity.");
                    LogUtilities.DiagClientCmdLogging.LogInfo("AddCommand({0}, OpenEntityForSimulation)", result);

                    AddCommand(result.resultCodeField, cmd =>
                    {
                        var msg = proxy.GetSimHandle(cmd);
                        ClientCallbacks.OnOpenSim(msg, false);
                        tsc.SetResult(string.IsNullOrEmpty(msg.MissingLibraryNames));
                    });
                }
                catch (CommunicationObjectFaultedException ex)
                {
                    LogUtilities.LogError(ex);
                    OnCommunicationException(ex);
                    tsc.SetException(ex);
                }

                return tsc.Task;
            }

            return Task.FromResult<bool>(false);
        }

        /// <summary>
        /// Selected by overload resolution for InsufficientMemoryException. The error is queued as
        /// unexpected and polling continues.
        /// </summary>
        private void OnCommunicationException(InsufficientMemoryException exception)
        {
            EnqueueTimerTickException(new UnexpectedTimerTickException(exception));
        }

        /// <summary>Common DataAccess for Deleting Sim API</summary>
        /// <param name="simulationName">The simulation name to delete.</param>
        public void DeleteSimulationByName(string simulationName)
        {
                var item = new ItemMsg { Name = simulationName, ItemType = "Simulation" };

                var uow = new UnitOfWorkMsg
                {
                    Namespace = $"{PrimaryKey.KeyNamespace.Sim}:",
                    NameKey = string.Empty,
                    ItemType = "Simulation",
                    RemovedItems = new[] { item }
                };

                UpdateUnitOfWork(uow);
        }


        #endregion
    }
}
