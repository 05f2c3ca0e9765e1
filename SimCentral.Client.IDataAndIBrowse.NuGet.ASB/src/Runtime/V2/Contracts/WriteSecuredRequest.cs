namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredRequest", WrapperNamespace="urn:msg.data.asb.iom:2", IsWrapped=true)]
    public class WriteSecuredRequest : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Values")]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=2)]
        public SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.data.asb.iom:2", Order=3)]
        public uint WriteHandle;

        public WriteSecuredRequest() {
        }

        public WriteSecuredRequest(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection items, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection values, SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken user, uint writeHandle) {
            this.Items = items;
            this.Values = values;
            this.User = user;
            this.WriteHandle = writeHandle;
        }
    }
}
