/*
 * Serves script-host calls over gRPC: each sequence-run request executes a script sequence and
 * streams back one reply with its status and whether the host should shut down. Initialize must
 * run first; it loads this host's settings, sets the invocation budget and the API options, and
 * may start locating the APS process in the background. RunSequenceEventActual runs under one
 * lock, so sequence runs never overlap; the sequence runner calls back into GetSimCentral,
 * GetOrMakeOuterScriptState and GetLogForSequence, whose caches persist across calls. Exit of the
 * APS process, a failed APS connection, or a blocking helper ends the whole process through
 * ShutdownScriptHost, while Dispose releases cached scripts and loggers and may signal APS to
 * close.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Microsoft.CodeAnalysis.Scripting;
using RtsTaskCommon;
using RtsTaskSupport;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Interfaces.Logging;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Net;
using SimCentral.Rts.Shared.Settings;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Linq.Expressions;
using SimCentral.Logging.Serilog;

namespace ScriptHost {
    /// <summary>
    ///     The implementation of the RtsScriptHost service server
    /// </summary>
    [Shared, Export(typeof(RtsScriptHostSvcImpl))]
    public class RtsScriptHostSvcImpl : Simcentralrts.RtsScriptHostSvc.RtsScriptHostSvcBase, IGrpcServerRunning, IDisposable {
        /// <summary>
        /// Connection object created lazily by GetSimCentral on first use and reused afterwards;
        /// Disconnect calls into it during Dispose, and null means no connection was made.
        /// </summary>
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Object passed to C# script")]
        dynamic sc_instance;

        /// <summary>
        /// Name of the shared APS shutdown event, taken from the result of ConfirmApsIsRunning;
        /// Dispose signals it only when the name is non-empty.
        /// </summary>
        internal string ApsServerShutdownEventName { get; private set; }
        /// <summary>
        /// Null until an APS setup task exists; otherwise reading it blocks until that setup
        /// finishes, and a faulted setup surfaces here as an AggregateException.
        /// </summary>
        internal IOsProcess ApsProcess => apsProcess?.Result;
        public RtsSettings.script_host_type ScriptHost { get; private set; }

        /// <summary>
        /// Read by ShutdownScriptHost only to warn that a script was still running when the host
        /// was terminated.
        /// </summary>
        public int ScriptCallNesting { get; set; }

        /// <summary>
        /// Cancelled by ShutdownScriptHost; RunSequenceEvent also checks it before running a
        /// sequence.
        /// </summary>
        public CancellationTokenSource ScriptCancellationTokenSource { get; set; } = new CancellationTokenSource();

        /// <summary>
        /// Script states keyed by script path, case-insensitively, kept between events so that
        /// non-Init events reuse the state built by Init.
        /// </summary>
        readonly CaseInsensitiveDictionary<OuterState> outerStates = new CaseInsensitiveDictionary<OuterState>();
        /// <summary>
        /// One logger export per full sequence name, case-insensitive, created on first request and
        /// disposed together in Dispose.
        /// </summary>
        readonly CaseInsensitiveDictionary<Export<ILoggerSession>> seqLogSessions = new CaseInsensitiveDictionary<Export<ILoggerSession>>();

        /// <summary>
        /// Lock that serializes RunSequenceEventActual, so the budget decrement and each script run
        /// happen one at a time.
        /// </summary>
        readonly object sync = new object();

        InternalSettings Internal => internalSettingsService.InternalSettings;
        ILogger Log => loggerUtilities.LoggerSession.Log;
        /// <summary>
        /// The report flag ensures the "APS wasn't launched" message is logged at most once per
        /// instance.
        /// </summary>
        bool initialized, disposed, apsServerWasntLaunchedMessageReported;
        /// <summary>
        /// Cancels the APS setup and watcher tasks on Dispose, after which it is set to null.
        /// </summary>
        CancellationTokenSource cts = new CancellationTokenSource();
        Task<IOsProcess> apsProcess;
        /// <summary>
        /// Runs still allowed before shutdown is requested; long.MaxValue when the configured limit
        /// is 1 or less.
        /// </summary>
        long invocationsRemaining;

        //singletons

        readonly CommonContext ctx;
        readonly InternalSettingsService internalSettingsService;
        readonly ExportFactory<ILoggerSession> loggerSessionFactory;
        readonly IThreadingFactory threadingFactory;
        readonly RtsSettingsService rtsSettingsService;
        readonly SequenceRunner sequenceRunner;
        readonly DiagnosticsState diagnosticsState;

        //set during intialization
        Common common;
        string shShutdownEventName;
        ISimCentralSupport simCentralSupport;
        readonly LoggerUtilities loggerUtilities;
        readonly ContainerSettings containerSettings;
        readonly IEventSinkFactory eventSinkFactory;

        /// <summary>
        /// Static count of constructed instances, incremented on every construction and only logged
        /// in Dispose.
        /// </summary>
        static int instanceCount;

        [ImportingConstructor]
        public RtsScriptHostSvcImpl(CommonContext ctx, InternalSettingsService internalSettingsService, ExportFactory<ILoggerSession> loggerSessionFactory, IThreadingFactory threadingFactory
            , SequenceRunner sequenceRunner, Common common, LoggerUtilities loggerUtilities, ContainerSettings containerSettings, IEventSinkFactory eventSinkFactory, RtsSettingsService rtsSettingsService, DiagnosticsState diagnosticsState) {
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.loggerSessionFactory = loggerSessionFactory;
            this.threadingFactory = threadingFactory;
            this.sequenceRunner = sequenceRunner;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
            this.containerSettings = containerSettings;
            this.eventSinkFactory = eventSinkFactory;
            this.rtsSettingsService = rtsSettingsService;
            this.diagnosticsState = diagnosticsState;

            // The increment has no lock, so the count is exact only when instances are built one
            // at a time.
            instanceCount++;
        }

        public void Initialize(Common common, string shShutdownEventName, ISimCentralSupport simCentralSupport, bool asService) {
            // Later calls return at once, so only the first call's arguments and settings are
            // used.
            if (initialized) {
                return;
            }
            initialized = true;

            // Replaces the Common instance supplied to the constructor.
            this.common = common;
            this.shShutdownEventName = shShutdownEventName;
            this.simCentralSupport = simCentralSupport;

            ScriptHost = rtsSettingsService.GetScriptHost(ctx.ResolvedName);
            // A limit of 5 gives 5 runs, and the fifth run requests shutdown; a limit of 0 or 1
            // leaves the runs unbounded.
            invocationsRemaining = ScriptHost.invocation_limit_per_session > 1 ? ScriptHost.invocation_limit_per_session : long.MaxValue;

            // The settings format string is filled with the resolved host name to build the client
            // log file name.
            string clientLogName = string.Format(CultureInfo.InvariantCulture, Internal.client_logpath_format, ctx.ResolvedName);
            string clientLogPath = Path.Combine(rtsSettingsService.GetLogsFolder(), clientLogName);

            // The API options are filled in before being passed to the sequence runner, so it
            // receives the log path and client app name.
            ScriptHost.api_options["LogFile"] = clientLogPath;

            string clientApp = asService ? "MELNOVO Process Simulation Real-Time System Service" : "MELNOVO Process Simulation Real-Time System Console Process";
            ScriptHost.api_options["ClientApp"] = clientApp;

            sequenceRunner.Initiliaze(ScriptHost.api_options);

            Log.Information("clientLogPath: {0}", clientLogPath);
            Log.Information("settingsFile: {0}", rtsSettingsService.RtsSettings.RtsSettingsPath);
            Log.Information("internalSettingsFile: {0}", Internal.InternalSettingsPath);
            Log.Information("scripthost: {0}", ctx.ResolvedName);
            Log.Information("invocationsRemaining: {0}", invocationsRemaining);

            // The APS lookup starts in the background only when configured; otherwise apsProcess
            // stays null until InitializeAps is called.
            apsProcess = ScriptHost.launch_aps_on_startup ? SetupApsConnection() : null;
        }

        Task<IOsProcess> SetupApsConnection() {
            // Both tasks take cts.Token, which stops them from starting after Dispose cancels it
            // but does not interrupt one already running.
            return Task.Run(() => {
                var found = simCentralSupport.ConfirmApsIsRunning(ctx.ResolvedName);
                // Item1 of the result is the shutdown event name and Item2 the process, which may
                // be null when none was found.
                ApsServerShutdownEventName = found.Item1;
                var process = found.Item2;
                if (process != null) {
                    // Watcher task: when APS exits, the script host exits too, because
                    // ShutdownScriptHost ends the process.
                    Task.Run(() => {
                        process.WaitForExit();
                        Log.Information("APS Status: APS process has shutdown. Shutting down scripthost.");
                        ShutdownScriptHost();
                    }, cts.Token);
                }
                return process;
            }, cts.Token);
        }

        public void Dispose() {
            Log.Information("RtsScriptHostSvcImpl.Dispose - dispose state: {0}, instanceCount: {1}", disposed, instanceCount);

            // Repeat calls only log and return, so cleanup happens once.
            if (disposed) return;
            disposed = true;

            //clean up globals (scripts)
            Log.Information("RtsScriptHostSvcImpl.Dispose - Global dispose");
            // Script globals are disposed before the loggers, so scripts can still log while they
            // are released.
            foreach (var value in outerStates.Values) {
                value.Global?.Dispose();
            }

            //clean up thread/activities
            Log.Information("RtsScriptHostSvcImpl.Dispose - seqLogSession dispose");
            foreach (var value in seqLogSessions.Values) {
                value?.Dispose();
            }
            
            // Cancels any APS setup or watcher task that has not started yet.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            #region this trigger aps shutdown event

            // Skipped when no APS shutdown event name was recorded, which is the case whenever APS
            // setup never ran or returned no name.
            if (!string.IsNullOrEmpty(ApsServerShutdownEventName)) {
                //open the shared aps server shutdown event                    
                if (threadingFactory.EventWaitHandleTryOpenExisting(ApsServerShutdownEventName, out IEventWaitHandleWrapper set)) {
                    // If APS has already exited there is nothing to signal; the rest of Dispose
                    // still runs.
                    if (HasApsExited()) {
                        Log.Warning($"APS Status: Dispose - APS already exited");
                    }
                    else {
                        //set the shared aps server shutdown event to exit the apsserver process                    
                        Log.Information("APS Status: Shutting down MELNOVO Process Simulation server process: {0}", ctx.ResolvedName);
                        if (ScriptHost.close_aps_on_shutdown_if_launched) set.Set();
                    }
                    set.Dispose();
                }
            }
            #endregion

            // Disconnect swallows all exceptions, so a broken or absent connection cannot stop
            // Dispose.
            if (ScriptHost.disconnect_from_aps_on_shutdown) {
                //disconnect from the aps instance
                Log.Information("RtsScriptHostSvcImpl.Dispose - APS.Disconnect");
                Disconnect();
            }

            Log.Information("RtsScriptHostSvcImpl.Dispose - disposed");

            IsRunning = false;
        }

        /// <summary>
        /// Returns false both when no APS process is known and when reading HasExited throws,
        /// including a faulted setup task surfacing through ApsProcess.
        /// </summary>
        internal bool HasApsExited() {
            try {
                return ApsProcess?.HasExited ?? false;
            } catch (Exception ex) {
                Log.Information("APS Status: Could not get HasExited property of APS process object");
                loggerUtilities.LogException(ex);
            }

            return false;
        }

        void Disconnect() {
            Log.Information("Disconnect from APS instance.");
            try {
                // Any exception from the dynamic call is swallowed, and nothing happens when no
                // connection was made.
                sc_instance?.Disconnect();
            } catch (Exception) { }
        }

        /// <summary>
        /// Ties this instance's overrides to the gRPC service definition that the server hosts.
        /// </summary>
        public ServerServiceDefinition Bind() {
            return Simcentralrts.RtsScriptHostSvc.BindService(this);
        }


        //for scripts
        internal object GetSimCentral(IDictionary<string, string> apiOptions) {
            // The first call connects and blocks on the result; later calls return the cached
            // connection whatever options they pass.
            if (sc_instance == null) {
                //connect to APS Server process
                try {
                    sc_instance = SimCentralConnect.SimCentralAutomation.Connect(apiOptions).Result;
                    dynamic app = sc_instance;
                    // Stays as this default text when the version lookup throws.
                    string app_version = "Prior to 6.2";
                    try {
                        app_version = app.GetService("IHelpersManager").GetInternalProductVersion().Result;
                    }
                    catch (Exception) { }

                    Log.Information("APS version: {0}", app_version);
                } catch (Exception ex) {
                    // A failed connection shuts the process down through ShutdownScriptHost.
                    loggerUtilities.LogException(ex);
                    ShutdownScriptHost();
                    throw;
                }
            }
            return sc_instance;
        }

        public override async Task<Simcentralrts.InitializeApsReply> InitializeAps(Empty request, ServerCallContext context) {
            // When the known APS process is still running, a success reply is returned without
            // starting a new lookup.
            if (ApsProcess != null && !HasApsExited())
                return new Simcentralrts.InitializeApsReply { Succeeded = true, ReplyMessage = "APS Status: APS Server already running." };
            IOsProcess process = null;
            try {
                // The new setup task replaces apsProcess, so HasApsExited and Dispose then refer
                // to this lookup.
                process = await (apsProcess = SetupApsConnection()).ConfigureAwait(false);
            }
            catch (Exception e) {
                Log.Error(e, "APS Status: Failed to initialize APS Server.");
            }
            // A lookup that threw or found no process both report failure.
            var successful = process != null;
            return new Simcentralrts.InitializeApsReply { Succeeded = successful, ReplyMessage = successful ? "Initialized APS Server." : "Failed to initialize APS Server." };
        }

        public override Task RunSequenceEvent(Simcentralrts.ScriptHostRunSequenceRequest request, IServerStreamWriter<Simcentralrts.ScriptHostRunSequenceReply> responseStream, ServerCallContext context) {
            // The body runs at most once because of the break; it runs when the call is not
            // cancelled, or when the script token source has been cancelled.
            while (!context.CancellationToken.IsCancellationRequested || ScriptCancellationTokenSource.IsCancellationRequested) {
                RunSequenceEvent(request, responseStream);
                break;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The diagnostics entry is overwritten with an Exit record in the finally block, so after
        /// an exception it still shows which request was last handled.
        /// </summary>
        public (ScriptState<object>, OuterState) RunSequenceEvent(Simcentralrts.ScriptHostRunSequenceRequest request, IServerStreamWriter<Simcentralrts.ScriptHostRunSequenceReply> responseStream) {
            try {
                diagnosticsState.Set("RtsScriptHostSvcImpl.RunSequenceEvent", "Enter.  sequenceName {0}, eventName: {1}, Timestamp: {2}, invocationsRemaining: {3}", request.SequenceName, request.EventName, request.HistTimestamp, invocationsRemaining);
                return RunSequenceEventActual(request, responseStream);
            }
            finally {
                diagnosticsState.Set("RtsScriptHostSvcImpl.RunSequenceEvent", "Exit.  sequenceName {0}, eventName: {1}, Timestamp: {2}, invocationsRemaining: {3}", request.SequenceName, request.EventName, request.HistTimestamp, invocationsRemaining);
            }
        }

        public (ScriptState<object>, OuterState) RunSequenceEventActual(Simcentralrts.ScriptHostRunSequenceRequest request, IServerStreamWriter<Simcentralrts.ScriptHostRunSequenceReply> responseStream) {

            lock (sync) {
                // The budget is decremented before the run, so the logged count already includes
                // this call; with 1 left it becomes 0 and shutdown is requested below.
                invocationsRemaining--;

                var clientUpdater = new ClientUpdater(responseStream, Log);
                string histTimestamp = common.GetHistTimestamp(request.HistTimestamp);

                var msg = string.Format(CultureInfo.InvariantCulture, "Sequence run - sequence: {0}, histTimestamp: '{1}', eventName: {2}, invocationsRemaining: {3}", request.SequenceName ?? string.Empty, histTimestamp ?? string.Empty, request.EventName, invocationsRemaining);
                Log.Debug("{0}", msg);
                diagnosticsState.Set("RunSequenceEventActual", "Enter: {0}", msg);

                if (ApsProcess == null && !apsServerWasntLaunchedMessageReported) {
                    apsServerWasntLaunchedMessageReported = true;
                    Log.Information("APS Server wasn't launched by this scripthost");
                }

                (ScriptState<object> callState, OuterState sequenceScriptState) = sequenceRunner.RunSequenceDirectly(this, request.SequenceName, histTimestamp, request.EventName, clientUpdater);
                diagnosticsState.Set("RunSequenceEventActual", "After RunSequenceDirectly: {0}", msg);

                // Once the budget is used up, the reply asks the server to shut the host down, and
                // the APS check below is skipped.
                if (invocationsRemaining <= 0) {
                    Log.Information("Graceful shutdown -- configured maximum invocation count reached ({0}).  Shutdown pending.  Sequence run - sequence: {1}, histTimestamp: '{2}', eventName: {3}", ScriptHost.invocation_limit_per_session, request.SequenceName ?? string.Empty, histTimestamp ?? string.Empty, request.EventName);
                    ReplyToServer(responseStream, callState, true);
                    return (callState, sequenceScriptState);
                }
                // If APS has exited the process ends here, so the reply below is sent only while
                // APS is running or unknown.
                if (HasApsExited()) {
                    Log.Warning("APS Status: RunSequenceEventActual - APS has exited.");
                    ShutdownScriptHost();
                }
                ReplyToServer(responseStream, callState, false);
                return (callState, sequenceScriptState);
            }
        }

        void ReplyToServer(IServerStreamWriter<Simcentralrts.ScriptHostRunSequenceReply> responseStream, ScriptState<object> callState, bool scriptHostShutdownRequested) {
            // Only a script whose return value is the boolean true counts as Succeeded; a null
            // state, a non-bool result or false all report Failed.
            Simcentralrts.ScriptRunStatus status = callState?.ReturnValue is bool b && b ? Simcentralrts.ScriptRunStatus.Succeeded : Simcentralrts.ScriptRunStatus.Failed;
            diagnosticsState.Set("ReplyToServer", "Before - Status: {0}, ScriptHostShutdownRequested: {1}", status, scriptHostShutdownRequested);
            // Blocks until the reply is written, so the lock in RunSequenceEventActual stays held
            // for the whole write.
            responseStream.WriteAsync(new Simcentralrts.ScriptHostRunSequenceReply { Status = status, ScriptHostShutdownRequested = scriptHostShutdownRequested }).Wait();
            diagnosticsState.Set("ReplyToServer", "After - Status: {0}, ScriptHostShutdownRequested: {1}", status, scriptHostShutdownRequested);
        }

        internal OuterState GetOuterScriptState(string scriptPath) {
            // Returns null when no Init has stored a state for this path.
            return outerStates.TryGetValue(scriptPath, out OuterState v) ? v : null;
        }

        private void ShutdownScriptHost() {
            try {
                Log.Warning("APS Status: ShutdownScriptHost - Closing ScriptHost: APS exited: {0}", HasApsExited());
                // Cancelled first, so RunSequenceEvent stops starting sequences while shutdown
                // proceeds.
                ScriptCancellationTokenSource.Cancel();

                // Setting the named host shutdown event lets whoever waits on it see that the host
                // is closing.
                if (shShutdownEventName != null && threadingFactory.EventWaitHandleTryOpenExisting(shShutdownEventName, out IEventWaitHandleWrapper set)) {
                    Log.Information("ShutdownScriptHost - resetting '{0}'", shShutdownEventName);
                    set.Set();
                    set.Dispose();
                }
                if (ScriptCallNesting > 0) {
                    Log.Warning("RunSequenceEvent - Termination running script");
                }

                // Waits the configured schedule gap before exiting.
                Task.Delay(Internal.schedulegap_timeout).Wait();
                Log.Warning("ShutdownScriptHost - Exiting");
            } catch (Exception ex) {
                loggerUtilities.LogException(ex);
            }
            // Reached even when a step above throws, so the process always ends with exit code -1.
            Environment.Exit(-1);
        }

        /// <summary>
        /// With Conditional("DEBUG") the call and its argument evaluation are removed from
        /// non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void CheckNotInitialized(bool initialized) {
            if (initialized) {
                throw new InvalidOperationException("Already initialized");
            }
        }

        [Conditional("DEBUG")]
        internal static void CheckFailIfDisposed(bool disposed) {
            if (disposed) {
                throw new InvalidOperationException("Already disposed");
            }
        }

        /// <summary>
        /// For a.cs with an Init event and an unchanged write time, the stored state is reused;
        /// after an edit it is rebuilt through maker.
        /// </summary>
        internal OuterState GetOrMakeOuterScriptState(RtsScriptHostSvcImpl svc, string scriptPath, string histTimestamp, ClientUpdater clientUpdater, Simcentralrts.ScriptEvent scriptEvent, Func<OuterState> maker) {
            diagnosticsState.Set("GetOrMakeOuterScriptState", "Entry.  scriptEvent: {0}, scriptPath {1}, histTimestamp: '{2}'", scriptEvent, scriptPath, histTimestamp);

            OuterState outerScriptState;
            switch (scriptEvent) {
                case Simcentralrts.ScriptEvent.Init:
                    // An Init reloads the script when its file write time differs from the one
                    // stored with the state; the old global is disposed first so it is not leaked
                    // when the entry is replaced.
                    if (outerStates.TryGetValue(scriptPath, out outerScriptState) && File.GetLastWriteTime(scriptPath) != outerScriptState.LastWriteTime) {
                        //script changed -- need to reload
                        outerScriptState.Global?.Dispose();
                        outerStates.Remove(scriptPath);
                        outerScriptState = null;

                        Log.Information("Script '{0}' changed.  Reloading.", scriptPath);
                    }
                    if (outerScriptState == null) {
                        // States whose script failed are still stored after the error is handled,
                        // so later non-Init events find the entry instead of aborting.
                        outerScriptState = maker();

                        if (outerScriptState.ScriptState.Exception != null)
                            sequenceRunner.HandleErrors(ctx, svc, outerScriptState.ScriptState.Exception);
                        outerStates.Add(scriptPath, outerScriptState);
                    }
                    break;

                // Any event other than Init needs a state created by an earlier Init;
                // without one the event is logged and null is returned to the caller.
                default:
                    if (!outerStates.TryGetValue(scriptPath, out outerScriptState)) {
                        Log.Error("{0} event -- script not active.  aborting: {1}", scriptEvent, scriptPath);
                        return null;
                    }
                    break;
            }

            // Every returned state first receives this event's timestamp and client updater.
            outerScriptState.Global.Update(histTimestamp, clientUpdater);

            diagnosticsState.Set("GetOrMakeOuterScriptState", "Exit.  scriptEvent: {0}, scriptPath {1}, histTimestamp: '{2}'", scriptEvent, scriptPath, histTimestamp);

            return outerScriptState;
        }

        /// <summary>
        /// A new activity is created on every call; nothing here caches it.
        /// </summary>
        internal RtsTaskSupport.Activity GetActivityForSequence(string sequenceName, ClientUpdater clientUpdater) {
            return new RtsTaskSupport.Activity(ctx, sequenceName, clientUpdater);
        }

        internal ILoggerSession GetLogForSequence(string fullSequenceName) {
            // Cached per full sequence name, so later calls return the same session and skip
            // configuration.
            if (seqLogSessions.TryGetValue(fullSequenceName, out Export<ILoggerSession> v)) {
                return v.Value;
            }
            // The log file name is the settings prefix followed by the encoded sequence name,
            // placed in the logs folder.
            string sequenceLogName = internalSettingsService.InternalSettings.sequence_optprefix + rtsSettingsService.EncodeSequenceFullName(fullSequenceName);
            v = loggerSessionFactory.CreateExport();
            // The export is cached before it is configured; if configuration below throws, later
            // calls still get this session back.
            seqLogSessions.Add(fullSequenceName, v);
            var l = v.Value;
            l.Initialize(Path.Combine(rtsSettingsService.GetLogsFolder(), sequenceLogName));

            var sink = eventSinkFactory.Create(fullSequenceName);

            var seqLogConfig = l.BuildLoggerConfiguration();
            // The extra sink is added only when the factory returns one; the Sequence property is
            // attached to every event either way.
            if (sink != null)
                seqLogConfig = seqLogConfig.WriteTo.Sink(sink);
            seqLogConfig = seqLogConfig.Enrich.WithProperty("Sequence", fullSequenceName, false);
            l.CreateLogger(seqLogConfig);

            //apply sequence log level
            if (System.Enum.TryParse(ScriptHost.initial_global_sequence_loglevel, out LogEventLevel setval)) {
                l.LevelSwitch.MinimumLevel = setval;
            }
            else {
                this.Log.Error("Invalid LogEventLevel specified: {0}", ScriptHost.initial_global_sequence_loglevel);
            }

            return l;
        }

        /// <summary>
        /// Set to false at the end of Dispose and never set to true in this class.
        /// </summary>
        public bool IsRunning { get; private set; }
    }
}
