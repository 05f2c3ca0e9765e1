/*
 * Contract for starting, reconnecting to by process id, and disconnecting a daemon client.
 */
namespace Melnovo.Connect.Sdk.Authentication.Legacy
{
	public interface IDaemonClient
	{
		int Pid { get; }
		bool IsRunning { get; }
		bool Start(string pipeName, MelnovoConnectServiceOptions options);
		bool Reconnect(int pid);
		void Disconnect();
	}
}
