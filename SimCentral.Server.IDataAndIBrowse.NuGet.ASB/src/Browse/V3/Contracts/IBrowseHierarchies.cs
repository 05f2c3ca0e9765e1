using System.Xml.Serialization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using System.ServiceModel;

#pragma warning disable 1591

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    public enum ElementType
    {

        /// <remarks/>
        Entity,

        /// <remarks/>
        Facet,

        /// <remarks/>
        Method,

        /// <remarks/>
        Attribute,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    public enum BrowseFilterOperator
    {

        /// <remarks/>
        Equal,

        /// <remarks/>
        NotEqual,

        /// <remarks/>
        LessThan,

        /// <remarks/>
        LessThanOrEqual,

        /// <remarks/>
        GreaterThan,

        /// <remarks/>
        GreaterThanOrEqual,

        /// <remarks/>
        Like,

        /// <remarks/>
        NotLike,

        /// <remarks/>
        Between,

        /// <remarks/>
        NotBetween,

        /// <remarks/>
        In,

        /// <remarks/>
        NotIn,

        /// <remarks/>
        Match,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    public enum FilterOperator
    {

        /// <remarks/>
        And,

        /// <remarks/>
        Or,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    public enum FilterType
    {

        /// <remarks/>
        Entity,

        /// <remarks/>
        Attribute,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:data.browse.asb.iom:3", IsNullable = false)]
    public enum IBrowseStatus
    {

        /// <remarks/>
        OK,

        /// <remarks/>
        IncorrectClientToken,

        /// <remarks/>
        ClientSessionNotCreated,

        /// <remarks/>
        InvalidUsernameOrPassword,

        /// <remarks/>
        InvalidUserCert,

        /// <remarks/>
        CannotFindRepository,

        /// <remarks/>
        CatchedException,

        /// <remarks/>
        InvalidContinuationPoint,

        /// <remarks/>
        CannotGetResult,

        /// <remarks/>
        UnKnown,
    }

    #region Helpers

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "urn:browse.asb.iom:3", ConfigurationName = "IBrowseHierarchies")]
    public interface IBrowseHierarchies : IArchestrAService
    {

        // CODEGEN: Generating message contract since the operation GetRelationships is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetRelationships", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetRelationshipsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetRelationshipsResponse GetRelationships(GetRelationshipsRequest request);

        // CODEGEN: Generating message contract since the operation Browse is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/Browse", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/BrowseResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        BrowseResponse Browse(BrowseRequest request);

        // CODEGEN: Generating message contract since the operation BrowseNext is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/BrowseNext", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/BrowseNextResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        BrowseNextResponse BrowseNext(BrowseNextRequest request);

        // CODEGEN: Generating message contract since the operation GetNodeDetail is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetail", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetNodeDetailResponse GetNodeDetail(GetNodeDetailRequest request);

        // CODEGEN: Generating message contract since the operation AddBrowseFilter is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/AddBrowseFilter", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/AddBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        AddBrowseFilterResponse AddBrowseFilter(AddBrowseFilterRequest request);

        // CODEGEN: Generating message contract since the operation DeleteBrowseFilter is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/DeleteBrowseFilter", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/DeleteBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        DeleteBrowseFilterResponse DeleteBrowseFilter(DeleteBrowseFilterRequest request);

        // CODEGEN: Generating message contract since the operation GetBrowseFilters is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetBrowseFilters", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetBrowseFiltersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetBrowseFiltersResponse GetBrowseFilters(GetBrowseFiltersRequest request);

        // CODEGEN: Generating message contract since the operation SelectBrowseFilter is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/SelectBrowseFilter", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/SelectBrowseFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SelectBrowseFilterResponse SelectBrowseFilter(SelectBrowseFilterRequest request);

        // CODEGEN: Generating message contract since the operation GetAttributeDetail is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetAttributeDetail", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetAttributeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetAttributeDetailResponse GetAttributeDetail(GetAttributeDetailRequest request);

        // CODEGEN: Generating message contract since the operation GetNodeDetailEx is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailEx", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetNodeDetailExResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetNodeDetailExResponse GetNodeDetailEx(GetNodeDetailExRequest request);

        // CODEGEN: Generating message contract since the operation GetAutoCompleteList is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetAutoCompleteList", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetAutoCompleteListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetAutoCompleteListResponse GetAutoCompleteList(GetAutoCompleteListRequest request);

        // CODEGEN: Generating message contract since the operation ActivateSession is neither RPC nor document wrapped.
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/ActivateSession", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/ActivateSessionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        ActivateSessionResponse ActivateSession(ActivateSessionRequest request);

        // CODEGEN: Generating message contract since the operation GetTotalCount is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetTotalCount", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetTotalCountResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetTotalCountResponse GetTotalCount(GetTotalCountRequest request);

        // CODEGEN: Generating message contract since the operation RegisterFilter is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilter", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        RegisterFilterResponse RegisterFilter(RegisterFilterRequest request);

        // CODEGEN: Generating message contract since the operation UnregisterFilter is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/UnregisterFilter", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/UnregisterFilterResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        UnregisterFilterResponse UnregisterFilter(UnregisterFilterRequest request);

        // CODEGEN: Generating message contract since the operation GetChangedNodes is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action = "urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodes", ReplyAction = "urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        GetChangedNodesResponse GetChangedNodes(GetChangedNodesRequest request);
    }
    #endregion
}

#pragma warning restore 1591
