using System.ServiceModel;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// Server context
    /// </summary>
    public class ServerContext : IExtension<OperationContext>
    {
        /// <summary>
        /// HMAC of the message
        /// </summary>
        public byte[] HMAC { get; set; }

        /// <summary>
        /// Indicates whether the message was validated
        /// </summary>
        public bool MessageValidated { get; set; }

        /// <summary>
        /// Returns the current server context
        /// </summary>
        /// <value>Returns the current server context</value>
        public static ServerContext Current
        {
            // An instance is returned only after it has been added to
            // OperationContext.Current.Extensions. Each operation has its own OperationContext, so
            // a ServerContext added in one call is not seen in another. Outside an operation,
            // Current is null and this getter throws.
            [SuppressMessage("Microsoft.Globalization", "CA1303", Justification = "The strings are hardcoded, as opposed to retrieved from a resource class.")]
            get
            {
                return OperationContext.Current.Extensions.Find<ServerContext>();
            }
        }

        #region IExtension<T> Members

        /// <summary>
        /// Allows extensions to attach to an instance of the class extending T.
        /// </summary>
        /// <param name="owner">The owner of the extension.</param>
        /// <remarks>An extension can be attached to only one owner at a time.</remarks>
        public void Attach(OperationContext owner)
        {
        }

        /// <summary>
        /// Allows an extension to detach from one owner so that it can attach to another.
        /// </summary>
        /// <param name="owner">The owner of the extension.</param>
        /// <remarks>
        /// An extension can only be attached to on owner at a time.
        /// </remarks>
        public void Detach(OperationContext owner)
        {
        }

        #endregion
    }
}
