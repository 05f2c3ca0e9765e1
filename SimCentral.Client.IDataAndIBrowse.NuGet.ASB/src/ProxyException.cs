using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers
{
    /// <summary>
    /// Thrown by a versioned proxy when it cannot pass a call on to a channel proxy.
    /// </summary>
    public class ProxyException : Exception
    {
        public ProxyException(string message)
            : base(message)
        {
        }
    }
}
