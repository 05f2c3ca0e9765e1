using System.Diagnostics;

namespace SimCentral.Server.IConfig.NuGet.ASB.Common
{
    /// <summary>
    /// The trace sources of the ASB SOAP layer; listeners are attached in the host's configuration.
    /// </summary>
    public static class ServiceTrace
    {
        public static readonly TraceSource DiagException = new TraceSource("SimCentral.Server.IConfig.NuGet.ASB.DiagException");
    }
}
