/*
 * Supplies the shared sequence state, which the service validates and resets before reading it.
 */
using SimCentral.Rts.ServerLib.RunInfo;

namespace SimCentral.Rts.ServerLib
{
    public interface ISequenceRunStateFactory
    {
        SequenceRunState SequenceRunState { get; }
        void Reset();
        (SequenceRunState, bool) ValidateStateFile();
    }
}
