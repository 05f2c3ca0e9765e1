namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// How many uses by simulations a library object has.
    /// </summary>
    public interface ISimulationReferenceCount
    {
        int ReferenceCount { get; }
    }
}
