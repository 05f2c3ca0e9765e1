/*
 * Declares a client-side contract for managing entities in batches. Every operation comes in three
 * forms: a blocking call, and a Begin/End pair that follows the .NET asynchronous programming
 * model. The mutating calls take a security token and a typed input collection, and hand back an
 * operation Guid through an out parameter. These calls are create, duplicate, rename, check out,
 * undo check out, check in, delete, import and export. The status calls take such a Guid and
 * return either a general summary or a detail object for one kind of operation, with no token.
 * Every call reports its outcome as an ArchestrAResult.
 */
namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    using System;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;

    /// <summary>
    /// Any member added here must be implemented by every class that implements this interface, on
    /// top of what IArchestrAServiceProxy already requires. Keeping the blocking, Begin and End
    /// trio together keeps the pattern the rest of the interface follows.
    /// </summary>
    public interface IManageEntitiesProxy : IArchestrAServiceProxy
    {
        /// <summary>
        /// Cancels by operation Guid. Like the mutating calls it needs a security token, but it
        /// yields no new operation Guid, only the ArchestrAResult.
        /// </summary>
        ArchestrAResult CancelOperation(string securityToken, Guid operationId, string locale);

        /// <summary>
        /// Each Begin method takes the inputs of its blocking call, minus the out parameters, plus
        /// the standard completion callback and caller state object.
        /// </summary>
        IAsyncResult BeginCancelOperation(string securityToken, Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        /// <summary>
        /// Each End method returns the ArchestrAResult and the out values that the blocking call
        /// would give. The IAsyncResult passed in must be the one returned by the paired Begin
        /// method.
        /// </summary>
        ArchestrAResult EndCancelOperation(IAsyncResult result);

        /// <summary>
        /// The status queries take no security token, only the operation Guid and locale. The
        /// summary form works for any kind of operation, while the detail methods further down each
        /// return a status type for one kind.
        /// </summary>
        ArchestrAResult GetOperationSummary(Guid operationId, string locale, out OperationSummary status);

        IAsyncResult BeginGetOperationSummary(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetOperationSummary(IAsyncResult result, out OperationSummary status);

        /// <summary>
        /// The out operationId is the handle the caller keeps to follow this batch through
        /// GetOperationSummary or GetCreateEntitiesDetail. The same pattern holds for each mutating
        /// call below.
        /// </summary>
        ArchestrAResult CreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginCreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndCreateEntities(IAsyncResult result, out Guid operationId);

        ArchestrAResult DuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginDuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndDuplicateEntities(IAsyncResult result, out Guid operationId);

        ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginRenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndRenameEntities(IAsyncResult result, out Guid operationId);

        /// <summary>
        /// CheckOut, UndoCheckOut and CheckIn are separate calls, each with its own collection type
        /// and its own operation Guid. A check-out and its later check-in are therefore followed as
        /// two distinct operations.
        /// </summary>
        ArchestrAResult CheckOutEntities(string securityToken, CheckOutEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginCheckOutEntities(string securityToken, CheckOutEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndCheckOutEntities(IAsyncResult result, out Guid operationId);

        ArchestrAResult UndoCheckOutEntities(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginUndoCheckOutEntities(string securityToken, UndoCheckOutEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndUndoCheckOutEntities(IAsyncResult result, out Guid operationId);

        ArchestrAResult CheckInEntities(string securityToken, CheckInEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginCheckInEntities(string securityToken, CheckInEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndCheckInEntities(IAsyncResult result, out Guid operationId);

        ArchestrAResult DeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, out Guid operationId);

        IAsyncResult BeginDeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndDeleteEntities(IAsyncResult result, out Guid operationId);

        /// <summary>
        /// Import differs from the other mutating calls. It takes a collection of file paths plus
        /// NamedValueCollection options instead of a per-entity data collection.
        /// </summary>
        ArchestrAResult ImportEntities(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale, out Guid operationId);

        IAsyncResult BeginImportEntities(string securityToken, StringCollection importFilePaths, NamedValueCollection options, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndImportEntities(IAsyncResult result, out Guid operationId);

        /// <summary>
        /// Export takes a collection of entity selections, a single target file path and options.
        /// Its per-operation status is read through GetExportEntitiesDetail.
        /// </summary>
        ArchestrAResult ExportEntities(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, out Guid operationId);

        IAsyncResult BeginExportEntities(string securityToken, ExportEntityDataCollection exportData, string exportFilePath, NamedValueCollection options, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndExportEntities(IAsyncResult result, out Guid operationId);

        /// <summary>
        /// Each detail query pairs by type name with one mutating call, for example
        /// CreateEntityDataCollection with CreateEntityStatus. The nine detail queries match the
        /// nine mutating operations one to one.
        /// </summary>
        ArchestrAResult GetCreateEntitiesDetail(Guid operationId, string locale, out CreateEntityStatus status);

        IAsyncResult BeginGetCreateEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetCreateEntitiesDetail(IAsyncResult result, out CreateEntityStatus status);

        ArchestrAResult GetRenameEntitiesDetail(Guid operationId, string locale, out RenameEntityStatus status);

        IAsyncResult BeginGetRenameEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetRenameEntitiesDetail(IAsyncResult result, out RenameEntityStatus status);

        ArchestrAResult GetCheckOutEntitiesDetail(Guid operationId, string locale, out CheckOutEntityStatus status);

        IAsyncResult BeginGetCheckOutEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetCheckOutEntitiesDetail(IAsyncResult result, out CheckOutEntityStatus status);

        ArchestrAResult GetUndoCheckOutEntitiesDetail(Guid operationId, string locale, out UndoCheckOutEntityStatus status);

        IAsyncResult BeginGetUndoCheckOutEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetUndoCheckOutEntitiesDetail(IAsyncResult result, out UndoCheckOutEntityStatus status);

        ArchestrAResult GetCheckInEntitiesDetail(Guid operationId, string locale, out CheckInEntityStatus status);

        IAsyncResult BeginGetCheckInEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetCheckInEntitiesDetail(IAsyncResult result, out CheckInEntityStatus status);

        ArchestrAResult GetDeleteEntitiesDetail(Guid operationId, string locale, out DeleteEntityStatus status);

        IAsyncResult BeginGetDeleteEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetDeleteEntitiesDetail(IAsyncResult result, out DeleteEntityStatus status);

        ArchestrAResult GetImportEntitiesDetail(Guid operationId, string locale, out ImportEntityStatus status);

        IAsyncResult BeginGetImportEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetImportEntitiesDetail(IAsyncResult result, out ImportEntityStatus status);

        ArchestrAResult GetExportEntitiesDetail(Guid operationId, string locale, out ExportEntityStatus status);

        IAsyncResult BeginGetExportEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetExportEntitiesDetail(IAsyncResult result, out ExportEntityStatus status);

        /// <summary>
        /// The duplicate detail query sits last, apart from DuplicateEntities near the top. Its
        /// DuplicateEntityStatus pairs with DuplicateEntityDataCollection, so a new operation kind
        /// needs both a mutating trio and a detail trio.
        /// </summary>
        ArchestrAResult GetDuplicateEntitiesDetail(Guid operationId, string locale, out DuplicateEntityStatus status);

        IAsyncResult BeginGetDuplicateEntitiesDetail(Guid operationId, string locale, AsyncCallback callback, Object asyncState);

        ArchestrAResult EndGetDuplicateEntitiesDetail(IAsyncResult result, out DuplicateEntityStatus status);
    }

}
