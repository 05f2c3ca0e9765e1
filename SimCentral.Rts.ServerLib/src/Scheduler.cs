using CsvHelper;
using CsvHelper.Configuration;
using Grpc.Core;
using Newtonsoft.Json;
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
using System.Collections.Generic;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using static RtsTaskCommon.Common;

namespace SimCentral.Rts.ServerLib
{
  [Export(typeof(IScheduler))]
  [Shared]
  class Scheduler : IScheduler
  {
    private readonly CommonContext ctx;
    private readonly InternalSettingsService internalSettingsService;
    private InternalSettings Internal => internalSettingsService.InternalSettings;
    private readonly RtsSettingsService rtsSettingsService;

    /// <summary>
    /// Static, so it counts every construction in the process; the value is only logged when the
    /// scheduler is cancelled.
    /// </summary>
    private static int instanceCount = 0;

    /// <summary>
    /// Keys compare case-insensitively, so sequence names that differ only in case share one token
    /// source.
    /// </summary>
    private readonly ConcurrentDictionary<string, CancellationTokenSource> tokenSourceBackgroundRuns = new ConcurrentDictionary<string, CancellationTokenSource>(StringComparer.InvariantCultureIgnoreCase);
    internal CancellationTokenSource TokenSourceScheduledRuns;

    /// <summary>
    /// Case-insensitive like the token map, so a backfill flag set under one casing is found under
    /// another.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> isScheduledForBackgroundRun = new ConcurrentDictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
    /// <summary>
    /// Holds at most one backfill task per sequence name; a new start for the same name overwrites
    /// the entry.
    /// </summary>
    internal ConcurrentDictionary<string, Task> TaskBackfillRuns = new ConcurrentDictionary<string, Task>(StringComparer.InvariantCultureIgnoreCase);
    internal Task TaskScheduledRuns;

    private RunInfo.SequenceRunState SequenceRunState => sequenceRunStateFactory.SequenceRunState;
    private readonly ISequenceRunStateFactory sequenceRunStateFactory;

    public IExternalDependencies Ex { get; }
    public ISequenceCreator SequenceCreator { get; }

    private readonly IScriptHostConnectionManager connectionManager;
    private readonly IJobQueueManager jobQueueManager;
    private readonly LoggerUtilities loggerUtilities;
    private ILogger Log => loggerUtilities.LoggerSession.Log;
    private readonly ExportFactory<ISequenceProgressUpdate> sequenceProgressUpdateExportFactory;
    private readonly IRtsApsInstanceManagement rtsApsInstanceManagement;

    [ImportingConstructor]
    public Scheduler(CommonContext ctx, InternalSettingsService internalSettingsService, RtsSettingsService rtsSettingsService, IRtsApsInstanceManagement rtsApsInstanceManagement, ISequenceRunStateFactory sequenceRunStateFactory, IScriptHostConnectionManager connectionManager, IJobQueueManager jobQueueManager, IExternalDependencies ex, ISequenceCreator sequenceCreator, LoggerUtilities loggerUtilities, ExportFactory<ISequenceProgressUpdate> sequenceProgressUpdateExportFactory)
    {
      this.ctx = ctx;
      this.internalSettingsService = internalSettingsService;
      this.rtsSettingsService = rtsSettingsService;
      this.rtsApsInstanceManagement = rtsApsInstanceManagement;
      this.sequenceRunStateFactory = sequenceRunStateFactory;
      this.connectionManager = connectionManager;
      this.jobQueueManager = jobQueueManager;
      Ex = ex;
      this.SequenceCreator = sequenceCreator;
      this.loggerUtilities = loggerUtilities;
      this.sequenceProgressUpdateExportFactory = sequenceProgressUpdateExportFactory;
      instanceCount++;
    }

    public void Cancel()
    {
      Log.Information("Scheduler.Dispose - instanceCount: {0}", instanceCount);
      Log.Information("Stopping scheduled runs");
      TokenSourceScheduledRuns.Cancel();

      Log.Information("Scheduler.Dispose - TaskScheduledRuns waiting");
      // The wait is bounded by the configured timeout, so shutdown goes on even if the loop does
      // not end.
      TaskScheduledRuns.Wait(Internal.long_timeout);

      Log.Information("Scheduler.Dispose - Stopping background runs");
      // The keys are copied first because the backfill tasks remove entries from BackgroundRuns
      // while this loop stops them.
      foreach (var sequenceName in SequenceRunState.BackgroundRuns.Keys.ToList())
      {
        Log.Information("Scheduler.Dispose - StopBackfillSequence: {0}", sequenceName ?? string.Empty);
        StopBackfillSequence(sequenceName);
      }

      Log.Information("Scheduler.Disposed - jobQueueManager.Dispose");
      jobQueueManager.Dispose();
      Log.Information("Scheduler.Disposed");
    }

    /// <summary>
    /// Stops the scheduler for the backfill run.
    /// </summary>
    /// <param name="sequenceName">Sequence name.</param>
    public void StopBackfillSequence(string sequenceName)
    {
      // If scheduler is not running then return.
      if (!isScheduledForBackgroundRun.TryGetValue(sequenceName, out var isScheduled) || !isScheduled)
      {
        return;
      }

      Log.Information("Requesting cancel of background sequence run: {0}", sequenceName);
      // Marking the persisted run as canceled before the wait lets the recorded state show the
      // cancel even if the task does not stop in time.
      if (SequenceRunState.BackgroundRuns.TryGetValue(sequenceName, out var brunInfo))
      {
        brunInfo.Status = ScriptRunStatus.Stopped;
      }

      CancellationTokenSource ct = null;

      try
      {
        ct = CancelAndWaitBackfill(sequenceName);
      }
      finally
      {

        // If retrieved then dispose
        ct?.Dispose();
      }
    }

