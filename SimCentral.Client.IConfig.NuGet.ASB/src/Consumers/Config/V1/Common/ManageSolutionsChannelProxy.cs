namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Common
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.Security;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Common;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts;
    using Base.V3.Common;
    using Base.V3.Contracts;
    using Common;
    using Config.V1.Common;
    using Config.V1.Contracts;
    using SOAP.Common.Properties;

    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class ManageSolutionsChannelProxy : ArchestrAServiceChannelProxyBase<IManageSolutions>, IManageSolutions, IArchestrAService, IManageSolutionsProxy, IArchestrAServiceProxy
    {
        public ManageSolutionsChannelProxy(string solutionName, string securityToken, CryptographicConfiguration cryptographicConfiguration)
            : base(solutionName, securityToken, cryptographicConfiguration)
        {
        }

        public ManageSolutionsChannelProxy(string solutionName, string securityToken, Binding binding, EndpointAddress remoteAddress, CryptographicConfiguration cryptographicConfiguration = null)
            : base(solutionName, securityToken, binding, remoteAddress, cryptographicConfiguration)
        {
        }

        //**************************************************************************************************
        /// <summary>
        /// Cancels the specified operation.
        /// </summary>
        /// <param name="request">CancelOperationRequest.</param>
        /// <returns>CancelOperationResponse.</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CancelOperationResponse IManageSolutions.CancelOperation(CancelOperationRequest request)
        {
            return (Channel.CancelOperation(request));
        }

        //**************************************************************************************************
        /// <summary>
        /// Cancels the specified operation.
        /// </summary>
        /// <param name="securityToken">The security token supplied at login.</param>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            CancelOperationRequest request = new CancelOperationRequest(securityToken, operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);
            CancelOperationResponse response = ((IManageSolutions)this).CancelOperation(request);

            if (SystemAuthentication.IsValidResponse(response))
            {
                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to cancel the specified operation.
        /// </summary>
        /// <param name="request">CancelOperationRequest.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndCancelOperation() will be methhod that completes the request. The EndCancelOperation method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageSolutions.BeginCancelOperation(CancelOperationRequest request, AsyncCallback callback, object asyncState)
        {
            return (Channel.BeginCancelOperation(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to cancel the specified operation.
        /// </summary>
        /// <param name="securityToken">The security token supplied at login.</param>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndCancelOperation() will be methhod that completes the request. The EndCancelOperation method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        public IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            CancelOperationRequest request = new CancelOperationRequest(securityToken, operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);

            return (((IManageSolutions)this).BeginCancelOperation(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous cancel request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginCancelOperation() call.</param>
        /// <returns>CancelOperationResponse</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CancelOperationResponse IManageSolutions.EndCancelOperation(IAsyncResult result)
        {
            return (Channel.EndCancelOperation(result));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous cancel request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginCancelOperation() call.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult EndCancelOperation(IAsyncResult result)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            CancelOperationResponse response = ((IManageSolutions)this).EndCancelOperation(result);

            if (SystemAuthentication.IsValidResponse(response))
            {
                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Gets the specified operation.
        /// </summary>
        /// <param name="request">GetOperationSummaryRequest.</param>
        /// <returns>GetOperationSummaryResponse.</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOperationSummaryResponse IManageSolutions.GetOperationSummary(GetOperationSummaryRequest request)
        {
            return (Channel.GetOperationSummary(request));
        }

        //**************************************************************************************************
        /// <summary>
        /// Gets the specified operation.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="status">The status of the operation. This value is only valid of the response did not contain any errors).</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            GetOperationSummaryRequest request = new GetOperationSummaryRequest(operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);
            GetOperationSummaryResponse response = ((IManageSolutions)this).GetOperationSummary(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                status = response.Status;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to retrieve operation details.
        /// </summary>
        /// <param name="request">GetOperationSummaryRequest.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndGetOperationSummary() will be methhod that completes the request. The EndGetOperationSummary method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageSolutions.BeginGetOperationSummary(GetOperationSummaryRequest request, AsyncCallback callback, object asyncState)
        {
            return (Channel.BeginGetOperationSummary(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to retrieve operation details.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndGetOperationSummary() will be methhod that completes the request. The EndGetOperationSummary method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        public IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            GetOperationSummaryRequest request = new GetOperationSummaryRequest(operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);

            return (((IManageSolutions)this).BeginGetOperationSummary(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous get operation request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginGetOperationSummary() call.</param>
        /// <returns>GetOperationSummaryResponse</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetOperationSummaryResponse IManageSolutions.EndGetOperationSummary(IAsyncResult result)
        {
            return (Channel.EndGetOperationSummary(result));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous get operation request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginGetOperationSummary() call.</param>
        /// <param name="status">The status of the operation. This value is only valid of the response did not contain any errors).</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            GetOperationSummaryResponse response = ((IManageSolutions)this).EndGetOperationSummary(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                status = response.Status;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Starts the backup process.
        /// </summary>
        /// <param name="request">BackupRequest.</param>
        /// <returns>BackupResponse.</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        BackupResponse IManageSolutions.Backup(BackupRequest request)
        {
            return (Channel.Backup(request));
        }

        //**************************************************************************************************
        /// <summary>
        /// Starts the backup process.
        /// </summary>
        /// <param name="securityToken">The security token supplied at login.</param>
        /// <param name="filePath">The full path of the backup file to create.</param>
        /// <param name="options">Backup options.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="operationId">The id of the operation.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult Backup(string securityToken, string filePath, NamedValueCollection options, string locale, out Guid operationId)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            BackupRequest request = new BackupRequest(securityToken, filePath, options, locale);
            SystemAuthentication.Sign(request, ConnectionId);
            BackupResponse response = ((IManageSolutions)this).Backup(request);

            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(response))
            {
                operationId = response.OperationId;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to start the backup process.
        /// </summary>
        /// <param name="request">BackupRequest.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndBackup() will be methhod that completes the request. The EndBackup method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageSolutions.BeginBackup(BackupRequest request, AsyncCallback callback, object asyncState)
        {
            return (Channel.BeginBackup(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to start the backup process.
        /// </summary>
        /// <param name="securityToken">The security token supplied at login.</param>
        /// <param name="filePath">The full path of the backup file to create.</param>
        /// <param name="options">Backup options.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndBackup() will be methhod that completes the request. The EndBackup method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        public IAsyncResult BeginBackup(string securityToken, string filePath, NamedValueCollection options, string locale, AsyncCallback callback, object asyncState)
        {
            BackupRequest request = new BackupRequest(securityToken, filePath, options, locale);
            SystemAuthentication.Sign(request, ConnectionId);

            return (((IManageSolutions)this).BeginBackup(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous start backup request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginBackup() call.</param>
        /// <returns>BackupResponse</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        BackupResponse IManageSolutions.EndBackup(IAsyncResult result)
        {
            return (Channel.EndBackup(result));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous start backup request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginBackup() call.</param>
        /// <param name="operationId">The id of the operation.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult EndBackup(IAsyncResult result, out Guid operationId)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            BackupResponse response = ((IManageSolutions)this).EndBackup(result);

            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(response))
            {
                operationId = response.OperationId;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Starts the restore process.
        /// </summary>
        /// <param name="request">RestoreRequest.</param>
        /// <returns>RestoreResponse.</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RestoreResponse IManageSolutions.Restore(RestoreRequest request)
        {
            return (Channel.Restore(request));
        }

        //**************************************************************************************************
        /// <summary>
        /// Starts the restore process.
        /// </summary>
        /// <param name="securityToken">The security token supplied at login.</param>
        /// <param name="filePath">The full path of the backup file.</param>
        /// <param name="options">Restore options.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="operationId">The id of the operation.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult Restore(string securityToken, string filePath, NamedValueCollection options, string locale, out Guid operationId)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            RestoreRequest request = new RestoreRequest(securityToken, filePath, options, locale);
            SystemAuthentication.Sign(request, ConnectionId);
            RestoreResponse response = ((IManageSolutions)this).Restore(request);

            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(response))
            {
                operationId = response.OperationId;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to start the restore process.
        /// </summary>
        /// <param name="request">RestoreRequest.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndRestore() will be methhod that completes the request. The EndRestore method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageSolutions.BeginRestore(RestoreRequest request, AsyncCallback callback, object asyncState)
        {
            return (Channel.BeginRestore(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to start the restore process.
        /// </summary>
        /// <param name="securityToken">The security token supplied at login.</param>
        /// <param name="filePath">The full path of the backup file.</param>
        /// <param name="options">Restore options.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndRestore() will be methhod that completes the request. The EndRestore method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        public IAsyncResult BeginRestore(string securityToken, string filePath, NamedValueCollection options, string locale, AsyncCallback callback, object asyncState)
        {
            RestoreRequest request = new RestoreRequest(securityToken, filePath, options, locale);
            SystemAuthentication.Sign(request, ConnectionId);

            return (((IManageSolutions)this).BeginRestore(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous restore request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginRestore() call.</param>
        /// <returns>RestoreResponse</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RestoreResponse IManageSolutions.EndRestore(IAsyncResult result)
        {
            return (Channel.EndRestore(result));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous restore process request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginRestore() call.</param>
        /// <param name="operationId">The id of the operation.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult EndRestore(IAsyncResult result, out Guid operationId)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            RestoreResponse response = ((IManageSolutions)this).EndRestore(result);

            operationId = Guid.Empty;

            if (SystemAuthentication.IsValidResponse(response))
            {
                operationId = response.OperationId;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Gets details about a backup operation.
        /// </summary>
        /// <param name="request">GetBackupDetailsRequest.</param>
        /// <returns>GetBackupDetailsResponse.</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetBackupDetailsResponse IManageSolutions.GetBackupDetails(GetBackupDetailsRequest request)
        {
            return (Channel.GetBackupDetails(request));
        }

        //**************************************************************************************************
        /// <summary>
        /// Gets details about a backup operation.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="status">The status of the backup.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult GetBackupDetails(Guid operationId, string locale, out BackupStatus status)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            GetBackupDetailsRequest request = new GetBackupDetailsRequest(operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);
            GetBackupDetailsResponse response = ((IManageSolutions)this).GetBackupDetails(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                status = response.Status;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to retrieve backup details.
        /// </summary>
        /// <param name="request">GetBackupDetailsRequest.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndGetBackupDetails() will be methhod that completes the request. The EndGetBackupDetails method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageSolutions.BeginGetBackupDetails(GetBackupDetailsRequest request, AsyncCallback callback, object asyncState)
        {
            return (Channel.BeginGetBackupDetails(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to retrieve backup details.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndGetBackupDetails() will be methhod that completes the request. The EndGetBackupDetails method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        public IAsyncResult BeginGetBackupDetails(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            GetBackupDetailsRequest request = new GetBackupDetailsRequest(operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);

            return (((IManageSolutions)this).BeginGetBackupDetails(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous get backup details request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginGetBackupDetails() call.</param>
        /// <returns>GetBackupDetailsResponse</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetBackupDetailsResponse IManageSolutions.EndGetBackupDetails(IAsyncResult result)
        {
            return (Channel.EndGetBackupDetails(result));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous get backup details request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginGetBackupDetails() call.</param>
        /// <param name="status">The status of the backup.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult EndGetBackupDetails(IAsyncResult result, out BackupStatus status)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            GetBackupDetailsResponse response = ((IManageSolutions)this).EndGetBackupDetails(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                status = response.Status;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Gets details about a restore operation.
        /// </summary>
        /// <param name="request">GetRestoreDetailsRequest.</param>
        /// <returns>GetRestoreDetailsResponse.</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRestoreDetailsResponse IManageSolutions.GetRestoreDetails(GetRestoreDetailsRequest request)
        {
            return (Channel.GetRestoreDetails(request));
        }

        //**************************************************************************************************
        /// <summary>
        /// Gets details about a restore operation.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="status">The status of the restore.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult GetRestoreDetails(Guid operationId, string locale, out RestoreStatus status)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            GetRestoreDetailsRequest request = new GetRestoreDetailsRequest(operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);
            GetRestoreDetailsResponse response = ((IManageSolutions)this).GetRestoreDetails(request);

            status = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                status = response.Status;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to retrieve restore details.
        /// </summary>
        /// <param name="request">GetRestoreDetailsRequest.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndGetRestoreDetails() will be methhod that completes the request. The EndGetRestoreDetails method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult IManageSolutions.BeginGetRestoreDetails(GetRestoreDetailsRequest request, AsyncCallback callback, object asyncState)
        {
            return (Channel.BeginGetRestoreDetails(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Begins an asynchronous operation to retrieve restore details.
        /// </summary>
        /// <param name="operationId">The id of the operation.</param>
        /// <param name="locale">The locale that includes the culture identifier and sort order identifier.</param>
        /// <param name="callback">User defined callback to be executed upon completion.</param>
        /// <param name="asyncState">User defined state object which will be contained in the IAsyncResult parameter of the call back.</param>
        /// <returns>IAsyncResult object that may be use to track the asynchronous operation.</returns>
        /// <remarks>EndManageSolutionsChannel.EndGetRestoreDetails() will be methhod that completes the request. The EndGetRestoreDetails method may
        /// be called within the callback function specified or when the asynchronous operation has completed.</remarks>
        //**************************************************************************************************

        public IAsyncResult BeginGetRestoreDetails(Guid operationId, string locale, AsyncCallback callback, object asyncState)
        {
            GetRestoreDetailsRequest request = new GetRestoreDetailsRequest(operationId, locale);
            SystemAuthentication.Sign(request, ConnectionId);

            return (((IManageSolutions)this).BeginGetRestoreDetails(request, callback, asyncState));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous get restore details request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginGetRestoreDetails() call.</param>
        /// <returns>GetRestoreDetailsResponse</returns>
        //**************************************************************************************************

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRestoreDetailsResponse IManageSolutions.EndGetRestoreDetails(IAsyncResult result)
        {
            return (Channel.EndGetRestoreDetails(result));
        }

        //**************************************************************************************************
        /// <summary>
        /// Handles the end of the asynchronous get restore details request.
        /// </summary>
        /// <param name="result">IAsyncResult object returned from an BeginGetRestoreDetails() call.</param>
        /// <param name="status">The status of the restore.</param>
        /// <returns>Result.</returns>
        //**************************************************************************************************

        public ArchestrAResult EndGetRestoreDetails(IAsyncResult result, out RestoreStatus status)
        {
            ArchestrAResult errors = ArchestrAResult.Create(null);

            GetRestoreDetailsResponse response = ((IManageSolutions)this).EndGetRestoreDetails(result);

            status = null;

            if (SystemAuthentication.IsValidResponse(response))
            {
                status = response.Status;

                errors.Concatenate(response.Result);
            }
            else
            {
                errors.AddErrorMessage(Resources.ResourceManager.GetString("InvalidResponse"));
            }

            return (errors);
        }
    }
}
