/*
 * Holds one row of the snapshot compare output, which CompareSnapshot serializes to JSON. The name
 * and the snapshot's specified flag are fixed when the row is made; the manager fills the other
 * fields as the checks run, so any field it never reaches keeps its default.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public class SnapshotCompareResult : ISnapshotCompareResult
    {
        public string Model { get; set; }

        public string Name { get; private set; }

        public bool SnapshotSpecification { get; private set; }

        /// <summary>
        /// Starts as the snapshot's display string; a numeric compare replaces it with the
        /// converted number in invariant culture.
        /// </summary>
        public string SnapshotValue { get; set; }

        /// <summary>
        /// Set only when the entry exists in the simulation, so orphans keep false.
        /// </summary>
        public bool SimulationSpecification { get; set; }

        public string SimulationValue { get; set; }

        public string Units { get; set; }

        /// <summary>
        /// A percentage, i.e. the fraction from the tolerance test times 100; null for orphans,
        /// string compares and differences within tolerance.
        /// </summary>
        public double? DifferenceValue { get; set; }

        public SnapshotCompareResult(string snapshotValue, string name, bool snapSpecified)
        {
            SnapshotValue = snapshotValue;
            Name = name;
            SnapshotSpecification = snapSpecified;
        }
    }
}