    /// <summary>
    /// Cancels and waits for backfill.
    /// </summary>
    /// <returns>The and wait backfill.</returns>
    /// <param name="sequenceName">Sequence name.</param>
    private CancellationTokenSource CancelAndWaitBackfill(string sequenceName)
    {
      var ct = CancelBackfillForSequence(sequenceName);
      var isCompleted = WaitForBackfillsToComplete(sequenceName);

      if (!isCompleted)
      {
        // The task may still be using the token, so disposing it now could make that task throw
        // ObjectDisposedException.
        Log.Warning("Could not stop Backfill background task.  Cancellation token won't be disposed.");
        ct = null;
      }
      return ct;
    }

    /// <summary>
    /// Cancels the backfill for sequence.
    /// </summary>
    /// <returns>The backfill for sequence.</returns>
    /// <param name="sequenceName">Sequence name.</param>
    private CancellationTokenSource CancelBackfillForSequence(string sequenceName)
    {
      CancellationTokenSource ct = null;
      if (tokenSourceBackgroundRuns.TryRemove(sequenceName, out ct))
      {
        ct.Cancel();
      }

      return ct;
    }

    /// <summary>
    /// Waits for backfills to complete.
    /// </summary>
    /// <returns><c>true</c>, if for backfills to complete was waited, <c>false</c> otherwise.</returns>
    /// <param name="sequenceName">Sequence name.</param>
    private bool WaitForBackfillsToComplete(string sequenceName)
    {
      bool isCompleted = false;
      try
      {
        Log.Debug("Scheduler - Waiting sequence scheduler to stop");
        // The task entry is removed even if the wait times out, so a later start can register a
        // new task under the same name.
        if (TaskBackfillRuns.TryRemove(sequenceName, out var bt))
        {
          try
          {
            isCompleted = bt.Wait(Internal.long_timeout);
          }
          catch
          {
            //noop
          }
        }
        else
        {
          Log.Error("Backfill run for sequence: {0} was not found.", sequenceName);
        }
        Log.Debug("Scheduler - sequence scheduler stopped");
        // The flag is cleared even when the wait timed out, so a new backfill for this sequence
        // can be started.
        isScheduledForBackgroundRun[sequenceName] = false;
      }
      catch (OperationCanceledException)
      {
        Log.Debug("Scheduler - Operation canceled normally");
      }
      catch (AggregateException ae)
      {
        try
        {
          // This rethrows the inner exception with its original stack trace. Only cancellation is
          // swallowed; any other inner exception propagates to the caller.
          ExceptionDispatchInfo.Capture(ae.InnerException).Throw();
        }
        catch (OperationCanceledException)
        {
          Log.Debug("Scheduler - Operation canceled normally");
        }
      }

      return isCompleted;
    }

    /// <summary>
    /// Starts the backfill sequence.
    /// </summary>
    /// <param name="backfillRunInfo">background Run info.</param>
    public void StartBackfillSequence(BackfillRunInfo backfillRunInfo)
    {
      String sequenceName = backfillRunInfo.SequenceName;

      // The flag is set before the task starts, so the run it launches already sees itself as a
      // background run and skips finished timestamps.
      isScheduledForBackgroundRun[sequenceName] = true;
      TaskBackfillRuns[sequenceName] = BackgroundRun(backfillRunInfo);
    }

