/*
 * Defines the WCF message contracts of a connection's life: connect, authenticate, renew, status
 * queries and disconnect, each a wrapped request and response in the urn:msg.asb.iom:3 namespace.
 * ConnectRequest derives straight from ServiceMessage and carries the connection id, solution,
 * token and consumer key itself. Every other request derives from ConnectedRequest and so carries
 * MessageInformation and a MessageSignature. Every response, the connect response included,
 * derives from ConnectedResponse and adds an ArchestrAResult to those. Connection lifetimes travel
 * as XML duration text: constructors convert a TimeSpan with XmlConvert, and the TimeSpan
 * properties read it back through ConnectResponse.ToLifetime.
 */
using System;
using System.ServiceModel;
using System.Xml;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts
{
    /// <summary>
    /// Empty common base of every message contract here.
    /// </summary>
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// Who sent a message on which connection, and its number there.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "urn:data.asb.iom:3")]
    public class MessageInformation
    {
        public Guid ConnectionId { get; set; }

        public ulong MessageNumber { get; set; }

        public string SecurityToken { get; set; }
    }

    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "urn:data.asb.iom:3")]
    public class MessageSignature
    {
    }

    /// <summary>
    /// A message on an open connection; Connection.Sign fills its information and signature.
    /// </summary>
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3")]
        public MessageInformation MessageInformation;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3")]
        public MessageSignature MessageSignature;
    }

    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
        /// <summary>
        /// Takes Order 1 in every response; members that derived responses add start at 2, while
        /// derived requests, having no Result, start their own at 1.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
        public ArchestrAResult Result;

        public ConnectedResponse()
        {
        }

        /// <summary>
        /// Stores the given result as is, null included.
        /// </summary>
        public ConnectedResponse(ArchestrAResult result)
        {
            this.Result = result;
        }
    }

    /// <summary>
    /// IsWrapped puts the body members inside one element named by WrapperName in WrapperNamespace;
    /// every message below follows the same pattern.
    /// </summary>
    [MessageContract(WrapperName = "ConnectRequest", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class ConnectRequest : ServiceMessage
    {
        /// <summary>
        /// The id comes from the constructor's caller and is carried in the body, as this request
        /// has no MessageInformation.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 0)]
        public Guid ConnectionId;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
        public string SolutionName;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public string SecurityToken;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        public PublicKey ConsumerPublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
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

    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public PublicKey ServicePublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        public AuthenticationData ServiceAuthenticationData;

        /// <summary>
        /// The lifetime of the connection as an XML duration.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
        public string ConnectionLifetime;

        public ConnectResponse()
        {
        }

        public ConnectResponse(ArchestrAResult result, PublicKey servicePublicKey, AuthenticationData serviceAuthenticationData, TimeSpan connectionLifetime)
            : base(result)
        {
            this.ServicePublicKey = servicePublicKey;
            this.ServiceAuthenticationData = serviceAuthenticationData;
            // XmlConvert writes an ISO 8601 duration, for example 90 minutes as "PT1H30M".
            this.ConnectionLifetime = XmlConvert.ToString(connectionLifetime);
        }

        public TimeSpan ConnectionLifetimeTimeSpan
        {
            // Parsed on every read; the string field stays what is sent.
            get { return ToLifetime(this.ConnectionLifetime); }
        }

        /// <summary>
        /// The lifetime an XML duration names; an empty or unreadable one gives the default lifetime.
        /// </summary>
        internal static TimeSpan ToLifetime(string duration)
        {
            try
            {
                // Example: "PT1H30M" gives 1:30:00, while null or "" gives
                // ApplicationSettings.DefaultConnectionLifetime without any parsing.
                return string.IsNullOrEmpty(duration) ? ApplicationSettings.DefaultConnectionLifetime : XmlConvert.ToTimeSpan(duration);
            }
            catch (FormatException)
            {
                // Only FormatException is caught; text such as "90 minutes" lands here and also
                // yields the default lifetime.
                return ApplicationSettings.DefaultConnectionLifetime;
            }
        }
    }

    [MessageContract(WrapperName = "AuthenticateMeRequest", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class AuthenticateMeRequest : ConnectedRequest
    {
        /// <summary>
        /// AuthenticateMe, Renew and Disconnect each carry the consumer's authentication data in
        /// the body next to the inherited information and signature.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        public AuthenticateMeRequest()
        {
        }

        public AuthenticateMeRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [MessageContract(WrapperName = "AuthenticateMeResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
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

    [MessageContract(WrapperName = "RenewRequest", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class RenewRequest : ConnectedRequest
    {
        /// <summary>
        /// The request holds the current connection's authentication data together with the id, key
        /// and cryptographic configuration for the new connection.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public Guid NewConnectionId;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        public PublicKey NewConsumerPublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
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

    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        /// <summary>
        /// Returns the new connection's id, lifetime, service key and authentication data, the same
        /// four items ConnectResponse returns for a first connection.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public Guid NewConnectionId;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        public string NewConnectionLifetime;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
        public PublicKey NewServicePublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 5)]
        public AuthenticationData NewServiceAuthenticationData;

        public RenewResponse()
        {
        }

        /// <summary>
        /// Takes the lifetime already as duration text and stores it unchanged.
        /// </summary>
        public RenewResponse(ArchestrAResult result, Guid newConnectionId, string newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
            : base(result)
        {
            this.NewConnectionId = newConnectionId;
            this.NewConnectionLifetime = newConnectionLifetime;
            this.NewServicePublicKey = newServicePublicKey;
            this.NewServiceAuthenticationData = newServiceAuthenticationData;
        }

        /// <summary>
        /// Converts the TimeSpan to duration text, for example 8 hours to "PT8H", then chains to
        /// the string constructor.
        /// </summary>
        public RenewResponse(ArchestrAResult result, Guid newConnectionId, TimeSpan newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
            : this(result, newConnectionId, XmlConvert.ToString(newConnectionLifetime), newServicePublicKey, newServiceAuthenticationData)
        {
        }

        public TimeSpan NewConnectionLifetimeTimeSpan
        {
            // Shares ConnectResponse's parse, so an empty or unreadable new lifetime also falls
            // back to the default.
            get { return ConnectResponse.ToLifetime(this.NewConnectionLifetime); }
        }
    }

    [MessageContract(WrapperName = "GetStatusItemsRequest", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class GetStatusItemsRequest : ConnectedRequest
    {
    }

    [MessageContract(WrapperName = "GetStatusItemsResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class GetStatusItemsResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public StringCollection Items;
    }

    [MessageContract(WrapperName = "GetStatusRequest", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class GetStatusRequest : ConnectedRequest
    {
        /// <summary>
        /// The names of the status items to return, in the same StringCollection type
        /// GetStatusItemsResponse returns its items in.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
        public StringCollection ItemsToReturn;

        public GetStatusRequest()
        {
        }

        public GetStatusRequest(StringCollection itemsToReturn)
        {
            this.ItemsToReturn = itemsToReturn;
        }
    }

    [MessageContract(WrapperName = "GetStatusResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class GetStatusResponse : ConnectedResponse
    {
        /// <summary>
        /// Each entry pairs an item name with a typed Value.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public NamedValueCollection Items;
    }

    [MessageContract(WrapperName = "DisconnectRequest", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class DisconnectRequest : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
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
