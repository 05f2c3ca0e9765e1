/*
 * Contract for running one sequence on a script host. Initialize binds the connection, sequence
 * name, timestamp and progress sink, and InvokeAsync then runs either the full event cycle or a
 * single ScriptEvent.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Rts.ServerLib.SequenceRun
{
  public interface ISequence
  {
    void Initialize(ScriptHostConnectionManager.ScriptHostConnection shConn, string sequenceName, string histTimestamp,
      ISequenceProgressUpdate sequenceProgressUpdate);
    Task<Sequence.SequenceRunResponse> InvokeAsync(CancellationToken ct = default);
    Task<Sequence.SequenceRunResponse> InvokeAsync(Simcentralrts.ScriptEvent scriptEvent,
      CancellationToken ct = default);
  }
}