    /// <summary>
    /// Starts a background run.
    /// </summary>
    /// <returns>The run.</returns>
    /// <param name="backfillRunInfo">Background run info.</param>
    internal Task BackgroundRun(BackfillRunInfo backfillRunInfo)
    {
      var sequenceName = backfillRunInfo.SequenceName;
      var scriptHostName = backfillRunInfo.ScriptHostName;
      var timestampName = backfillRunInfo.Timestamp;
      // The token source is registered under the sequence name before Task.Run.
      // ProcessFileBasedTimestamp and ProcessRangeBasedTimestamp look it up by that name, so it
      // must be in place when they start.
      var tokenSource = new CancellationTokenSource();
      tokenSourceBackgroundRuns[sequenceName] = tokenSource;

      Log.Information("BackgroundRun -- Sequence: {0}", sequenceName);
      var task = Task.Run(async () =>
      {
        RtsProgress progressReport = new RtsProgress();
        var progress = new Progress<RtsProgress>((report) =>
        {
          // This callback falls back to the current time when a report has no last-run timestamp.
          backfillRunInfo.LastRunTimestamp = report.LastRunTimestamp ?? DateTime.UtcNow;
          progressReport = report;
        });

        try
        {
          bool isCancellationRequested = false;
          bool hasFailure = false;

          do
          {
            try
            {
              try
              {
                backfillRunInfo.Status = ScriptRunStatus.Running;
                using var sequenceProgressUpdate = this.sequenceProgressUpdateExportFactory.CreateExport();

                sequenceProgressUpdate.Value.Initialize(null, backfillRunInfo.SequenceStateCommon);

                // A pass that returns normally ends the retry loop, whatever status the sequence
                // reports.
                backfillRunInfo.Status = await ProcessSeqRunRequest(scriptHostName, sequenceName, timestampName, progress, sequenceProgressUpdate.Value, tokenSource.Token).ConfigureAwait(false);
                // A cancel that arrives while the pass is finishing still counts as a failure, so
                // the persisted background state and the CSV files are left in place, and the run
                // stays Stopped as StopBackfillSequence marked it, not the status the pass returned.
                if (tokenSource.IsCancellationRequested)
                {
                  hasFailure = true;
                  backfillRunInfo.Status = ScriptRunStatus.Stopped;
                  Log.Debug("[{ScriptHostName}] Backfill - ProcessSeqRunRequest Canceled, for sequence '{SequenceName}', timestamp: '{TimestampName}'", scriptHostName, sequenceName, timestampName);
                }

                // Reached only after a normal return, so the loop does not repeat.
                isCancellationRequested = true;
              }
              catch (Grpc.Core.RpcException)
              {
                // The retry flag stays false here, so the loop runs the whole request again after
                // dropping the connection and pausing one second.
                Log.Warning("[{0}] Rpc disconnect (will restart)", scriptHostName);
                connectionManager.CloseConnection(scriptHostName);
                await Task.Delay(1000).ConfigureAwait(false);
              }
              catch (RestartException)
              {
                Log.Warning("[{0}] Restart from ScriptHost (will restart)", scriptHostName);
                connectionManager.CloseConnection(scriptHostName);
                await Task.Delay(1000).ConfigureAwait(false);
              }
              catch (OperationCanceledException)
              {
                isCancellationRequested = true;
                hasFailure = true;
                Log.Debug("Backfill - Operation canceled normally");
              }
              catch (JsonSerializationException jsonException)
              {
                // A settings-file error is not retried: rerunning would read the same file and
                // fail the same way.
                isCancellationRequested = true;
                hasFailure = true;
                Log.Warning("Backfill - Operation canceled because of file format error: {0}", jsonException.Message);
              }
              catch (Exception ex)
              {
                // Any other error also leaves the retry flag false, so the request is retried
                // after the connection is closed.
                loggerUtilities.LogException(ex, string.Format(CultureInfo.InvariantCulture, "[{0}] ProcessSeqRunRequest failed.", scriptHostName));
                try
                {
                  connectionManager.CloseConnection(scriptHostName);
                  await Task.Delay(1000).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                  Log.Warning("[{0}] Failed to close connection.", scriptHostName);
                  loggerUtilities.LogException(e, null);
                }

                Log.Warning("[{0}] Backfill - Attempting to recover", scriptHostName);
              }
            }
            finally
            {
              // This runs only on a pass that will be retried. The timestamp is merged into the
              // failed CSV, and the sorted set drops a timestamp that is already there.
              if (!isCancellationRequested && progressReport.Timestamp.HasValue)
              {
                var failedFilePath_ = GetFailedFilePath(sequenceName);
                try
                {
                  var csvRecords_ = ReadCsvTimestampFile(failedFilePath_);

                  var key = new TimestampEntry { Timestamp = progressReport.Timestamp.Value };
                  csvRecords_.Add(key);

                  WriteCsvTimestampFile(csvRecords_, failedFilePath_);

                  Log.Information("[{ScriptHostName}] Scheduler - Failed timestamp: {Timestamp}", scriptHostName, progressReport.Timestamp.Value);
                }
                catch (Exception e)
                {
                  Log.Error("Failed updating file: {FailedFilepath} for timestamp: {Timestamp}", failedFilePath_, progressReport.Timestamp.Value);
                  loggerUtilities.LogException(e, null);
                }
              }
            }
          }
          while (!isCancellationRequested);

          // Persisted state is cleared and the CSV files are moved only after a pass with no
          // cancel and no file-format error.
          if (!hasFailure)
          {
            SequenceRunState?.BackgroundRuns.Remove(sequenceName);
            SequenceRunState?.Write();

            // This removes the token source from the map and hands it back, so the finally block
            // cancels and disposes it once. If StopBackfillSequence has already removed it, this
            // returns null and the stopper owns disposal.
            tokenSource = CancelBackfillForSequence(sequenceName);
            isScheduledForBackgroundRun[sequenceName] = false;

            // Move the processed files
            MoveCsvTimestampFiles(sequenceName);

            Log.Information("Backfill completed for sequence: {SequenceName} and timestamp: {TimestampName}", sequenceName, timestampName);
          }
        }
        catch (OperationCanceledException)
        {
          Log.Debug("Scheduler - StartBackgroundSequence Operation canceled normally");
        }
        catch (Exception ex)
        {
          loggerUtilities.LogException(ex, null);
        }
        finally
        {
          // Null when another caller took ownership of the token source; in that case nothing is
          // cancelled or disposed here.
          tokenSource?.Cancel();
          tokenSource?.Dispose();
        }
      }, tokenSource.Token);

      return task;
    }

    /// <summary>
    /// Starts the scheduled runs.
    /// </summary>
    public void StartScheduledRuns()
    {
      // Hook to initialize the last runs - ugly.
      SetupScheduledRunsOnStartup();

      // reset our cancellation token, restart the main loop
      TokenSourceScheduledRuns = new CancellationTokenSource();

      TaskScheduledRuns = Task.Run(() =>
      {
        var isCancellationRequested = false;
        do
        {
          try
          {
            // NextIteration receives the token, so a cancel can end the wait between iterations.
            while (!TokenSourceScheduledRuns.IsCancellationRequested)
            {
              ProcessScheduledRuns();

              Ex.NextIteration(internalSettingsService, TokenSourceScheduledRuns.Token);
            }
            isCancellationRequested = true;
            Log.Debug("Scheduler - StartScheduledRuns Operation canceled normally");
          }
          catch (OperationCanceledException)
          {
            isCancellationRequested = true;
            Log.Debug("Scheduler - StartScheduledRuns Operation canceled normally");
          }
          catch (AggregateException ae)
          {
            try
            {
              ExceptionDispatchInfo.Capture(ae.InnerException).Throw();
            }
            catch (OperationCanceledException)
            {
              isCancellationRequested = true;
              Log.Debug("Scheduler - StartScheduledRuns Operation canceled normally");
            }
          }
          catch (Exception ex)
          {
            // Any error other than cancellation restarts the scheduling loop instead of ending the
            // task.
            loggerUtilities.LogException(ex, "Scheduler - StartScheduledRuns Exception");
            Log.Information(ex, "Scheduler - Restarting scheduler");
          }
        }
        while (!isCancellationRequested);
      }, TokenSourceScheduledRuns.Token);
    }

