using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The UpdateSystemAuthenticationConfigurationRequest class
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContract(WrapperName = "UpdateSystemAuthenticationConfigurationRequest", WrapperNamespace = "http://asb.contracts.messages/20111111", IsWrapped = true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 0)]
        public string EncryptedConfigurationData;

        /// <remarks/>
        [MessageBodyMember(Namespace = "http://asb.contracts.messages/20111111", Order = 1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] InitializationVector;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSystemAuthenticationConfigurationRequest"/> class.
        /// </summary>
        public UpdateSystemAuthenticationConfigurationRequest()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSystemAuthenticationConfigurationRequest"/> class.
        /// </summary>
        /// <param name="encryptedConfigurationData">
        /// The encrypted configuration data.
        /// </param>
        /// <param name="initializationVector">
        /// The initialization vector.
        /// </param>
        public UpdateSystemAuthenticationConfigurationRequest(string encryptedConfigurationData, byte[] initializationVector)
        {
            this.EncryptedConfigurationData = encryptedConfigurationData;
            this.InitializationVector = initializationVector;
        }
    }
}
