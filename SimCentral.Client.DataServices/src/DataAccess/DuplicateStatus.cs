/*
 * Adapts a duplicate-entity status delegate to IStatus so that CommandCollection can poll it. Each
 * GetStatus call queries the delegate with the stored operation id and returns the fetched
 * DuplicateEntityStatus as the OperationSummary.
 */
using System;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
    {
    public class DuplicateStatus : IStatus
        {
        /// <summary>
        /// Holds the last fetched status; each GetStatus call overwrites it.
        /// </summary>
        private DuplicateEntityStatus duplicateEntiryStatus;
        private readonly GetStatusAction<DuplicateEntityStatus, Guid, string> getStatusAction;
        private readonly Guid operationoId;

        public DuplicateStatus( GetStatusAction<DuplicateEntityStatus, Guid, string> action, Guid actionId )
            {
            getStatusAction = action;
            operationoId = actionId;
            }

        public ArchestrAResult GetStatus( out OperationSummary status )
            {
            var result = getStatusAction( out duplicateEntiryStatus, operationoId, "" );
            status = duplicateEntiryStatus;
            return result;
            }
        }
    }
