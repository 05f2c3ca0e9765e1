using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConnectRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class ConnectRequest : ServiceMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=0)]
        public Guid ConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
        public PublicKey ConsumerPublicKey;

        public ConnectRequest()
        {
        }

        public ConnectRequest(Guid connectionId, PublicKey consumerPublicKey)
        {
            this.ConnectionId = connectionId;
            this.ConsumerPublicKey = consumerPublicKey;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class AuthenticateMeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class RenewRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=2)]
        public Guid NewConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=3)]
        public PublicKey NewConsumerPublicKey;

        public RenewRequest()
        {
        }

        public RenewRequest(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
            this.NewConnectionId = newConnectionId;
            this.NewConsumerPublicKey = newConsumerPublicKey;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateSystemAuthenticationConfiguration", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] EncryptedConfigurationData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=2)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="DisconnectRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class DisconnectRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public DisconnectRequest()
        {
        }

        public DisconnectRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="KeepAliveRequest", WrapperNamespace="http://asb.contracts.messages/20111111", IsWrapped=true)]
    public partial class KeepAliveRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.messages/20111111", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public KeepAliveRequest()
        {
        }

        public KeepAliveRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }
}
