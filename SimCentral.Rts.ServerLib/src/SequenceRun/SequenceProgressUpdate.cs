/*
 * Carries progress from a running sequence back to the client. Log lines are written as Info
 * replies to the server stream, and custom-field updates are applied to the shared sequence state.
 * Initialize supplies both the stream and the state. Until then, log messages are dropped, and
 * custom-field updates return false.
 */
using System.Composition;
using Grpc.Core;
using Serilog;
using SimCentral.Rts.ServerLib.RunInfo;
using SimCentral.Rts.Shared.Logging;
using Simcentralrts;


namespace SimCentral.Rts.ServerLib.SequenceRun
{
  [Export(typeof(ISequenceProgressUpdate))]
  public class SequenceProgressUpdate : ISequenceProgressUpdate
  {
    IServerStreamWriter<ServerRunUpdatesReply> responseStream;
    SequenceStateCommon sequenceStateCommon;
    private readonly LoggerUtilities loggerUtilities;
    /// <summary>
    /// Null whenever loggerUtilities or its session is null, which is why the calls below use Log?.
    /// </summary>
    private ILogger Log => loggerUtilities?.LoggerSession?.Log;

    [ImportingConstructor]
    public SequenceProgressUpdate(LoggerUtilities loggerUtilities)
    {
      this.loggerUtilities = loggerUtilities;
    }

    public void Initialize(IServerStreamWriter<ServerRunUpdatesReply> responseStream,
      SequenceStateCommon sequenceStateCommon)
    {
      this.responseStream = responseStream;
      this.sequenceStateCommon = sequenceStateCommon;
    }

    public bool UpdateCustomField(CustomFieldRec customFields)
    {
      // A null record is rejected here too, so Sequence's Debug log of the update never runs for
      // it.
      if (sequenceStateCommon == null || customFields == null)
      {
        return false;
      }

      Log?.Verbose("CustomFields: {0}", sequenceStateCommon.CustomFields);

      // Returns whatever CustomFields.Update reports, which is the value Sequence uses to decide
      // whether to log the change.
      return sequenceStateCommon.CustomFields.Update(customFields);
    }

    public void LogMessage(string message)
    {
      // Blocks until the write completes, so messages reach the stream in call order and the
      // calling sequence waits on a slow client.
      responseStream?.WriteAsync(new ServerRunUpdatesReply {LogeventUpdate = message, ReplyStatus = ServerRunStatus.Info}).Wait();
    }
  }
}
