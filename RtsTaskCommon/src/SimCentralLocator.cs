/*
 * Exposes, as one shared instance behind its interface, the default client and server executable
 * locations, returned unchanged from the automation helper's static lookups.
 */
namespace RtsTaskCommon
{
    [System.Composition.ExportAttribute(typeof(ISimCentralLocator))]
    [System.Composition.Shared]
    public class SimCentralLocator
	: ISimCentralLocator
    {
        public string GetDefaultClientExecutableLocation()
		=> SimCentralConnect.SimCentralAutomation.GetDefaultClientExecutableLocation();

        public string GetDefaultServerExecutableLocation()
        => SimCentralConnect.SimCentralAutomation.GetDefaultServerProcessLocation();
    }
}