    private static void SetupScheduledRunsOnStartup()
    {
    }

    #region TimeStamp Utility Methods
    /// <summary>
    /// Try to get timestamp value.
    /// </summary>
    /// <returns><c>true</c>, if get timestamp value was tryed, <c>false</c> otherwise.</returns>
    /// <param name="timestampNameOrValue">Timestamp name or value.</param>
    /// <param name="timestampValue">Timestamp value.</param>
    public bool TryGetTimestampValue(string timestampNameOrValue, out DateTime timestampValue)
    {
      // Parsing uses the invariant culture. Any string that does not parse is treated as a
      // timestamp name from the sequence settings.
      return DateTime.TryParse(timestampNameOrValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out timestampValue);
    }

    /// <summary>
    /// Processes the seq run request.
    /// </summary>
    /// <returns>The seq run request.</returns>
    /// <param name="scriptHostName">Script host name.</param>
    /// <param name="sequenceName">Sequence name.</param>
    /// <param name="timestampNameOrValue">Timestamp name or value.</param>
    /// <param name="progress">Progress.</param>
    /// <param name="ct">Ct.</param>
    public Task<ScriptRunStatus> ProcessSeqRunRequest(string scriptHostName, string sequenceName, string timestampNameOrValue, IProgress<RtsProgress> progress, ISequenceProgressUpdate sequenceProgressUpdate, CancellationToken ct)
    {
      if (this.TryGetTimestampValue(timestampNameOrValue, out DateTime timestampValue))
      {
        // The passed value is a timestamp
        ScriptHostConnectionManager.ScriptHostConnection shConn = connectionManager.OpenConnection(scriptHostName);
        // Formatting with the invariant culture keeps the value readable by the same invariant
        // parse.
        var timestamp = timestampValue.ToString(CultureInfo.InvariantCulture);
        using var sequence = SequenceCreator.CreateSequence(shConn, sequenceName, timestamp, sequenceProgressUpdate);
        // Blocking on .Result wraps failures in AggregateException instead of throwing them
        // directly.
        var response = sequence.Value.InvokeAsync(ct).Result;

        var shouldRestart = response.ShouldRestart(out var adcError);
        if (shouldRestart)
        {
          Log.Warning(
              "[{0}] ProcessSeqRunRequest - RtsServer closing connection to ScriptHost because {1}, for timestamp: '{2}' for sequence: {3}",
             scriptHostName, adcError, timestamp, sequenceName);

          connectionManager.CloseConnection(scriptHostName);
        }

        return Task.FromResult(response.ScriptRunStatus);
      }
      else
      {
        // The passed value is a timestamp name
        var sequenceNameLocal = timestampNameOrValue;
        var sequenceInfo = rtsApsInstanceManagement.LocateSequenceByName(sequenceName);

        return ProcessNamedTimestamps(scriptHostName, sequenceNameLocal, progress, sequenceProgressUpdate, sequenceInfo.SequenceName, ct);
      }
    }

    /// <summary>
    /// Runs the sequence track change.
    /// </summary>
    /// <returns>The sequence track change.</returns>
    /// <param name="shConn">Sh conn.</param>
    /// <param name="sequenceName">Sequence name.</param>
    /// <param name="timestamp">Timestamp.</param>
    /// <param name="completedRecords">Completed records.</param>
    /// <param name="completedFilepath">Completed filepath.</param>
    /// <param name="ct">Ct.</param>
    private SequenceRunResponse RunSequenceTrackChange(ScriptHostConnectionManager.ScriptHostConnection shConn, string sequenceName, DateTime timestamp, SortedSet<TimestampEntry> completedRecords, string completedFilepath, ScriptEvent scriptEvent, ISequenceProgressUpdate sequenceProgressUpdate, CancellationToken ct = default(System.Threading.CancellationToken))
    {
      using var sequence = this.SequenceCreator.CreateSequence(shConn, sequenceName, timestamp.ToString(CultureInfo.InvariantCulture), sequenceProgressUpdate);
      var response = sequence.Value.InvokeAsync(scriptEvent, ct).Result;

      if (ScriptEvent.Run == scriptEvent)
      {
        // Only a successful Run that does not request a restart is recorded as completed; Init
        // and Shutdown are never recorded.
        if (response.ScriptRunStatus == ScriptRunStatus.Succeeded
          && !response.ScriptStatusRestartOnFailure(out string formattedStatus))
        {
          // Write the record to the completed timestamp records
          completedRecords.Add(new TimestampEntry { Timestamp = timestamp });

          // Write the file out to filesystem (WRITE)
          WriteCsvTimestampFile(completedRecords, completedFilepath);
        }
      }

      return response;
    }

