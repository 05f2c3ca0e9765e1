namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=false)]
    public enum SortOrder
    {
        Ascending,
        
        Descending,
        
        Unknown,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:browse.asb.iom:3", ConfigurationName="IBrowseHierarchies")]
    public interface IBrowseHierarchies : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService
    {
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetRelationships", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetRelationshipsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetRelationshipsResponse GetRelationships(GetRelationshipsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetRelationships", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetRelationshipsResponse")]
        System.IAsyncResult BeginGetRelationships(GetRelationshipsRequest request, System.AsyncCallback callback, object asyncState);

        GetRelationshipsResponse EndGetRelationships(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/Browse", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/BrowseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BrowseResponse Browse(BrowseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/Browse", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/BrowseResponse")]
        System.IAsyncResult BeginBrowse(BrowseRequest request, System.AsyncCallback callback, object asyncState);
        
        BrowseResponse EndBrowse(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/BrowseNext", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/BrowseNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BrowseNextResponse BrowseNext(BrowseNextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/BrowseNext", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/BrowseNextResponse")]
        System.IAsyncResult BeginBrowseNext(BrowseNextRequest request, System.AsyncCallback callback, object asyncState);
        
        BrowseNextResponse EndBrowseNext(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetail", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetNodeDetailResponse GetNodeDetail(GetNodeDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetail", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailResponse")]
        System.IAsyncResult BeginGetNodeDetail(GetNodeDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetNodeDetailResponse EndGetNodeDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/AddBrowseFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/AddBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddBrowseFilterResponse AddBrowseFilter(AddBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/AddBrowseFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/AddBrowseFilterResponse")]
        System.IAsyncResult BeginAddBrowseFilter(AddBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        AddBrowseFilterResponse EndAddBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/DeleteBrowseFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/DeleteBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DeleteBrowseFilterResponse DeleteBrowseFilter(DeleteBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/DeleteBrowseFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/DeleteBrowseFilterResponse")]
        System.IAsyncResult BeginDeleteBrowseFilter(DeleteBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        DeleteBrowseFilterResponse EndDeleteBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetBrowseFilters", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetBrowseFiltersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetBrowseFiltersResponse GetBrowseFilters(GetBrowseFiltersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetBrowseFilters", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetBrowseFiltersResponse")]
        System.IAsyncResult BeginGetBrowseFilters(GetBrowseFiltersRequest request, System.AsyncCallback callback, object asyncState);
        
        GetBrowseFiltersResponse EndGetBrowseFilters(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/SelectBrowseFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/SelectBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SelectBrowseFilterResponse SelectBrowseFilter(SelectBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/SelectBrowseFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/SelectBrowseFilterResponse")]
        System.IAsyncResult BeginSelectBrowseFilter(SelectBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SelectBrowseFilterResponse EndSelectBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetAttributeDetail", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetAttributeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAttributeDetailResponse GetAttributeDetail(GetAttributeDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetAttributeDetail", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetAttributeDetailResponse")]
        System.IAsyncResult BeginGetAttributeDetail(GetAttributeDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetAttributeDetailResponse EndGetAttributeDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailEx", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetNodeDetailExResponse GetNodeDetailEx(GetNodeDetailExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailEx", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailExResponse")]
        System.IAsyncResult BeginGetNodeDetailEx(GetNodeDetailExRequest request, System.AsyncCallback callback, object asyncState);
        
        GetNodeDetailExResponse EndGetNodeDetailEx(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetAutoCompleteList", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetAutoCompleteListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAutoCompleteListResponse GetAutoCompleteList(GetAutoCompleteListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetAutoCompleteList", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetAutoCompleteListResponse")]
        System.IAsyncResult BeginGetAutoCompleteList(GetAutoCompleteListRequest request, System.AsyncCallback callback, object asyncState);
        
        GetAutoCompleteListResponse EndGetAutoCompleteList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/ActivateSession", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/ActivateSessionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ActivateSessionResponse ActivateSession(ActivateSessionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/ActivateSession", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/ActivateSessionResponse")]
        System.IAsyncResult BeginActivateSession(ActivateSessionRequest request, System.AsyncCallback callback, object asyncState);
        
        ActivateSessionResponse EndActivateSession(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetTotalCount", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetTotalCountResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetTotalCountResponse GetTotalCount(GetTotalCountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetTotalCount", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetTotalCountResponse")]
        System.IAsyncResult BeginGetTotalCount(GetTotalCountRequest request, System.AsyncCallback callback, object asyncState);
        
        GetTotalCountResponse EndGetTotalCount(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RegisterFilterResponse RegisterFilter(RegisterFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilterResponse")]
        System.IAsyncResult BeginRegisterFilter(RegisterFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        RegisterFilterResponse EndRegisterFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/UnregisterFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/UnregisterFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UnregisterFilterResponse UnregisterFilter(UnregisterFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/UnregisterFilter", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/UnregisterFilterResponse")]
        System.IAsyncResult BeginUnregisterFilter(UnregisterFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        UnregisterFilterResponse EndUnregisterFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodes", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetChangedNodesResponse GetChangedNodes(GetChangedNodesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodes", ReplyAction="urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodesResponse")]
        System.IAsyncResult BeginGetChangedNodes(GetChangedNodesRequest request, System.AsyncCallback callback, object asyncState);
        
        GetChangedNodesResponse EndGetChangedNodes(System.IAsyncResult result);
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Serializable()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=false)]
    public enum IBrowseStatus
    {
        OK,
        
        IncorrectClientToken,
        
        ClientSessionNotCreated,
        
        InvalidUsernameOrPassword,
        
        InvalidUserCert,
        
        CannotFindRepository,
        
        CatchedException,
        
        InvalidContinuationPoint,
        
        CannotGetResult,
        
        UnKnown,
    }
}
