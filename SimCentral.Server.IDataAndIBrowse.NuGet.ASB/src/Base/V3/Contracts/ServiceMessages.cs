/*
 * Defines the base message contracts shared by the V3 service messages, along with the connect and
 * renew responses. ServiceMessage is the root. ConnectedRequest adds MessageInformation and
 * MessageSignature, and ConnectedResponse extends ConnectedRequest with Result, so responses carry
 * those two members as well. ConnectResponse and RenewResponse keep their lifetimes as TimeSpan
 * fields but send them as xs:duration strings. They convert with XmlConvert on each read and fall
 * back to the lifetime from Settings when the text is missing or does not parse.
 */
using System;
using System.ServiceModel;
using System.Xml;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <summary>
    /// The base of every IData and IBrowse V3 request and response message.
    /// </summary>
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// Identifies the connection a message belongs to and its place in that connection's sequence.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "urn:data.asb.iom:3")]
    public class MessageInformation
    {
        private Guid connectionIdField;

        /// <summary>
        /// An unsigned 64-bit count; nothing in these classes sets or advances it.
        /// </summary>
        private ulong messageNumberField;

        private string securityTokenField;

        public Guid ConnectionId
        {
            get { return this.connectionIdField; }
            set { this.connectionIdField = value; }
        }

        public ulong MessageNumber
        {
            get { return this.messageNumberField; }
            set { this.messageNumberField = value; }
        }

        public string SecurityToken
        {
            get { return this.securityTokenField; }
            set { this.securityTokenField = value; }
        }
    }

    /// <summary>
    /// The signature a connection puts on the messages it signs.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "urn:data.asb.iom:3")]
    public class MessageSignature
    {
    }

    /// <summary>
    /// A message sent on an open connection; the service accepts it only for a known connection.
    /// </summary>
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
        /// <summary>
        /// Neither member has an Order, unlike the Order 1 and up used by the derived messages.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3")]
        public MessageInformation MessageInformation;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3")]
        public MessageSignature MessageSignature;
    }

    /// <summary>
    /// A response on an open connection, carrying the result of the call.
    /// </summary>
    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
        /// <summary>
        /// Order 1 leaves Order 2 and up for the members each derived response adds.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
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
    /// Answers ConnectRequest with the service's public key, its authentication data and the
    /// connection lifetime.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public PublicKey ServicePublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        public AuthenticationData ServiceAuthenticationData;

        /// <summary>
        /// Starts at the settings default, so a response built with the parameterless constructor
        /// reports that default until it is changed.
        /// </summary>
        private TimeSpan connectionLifetimeField = DefaultConnectionLifetime;

        /// <summary>
        /// The lifetime as an xs:duration; text that does not parse gives the default lifetime.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
        [System.Xml.Serialization.XmlElement(DataType = "duration")]
        public string ConnectionLifetime
        {
            // Rendered by XmlConvert as an xs:duration; for example, 90 minutes gives "PT1H30M".
            get { return XmlConvert.ToString(this.connectionLifetimeField); }
            set { this.connectionLifetimeField = ParseLifetime(value); }
        }

        /// <summary>
        /// Typed view of the same field. It has no MessageBodyMember attribute, so it is not part
        /// of the message body, and only ConnectionLifetime goes on the wire.
        /// </summary>
        public TimeSpan ConnectionLifetimeTimeSpan
        {
            get { return this.connectionLifetimeField; }
            set { this.connectionLifetimeField = value; }
        }

        public ConnectResponse()
        {
        }

        public ConnectResponse(ArchestrAResult result, PublicKey servicePublicKey, AuthenticationData serviceAuthenticationData, TimeSpan connectionLifetime)
            : base(result)
        {
            this.ServicePublicKey = servicePublicKey;
            this.ServiceAuthenticationData = serviceAuthenticationData;
            // Assigns the TimeSpan directly, bypassing ParseLifetime.
            this.connectionLifetimeField = connectionLifetime;
        }

        /// <summary>
        /// The lifetime of a connection when none is given, from the settings.
        /// </summary>
        internal static TimeSpan DefaultConnectionLifetime
        {
            // Builds a new Settings instance on each read, so every use reads the value again.
            get { return new Settings().DefaultConnectionLifetime; }
        }

        internal static TimeSpan ParseLifetime(string value)
        {
            try
            {
                // Null or empty text gives the default; otherwise XmlConvert parses it. For
                // example, "PT30M" gives 30 minutes, while text such as "30 minutes" throws
                // FormatException and also yields the default.
                return string.IsNullOrEmpty(value) ? DefaultConnectionLifetime : XmlConvert.ToTimeSpan(value);
            }
            catch (FormatException)
            {
                return DefaultConnectionLifetime;
            }
        }
    }

    /// <summary>
    /// Answers RenewRequest with the new connection id, lifetime, public key and authentication
    /// data, using the same lifetime handling as ConnectResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public Guid NewConnectionId;

        /// <summary>
        /// Holds the settings lifetime until a constructor or the string property replaces it.
        /// </summary>
        private TimeSpan newConnectionLifetimeField = ConnectResponse.DefaultConnectionLifetime;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        [System.Xml.Serialization.XmlElement(DataType = "duration")]
        public string NewConnectionLifetime
        {
            get { return XmlConvert.ToString(this.newConnectionLifetimeField); }
            set { this.newConnectionLifetimeField = ConnectResponse.ParseLifetime(value); }
        }

        /// <summary>
        /// Typed view of the same field as NewConnectionLifetime; like ConnectionLifetimeTimeSpan,
        /// it is not sent as a body member.
        /// </summary>
        public TimeSpan NewConnectionLifetimeTimeSpan
        {
            get { return this.newConnectionLifetimeField; }
            set { this.newConnectionLifetimeField = value; }
        }

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
        public PublicKey NewServicePublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 5)]
        public AuthenticationData NewServiceAuthenticationData;

        public RenewResponse()
        {
        }

        /// <summary>
        /// Parses the string with ConnectResponse.ParseLifetime, so bad or empty text yields the
        /// default lifetime, then hands over to the TimeSpan constructor.
        /// </summary>
        public RenewResponse(ArchestrAResult result, Guid newConnectionId, string newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
            : this(result, newConnectionId, ConnectResponse.ParseLifetime(newConnectionLifetime), newServicePublicKey, newServiceAuthenticationData)
        {
        }

        public RenewResponse(ArchestrAResult result, Guid newConnectionId, TimeSpan newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
            : base(result)
        {
            this.NewConnectionId = newConnectionId;
            this.newConnectionLifetimeField = newConnectionLifetime;
            this.NewServicePublicKey = newServicePublicKey;
            this.NewServiceAuthenticationData = newServiceAuthenticationData;
        }
    }
}
