/*
 * Declares the client-side proxy contract for a service that lists, queries, edits, validates and
 * describes entities. Each operation comes in three forms: a blocking call, and a Begin/End pair
 * in the .NET asynchronous programming model. In that pair, End takes the IAsyncResult from the
 * matching Begin and yields the same ArchestrAResult and out values as the blocking form. Calls
 * that start work hand back a Guid: query ids go to GetEntityData and CloseQuery, and operation
 * ids go to the detail, summary and cancel calls.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    public interface IManageEntityContentProxy : IArchestrAServiceProxy
    {
        /// <summary>
        /// Cancelling returns only an ArchestrAResult and no out value, so that result is the
        /// caller's only sign of the outcome.
        /// </summary>
        ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale);
        IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndCancelOperation(IAsyncResult result);

        /// <summary>
        /// Unlike CancelOperation, this lookup takes no security token, only the operation id and
        /// locale.
        /// </summary>
        ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status);
        IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status);

        /// <summary>
        /// This is the only call here that takes nothing but a locale, so it can be made before any
        /// id is known.
        /// </summary>
        ArchestrAResult GetEntitySources(string locale, out EntitySourceDefinitionCollection sources);
        IAsyncResult BeginGetEntitySources(string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetEntitySources(IAsyncResult result, out EntitySourceDefinitionCollection sources);

        /// <summary>
        /// Data types and contexts are selected by a ushort source id, so only values from 0 to
        /// 65535 can be passed.
        /// </summary>
        ArchestrAResult GetEntityDataTypes(ushort sourceId, string locale, out DataTypeCollection dataTypes);
        IAsyncResult BeginGetEntityDataTypes(ushort sourceId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetEntityDataTypes(IAsyncResult result, out DataTypeCollection dataTypes);

        ArchestrAResult GetEntityContexts(ushort sourceId, string locale, out EntityContextDefinitionCollection contexts);
        IAsyncResult BeginGetEntityContexts(ushort sourceId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetEntityContexts(IAsyncResult result, out EntityContextDefinitionCollection contexts);

        /// <summary>
        /// Both out collections are tied to one context id; the Begin form carries neither, and
        /// both arrive together from EndGetEntitySearchCriteria.
        /// </summary>
        ArchestrAResult GetEntitySearchCriteria(string securityToken, Guid contextId, string locale, out EntityFilterCollection prepackagedFilters, out EntityFilterValueCollection nameOperandPairs);
        IAsyncResult BeginGetEntitySearchCriteria(string securityToken, Guid contextId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetEntitySearchCriteria(IAsyncResult result, out EntityFilterCollection prepackagedFilters, out EntityFilterValueCollection nameOperandPairs);

        /// <summary>
        /// Like OpenQuery, this takes an EntityFilter for a context and returns a query id rather
        /// than entity data.
        /// </summary>
        ArchestrAResult GetFilteredEntityHandles(string securityToken, Guid contextId, EntityFilter filter, string locale, out Guid queryId);
        IAsyncResult BeginGetFilteredEntityHandles(string securityToken, Guid contextId, EntityFilter filter, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetFilteredEntityHandles(IAsyncResult result, out Guid queryId);

        /// <summary>
        /// OpenQuery also names the properties to return and an EntityDataFormat, while
        /// OpenEntityData selects entities by explicit source handles instead of a filter.
        /// </summary>
        ArchestrAResult OpenQuery(string securityToken, Guid contextId, StringCollection desiredProperties, EntityFilter filter, EntityDataFormat desiredDataFormat, string locale, out Guid queryId);
        IAsyncResult BeginOpenQuery(string securityToken, Guid contextId, StringCollection desiredProperties, EntityFilter filter, EntityDataFormat desiredDataFormat, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndOpenQuery(IAsyncResult result, out Guid queryId);

        ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out Guid queryId);
        IAsyncResult BeginOpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndOpenEntityData(IAsyncResult result, out Guid queryId);

        /// <summary>
        /// The contract sets no bounds on skip and take, so checking negative or zero values is
        /// left to the implementation.
        /// </summary>
        ArchestrAResult GetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, out EntityData data);
        IAsyncResult BeginGetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetEntityData(IAsyncResult result, out EntityData data);

        /// <summary>
        /// Set and Validate take the same EntityDataCollection and both answer with an operation id
        /// instead of an outcome. Their results are read through GetSetEntityDataDetail and
        /// GetValidateEntityDataDetail.
        /// </summary>
        ArchestrAResult SetEntityData(string securityToken, EntityDataCollection entityData, string locale, out Guid operationId);
        IAsyncResult BeginSetEntityData(string securityToken, EntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndSetEntityData(IAsyncResult result, out Guid operationId);

        ArchestrAResult ValidateEntityData(string securityToken, EntityDataCollection entityData, string locale, out Guid operationId);
        IAsyncResult BeginValidateEntityData(string securityToken, EntityDataCollection entityData, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndValidateEntityData(IAsyncResult result, out Guid operationId);

        /// <summary>
        /// The status types are written fully qualified because their Config.V1.Data namespace is
        /// not imported by this file.
        /// </summary>
        ArchestrAResult GetSetEntityDataDetail(Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.SetEntityDataStatus status);
        IAsyncResult BeginGetSetEntityDataDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetSetEntityDataDetail(IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.SetEntityDataStatus status);

        ArchestrAResult GetValidateEntityDataDetail(Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateEntityDataStatus status);
        IAsyncResult BeginGetValidateEntityDataDetail(Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetValidateEntityDataDetail(IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.ValidateEntityDataStatus status);

        /// <summary>
        /// All three forms of closing a query return void, so no ArchestrAResult reports whether
        /// the query id was known.
        /// </summary>
        void CloseQuery(string securityToken, Guid queryId);
        IAsyncResult BeginCloseQuery(string securityToken, Guid queryId, AsyncCallback callback, object asyncState);
        void EndCloseQuery(IAsyncResult result);

        /// <summary>
        /// Descriptor retrieval has two steps: source handles go in and an operation id comes out,
        /// and GetDescriptorsDetails later reads the status for that id without a security token.
        /// </summary>
        ArchestrAResult GetDescriptors(string securityToken, SourceHandleCollection handles, out Guid operationId);
        IAsyncResult BeginGetDescriptors(string securityToken, SourceHandleCollection handles, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetDescriptors(IAsyncResult result, out Guid operationId);

        ArchestrAResult GetDescriptorsDetails(Guid operationId, string locale, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetDescriptorsStatus status);
        IAsyncResult BeginGetDescriptorsDetails(Guid operationId, string locale, AsyncCallback callback, object asyncState);
        ArchestrAResult EndGetDescriptorsDetails(IAsyncResult result, out SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data.GetDescriptorsStatus status);
    }
}
