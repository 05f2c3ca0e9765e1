using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = true, WrapperName = "GetAutoCompleteList", WrapperNamespace = "urn:msg.browse.asb.iom:3")]
    public class GetAutoCompleteListRequest : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "urn:msg.browse.asb.iom:3", Order = 1)]
        public string Filter;

        [MessageBodyMember(Namespace = "urn:msg.browse.asb.iom:3", Order = 2)]
        public int Start;

        [MessageBodyMember(Namespace = "urn:msg.browse.asb.iom:3", Order = 3)]
        public int Count;

        [MessageBodyMember(Namespace = "urn:msg.browse.asb.iom:3", Order = 4)]
        public SortOrder Sort;

        public GetAutoCompleteListRequest()
        {
        }

        public GetAutoCompleteListRequest(string filter, int start, int count, SortOrder sort)
        {
            Filter = filter;
            Start = start;
            Count = count;
            Sort = sort;
        }
    }
}
