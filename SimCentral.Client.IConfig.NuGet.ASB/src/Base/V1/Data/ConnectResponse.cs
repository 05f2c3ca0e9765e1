using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// Represents a connect response.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public PublicKey ServicePublicKey;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        public AuthenticationData ServiceAuthenticationData;

        private System.TimeSpan connectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType = "duration")]
        public string ConnectionLifetime
        {
            get
            {
                return System.Xml.XmlConvert.ToString(this.connectionLifetimeField);
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        this.connectionLifetimeField = System.Xml.XmlConvert.ToTimeSpan(value);
                    }
                    catch
                    {
                        this.connectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;
                    }
                }
                else
                {
                    this.connectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ConnectionLifetime as a TimeSpan
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public System.TimeSpan ConnectionLifetimeTimeSpan
        {
            get
            {
                return this.connectionLifetimeField;
            }
            set
            {
                this.connectionLifetimeField = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectResponse"/> class.
        /// </summary>
        public ConnectResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectResponse"/> class.
        /// </summary>
        /// <param name="servicePublicKey">
        /// The service public key.
        /// </param>
        /// <param name="serviceAuthenticationData">
        /// The service authentication Data.
        /// </param>
        /// <param name="connectionLifetime">
        /// The connection lifetime.
        /// </param>
        public ConnectResponse(PublicKey servicePublicKey, AuthenticationData serviceAuthenticationData, string connectionLifetime)
        {
            this.ServicePublicKey = servicePublicKey;
            this.ServiceAuthenticationData = serviceAuthenticationData;
            this.ConnectionLifetime = connectionLifetime;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectResponse"/> class.
        /// </summary>
        /// <param name="servicePublicKey">
        /// The service public key.
        /// </param>
        /// <param name="serviceAuthenticationData">
        /// The service authentication Data.
        /// </param>
        /// <param name="connectionLifetime">
        /// The connection lifetime.
        /// </param>
        public ConnectResponse(PublicKey servicePublicKey, AuthenticationData serviceAuthenticationData, TimeSpan connectionLifetime)
        {
            this.ServicePublicKey = servicePublicKey;
            this.ServiceAuthenticationData = serviceAuthenticationData;
            this.connectionLifetimeField = connectionLifetime;
        }
    }
}
