/*
 * Declares the client contract for managing associations through a service proxy: it reads
 * association types and existing associations, and it submits create, delete, modify and validate
 * requests. Each submitting method hands back an operation id. The caller passes that id, with a
 * locale, to the matching Get...Details method or to GetOperationSummary to read progress, and can
 * also pass it to CancelOperation. Every call has a blocking form and a Begin/End pair in the .NET
 * asynchronous programming model. In that pair, the IAsyncResult from Begin is passed to End to
 * get the same ArchestrAResult and out values.
 */
#pragma warning disable 1591

namespace SimCentral.Client.IConfig.NuGet.ASB.Consumers.Config.V1.Contracts
{
    using System;
    using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
    using SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Client.IConfig.NuGet.ASB.Consumers.Base.V3.Contracts;
    using SimCentral.Client.IConfig.NuGet.ASB.Entities.V1.Data;
    
    
    /// <summary>
    /// Every member reports its outcome as an ArchestrAResult, while any data comes back through
    /// out parameters rather than the return value.
    /// </summary>
    public interface IManageAssociationsProxy : IArchestrAServiceProxy
    {
        /// <summary>
        /// The operation id must come from CreateAssociations, DeleteAssociations,
        /// ModifyAssociations or ValidateAssociations (or their End methods), because no other
        /// member here produces one.
        /// </summary>
        ArchestrAResult CancelOperation(
            string securityToken,
            System.Guid operationId,
            string locale);
        
        /// <summary>
        /// Begin takes the same inputs as the blocking call plus a callback and caller state. Its
        /// returned IAsyncResult is what EndCancelOperation expects.
        /// </summary>
        System.IAsyncResult BeginCancelOperation(
            string securityToken,
            System.Guid operationId,
            string locale,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndCancelOperation(IAsyncResult result);
        
        /// <summary>
        /// Unlike the submitting and cancelling calls, this status query takes no security token,
        /// only the operation id and a locale.
        /// </summary>
        ArchestrAResult GetOperationSummary(
            System.Guid operationId,
            string locale,
            out OperationSummary status);
        
        System.IAsyncResult BeginGetOperationSummary(
            System.Guid operationId,
            string locale,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndGetOperationSummary(
            IAsyncResult result,
            out OperationSummary status);
        
        /// <summary>
        /// Takes no inputs, so its result does not depend on a caller, token or locale.
        /// </summary>
        ArchestrAResult GetAssociationTypes(
            out AssociationTypeCollection associationTypes);
        
        System.IAsyncResult BeginGetAssociationTypes(AsyncCallback callback, object asyncState);
        
        ArchestrAResult EndGetAssociationTypes(
            IAsyncResult result,
            out AssociationTypeCollection associationTypes);
        
        /// <summary>
        /// Filters by both source handles and association type names; includeInheritedAssociations
        /// widens the result beyond associations made directly on those handles.
        /// </summary>
        ArchestrAResult GetAssociations(
            string securityToken,
            SourceHandleCollection handles,
            StringCollection associationTypeNames,
            bool includeInheritedAssociations,
            out AssociationCollection associations);
        
        System.IAsyncResult BeginGetAssociations(
            string securityToken,
            SourceHandleCollection handles,
            StringCollection associationTypeNames,
            bool includeInheritedAssociations,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndGetAssociations(
            IAsyncResult result,
            out AssociationCollection associations);
        
        /// <summary>
        /// Returns only an operation id, not the created associations; their outcome is read later
        /// through GetCreateAssociationsDetails with that id.
        /// </summary>
        ArchestrAResult CreateAssociations(
            string securityToken,
            AssociationCollection associations,
            out System.Guid operationId);
        
        System.IAsyncResult BeginCreateAssociations(
            string securityToken,
            AssociationCollection associations,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndCreateAssociations(
            IAsyncResult result,
            out System.Guid operationId);
        
        /// <summary>
        /// Takes the same AssociationCollection type as creation, so deletions are described as
        /// whole associations rather than by id.
        /// </summary>
        ArchestrAResult DeleteAssociations(
            string securityToken,
            AssociationCollection associations,
            out System.Guid operationId);
        
        System.IAsyncResult BeginDeleteAssociations(
            string securityToken,
            AssociationCollection associations,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndDeleteAssociations(
            IAsyncResult result,
            out System.Guid operationId);
        
        /// <summary>
        /// Uses its own ModifyAssociationDataCollection instead of AssociationCollection, and its
        /// per-operation status is read through GetModifyAssociationsDetails.
        /// </summary>
        ArchestrAResult ModifyAssociations(
            string securityToken,
            ModifyAssociationDataCollection modifications,
            out System.Guid operationId);
        
        System.IAsyncResult BeginModifyAssociations(
            string securityToken,
            ModifyAssociationDataCollection modifications,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndModifyAssociations(
            IAsyncResult result,
            out System.Guid operationId);
        
        /// <summary>
        /// Each Get...Details method pairs with one submitting method and returns a status type
        /// specific to that kind of operation. GetOperationSummary gives the shared summary form
        /// instead.
        /// </summary>
        ArchestrAResult GetCreateAssociationsDetails(
            System.Guid operationId,
            string locale,
            out CreateAssociationsStatus status);
        
        System.IAsyncResult BeginGetCreateAssociationsDetails(
            System.Guid operationId,
            string locale,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndGetCreateAssociationsDetails(
            IAsyncResult result,
            out CreateAssociationsStatus status);
        
        ArchestrAResult GetDeleteAssociationsDetails(
            System.Guid operationId,
            string locale,
            out DeleteAssociationsStatus status);
        
        System.IAsyncResult BeginGetDeleteAssociationsDetails(
            System.Guid operationId,
            string locale,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndGetDeleteAssociationsDetails(
            IAsyncResult result,
            out DeleteAssociationsStatus status);
        
        ArchestrAResult GetModifyAssociationsDetails(
            System.Guid operationId,
            string locale,
            out ModifyAssociationStatus status);
        
        System.IAsyncResult BeginGetModifyAssociationsDetails(
            System.Guid operationId,
            string locale,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndGetModifyAssociationsDetails(
            IAsyncResult result,
            out ModifyAssociationStatus status);
        
        /// <summary>
        /// Has the same shape as CreateAssociations and yields an operation id; the validation
        /// outcome is read through GetValidateAssociationsDetails.
        /// </summary>
        ArchestrAResult ValidateAssociations(
            string securityToken,
            AssociationCollection associations,
            out System.Guid operationId);
        
        System.IAsyncResult BeginValidateAssociations(
            string securityToken,
            AssociationCollection associations,
            AsyncCallback callback,
            object asyncState);
        
        ArchestrAResult EndValidateAssociations(
            IAsyncResult result,
            out System.Guid operationId);
        
        ArchestrAResult GetValidateAssociationsDetails(
            System.Guid operationId,
            string locale,
            out ValidateAssociationStatus status);
        
        System.IAsyncResult BeginGetValidateAssociationsDetails(
            System.Guid operationId,
            string locale,
            AsyncCallback callback,
            object asyncState);
        
        /// <summary>
        /// As with every End method here, the out status is produced only when the IAsyncResult
        /// from the matching Begin call is supplied.
        /// </summary>
        ArchestrAResult EndGetValidateAssociationsDetails(
            IAsyncResult result,
            out ValidateAssociationStatus status);
    }
}
#pragma warning restore 1591
