/*
 * Turns each IManageEntityContent message call into a plain method call. Each explicit contract
 * method checks the request with SystemAuthentication, stores its connection id in ConnectionId,
 * and passes the unpacked request to the matching public method. It then merges that method's
 * result into the response and signs the response for that connection. A derived class must supply
 * OpenEntityData and SetEntityData and may override GetEntityData. The response and its result
 * object are built before the check, so a rejected request still gets a response with an error and
 * an empty id or null data.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.Services.Config.V1.Common
{
    using System;
    using ASB.Base.V3.Data;
    using ASB.Common.Collections;
    using ASB.Config.V1.Data;
    using ASB.Entities.V1.Data;
    using ASB.Services.Base.V3.Common;
    using ASB.Services.Config.V1.Contracts;

    /// <summary>
    /// The ManageEntityContent service on an ASB server. Each contract entry point validates the
    /// request, records its connection, calls the matching operation and signs the response, as
    /// ManageEntitiesImplementationBase does.
    /// </summary>
    /// <typeparam name="TConcrete">The type of the concrete class</typeparam>
    public abstract class ManageEntityContentImplementationBase<TConcrete>
        : ArchestrAServiceImplementationBase<IManageEntityContent, TConcrete>
        , IManageEntityContent
        where TConcrete : class, IManageEntityContent
    {
        /// <summary>
        /// Supplied by the derived class; the query id it writes is copied unchanged into the
        /// response's QueryId.
        /// </summary>
        public abstract ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out Guid queryId);

        /// <summary>
        /// Supplied by the derived class; the operation id it writes is copied unchanged into the
        /// response's OperationId.
        /// </summary>
        public abstract ArchestrAResult SetEntityData(string securityToken, EntityDataCollection entityData, string locale, out Guid operationId);

        /// <summary>
        /// Fetches a page of the data of an opened query. A service that opens no queries it can
        /// page through reports the query as unknown.
        /// </summary>
        public virtual ArchestrAResult GetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, out EntityData data)
        {
            // This default knows no query, so every id, Guid.Empty included, gets this error and
            // null data.
            ArchestrAResult result = ArchestrAResult.Create();
            result.AddErrorMessage("Unknown query {0}.", queryId);
            data = null;
            return result;
        }

        OpenEntityDataResponse IManageEntityContent.OpenEntityData(OpenEntityDataRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            // The response holds errors from the start, so messages added to errors later still
            // reach the consumer; QueryId starts as Guid.Empty.
            OpenEntityDataResponse response = new OpenEntityDataResponse(errors, Guid.Empty);
            if (SystemAuthentication.IsValidRequest(request))
            {
                // Set before the call so that the operation and the Sign below both use this
                // request's connection.
                this.ConnectionId = request.MessageInformation.ConnectionId;
                Guid queryId;
                // Concatenate merges the operation's messages into errors, which the response
                // already holds.
                errors.Concatenate(this.OpenEntityData(request.SecurityToken, request.Handles, request.DesiredProperties, request.DesiredDataFormat, request.Locale, out queryId));
                response.QueryId = queryId;
                // Only accepted requests are signed; a rejected request returns unsigned.
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                // On this path the operation is never called, and QueryId stays Guid.Empty.
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }

            return response;
        }

        GetEntityDataResponse IManageEntityContent.GetEntityData(GetEntityDataRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            // Data starts null and stays null when the request is rejected.
            GetEntityDataResponse response = new GetEntityDataResponse(errors, null);
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;
                EntityData data;
                // Skip and take are passed through unchecked, so their ranges are up to the
                // override.
                errors.Concatenate(this.GetEntityData(request.SecurityToken, request.QueryId, request.Skip, request.Take, request.Locale, out data));
                response.Data = data;
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }

            return response;
        }

        SetEntityDataResponse IManageEntityContent.SetEntityData(SetEntityDataRequest request)
        {
            ArchestrAResult errors = ArchestrAResult.Create();
            // OperationId starts as Guid.Empty and keeps that value when the request is rejected.
            SetEntityDataResponse response = new SetEntityDataResponse(errors, Guid.Empty);
            if (SystemAuthentication.IsValidRequest(request))
            {
                this.ConnectionId = request.MessageInformation.ConnectionId;
                Guid operationId;
                errors.Concatenate(this.SetEntityData(request.SecurityToken, request.EntityData, request.Locale, out operationId));
                response.OperationId = operationId;
                SystemAuthentication.Sign(response, this.ConnectionId);
            }
            else
            {
                errors.AddErrorMessage(ASB.SOAP.Common.Properties.Resources.ResourceManager.GetString("InvalidRequest"));
            }

            return response;
        }
    }
}