    private static void WriteCsvTimestampFile(SortedSet<TimestampEntry> csvRecords, string csvFilePath)
    {
      // StreamWriter truncates the file, so the whole set is written each time instead of
      // appended.
      using var sw = new StreamWriter(csvFilePath);
      using var writer = new CsvWriter(sw, CultureInfo.InvariantCulture);
      writer.WriteRecords(csvRecords);
    }

    public bool MoveCsvTimestampFiles(string sequenceName)
    {
      var failedFilepath = GetFailedFilePath(sequenceName);

      if (File.Exists(failedFilepath))
      {
        // File.Move throws if the destination already exists.
        File.Move(failedFilepath, loggerUtilities.GetLogDataFilePath(sequenceName, Internal.failed_csv));
      }

      var completedFilepath = GetCompletedFilePath(sequenceName);
      if (!File.Exists(completedFilepath))
      {
        // Returns false when there is no completed file, even though the failed file may already
        // have been moved.
        return false;
      }

      File.Move(completedFilepath, loggerUtilities.GetLogDataFilePath(sequenceName, Internal.completed_csv));

      return true;
    }

    private string GetCompletedFilePath(string sequenceName)
    {
      return rtsSettingsService.ConstructCompletedFilepath(rtsSettingsService.GetSequenceFullDirPath(sequenceName));
    }

    private string GetFailedFilePath(string sequenceName)
    {
      return rtsSettingsService.ConstructFailedFilepath(rtsSettingsService.GetSequenceFullDirPath(sequenceName));
    }

    public static SortedSet<TimestampEntry> ReadCsvTimestampFile(string csvFilepath)
    {
      if (!File.Exists(csvFilepath))
      {
        // A missing file counts as an empty set, so a first run skips nothing.
        return new SortedSet<TimestampEntry>();
      }

      return Common.ReadTimestampsFile(csvFilepath);
    }

    /// <summary>
    /// Processes the named timestamps.
    /// </summary>
    /// <returns>The named timestamps.</returns>
    /// <param name="scriptHostName">Script host name.</param>
    /// <param name="timestampName">Timestamp name.</param>
    /// <param name="progress">Progress.</param>
    /// <param name="sequenceName">Sequence name.</param>
    /// <param name="ct">Ct.</param>
    private Task<ScriptRunStatus> ProcessNamedTimestamps(string scriptHostName, string timestampName, IProgress<RtsProgress> progress, ISequenceProgressUpdate sequenceProgressUpdate, string sequenceName, CancellationToken ct = default)
    {
      var (sequenceStateResult, errorMessage) = ctx.SequenceSettingsService.TryGetSequenceSettings(sequenceName);
      SequenceSettings sequenceSetting = sequenceStateResult;

      if (errorMessage != null)
      {
        // A settings error is raised as JsonSerializationException so BackgroundRun stops without
        // retrying.
        throw new JsonSerializationException(errorMessage);
      }


      // The timestamp name must exist in the settings. If it does not, the ArgumentException
      // reaches the generic handler in BackgroundRun, which closes the connection and retries.
      if (sequenceSetting.timestamps == null || sequenceSetting.timestamps.Count == 0 || !sequenceSetting.timestamps.ContainsKey(timestampName))
      {
        var msg = string.Format(CultureInfo.InvariantCulture, "Timestamp '{0}' for sequence {1} not found in setting file", timestampName, sequenceName);
        Log.Warning("{Msg}", msg);
        throw new ArgumentException(msg);
      }
      var timestamps = sequenceSetting.timestamps[timestampName];
      var sequenceDirPath = rtsSettingsService.GetSequenceFullDirPath(sequenceName);

      if (timestamps.ContainsKey("timestamps_file"))
      {
        // A true result means the connection was closed for a restart. The whole file is then
        // processed again, and the completed CSV is re-read each pass, so a background run skips
        // timestamps it has already finished.
        while (true)
        {
          var timestampsFile = timestamps["timestamps_file"];

          // A sequence with no entry in the flag map is treated as a foreground run, which
          // reprocesses every timestamp.
          if (!isScheduledForBackgroundRun.TryGetValue(sequenceName, out var isScheduled))
          {
            isScheduled = false;
          }

          if (!ProcessFileBasedTimestamp(scriptHostName, timestampsFile, sequenceName, sequenceDirPath, isScheduled, progress, sequenceProgressUpdate))
          {
            break;
          }

          Log.Warning("ProcessNamedTimestamps - ProcessFileBasedTimestamp - Restarting");
        }

        return Task.FromResult(ScriptRunStatus.None);
      }
      else if (timestamps.ContainsKey("timestamp"))
      {
        var timestampValue = timestamps["timestamp"];

        // one timestamp.
        ScriptHostConnectionManager.ScriptHostConnection shConn = connectionManager.OpenConnection(scriptHostName);
        using var sequenceRunner = this.SequenceCreator.CreateSequence(shConn, sequenceName, timestampValue, sequenceProgressUpdate);
        var response = sequenceRunner.Value.InvokeAsync(ct).Result;

        var shouldRestart = response.ShouldRestart(out var adcError);
        if (shouldRestart)
        {
          Log.Warning("[{0}] ProcessNamedTimestamps - RtsServer closing connection to ScriptHost because {1}, for timestamp '{2}', for sequence: {3}",
            scriptHostName, adcError, timestampValue, sequenceName);

          connectionManager.CloseConnection(scriptHostName);
        }

        return Task.FromResult(response.ScriptRunStatus);
      }
      else if (timestamps.ContainsKey("start") && timestamps.ContainsKey("end") && timestamps.ContainsKey("interval"))
      {
        // range timestamp  ( 2019-01-04 06:43:42 to 2019-01-04 07:43:44 at 1d4h20m10s )

        while (true)
        {
          var startValue = timestamps["start"];
          var endValue = timestamps["end"];
          var intervalValue = timestamps["interval"];

          // This is false when no background run is recorded for this sequence; otherwise the flag
          // stored for this sequence is used.
          var isRunningInBackground = isScheduledForBackgroundRun.TryGetValue(sequenceName, out var isScheduledRange) && isScheduledRange;

          if (!ProcessRangeBasedTimestamp(scriptHostName, sequenceName, sequenceDirPath, isRunningInBackground, startValue, endValue, intervalValue, progress, sequenceProgressUpdate))
          {
            break;
          }

          Log.Warning("ProcessNamedTimestamps - ProcessRangeBasedTimestamp - Restarting");
        }

        return Task.FromResult(ScriptRunStatus.None);
      }
      else
      {
        var msg = string.Format(CultureInfo.InvariantCulture, "Timestamp '{0}' for sequence  {1} does not have valid strings in setting file", timestampName, sequenceName);

        Log.Warning("{Msg}", msg);
        throw new ArgumentException(msg);
      }
    }

