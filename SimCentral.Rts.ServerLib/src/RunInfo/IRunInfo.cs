/*
 * Lets backfill and scheduled runs alike be linked to their sequence's shared state.
 */
using SimCentral.Rts.Shared.Settings;

namespace SimCentral.Rts.ServerLib.RunInfo
{
    public interface IRunInfo
    {
        string SequenceName { get; }
        SequenceSettings SequenceSettings { get; }
        SequenceStateCommon SequenceStateCommon { get; set; }
    }
}
