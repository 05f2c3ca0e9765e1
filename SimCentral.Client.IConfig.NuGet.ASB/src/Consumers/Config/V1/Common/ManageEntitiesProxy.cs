namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    /// <summary>
    /// <para>
    /// The <see cref="ManageEntitiesProxy"/> class implements the <see cref="SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IManageEntitiesProxy"/> interface.
    /// </para>
    /// </summary>
    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class ManageEntitiesProxy : ArchestrAServiceProxyBase, SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts.IManageEntitiesProxy
    {
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        public ManageEntitiesProxy() : 
                base(typeof(ManageEntitiesChannelProxy))
        {
        }
        
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        /// <param name="solutionName"><para>The solution name.</para></param>
        /// <param name="securityToken"><para>The security token.</para></param>
        /// <param name="cryptographicConfiguration"><para>The cryptographic configuration to be used when signing requests or validating responses from the service.
        /// If this value is not supplied then the default configuration will be used.</para></param>
        public ManageEntitiesProxy(
                string solutionName, 
                string securityToken, 
                CryptographicConfiguration cryptographicConfiguration) : 
                base(typeof(ManageEntitiesChannelProxy), solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        /// <param name="innerProxy"><para>The inner proxy.</para></param>
        public ManageEntitiesProxy(ManageEntitiesChannelProxy innerProxy) : 
                base(innerProxy)
        {
        }
        
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        /// <param name="endpointConfigurationName"><para>The name of the service model endpoint that defines the service for this instance.</para></param>
        /// <param name="solutionName"><para>The solution name.</para></param>
        /// <param name="securityToken"><para>The security token.</para></param>
        /// <param name="cryptographicConfiguration"><para>The cryptographic configuration to be used when signing requests or validating responses from the service.
        /// If this value is not supplied then the default configuration will be used.</para></param>
        public ManageEntitiesProxy(
                string endpointConfigurationName, 
                string solutionName, 
                string securityToken, 
                CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntitiesChannelProxy), endpointConfigurationName, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        /// <param name="endpointConfigurationName"><para>The name of the service model endpoint that defines the service for this instance.</para></param>
        /// <param name="remoteAddress"><para>The remote address.</para></param>
        /// <param name="solutionName"><para>The solution name.</para></param>
        /// <param name="securityToken"><para>The security token.</para></param>
        /// <param name="cryptographicConfiguration"><para>The cryptographic configuration to be used when signing requests or validating responses from the service.
        /// If this value is not supplied then the default configuration will be used.</para></param>
        public ManageEntitiesProxy(
                string endpointConfigurationName, 
                string remoteAddress, 
                string solutionName, 
                string securityToken, 
                CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntitiesChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        /// <param name="endpointConfigurationName"><para>The name of the service model endpoint that defines the service for this instance.</para></param>
        /// <param name="remoteAddress"><para>The remote address.</para></param>
        /// <param name="solutionName"><para>The solution name.</para></param>
        /// <param name="securityToken"><para>The security token.</para></param>
        /// <param name="cryptographicConfiguration"><para>The cryptographic configuration to be used when signing requests or validating responses from the service.
        /// If this value is not supplied then the default configuration will be used.</para></param>
        public ManageEntitiesProxy(
                string endpointConfigurationName, 
                EndpointAddress remoteAddress, 
                string solutionName, 
                string securityToken, 
                CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntitiesChannelProxy), endpointConfigurationName, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        /// <summary>
        /// <para>
        /// Initializes a new instance of <see cref="ManageEntitiesProxy"/> class.
        /// </para>
        /// </summary>
        /// <param name="binding"><para>The binding to be used.</para></param>
        /// <param name="remoteAddress"><para>The remote address.</para></param>
        /// <param name="solutionName"><para>The solution name.</para></param>
        /// <param name="securityToken"><para>The security token.</para></param>
        /// <param name="cryptographicConfiguration"><para>The cryptographic configuration to be used when signing requests or validating responses from the service.
        /// If this value is not supplied then the default configuration will be used.</para></param>
        public ManageEntitiesProxy(
                Binding binding, 
                EndpointAddress remoteAddress, 
                string solutionName, 
                string securityToken, 
                CryptographicConfiguration cryptographicConfiguration = null) : 
                base(typeof(ManageEntitiesChannelProxy), binding, remoteAddress, solutionName, securityToken, cryptographicConfiguration)
        {
        }
        
        /// <summary>
        /// <para>
        /// Gets the inner proxy.  This is used by the service host factory to override inner proxy creation.
        /// </para>
        /// </summary>
        public ManageEntitiesChannelProxy InnerProxy
        {
            get
            {
                return (innerProxyField as ManageEntitiesChannelProxy);
            }
        }
        
        /// <summary>
        /// <para>
        /// Cancels a pending or in-process Manage Entities operation.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation to cancel.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult CancelOperation(string securityToken, System.Guid operationId, string locale)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            result.Concatenate(InnerProxy.CancelOperation(securityToken, operationId, locale));
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the CancelOperation method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation to cancel.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginCancelOperation(string securityToken, System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginCancelOperation(securityToken, operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the CancelOperation method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginCancelOperation method.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndCancelOperation(System.IAsyncResult result)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            returnValue.Concatenate(InnerProxy.EndCancelOperation(result));
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets a summary of the specified operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>Provides a summary of the current status of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetOperationSummary(System.Guid operationId, string locale, out OperationSummary status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary statusValue;
            result.Concatenate(InnerProxy.GetOperationSummary(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetOperationSummary method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetOperationSummary(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetOperationSummary(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetOperationSummary method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetOperationSummary method.</para></param>
        /// <param name="status"><para>Provides a summary of the current status of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetOperationSummary(System.IAsyncResult result, out OperationSummary status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data.OperationSummary statusValue;
            returnValue.Concatenate(InnerProxy.EndGetOperationSummary(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Creates the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityData"/> containing the details of the entities to be created.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult CreateEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.CreateEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the CreateEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityData"/> containing the details of the entities to be created.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginCreateEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginCreateEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the CreateEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginCreateEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndCreateEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndCreateEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Duplicates the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityData"/> containing the details of the entities to be duplicated.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult DuplicateEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.DuplicateEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the DuplicateEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityData"/> containing the details of the entities to be duplicated.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginDuplicateEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginDuplicateEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the DuplicateEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginDuplicateEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndDuplicateEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndDuplicateEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Renames the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityData"/> containing the details of the entities to be renamed.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult RenameEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.RenameEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the RenameEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityData"/> containing the details of the entities to be renamed.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginRenameEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginRenameEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the RenameEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginRenameEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndRenameEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndRenameEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Checks out the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityData"/> containing the details of the entities to be checked out.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult CheckOutEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.CheckOutEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the CheckOutEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityData"/> containing the details of the entities to be checked out.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginCheckOutEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginCheckOutEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the CheckOutEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginCheckOutEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndCheckOutEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndCheckOutEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Undoes check out of the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityData"/> containing the details of the entities to be checked in.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult UndoCheckOutEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.UndoCheckOutEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the UndoCheckOutEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityData"/> containing the details of the entities to be checked in.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginUndoCheckOutEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginUndoCheckOutEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the UndoCheckOutEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginUndoCheckOutEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndUndoCheckOutEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndUndoCheckOutEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Checks in the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityData"/> containing the details of the entities to be checked in.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult CheckInEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.CheckInEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the CheckInEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityData"/> containing the details of the entities to be checked in.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginCheckInEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginCheckInEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the CheckInEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginCheckInEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndCheckInEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndCheckInEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Deletes the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityData"/> containing the details of the entities to be deleted.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult DeleteEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityDataCollection entityData, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.DeleteEntities(securityToken, entityData, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the DeleteEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="entityData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityData"/> containing the details of the entities to be deleted.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginDeleteEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityDataCollection entityData, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginDeleteEntities(securityToken, entityData, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the DeleteEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginDeleteEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndDeleteEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndDeleteEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Imports the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="importFilePaths"><para>A <see cref="SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection"/> containing the full path and filename of the file, or a collection of such files, to be imported.</para></param>
        /// <param name="options"><para>A collection of <see cref="NamedValue"/> each defining a Manage Entities option.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult ImportEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection importFilePaths, NamedValueCollection options, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.ImportEntities(securityToken, importFilePaths, options, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the ImportEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="importFilePaths"><para>A <see cref="SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection"/> containing the full path and filename of the file, or a collection of such files, to be imported.</para></param>
        /// <param name="options"><para>A collection of <see cref="NamedValue"/> each defining a Manage Entities option.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginImportEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Common.Collections.StringCollection importFilePaths, NamedValueCollection options, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginImportEntities(securityToken, importFilePaths, options, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the ImportEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginImportEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndImportEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndImportEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Exports the specified entities.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="exportData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityData"/> defining the entities to be exported.</para></param>
        /// <param name="exportFilePath"><para>The full path and filename of the export XML file.</para></param>
        /// <param name="options"><para>A collection of <see cref="NamedValue"/> each defining a Manage Entities option.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult ExportEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, out System.Guid operationId)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            System.Guid operationIdValue;
            result.Concatenate(InnerProxy.ExportEntities(securityToken, exportData, exportFilePath, options, locale, out operationIdValue));
            operationId = operationIdValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the ExportEntities method.
        /// </para>
        /// </summary>
        /// <param name="securityToken"><para>The security token obtained from user authentication services.</para></param>
        /// <param name="exportData"><para>A collection of <see cref="SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityData"/> defining the entities to be exported.</para></param>
        /// <param name="exportFilePath"><para>The full path and filename of the export XML file.</para></param>
        /// <param name="options"><para>A collection of <see cref="NamedValue"/> each defining a Manage Entities option.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginExportEntities(string securityToken, SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginExportEntities(securityToken, exportData, exportFilePath, options, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the ExportEntities method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginExportEntities method.</para></param>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndExportEntities(System.IAsyncResult result, out System.Guid operationId)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            System.Guid operationIdValue;
            returnValue.Concatenate(InnerProxy.EndExportEntities(result, out operationIdValue));
            operationId = operationIdValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Create Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Create Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetCreateEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetCreateEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetCreateEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetCreateEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetCreateEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetCreateEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetCreateEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Create Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetCreateEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CreateEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetCreateEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Rename Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Rename Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetRenameEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetRenameEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetRenameEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetRenameEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetRenameEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetRenameEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetRenameEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Rename Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetRenameEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.RenameEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetRenameEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Check Out Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Check Out Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetCheckOutEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetCheckOutEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetCheckOutEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetCheckOutEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetCheckOutEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetCheckOutEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetCheckOutEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Check Out Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetCheckOutEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckOutEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetCheckOutEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Undo Check Out Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Undo Check Out Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetUndoCheckOutEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetUndoCheckOutEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetUndoCheckOutEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetUndoCheckOutEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetUndoCheckOutEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetUndoCheckOutEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetUndoCheckOutEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Undo Check Out Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetUndoCheckOutEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.UndoCheckOutEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetUndoCheckOutEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Check In Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Check In Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetCheckInEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetCheckInEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetCheckInEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetCheckInEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetCheckInEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetCheckInEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetCheckInEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Check In Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetCheckInEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.CheckInEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetCheckInEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Delete Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Delete Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetDeleteEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetDeleteEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetDeleteEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetDeleteEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetDeleteEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetDeleteEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetDeleteEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Delete Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetDeleteEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DeleteEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetDeleteEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Import Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Import Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetImportEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ImportEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ImportEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetImportEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetImportEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetImportEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetImportEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetImportEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetImportEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Import Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetImportEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ImportEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ImportEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetImportEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Export Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Export Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetExportEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetExportEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetExportEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetExportEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetExportEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetExportEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetExportEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Export Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetExportEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ExportEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetExportEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
        
        /// <summary>
        /// <para>
        /// Gets detailed information about the Duplicate Entities operation.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="status"><para>The current status of the Duplicate Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult GetDuplicateEntitiesDetail(System.Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityStatus status)
        {
            ArchestrAResult result = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityStatus statusValue;
            result.Concatenate(InnerProxy.GetDuplicateEntitiesDetail(operationId, locale, out statusValue));
            status = statusValue;
            return result;
        }
        
        /// <summary>
        /// <para>
        /// Initiates a call to the GetDuplicateEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="operationId"><para>The guid identifier of the operation.</para></param>
        /// <param name="locale"><para>The client locale.</para></param>
        /// <param name="callback"><para>A method to be called when the operation is completed.</para></param>
        /// <param name="asyncState"><para>A user defined value that will be passed to the completion callback.</para></param>
        /// <returns><para>An <see cref="IAsyncResult"/> instance that can be used to check the status of the asynchronous operation.</para></returns>
        public System.IAsyncResult BeginGetDuplicateEntitiesDetail(System.Guid operationId, string locale, System.AsyncCallback callback, object asyncState)
        {
            return InnerProxy.BeginGetDuplicateEntitiesDetail(operationId, locale, callback, asyncState);
        }
        
        /// <summary>
        /// <para>
        /// Completes an asynchronous call to the GetDuplicateEntitiesDetail method.
        /// </para>
        /// </summary>
        /// <param name="result"><para>The result from the asynchronous call to the BeginGetDuplicateEntitiesDetail method.</para></param>
        /// <param name="status"><para>The current status of the Duplicate Entities operation.</para></param>
        /// <returns><para>An <see cref="ArchestrAResult"/> instance containing information about the outcome of the operation.</para></returns>
        public ArchestrAResult EndGetDuplicateEntitiesDetail(System.IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityStatus status)
        {
            ArchestrAResult returnValue = ArchestrAResult.Create();
            SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.DuplicateEntityStatus statusValue;
            returnValue.Concatenate(InnerProxy.EndGetDuplicateEntitiesDetail(result, out statusValue));
            status = statusValue;
            return returnValue;
        }
    }
}
