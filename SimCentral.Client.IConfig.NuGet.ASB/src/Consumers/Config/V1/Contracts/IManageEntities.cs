namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;


    [ServiceContractAttribute( Namespace = "urn:config.asb.iom:1")]
    [GeneratedCodeAttribute( "System.ServiceModel", "4.0.0.0")]
    public interface IManageEntities : IArchestrAService
    {
        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        CancelOperationResponse CancelOperation(CancelOperationRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
        System.IAsyncResult BeginCancelOperation(CancelOperationRequest request, System.AsyncCallback callback, object asyncState);
        
        CancelOperationResponse EndCancelOperation(System.IAsyncResult result);

        [OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetOperationSummaryResponse GetOperationSummary(GetOperationSummaryRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
        System.IAsyncResult BeginGetOperationSummary(GetOperationSummaryRequest request, System.AsyncCallback callback, object asyncState);
        
        GetOperationSummaryResponse EndGetOperationSummary(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/CreateEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CreateEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateEntitiesResponse CreateEntities(CreateEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/CreateEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CreateEntitiesResponse")]
        System.IAsyncResult BeginCreateEntities(CreateEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        CreateEntitiesResponse EndCreateEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/DuplicateEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/DuplicateEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        DuplicateEntitiesResponse DuplicateEntities(DuplicateEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/DuplicateEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/DuplicateEntitiesResponse")]
        System.IAsyncResult BeginDuplicateEntities(DuplicateEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        DuplicateEntitiesResponse EndDuplicateEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/RenameEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/RenameEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        RenameEntitiesResponse RenameEntities(RenameEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/RenameEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/RenameEntitiesResponse")]
        System.IAsyncResult BeginRenameEntities(RenameEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        RenameEntitiesResponse EndRenameEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/CheckOutEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CheckOutEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        CheckOutEntitiesResponse CheckOutEntities(CheckOutEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/CheckOutEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CheckOutEntitiesResponse")]
        System.IAsyncResult BeginCheckOutEntities(CheckOutEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        CheckOutEntitiesResponse EndCheckOutEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/UndoCheckOutEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/UndoCheckOutEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        UndoCheckOutEntitiesResponse UndoCheckOutEntities(UndoCheckOutEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/UndoCheckOutEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/UndoCheckOutEntitiesResponse")]
        System.IAsyncResult BeginUndoCheckOutEntities(UndoCheckOutEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        UndoCheckOutEntitiesResponse EndUndoCheckOutEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/CheckInEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CheckInEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        CheckInEntitiesResponse CheckInEntities(CheckInEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/CheckInEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CheckInEntitiesResponse")]
        System.IAsyncResult BeginCheckInEntities(CheckInEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        CheckInEntitiesResponse EndCheckInEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/DeleteEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/DeleteEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        DeleteEntitiesResponse DeleteEntities(DeleteEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/DeleteEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/DeleteEntitiesResponse")]
        System.IAsyncResult BeginDeleteEntities(DeleteEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        DeleteEntitiesResponse EndDeleteEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/ImportEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/ImportEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        ImportEntitiesResponse ImportEntities(ImportEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/ImportEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/ImportEntitiesResponse")]
        System.IAsyncResult BeginImportEntities(ImportEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        ImportEntitiesResponse EndImportEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/ExportEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/ExportEntitiesResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntitiesResponse ExportEntities(ExportEntitiesRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/ExportEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/ExportEntitiesResponse")]
        System.IAsyncResult BeginExportEntities(ExportEntitiesRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntitiesResponse EndExportEntities(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCreateEntitiesDetailResponse GetCreateEntitiesDetail(GetCreateEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetailResponse")]
        System.IAsyncResult BeginGetCreateEntitiesDetail(GetCreateEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetCreateEntitiesDetailResponse EndGetCreateEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetDuplicateEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetDuplicateEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetDuplicateEntitiesDetailResponse GetDuplicateEntitiesDetail(GetDuplicateEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetDuplicateEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetDuplicateEntitiesDetailResponse")]
        System.IAsyncResult BeginGetDuplicateEntitiesDetail(GetDuplicateEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetDuplicateEntitiesDetailResponse EndGetDuplicateEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetRenameEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetRenameEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetRenameEntitiesDetailResponse GetRenameEntitiesDetail(GetRenameEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetRenameEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetRenameEntitiesDetailResponse")]
        System.IAsyncResult BeginGetRenameEntitiesDetail(GetRenameEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetRenameEntitiesDetailResponse EndGetRenameEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetCheckOutEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCheckOutEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCheckOutEntitiesDetailResponse GetCheckOutEntitiesDetail(GetCheckOutEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetCheckOutEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCheckOutEntitiesDetailResponse")]
        System.IAsyncResult BeginGetCheckOutEntitiesDetail(GetCheckOutEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetCheckOutEntitiesDetailResponse EndGetCheckOutEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetUndoCheckOutEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetUndoCheckOutEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetUndoCheckOutEntitiesDetailResponse GetUndoCheckOutEntitiesDetail(GetUndoCheckOutEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetUndoCheckOutEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetUndoCheckOutEntitiesDetailResponse")]
        System.IAsyncResult BeginGetUndoCheckOutEntitiesDetail(GetUndoCheckOutEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetUndoCheckOutEntitiesDetailResponse EndGetUndoCheckOutEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetCheckInEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCheckInEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCheckInEntitiesDetailResponse GetCheckInEntitiesDetail(GetCheckInEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetCheckInEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCheckInEntitiesDetailResponse")]
        System.IAsyncResult BeginGetCheckInEntitiesDetail(GetCheckInEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetCheckInEntitiesDetailResponse EndGetCheckInEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetDeleteEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetDeleteEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetDeleteEntitiesDetailResponse GetDeleteEntitiesDetail(GetDeleteEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetDeleteEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetDeleteEntitiesDetailResponse")]
        System.IAsyncResult BeginGetDeleteEntitiesDetail(GetDeleteEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetDeleteEntitiesDetailResponse EndGetDeleteEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetImportEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetImportEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetImportEntitiesDetailResponse GetImportEntitiesDetail(GetImportEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetImportEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetImportEntitiesDetailResponse")]
        System.IAsyncResult BeginGetImportEntitiesDetail(GetImportEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetImportEntitiesDetailResponse EndGetImportEntitiesDetail(System.IAsyncResult result);

        [OperationContractAttribute( Action="urn:config.asb.iom:1/IManageEntities/GetExportEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetExportEntitiesDetailResponse")]
        [XmlSerializerFormatAttribute(SupportFaults=true)]
        GetExportEntitiesDetailResponse GetExportEntitiesDetail(GetExportEntitiesDetailRequest request);
        
        [OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageEntities/GetExportEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetExportEntitiesDetailResponse")]
        System.IAsyncResult BeginGetExportEntitiesDetail(GetExportEntitiesDetailRequest request, System.AsyncCallback callback, object asyncState);
        
        GetExportEntitiesDetailResponse EndGetExportEntitiesDetail(System.IAsyncResult result);
    }
}
