/*
 * Message contracts for connection requests, each wrapped in the element given by WrapperName in
 * the 20111111 messages namespace. Requests with no body members of their own differ on the wire
 * only by that wrapper name. Body members are written in ascending Order.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConnectRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class ConnectRequest : ServiceMessage
    {
        /// <summary>
        /// Sent as the first body member because its Order is 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=0)]
        public Guid ConnectionId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class AuthenticateMeRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class RenewRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 2 places the new id after any inherited body members with lower Order values. The
        /// matching RenewResponse also carries a NewConnectionId.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=2)]
        public Guid NewConnectionId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateSystemAuthenticationConfiguration", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DisconnectRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class DisconnectRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAliveRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class KeepAliveRequest : ConnectedRequest
    {
        /// <summary>
        /// Order 1 places the authentication data after any inherited body member with Order 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        /// <summary>
        /// Declaring the other constructor removes the implicit parameterless one, so this keeps
        /// new KeepAliveRequest() available; the field then stays null.
        /// </summary>
        public KeepAliveRequest()
        {
        }

        /// <summary>
        /// Stores the reference as given; null is accepted without any check.
        /// </summary>
        public KeepAliveRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }
}
