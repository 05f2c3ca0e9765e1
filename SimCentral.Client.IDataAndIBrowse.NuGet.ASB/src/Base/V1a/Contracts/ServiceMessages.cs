/*
 * Message contracts for a connection handshake carried over WCF. ConnectRequest and
 * ConnectResponse swap the connection id and public keys. AuthenticateMe, Renew, Disconnect and
 * KeepAlive requests then travel on the open connection, and
 * UpdateSystemAuthenticationConfigurationRequest carries encrypted configuration. Requests on an
 * existing connection derive from ConnectedRequest, so each carries a ConnectionValidator, and
 * responses add an ArchestrAResult after it. Every body member uses one namespace string and an
 * explicit Order, so both ends must agree on these values for a message to deserialize.
 */
using System;
using System.ServiceModel;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts
{
    /// <summary>
    /// Empty common root shared by every request and response type in this namespace.
    /// </summary>
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// A message on an open connection; Connection.Sign stamps it with its ConnectionValidator.
    /// </summary>
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
        /// <summary>
        /// Order 0 puts the validator first in the body of every derived message, and subclasses
        /// number their own members after it.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public ConnectionValidator ConnectionValidator;
    }

    /// <summary>
    /// Because it derives from ConnectedRequest, a response carries the same ConnectionValidator
    /// and can be passed to any code that accepts a ConnectedRequest.
    /// </summary>
    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
        /// <summary>
        /// Order 1 follows the inherited validator, and derived responses use higher numbers.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public ArchestrAResult Result;

        public ConnectedResponse()
        {
        }

        public ConnectedResponse(ArchestrAResult result)
        {
            this.Result = result;
        }
    }

    /// <summary>
    /// IsWrapped with WrapperName puts the body members inside one ConnectRequest element in the
    /// wrapper namespace, so renaming it changes the element the peer expects.
    /// </summary>
    [MessageContract(WrapperName = "ConnectRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class ConnectRequest : ServiceMessage
    {
        /// <summary>
        /// Not derived from ConnectedRequest, so the message has no ConnectionValidator, and the
        /// consumer supplies here the id the new connection will use.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public Guid ConnectionId;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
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

    /// <summary>
    /// Has no constructor of its own, so callers create it empty and set Result, ServicePublicKey,
    /// ServiceAuthenticationData and ConnectionLifetime directly. As an XML duration, a lifetime of
    /// "PT1H30M" means 90 minutes.
    /// </summary>
    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        public PublicKey ServicePublicKey;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 3)]
        public AuthenticationData ServiceAuthenticationData;

        /// <summary>
        /// The lifetime of the connection as an XML duration.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 4)]
        public string ConnectionLifetime;
    }

    /// <summary>
    /// The current connection is named only by the inherited validator, and the consumer
    /// authentication data follows at Order 1.
    /// </summary>
    [MessageContract(WrapperName = "AuthenticateMeRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class AuthenticateMeRequest : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        public AuthenticateMeRequest()
        {
        }

        public AuthenticateMeRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [MessageContract(WrapperName = "RenewRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class RenewRequest : ConnectedRequest
    {
        /// <summary>
        /// The new id and public key that follow start a fresh key exchange, while the inherited
        /// ConnectionValidator still identifies the connection being renewed.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        public Guid NewConnectionId;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 3)]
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

    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        /// <summary>
        /// Orders jump from the inherited Result (1) to 3, and the members still serialize in
        /// ascending Order.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 3)]
        public string NewConnectionLifetime;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 4)]
        public PublicKey NewServicePublicKey;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 5)]
        public AuthenticationData NewServiceAuthenticationData;
    }

    /// <summary>
    /// The wrapper element is named UpdateSystemAuthenticationConfiguration, without the Request
    /// suffix the other wrappers use, and the peer must use the same name.
    /// </summary>
    [MessageContract(WrapperName = "UpdateSystemAuthenticationConfiguration", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
        /// <summary>
        /// The encrypted configuration in base64.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public string EncryptedConfigurationData;

        /// <summary>
        /// The XmlElement attribute makes XmlSerializer write the array as base64 text, and the
        /// vector must travel with EncryptedConfigurationData for it to be decrypted.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        [System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
        public byte[] InitializationVector;

        public UpdateSystemAuthenticationConfigurationRequest()
        {
        }

        public UpdateSystemAuthenticationConfigurationRequest(string encryptedConfigurationData, byte[] initializationVector)
        {
            this.EncryptedConfigurationData = encryptedConfigurationData;
            this.InitializationVector = initializationVector;
        }
    }

    [MessageContract(WrapperName = "DisconnectRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class DisconnectRequest : ConnectedRequest
    {
        /// <summary>
        /// Like the KeepAlive request, this message carries nothing after the validator except the
        /// consumer authentication data.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        public DisconnectRequest()
        {
        }

        public DisconnectRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    /// <summary>
    /// Tells the service that the consumer is still there.
    /// </summary>
    [MessageContract(WrapperName = "KeepAliveRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class KeepAliveRequest : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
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
