namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;

    /// <summary>
    /// ArchestrA Browse Service interface.
    /// ArchestrA Browse Service must implement this interface.
    /// </summary>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "http://ArchestrAServices.Contract")]
    public interface IASBIBrowse : IArchestrAService
    {
        /// <summary>
        /// Gets list of hierarchies or networks supported
        /// </summary>
        /// <param name="request">GetRelationshipsRequest</param>
        /// <returns>GetRelationshipsResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/GetRelationships", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/GetRelationshipsResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetRelationshipsResponse GetRelationships(GetRelationshipsRequest request);

        /// <summary>
        /// Starts a browse.
        /// </summary>
        /// <param name="request">BrowseRequest</param>
        /// <returns>BrowseResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/Browse", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/BrowseResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        BrowseResponse Browse(BrowseRequest request);

        /// <summary>
        /// Continues a browse
        /// </summary>
        /// <param name="request">BrowseNextRequest</param>
        /// <returns>BrowseNextResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/BrowseNext", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/BrowseNextResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        BrowseNextResponse BrowseNext(BrowseNextRequest request);

        /// <summary>
        /// Gets node detail from Browse Manager results
        /// </summary>
        /// <param name="request">GetNodeDetailRequest</param>
        /// <returns>GetNodeDetailResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetail", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNodeDetailResponse GetNodeDetail(GetNodeDetailRequest request);

        /// <summary>
        /// Adds a browse filter for the current browse session
        /// </summary>
        /// <param name="request">AddBrowseFilterRequest</param>
        /// <returns>AddBrowseFilterResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/AddBrowseFilter", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/AddBrowseFilterResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        AddBrowseFilterResponse AddBrowseFilter(AddBrowseFilterRequest request);

        /// <summary>
        /// Deletes a browse filter for the current browse session
        /// </summary>
        /// <param name="request">DeleteBrowseFilterRequest</param>
        /// <returns>DeleteBrowseFilterResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/DeleteBrowseFilter", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/DeleteBrowseFilterResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeleteBrowseFilterResponse DeleteBrowseFilter(DeleteBrowseFilterRequest request);

        /// <summary>
        /// Gets the list of browse filters applied for the current browse session
        /// </summary>
        /// <param name="request">GetBrowseFiltersRequest</param>
        /// <returns>GetBrowseFiltersResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/GetBrowseFilters", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/GetBrowseFiltersResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetBrowseFiltersResponse GetBrowseFilters(GetBrowseFiltersRequest request);

        /// <summary>
        /// Selects a specific filter from added browse filters for the current 
        /// browse session for further manipulation (such as delete it before reapplying a new browse).
        /// </summary>
        /// <param name="request">SelectBrowseFilterRequest</param>
        /// <returns>SelectBrowseFilterResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/SelectBrowseFilter", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/SelectBrowseFilterResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        SelectBrowseFilterResponse SelectBrowseFilter(SelectBrowseFilterRequest request);

        /// <summary>
        /// Gets attribute detail from Browse Manager results
        /// </summary>
        /// <param name="request">GetAttributeDetailRequest</param>
        /// <returns>GetAttributeDetailResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/GetAttributeDetail", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/GetAttributeDetailResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetAttributeDetailResponse GetAttributeDetail(GetAttributeDetailRequest request);

        /// <summary>
        /// Gets changeable node detail from Browse Manager results
        /// </summary>
        /// <param name="request">GetNodeDetailExRequest</param>
        /// <returns>GetNodeDetailExResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailEx", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/GetNodeDetailExResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetNodeDetailExResponse GetNodeDetailEx(GetNodeDetailExRequest request);

        /// <summary>
        /// Gets an auto complete list for a specific attribute input. The name/value pairs
        /// are returned in a specific hierarchy.
        /// </summary>
        /// <param name="request">GetAutoCompleteListRequest</param>
        /// <returns>GetAutoCompleteListResponse</returns>
        [OperationContract(Action = "http://ArchestrAServices.Contract/IASBIBrowse/GetAutoCompleteList", ReplyAction = "http://ArchestrAServices.Contract/IASBIBrowse/GetAutoCompleteListResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetAutoCompleteListResponse GetAutoCompleteList(GetAutoCompleteListRequest request);
    }
}
