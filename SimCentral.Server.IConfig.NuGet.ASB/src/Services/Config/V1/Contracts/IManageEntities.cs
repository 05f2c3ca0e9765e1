using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Services.Base.V3.Contracts;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Config.V1.Contracts
{
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceContract(Namespace="urn:config.asb.iom:1")]
	public interface IManageEntities : IArchestrAService
	{
		[OperationContract(Action="urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		CancelOperationResponse CancelOperation(CancelOperationRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetOperationSummaryResponse GetOperationSummary(GetOperationSummaryRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/CreateEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CreateEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		CreateEntitiesResponse CreateEntities(CreateEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/DuplicateEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/DuplicateEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		DuplicateEntitiesResponse DuplicateEntities(DuplicateEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/RenameEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/RenameEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		RenameEntitiesResponse RenameEntities(RenameEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/CheckOutEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CheckOutEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		CheckOutEntitiesResponse CheckOutEntities(CheckOutEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/UndoCheckOutEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/UndoCheckOutEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		UndoCheckOutEntitiesResponse UndoCheckOutEntities(UndoCheckOutEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/CheckInEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/CheckInEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		CheckInEntitiesResponse CheckInEntities(CheckInEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/DeleteEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/DeleteEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		DeleteEntitiesResponse DeleteEntities(DeleteEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/ImportEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/ImportEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		ImportEntitiesResponse ImportEntities(ImportEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/ExportEntities", ReplyAction="urn:config.asb.iom:1/IManageEntities/ExportEntitiesResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		ExportEntitiesResponse ExportEntities(ExportEntitiesRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetCreateEntitiesDetailResponse GetCreateEntitiesDetail(GetCreateEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetDuplicateEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetDuplicateEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetDuplicateEntitiesDetailResponse GetDuplicateEntitiesDetail(GetDuplicateEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetRenameEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetRenameEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetRenameEntitiesDetailResponse GetRenameEntitiesDetail(GetRenameEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetCheckOutEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCheckOutEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetCheckOutEntitiesDetailResponse GetCheckOutEntitiesDetail(GetCheckOutEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetUndoCheckOutEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetUndoCheckOutEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetUndoCheckOutEntitiesDetailResponse GetUndoCheckOutEntitiesDetail(GetUndoCheckOutEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetCheckInEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetCheckInEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetCheckInEntitiesDetailResponse GetCheckInEntitiesDetail(GetCheckInEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetDeleteEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetDeleteEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetDeleteEntitiesDetailResponse GetDeleteEntitiesDetail(GetDeleteEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetImportEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetImportEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetImportEntitiesDetailResponse GetImportEntitiesDetail(GetImportEntitiesDetailRequest request);

		[OperationContract(Action="urn:config.asb.iom:1/IManageEntities/GetExportEntitiesDetail", ReplyAction="urn:config.asb.iom:1/IManageEntities/GetExportEntitiesDetailResponse")]
		[XmlSerializerFormat(SupportFaults=true)]
		GetExportEntitiesDetailResponse GetExportEntitiesDetail(GetExportEntitiesDetailRequest request);
	}
}
