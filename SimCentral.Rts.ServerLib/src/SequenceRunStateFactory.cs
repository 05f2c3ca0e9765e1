using System;
using System.Composition;
using System.IO;
using Newtonsoft.Json;
using SimCentral.Rts.ServerLib.RunInfo;
using SimCentral.Rts.Shared.Settings;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// This service is responsible for loading and saving the static <see cref="SequenceRunState"/>, which is
    /// a reference to the state file containing the list last sequences ran of various priorities.
    /// The presence of this information allows for sequences at the same priority level which are valid
    /// for scheduling the run in the same order that they were run last.
    /// </summary>
    [Export(typeof(ISequenceRunStateFactory)), System.Composition.Shared]
    public class SequenceRunStateFactory : ISequenceRunStateFactory
    {
        private readonly RtsSettingsService rtsSettingsService;

        /// <summary>
        /// Null means not loaded yet; the next access to SequenceRunState reads the file again.
        /// </summary>
        private SequenceRunState sequenceRunState;

        /// <summary>
        /// Creates a <see cref="SequenceRunStateFactory"/> which is responsible for loading and saving
        /// the static <see cref="SequenceRunState"/>, which is a reference to the state file containing
        /// the list last sequences ran of various priorities.
        /// </summary>
        /// <param name="rtsSettingsService">The <see cref="RtsSettingsService"/> used to load settings from rts_settings.hjson.</param>
        [ImportingConstructor]
        public SequenceRunStateFactory(RtsSettingsService rtsSettingsService)
        {
            this.rtsSettingsService = rtsSettingsService;
        }

        /// <summary>
        /// Gets the <see cref="SequenceRunState"/>, if it was not previously read, or else gets the cached value
        /// </summary>
        public SequenceRunState SequenceRunState => sequenceRunState ??= SequenceRunState.Read(GetSequenceRunStateFilePath());

        /// <summary>
        /// Gets the filepath for the SequenceRunStateFile
        /// </summary>
        private string GetSequenceRunStateFilePath() => Path.Combine(rtsSettingsService.GetSequenceRunStateFolder(), "sequence_state.json");

        /// <summary>
        /// Resets the Sequence Run State cache
        /// </summary>
        public void Reset()
        {
            // Drops the cache so that the next access rereads the file from disk.
            sequenceRunState = null;
        }

        /// <summary>
        /// Validates the state file correctness.
        /// </summary>
        public (SequenceRunState, bool) ValidateStateFile()
        {
            return ValidateStateFile(GetSequenceRunStateFilePath());
        }

        /// <summary>
        /// Validates whether the current state file is valid.
        /// </summary>
        /// <param name="path">Path to the state file.</param>
        /// <returns>False if the file was invalid and has been replaced by a default state; otherwise true.</returns>
        public static (SequenceRunState, bool) ValidateStateFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    // A missing file counts as valid, and an empty state is returned without
                    // writing any file.
                    return (new SequenceRunState(), true);
                }

                var jsonString = File.ReadAllText(path);
                var sequenceRunState = JsonConvert.DeserializeObject<SequenceRunState>(jsonString, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
                // Content that deserializes to null, such as an empty file, is treated as corrupt:
                // it is overwritten with a default state and reported as invalid.
                return sequenceRunState == null ? GenerateNewState(path) : (sequenceRunState, true);
            }
            catch (JsonException)
            {
                // Malformed JSON is replaced on disk with a default state, and false is returned.
                return GenerateNewState(path);
            }
            catch (Exception)
            {
                // Other failures, such as I/O or access errors, return an empty state marked valid
                // and leave the file as it is.
                return (new SequenceRunState(), true);
            }
        }

        private static void WriteDefaultState(string path)
        {
            try
            {
                // Write failures are swallowed, so GenerateNewState still returns a default state
                // even when nothing was saved.
                File.WriteAllText(path, JsonConvert.SerializeObject(new SequenceRunState(), Formatting.Indented));
            }
            catch (Exception)
            {
            }
        }
        
        internal static (SequenceRunState, bool) GenerateNewState(string path)
        {
            WriteDefaultState(path);
            return (new SequenceRunState(), false);
        }
    }
}
