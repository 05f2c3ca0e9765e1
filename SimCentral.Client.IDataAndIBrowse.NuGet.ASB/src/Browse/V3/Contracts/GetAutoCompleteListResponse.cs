using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = true, WrapperName = "GetAutoCompleteListResponse", WrapperNamespace = "urn:msg.browse.asb.iom:3")]
    public class GetAutoCompleteListResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.browse.asb.iom:3", Order = 2)]
        [XmlElement("AutoCompleteList")]
        public AutoCompleteInfoCollection AutoCompleteList;

        [MessageBodyMember(Namespace = "urn:msg.browse.asb.iom:3", Order = 3)]
        public int TotalCount;

        public GetAutoCompleteListResponse()
        {
        }

        public GetAutoCompleteListResponse(ArchestrAResult result, AutoCompleteInfoCollection autoCompleteList, int totalCount)
            : base(result)
        {
            AutoCompleteList = autoCompleteList;
            TotalCount = totalCount;
        }
    }
}
