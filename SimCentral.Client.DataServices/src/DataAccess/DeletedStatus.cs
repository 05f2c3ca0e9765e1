/*
 * Adapts a delete-entity status delegate to IStatus so that CommandCollection can poll it. Each
 * GetStatus call queries the delegate with the stored operation id and returns the fetched
 * DeleteEntityStatus as the OperationSummary.
 */
using System;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public class DeletedStatus : IStatus
        {
        /// <summary>
        /// Holds the last fetched status; each GetStatus call overwrites it.
        /// </summary>
        private DeleteEntityStatus deleteEntiryStatus;
        private readonly GetStatusAction<DeleteEntityStatus, Guid, string> GetStatusAction;
        private readonly Guid operationoId;

        public DeletedStatus( GetStatusAction<DeleteEntityStatus, Guid, string> action, Guid actionId )
            {
            GetStatusAction = action;
            operationoId = actionId;
            }

        public ArchestrAResult GetStatus( out OperationSummary status )
            {
            var result = GetStatusAction( out deleteEntiryStatus, operationoId, "" );
            status = deleteEntiryStatus;
            return result;
            }
        }
    }
