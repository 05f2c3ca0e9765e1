namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts {
    
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum ArchestraBrowseDirection {
        
        ForwardOrDown,
        
        ReverseOrUp,
        
        Unknown,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum ArchestraRelationshipType {
        
        Hierarchical,
        
        Network,
        
        Unknown,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum AutoCompleteType {
        
        MxNoData,
        
        MxBoolean,
        
        MxInteger,
        
        MxFloat,
        
        MxDouble,
        
        MxString,
        
        MxTime,
        
        MxElapsedTime,
        
        MxReferenceType,
        
        MxStatusType,
        
        MxDataTypeEnum,
        
        MxSecurityClassificationEnum,
        
        MxDataQualityType,
        
        MxQualifiedEnum,
        
        MxQualifiedStruct,
        
        MxInternationalizedString,
        
        MxBigString,
        
        Method,
        
        Property,
        
        Field,
        
        Namespace,
        
        Struct,
        
        Class,
        
        Interface,
        
        Enumeration,
        
        EnumValue,
        
        KeyWord,
        
        Object,
        
        Rectangle,
        
        RoundedRectangle,
        
        Line,
        
        HvLine,
        
        Text,
        
        Ellipse,
        
        Curve,
        
        ClosedCurve,
        
        Button,
        
        Polygon,
        
        Polyline,
        
        Connect,
        
        Image,
        
        Embedded,
        
        SpreadSheet,
        
        TextBox,
        
        Arc,
        
        Pie,
        
        Chord,
        
        Circle,
        
        Status,
        
        RadioButtons,
        
        CheckBox,
        
        EditBox,
        
        ComboBox,
        
        Calendar,
        
        DateTimeBox,
        
        ListBox,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum BrowseFilterOperator {
        
        Equal,
        
        NotEqual,
        
        LessThan,
        
        LessThanOrEqual,
        
        GreaterThan,
        
        GreaterThanOrEqual,
        
        Like,
        
        NotLike,
        
        Between,
        
        NotBetween,
        
        In,
        
        NotIn,
        
        Match,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum ElementType {
        
        Entity,
        
        Facet,
        
        Method,
        
        Attribute,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum FilterType {
        
        Entity,
        
        Attribute,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:browse.asb.iom:2")]
    public interface IBrowseHierarchies : SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.IArchestrAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetRelationships", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetRelationshipsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetRelationshipsResponse GetRelationships(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetRelationshipsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetRelationships", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetRelationshipsResponse")]
        System.IAsyncResult BeginGetRelationships(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetRelationshipsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetRelationshipsResponse EndGetRelationships(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/Browse", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/BrowseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseResponse Browse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/Browse", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/BrowseResponse")]
        System.IAsyncResult BeginBrowse(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseResponse EndBrowse(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/BrowseNext", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/BrowseNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseNextResponse BrowseNext(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseNextRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/BrowseNext", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/BrowseNextResponse")]
        System.IAsyncResult BeginBrowseNext(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseNextRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.BrowseNextResponse EndBrowseNext(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetail", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailResponse GetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetail", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetailResponse")]
        System.IAsyncResult BeginGetNodeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailResponse EndGetNodeDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/AddBrowseFilter", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/AddBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.AddBrowseFilterResponse AddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.AddBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/AddBrowseFilter", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/AddBrowseFilterResponse")]
        System.IAsyncResult BeginAddBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.AddBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.AddBrowseFilterResponse EndAddBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/DeleteBrowseFilter", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/DeleteBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.DeleteBrowseFilterResponse DeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.DeleteBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/DeleteBrowseFilter", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/DeleteBrowseFilterResponse")]
        System.IAsyncResult BeginDeleteBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.DeleteBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.DeleteBrowseFilterResponse EndDeleteBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetBrowseFilters", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetBrowseFiltersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetBrowseFiltersResponse GetBrowseFilters(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetBrowseFiltersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetBrowseFilters", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetBrowseFiltersResponse")]
        System.IAsyncResult BeginGetBrowseFilters(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetBrowseFiltersRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetBrowseFiltersResponse EndGetBrowseFilters(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/SelectBrowseFilter", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/SelectBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.SelectBrowseFilterResponse SelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.SelectBrowseFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/SelectBrowseFilter", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/SelectBrowseFilterResponse")]
        System.IAsyncResult BeginSelectBrowseFilter(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.SelectBrowseFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.SelectBrowseFilterResponse EndSelectBrowseFilter(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetAttributeDetail", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetAttributeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAttributeDetailResponse GetAttributeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAttributeDetailRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetAttributeDetail", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetAttributeDetailResponse")]
        System.IAsyncResult BeginGetAttributeDetail(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAttributeDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAttributeDetailResponse EndGetAttributeDetail(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetailEx", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetailExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailExResponse GetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailExRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetailEx", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetNodeDetailExResponse")]
        System.IAsyncResult BeginGetNodeDetailEx(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailExRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetNodeDetailExResponse EndGetNodeDetailEx(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetAutoCompleteList", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetAutoCompleteListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAutoCompleteListResponse GetAutoCompleteList(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAutoCompleteListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:browse.asb.iom:2/IBrowseHierarchies/GetAutoCompleteList", ReplyAction="urn:browse.asb.iom:2/IBrowseHierarchies/GetAutoCompleteListResponse")]
        System.IAsyncResult BeginGetAutoCompleteList(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAutoCompleteListRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.GetAutoCompleteListResponse EndGetAutoCompleteList(System.IAsyncResult result);
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:2", IsNullable=false)]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:2")]
    public enum SortOrder {
        
        Ascending,
        
        Descending,
        
        Unknown,
    }
}
