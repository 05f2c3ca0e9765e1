/*
 * Plain data holder with a simulation name, a delete-on-cancel flag, and a list and a string map
 * that are created empty with the object and handed out by reference for callers to fill.
 */
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.DataModel
{
    public class SimulationMissedLibrary
    {
        private readonly List<string> missedLibraries = new List<string>();
        private readonly Dictionary<string, string> selectedLibraries = new Dictionary<string, string>();

        public List<string> MissedLibraries => missedLibraries;

        public Dictionary<string, string> SelectedLibraries => selectedLibraries;

        public string SimulationName { get; set; }

        public bool ShouldDeleteSimulationOnCancel { get; set; }
    }
}
