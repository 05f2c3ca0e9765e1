/*
 * Exposes script-callable operations on an open simulation: running one solver step, saving it,
 * switching auto-save on or off, and reading solver statistics. Each method reads its arguments
 * from a dynamic input object and sends the request with a millisecond timeout, either through
 * HelperDirectAccess.Execute against ISimulationManager or through clientDataAccess. Where a
 * simulation object is needed, it is found by case-insensitive name among
 * clientDataModel.OpenSims. Save, auto-save and statistics calls run inside Waiter.ExecuteTask
 * bounded by the same timeout, while the single-step methods pass the timeout straight to the
 * execute helper.
 */
using static SimCentral.Client.Test.API.ExternalType;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Test.API.Helpers;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class SimulationManager : IHelper
    {
        [ExportMethod("Run single step.")]
        [MethodParameter("simulationName: string", "name of simulation")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "returns true if simulation is solved post singleStep run.")]
        [MethodExample(@"
[[[examplefile]]]
")]

        public async Task<object> RunSingleStep(dynamic input)
        {
            string simulationName = (string)input.simulationName;

            // The timeout comes from the filtered apiOptions object, not from a top-level timeOut
            // field as in the other methods of this file.
            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOutInMs = (int)options.Timeout;

            // Get current opened simulation
            var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                 ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

            // Making the found simulation the active one on the shared client data model happens
            // before the step runs, and it stays active after this method returns, whether the
            // step succeeded or not.
            clientDataModel.ActiveSimulation = simulation;

            Response result = await HelperDirectAccess.Execute("ISimulationManager", "RunSingleStep", new object[] { simulationName }, clientDataAccess, timeOutInMs);

            // The error summary is stored on the simulation from the response value whatever the
            // response state is.
            simulation.SetSimulationErrorsSummary(result.Value);

            // Both conditions must hold. For example, a Success response on a simulation that is
            // still not solved returns false.
            return (simulation.IsSimulationSolved && result.State == StatusMsg.State.Success);
        }

        /// <summary>
        /// Performs the same steps as RunSingleStep but carries no export attributes.
        /// </summary>
        public async Task<object> RunSingleStep_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;

            ApiOptions options = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOutInMs = (int)options.Timeout;

            // Get current opened simulation
            var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                 ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

            clientDataModel.ActiveSimulation = simulation;

            Response result = await HelperDirectAccess.Execute("ISimulationManager", "RunSingleStep", new object[] { simulationName }, clientDataAccess, timeOutInMs);

            simulation.SetSimulationErrorsSummary(result.Value);

            return (simulation.IsSimulationSolved && result.State == StatusMsg.State.Success);
        }

        [ExportMethod("Explicitly save simulation")]
        [MethodParameter("simulationName: string", "name of simulation")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodRemarks("Not needed, unless SetAutoSaveMode is called to disable automatic save.")]
        [MethodReturn("boolean", "returns true if simulation is saved.")]
        [MethodExample(@"
[[[examplefile]]]
")]

        public async Task<object> SaveSimulation(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            // This single timeOut bounds both the inner SaveSim call and the Waiter wait around
            // it.
            int timeOut = (int)input.timeOut;

            // Whatever SaveSim produces is returned unchanged.
            var result = await Waiter.ExecuteTask(() => SaveSim(simulationName, clientDataAccess, timeOut), timeOut);

            return result;
        }

        [ExportMethod("Set simulation auto mode to true/false ")]
        [MethodParameter("simulationName: string", "name of simulation")]
        [MethodParameter("autoMode: boolean", "set auto mode to true/false")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "returns true if simulation auto mode got set.")]
        [MethodExample(@"
[[[examplefile]]]
")]

        public async Task<object> SetAutoSaveMode(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeOut = (int)input.timeOut;
            // No simulation lookup is done here, so an unknown name is left to the remote call to
            // handle.
            bool autoMode = (bool)input.autoMode;
            var result = await Waiter.ExecuteTask(() =>
                {
                    // Calling .Result blocks the delegate until the remote call finishes. The
                    // outer Waiter limits the overall wait to timeOut.
                    var response = HelperDirectAccess.Execute("ISimulationManager", "SetAutoSaveMode",
                            new object[] { simulationName, autoMode }, clientDataAccess, timeOut).Result;

                    // Only a Success state counts as set. Any other state returns false.
                    return response.State == StatusMsg.State.Success;
                },
                timeOut);

            return result;
        }

        [ExportMethod("Get simulation statistics")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("{ largestBlock: number, blockCount: number, iterationCount: number, equationCount: number, homotopyIterationCount?: number}", "return simulation statistics")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetSimulationStats(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeOut = (int)input.timeOut;

            var result = await Waiter.ExecuteTask(() =>
                {
                    // Because the lookup sits inside the waited delegate, a missing simulation
                    // raises its ArgumentException from within the task.
                    var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                     ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                    // Sends the statistics extension request with an empty parameter dictionary
                    // and blocks until the item message returns.
                    ItemMsg response = clientDataAccess.PostExtensionUoW("Simulation.SimulationStats", simulation, new Dictionary<string, string>()).Result;

                    // These four counts are read by indexer, so the response must contain each
                    // key.
                    var statistics = new SimulationStatistics()
                    {
                        largestBlock = response.Ints["LargestBlock"],
                        blockCount = response.Ints["BlockCount"],
                        iterationCount = response.Ints["IterationCount"],
                        equationCount = response.Ints["EquationCount"],
                    };

                    // The homotopy count is optional. It becomes null when the key is absent,
                    // which matches the optional field in the documented return shape.
                    statistics.homotopyIterationCount = response.Ints.TryGetValue("HomotopyIterationCount", out int count) ? count : (int?)null;

                    return statistics;
                },
                timeOut);

            return result;
        }
    }
}
