/*
 * Adds a helper that copies an ISampleDataCollection's nested sample data into new lists.
 */
namespace SimCentral.Server.SimulationBuilding {
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public static class ExtensionsISampleDataCollection {
        /// <summary>
        /// Each inner sequence is copied with ToList into a new list, so the caller can change the
        /// result without touching the collection's own inner sequences. Empty data gives an empty
        /// outer list.
        /// </summary>
        public static List<List<double>> CloneSampleData(this ISampleDataCollection @this) {
            return @this.GetSampleData().Select(it => it.ToList()).ToList();
        }
    }
}
