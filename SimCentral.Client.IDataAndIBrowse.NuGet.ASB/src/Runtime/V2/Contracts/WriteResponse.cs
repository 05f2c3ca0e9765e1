namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicResponse", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public class WriteResponse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Status")]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection Status;

        public WriteResponse() {
        }

        public WriteResponse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult result, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection status) : 
                base(result) {
            this.Status = status;
        }
    }
}
