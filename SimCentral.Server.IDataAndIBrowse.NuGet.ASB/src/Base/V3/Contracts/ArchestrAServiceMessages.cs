/*
 * Defines the WCF message contracts for the requests and responses of the urn:asb.iom:3 service
 * contract. Each is serialized as a wrapper element in the urn:msg.asb.iom:3 namespace, with its
 * body members in the sequence their Order values give. ConnectRequest derives from ServiceMessage
 * directly, so it carries its connection id, solution name and security token in its own body. The
 * other requests derive from ConnectedRequest and carry the MessageInformation it adds. Responses
 * derive from ConnectedResponse, which puts Result at Order 1, so their own members start at Order
 * 2. The constructors only copy arguments into fields, and none checks them.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class ConnectRequest : ServiceMessage
    {
        /// <summary>
        /// The Order values 0 to 4 fix the sequence of the body elements inside the ConnectRequest
        /// wrapper; changing one changes the message on the wire for every peer that reads it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=0)]
        public Guid ConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public string SolutionName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=3)]
        public PublicKey ConsumerPublicKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=4)]
        public CryptographicConfiguration CryptographicConfiguration;

        /// <summary>
        /// Leaves every field at its default: Guid.Empty for ConnectionId and null for the rest.
        /// </summary>
        public ConnectRequest()
        {
        }

        /// <summary>
        /// Stores each argument as given, with no null or format checks, so a caller that needs a
        /// complete request must supply every value.
        /// </summary>
        public ConnectRequest(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration)
        {
            this.ConnectionId = connectionId;
            this.SolutionName = solutionName;
            this.SecurityToken = securityToken;
            this.ConsumerPublicKey = consumerPublicKey;
            this.CryptographicConfiguration = cryptographicConfiguration;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class AuthenticateMeRequest : ConnectedRequest
    {
        /// <summary>
        /// This is the only body member of its own; the connection this request belongs to is
        /// described by the inherited MessageInformation, which the constructors here leave null.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public AuthenticateMeRequest()
        {
        }

        /// <summary>
        /// Sets only the authentication data; MessageInformation and MessageSignature inherited
        /// from ConnectedRequest must be set separately before sending.
        /// </summary>
        public AuthenticateMeRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class AuthenticateMeResponse : ConnectedResponse
    {
        public AuthenticateMeResponse()
        {
        }

        /// <summary>
        /// Passes the result to ConnectedResponse, which stores it in Result; the inherited
        /// MessageInformation is left null.
        /// </summary>
        public AuthenticateMeResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class RenewRequest : ConnectedRequest
    {
        /// <summary>
        /// Carries the same kinds of values as ConnectRequest (a connection id, a public key and a
        /// CryptographicConfiguration) under New names, next to the inherited MessageInformation
        /// that names the connection the message belongs to.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public Guid NewConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=3)]
        public PublicKey NewConsumerPublicKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=4)]
        public CryptographicConfiguration CryptographicConfiguration;

        public RenewRequest()
        {
        }

        /// <summary>
        /// Copies each argument into its field unchecked; the inherited MessageInformation and
        /// MessageSignature stay null until set.
        /// </summary>
        public RenewRequest(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
            this.NewConnectionId = newConnectionId;
            this.NewConsumerPublicKey = newConsumerPublicKey;
            this.CryptographicConfiguration = cryptographicConfiguration;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class GetStatusItemsRequest : ConnectedRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class GetStatusItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 follows Result, which ConnectedResponse puts at Order 1. Neither constructor
        /// sets Items, so it stays null unless assigned.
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
    public partial class GetStatusRequest : ConnectedRequest
    {
        /// <summary>
        /// This is the only body member; the class has only the default parameterless constructor,
        /// so ItemsToReturn stays null until assigned.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public StringCollection ItemsToReturn;
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class GetStatusResponse : ConnectedResponse
    {
        /// <summary>
        /// Holds name-value pairs as a NamedValueCollection, unlike the plain StringCollection that
        /// GetStatusItemsResponse returns; no constructor fills it.
        /// </summary>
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

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DisconnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public partial class DisconnectRequest : ConnectedRequest
    {
        /// <summary>
        /// The Disconnect operation that takes this request is one-way, so no response message
        /// comes back for it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public DisconnectRequest()
        {
        }

        public DisconnectRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }
}
