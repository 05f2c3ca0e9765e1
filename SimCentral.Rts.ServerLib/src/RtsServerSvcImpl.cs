/*
 * Handles the gRPC requests: it resolves each sequence name, reads or changes the shared
 * SequenceRunState, and hands actual runs to the scheduler or to script host connections.
 * Initialize has to complete before GetSequenceUpdates sends anything, because IsRunning gates
 * that loop and is set only at the end of Initialize; Dispose clears the flag and cancels the
 * scheduler. Calls that add or remove backfill or scheduled runs do so under a lock on the state
 * object and then Write it, so the state file matches the runs held in memory. The unary run calls
 * go through Guard, which turns exceptions into Error replies, and Reply logs each run reply it
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using RtsTaskCommon;
using Serilog;
using SimCentral.Rts.ServerLib.RunInfo;
using SimCentral.Rts.ServerLib.SequenceRun;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Rts.Shared.Status;
using Simcentralrts;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// The RTS server's gRPC service: sequence runs, backfill and scheduled runs, script host status
    /// and APS instances. Sequences are named by full or short name.
    /// </summary>
    [Export(typeof(IRtsServerSvc))]
    [Shared]
    internal class RtsServerSvcImpl : RtsServerSvc.RtsServerSvcBase, IRtsServerSvc
    {
        /// <summary>
        /// Gives access to the sequence settings service, used to look up settings and reattach
        /// them to runs, and is passed to RuntimeCalculator.
        /// </summary>
        private readonly CommonContext ctx;
        private readonly IScheduler scheduler;
        private readonly IScriptHostConnectionManager connectionManager;
        private readonly IRtsApsInstanceManagement apsInstanceManagement;
        private readonly ISequenceRunStateFactory sequenceRunStateFactory;
        private readonly ISystemStatus systemStatus;
        /// <summary>
        /// Supplies the configured script host names for StopInstance's "*" case and the sequences
        /// path quoted in not-found messages.
        /// </summary>
        private readonly RtsSettingsService rtsSettingsService;
        /// <summary>
        /// Supplies client_update_milliseconds, the polling interval of GetSequenceUpdates.
        /// </summary>
        private readonly InternalSettingsService internalSettingsService;
        /// <summary>
        /// Creates a new progress reporter for each RunSequence call, and that reporter is disposed
        /// when its run ends.
        /// </summary>
        private readonly ExportFactory<ISequenceProgressUpdate> sequenceProgressUpdateFactory;
        private readonly LoggerUtilities loggerUtilities;

        /// <summary>
        /// Read again on each use, so a logger later set on the session is picked up.
        /// </summary>
        private ILogger Log => loggerUtilities.LoggerSession.Log;
        /// <summary>
        /// Fetched from the factory on each use rather than cached, so each call sees the state the
        /// factory holds at that moment.
        /// </summary>
        private SequenceRunState SequenceRunState => sequenceRunStateFactory.SequenceRunState;

        [ImportingConstructor]
        public RtsServerSvcImpl(CommonContext ctx, IScheduler scheduler, IScriptHostConnectionManager connectionManager, IRtsApsInstanceManagement apsInstanceManagement,
            ISequenceRunStateFactory sequenceRunStateFactory, ISystemStatus systemStatus, RtsSettingsService rtsSettingsService, InternalSettingsService internalSettingsService,
            ExportFactory<ISequenceProgressUpdate> sequenceProgressUpdateFactory, LoggerUtilities loggerUtilities)
        {
            this.ctx = ctx;
            this.scheduler = scheduler;
            this.connectionManager = connectionManager;
            this.apsInstanceManagement = apsInstanceManagement;
            this.sequenceRunStateFactory = sequenceRunStateFactory;
            this.systemStatus = systemStatus;
            this.rtsSettingsService = rtsSettingsService;
            this.internalSettingsService = internalSettingsService;
            this.sequenceProgressUpdateFactory = sequenceProgressUpdateFactory;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// Set only at the end of Initialize and cleared only by Dispose. It keeps the update
        /// stream going and makes a second Dispose do nothing.
        /// </summary>
        public bool IsRunning { get; private set; }

        public ServerServiceDefinition Bind() => RtsServerSvc.BindService(this);

        /// <summary>
        /// The order matters. Instances are set up first, then the state file is checked and reset.
        /// Settings are reattached because they are not serialized, resumable backfills are
        /// restarted, and the scheduled loop starts last.
        /// </summary>
        public void Initialize()
        {
            apsInstanceManagement.Initialize();
            // Item2 is false when the file could not be read. Only the warning depends on it,
            // because Reset follows in both cases.
            if (!sequenceRunStateFactory.ValidateStateFile().Item2)
            {
                Log.Warning("The sequence state file could not be read and has been reset");
            }
            sequenceRunStateFactory.Reset();
            SequenceRunState state = SequenceRunState;
            foreach (ScheduledRunInfo scheduledRun in state.ScheduledRuns.Values)
            {
                // SequenceSettings is excluded from the JSON, so loaded runs come back without
                // settings. Only Item1 of the lookup is used here, and its error is ignored.
                scheduledRun.SequenceStateCommon.SequenceSettings = ctx.SequenceSettingsService.TryGetSequenceSettings(scheduledRun.SequenceName).Item1;
            }
            // Backfills that were running when the server stopped go on; stopped ones wait for a reset.
            foreach (BackfillRunInfo backfill in state.BackgroundRuns.Values.ToList())
            {
                // The loop walks a list copy of the values, so the enumeration is unaffected if
                // starting a backfill changes BackgroundRuns.
                backfill.SequenceStateCommon.SequenceSettings = ctx.SequenceSettingsService.TryGetSequenceSettings(backfill.SequenceName).Item1;
                if (backfill.Status != ScriptRunStatus.Stopped)
                {
                    Log.Information("Resuming backfill of sequence '{SequenceName}' for '{Timestamp}'", backfill.SequenceName, backfill.Timestamp);
                    scheduler.StartBackfillSequence(backfill);
                }
            }
            // Started after every loaded run has its settings reattached, so the loop begins with
            // complete run entries.
            scheduler.StartScheduledRuns();
            IsRunning = true;
        }

        /// <summary>
        /// Stops the scheduled-run loop and the backfill runs.
        /// </summary>
        public void Dispose()
        {
            // Makes a repeated call, or a call before Initialize, return without cancelling the
            // scheduler.
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            scheduler.Cancel();
        }

        /// <summary>
        /// Sends the sequence list, then again whenever it changes, until the client goes away.
        /// </summary>
        public override async Task GetSequenceUpdates(Empty request, IServerStreamWriter<ServerListSequencesReply> responseStream, ServerCallContext context)
        {
            // Holds the last reply written. It starts as null, so the first comparison fails and
            // the first list is always sent.
            ServerListSequencesReply sent = null;
            while (IsRunning && !context.CancellationToken.IsCancellationRequested)
            {
                ServerListSequencesReply reply = ListSequences();
                // Protobuf messages compare by value, and ListSequences builds a new message each
                // time, so an unchanged list is not sent again.
                if (!reply.Equals(sent))
                {
                    await responseStream.WriteAsync(reply).ConfigureAwait(false);
                    sent = reply;
                }
                try
                {
                    // Cancelling the call ends the delay with TaskCanceledException, which ends
                    // the stream normally. For example, with 1000 the list is rebuilt once a
                    // second and sent only when it differs.
                    await Task.Delay(internalSettingsService.InternalSettings.client_update_milliseconds, context.CancellationToken).ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Runs a sequence for a timestamp, or for the timestamps of a named entry (the default range
        /// when none is given), streaming its log to the caller; the last reply gives the outcome.
        /// </summary>
        public override async Task RunSequence(ServerRunSequenceRequest request, IServerStreamWriter<ServerRunUpdatesReply> responseStream, ServerCallContext context)
        {
            // The single closing message that reports the outcome, whatever path the request
            // takes.
            ServerRunReply result;
            try
            {
                (SequenceInfoInternal sequence, SequenceSettings settings, string error) = FindSequence(request.SequenceName);
                // An empty HistTimestamp falls back to the default range. The null-conditional
                // covers settings being null when the settings lookup failed.
                string timestamp = string.IsNullOrEmpty(request.HistTimestamp) ? settings?.GetDefaultRange() : request.HistTimestamp;
                if (error != null || string.IsNullOrEmpty(timestamp))
                {
                    // error is tested first because sequence is null when the name lookup failed,
                    // so NoTimestampMessage is reached only with a located sequence.
                    result = Reply(ServerRunStatus.Error, error ?? NoTimestampMessage(sequence.SequenceName));
                }
                else
                {
                    using Export<ISequenceProgressUpdate> progress = sequenceProgressUpdateFactory.CreateExport();
                    // The reporter streams the run's log lines to this caller's responseStream.
                    // Its export is disposed when the block ends, after the awaited run completes.
                    progress.Value.Initialize(responseStream, SequenceStateFor(sequence.SequenceName, settings));
                    // No IProgress is passed, only the stream reporter. The call's cancellation
                    // token goes to the run so that a departing client can end it.
                    ScriptRunStatus status = await scheduler.ProcessSeqRunRequest(InternalSettingsService.GetNameOrDefault(settings.script_host), sequence.SequenceName, timestamp, null, progress.Value, context.CancellationToken).ConfigureAwait(false);
                    // For example, a Failed status gives an Error reply with the message "Sequence
                    // 'S' run for 'T': Failed". A Completed-like status gives Success.
                    result = Reply(status == ScriptRunStatus.Failed || status == ScriptRunStatus.Restart ? ServerRunStatus.Error : ServerRunStatus.Success,
                        "Sequence '{0}' run for '{1}': {2}", sequence.SequenceName, timestamp, status);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the lookups, becomes an Error reply, and the
                // closing write below still happens.
                result = Reply(ServerRunStatus.Error, loggerUtilities.LogException(e, "RunSequence"));
            }
            // Written after all progress lines and outside the try, so the caller always ends with
            // exactly one outcome message when the write succeeds.
            await responseStream.WriteAsync(new ServerRunUpdatesReply { ReplyMessage = result.ReplyMessage, ReplyStatus = result.ReplyStatus }).ConfigureAwait(false);
        }

        /// <summary>
        /// Starts a background run over the timestamps of a named entry (the default range when none
        /// is given); it is kept in the sequence state until it completes or is reset.
        /// </summary>
        public override Task<ServerRunReply> StartBackfillRun(ServerRunSequenceRequest request, ServerCallContext context) => Guard("StartBackfillRun", () =>
        {
            (SequenceInfoInternal sequence, SequenceSettings settings, string error) = FindSequence(request.SequenceName);
            if (error != null)
            {
                return Reply(ServerRunStatus.Error, error);
            }
            string name = sequence.SequenceName;
            // An empty HistTimestamp takes the default range, and an empty result is rejected
            // before the state is touched.
            string timestamp = string.IsNullOrEmpty(request.HistTimestamp) ? settings.GetDefaultRange() : request.HistTimestamp;
            if (string.IsNullOrEmpty(timestamp))
            {
                return Reply(ServerRunStatus.Error, NoTimestampMessage(name));
            }
            SequenceRunState state = SequenceRunState;
            BackfillRunInfo backfill;
            // The check and the insert share one lock, so two concurrent requests cannot both
            // start a backfill of the same sequence.
            lock (state)
            {
                // Only an entry that is not Stopped blocks the request. A Stopped entry is
                // overwritten by the new one.
                if (state.BackgroundRuns.TryGetValue(name, out BackfillRunInfo active) && active.Status != ScriptRunStatus.Stopped)
                {
                    return Reply(ServerRunStatus.Warn, "A backfill of sequence '{0}' for '{1}' is already running", name, active.Timestamp);
                }
                // Status starts as Running, so if the server restarts before the run ends,
                // Initialize resumes it. SequenceStateFor links the run to the sequence's shared
                // state.
                backfill = new BackfillRunInfo
                {
                    SequenceName = name,
                    ScriptHostName = InternalSettingsService.GetNameOrDefault(settings.script_host),
                    Timestamp = timestamp,
                    Status = ScriptRunStatus.Running,
                    SequenceStateCommon = SequenceStateFor(name, settings),
                };
                state.BackgroundRuns[name] = backfill;
                // Written before the scheduler is involved, so the file records the run from the
                // moment it is accepted.
                state.Write();
            }
            // Called outside the lock, so the state is not held while the scheduler starts the
            // run.
            scheduler.StartBackfillSequence(backfill);
            return Reply(ServerRunStatus.Success, "Backfill of sequence '{0}' for '{1}' started", name, timestamp);
        });

        public override Task<ServerRunReply> StopBackfillRun(ServerRunSequenceRequest request, ServerCallContext context) => Guard("StopBackfillRun", () =>
        {
            (SequenceInfoInternal sequence, string error) = LocateSequence(request.SequenceName);
            if (error != null)
            {
                return Reply(ServerRunStatus.Error, error);
            }
            SequenceRunState state = SequenceRunState;
            // A stopped entry still counts here, so stopping the same backfill twice succeeds both
            // times.
            if (!state.BackgroundRuns.ContainsKey(sequence.SequenceName))
            {
                return Reply(ServerRunStatus.Warn, "No backfill of sequence '{0}' is running", sequence.SequenceName);
            }
            // The entry stays in BackgroundRuns after stopping, and only ResetSequence removes it.
            scheduler.StopBackfillSequence(sequence.SequenceName);
            state.Write();
            return Reply(ServerRunStatus.Success, "Backfill of sequence '{0}' stopped", sequence.SequenceName);
        });

        /// <summary>
        /// Stops and forgets the sequence's backfill run and moves its completed and failed timestamp
        /// files to the logs folder, so that the next backfill starts afresh.
        /// </summary>
        public override Task<ServerRunReply> ResetSequence(ServerRunSequenceRequest request, ServerCallContext context) => Guard("ResetSequence", () =>
        {
            (SequenceInfoInternal sequence, string error) = LocateSequence(request.SequenceName);
            if (error != null)
            {
                return Reply(ServerRunStatus.Error, error);
            }
            string name = sequence.SequenceName;
            // Stopped first, with no check that a backfill exists, so no run is active when its
            // entry is removed and its files are moved.
            scheduler.StopBackfillSequence(name);
            SequenceRunState state = SequenceRunState;
            lock (state)
            {
                // Removing a missing key does nothing, so resetting a sequence that has no
                // backfill still succeeds.
                state.BackgroundRuns.Remove(name);
                state.Write();
            }
            // The result is ignored, and the reply reports success either way.
            scheduler.MoveCsvTimestampFiles(name);
            return Reply(ServerRunStatus.Success, "Sequence '{0}' reset", name);
        });

        /// <summary>
        /// Puts the sequence on a schedule from its settings (the default schedule when none is
        /// named); the scheduled-run loop runs it at each slot.
        /// </summary>
        public override Task<ServerRunReply> StartScheduledRun(ServerStartScheduledRunRequest request, ServerCallContext context) => Guard("StartScheduledRun", () =>
        {
            (SequenceInfoInternal sequence, SequenceSettings settings, string error) = FindSequence(request.SequenceName);
            if (error != null)
            {
                return Reply(ServerRunStatus.Error, error);
            }
            string name = sequence.SequenceName;
            // An empty SchRunName takes the sequence's default schedule. A null result means no
            // schedule is available and is rejected.
            string runName = string.IsNullOrEmpty(request.SchRunName) ? settings.GetDefaultSchedule() : request.SchRunName;
            if (runName == null)
            {
                return Reply(ServerRunStatus.Error, "Sequence '{0}' has no scheduled runs", name);
            }
            (DateTime nextRunTime, bool valid, string message) = RuntimeCalculator.GetNextRuntime(ctx, DateTime.Now, settings, name, runName);
            if (!valid)
            {
                return Reply(ServerRunStatus.Error, message);
            }
            SequenceRunState state = SequenceRunState;
            lock (state)
            {
                // Assigning by key replaces any schedule the sequence already has, so a sequence
                // has at most one scheduled run at a time.
                state.ScheduledRuns[name] = new ScheduledRunInfo
                {
                    SequenceName = name,
                    RunName = runName,
                    ScheduledTime = DateTime.Now,
                    NextRunTime = nextRunTime,
                    RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Pending,
                    SequenceStateCommon = SequenceStateFor(name, settings),
                };
                state.Write();
            }
            // The invariant culture gives the time the same format whatever the server's locale.
            return Reply(ServerRunStatus.Success, "Scheduled run '{0}' of sequence '{1}' started, next run at {2}", runName, name, nextRunTime.ToString(CultureInfo.InvariantCulture));
        });

        public override Task<ServerRunReply> StopScheduledRun(ServerStopScheduledRunRequest request, ServerCallContext context) => Guard("StopScheduledRun", () =>
        {
            (SequenceInfoInternal sequence, string error) = LocateSequence(request.SequenceName);
            if (error != null)
            {
                return Reply(ServerRunStatus.Error, error);
            }
            SequenceRunState state = SequenceRunState;
            lock (state)
            {
                // An empty SchRunName stops whatever run is scheduled, and a given name must match
                // ignoring case. For example, with 'Hourly' scheduled, 'hourly' stops it and
                // 'Daily' gets a warning.
                if (!state.ScheduledRuns.TryGetValue(sequence.SequenceName, out ScheduledRunInfo scheduledRun)
                    || (!string.IsNullOrEmpty(request.SchRunName) && !request.SchRunName.Equals(scheduledRun.RunName, StringComparison.OrdinalIgnoreCase)))
                {
                    return Reply(ServerRunStatus.Warn, "Sequence '{0}' has no scheduled run '{1}'", sequence.SequenceName, request.SchRunName);
                }
                state.ScheduledRuns.Remove(sequence.SequenceName);
                state.Write();
                // The stored RunName is quoted because the request's name may be empty.
                return Reply(ServerRunStatus.Success, "Scheduled run '{0}' of sequence '{1}' stopped", scheduledRun.RunName, sequence.SequenceName);
            }
        });

        public override Task<ServerGetScriptHostStatusListReply> GetScriptHostStatusList(Empty request, ServerCallContext context)
        {
            var reply = new ServerGetScriptHostStatusListReply();
            reply.ScriptHostStatusList.AddRange(systemStatus.GetScriptHostStatusList());
            return Task.FromResult(reply);
        }

        public override Task<ServerListInstancesReply> ListInstances(Empty request, ServerCallContext context)
        {
            var reply = new ServerListInstancesReply();
            reply.Instances.AddRange(apsInstanceManagement.GetInstances());
            return Task.FromResult(reply);
        }

        /// <summary>
        /// A failed create or delete comes back as Succeeded false with the exception message, not
        /// as a gRPC error.
        /// </summary>
        public override Task<ServerInstanceReply> CreateInstance(ServerApsCreateRequest request, ServerCallContext context)
            => InstanceReply("APS instance '{0}' created", request.InstanceName, () => apsInstanceManagement.CreateInstance(request.InstanceName));

        public override Task<ServerInstanceReply> DeleteInstance(ServerApsDeleteRequest request, ServerCallContext context)
            => InstanceReply("APS instance '{0}' deleted", request.InstanceName, () => apsInstanceManagement.DeleteInstance(request.InstanceName));

        /// <summary>
        /// Connects to the instance's script host (starting it when needed) and has it start the APS
        /// server.
        /// </summary>
        public override async Task<ServerInstanceReply> LaunchInstance(ServerApsCreateRequest request, ServerCallContext context)
        {
            try
            {
                // Opening the connection is inside the try, so a script host that cannot be
                // reached gives a failed reply instead of a call error.
                ScriptHostConnectionManager.ScriptHostConnection connection = connectionManager.OpenConnection(InternalSettingsService.GetNameOrDefault(request.InstanceName));
                // The APS reply's success flag and message are passed to the caller unchanged.
                InitializeApsReply reply = await connection.ShClient.InitializeApsAsync(new Empty()).ResponseAsync.ConfigureAwait(false);
                return new ServerInstanceReply { Succeeded = reply.Succeeded, ReplyMessage = reply.ReplyMessage };
            }
            catch (Exception e)
            {
                return new ServerInstanceReply { Succeeded = false, ReplyMessage = loggerUtilities.LogException(e, "LaunchInstance") };
            }
        }

        /// <summary>
        /// Closes the connection to the instance's script host, which stops it; "*" stops all.
        /// </summary>
        public override Task<ServerInstanceReply> StopInstance(ServerApsStopRequest request, ServerCallContext context)
        {
            // "*" expands to every configured script host name, and any other name goes through
            // GetNameOrDefault.
            IEnumerable<string> names = request.InstanceName == "*"
                ? rtsSettingsService.RtsSettings.script_hosts.Keys.ToList()
                : new[] { InternalSettingsService.GetNameOrDefault(request.InstanceName) };
            var stopped = new List<string>();
            // Only hosts with an open connection are closed and listed, so Succeeded is false when
            // none was open. For example, with A and B configured and only B connected, "*" closes
            // B and replies "Stopped: B".
            foreach (string name in names.Where(connectionManager.IsConnectionOpen))
            {
                connectionManager.CloseConnection(name);
                stopped.Add(name);
            }
            return Task.FromResult(new ServerInstanceReply
            {
                Succeeded = stopped.Count > 0,
                ReplyMessage = stopped.Count > 0 ? "Stopped: " + string.Join(", ", stopped) : "No connected script host to stop",
            });
        }

        /// <summary>
        /// Builds a new message on each call. Null strings become empty because protobuf string
        /// fields reject null.
        /// </summary>
        private ServerListSequencesReply ListSequences()
        {
            SequenceRunState state = SequenceRunState;
            var reply = new ServerListSequencesReply();
            foreach (SequenceInfoInternal sequence in apsInstanceManagement.GetSequences(state))
            {
                var sequenceRec = new SequenceRec
                {
                    SequenceName = sequence.SequenceName,
                    InstanceName = sequence.InstanceName ?? string.Empty,
                    DefaultSchedule = sequence.DefaultSchedule ?? string.Empty,
                    DefaultRange = sequence.DefaultRange ?? string.Empty,
                    Error = sequence.Error ?? string.Empty,
                };
                sequenceRec.ActiveSchedules.AddRange(sequence.ActiveSchedules);
                sequenceRec.ActiveBackfills.AddRange(sequence.ActiveBackfills);
                // Custom fields are added only for sequences that have a state entry with a
                // CustomFields value.
                if (state.SequenceStates.TryGetValue(sequence.SequenceName, out SequenceStateCommon common) && common.CustomFields.Value != null)
                {
                    // Copies: CustomFields changes its records in place, which would change the reply last sent too.
                    sequenceRec.Customfields.AddRange(common.CustomFields.Value.Select(field => field.Clone()));
                }
                reply.Sequences.Add(sequenceRec);
            }
            return reply;
        }

        /// <summary>
        /// An empty name is treated as not found without a lookup, and the error quotes the
        /// sequences path.
        /// </summary>
        private (SequenceInfoInternal, string) LocateSequence(string sequenceName)
        {
            SequenceInfoInternal sequence = string.IsNullOrEmpty(sequenceName) ? null : apsInstanceManagement.LocateSequenceByName(sequenceName);
            return sequence == null
                ? (null, string.Format(CultureInfo.InvariantCulture, "Sequence '{0}' not found in '{1}'", sequenceName, rtsSettingsService.GetSequencesFullPath()))
                : (sequence, null);
        }

        /// <summary>
        /// The error comes from either the name lookup or the settings lookup. When only the
        /// settings lookup fails, the sequence is still returned along with that error.
        /// </summary>
        private (SequenceInfoInternal, SequenceSettings, string) FindSequence(string sequenceName)
        {
            (SequenceInfoInternal sequence, string error) = LocateSequence(sequenceName);
            if (error != null)
            {
                return (null, null, error);
            }
            (SequenceSettings settings, string settingsError) = ctx.SequenceSettingsService.TryGetSequenceSettings(sequence.SequenceName);
            return (sequence, settings, settingsError);
        }

        /// <summary>
        /// Gets or creates the sequence's shared state and replaces its settings. Runs already
        /// linked to that same object see the new settings too.
        /// </summary>
        private SequenceStateCommon SequenceStateFor(string sequenceName, SequenceSettings settings)
        {
            SequenceStateCommon common = SequenceRunState.GetSequenceStateCommon(sequenceName);
            common.SequenceSettings = settings;
            return common;
        }

        private static string NoTimestampMessage(string sequenceName)
            => string.Format(CultureInfo.InvariantCulture, "No timestamp given and sequence '{0}' has no default range", sequenceName);

        /// <summary>
        /// Formats only when args are given, so a lone message containing braces, such as exception
        /// text, passes through without a FormatException.
        /// </summary>
        private ServerRunReply Reply(ServerRunStatus status, string format, params object[] args)
        {
            string message = args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            Log.Information("{ReplyStatus}: {ReplyMessage}", status, message);
            return new ServerRunReply { ReplyMessage = message, ReplyStatus = status };
        }

        /// <summary>
        /// Runs a synchronous handler and wraps its result in a completed task. An exception
        /// becomes an Error reply carrying the text logged under rpcName.
        /// </summary>
        private Task<ServerRunReply> Guard(string rpcName, Func<ServerRunReply> rpc)
        {
            try
            {
                return Task.FromResult(rpc());
            }
            catch (Exception e)
            {
                return Task.FromResult(Reply(ServerRunStatus.Error, loggerUtilities.LogException(e, rpcName)));
            }
        }

        /// <summary>
        /// Wraps a create or delete action: success formats doneFormat with the instance name, and
        /// failure logs and returns only the exception message.
        /// </summary>
        private Task<ServerInstanceReply> InstanceReply(string doneFormat, string instanceName, Action action)
        {
            try
            {
                action();
                return Task.FromResult(new ServerInstanceReply { Succeeded = true, ReplyMessage = string.Format(CultureInfo.InvariantCulture, doneFormat, instanceName) });
            }
            catch (Exception e)
            {
                Log.Error("{Message}", e.Message);
                return Task.FromResult(new ServerInstanceReply { Succeeded = false, ReplyMessage = e.Message });
            }
        }
    }
}
