using Grpc.Core;
using SimCentral.Rts.ServerLib.RunInfo;
using Simcentralrts;

namespace SimCentral.Rts.ServerLib.SequenceRun
{
    /// <summary>
    /// Passes a run's log messages to the client that asked for it (if any) and keeps its custom
    /// fields in the sequence state.
    /// </summary>
    public interface ISequenceProgressUpdate
    {
        void Initialize(IServerStreamWriter<ServerRunUpdatesReply> responseStream, SequenceStateCommon sequenceStateCommon);
        bool UpdateCustomField(CustomFieldRec customFields);
        void LogMessage(string message);
    }
}
