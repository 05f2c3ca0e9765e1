/*
 * Each public entry point reads a simulation name and filtered API options from a dynamic input.
 * It then picks one of two paths. If the method's own name is listed in the options'
 * UseClientAccess, the local variant runs under Waiter.ExecuteTask with the options' timeout.
 * Otherwise the untouched input goes to the direct-access variant.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Modules.Directing;
using SimCentral.Client.Modules.Simulation;
using SimCentral.Client.Modules.Synchronization;
using SimCentral.Client.Test.API.Cast;
using SimCentral.Client.Utilities.Services;
using SimCentral.Data.Interface;
using SimCentral.ProjectServices.Interface;
using SimCentral.Scripting.Interface;
using SimCentral.Services.Interface;
using SimCentral.Simulation.Model;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The SimulationManager object is used to manage simulations and their model instances.
    /// For instance, you can use it to import, open and close simulations.
    /// </summary>
    [ExportManager("Simulation", "The SimulationManager object is used to manage simulations and their model instances.\r\nFor instance, you can use it to import, open and close simulations.")]
    public partial class SimulationManager : IHelper
    {
        /// <summary>
        /// Runs one simulation step, routing between the local and direct-access implementations by
        /// the caller's options.
        /// </summary>
        public async Task<object> RunSingleStep(dynamic input)
        {
            var simulationName    = (string)input.simulationName;
            // The filtered options drive both the timeout and the routing decision below.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeOut           = (int)apiOptions.Timeout;

            // The name match ignores case, so "runsinglestep" also selects the local path.
            if (apiOptions.UseClientAccess.Contains("RunSingleStep", StringComparison.OrdinalIgnoreCase) == true)
            {
                // Only this path is bounded by the timeout through Waiter.
                return await Waiter.ExecuteTask(() => RunSingleStep_Local(simulationName), timeOut);
            }

            // The raw dynamic input is forwarded, not the filtered options.
            return await RunSingleStep_DirectAccess(input);
        }

        /// <summary>
        /// Perform an undo or redo action.
        /// Arguments: [1]: the action "Undo" or "Redo"
        /// Return: None
        /// </summary>
        public async Task<object> UndoRedoSimulation(dynamic input)
        {
            var simulationName    = (string)input.simulationName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeOut           = (int)apiOptions.Timeout;

            if (apiOptions.UseClientAccess.Contains("UndoRedoSimulation", StringComparison.OrdinalIgnoreCase) == true)
            {
                // The action string is read only on the local path, since the direct-access call
                // receives the whole input.
                var action = (string)input.action;
                // The timeout is used twice here: it is handed to the local undo/redo method and
                // it also bounds the wait.
                return await Waiter.ExecuteTask(() => UndoRedoSimulation_Local(simulationName, action, timeOut), timeOut);
            }

            return await UndoRedoSimulation_DirectAccess(input);
        }
    }
}
