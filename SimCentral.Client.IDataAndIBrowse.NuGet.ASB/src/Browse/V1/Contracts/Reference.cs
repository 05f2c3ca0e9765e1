namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts {
    using System;
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Contract")]
    public enum ElementType : int {
        
        Entity = 0,
        
        Facet = 1,
        
        Method = 2,
        
        Attribute = 3,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Contract")]
    public enum FilterType : int {
        
        Entity = 0,
        
        Attribute = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ArchestrAServices.Contract")]
    public interface IASBIBrowse : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/GetRelationships", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetRelationshipsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetRelationshipsResponse GetRelationships(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetRelationshipsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/GetRelationships", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetRelationshipsResponse")]
        System.IAsyncResult BeginGetRelationships(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetRelationshipsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetRelationshipsResponse EndGetRelationships(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/Browse", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/BrowseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseResponse Browse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/Browse", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/BrowseResponse")]
        System.IAsyncResult BeginBrowse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseResponse EndBrowse(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/BrowseNext", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/BrowseNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseNextResponse BrowseNext(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseNextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/BrowseNext", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/BrowseNextResponse")]
        System.IAsyncResult BeginBrowseNext(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseNextRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseNextResponse EndBrowseNext(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetail", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailResponse GetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetail", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailResponse")]
        System.IAsyncResult BeginGetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailResponse EndGetNodeDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/AddBrowseFilter", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/AddBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AddBrowseFilterResponse AddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AddBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/AddBrowseFilter", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/AddBrowseFilterResponse")]
        System.IAsyncResult BeginAddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AddBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AddBrowseFilterResponse EndAddBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/DeleteBrowseFilter", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/DeleteBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.DeleteBrowseFilterResponse DeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.DeleteBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/DeleteBrowseFilter", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/DeleteBrowseFilterResponse")]
        System.IAsyncResult BeginDeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.DeleteBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.DeleteBrowseFilterResponse EndDeleteBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/GetBrowseFilters", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetBrowseFiltersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetBrowseFiltersResponse GetBrowseFilters(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetBrowseFiltersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/GetBrowseFilters", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetBrowseFiltersResponse")]
        System.IAsyncResult BeginGetBrowseFilters(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetBrowseFiltersRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetBrowseFiltersResponse EndGetBrowseFilters(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/SelectBrowseFilter", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/SelectBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.SelectBrowseFilterResponse SelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.SelectBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/SelectBrowseFilter", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/SelectBrowseFilterResponse")]
        System.IAsyncResult BeginSelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.SelectBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.SelectBrowseFilterResponse EndSelectBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/GetAttributeDetail", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetAttributeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetAttributeDetailResponse GetAttributeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetAttributeDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/GetAttributeDetail", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetAttributeDetailResponse")]
        System.IAsyncResult BeginGetAttributeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetAttributeDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetAttributeDetailResponse EndGetAttributeDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailEx", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailExResponse GetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailEx", ReplyAction="http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailExResponse")]
        System.IAsyncResult BeginGetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailExRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.GetNodeDetailExResponse EndGetNodeDetailEx(System.IAsyncResult result);
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18053")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Contract")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://ArchestrAServices.Contract", IsNullable=false)]
    public enum IBrowseStatus {
        
        OK,
        
        IncorrectClientToken,
        
        ClientSessionNotCreated,
        
        InvalidUsernameOrPassword,
        
        InvalidUserCert,
        
        CannotFindGR,
        
        CatchedException,
        
        InvalidContinuationPoint,
        
        CannotGetResult,
        
        UnKnown,
    }
    
    /// <summary>Ascending,Descending,Unknown</summary>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://ArchestrAServices.Contract")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://ArchestrAServices.Contract", IsNullable=false)]
    public enum SortOrder {
        
        Ascending,
        
        Descending,
        
        Unknown,
    }
}
