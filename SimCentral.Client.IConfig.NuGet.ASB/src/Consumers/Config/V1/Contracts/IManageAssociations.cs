namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts {
    using System;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="urn:config.asb.iom:1")]
    public interface IManageAssociations : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationResponse CancelOperation(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/CancelOperation", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CancelOperationResponse")]
        System.IAsyncResult BeginCancelOperation(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CancelOperationResponse EndCancelOperation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryResponse GetOperationSummary(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetOperationSummary", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetOperationSummaryResponse")]
        System.IAsyncResult BeginGetOperationSummary(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetOperationSummaryResponse EndGetOperationSummary(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetAssociationTypes", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetAssociationTypesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationTypesResponse GetAssociationTypes(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationTypesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetAssociationTypes", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetAssociationTypesResponse")]
        System.IAsyncResult BeginGetAssociationTypes(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationTypesRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationTypesResponse EndGetAssociationTypes(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetAssociationsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationsResponse GetAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetAssociationsResponse")]
        System.IAsyncResult BeginGetAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAssociationsResponse EndGetAssociations(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/CreateAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CreateAssociationsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateAssociationsResponse CreateAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateAssociationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/CreateAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/CreateAssociationsResponse")]
        System.IAsyncResult BeginCreateAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateAssociationsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateAssociationsResponse EndCreateAssociations(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/DeleteAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/DeleteAssociationsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteAssociationsResponse DeleteAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteAssociationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/DeleteAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/DeleteAssociationsResponse")]
        System.IAsyncResult BeginDeleteAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteAssociationsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteAssociationsResponse EndDeleteAssociations(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/ModifyAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/ModifyAssociationsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationsResponse ModifyAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/ModifyAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/ModifyAssociationsResponse")]
        System.IAsyncResult BeginModifyAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ModifyAssociationsResponse EndModifyAssociations(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetCreateAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetCreateAssociationsDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetCreateAssociationsDetailsResponse GetCreateAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetCreateAssociationsDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetCreateAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetCreateAssociationsDetailsResponse")]
        System.IAsyncResult BeginGetCreateAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetCreateAssociationsDetailsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetCreateAssociationsDetailsResponse EndGetCreateAssociationsDetails(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetDeleteAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetDeleteAssociationsDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetDeleteAssociationsDetailsResponse GetDeleteAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetDeleteAssociationsDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetDeleteAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetDeleteAssociationsDetailsResponse")]
        System.IAsyncResult BeginGetDeleteAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetDeleteAssociationsDetailsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetDeleteAssociationsDetailsResponse EndGetDeleteAssociationsDetails(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetModifyAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetModifyAssociationsDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetModifyAssociationsDetailsResponse GetModifyAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetModifyAssociationsDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetModifyAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetModifyAssociationsDetailsResponse")]
        System.IAsyncResult BeginGetModifyAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetModifyAssociationsDetailsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetModifyAssociationsDetailsResponse EndGetModifyAssociationsDetails(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/ValidateAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/ValidateAssociationsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateAssociationsResponse ValidateAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateAssociationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/ValidateAssociations", ReplyAction="urn:config.asb.iom:1/IManageAssociations/ValidateAssociationsResponse")]
        System.IAsyncResult BeginValidateAssociations(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateAssociationsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateAssociationsResponse EndValidateAssociations(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="urn:config.asb.iom:1/IManageAssociations/GetValidateAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetValidateAssociationsDetailsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetValidateAssociationsDetailsResponse GetValidateAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetValidateAssociationsDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:config.asb.iom:1/IManageAssociations/GetValidateAssociationsDetails", ReplyAction="urn:config.asb.iom:1/IManageAssociations/GetValidateAssociationsDetailsResponse")]
        System.IAsyncResult BeginGetValidateAssociationsDetails(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetValidateAssociationsDetailsRequest request, System.AsyncCallback callback, object asyncState);
        
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetValidateAssociationsDetailsResponse EndGetValidateAssociationsDetails(System.IAsyncResult result);
    }
}
