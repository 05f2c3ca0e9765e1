/*
 * Declares a channel whose only operation is an asynchronous shutdown.
 */
using System.Threading.Tasks;

namespace RtsTaskCommon
{
	public interface IOsChannel
	{
		Task ShutdownAsync();
	}
}
