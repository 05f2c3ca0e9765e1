/*
 * Returns the default client and server executable locations.
 */
namespace RtsTaskCommon
{
	public interface ISimCentralLocator
	{
		string GetDefaultClientExecutableLocation();
		string GetDefaultServerExecutableLocation();
	}
}
