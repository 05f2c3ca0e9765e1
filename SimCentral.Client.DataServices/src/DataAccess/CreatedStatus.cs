/*
 * Adapts a create-entity status delegate to IStatus so that CommandCollection can poll it. Each
 * GetStatus call queries the delegate with the stored operation id and returns the fetched
 * CreateEntityStatus as the OperationSummary.
 */
using System;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public class CreatedStatus : IStatus
        {
        /// <summary>
        /// Holds the last fetched status; each GetStatus call overwrites it.
        /// </summary>
        private CreateEntityStatus createEntiryStatus;
        private readonly GetStatusAction<CreateEntityStatus, Guid, string> GetStatusAction;
        private readonly Guid operationoId;

        public CreatedStatus( GetStatusAction<CreateEntityStatus, Guid, string> action, Guid actionId )
            {
            GetStatusAction = action;
            operationoId = actionId;
            }

        public ArchestrAResult GetStatus( out OperationSummary status )
            {
            var result = GetStatusAction( out createEntiryStatus, operationoId, "" );
            status = createEntiryStatus;
            return result;
            }
        }
    }
