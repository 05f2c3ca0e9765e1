using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetRelationshipsRequest : ConnectedRequest
    {
        public GetRelationshipsRequest()
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetRelationshipsResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ArchestraRelationshipCollection Relationships;

        public GetRelationshipsResponse()
        {
        }

        public GetRelationshipsResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetRelationshipsResponse(ArchestrAResult result, ArchestraRelationshipCollection relationships)
            : base(result)
        {
            this.Relationships = relationships;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ArchestraBrowseNode NodesToBrowse;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ushort MaxResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public bool FillUserData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=4)]
        public bool AllDescendents;

        public BrowseRequest()
        {
        }

        public BrowseRequest(ArchestraBrowseNode nodesToBrowse, ushort maxResult, bool fillUserData, bool allDescendents)
        {
            this.NodesToBrowse = nodesToBrowse;
            this.MaxResult = maxResult;
            this.FillUserData = fillUserData;
            this.AllDescendents = allDescendents;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ArchestraBrowseResult BrowseResult;

        public BrowseResponse()
        {
        }

        public BrowseResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public BrowseResponse(ArchestrAResult result, ArchestraBrowseResult browseResult)
            : base(result)
        {
            this.BrowseResult = browseResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseNextRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ulong ContinuationPoint;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ushort MaxResult;

        public BrowseNextRequest()
        {
        }

        public BrowseNextRequest(ulong continuationPoint, ushort maxResult)
        {
            this.ContinuationPoint = continuationPoint;
            this.MaxResult = maxResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseNextResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ArchestraBrowseResult BrowseResult;

        public BrowseNextResponse()
        {
        }

        public BrowseNextResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public BrowseNextResponse(ArchestrAResult result, ArchestraBrowseResult browseResult)
            : base(result)
        {
            this.BrowseResult = browseResult;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public UInt64Collection NodeID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public bool FillUserData;

        public GetNodeDetailRequest()
        {
        }

        public GetNodeDetailRequest(UInt64Collection nodeID, bool fillUserData)
        {
            this.NodeID = nodeID;
            this.FillUserData = fillUserData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ArchestrAEntityCollection Entity;

        public GetNodeDetailResponse()
        {
        }

        public GetNodeDetailResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetNodeDetailResponse(ArchestrAResult result, ArchestrAEntityCollection entity)
            : base(result)
        {
            this.Entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddBrowseFilterRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public BrowseFilterCollection Filters;

        public AddBrowseFilterRequest()
        {
        }

        public AddBrowseFilterRequest(BrowseFilterCollection filters)
        {
            this.Filters = filters;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddBrowseFilterResponse : ConnectedResponse
    {
        public AddBrowseFilterResponse()
        {
        }

        public AddBrowseFilterResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteBrowseFilterRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public BrowseFilterCollection Filters;

        public DeleteBrowseFilterRequest()
        {
        }

        public DeleteBrowseFilterRequest(BrowseFilterCollection filters)
        {
            this.Filters = filters;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteBrowseFilterResponse : ConnectedResponse
    {
        public DeleteBrowseFilterResponse()
        {
        }

        public DeleteBrowseFilterResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetBrowseFiltersRequest : ConnectedRequest
    {
        public GetBrowseFiltersRequest()
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetBrowseFiltersResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public BrowseFilterCollection Filters;

        public GetBrowseFiltersResponse()
        {
        }

        public GetBrowseFiltersResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetBrowseFiltersResponse(ArchestrAResult result, BrowseFilterCollection filters)
            : base(result)
        {
            this.Filters = filters;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SelectBrowseFilterRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public BrowseFilter Filter;

        public SelectBrowseFilterRequest()
        {
        }

        public SelectBrowseFilterRequest(BrowseFilter filter)
        {
            this.Filter = filter;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SelectBrowseFilterResponse : ConnectedResponse
    {
        public SelectBrowseFilterResponse()
        {
        }

        public SelectBrowseFilterResponse(ArchestrAResult result)
            : base(result)
        {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAttributeDetailRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public string AttributeFullName;

        public GetAttributeDetailRequest()
        {
        }

        public GetAttributeDetailRequest(string attributeFullName)
        {
            this.AttributeFullName = attributeFullName;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAttributeDetailResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ArchestrAAttribute Attribute;

        public GetAttributeDetailResponse()
        {
        }

        public GetAttributeDetailResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetAttributeDetailResponse(ArchestrAResult result, ArchestrAAttribute attribute)
            : base(result)
        {
            this.Attribute = attribute;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailExRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public ArchestraBrowseNodeCollection NodeUniqueID;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public bool FillUserData;

        public GetNodeDetailExRequest()
        {
        }

        public GetNodeDetailExRequest(ArchestraBrowseNodeCollection nodeUniqueID, bool fillUserData)
        {
            this.NodeUniqueID = nodeUniqueID;
            this.FillUserData = fillUserData;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailExResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public ArchestrAEntityCollection Entity;

        public GetNodeDetailExResponse()
        {
        }

        public GetNodeDetailExResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetNodeDetailExResponse(ArchestrAResult result, ArchestrAEntityCollection entity)
            : base(result)
        {
            this.Entity = entity;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAutoCompleteListRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=1)]
        public string Filter;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public int Start;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public int Count;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=4)]
        public SortOrder Sort;

        public GetAutoCompleteListRequest()
        {
        }

        public GetAutoCompleteListRequest(string filter, int start, int count, SortOrder sort)
        {
            this.Filter = filter;
            this.Start = start;
            this.Count = count;
            this.Sort = sort;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAutoCompleteListResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=2)]
        public AutoCompleteInfoCollection AutoCompleteList;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://ArchestrAServices.Contract", Order=3)]
        public int TotalCount;

        public GetAutoCompleteListResponse()
        {
        }

        public GetAutoCompleteListResponse(ArchestrAResult result)
            : base(result)
        {
        }

        public GetAutoCompleteListResponse(ArchestrAResult result, AutoCompleteInfoCollection autoCompleteList, int totalCount)
            : base(result)
        {
            this.AutoCompleteList = autoCompleteList;
            this.TotalCount = totalCount;
        }
    }
}
