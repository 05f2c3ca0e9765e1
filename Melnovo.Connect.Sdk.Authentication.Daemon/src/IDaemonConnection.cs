/*
 * Daemon connection that can open with Connect and stop with Shutdown.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    public interface IDaemonConnection : IConnection
    {
        string ConnectionId { get; }

        bool Connect();

        bool Shutdown();
    }
}
