using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetRelationshipsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRelationshipsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetRelationshipsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseNextRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BrowseNextResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class BrowseNextResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddBrowseFilterRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddBrowseFilterResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteBrowseFilterRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteBrowseFilterResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetBrowseFiltersRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBrowseFiltersResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetBrowseFiltersResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SelectBrowseFilterRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SelectBrowseFilterResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SelectBrowseFilterResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAttributeDetailRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAttributeDetailResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAttributeDetailResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailExRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNodeDetailExResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetNodeDetailExResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAutoCompleteListRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAutoCompleteListResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetAutoCompleteListResponse : ConnectedResponse
    {
    }
}
