namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Config.V1.Common
{
    #region Using Statements
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Resources;
    using System.Security.Principal;
    using ASB.Base.V3.Data;
    using ASB.Common.Collections;
    using ASB.Config.V1.Data;
    using ASB.Services.Base.V3.Common;
    using ASB.Services.Config.V1.Contracts;
    using ASB.Services.Base.V3.Contracts;
    #endregion

    /// <summary>
    /// This class implements the ManageEntities service that runs on a ASB server. 
    /// </summary>
    /// <typeparam name="TConcrete">The type of the concrete class</typeparam>
    public abstract class ManageEntitiesImplementationBase<TConcrete>
        : ArchestrAServiceImplementationBase<IManageEntities, TConcrete>
        , IManageEntities
        , IArchestrAService
        where TConcrete : class, IManageEntities
    {
        #region IManageEntities Members
    
        /// <summary>
        /// Cancels the specified operation, if possible.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale);
            
        /// <summary>
        /// Retrieves the status of the specified operation.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The operation summary.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status);
            
        /// <summary>
        /// Creates one or more entities.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult CreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Renames one or more entities.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Checks out one or more entities from the model.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult CheckOutEntities(string securityToken, CheckOutEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Undoes the check-out of one or more entities, returning the entities to their checked-in state.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult UndoCheckOutEntities(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Checks one or more previously checked-out entities back into the model.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult CheckInEntities(string securityToken, CheckInEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Deletes one or more checked-in entities from the model.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult DeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Imports one or more entities from NConfig format files.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="importFilePaths">The import file paths.</param>
        /// <param name="options">The options.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult ImportEntities(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale, out Guid operationId);
            
        /// <summary>
        /// Exports one or more entities to the NConfig format. An operation identifier is returned, which can be
        /// used when requesting the status of the export operation in the GetExportEntitiesDetail method.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="exportData">The export data.</param>
        /// <param name="exportFilePath">The export file path.</param>
        /// <param name="options">Options specifying the export engine dependency level.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult ExportEntities(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, out Guid operationId);
            
        /// <summary>
        /// Retrieves the result of an operation to create one or more entities as requested by the CreateEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The create entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetCreateEntitiesDetail(Guid operationId, string locale, out CreateEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to rename one or more entities as requested by the RenameEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The rename entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetRenameEntitiesDetail(Guid operationId, string locale, out RenameEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to check out one or more entities as requested by the CheckOutEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The check out entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetCheckOutEntitiesDetail(Guid operationId, string locale, out CheckOutEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to undo the check out of one or more entities as requested by the UndoCheckOutEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The undo check out entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetUndoCheckOutEntitiesDetail(Guid operationId, string locale, out UndoCheckOutEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to check in one or more entities as requested by the CheckInEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The check in entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetCheckInEntitiesDetail(Guid operationId, string locale, out CheckInEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to delete one or more entities as requested by the DeleteEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The delete entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetDeleteEntitiesDetail(Guid operationId, string locale, out DeleteEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to import one or more entities as requested by the ImportEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The import entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetImportEntitiesDetail(Guid operationId, string locale, out ImportEntityStatus status);
            
        /// <summary>
        /// Retrieves the result of an operation to export one or more entities as requested by the ExportEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The export entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetExportEntitiesDetail(Guid operationId, string locale, out ExportEntityStatus status);
            
        /// <summary>
        /// Duplicates one or more entities.
        /// </summary>
        /// <param name="securityToken">The authentication token.</param>
        /// <param name="entityData">The entity data.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="operationId">The operation identifier.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult DuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, out Guid operationId);
            
        /// <summary>
        /// Retrieves the result of an operation to duplicate one or more entities as requested by the DuplicateEntities method.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="locale">The locale.</param>
        /// <param name="status">The duplicate entities status.</param>
        /// <returns>ArchestrAResult</returns>
        public abstract ArchestrAResult GetDuplicateEntitiesDetail(Guid operationId, string locale, out DuplicateEntityStatus status);
            
        /// <summary>
        /// Cancels the specified operation, if possible.
        /// </summary>
        /// <param name="request">he cancel operation request</param>
        /// <returns>CancelOperationResponse</returns>
        CancelOperationResponse IManageEntities.CancelOperation(CancelOperationRequest request)
        {
            // Every contract entry point below follows the same order: create an empty result,
            // build the response with default payload values, validate, record the connection,
            // delegate to the abstract overload, merge its result, then sign. This result starts
            // empty, so a valid request whose implementation reports nothing leaves the response
            // with no errors.
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // The cancel response carries only the result, with no operation id or status, so
            // success or failure of the cancel is told to the caller only through the messages
            // merged into this result.
            CancelOperationResponse response = new CancelOperationResponse(errors);
            
            // When validation fails, the abstract CancelOperation is never called, ConnectionId
            // keeps whatever value an earlier request left in it, and the response goes back
            // unsigned.
            if (SystemAuthentication.IsValidRequest(request))
            {
                // ConnectionId is set before delegating so the concrete implementation can read it
                // during the call, and so the same value is used for signing below. It is stored
                // on the instance rather than passed as an argument, so it holds the value from
                // the most recent valid request.
                this.ConnectionId = request.MessageInformation.ConnectionId;

                // Concatenate merges the implementation's messages into the result the response
                // was built with, instead of replacing it; anything already in that result is
                // kept.
                errors.Concatenate(this.CancelOperation(request.SecurityToken, request.OperationId, request.Locale));

                // Signing happens only on the valid path and only after the implementation has
                // run, so the response is signed in its final form.
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                // The error text is looked up by the resource key "InvalidRequest" in the shared
                // resources. ResourceManager.GetString returns null when the key is missing, so a
                // missing resource entry yields a null message, not an exception.
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            // The same response instance is returned on both paths; on the invalid path it is
            // unsigned and carries only the error message.
            return response;
        }
        
        /// <summary>
        /// Retrieves the status of the specified operation.
        /// </summary>
        /// <param name="request">he get operation summary request</param>
        /// <returns>GetOperationSummaryResponse</returns>
        GetOperationSummaryResponse IManageEntities.GetOperationSummary(GetOperationSummaryRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Status starts as null and stays null when validation fails, so callers must check
            // the result before reading Status.
            GetOperationSummaryResponse response = new GetOperationSummaryResponse(errors, null);
            
            // GetOperationSummary takes no security token; the request passes this check and then
            // goes to the implementation with only the operation id and locale.
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                OperationSummary status;
                // The C# rules for out parameters force the implementation to assign status before
                // it returns normally, so the line below always copies a defined value, even if
                // that value is null.
                errors.Concatenate(this.GetOperationSummary(request.OperationId, request.Locale, out status));
                // Status is set before signing, so the signature is applied to the response with
                // its payload already in place.
                response.Status = status;

                // Kept after the Status assignment; swapping the two would sign a response whose
                // Status is still null.
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Creates one or more entities.
        /// </summary>
        /// <param name="request">he create entities request</param>
        /// <returns>CreateEntitiesResponse</returns>
        CreateEntitiesResponse IManageEntities.CreateEntities(CreateEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // OperationId starts as Guid.Empty and stays so on the invalid path. The caller can
            // tell no operation was started from Guid.Empty together with the error in the result.
            CreateEntitiesResponse response = new CreateEntitiesResponse(errors, Guid.Empty);
            
            // Only validated requests reach CreateEntities; invalid ones never start an operation,
            // so no id is issued for them.
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // The security token, entity data and locale are passed on as received. Any checks
                // on their content, including a null or empty collection, happen in the concrete
                // implementation.
                errors.Concatenate(this.CreateEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                // The id is copied even when the merged result holds errors, so a failed create
                // can still return whatever non-empty id the implementation chose to assign.
                response.OperationId = operationId;

                // Signing follows the OperationId assignment so the id is in place before the
                // response is signed.
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Renames one or more entities.
        /// </summary>
        /// <param name="request">he rename entities request</param>
        /// <returns>RenameEntitiesResponse</returns>
        RenameEntitiesResponse IManageEntities.RenameEntities(RenameEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // As with create, Guid.Empty here marks a rename that was never started because the
            // request failed validation.
            RenameEntitiesResponse response = new RenameEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // Rename data goes to the implementation unchanged; this wrapper adds no check of
                // its own on names or duplicates.
                errors.Concatenate(this.RenameEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                // Copied unconditionally after the call; a caller should read the result's errors
                // rather than rely on the id alone to judge success.
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Checks out one or more entities from the model.
        /// </summary>
        /// <param name="request">he check out entities request</param>
        /// <returns>CheckOutEntitiesResponse</returns>
        CheckOutEntitiesResponse IManageEntities.CheckOutEntities(CheckOutEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // The default Guid.Empty is what an invalid check-out request returns as its operation
            // id.
            CheckOutEntitiesResponse response = new CheckOutEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // The implementation receives the token from the request body; this wrapper does
                // not inspect or alter it.
                errors.Concatenate(this.CheckOutEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                // Assigned before signing, as in every operation-starting method here.
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Undoes the check-out of one or more entities, returning the entities to their checked-in state.
        /// </summary>
        /// <param name="request">he undo check out entities request</param>
        /// <returns>UndoCheckOutEntitiesResponse</returns>
        UndoCheckOutEntitiesResponse IManageEntities.UndoCheckOutEntities(UndoCheckOutEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Undo check-out follows the same shape as check-out: Guid.Empty by default, replaced
            // only on the valid path.
            UndoCheckOutEntitiesResponse response = new UndoCheckOutEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // Whatever messages the implementation returns, such as entities not in a
                // checked-out state, are merged into this result rather than raised as exceptions
                // by this wrapper.
                errors.Concatenate(this.UndoCheckOutEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Checks one or more previously checked-out entities back into the model.
        /// </summary>
        /// <param name="request">he check in entities request</param>
        /// <returns>CheckInEntitiesResponse</returns>
        CheckInEntitiesResponse IManageEntities.CheckInEntities(CheckInEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Guid.Empty remains the id returned when check-in validation fails.
            CheckInEntitiesResponse response = new CheckInEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // The implementation decides what counts as a previously checked-out entity; no
                // state is checked here.
                errors.Concatenate(this.CheckInEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Deletes one or more checked-in entities from the model.
        /// </summary>
        /// <param name="request">he delete entities request</param>
        /// <returns>DeleteEntitiesResponse</returns>
        DeleteEntitiesResponse IManageEntities.DeleteEntities(DeleteEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Delete starts with Guid.Empty, like the other operation-starting methods.
            DeleteEntitiesResponse response = new DeleteEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // Only the entity data collection is passed; rules about which entities may be
                // deleted belong to the implementation.
                errors.Concatenate(this.DeleteEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Imports one or more entities from NConfig format files.
        /// </summary>
        /// <param name="request">he import entities request</param>
        /// <returns>ImportEntitiesResponse</returns>
        ImportEntitiesResponse IManageEntities.ImportEntities(ImportEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Import starts with Guid.Empty as its operation id.
            ImportEntitiesResponse response = new ImportEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // Import differs from the other operations in taking file paths and an options
                // collection rather than entity data; both are passed on as received without
                // checks here.
                errors.Concatenate(this.ImportEntities(request.SecurityToken, request.ImportFilePaths, request.Options, request.Locale, out operationId));
                // The returned id is the handle for a later GetImportEntitiesDetail call.
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Exports one or more entities to the NConfig format. An operation identifier is returned, which can be
        /// used when requesting the status of the export operation in the GetExportEntitiesDetail method.
        /// </summary>
        /// <param name="request">he export entities request</param>
        /// <returns>ExportEntitiesResponse</returns>
        ExportEntitiesResponse IManageEntities.ExportEntities(ExportEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Export starts with Guid.Empty; on the valid path it is replaced by the id used later
            // with GetExportEntitiesDetail.
            ExportEntitiesResponse response = new ExportEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // ExportFilePath and Options are forwarded untouched; any resolution of the path
                // or of the dependency level happens in the implementation.
                errors.Concatenate(this.ExportEntities(request.SecurityToken, request.ExportData, request.ExportFilePath, request.Options, request.Locale, out operationId));
                // Set before signing so the id that the detail call will need is part of the
                // signed response.
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to create one or more entities as requested by the CreateEntities method.
        /// </summary>
        /// <param name="request">he get create entities detail request</param>
        /// <returns>GetCreateEntitiesDetailResponse</returns>
        GetCreateEntitiesDetailResponse IManageEntities.GetCreateEntitiesDetail(GetCreateEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Detail responses start with a null Status instead of an id; a null Status together
            // with an InvalidRequest message means the lookup never ran.
            GetCreateEntitiesDetailResponse response = new GetCreateEntitiesDetailResponse(errors, null);
            
            // The operation id in the request is not checked here; an unknown or Guid.Empty id
            // reaches the implementation, which decides what to report.
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                CreateEntityStatus status;
                // No security token is passed to the detail lookups, only the operation id and
                // locale.
                errors.Concatenate(this.GetCreateEntitiesDetail(request.OperationId, request.Locale, out status));
                // Copied even when the merged result holds errors, so Status may be null on a
                // valid request that named an unknown operation.
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to rename one or more entities as requested by the RenameEntities method.
        /// </summary>
        /// <param name="request">he get rename entities detail request</param>
        /// <returns>GetRenameEntitiesDetailResponse</returns>
        GetRenameEntitiesDetailResponse IManageEntities.GetRenameEntitiesDetail(GetRenameEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Null Status is the default for an invalid rename detail request.
            GetRenameEntitiesDetailResponse response = new GetRenameEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                RenameEntityStatus status;
                // The implementation alone maps the operation id to rename results.
                errors.Concatenate(this.GetRenameEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to check out one or more entities as requested by the CheckOutEntities method.
        /// </summary>
        /// <param name="request">he get check out entities detail request</param>
        /// <returns>GetCheckOutEntitiesDetailResponse</returns>
        GetCheckOutEntitiesDetailResponse IManageEntities.GetCheckOutEntitiesDetail(GetCheckOutEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Status stays null here unless validation passes.
            GetCheckOutEntitiesDetailResponse response = new GetCheckOutEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                CheckOutEntityStatus status;
                // The detail of a check-out is looked up purely by the id returned from
                // CheckOutEntities.
                errors.Concatenate(this.GetCheckOutEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to undo the check out of one or more entities as requested by the UndoCheckOutEntities method.
        /// </summary>
        /// <param name="request">he get undo check out entities detail request</param>
        /// <returns>GetUndoCheckOutEntitiesDetailResponse</returns>
        GetUndoCheckOutEntitiesDetailResponse IManageEntities.GetUndoCheckOutEntitiesDetail(GetUndoCheckOutEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Null Status marks an undo check-out detail request that failed validation.
            GetUndoCheckOutEntitiesDetailResponse response = new GetUndoCheckOutEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                UndoCheckOutEntityStatus status;
                // Same lookup contract as the other detail methods: id and locale in, status out.
                errors.Concatenate(this.GetUndoCheckOutEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to check in one or more entities as requested by the CheckInEntities method.
        /// </summary>
        /// <param name="request">he get check in entities detail request</param>
        /// <returns>GetCheckInEntitiesDetailResponse</returns>
        GetCheckInEntitiesDetailResponse IManageEntities.GetCheckInEntitiesDetail(GetCheckInEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Check-in detail starts with a null Status.
            GetCheckInEntitiesDetailResponse response = new GetCheckInEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                CheckInEntityStatus status;
                // The out status is copied below regardless of the result's content.
                errors.Concatenate(this.GetCheckInEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to delete one or more entities as requested by the DeleteEntities method.
        /// </summary>
        /// <param name="request">he get delete entities detail request</param>
        /// <returns>GetDeleteEntitiesDetailResponse</returns>
        GetDeleteEntitiesDetailResponse IManageEntities.GetDeleteEntitiesDetail(GetDeleteEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Delete detail starts with a null Status.
            GetDeleteEntitiesDetailResponse response = new GetDeleteEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                DeleteEntityStatus status;
                // The implementation decides what to report for an id that did not come from
                // DeleteEntities.
                errors.Concatenate(this.GetDeleteEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to import one or more entities as requested by the ImportEntities method.
        /// </summary>
        /// <param name="request">he get import entities detail request</param>
        /// <returns>GetImportEntitiesDetailResponse</returns>
        GetImportEntitiesDetailResponse IManageEntities.GetImportEntitiesDetail(GetImportEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Import detail starts with a null Status.
            GetImportEntitiesDetailResponse response = new GetImportEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                ImportEntityStatus status;
                // Looks up the result of an operation started by ImportEntities, using the id that
                // method returned.
                errors.Concatenate(this.GetImportEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to export one or more entities as requested by the ExportEntities method.
        /// </summary>
        /// <param name="request">he get export entities detail request</param>
        /// <returns>GetExportEntitiesDetailResponse</returns>
        GetExportEntitiesDetailResponse IManageEntities.GetExportEntitiesDetail(GetExportEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Export detail starts with a null Status.
            GetExportEntitiesDetailResponse response = new GetExportEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                ExportEntityStatus status;
                // Matches the id handed out by ExportEntities; the locale is passed through for
                // the implementation to use.
                errors.Concatenate(this.GetExportEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Duplicates one or more entities.
        /// </summary>
        /// <param name="request">he duplicate entities request</param>
        /// <returns>DuplicateEntitiesResponse</returns>
        DuplicateEntitiesResponse IManageEntities.DuplicateEntities(DuplicateEntitiesRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Duplicate starts with Guid.Empty, like the other operation-starting methods.
            DuplicateEntitiesResponse response = new DuplicateEntitiesResponse(errors, Guid.Empty);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                Guid operationId;
                // Entity data is forwarded unchanged; naming of the copies is left to the
                // implementation.
                errors.Concatenate(this.DuplicateEntities(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                // Assigned before signing, so the signature covers the final id.
                response.OperationId = operationId;

                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }
        
        /// <summary>
        /// Retrieves the result of an operation to duplicate one or more entities as requested by the DuplicateEntities method.
        /// </summary>
        /// <param name="request">he get duplicate entities detail request</param>
        /// <returns>GetDuplicateEntitiesDetailResponse</returns>
        GetDuplicateEntitiesDetailResponse IManageEntities.GetDuplicateEntitiesDetail(GetDuplicateEntitiesDetailRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            
            // Duplicate detail starts with a null Status.
            GetDuplicateEntitiesDetailResponse response = new GetDuplicateEntitiesDetailResponse(errors, null);
            
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;

                DuplicateEntityStatus status;
                // Reads the result of the operation started by DuplicateEntities; the out value is
                // copied even when errors were merged.
                errors.Concatenate(this.GetDuplicateEntitiesDetail(request.OperationId, request.Locale, out status));
                response.Status = status;

                // As in every method here, signing is the last step before return and happens only
                // for requests that passed validation.
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }
            
            return response;
        }


        #endregion
    }
}
