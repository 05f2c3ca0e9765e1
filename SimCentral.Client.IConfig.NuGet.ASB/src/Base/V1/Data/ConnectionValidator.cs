using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The ConnectionValidator class
    /// </summary>
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConnectionValidator
    {
        private System.Guid connectionIdField;

        private ulong messageNumberField;

        private byte[] messageAuthenticationCodeField;

        private byte[] signatureInitializationVectorField;

        /// <summary>
        /// Gets or sets the ConnectionId
        /// </summary>
        public System.Guid ConnectionId
        {
            get
            {
                return this.connectionIdField;
            }
            set
            {
                this.connectionIdField = value;
            }
        }

        /// <summary>
        /// Gets or sets the MessageNumber
        /// </summary>
        public ulong MessageNumber
        {
            get
            {
                return this.messageNumberField;
            }
            set
            {
                this.messageNumberField = value;
            }
        }

        /// <summary>
        /// Gets or sets the MessageAuthenticationCode
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] MessageAuthenticationCode
        {
            get
            {
                return this.messageAuthenticationCodeField;
            }
            set
            {
                this.messageAuthenticationCodeField = value;
            }
        }

        /// <summary>
        /// Gets or sets the SignatureInitializationVector
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] SignatureInitializationVector
        {
            get
            {
                return this.signatureInitializationVectorField;
            }
            set
            {
                this.signatureInitializationVectorField = value;
            }
        }
    }
}
