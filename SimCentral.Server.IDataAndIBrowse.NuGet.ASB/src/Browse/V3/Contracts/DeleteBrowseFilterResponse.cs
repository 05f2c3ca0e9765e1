using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml.Serialization;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    using System.ServiceModel;

    /// <summary>
    /// Response of deleting browse filters.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.iom:3", IsWrapped=true)]
    public class DeleteBrowseFilterResponse : SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ConnectedResponse {
        
        public DeleteBrowseFilterResponse() {
        }
        
        public DeleteBrowseFilterResponse(SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.ArchestrAResult result) : 
                base(result) {
        }
    }
}
