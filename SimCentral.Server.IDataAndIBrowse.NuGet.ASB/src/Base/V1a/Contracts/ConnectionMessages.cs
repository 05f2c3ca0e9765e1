/*
 * Response message contracts for connecting and renewing, built on ConnectedResponse, with the
 * call's ArchestrAResult handed to its constructor. Each carries the service's public key, its
 * authentication data and a lifetime. The lifetime is taken as a TimeSpan and stored as an
 * xs:duration string through XmlConvert.
 */
using System;
using System.ServiceModel;
using System.Xml;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 and up place these members after any inherited body members with lower Order
        /// values.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        public PublicKey ServicePublicKey;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 3)]
        public AuthenticationData ServiceAuthenticationData;

        /// <summary>
        /// The lifetime of the connection as an xs:duration.
        /// </summary>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 4)]
        [System.Xml.Serialization.XmlElement(DataType = "duration")]
        public string ConnectionLifetime;

        /// <summary>
        /// Declaring the other constructor removes the implicit parameterless one, so it is
        /// restated here; with it, the string lifetime stays null.
        /// </summary>
        public ConnectResponse()
        {
        }

        /// <summary>
        /// For example, a lifetime of 90 minutes is stored as PT1H30M, and XmlConvert.ToTimeSpan
        /// turns that back into a TimeSpan.
        /// </summary>
        public ConnectResponse(ArchestrAResult result, PublicKey servicePublicKey, AuthenticationData serviceAuthenticationData, TimeSpan connectionLifetime)
            : base(result)
        {
            this.ServicePublicKey = servicePublicKey;
            this.ServiceAuthenticationData = serviceAuthenticationData;
            this.ConnectionLifetime = XmlConvert.ToString(connectionLifetime);
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        public Guid NewConnectionId;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 3)]
        [System.Xml.Serialization.XmlElement(DataType = "duration")]
        public string NewConnectionLifetime;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 4)]
        public PublicKey NewServicePublicKey;

        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 5)]
        public AuthenticationData NewServiceAuthenticationData;

        /// <summary>
        /// Leaves NewConnectionId as Guid.Empty and the other members null.
        /// </summary>
        public RenewResponse()
        {
        }

        /// <summary>
        /// The lifetime is converted as in ConnectResponse, so TimeSpan.FromHours(8) becomes PT8H.
        /// </summary>
        public RenewResponse(ArchestrAResult result, Guid newConnectionId, TimeSpan newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
            : base(result)
        {
            this.NewConnectionId = newConnectionId;
            this.NewConnectionLifetime = XmlConvert.ToString(newConnectionLifetime);
            this.NewServicePublicKey = newServicePublicKey;
            this.NewServiceAuthenticationData = newServiceAuthenticationData;
        }
    }
}
