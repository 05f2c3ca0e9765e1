/*
 * Builds the DirectAccessMethodReturnValue results that the scripting managers return. Read-only
 * success, error and modification results differ in the response state and in whether a solve
 * status and a save task are attached.
 */
namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System.Threading.Tasks;
    using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using static NextGenServices.Contract.ISimSessionService.Messages.StatusMsg;
    using SimCentral.Server.FrontEnd.DirectAccessImplementation;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public static class ReturnHelper
    {
        /// <summary>
        /// Read-only success carries the payload with Success states, no solve status and an
        /// already completed NotRequired save.
        /// </summary>
        public static DirectAccessMethodReturnValue AsSuccessfulReadOnlyRequest(string responsePayload = null)
        {
            return new DirectAccessMethodReturnValue(response: new Response(State.Success, OperationState.Success, responsePayload), analyzeAndSolveStatus: null, Task.FromResult(Ixvoto.Utilities.Saving.Saved.NotRequired));
        }

        public static DirectAccessMethodReturnValue AsError(string errorMessage)
        {
            // The error text is carried in the response payload with State.Error and
            // OperationState.Failed; no save is needed for an error.
            return new DirectAccessMethodReturnValue(response: new Response(State.Error, OperationState.Failed, errorMessage), analyzeAndSolveStatus: null, Task.FromResult(Ixvoto.Utilities.Saving.Saved.NotRequired));
        }

        /// <summary>
        /// Modification results pass on the caller's response, solve status and save task
        /// unchanged, so the save may still be running when this returns.
        /// </summary>
        public static DirectAccessMethodReturnValue AsModificationChange(Response response, (AnalyzeAndSolveStatus analyzeAndSolveStatus, Task<Ixvoto.Utilities.Saving.Saved> saveResult) solveAndSave)
        {
            return new DirectAccessMethodReturnValue(response: response, analyzeAndSolveStatus: solveAndSave.analyzeAndSolveStatus, saveActivity: solveAndSave.saveResult);
        }
    }
}
