using System.Collections.Generic;
using System.Threading.Tasks;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    /// <summary>
    /// Compares snapshots with the current simulation and applies them.
    /// </summary>
    public interface ISnapshotCompareManager
    {
        /// <summary>
        /// Compares the specified snapshot to the current simulation.
        /// </summary>
        string CompareSnapshot(string snapshotName, bool isSpecificationMismatchOpted,
            bool isValueMismatchOpted, bool isIncludeOrphansOpted,
            bool isIncludeCalculatedOpted,
            double tolerance);

        /// <summary>
        /// Applies the specified snapshot to selected variables and parameters.
        /// </summary>
        Task<string> ApplySnapshot(string snapshotName, bool isSpecificationMismatchOpted,
            bool isValueMismatchOpted, bool isIncludeOrphansOpted,
            bool isIncludeCalculatedOpted,
            double tolerance, IReadOnlyCollection<string> selectedVariablesAndParameters);
    }
}
