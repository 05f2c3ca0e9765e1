namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts {
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateSystemAuthenticationConfiguration", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] EncryptedConfigurationData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] InitializationVector;
        
        public UpdateSystemAuthenticationConfigurationRequest() {
        }
        
        public UpdateSystemAuthenticationConfigurationRequest(byte[] encryptedConfigurationData, byte[] initializationVector) {
            this.EncryptedConfigurationData = encryptedConfigurationData;
            this.InitializationVector = initializationVector;
        }
    }
}
