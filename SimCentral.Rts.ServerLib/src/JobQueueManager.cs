/*
 * Runs scheduled sequence runs through one queue and one consumer task per script host, so runs
 * for one host execute one at a time while different hosts proceed in parallel. Enqueue marks runs
 * Queued, persists the shared run state, groups runs by host and creates each host's queue and
 * consumer on first use. Each consumer dequeues a run, then skips it or marks it Running, retries
 * attempts against the host connection, records timings and marks it Completed, persisting state
 * at each status change. Dispose cancels the token shared by all consumers and waits for them.
 */
using RtsTaskCommon;
using Serilog;
using SimCentral.Rts.ServerLib.RunInfo;
using SimCentral.Rts.ServerLib.SequenceRun;
using static SimCentral.Rts.ServerLib.SequenceRun.Sequence;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using Simcentralrts;
using System;
using System.Collections.Concurrent;
using System.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Rts.ServerLib
{
    [Export(typeof(IJobQueueManager))]
    [Shared]
    public class JobQueueManager : IJobQueueManager, IDisposable
    {
        /// <summary>
        /// Host names are compared ignoring case, so "HostA" and "hosta" share one queue and one
        /// consumer even though Enqueue groups them separately.
        /// </summary>
        private readonly ConcurrentDictionary<string, ScriptHostQueue> queues =
            new ConcurrentDictionary<string, ScriptHostQueue>(StringComparer.InvariantCultureIgnoreCase);

        private readonly CommonContext ctx;
        private readonly InternalSettingsService internalSettingsService;
        private readonly ISequenceRunStateFactory sequenceRunStateFactory;
        private readonly IScriptHostConnectionManager connectionManager;
        private readonly ISequenceCreator sequenceCreator;
        private readonly LoggerUtilities loggerUtilities;
        private readonly ExportFactory<ISequenceProgressUpdate> sequenceProgressUpdateExportFactory;
        /// <summary>
        /// Holds a single task covering every consumer started so far, chained with Task.WhenAll in
        /// CreateScriptHostQueue, so Dispose can wait on all of them at once.
        /// </summary>
        private Task consumeQueueTask;
        /// <summary>
        /// Static, so it counts constructions across the process; it is only read by the Dispose
        /// log message.
        /// </summary>
        private static int instanceCount;

        private SequenceRunState SequenceRunState => sequenceRunStateFactory.SequenceRunState;

        [ImportingConstructor]
        public JobQueueManager(
            CommonContext ctx,
            InternalSettingsService internalSettingsService,
            ISequenceRunStateFactory sequenceRunStateFactory,
            IScriptHostConnectionManager connectionManager,
            IExternalDependencies ex,
            ISequenceCreator sequenceCreator,
            LoggerUtilities loggerUtilities,
            ExportFactory<ISequenceProgressUpdate> sequenceProgressUpdateExportFactory)
        {
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.sequenceRunStateFactory = sequenceRunStateFactory;
            this.connectionManager = connectionManager;
            Ex = ex;
            this.sequenceCreator = sequenceCreator;
            this.loggerUtilities = loggerUtilities;
            this.sequenceProgressUpdateExportFactory = sequenceProgressUpdateExportFactory;

            instanceCount++;
        }

        public IExternalDependencies Ex { get; }

        /// <summary>
        /// One token source shared by every consumer; cancelling it stops all host queues together.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();

        private ILogger Log => loggerUtilities.LoggerSession.Log;

        /// <summary>
        /// Read through the service on each access, so the retry count and the retry delay are
        /// fetched when used.
        /// </summary>
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        public void Dispose()
        {
            Log.Information("JobQueueManager.Dispose - instanceCount: {0}", instanceCount);
            // Cancel first so consumers blocked in DequeueAsync or a retry delay wake up and leave
            // their loops. Disposing the source before the wait could make a still-running
            // consumer fail when it reads cts.Token.
            cts?.Cancel();
            Log.Information("JobQueueManager.Disposed - Waiting for consumeQueueTask");
            consumeQueueTask?.Wait();
            cts?.Dispose();
            cts = null;
            Log.Information("JobQueueManager.Disposed");
        }

        /// <summary>
        /// With an empty array the state is still written and no queue is touched.
        /// </summary>
        public void Enqueue(params ScheduledRunInfo[] schRunInfos)
        {
            foreach (ScheduledRunInfo schRunInfo in schRunInfos)
            {
                schRunInfo.RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Queued;
            }
            // Persist the Queued status before queuing so the saved state shows it even if a
            // consumer picks the run up at once.
            SequenceRunState.Write();

            // Runs are grouped by their sequence's script host, and each group is handed to that
            // host's queue in one call.
            foreach (IGrouping<string, ScheduledRunInfo> schRunGroup in schRunInfos.GroupBy(schRunInfo => schRunInfo.SequenceSettings.script_host))
            {
                // The first run for a host creates its queue and starts its consumer; later runs
                // reuse both.
                ScriptHostQueue scriptHostQueue = queues.GetOrAdd(schRunGroup.Key, CreateScriptHostQueue);
                scriptHostQueue.Enqueue(schRunGroup.ToArray());
            }
        }

        private ScriptHostQueue CreateScriptHostQueue(string scriptHostName)
        {
            ScriptHostQueue scriptHostQueue = new ScriptHostQueue();
            // ConsumeQueue runs synchronously until its first await that doesn't complete at once,
            // then continues in the background.
            Task newTask = ConsumeQueue(scriptHostName, scriptHostQueue);
            // If the combined task has finished, the new consumer replaces it; otherwise they are
            // combined. Example: A is running and B is created, giving WhenAll(B, A); then C gives
            // WhenAll(C, WhenAll(B, A)).
            consumeQueueTask =
                consumeQueueTask == null || consumeQueueTask.IsCompleted
                ? newTask
                : Task.WhenAll(newTask, consumeQueueTask);
            return scriptHostQueue;
        }

        private async Task ConsumeQueue(string scriptHostName, ScriptHostQueue scriptHostQueue)
        {
            // Processes one run at a time, so a host's next run starts only after the previous
            // one, including all its retries, has finished.
            while (!cts.IsCancellationRequested)
            {
                try
                {
                    ScheduledRunInfo nextScheduledRunInfo = await scriptHostQueue.DequeueAsync(cts.Token).ConfigureAwait(false);
                    LogQueueStatus("Executing sequence", nextScheduledRunInfo, scriptHostQueue);
                    await ProcessScheduledRunAsync(nextScheduledRunInfo, cts.Token).ConfigureAwait(false);
                    LogQueueStatus("Completed execution", nextScheduledRunInfo, scriptHostQueue);
                }
                catch (OperationCanceledException)
                {
                    Log.Information("Scripthost '{ScriptHostName}' queue has been canceled.", scriptHostName);
                    break;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged and the loop goes on to the next run, so one
                    // faulty run doesn't stop the host's queue. The run itself was already marked
                    // Completed by ProcessScheduledRunAsync's finally block.
                    Log.Error(ex, "Scripthost '{ScriptHostName}' queue consumption has failed.", scriptHostName);
                }
            }
        }

        private void LogQueueStatus(string message, ScheduledRunInfo current, ScriptHostQueue scriptHostQueue)
        {
            string NextMessage()
            {
                // The head of the queue is shown only when something is still queued; otherwise
                // the message ends after the current run.
                ScheduledRunInfo next = scriptHostQueue.Count > 0 ? scriptHostQueue.Peek() : null;
                if (next is object)
                {
                    return string.Format(CultureInfo.InvariantCulture, " | Next in queue '{0}' @ {1} | Total queued = {2} ({3})", next.SequenceName, next.NextRunTime, scriptHostQueue.Count, GetFormattedNext16InQueue());
                }
                return string.Empty;
            }
            string GetFormattedNext16InQueue()
            {
                var unorderedItems = scriptHostQueue.UnorderedItems;
                // The per-item list is built only at Debug level, to avoid formatting it
                // otherwise.
                if (Log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
                {
                    // Only the 16 items taken from the unordered view are sorted by priority.
                    // Example: with 20 queued, 16 entries are listed followed by ",…", while
                    // "Total queued" shows 20.
                    return string.Join(",", unorderedItems.Take(16).OrderBy(item => item.Priority).Select(item => $"[{item.Element.SequenceName};{item.Priority}]"))
                        + ( unorderedItems.Count > 16 ? ",…" : string.Empty);
                }
                return string.Empty;
            }
            Log.Information("[{0}] {1} '{2}' @ {3}{4}", current.SequenceSettings.script_host, message, current.SequenceName, current.NextRunTime, NextMessage());
        }

        private async Task ProcessScheduledRunAsync(ScheduledRunInfo nextJobToRun, CancellationToken ct)
        {
            // Check if sequence is background running
            string sequenceName = nextJobToRun.SequenceName;
            // A sequence already running in the background is skipped, marked Completed so the
            // scheduler gives it its next slot, with no timings written.
            if (SequenceRunState.BackgroundRuns.TryGetValue(sequenceName, out BackfillRunInfo runInfo))
            {
                Log.Information("The Sequence '{0}' is already running in background for timestamp '{1}'", sequenceName, runInfo);
                nextJobToRun.RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Completed;
                SequenceRunState.Write();
                return;
            }

            (string scriptHostName, string error) = ctx.GetScriptHostName(sequenceName);
            // An unresolved host is logged and the run is marked Completed without any attempt,
            // and its last-actual fields are left unchanged.
            if (scriptHostName == null)
            {
                Log.Error("{0}", error);
                nextJobToRun.RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Completed;
                SequenceRunState.Write();
                return;
            }

            // Mark Running and persist before invoking, then Completed afterwards (also when the run
            // throws), so the stored state reflects an in-progress run.
            nextJobToRun.RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Running;
            SequenceRunState.Write();
            // This invariant-culture string of NextRunTime is both the timestamp passed to
            // CreateSequence and the one used in logs.
            string histTimestamp = nextJobToRun.NextRunTime.ToString(CultureInfo.InvariantCulture);
            SequenceRunResponse result = new SequenceRunResponse(ScriptRunStatus.None);
            // Reset by every attempt, so the recorded start time is that of the last attempt.
            DateTime lastActualRunStartTime = DateTime.Now;

            try
            {
                await ProcessScheduledRunForTimestampAsync(nextJobToRun, sequenceName, scriptHostName, histTimestamp, ct).ConfigureAwait(false);
            }
            finally
            {
                // result here is still the local seeded with None; attempts assign the
                // captured variable inside the local functions, so this records the last attempt's
                // status.
                nextJobToRun.LastActualStatus = result.ScriptRunStatus;
                nextJobToRun.LastActualNextRunTime = nextJobToRun.NextRunTime;
                nextJobToRun.LastActualRunStartTime = lastActualRunStartTime;
                nextJobToRun.LastActualRunEndTime = DateTime.Now;

                nextJobToRun.RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Completed;
                SequenceRunState.Write();
            }


            // This is not reached when the attempts throw, for example on cancellation, because
            // the exception leaves right after the finally block.
            if (result.ShouldRestart(out string reason))
            {
                Log.Warning("[{0}] ProcessScheduledRunAsync - RtsServer closing connection to ScriptHost because {1}, for timestamp: '{2}' for sequence: {3}", scriptHostName, reason, histTimestamp, sequenceName);
                // If response code indicates restart after a failure, then close connection
                connectionManager.CloseConnection(scriptHostName);
            }

            async Task ProcessScheduledRunForTimestampAsync(ScheduledRunInfo nextJobToRun, string sequenceName, string scriptHostName, string histTimestamp, CancellationToken ct)
            {
                // Example: a setting of 3 lets the loop run with the counter at 2, 1 and 0, which
                // is at most three attempts. A success breaks out with the counter at 0 or more,
                // so the skip message is logged only when every attempt failed. A setting of 0 or
                // less runs no attempt and leaves result at None.
                int retryTimeoutCount = Internal.restart_after_consecutive_timeouts;
                while (--retryTimeoutCount >= 0)
                {
                    bool success = await ProcessScheduledRunAsyncAttempt(histTimestamp).ConfigureAwait(false);

                    if (success)
                        break;

                    Log.Warning("[{0}] ProcessScheduledRunForTimestampAsync - will retry timestamp '{1}' for sequence {2}.  Retries remaining: {3}", scriptHostName, histTimestamp, sequenceName, retryTimeoutCount);
                    // The delay also follows the last failed attempt, and cancelling it throws
                    // OperationCanceledException out to the consumer.
                    await Task.Delay(Internal.schedulegap_timeout, ct).ConfigureAwait(false);
                }
                if (retryTimeoutCount < 0)
                {
                    Log.Warning("[{0}] ProcessScheduledRunForTimestampAsync - skipping timestamp '{1}' after {2} retries for sequence {3}", scriptHostName, histTimestamp, Internal.restart_after_consecutive_timeouts, sequenceName);
                }
            }

            async Task<bool> ProcessScheduledRunAsyncAttempt(string histTimestamp)
            {
                // scriptHostName cannot be null
                ScriptHostConnectionManager.ScriptHostConnection conn = connectionManager.OpenConnection(scriptHostName);
                lastActualRunStartTime = DateTime.Now;
                // Preset to Failed, so an attempt that throws before InvokeAsync returns is
                // recorded as Failed.
                result = new SequenceRunResponse(ScriptRunStatus.Failed);

                try
                {
                    Log.Debug("[{0}] ProcessScheduledRunForTimestampAsync - attempt scheduled invoke for timestamp: {1}, for sequence name: {2}", scriptHostName, histTimestamp, sequenceName);

                    // A fresh progress reporter is created for each attempt and disposed when the
                    // attempt ends, seeded from the run's SequenceStateCommon.
                    using (Export<ISequenceProgressUpdate> sequenceProgress = sequenceProgressUpdateExportFactory.CreateExport())
                    {
                        sequenceProgress.Value.Initialize(null, nextJobToRun.SequenceStateCommon);

                        using (Export<ISequence> seq = sequenceCreator.CreateSequence(conn, sequenceName, histTimestamp, sequenceProgress.Value))
                        {
                            result = 
                                await seq.Value.InvokeAsync(ct).ConfigureAwait(false);

                            // Only a status that calls for a restart leads to a retry. Any other
                            // outcome, including a non-restart failure, returns true and ends the
                            // retries.
                            if (result.ScriptStatusRestartOnFailure(out string failureReason))
                            {
                                Log.Warning("[{0}] ProcessScheduledRunAsync - RtsServer closing connection to ScriptHost because {1}, timestamp: '{2}' for sequence name: {3}", 
                                    scriptHostName, failureReason, histTimestamp, sequenceName);
                                // If response code indicates restart after a failure, then close connection
                                connectionManager.CloseConnection(scriptHostName);
                                return false;
                            }
                            return true;
                        }
                    }
                }
                catch (Grpc.Core.RpcException)
                {
                    // An RPC failure closes the connection and returns false, so the retry loop
                    // tries this timestamp again after the delay.
                    Log.Warning("[{ScriptHostName}] Rpc disconnect (will restart).  Skipping histTimestamp: '{HistTimestamp}' for sequence {SequenceName}", scriptHostName, histTimestamp, sequenceName);
                    // Close connection to RtsScript since there was undoubtable an exception thrown while invoking
                    connectionManager.CloseConnection(scriptHostName);
                    return false;
                }
                catch (OperationCanceledException)
                {
                    Log.Information("[{0}] Sequence '{1}' execution canceled for histTimestamp: '{2}'.",
                        scriptHostName, sequenceName, histTimestamp);
                    // Cancelation causes exception to propogate (since task is faulted)
                    throw;
                }
            }
        }
    }
}
