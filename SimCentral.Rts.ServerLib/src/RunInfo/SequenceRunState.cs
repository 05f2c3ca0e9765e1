using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace SimCentral.Rts.ServerLib.RunInfo
{
    /// <summary>
    /// The server's sequence state, kept in sequence_state.json: active backfill and scheduled runs
    /// and the custom fields of each sequence, all keyed by full sequence name.
    /// </summary>
    public class SequenceRunState
    {
        public Dictionary<string, BackfillRunInfo> BackgroundRuns { get; } = new Dictionary<string, BackfillRunInfo>(StringComparer.InvariantCultureIgnoreCase);

        public Dictionary<string, ScheduledRunInfo> ScheduledRuns { get; } = new Dictionary<string, ScheduledRunInfo>(StringComparer.InvariantCultureIgnoreCase);

        public Dictionary<string, SequenceStateCommon> SequenceStates { get; } = new Dictionary<string, SequenceStateCommon>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Null for a state that is not kept in a file; Write does nothing then.
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; private set; }

        public SequenceStateCommon GetSequenceStateCommon(string sequenceName)
        {
            lock (this)
            {
                if (!SequenceStates.TryGetValue(sequenceName, out var sequenceStateCommon))
                {
                    SequenceStates[sequenceName] = sequenceStateCommon = new SequenceStateCommon();
                }
                return sequenceStateCommon;
            }
        }

        public void Write()
        {
            if (FilePath == null)
            {
                return;
            }
            lock (this)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        /// <summary>
        /// Reads the state file (a missing or broken one gives an empty state) and gives each run
        /// the shared state of its sequence.
        /// </summary>
        public static SequenceRunState Read(string path)
        {
            SequenceRunState state = SequenceRunStateFactory.ValidateStateFile(path).Item1;
            state.FilePath = path;
            foreach (IRunInfo runInfo in new List<IRunInfo>(state.BackgroundRuns.Values).Concat(state.ScheduledRuns.Values))
            {
                runInfo.SequenceStateCommon = state.GetSequenceStateCommon(runInfo.SequenceName);
            }
            return state;
        }
    }
}
