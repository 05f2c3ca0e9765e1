/*
 * Drives a sequence's Init, Run and Shutdown events on a script host over a gRPC server stream,
 * and turns each call into a SequenceRunResponse that tells the caller whether to restart.
 * Initialize must come before any InvokeAsync, because it sets the connection, names, progress
 * sink and per-call timeout that every invocation reads. Each event passes through
 * InvokeSequenceEventAsync, which reports unusual outcomes to the progress sink. That in turn
 * calls InvokeSequenceEventAsyncActual, which reads streamed replies until a status arrives and
 * forwards log lines and custom-field updates on the way. Exceptions from the gRPC call are mapped
 * to Failed, Restart or Succeeded rather than rethrown.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Serilog;
using SimCentral.Rts.Shared.Logging;
using Simcentralrts;
using static SimCentral.Rts.Shared.Logging.RtsInProcSinkExtensions;

namespace SimCentral.Rts.ServerLib.SequenceRun
{
  [System.Composition.Export(typeof(ISequence))]
  public class Sequence : ISequence
  {
    /// <summary>
    /// Result of one event or cycle: the status the script host reported, plus whether the host
    /// asked to be shut down; ShouldRestart combines the two.
    /// </summary>
    public class SequenceRunResponse
    {
      private readonly bool scriptHostShutdownRequested;
      public ScriptRunStatus ScriptRunStatus {get;}

      public SequenceRunResponse(ScriptRunStatus scriptRunStatus = ScriptRunStatus.None,
        bool scriptHostShutdownRequested = false)
      {
        ScriptRunStatus = scriptRunStatus;
        this.scriptHostShutdownRequested = scriptHostShutdownRequested;
      }

      /// <summary>
      /// The shutdown request is checked first, so when both conditions hold, msg names the
      /// invocation-count reason. For example, Failed with a shutdown request gives "maximum
      /// invocation count reached".
      /// </summary>
      public bool ShouldRestart(out string msg)
      {
        if (ScriptHostRestartOnRequest(out msg)) return true;
        if (ScriptStatusRestartOnFailure(out msg)) return true;

        msg = string.Empty;
        return false;
      }

      public bool ScriptHostRestartOnRequest(out string msg)
      {
        // msg is set whatever the result, so it is only meaningful when true is returned.
        msg = "maximum invocation count reached";
        return scriptHostShutdownRequested;
      }

      public bool ScriptStatusRestartOnFailure(out string msg)
      {
        // Formatted invariantly, for example "ScriptRunStatus is Failed"; it is set even when no
        // restart follows.
        msg = FormattableString.Invariant($"ScriptRunStatus is {ScriptRunStatus}");

        // Only Restart and Failed force a restart; Succeeded, None and any other status do not.
        var x = ScriptRunStatus switch
        {
          ScriptRunStatus.Restart => true,
          ScriptRunStatus.Failed => true,
          _ => false
        };

        return x;
      }
    }

    private readonly LoggerUtilities loggerUtilities;
    private readonly DiagnosticsState diagnosticsState;
    private readonly IRtsServerSvc rtsServerSvc;
    private ILogger Log => loggerUtilities.LoggerSession.Log;

    /// <summary>
    /// These fields are assigned only by Initialize; every invocation reads them.
    /// </summary>
    string sequenceName;
    string histTimestamp;
    ScriptHostConnectionManager.ScriptHostConnection shConn;

    ISequenceProgressUpdate sequenceProgressUpdate;
    int invocationTimeoutMs;

    [System.Composition.ImportingConstructor]
    public Sequence(LoggerUtilities loggerUtilities, DiagnosticsState diagnosticsState,
      IRtsServerSvc rtsServerSvc)
    {
      this.loggerUtilities = loggerUtilities;
      this.diagnosticsState = diagnosticsState;
      this.rtsServerSvc = rtsServerSvc;
    }

    public void Initialize(ScriptHostConnectionManager.ScriptHostConnection shConn, string sequenceName, string histTimestamp,
      ISequenceProgressUpdate sequenceProgressUpdate)
    {
      this.shConn = shConn;
      this.sequenceName = sequenceName;
      this.histTimestamp = histTimestamp;
      this.sequenceProgressUpdate = sequenceProgressUpdate;
      // With no script host record, the timeout falls back to int.MaxValue milliseconds.
      invocationTimeoutMs = shConn.ScriptHost?.invocation_timeout_ms ?? int.MaxValue;
    }

    public async Task<SequenceRunResponse> InvokeAsync(CancellationToken ct = default)
    {
      // Starts as Failed so that an Init that does not end in Succeeded reports failure without Run
      // being called.
      var response = new SequenceRunResponse(ScriptRunStatus.Failed);

      // Init's own status is never returned. Any Init result other than Succeeded, including
      // Restart, leaves the preset Failed in place, which then also skips Shutdown.
      var initResponse = await InvokeInitAsync(ct).ConfigureAwait(false);
      if (initResponse.ScriptRunStatus == ScriptRunStatus.Succeeded)
      {
        response = await InvokeRunAsync(ct).ConfigureAwait(false);
      }

      // Shutdown runs only when the result so far is neither Restart nor Failed. Its result
      // replaces Run's only if Shutdown fails. For example, Init Succeeded, Run Succeeded,
      // Shutdown Failed returns Failed, while Run Restart returns Restart without calling
      // Shutdown.
      if (!response.ScriptStatusRestartOnFailure(out _))
      {
        var runResponse = await InvokeShutdownAsync(ct).ConfigureAwait(false);
        if (runResponse.ScriptRunStatus == ScriptRunStatus.Failed)
        {
          response = runResponse;
        }
      }

      return response;
    }

    /// <summary>
    /// Runs one event alone. Any value other than Init, Run or Shutdown returns a completed Failed
    /// response without contacting the script host or the progress sink.
    /// </summary>
    public Task<SequenceRunResponse> InvokeAsync(ScriptEvent scriptEvent, CancellationToken ct = default)
    {
      return scriptEvent switch
      {
        ScriptEvent.Init => InvokeInitAsync(ct),
        ScriptEvent.Run => InvokeRunAsync(ct),
        ScriptEvent.Shutdown => InvokeShutdownAsync(ct),
        _ => Task.FromResult(new SequenceRunResponse(ScriptRunStatus.Failed))
      };
    }

    private Task<SequenceRunResponse> InvokeInitAsync(CancellationToken ct = default)
    {
      return InvokeSequenceEventAsync(ScriptEvent.Init, ct);
    }
    private Task<SequenceRunResponse> InvokeRunAsync(CancellationToken ct = default)
    {
      return InvokeSequenceEventAsync(ScriptEvent.Run, ct);
    }
    private Task<SequenceRunResponse> InvokeShutdownAsync(CancellationToken ct = default)
    {
      return InvokeSequenceEventAsync(ScriptEvent.Shutdown, ct);
    }

    private async Task<SequenceRunResponse> InvokeSequenceEventAsync(ScriptEvent scriptEvent, CancellationToken ct = default)
    {
      var response = await InvokeSequenceEventAsyncActual(scriptEvent, ct).ConfigureAwait(false);

      // ShouldRestart is evaluated once here so that its reason can go into the client message.
      // msg stays empty for statuses that are reported without needing a restart.
      var shouldRestart = response.ShouldRestart(out var msg);
      if (sequenceProgressUpdate != null)
      {
        switch (response.ScriptRunStatus)
        {
          // Clean Succeeded and None results stay silent; every other status, or any result needing
          // a restart, is reported to the client.
          case ScriptRunStatus.Succeeded when !shouldRestart:
          case ScriptRunStatus.None when !shouldRestart: break;
          default:
            // The text is encoded with MsgToSeriLogEventEncoding before it is handed to the sink.
            sequenceProgressUpdate?.LogMessage(
              string.Format(CultureInfo.InvariantCulture, "MSG {0}: See RtsServer log for sequence '{1}', event '{2}', timestamp: '{3}', runReply status: {4}", msg, sequenceName, scriptEvent, histTimestamp, response.ScriptRunStatus).MsgToSeriLogEventEncoding());
            break;
        }
      }

      return response;
    }

    /// <summary>
    /// Opens the server stream and reads replies until the first Status reply, which ends the call.
    /// The timeout source and the caller's token are linked, so either one stops both the call and
    /// the reads.
    /// </summary>
    private async Task<SequenceRunResponse> InvokeSequenceEventAsyncActual(ScriptEvent scriptEvent, CancellationToken ct = default)
    {
      var request = new ScriptHostRunSequenceRequest
      {
        SequenceName = sequenceName,
        EventName = scriptEvent,
        HistTimestamp = histTimestamp
      };

      // Created once before the call, so the timeout bounds the whole stream, including all log
      // and custom-field replies, not each single read.
      using var invocationTimeoutCt = new CancellationTokenSource(invocationTimeoutMs);

      // Marks whether RunSequenceEvent returned a call object. If starting the call throws, the
      // finally block uses this to move the diagnostics entry from Enter to Exit.
      bool runSequenceEventCompleted = false;
      bool isCanceled = false;
      try
      {
        Log.Debug("InvokeSequenceEventAsync - sequenceName {0}, event {1}, timestamp: {2}, invocationTimeoutMs: {3} ms -- prepare", sequenceName, scriptEvent, histTimestamp, invocationTimeoutMs);
        using var combinedCts = CancellationTokenSource.CreateLinkedTokenSource(invocationTimeoutCt.Token, ct);
        diagnosticsState.Set(nameof(DiagnosticsState.CallDescriptions.RunSequenceEvent),
          "Enter.  sequenceName {0}, event {1}, timestamp: {2}", sequenceName, scriptEvent, histTimestamp);
        // Disposed when the try block exits, including the early returns from inside the loop.
        using var call = shConn.ShClient.RunSequenceEvent(request, cancellationToken: combinedCts.Token);
        runSequenceEventCompleted = true;
        diagnosticsState.Set(nameof(DiagnosticsState.CallDescriptions.RunSequenceEvent),
          "Exit.  sequenceName {0}, event {1}, timestamp: {2}", sequenceName, scriptEvent, histTimestamp);

        // If the stream ends without a Status reply, the loop exits and control falls through to
        // the Failed return at the end.
        while (await call.ResponseStream.MoveNext(combinedCts.Token).ConfigureAwait(false))
        {
          var response = call.ResponseStream.Current;
          switch (response.LogUpdateOneofCase)
          {
            case ScriptHostRunSequenceReply.LogUpdateOneofOneofCase.Status:
              // Statuses other than Succeeded and None are logged at Information, so only unusual
              // outcomes show at default log levels.
              var why = response.Status != ScriptRunStatus.Succeeded && response.Status != ScriptRunStatus.None ? Log.Information : new Action<string, object[]>(Log.Debug);
              why("InvokeSequenceEventAsync - sequenceName {0}, event {1}, timestamp: {2}, runReply status: {3}", new object[] { sequenceName, scriptEvent, histTimestamp, response.Status });
              // The first Status reply ends the read, and any replies after it are not consumed.
              return new SequenceRunResponse(response.Status, response.ScriptHostShutdownRequested);
            case ScriptHostRunSequenceReply.LogUpdateOneofOneofCase.LogeventUpdate:
              sequenceProgressUpdate?.LogMessage(response.LogeventUpdate);
              break;
            case ScriptHostRunSequenceReply.LogUpdateOneofOneofCase.CustomfieldUpdate:
              // The sink returns false when it has no state or no record, so nothing is logged in
              // that case.
              if (sequenceProgressUpdate?.UpdateCustomField(response.CustomfieldUpdate) ?? false)
              {
                Log.Debug("Custom field '{0}' of sequence '{1}' updated with value '{2}' (timestamp: '{3}')", response.CustomfieldUpdate.FieldName, sequenceName, response.CustomfieldUpdate.FieldValue, histTimestamp);
              }
              break;
            // An unknown or unset oneof case stops reading and returns Failed.
            default:
              return new SequenceRunResponse(ScriptRunStatus.Failed);
          }
        }
      }
      catch (InvalidOperationException e)
      {
        // Logged as an error only while the server is running, which keeps failures during
        // shutdown quiet; the method then returns Failed.
        if (rtsServerSvc.IsRunning) Log.Error(e, "Exception while calling {0} on sequenceName: {1}, histTimestamp: '{2}'", scriptEvent, sequenceName, histTimestamp);
      }
      catch (OperationCanceledException)
      {
        // Caller cancellation and timeout both land here or in the Cancelled RpcException filter
        // below; which token fired is decided after the finally block.
        isCanceled = true;
        Log.Information("Operation canceled while calling {0} on sequenceName: {1}, histTimestamp: '{2}' {3}", scriptEvent, sequenceName, histTimestamp, GetCtInfo(invocationTimeoutCt));
      }
      catch (RpcException e) when (e.StatusCode == StatusCode.Cancelled)
      {
        isCanceled = true;
        Log.Information("StatusCode.Cancelled canceled while calling {0} on sequenceName: {1}, histTimestamp: '{2}' {3}", scriptEvent, sequenceName, histTimestamp, GetCtInfo(invocationTimeoutCt));
      }
      catch (RpcException)
      {
        if (rtsServerSvc.IsRunning) Log.Information("Rpc Exception while calling {0} on sequenceName: {1}, histTimestamp: '{2}', ScriptRunStatus.Restart", scriptEvent, sequenceName, histTimestamp);
        // Any gRPC status other than Cancelled maps to Restart, so ShouldRestart reports true for
        // it.
        return new SequenceRunResponse(ScriptRunStatus.Restart);
      }
      catch (Exception e)
      {
        // Any other exception is logged with its details and ends in Failed.
        Log.Information("Exception while calling {0} on sequenceName: {1}, histTimestamp: '{2}': {3}", scriptEvent, sequenceName, histTimestamp, e);
      }
      finally
      {
        // Also reached on success paths; the Exit entry is written here only when the call object
        // was never obtained.
        if (!runSequenceEventCompleted)
        {
          diagnosticsState.Set(nameof(DiagnosticsState.CallDescriptions.RunSequenceEvent),
            "Exit.  sequenceName {0}, event {1}, timestamp: {2}", sequenceName, scriptEvent, histTimestamp);
          Log.Information("Did not complete calling {0} on sequenceName: {1}, histTimestamp: '{2}'", scriptEvent, sequenceName, histTimestamp);
        }
      }

      if (isCanceled)
      {
        // A timeout counts as Failed; cancellation by the caller's token alone counts as Succeeded.
        return new SequenceRunResponse(invocationTimeoutCt.IsCancellationRequested ? ScriptRunStatus.Failed : ScriptRunStatus.Succeeded);
      }

      // Reached after an InvalidOperationException, any other non-gRPC exception, or a stream that
      // ended without a Status reply.
      Log.Information("InvokeSequenceEventAsync return ScriptRunStatus.Failed - on sequenceName: {ScriptEvent}, histTimestamp: '{SequenceName}': {HistTimestamp}", scriptEvent, sequenceName, histTimestamp);
      return new SequenceRunResponse(ScriptRunStatus.Failed);
    }

    /// <summary>
    /// Distinguishes a timeout from other cancellations in log text. For example, with a 30000 ms
    /// timeout that fired it yields "invocation timeout ct - 30000 ms".
    /// </summary>
    private string GetCtInfo(CancellationTokenSource invocationTimeoutCt)
    {
      return invocationTimeoutCt.IsCancellationRequested ? string.Format(CultureInfo.InvariantCulture, "invocation timeout ct - {0} ms", invocationTimeoutMs) : "ct unknown";
    }
  }
}
