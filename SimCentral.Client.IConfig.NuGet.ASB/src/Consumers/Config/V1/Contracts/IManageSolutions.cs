using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;

using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;


namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "urn:config.asb.iom:1")]
    public interface IManageSolutions : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService {

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction = "urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationResponse CancelOperation(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction = "urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
        System.IAsyncResult BeginCancelOperation(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationResponse EndCancelOperation(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction = "urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryResponse GetOperationSummary(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction = "urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
        System.IAsyncResult BeginGetOperationSummary(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryResponse EndGetOperationSummary(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageSolutions/Backup", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/BackupResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.BackupResponse Backup(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.BackupRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageSolutions/Backup", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/BackupResponse")]
        System.IAsyncResult BeginBackup(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.BackupRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.BackupResponse EndBackup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageSolutions/Restore", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/RestoreResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RestoreResponse Restore(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RestoreRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageSolutions/Restore", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/RestoreResponse")]
        System.IAsyncResult BeginRestore(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RestoreRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RestoreResponse EndRestore(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageSolutions/GetBackupDetails", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/GetBackupDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetBackupDetailsResponse GetBackupDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetBackupDetailsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageSolutions/GetBackupDetails", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/GetBackupDetailsResponse")]
        System.IAsyncResult BeginGetBackupDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetBackupDetailsRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetBackupDetailsResponse EndGetBackupDetails(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageSolutions/GetRestoreDetails", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/GetRestoreDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRestoreDetailsResponse GetRestoreDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRestoreDetailsRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageSolutions/GetRestoreDetails", ReplyAction = "urn:config.asb.iom:1/IManageSolutions/GetRestoreDetailsResponse")]
        System.IAsyncResult BeginGetRestoreDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRestoreDetailsRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRestoreDetailsResponse EndGetRestoreDetails(System.IAsyncResult result);
    }
}
