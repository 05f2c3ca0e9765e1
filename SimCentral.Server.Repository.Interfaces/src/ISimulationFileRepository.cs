namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// A simulation repository that keeps each simulation in a file of its own.
    /// </summary>
    public interface ISimulationFileRepository
    {
    }
}
