/*
 * Adds the entity operations to the session service contract as a second part of the partial
 * interface. Create, delete, rename and duplicate each hand back an operation id through an out
 * Guid. The Get...Detail operations take a Guid operation id and return a status. OpenEntityData
 * hands back a query id, which GetEntityData reads in pages through skip and take. All eleven
 * operations return ArchestrAResult and take a locale.
 */
using System;
using System.ServiceModel;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;

namespace NextGenServices.Contract.ISimSessionService
{
    /// <summary>
    /// The entity operations of the session service (service-bus IConfig data contracts of
    /// SimCentral.Server.IConfig.NuGet).
    /// </summary>
    public partial interface ISimSession
    {
        [OperationContract]
        ArchestrAResult CreateEntities(string securityToken, CreateEntityDataCollection entityData, string locale, out Guid operationId);

        [OperationContract]
        ArchestrAResult DeleteEntities(string securityToken, DeleteEntityDataCollection entityData, string locale, out Guid operationId);

        /// <summary>
        /// Takes handles and a list of property names and returns a query id, not the data itself.
        /// </summary>
        [OperationContract]
        ArchestrAResult OpenEntityData(string securityToken, SourceHandleCollection handles, StringCollection desiredProperties, EntityDataFormat desiredDataFormat, string locale, out Guid queryId);

        [OperationContract]
        ArchestrAResult RenameEntities(string securityToken, RenameEntityDataCollection entityData, string locale, out Guid operationId);

        [OperationContract]
        ArchestrAResult DuplicateEntities(string securityToken, DuplicateEntityDataCollection entityData, string locale, out Guid operationId);

        [OperationContract]
        ArchestrAResult GetCreateEntitiesDetail(Guid operationId, string locale, out CreateEntityStatus status);

        [OperationContract]
        ArchestrAResult GetDeleteEntitiesDetail(Guid operationId, string locale, out DeleteEntityStatus status);

        /// <summary>
        /// Needs the security token as well as the query id; skip and take select a slice of the
        /// results.
        /// </summary>
        [OperationContract]
        ArchestrAResult GetEntityData(string securityToken, Guid queryId, int skip, int take, string locale, out EntityData data);

        [OperationContract]
        ArchestrAResult GetRenameEntitiesDetail(Guid operationId, string locale, out RenameEntityStatus status);

        [OperationContract]
        ArchestrAResult GetDuplicateEntitiesDetail(Guid operationId, string locale, out DuplicateEntityStatus status);

        /// <summary>
        /// Unlike the others, the out operation id is the first parameter, so callers that pass
        /// arguments by position must follow this order.
        /// </summary>
        [OperationContract]
        ArchestrAResult SetEntityData(out Guid operationId, string securityToken, EntityDataCollection entityData, string locale);
    }
}
