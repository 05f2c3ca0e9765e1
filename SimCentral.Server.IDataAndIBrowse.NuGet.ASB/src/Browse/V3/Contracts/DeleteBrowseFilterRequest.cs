using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    using System.ServiceModel;

    /// <summary>
    /// Request to delete browse filters.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class DeleteBrowseFilterRequest : SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ConnectedRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.browse.asb.iom:3", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("Filters")]
        public SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.BrowseFilterCollection Filters;
        
        public DeleteBrowseFilterRequest() {
        }
        
        public DeleteBrowseFilterRequest(SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.BrowseFilterCollection filters) {
            this.Filters = filters;
        }
    }
}
