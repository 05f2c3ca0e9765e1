using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    /// <summary>
    /// Reviews a simulation's snapshots against its current state (SnapshotReviewManager, kept as the simulation's extension).
    /// </summary>
    public interface ISnapshotReviewManager
    {
        /// <summary>Writes the review (each variable that differs from the snapshot beyond the tolerance) to the simulation's log.</summary>
        void LogSnapshotReview(ISnapshot snapshot, string tolerance, bool isCsv);

        /// <summary>The review as CSV rows (empty when nothing differs).</summary>
        string GetSnapshotReview(ISnapshot snapshot, string tolerance);
    }
}
