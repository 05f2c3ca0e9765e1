namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    /// <summary>
    /// Compares the variables of a simulation with those of a snapshot (VariableComparer).
    /// </summary>
    public interface IVariableComparer
    {
    }
}
