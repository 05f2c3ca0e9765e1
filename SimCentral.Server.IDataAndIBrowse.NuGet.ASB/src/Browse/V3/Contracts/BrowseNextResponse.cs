using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class BrowseNextResponse : SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ConnectedResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.ArchestraBrowseResult BrowseResult;
        
        public BrowseNextResponse() {
        }
        
        public BrowseNextResponse(SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ArchestrAResult result) : 
                base(result) {
        }
        
        public BrowseNextResponse(SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ArchestrAResult result, SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.ArchestraBrowseResult browseResult) : 
                base(result) {
            this.BrowseResult = browseResult;
        }
    }
}
