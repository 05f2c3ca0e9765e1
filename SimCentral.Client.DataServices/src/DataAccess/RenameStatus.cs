namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using NextGenServices.Proxy.ISimSessionService;

    /// <summary>
    /// represents the status action polling started by an CSimulationModelManager method.
    /// </summary>
    public class RenameStatus : IStatus
    {
        /// <summary>
        /// This delegate polls the server for rename status, using the operation guid and a string
        /// argument.
        /// </summary>
        private readonly GetStatusAction<SimSessionService.RenameEntityStatus, Guid, string> GetStatusAction;
        private readonly Guid operationoId;
        private SimSessionService.RenameEntityStatus renameEntiryStatus = null;
        /// <summary>
        /// initializes a new instance of operation status object.
        /// </summary>
        /// <param name="action">status action currently getting polled.</param>
        /// <param name="actionId">istance guid of the status action.</param>
        public RenameStatus(GetStatusAction<SimSessionService.RenameEntityStatus, Guid, string> action, Guid actionId)
        {
            this.GetStatusAction = action;
            this.operationoId = actionId;

        }
        /// <summary>
        /// used by the operations to gets the current status of the process action.
        /// </summary>
        /// <param name="status">current rename entity status message.</param>
        /// <returns>server response</returns>
        public SimSessionService.ArchestrAResult GetStatus(out SimSessionService.OperationSummary status)
        {
            SimSessionService.ArchestrAResult archestrAResult;           
            // The status is stored in the field before it is copied out, so the last polled value
            // stays on this instance.
            archestrAResult = this.GetStatusAction(out renameEntiryStatus, operationoId, "");
            // The rename status is returned through its OperationSummary base type.
            status = renameEntiryStatus;
            return archestrAResult;
        }
    }
}
