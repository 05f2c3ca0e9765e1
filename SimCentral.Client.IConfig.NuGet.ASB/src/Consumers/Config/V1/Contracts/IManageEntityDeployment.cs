using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ServiceModel;
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "urn:config.asb.iom:1", ConfigurationName = "IManageEntityDeployment")]
    public interface IManageEntityDeployment : IArchestrAService
    {
        [OperationContract(Action = "urn:config.asb.iom:1/IManageEntityDeployment/CancelOperation", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/CancelOperationResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        CancelOperationResponse CancelOperation(CancelOperationRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityDeployment/CancelOperation", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/CancelOperationResponse")]
        IAsyncResult BeginCancelOperation(CancelOperationRequest request, AsyncCallback callback, object asyncState);

        CancelOperationResponse EndCancelOperation(IAsyncResult result);

        [OperationContract(Action = "urn:config.asb.iom:1/IManageEntityDeployment/GetOperationSummary", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/GetOperationSummaryResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetOperationSummaryResponse GetOperationSummary(GetOperationSummaryRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityDeployment/GetOperationSummary", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/GetOperationSummaryResponse")]
        IAsyncResult BeginGetOperationSummary(GetOperationSummaryRequest request, AsyncCallback callback, object asyncState);

        GetOperationSummaryResponse EndGetOperationSummary(IAsyncResult result);

        [OperationContract(Action = "urn:config.asb.iom:1/IManageEntityDeployment/Deploy", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/DeployResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        DeployResponse Deploy(DeployRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityDeployment/Deploy", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/DeployResponse")]
        IAsyncResult BeginDeploy(DeployRequest request, AsyncCallback callback, object asyncState);

        DeployResponse EndDeploy(IAsyncResult result);

        [OperationContract(Action = "urn:config.asb.iom:1/IManageEntityDeployment/GetDeployDetailStatus", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/GetDeployDetailStatusResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetDeployDetailStatusResponse GetDeployDetailStatus(GetDeployDetailStatusRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityDeployment/GetDeployDetailStatus", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/GetDeployDetailStatusResponse")]
        IAsyncResult BeginGetDeployDetailStatus(GetDeployDetailStatusRequest request, AsyncCallback callback, object asyncState);

        GetDeployDetailStatusResponse EndGetDeployDetailStatus(IAsyncResult result);

        [OperationContract(Action = "urn:config.asb.iom:1/IManageEntityDeployment/Undeploy", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/UndeployResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        UndeployResponse Undeploy(UndeployRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityDeployment/Undeploy", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/UndeployResponse")]
        IAsyncResult BeginUndeploy(UndeployRequest request, AsyncCallback callback, object asyncState);

        UndeployResponse EndUndeploy(IAsyncResult result);

        [OperationContract(Action = "urn:config.asb.iom:1/IManageEntityDeployment/GetUndeployDetailStatus", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/GetUndeployDetailStatusResponse")]
        [XmlSerializerFormat(SupportFaults = true)]
        GetUndeployDetailStatusResponse GetUndeployDetailStatus(GetUndeployDetailStatusRequest request);

        [OperationContract(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityDeployment/GetUndeployDetailStatus", ReplyAction = "urn:config.asb.iom:1/IManageEntityDeployment/GetUndeployDetailStatusResponse")]
        IAsyncResult BeginGetUndeployDetailStatus(GetUndeployDetailStatusRequest request, AsyncCallback callback, object asyncState);

        GetUndeployDetailStatusResponse EndGetUndeployDetailStatus(IAsyncResult result);
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace = "urn:config.asb.iom:1", ConfigurationName = "IManageEntityDeployment")]
    public interface IManageEntityDeploymentProxy : IArchestrAServiceProxy
    {
        ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale);
        IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndCancelOperation(IAsyncResult result);

        ArchestrAResult GetOperationSummary(string securityToken, Guid OperationId, string Locale, out OperationSummary Status);
        IAsyncResult BeginGetOperationSummary(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status);

        ArchestrAResult Deploy(string securityToken, SourceHandleCollection handles, DeployOptions options, string locale, out Guid operationId);
        IAsyncResult BeginDeploy(string securityToken, SourceHandleCollection handles, DeployOptions options, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndDeploy(IAsyncResult result, out Guid operationId);

        ArchestrAResult GetDeployDetailStatus(string securityToken, Guid operationId, string locale, out DeployStatus status);
        IAsyncResult BeginGetDeployDetailStatus(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetDeployDetailStatus(IAsyncResult result, out DeployStatus status);

        ArchestrAResult Undeploy(string securityToken, SourceHandleCollection handles, UndeployOptions options, string locale, out Guid operationId);
        IAsyncResult BeginUndeploy(string securityToken, SourceHandleCollection handles, UndeployOptions options, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndUndeploy(IAsyncResult result, out Guid operationId);

        ArchestrAResult GetUndeployDetailStatus(string securityToken, Guid operationId, string locale, out UndeployStatus status);
        IAsyncResult BeginGetUndeployDetailStatus(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetUndeployDetailStatus(IAsyncResult result, out UndeployStatus status);
    }
}
