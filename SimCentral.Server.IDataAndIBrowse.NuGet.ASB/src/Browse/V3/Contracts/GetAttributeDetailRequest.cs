using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class GetAttributeDetailRequest : SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ConnectedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public string AttributeFullName;
        
        public GetAttributeDetailRequest() {
        }
        
        public GetAttributeDetailRequest(string attributeFullName) {
            this.AttributeFullName = attributeFullName;
        }
    }
}
