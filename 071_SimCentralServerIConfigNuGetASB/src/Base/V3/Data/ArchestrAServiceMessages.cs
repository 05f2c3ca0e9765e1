using System;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;

namespace SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class ConnectRequest : ServiceMessage
    {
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

        public ConnectRequest()
        {
        }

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
    public class AuthenticateMeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public AuthenticateMeRequest()
        {
        }

        public AuthenticateMeRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class AuthenticateMeResponse : ConnectedResponse
    {
        public AuthenticateMeResponse()
        {
        }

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

        public RenewRequest(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
            this.NewConnectionId = newConnectionId;
            this.NewConsumerPublicKey = newConsumerPublicKey;
            this.CryptographicConfiguration = cryptographicConfiguration;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusItemsRequest : ConnectedRequest
    {
        public GetStatusItemsRequest()
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusItemsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public StringCollection Items;

        public GetStatusItemsResponse()
        {
        }

        public GetStatusItemsResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetStatusItemsResponse(ArchestrAResult result, StringCollection items)
            : base(result)
        {
            this.Items = items;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public StringCollection ItemsToReturn;

        public GetStatusRequest()
        {
        }

        public GetStatusRequest(StringCollection itemsToReturn)
        {
            this.ItemsToReturn = itemsToReturn;
        }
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

        public GetStatusResponse(ArchestrAResult result, NamedValueCollection items)
            : base(result)
        {
            this.Items = items;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateSystemAuthenticationConfiguration", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] EncryptedConfigurationData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] InitializationVector;

        public UpdateSystemAuthenticationConfigurationRequest()
        {
        }

        public UpdateSystemAuthenticationConfigurationRequest(byte[] encryptedConfigurationData, byte[] initializationVector)
        {
            this.EncryptedConfigurationData = encryptedConfigurationData;
            this.InitializationVector = initializationVector;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DisconnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class DisconnectRequest : ConnectedRequest
    {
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
