using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts
{
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetRelationshipsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetRelationshipsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseNextRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class BrowseNextResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class AddBrowseFilterRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class AddBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class DeleteBrowseFilterRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class DeleteBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetBrowseFiltersRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetBrowseFiltersResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class SelectBrowseFilterRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class SelectBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAttributeDetailRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAttributeDetailResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailExRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetNodeDetailExResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListRequest", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAutoCompleteListRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListResponse", WrapperNamespace="urn:msg.browse.asb.lorderel:2", IsWrapped=true)]
    public partial class GetAutoCompleteListResponse : ConnectedResponse
    {
    }
}
