namespace SimCentral.Server.Shared
{
    /// <summary>
    /// The application's state: whether the clients are asked to disconnect, and why.
    /// </summary>
    public interface IApplicationState
    {
        bool ClientDisconnectionRequested { get; }

        string ClientDisconnectionReason { get; }

        void RequestDisconnection(string reason);
    }
}
