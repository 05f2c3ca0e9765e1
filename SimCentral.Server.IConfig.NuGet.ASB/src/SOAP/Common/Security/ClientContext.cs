/*
 * Per-operation WCF state holding a byte array named HMAC and a message-validated flag. Current
 * looks the instance up among the current OperationContext's extensions.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Security.Cryptography;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class ClientContext : IExtension<OperationContext>
    {
        public static ClientContext Current
        {
            get
            {
                // Find returns null if no ClientContext was added to this operation's extensions.
                return OperationContext.Current.Extensions.Find<ClientContext>();
            }
        }

        public byte[] HMAC { get; set; }

        public bool MessageValidated { get; set; }

        /// <summary>
        /// Adding or removing the extension needs no setup or cleanup.
        /// </summary>
        public void Attach(OperationContext owner)
        {
        }

        public void Detach(OperationContext owner)
        {
        }
    }
}
