using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// Client context
    /// </summary>
    public class ClientContext : IExtension<OperationContext>
    {
        /// <summary>
        /// HMAC for the message
        /// </summary>
        public byte[] HMAC { get; set; }

        /// <summary>
        /// Indicates whether the message was validated
        /// </summary>
        public bool MessageValidated { get; set; }

        /// <summary>
        /// Called when the extension is added to an operation context
        /// </summary>
        /// <param name="owner">The operation context</param>
        public void Attach(OperationContext owner)
        {
        }

        /// <summary>
        /// Called when the extension is removed from an operation context
        /// </summary>
        /// <param name="owner">The operation context</param>
        public void Detach(OperationContext owner)
        {
        }

        /// <summary>
        /// Returns the current client context
        /// </summary>
        /// <value>Returns the current client context</value>
        public static ClientContext Current
        {
            [SuppressMessage("Microsoft.Globalization", "CA1303", Justification = "The strings are hardcoded, as opposed to retrieved from a resource class.")]
            get
            {
                // This works only on a thread running a WCF operation. Outside one,
                // OperationContext.Current is null and this getter throws. If no matching
                // extension is found, the result is null.
                return OperationContext.Current.Extensions.Find<ClientContext>();
            }
        }
    }
}
