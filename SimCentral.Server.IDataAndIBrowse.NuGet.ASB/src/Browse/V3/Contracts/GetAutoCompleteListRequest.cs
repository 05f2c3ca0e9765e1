using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteList", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class GetAutoCompleteListRequest : SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ConnectedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public string Filter;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public int Start;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public int Count;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.SortOrder Sort;
        
        public GetAutoCompleteListRequest() {
        }
        
        public GetAutoCompleteListRequest(string filter, int start, int count, SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.SortOrder sort) {
            this.Filter = filter;
            this.Start = start;
            this.Count = count;
            this.Sort = sort;
        }
    }
}
