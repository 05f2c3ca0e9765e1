using System;
using Grpc.Core;
using Serilog;
using Simcentralrts;

namespace RtsTaskSupport
{
/// <summary>
/// Sends a running script's log lines and custom field values to the RTS server, on the reply
/// stream of the sequence event being run. Writes are serialised, since the stream takes one at a time.
/// </summary>
public class ClientUpdater
{
  private readonly IServerStreamWriter<ScriptHostRunSequenceReply> responseStream;
  private readonly ILogger log;
  private readonly object sync = new object();

  public ClientUpdater(IServerStreamWriter<ScriptHostRunSequenceReply> responseStream, ILogger log)
  {
    this.responseStream = responseStream;
    this.log = log;
  }

  public void LogUpdate(string logEvent)
  {
    Write(new ScriptHostRunSequenceReply { LogeventUpdate = logEvent });
  }

  public void UpdateCustomField(string fieldName, string fieldValue)
  {
    Write(new ScriptHostRunSequenceReply { CustomfieldUpdate = new CustomFieldRec { FieldName = fieldName, FieldValue = fieldValue } });
  }

  private void Write(ScriptHostRunSequenceReply reply)
  {
    lock (sync)
    {
      try
      {
        responseStream.WriteAsync(reply).Wait();
      }
      catch (Exception e)
      {
        // The event's call has ended (a script that logs after its event returned): the update is lost.
        log.Warning("Could not send update to the RTS server: {0}", e.GetBaseException().Message);
      }
    }
  }
}
}
