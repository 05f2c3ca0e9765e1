/*
 * Acts as a WCF client endpoint behavior that registers itself as a message inspector. Each
 * outgoing request then carries a SecurityToken header in urn:msg.asb.iom:3 holding the
 * constructor's string. IsSecurityEnabled only reads the appSettings flag, and the inspector adds
 * the header whenever it is attached.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base
{
    /// <summary>
    /// Adds the name of the calling user to every message a channel proxy sends, as the header
    /// "SecurityToken" (urn:msg.asb.iom:3), when security is enabled (appSettings "ASB.SecurityEnabled").
    /// </summary>
    public class AttachTokenEndpointBehavior : IEndpointBehavior, IClientMessageInspector
    {
        private readonly string token;

        public AttachTokenEndpointBehavior(string token)
        {
            this.token = token;
        }

        public static bool IsSecurityEnabled
        {
            get
            {
                bool enabled;
                // TryParse ignores case and surrounding whitespace. A missing key or any other
                // text gives false, so only "true" enables it.
                return bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["ASB.SecurityEnabled"], out enabled) && enabled;
            }
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Adds this same instance, so attaching the behavior twice puts two headers on each
            // request.
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // Runs before every send with the token fixed at construction, so each message carries
            // the same value.
            request.Headers.Add(MessageHeader.CreateHeader("SecurityToken", "urn:msg.asb.iom:3", this.token));
            // Null suffices as correlation state because AfterReceiveReply does nothing.
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Left empty because the behavior needs no binding parameters, dispatch changes or
        /// validation.
        /// </summary>
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
