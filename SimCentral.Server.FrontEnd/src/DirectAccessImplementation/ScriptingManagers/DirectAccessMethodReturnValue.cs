/*
 * Bundles a direct-access method's response, an optional analyze-and-solve status and a pending
 * save task into one mutable value type.
 */
using System.ComponentModel.Composition;
using System.Text.Json;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Response = SimCentral.Server.FrontEnd.DirectAccessImplementation.Response;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    public record struct DirectAccessMethodReturnValue(Response response, AnalyzeAndSolveStatus? analyzeAndSolveStatus,
        Task<Saved> saveActivity)
    {
        public Response response { get; set; } = response;
        public AnalyzeAndSolveStatus? analyzeAndSolve { get; set; } = analyzeAndSolveStatus;

        /// <summary>
        /// The task is stored as passed and is not awaited here; callers await it to get the Saved
        /// result.
        /// </summary>
        public Task<Saved> saveActivity { get; set; } = saveActivity;
    }
}
