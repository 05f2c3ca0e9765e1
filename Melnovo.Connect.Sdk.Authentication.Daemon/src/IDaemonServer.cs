/*
 * Reports a daemon process's id and running state, and starts it.
 */
namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    public interface IDaemonServer
    {
        int? Pid { get; }

        bool IsRunning { get; }

        bool Start();
    }
}
