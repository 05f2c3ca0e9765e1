using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class BrowseRequest : SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ConnectedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        public SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.ArchestraBrowseNode NodesToBrowse;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=2)]
        public ushort MaxResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=3)]
        public bool FillUserData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=4)]
        public bool AllDescendents;
        
        public BrowseRequest() {
        }
        
        public BrowseRequest(SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents) {
            this.NodesToBrowse = nodesToBrowse;
            this.MaxResult = maxResult;
            this.FillUserData = fillUserData;
            this.AllDescendents = allDescendents;
        }
    }
}
