namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;

    /// <summary>
    /// Used to communicate with the Manage Entity Content service.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "urn:config.asb.iom:1", ConfigurationName = "IManageEntityContent")]
    public interface IManageEntityContent : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService
    {
        
        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/CancelOperation", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/CancelOperationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        CancelOperationResponse CancelOperation(CancelOperationRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/CancelOperation", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/CancelOperationResponse")]
        System.IAsyncResult BeginCancelOperation(CancelOperationRequest request, System.AsyncCallback callback, object asyncState);

        CancelOperationResponse EndCancelOperation(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetOperationSummary", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetOperationSummaryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetOperationSummaryResponse GetOperationSummary(GetOperationSummaryRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetOperationSummary", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetOperationSummaryResponse")]
        System.IAsyncResult BeginGetOperationSummary(GetOperationSummaryRequest request, System.AsyncCallback callback, object asyncState);

        GetOperationSummaryResponse EndGetOperationSummary(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySources", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySourcesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetEntitySourcesResponse GetEntitySources(GetEntitySourcesRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySources", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySourcesResponse")]
        System.IAsyncResult BeginGetEntitySources(GetEntitySourcesRequest request, System.AsyncCallback callback, object asyncState);

        GetEntitySourcesResponse EndGetEntitySources(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntityDataTypes", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntityDataTypesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetEntityDataTypesResponse GetEntityDataTypes(GetEntityDataTypesRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntityDataTypes", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntityDataTypesResponse")]
        System.IAsyncResult BeginGetEntityDataTypes(GetEntityDataTypesRequest request, System.AsyncCallback callback, object asyncState);

        GetEntityDataTypesResponse EndGetEntityDataTypes(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntityContexts", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntityContextsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetEntityContextsResponse GetEntityContexts(GetEntityContextsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntityContexts", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntityContextsResponse")]
        System.IAsyncResult BeginGetEntityContexts(GetEntityContextsRequest request, System.AsyncCallback callback, object asyncState);

        GetEntityContextsResponse EndGetEntityContexts(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySearchCriteria", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySearchCriteriaResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetEntitySearchCriteriaResponse GetEntitySearchCriteria(GetEntitySearchCriteriaRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySearchCriteria", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntitySearchCriteriaResponse")]
        System.IAsyncResult BeginGetEntitySearchCriteria(GetEntitySearchCriteriaRequest request, System.AsyncCallback callback, object asyncState);

        GetEntitySearchCriteriaResponse EndGetEntitySearchCriteria(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetFilteredEntityHandles", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetFilteredEntityHandlesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetFilteredEntityHandlesResponse GetFilteredEntityHandles(GetFilteredEntityHandlesRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetFilteredEntityHandles", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetFilteredEntityHandlesResponse")]
        System.IAsyncResult BeginGetFilteredEntityHandles(GetFilteredEntityHandlesRequest request, System.AsyncCallback callback, object asyncState);

        GetFilteredEntityHandlesResponse EndGetFilteredEntityHandles(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/OpenQuery", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/OpenQueryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        OpenQueryResponse OpenQuery(OpenQueryRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/OpenQuery", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/OpenQueryResponse")]
        System.IAsyncResult BeginOpenQuery(OpenQueryRequest request, System.AsyncCallback callback, object asyncState);

        OpenQueryResponse EndOpenQuery(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/OpenEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/OpenEntityDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        OpenEntityDataResponse OpenEntityData(OpenEntityDataRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/OpenEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/OpenEntityDataResponse")]
        System.IAsyncResult BeginOpenEntityData(OpenEntityDataRequest request, System.AsyncCallback callback, object asyncState);

        OpenEntityDataResponse EndOpenEntityData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntityDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetEntityDataResponse GetEntityData(GetEntityDataRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetEntityDataResponse")]
        System.IAsyncResult BeginGetEntityData(GetEntityDataRequest request, System.AsyncCallback callback, object asyncState);

        GetEntityDataResponse EndGetEntityData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/SetEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/SetEntityDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SetEntityDataResponse SetEntityData(SetEntityDataRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/SetEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/SetEntityDataResponse")]
        System.IAsyncResult BeginSetEntityData(SetEntityDataRequest request, System.AsyncCallback callback, object asyncState);

        SetEntityDataResponse EndSetEntityData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/ValidateEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/ValidateEntityDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        ValidateEntityDataResponse ValidateEntityData(ValidateEntityDataRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/ValidateEntityData", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/ValidateEntityDataResponse")]
        System.IAsyncResult BeginValidateEntityData(ValidateEntityDataRequest request, System.AsyncCallback callback, object asyncState);

        ValidateEntityDataResponse EndValidateEntityData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetSetEntityDataDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetSetEntityDataDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetSetEntityDataDetailResponse GetSetEntityDataDetail(GetSetEntityDataDetailRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetSetEntityDataDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetSetEntityDataDetailResponse")]
        System.IAsyncResult BeginGetSetEntityDataDetail(GetSetEntityDataDetailRequest request, System.AsyncCallback callback, object asyncState);

        GetSetEntityDataDetailResponse EndGetSetEntityDataDetail(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetValidateEntityDataDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetValidateEntityDataDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetValidateEntityDataDetailResponse GetValidateEntityDataDetail(GetValidateEntityDataDetailRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetValidateEntityDataDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetValidateEntityDataDetailResponse")]
        System.IAsyncResult BeginGetValidateEntityDataDetail(GetValidateEntityDataDetailRequest request, System.AsyncCallback callback, object asyncState);

        GetValidateEntityDataDetailResponse EndGetValidateEntityDataDetail(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptors", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptorsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetDescriptorsResponse GetDescriptors(GetDescriptorsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptors", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptorsResponse")]
        System.IAsyncResult BeginGetDescriptors(GetDescriptorsRequest request, System.AsyncCallback callback, object asyncState);

        GetDescriptorsResponse EndGetDescriptors(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptorsDetails", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptorsDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetDescriptorsDetailsResponse GetDescriptorsDetails(GetDescriptorsDetailsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptorsDetails", ReplyAction = "urn:config.asb.iom:1/IManageEntityContent/GetDescriptorsDetailsResponse")]
        System.IAsyncResult BeginGetDescriptorsDetails(GetDescriptorsDetailsRequest request, System.AsyncCallback callback, object asyncState);

        GetDescriptorsDetailsResponse EndGetDescriptorsDetails(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(IsOneWay = true, Action = "urn:config.asb.iom:1/IManageEntityContent/CloseQuery")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        void CloseQuery(CloseQueryRequest request);

        [System.ServiceModel.OperationContractAttribute(IsOneWay = true, AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityContent/CloseQuery")]
        System.IAsyncResult BeginCloseQuery(CloseQueryRequest request, System.AsyncCallback callback, object asyncState);

        void EndCloseQuery(System.IAsyncResult result);
    }
}
