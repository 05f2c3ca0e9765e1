/*
 * Pairs an opened ServiceHost with the service name used in log lines, so ConsoleServiceStarter
 * can close it gracefully at a normal stop or abort it after a failure. Close and Abort each log
 * entering and leaving around the host call, under the ConsoleServiceStarter type.
 */
namespace SimCentral.Server.ConsoleServiceHost
{
    using System.ServiceModel;

    using Ixvoto.Utilities.Logging;

    using SimCentral.Server.Shared;

    public class ServiceHostEndPoint : IEndPoint
    {
        private readonly string serviceName;

        public ServiceHostEndPoint(string serviceName, ServiceHost serviceHost)
        {
            this.serviceName = serviceName;
            this.Host = serviceHost;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public ServiceHost Host { get; private set; }

        public void Close()
        {
            LogUtilities.LogInfo("entering " + this.serviceName + ".Close()", typeof(ConsoleServiceStarter));
            this.Host.Close();
            LogUtilities.LogInfo("leaving " + this.serviceName + ".Close()", typeof(ConsoleServiceStarter));
        }

        public void Abort()
        {
            LogUtilities.LogInfo("entering " + this.serviceName + ".Abort()", typeof(ConsoleServiceStarter));
            this.Host.Abort();
            LogUtilities.LogInfo("leaving " + this.serviceName + ".Abort()", typeof(ConsoleServiceStarter));
        }
    }
}
