using System.ServiceModel;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataAccess;

namespace SimCentral.ExcelAddIn.ServiceProxy
{
    /// <summary>
    /// Makes the add-in's channel to the server's simulation session service (ISimSession) at the
    /// configured address, over the binding the client uses for self-hosted services.
    /// </summary>
    public static class SimSessionProxyProvider
    {
        /// <summary>
        /// Set once the server has refused the add-in's licence; commands that need the server
        /// stop before they start.
        /// </summary>
        public static bool LicenseBreachDetected { get; set; }

        public static ISimSession CreateProxy(string endpointAddress)
        {
            var isNamedPipe = endpointAddress.StartsWith("net.pipe", System.StringComparison.OrdinalIgnoreCase);
            return new SimSessionClient(CoreServicesSupport.GetBindingAsSelfHosted(isNamedPipe), new EndpointAddress(endpointAddress));
        }
    }
}
