namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    /// <summary>
    /// A user connection held by the daemon; the daemon shows the login dialog.
    /// </summary>
    public interface IDaemonUserConnection : IDaemonConnection, IUserConnection
    {
    }
}
