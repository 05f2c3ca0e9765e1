/*
 * Declares the WCF message contracts for a connection's lifecycle in the urn:msg.asb.iom:3
 * namespace: connect, authenticate, renew, read status items and values, update authentication
 * configuration and disconnect. Every class is wrapped, so its body members are serialized inside
 * one element named by WrapperName rather than by the class name. ConnectRequest derives from
 * ServiceMessage, the other requests from ConnectedRequest and the responses from
 * ConnectedResponse. Each response can be built empty or around an ArchestrAResult that is handed
 * to its base.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;

namespace SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members, and EditorBrowsable Advanced
    /// lets editors hide the type from ordinary completion lists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class ConnectRequest : ServiceMessage
    {
        /// <summary>
        /// The Order values fix the element sequence inside the wrapper, so renumbering a member
        /// changes the wire format that peers expect.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=0)]
        public Guid ConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=3)]
        public PublicKey ConsumerPublicKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=4)]
        public CryptographicConfiguration CryptographicConfiguration;
    }

    /// <summary>
    /// This request declares no body members of its own, so only its wrapper element name sets it
    /// apart from the other empty requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class AuthenticateMeRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class AuthenticateMeResponse : ConnectedResponse
    {
        /// <summary>
        /// The parameterless constructor lets the serializer create the message when reading it.
        /// </summary>
        public AuthenticateMeResponse()
        {
        }

        /// <summary>
        /// The result is a class, so messages added to it after this constructor runs still appear
        /// in the response.
        /// </summary>
        public AuthenticateMeResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class RenewRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public Guid NewConnectionId;

        /// <summary>
        /// This member has the same name and Order as in ConnectRequest, keeping its position
        /// consistent between the two requests.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=4)]
        public CryptographicConfiguration CryptographicConfiguration;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusItemsRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Items is a StringCollection here but a NamedValueCollection in GetStatusResponse, so the
        /// two responses share a member name with different wire types.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public StringCollection Items;

        public GetStatusItemsResponse()
        {
        }

        public GetStatusItemsResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public StringCollection ItemsToReturn;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public NamedValueCollection Items;

        public GetStatusResponse()
        {
        }

        public GetStatusResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    /// <summary>
    /// The wire element is named UpdateSystemAuthenticationConfiguration, without the Request
    /// suffix the other wrappers carry, so renaming the class leaves the message unchanged.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateSystemAuthenticationConfiguration", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DisconnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class DisconnectRequest : ConnectedRequest
    {
    }
}
