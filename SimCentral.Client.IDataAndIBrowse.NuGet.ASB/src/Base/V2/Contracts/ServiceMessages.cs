/*
 * Declares the WCF message contracts of the V2 connection protocol: Connect, AuthenticateMe,
 * Renew, UpdateSystemAuthenticationConfiguration and Disconnect. Requests on an open connection
 * derive from ConnectedRequest and so carry a ConnectionValidator at body Order 0. Responses
 * derive from ConnectedResponse, which adds the ArchestrAResult at Order 1, and each subclass
 * numbers its own members after those. Lifetimes are sent as XML duration strings and read back
 * through Context.ToLifetime.
 */
using System;
using System.ServiceModel;
using System.Xml;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts
{
    /// <summary>
    /// Empty common base of every message contract here; it adds no body members.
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
        /// No constructor in this file sets the validator, so a request built here carries none
        /// until it is signed.
        /// </summary>
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 0)]
        public ConnectionValidator ConnectionValidator;
    }

    /// <summary>
    /// Deriving from ConnectedRequest puts the validator at Order 0 of every response as well,
    /// before Result.
    /// </summary>
    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 1)]
        public ArchestrAResult Result;

        public ConnectedResponse()
        {
        }

        /// <summary>
        /// Sets only Result; the inherited ConnectionValidator stays null.
        /// </summary>
        public ConnectedResponse(ArchestrAResult result)
        {
            this.Result = result;
        }
    }

    /// <summary>
    /// ConnectRequest derives from ServiceMessage rather than ConnectedRequest, so it has no
    /// validator: only the new connection id and the consumer's public key go in the body.
    /// </summary>
    [MessageContract(WrapperName = "ConnectRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class ConnectRequest : ServiceMessage
    {
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 0)]
        public Guid ConnectionId;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 1)]
        public PublicKey ConsumerPublicKey;

        /// <summary>
        /// Leaves ConnectionId as Guid.Empty and the key null.
        /// </summary>
        public ConnectRequest()
        {
        }

        public ConnectRequest(Guid connectionId, PublicKey consumerPublicKey)
        {
            this.ConnectionId = connectionId;
            this.ConsumerPublicKey = consumerPublicKey;
        }
    }

    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 2)]
        public PublicKey ServicePublicKey;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 3)]
        public AuthenticationData ServiceAuthenticationData;

        /// <summary>
        /// The lifetime of the connection as an XML duration.
        /// </summary>
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 4)]
        public string ConnectionLifetime;

        public ConnectResponse()
        {
        }

        public ConnectResponse(ArchestrAResult result, PublicKey servicePublicKey, AuthenticationData serviceAuthenticationData, TimeSpan connectionLifetime)
            : base(result)
        {
            this.ServicePublicKey = servicePublicKey;
            this.ServiceAuthenticationData = serviceAuthenticationData;
            // XmlConvert writes an ISO 8601 duration, for example 30 minutes becomes "PT30M" and 1
            // day 2 hours becomes "P1DT2H"; ConnectionLifetimeTimeSpan reads it back.
            this.ConnectionLifetime = XmlConvert.ToString(connectionLifetime);
        }

        public TimeSpan ConnectionLifetimeTimeSpan
        {
            // Parsed again on every get; a missing or malformed string yields
            // Context.ConnectionLifetime instead of an exception.
            get { return Context.ToLifetime(this.ConnectionLifetime); }
        }
    }

    [MessageContract(WrapperName = "AuthenticateMeRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class AuthenticateMeRequest : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        public AuthenticateMeRequest()
        {
        }

        public AuthenticateMeRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    /// <summary>
    /// Signed with the current connection's validator while proposing the replacement: the new
    /// connection id and the new consumer public key travel in the same request.
    /// </summary>
    [MessageContract(WrapperName = "RenewRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class RenewRequest : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 1)]
        public AuthenticationData ConsumerAuthenticationData;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 2)]
        public Guid NewConnectionId;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 3)]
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

    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 2)]
        public Guid NewConnectionId;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 3)]
        public string NewConnectionLifetime;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 4)]
        public PublicKey NewServicePublicKey;

        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 5)]
        public AuthenticationData NewServiceAuthenticationData;

        public RenewResponse()
        {
        }

        /// <summary>
        /// This overload stores the lifetime string as given, without checking it; the TimeSpan
        /// overload below formats the value first, so both end in the same field.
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
        /// Chains to the string overload after XmlConvert formatting; for example,
        /// TimeSpan.FromHours(8) becomes "PT8H".
        /// </summary>
        public RenewResponse(ArchestrAResult result, Guid newConnectionId, TimeSpan newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
            : this(result, newConnectionId, XmlConvert.ToString(newConnectionLifetime), newServicePublicKey, newServiceAuthenticationData)
        {
        }

        public TimeSpan NewConnectionLifetimeTimeSpan
        {
            // Same fallback as in ConnectResponse: a null, empty or malformed
            // NewConnectionLifetime gives the default lifetime.
            get { return Context.ToLifetime(this.NewConnectionLifetime); }
        }
    }

    /// <summary>
    /// Its body holds only the inherited ConnectionValidator; unlike the other requests, its
    /// wrapper name has no Request suffix.
    /// </summary>
    [MessageContract(WrapperName = "UpdateSystemAuthenticationConfiguration", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
    }

    [MessageContract(WrapperName = "DisconnectRequest", WrapperNamespace = "http://archestra.services.common.messages/20111111", IsWrapped = true)]
    public class DisconnectRequest : ConnectedRequest
    {
        /// <summary>
        /// Shares its body layout with AuthenticateMeRequest: the validator first, then the
        /// consumer's authentication data.
        /// </summary>
        [MessageBodyMember(Namespace = "http://archestra.services.common.messages/20111111", Order = 1)]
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
