/*
 * Builds a sequence to run over an open script host connection for one timestamp.
 */
using System.Composition;

namespace SimCentral.Rts.ServerLib.SequenceRun
{
    public interface ISequenceCreator
    {
        Export<ISequence> CreateSequence(ScriptHostConnectionManager.ScriptHostConnection shConn, string sequenceName,
            string histTimestamp, ISequenceProgressUpdate sequenceProgressUpdate);
    }
}
