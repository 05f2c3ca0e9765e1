/*
 * Per-operation WCF state holding a byte array named HMAC and a message-validated flag. Current
 * finds the instance among the current OperationContext's extensions.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class ServerContext : IExtension<OperationContext>
    {
        public static ServerContext Current
        {
            get
            {
                // Find gives null when no ServerContext has been added to this operation.
                return OperationContext.Current.Extensions.Find<ServerContext>();
            }
        }

        public byte[] HMAC
        {
            get; set;
        }

        public bool MessageValidated
        {
            get; set;
        }

        /// <summary>
        /// Attaching or detaching needs no setup or cleanup.
        /// </summary>
        public void Attach(OperationContext owner)
        {
        }

        public void Detach(OperationContext owner)
        {
        }
    }
}
