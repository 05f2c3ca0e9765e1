using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts
{
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ReadRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ReadResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteUserRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteUserResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteVerifiedRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteVerifiedRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteVerifiedResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteVerifiedResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteSecuredRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteSecuredResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteSecuredResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteConfirmedRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteConfirmedResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteConfirmedResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ConfirmWriteRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ConfirmWriteResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class ConfirmWriteResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishWriteCompleteRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishWriteCompleteResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishWriteCompleteResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class CreateSubscriptionRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateSubscriptionResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class CreateSubscriptionResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SetSubscriptionStateRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetSubscriptionStateResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class SetSubscriptionStateResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetSubscriptionStateRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionStateResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetSubscriptionStateResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteSubscriptionRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteSubscriptionResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteSubscriptionResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddMonitoredItemsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMonitoredItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class AddMonitoredItemsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteMonitoredItemsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteMonitoredItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class DeleteMonitoredItemsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetMonitoredItemsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMonitoredItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class GetMonitoredItemsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="PublishResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class PublishResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class RegisterItemsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class RegisterItemsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class UnregisterItemsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnregisterItemsResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class UnregisterItemsResponse : ConnectedResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicRequest", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteBasicRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteBasicResponse", WrapperNamespace="http://ArchestrAServices.Contract", IsWrapped=true)]
    public partial class WriteBasicResponse : ConnectedResponse
    {
    }
}
