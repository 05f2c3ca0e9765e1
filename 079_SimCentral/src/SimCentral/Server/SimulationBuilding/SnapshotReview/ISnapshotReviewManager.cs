namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    /// <summary>
    /// Reviews a simulation's snapshots against its current state (SnapshotReviewManager, kept as the simulation's extension).
    /// </summary>
    public interface ISnapshotReviewManager
    {
    }
}
