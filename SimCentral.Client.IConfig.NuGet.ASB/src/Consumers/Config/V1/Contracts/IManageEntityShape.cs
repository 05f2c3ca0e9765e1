using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;


namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace = "urn:config.asb.iom:1")]
    public interface IManageEntityShape : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAService {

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

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShapeModifiers", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShapeModifiersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeModifiersResponse GetEntityShapeModifiers(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeModifiersRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShapeModifiers", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShapeModifiersResponse")]
        System.IAsyncResult BeginGetEntityShapeModifiers(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeModifiersRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeModifiersResponse EndGetEntityShapeModifiers(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShapeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeResponse GetEntityShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetEntityShapeResponse")]
        System.IAsyncResult BeginGetEntityShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetEntityShapeResponse EndGetEntityShape(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/AddShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/AddShapeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeResponse AddShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/AddShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/AddShapeResponse")]
        System.IAsyncResult BeginAddShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.AddShapeResponse EndAddShape(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/RemoveShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/RemoveShapeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeResponse RemoveShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/RemoveShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/RemoveShapeResponse")]
        System.IAsyncResult BeginRemoveShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RemoveShapeResponse EndRemoveShape(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/UpdateShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/UpdateShapeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeResponse UpdateShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/UpdateShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/UpdateShapeResponse")]
        System.IAsyncResult BeginUpdateShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UpdateShapeResponse EndUpdateShape(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/RenameShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/RenameShapeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeResponse RenameShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/RenameShape", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/RenameShapeResponse")]
        System.IAsyncResult BeginRenameShape(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameShapeResponse EndRenameShape(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/GetAddShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetAddShapeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAddShapeDetailResponse GetAddShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAddShapeDetailRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/GetAddShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetAddShapeDetailResponse")]
        System.IAsyncResult BeginGetAddShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAddShapeDetailRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetAddShapeDetailResponse EndGetAddShapeDetail(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/GetRemoveShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetRemoveShapeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRemoveShapeDetailResponse GetRemoveShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRemoveShapeDetailRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/GetRemoveShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetRemoveShapeDetailResponse")]
        System.IAsyncResult BeginGetRemoveShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRemoveShapeDetailRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRemoveShapeDetailResponse EndGetRemoveShapeDetail(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/GetUpdateShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetUpdateShapeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetUpdateShapeDetailResponse GetUpdateShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetUpdateShapeDetailRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/GetUpdateShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetUpdateShapeDetailResponse")]
        System.IAsyncResult BeginGetUpdateShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetUpdateShapeDetailRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetUpdateShapeDetailResponse EndGetUpdateShapeDetail(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "urn:config.asb.iom:1/IManageEntityShape/GetRenameShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetRenameShapeDetailResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults = true)]
        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRenameShapeDetailResponse GetRenameShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRenameShapeDetailRequest request);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "urn:config.asb.iom:1/IManageEntityShape/GetRenameShapeDetail", ReplyAction = "urn:config.asb.iom:1/IManageEntityShape/GetRenameShapeDetailResponse")]
        System.IAsyncResult BeginGetRenameShapeDetail(SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRenameShapeDetailRequest request, System.AsyncCallback callback, object asyncState);

        SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetRenameShapeDetailResponse EndGetRenameShapeDetail(System.IAsyncResult result);
    }

    /// <summary>
    ///     IManageEntityShapeProxy provides a significantly simplified interface for using the ACF ASB Configuration service.
    /// </summary>
    public interface IManageEntityShapeProxy : SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts.IArchestrAServiceProxy
    {
        #region - Interface Methods -

        #region - CancelOperation -

        /// <summary>
        ///     The CancelOperation method allows a client to request that an in progress Configuration operation be cancelled.
        /// </summary>
        ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale);

        /// <summary>
        ///     Begins an asynchronous implementation of the CancelOperation method.
        /// </summary>
        IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the CancelOperation method.
        /// </summary>
        ArchestrAResult EndCancelOperation(IAsyncResult result);

        #endregion

        #region - GetOperationSummary -

        /// <summary>
        ///     The GetOperationSummary method retrieves the status information for a specified operation.
        /// </summary>
        ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status);

        /// <summary>
        ///     Begins an asynchronous implementation of the GetOperationSummary method.
        /// </summary>
        IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the GetOperationSummary method.
        /// </summary>
        ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status);

        #endregion

        #region - GetEntityShapeModifiers -
        /// <summary>
        ///     The GetEntityShapeModifiers method retrieves the list of Shape Modifier values
        /// </summary>
        ArchestrAResult GetEntityShapeModifiers(out EntityShapeModifier modifierDefinition);

        /// <summary>
        ///     Begins an asynchronous implementation of the GetEntityShapeModifiers method.
        /// </summary>
        IAsyncResult BeginGetEntityShapeModifiers(AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the GetEntityShapeModifiers method.
        /// </summary>
        ArchestrAResult EndGetEntityShapeModifiers(IAsyncResult result, out EntityShapeModifier modifierDefinition);

        #endregion

        #region - GetEntityShape -

        /// <summary>
        ///     The GetEntityShape method retrieves the Entity Shape of an AMO
        /// </summary>
        ArchestrAResult GetEntityShape(SourceHandleCollection handles, StringCollection itemsOfInterest, out EntityCollection entities);

        /// <summary>
        ///     Begins an asynchronous implementation of the GetEntityShape method.
        /// </summary>
        IAsyncResult BeginGetEntityShape(SourceHandleCollection handles, StringCollection itemsOfInterest, AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the GetEntityShape method.
        /// </summary>
        ArchestrAResult EndGetEntityShape(IAsyncResult result, out EntityCollection entities);

        #endregion

        #region - AddShape -

        /// <summary>
        /// Add shape(s) to the specified composite(s).
        /// </summary>
        ArchestrAResult AddShape(string securityToken, AddShapeDataCollection shapeData, string locale, out Guid operationId);

        /// <summary>
        /// Begins an asynchronous implementation of the AddShape method
        /// </summary>
        IAsyncResult BeginAddShape(string securityToken, AddShapeDataCollection shapeData, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        /// Ends an asynchronous implementation of the AddShape method.
        /// </summary>
        ArchestrAResult EndAddShape(IAsyncResult result, out Guid operationId);

        #endregion
        #region - RemoveShape -
        /// <summary>
        /// Remove shape(s) from the specified composite(s).
        /// </summary>
        ArchestrAResult RemoveShape(string securityToken, RemoveShapeDataCollection shapeData, string locale, out Guid operationId);


        /// <summary>
        /// Begins an asynchronous implementation of the RemoveShape method
        /// </summary>
        IAsyncResult BeginRemoveShape(string securityToken, RemoveShapeDataCollection shapeData, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        /// Ends an asynchronous implementation of the RemoveShape method.
        /// </summary>
        ArchestrAResult EndRemoveShape(IAsyncResult result, out Guid operationId);

        #endregion

        #region - UpdateShape -

        /// <summary>
        /// Update the shape of the specified composite(s).
        /// </summary>
        ArchestrAResult UpdateShape(string securityToken, UpdateShapeDataCollection shapeData, string locale, out Guid operationId);

        /// <summary>
        /// Begins an asynchronous implementation of the UpdateShape method
        /// </summary>
        IAsyncResult BeginUpdateShape(string securityToken, UpdateShapeDataCollection shapeData, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        /// Ends an asynchronous implementation of the UpdateShape method.
        /// </summary>
        ArchestrAResult EndUpdateShape(IAsyncResult result, out Guid operationId);

        #endregion

        #region - RenameShape -

        /// <summary>
        /// Rename shape(s) of the specified composite(s).
        /// </summary>
        ArchestrAResult RenameShape(string securityToken,
                                     RenameShapeDataCollection shapeData,
                                     string locale,
                                     out Guid operationId);


        /// <summary>
        /// Begins an asynchronous implementation of the RenameShape method
        /// </summary>
        IAsyncResult BeginRenameShape(string securityToken,
                                       RenameShapeDataCollection shapeData,
                                       string locale,
                                       AsyncCallback callback,
                                       Object asyncState);

        /// <summary>
        /// Ends an asynchronous implementation of the RenameShape method.
        /// </summary>
        ArchestrAResult EndRenameShape(IAsyncResult result, out Guid operationId);

        #endregion

        #region - GetAddShapeDetail -

        /// <summary>
        ///     The GetAddShapeDetail method retrieves add shape detail for an asynchronous add shape operation.
        /// </summary>
        ArchestrAResult GetAddShapeDetail(Guid operationId, string locale, out AddShapeStatus status);

        /// <summary>
        ///     Begins an asynchronous implementation of the GetAddShapeDetail method.
        /// </summary>
        IAsyncResult BeginGetAddShapeDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the GetAddShapeDetail method.
        /// </summary>
        ArchestrAResult EndGetAddShapeDetail(IAsyncResult result, out AddShapeStatus status);

        #endregion

        #region - GetRemoveShapeDetail -
        /// <summary>
        ///     The GetRemoveShapeDetail method retrieves remove shape detail for an asynchronous remove shape operation.
        /// </summary>
        ArchestrAResult GetRemoveShapeDetail(Guid operationId, string locale, out RemoveShapeStatus status);

        /// <summary>
        ///     Begins an asynchronous implementation of the GetRemoveShapeDetail method.
        /// </summary>
        IAsyncResult BeginGetRemoveShapeDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the GetRemoveShapeDetail method.
        /// </summary>
        ArchestrAResult EndGetRemoveShapeDetail(IAsyncResult result, out RemoveShapeStatus status);

        #endregion

        #region - GetUpdateShapeDetail -
        /// <summary>
        ///     The GetUpdateShapeDetail method retrieves update shape detail for an asynchronous update shape operation.
        /// </summary>
        ArchestrAResult GetUpdateShapeDetail(Guid operationId, string locale, out UpdateShapeStatus status);

        /// <summary>
        ///     Begins an asynchronous implementation of the GetUpdateShapeDetail method.
        /// </summary>
        IAsyncResult BeginGetUpdateShapeDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        ///     Ends an asynchronous implementation of the GetUpdateShapeDetail method.
        /// </summary>
        ArchestrAResult EndGetUpdateShapeDetail(IAsyncResult result, out UpdateShapeStatus status);

        #endregion

        #region - GetRenameShapeDetail -

        /// <summary>
        /// The GetRenameShapeDetail method retrieves rename shape status information for an
        /// asynchronous rename shape operation.
        /// </summary>
        ArchestrAResult GetRenameShapeDetail(Guid operationId,
                                              string locale,
                                              out RenameShapeStatus status);

        /// <summary>
        /// Begins an asynchronous implementation of the GetRenameShapeDetail method.
        /// </summary>
        IAsyncResult BeginGetRenameShapeDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        /// Ends an asynchronous implementation of the GetRenameShapeDetail method.
        /// </summary>
        ArchestrAResult EndGetRenameShapeDetail(IAsyncResult result, out RenameShapeStatus status);

        #endregion

        #endregion
    }
}
