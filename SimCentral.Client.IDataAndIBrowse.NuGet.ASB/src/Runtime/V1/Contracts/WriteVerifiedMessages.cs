namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Collections.ObjectModel;
    using System.Xml;
    using System.Xml.Serialization;


    public class WriteValueCollection : ObservableCollection<WriteValue> {

        public WriteValueCollection() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteVerifiedRequest", WrapperNamespace="http://asb.contracts.idata.messages/20111111", IsWrapped=true)]
    public partial class WriteVerifiedRequest : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.idata.messages/20111111", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Items")]
        public  ItemIdentityCollection Items;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.idata.messages/20111111", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Values")]
        public  WriteValueCollection Values;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.idata.messages/20111111", Order=2)]
        public  UserToken User;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.idata.messages/20111111", Order=3)]
        public  UserToken Supervisor;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.idata.messages/20111111", Order=4)]
        public uint WriteHandle;

        public WriteVerifiedRequest() {
        }

        public WriteVerifiedRequest(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle) {
            this.Items = items;
            this.Values = values;
            this.User = user;
            this.Supervisor = supervisor;
            this.WriteHandle = writeHandle;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteVerifiedResponse", WrapperNamespace="http://asb.contracts.idata.messages/20111111", IsWrapped=true)]
    public partial class WriteVerifiedResponse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ConnectedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://asb.contracts.idata.messages/20111111", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Status")]
        public  ItemStatusCollection Status;

        public WriteVerifiedResponse() {
        }

        public WriteVerifiedResponse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult result, ItemStatusCollection status) : 
                base(result) {
            this.Status = status;
        }
    }
}
