/*
 * Abstracts an OS process that can be started, queried and waited on.
 */
namespace RtsTaskCommon
{
	public interface IOsProcess
	{
		bool StartProcess(bool asChild);
		bool HasExited { get; }
		int Id { get; }
		int ExitCode { get; }
		void WaitForExit();
		void WaitForInputIdle();
	}
}