    private bool ProcessFileBasedTimestamp(string scriptHostName, string timestampsFile, string sequenceName, string sequenceDirPath, bool isRunningInBackground, IProgress<RtsProgress> progress, ISequenceProgressUpdate sequenceProgressUpdate)
    {
      var recordsFilepath = Path.GetFullPath(Path.Combine(sequenceDirPath, timestampsFile));
      SortedSet<TimestampEntry> records = Common.ReadTimestampsFile(recordsFilepath);

      var completedFilepath = rtsSettingsService.ConstructCompletedFilepath(sequenceDirPath);

      SortedSet<TimestampEntry> completedRecords = ReadCsvTimestampFile(completedFilepath);

      SequenceRunResponse Run(DateTime timestamp, ScriptEvent scriptEvent, CancellationToken cancellationToken) => RunSequenceOfLoop(scriptHostName, sequenceName, completedRecords, completedFilepath, timestamp, isRunningInBackground, scriptEvent, progress, sequenceProgressUpdate, cancellationToken);

      var isDoneSequenceRunOne = false;
      SequenceRunResponse response = null;
      var failedFilepath = rtsSettingsService.ConstructFailedFilepath(sequenceDirPath);
      var failedTimestampCsvRecords = ReadCsvTimestampFile(failedFilepath);

      tokenSourceBackgroundRuns.TryGetValue(sequenceName, out var tokenSource);
      CancellationToken ct = tokenSource == null ? CancellationToken.None : tokenSource.Token;

      // With an empty file this default is never used: no Run is sent, so isRestart stays false
      // and no Shutdown is sent.
      var lastTimestamp = records.FirstOrDefault()?.Timestamp ?? DateTime.Now;
      bool isRestart = false;
      try
      {
        foreach (var timestampEntry in records)
        {
          // Records come from a SortedSet, so timestamps are processed in ascending order.
          var timestamp = timestampEntry.Timestamp;

          if (ct.IsCancellationRequested)
          {
            // Exit the loop for cancelled token
            break;
          }

          if (response != null && response.ShouldRestart(out var adcError))
          {
            var formattedTimestamp_ = timestamp.ToString(CultureInfo.InvariantCulture);
            Log.Warning(
              "[{0}] ProcessFileBasedTimestamp - stopping backfill because {1} for timestamp '{2}', for sequence '{3}'",
             scriptHostName, adcError, formattedTimestamp_, sequenceName);

            // If a restart is requested due to a failure this will stop the backfill (non-scheduled job) is requested.
            break;
          }

          // In file mode a completed timestamp is rerun if it is also listed as failed. Range mode
          // skips a timestamp found in either file.
          if (isRunningInBackground && IsInCsv(completedRecords, timestamp) && !IsInCsv(failedTimestampCsvRecords, timestamp))
          {
            // If this is not a scheduled job.
            // And This timestamp has already been processed without failure
            // Then skip this timestamp
            continue;
          }

          // Init runs once, at the first timestamp actually processed. If Init does not succeed,
          // the loop stops before any Run is sent.
          if (!isDoneSequenceRunOne)
          {
            //
            // Prep run for first iteration of timestamp run.
            //
            isDoneSequenceRunOne = true;
            response = Run(timestamp, ScriptEvent.Init, ct);
            lastTimestamp = timestamp;

            if (response.ScriptRunStatus != ScriptRunStatus.Succeeded)
            {
              break;
            }
          }
          //
          // Scoring run every timestamp.
          //
          response = Run(timestamp, ScriptEvent.Run, ct);
          lastTimestamp = timestamp;

          isRestart = true;

        } // Done outer foreach

      }
      catch (OperationCanceledException)
      {
        // no-op
      }

      if (ct.IsCancellationRequested)
      {
        Log.Warning("ProcessFileBasedTimestamp - backfill operation canceled - invoking Shutdown event");
      }

      // Shutdown is sent only after at least one Run, and not when the response asks for
      // restart on failure. It uses CancellationToken.None so it still runs after a cancel.
      if (isRestart && response?.ScriptStatusRestartOnFailure(out var erorrText) == false)
      {
        // Move through the shutdown event.
        response = Run(lastTimestamp, ScriptEvent.Shutdown, CancellationToken.None);
      }

      // The caller loops while this returns true, reprocessing the file on a fresh connection.
      var shouldRstart = false;
      if (response?.ShouldRestart(out var shouldRestartError) == true)
      {
        // This means that the script host reported a failure and leaves the RTS Server to decide whether to close and reopen the connection.
        shouldRstart = true;
        Log.Warning("[{0}] ProcessFileBasedTimestamp - RtsServer closing connection to ScriptHost because {1}, for sequence: {2}",
          scriptHostName, shouldRestartError, sequenceName);

        connectionManager.CloseConnection(scriptHostName);
      }

      return shouldRstart;
    }

