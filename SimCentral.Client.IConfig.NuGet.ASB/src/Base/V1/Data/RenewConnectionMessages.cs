using System;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The renew request.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "RenewRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class RenewRequest : ConnectedRequest
    {
        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public AuthenticationData ConsumerAuthenticationData;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public System.Guid NewConnectionId;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        public PublicKey NewConsumerPublicKey;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenewRequest"/> class.
        /// </summary>
        public RenewRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenewRequest"/> class.
        /// </summary>
        /// <param name="consumerAuthenticationData">
        /// The consumer authentication data.
        /// </param>
        /// <param name="newConnectionId">
        /// The new connection id.
        /// </param>
        /// <param name="newConsumerPublicKey">
        /// The new consumer public key.
        /// </param>
        public RenewRequest(AuthenticationData consumerAuthenticationData, System.Guid newConnectionId, PublicKey newConsumerPublicKey)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
            this.NewConnectionId = newConnectionId;
            this.NewConsumerPublicKey = newConsumerPublicKey;
        }
    }

    /// <summary>
    /// Represents a renew response.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public System.Guid NewConnectionId;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        public PublicKey NewServicePublicKey;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 3)]
        public AuthenticationData NewServiceAuthenticationData;

        private System.TimeSpan newConnectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType = "duration")]
        public string NewConnectionLifetime
        {
            get
            {
                return System.Xml.XmlConvert.ToString(this.newConnectionLifetimeField);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        this.newConnectionLifetimeField = System.Xml.XmlConvert.ToTimeSpan(value);
                    }
                    catch
                    {
                        this.newConnectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;
                    }
                }
                else
                {
                    this.newConnectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;
                }
            }
        }
        /// <summary>
        /// Gets or sets the NewConnectionLifetime as a TimeSpan
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.TimeSpan NewConnectionLifetimeTimeSpan
        {
            get
            {
                return this.newConnectionLifetimeField;
            }
            set
            {
                this.newConnectionLifetimeField = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenewResponse"/> class.
        /// </summary>
        public RenewResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenewResponse"/> class.
        /// </summary>
        /// <param name="newConnectionId">
        /// The new connection id.
        /// </param>
        /// <param name="newConnectionLifetime">
        /// The new connection lifetime.
        /// </param>
        /// <param name="newServicePublicKey">
        /// The new service public key.
        /// </param>
        /// <param name="newServiceAuthenticationData">
        /// The new service authentication data.
        /// </param>
        public RenewResponse(System.Guid newConnectionId, string newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
        {
            this.NewConnectionId = newConnectionId;
            this.NewConnectionLifetime = newConnectionLifetime;
            this.NewServicePublicKey = newServicePublicKey;
            this.NewServiceAuthenticationData = newServiceAuthenticationData;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RenewResponse"/> class.
        /// </summary>
        /// <param name="newConnectionId">
        /// The new connection id.
        /// </param>
        /// <param name="newConnectionLifetime">
        /// The new connection lifetime.
        /// </param>
        /// <param name="newServicePublicKey">
        /// The new service public key.
        /// </param>
        /// <param name="newServiceAuthenticationData">
        /// The new service authentication data.
        /// </param>
        public RenewResponse(System.Guid newConnectionId, System.TimeSpan newConnectionLifetime, PublicKey newServicePublicKey, AuthenticationData newServiceAuthenticationData)
        {
            this.NewConnectionId = newConnectionId;
            this.newConnectionLifetimeField = newConnectionLifetime;
            this.NewServicePublicKey = newServicePublicKey;
            this.NewServiceAuthenticationData = newServiceAuthenticationData;
        }
    }
}
