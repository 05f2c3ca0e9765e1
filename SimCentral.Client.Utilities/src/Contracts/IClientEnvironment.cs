namespace SimCentral.Client.Utilities.Contracts
{
    /// <summary>
    /// What the client's environment asks of the connection: whether connecting shows the wait
    /// window (a desktop client does, a client without UI does not).
    /// </summary>
    public interface IClientEnvironment
    {
        bool IsUseWaitWindow();
    }
}