    private bool ProcessRangeBasedTimestamp(string scriptHostName, string sequenceName, string sequenceDirPath, bool isRunningInBackground, string startValue, string endValue, string intervalValue, IProgress<RtsProgress> progress, ISequenceProgressUpdate sequenceProgressUpdate)
    {
      var completedFilepath = rtsSettingsService.ConstructCompletedFilepath(sequenceDirPath);

      SortedSet<TimestampEntry> completedRecords = ReadCsvTimestampFile(completedFilepath);

      SequenceRunResponse Run(DateTime timestamp, ScriptEvent scriptEvent, CancellationToken cancellationToken) => RunSequenceOfLoop(scriptHostName, sequenceName, completedRecords, completedFilepath, timestamp, isRunningInBackground, scriptEvent, progress, sequenceProgressUpdate, cancellationToken);

      var failedFilepath = rtsSettingsService.ConstructFailedFilepath(sequenceDirPath);
      var failedTimestampCsvRecords = ReadCsvTimestampFile(failedFilepath);

      tokenSourceBackgroundRuns.TryGetValue(sequenceName, out var tokenSource);
      CancellationToken ct = tokenSource == null ? CancellationToken.None : tokenSource.Token;

      // If parsing the start or end fails, the value stays at its default (DateTime.MinValue) and
      // the method goes on with it after logging. An invalid interval ends the method after logging.
      if (!DateTime.TryParse(startValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var start))
      {
        Log.Warning("start value invalid: {0}", startValue);
      }

      if (!DateTime.TryParse(endValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var end))
      {
        Log.Warning("end value invalid: {0}", endValue);
      }

      if (!TimeSpan.TryParse(intervalValue, out var interval))
      {
        Log.Warning("interval invalid: {0}", intervalValue);
        return false;
      }

      Log.Information("ProcessRangeBasedTimestamp: start: {0}, end: {1}", start, end);
      var isDoneSequenceRunOne = false;

      SequenceRunResponse response = null;
      DateTime timestamp = start;
      var lastTimestamp = timestamp;
      bool isRestart = false;
      try
      {
        // The end is inclusive. For example, start 06:00, end 08:00 and interval 01:00 run 06:00,
        // 07:00 and 08:00.
        while (timestamp <= end && !ct.IsCancellationRequested)
        {
          if (response != null && response.ShouldRestart(out var adcError) && timestamp <= end)
          {
            // If a restart is requested due to a failure this will stop the backfill (non-scheduled job) is requested.
            var formattedTimestamp_ = timestamp.ToString(CultureInfo.InvariantCulture);
            Log.Warning(
              "[{0}] ProcessRangeBasedTimestamp - stopping backfill because {1} for timestamp: '{2}', for sequence '{3}'",
             scriptHostName, adcError, formattedTimestamp_, sequenceName);

            break;
          }

          if (isRunningInBackground)
          {
            // A skipped step still advances by the interval, so the loop keeps moving forward.
            if (IsInCsv(completedRecords, timestamp) || IsInCsv(failedTimestampCsvRecords, timestamp))
            {
              // Skip the time step - Its already been processed.
              timestamp = timestamp.Add(interval);
              continue;
            }
          }

          if (!isDoneSequenceRunOne)
          {
            //
            // Prep run for first iteration of timestamp run.
            //
            isDoneSequenceRunOne = true;
            response = Run(timestamp, ScriptEvent.Init, ct);
            lastTimestamp = timestamp;

            if (response.ScriptRunStatus != ScriptRunStatus.Succeeded)
            {
              break;
            }
          }

          //
          // Scoring run every timestamp.  
          //
          response = Run(timestamp, ScriptEvent.Run, ct);
          lastTimestamp = timestamp;

          isRestart = true;

          // The step is added after Run, so the next pass checks the new value against the
          // end.
          timestamp = timestamp.Add(interval);
        } // done loop
      }
      catch (OperationCanceledException)
      {
        // noop
      }

      if (ct.IsCancellationRequested)
      {
        Log.Warning("ProcessRangeBasedTimestamp - backfill operation canceled - invoking Shutdown event");
      }

      // Same Shutdown rule as file mode: only after a Run, and with no token so it runs even
      // after a cancel.
      if (isRestart && response?.ScriptStatusRestartOnFailure(out var erorrText) == false)
      {
        // Move through the shutdown event.
        response = Run(lastTimestamp, ScriptEvent.Shutdown, CancellationToken.None);
      }

      var shouldRstart = false;
      if (response?.ShouldRestart(out var shouldRestartError) == true)
      {
        // This means that the script host reported a failure and leaves the RTS Server to decide whether to close and reopen the connection.
        shouldRstart = true;
        Log.Warning("[{0}] ProcessRangeBasedTimestamp - RtsServer closing connection to ScriptHost because {1}, for sequence name: {2}",
          scriptHostName, shouldRestartError, sequenceName);

        connectionManager.CloseConnection(scriptHostName);
      }

      return shouldRstart;
    }

