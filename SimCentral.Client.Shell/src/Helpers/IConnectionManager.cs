namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// Connects the client to the simulation server (<see cref="ConnectionManager"/>).
    /// </summary>
    public interface IConnectionManager
    {
        void TriggerConnectClient();
    }
}