    /// <summary>
    /// Determines if is in csv the specified datetime timestamp.
    /// </summary>
    /// <returns><c>true</c> if is in csv the specified datetime timestamp; otherwise, <c>false</c>.</returns>
    /// <param name="csvRecords">Csv records.</param>
    /// <param name="timestamp">Timestamp.</param>
    private static bool IsInCsv(SortedSet<TimestampEntry> csvRecords, DateTime timestamp)
    {

      var key = new TimestampEntry { Timestamp = timestamp };

      return csvRecords.Contains(key);
    }

    /// <summary>
    /// Runs the sequence of loop.
    /// </summary>
    /// <returns>The sequence of loop.</returns>
    /// <param name="scriptHostName">Script host name.</param>
    /// <param name="sequenceName">Sequence name.</param>
    /// <param name="completedRecords">Completed records.</param>
    /// <param name="completedFilepath">Completed filepath.</param>
    /// <param name="timestamp">Timestamp.</param>
    /// <param name="isRunningInBackground">If set to <c>true</c> is running in background.</param>
    /// <param name="progress">Progress.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    private SequenceRunResponse RunSequenceOfLoop(string scriptHostName, string sequenceName, SortedSet<TimestampEntry> completedRecords, string completedFilepath, DateTime timestamp, bool isRunningInBackground, ScriptEvent scriptEvent, IProgress<RtsProgress> progress, ISequenceProgressUpdate sequenceProgressUpdate, CancellationToken cancellationToken)
    {
      // Every Init, Run and Shutdown is reported, so LastRunTimestamp follows the most recent
      // step attempted.
      if (progress != null)
      {
        progress.Report(new RtsProgress()
        {
          Timestamp = timestamp,
          LastRunTimestamp = timestamp
        });
      }

      SequenceRunResponse response;
      ScriptHostConnectionManager.ScriptHostConnection shConn = connectionManager.OpenConnection(scriptHostName);

      if (isRunningInBackground)
      {
        // A cancelled background run stops before it opens a new sequence invocation.
        cancellationToken.ThrowIfCancellationRequested();
        response = RunSequenceTrackChange(shConn, sequenceName, timestamp, completedRecords, completedFilepath, scriptEvent, sequenceProgressUpdate, cancellationToken);
      }
      else
      {
        // Foreground runs do not write the completed CSV, so scheduled runs leave no skip records
        // behind.
        using var disp = this.SequenceCreator.CreateSequence(shConn, sequenceName, timestamp.ToString(CultureInfo.InvariantCulture), sequenceProgressUpdate);
        response = disp.Value.InvokeAsync(scriptEvent, cancellationToken).Result;
      }

      // Any script failure becomes a RestartException. BackgroundRun catches it, closes the
      // connection and retries the request.
      if (ScriptRunStatus.Failed == response.ScriptRunStatus)
      {
        // Raise an exception that will close the connection if script failed.
        throw new RestartException();
      }

      return response;
    }

    #endregion

    /// <summary>
    /// Processes a scheduled run.
    /// </summary>
    private void ProcessScheduledRuns()
    {
      // Nothing is queued when no scheduled runs exist.
      if (SequenceRunState.ScheduledRuns.Count == 0)
      {
        // Nothing to do, return
        return;
      }

      var nextScheduledRuns = new List<ScheduledRunInfo>();

      // We need to keep the scheduled runs queued up, iterate over them and add to the Queue if necessary/valid
      foreach (var sequenceRun in SequenceRunState.ScheduledRuns)
      {
        var sequenceInfo = rtsApsInstanceManagement.LocateSequenceByName(sequenceRun.Key);

        if (sequenceInfo != null)
        {
          var runInfo = sequenceRun.Value;
          var runName = runInfo.RunName;
          // A completed run gets a new next-run time computed from now
          // and is reset to Pending so it can be queued again.
          if (runInfo.RunStatus == ActiveScheduleRec.Types.SequenceRunStatus.Completed)
          {
            runInfo.RunStatus = ActiveScheduleRec.Types.SequenceRunStatus.Pending;
            var (nextRunTime, isNextRunTimeCalculated, rttErrorMessage) = RuntimeCalculator.GetNextRuntime(ctx, DateTime.Now, runInfo.SequenceSettings, sequenceInfo.SequenceName, runName);

            if (isNextRunTimeCalculated)
            {
              runInfo.NextRunTime = nextRunTime;
            }
            else
            {
              Log.Information("{ErrorMessage}", rttErrorMessage);
            }

            // The state is persisted right away so the recomputed next-run time survives a
            // restart.
            this.SequenceRunState.Write();
          }
          // A run is queued only when it is due and not already in another state.
          if (DateTime.Now >= runInfo.NextRunTime && runInfo.RunStatus == ActiveScheduleRec.Types.SequenceRunStatus.Pending)
          {
            nextScheduledRuns.Add(runInfo);
          }
          else
          {
            // DateTime.MinValue means no next-run time was ever computed, so this run can never
            // become due.
            if (runInfo.NextRunTime == DateTime.MinValue)
            {
              Log.Information("Unable to schedule this sequence '{0}' run '{1}' nextRuntime '{2}' ", sequenceRun.Key, runInfo.RunName, runInfo.NextRunTime);
            }
          }
        }
        else
        {
          Log.Information("Invalid Sequence {0}", sequenceRun.Key);
        }
      }

      // Queue our next set of independent scheduled runs
      if (nextScheduledRuns.Count > 0)
      {
        // All due runs are handed over in one batch per iteration.
        jobQueueManager.Enqueue(nextScheduledRuns.ToArray());
      }
    }
  }
}
