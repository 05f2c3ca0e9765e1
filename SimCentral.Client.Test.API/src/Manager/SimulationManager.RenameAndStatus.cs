/*
 * Exposes four scripting operations on open simulations: renaming one, reporting its blocking
 * status flags, reporting its current activity without waiting, and switching its solve mode. Each
 * parses its dynamic input first, then does all lookup and model work inside a closure that
 * Waiter.ExecuteTask runs under the caller's timeout, and the closure's return value becomes the
 * task result. Simulations are found in clientDataModel.OpenSims by name, ignoring case, and an
 * unknown name throws ArgumentException from inside the closure. All but the rename set
 * clientDataModel.ActiveSimulation to the found simulation before reading or changing it.
 */
using EspaLibrary;
using EspaLibrary.Api;
using EspaLibrary.Common;
using EspaLibrary.SimCentral;
using NextGenServices.Common.IDataAccess;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Comparers;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Extensions.IDataExtensions;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ScriptingInterface;
using SimCentral.Client.Test.API.Manager.Converter;
using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The SimulationManager object is used to manage simulations and their model instances.
    /// For instance, you can use it to import, open and close simulations.
    /// </summary>
    public partial class SimulationManager : IHelper
    {
        [ExportMethod("Rename simulation")]
        [MethodParameter("oldName: string", "old simulation name, simulation must be opened")]
        [MethodParameter("newName: string", "new simulation name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the simulation was renamed or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> RenameSim(dynamic input)
        {
            // The string casts let a null through, but the int cast of timeOut fails at runtime if
            // the field is absent, because null cannot convert to int.
            string oldName = (string)input.oldName;
            string newName = (string)input.newName;
            int timeOut = (int) input.timeOut;

            Func<object> renameSim = () =>
            {
                // The new-name check runs before the old-name lookup, so a case-only rename such
                // as "Sim1" to "SIM1" finds the simulation itself here and throws.
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, newName, StringComparison.OrdinalIgnoreCase));
                if (sim != null)
                {
                    throw new ArgumentException("simulation with new name already exists", "newName");
                }

                sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, oldName, StringComparison.OrdinalIgnoreCase));
                if (sim == null)
                {
                    throw new ArgumentException("simulation doesn't exists", "oldName");
                }

                clientDataAccess.RenameSim(sim, newName, "1");

                // Completion means a simulation with the new name now appears among the open
                // simulations. The predicate is passed to Waiter.WaitForInprogress together with
                // the simulation, so the closure returns only after that wait returns.
                Func<bool> completed = () => clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, newName, StringComparison.OrdinalIgnoreCase)) != null;
                Waiter.WaitForInprogress(completed, clientDataAccess, sim);

                // The result is true whenever no exception escaped, so a failure surfaces as an
                // exception rather than false.
                return true;
            };

            var results = await Waiter.ExecuteTask(renameSim, timeOut);

            return results;
        }

        [ExportMethod("Simulation Status- warning, square, Solved, Not Solved")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean[]", "array of boolean for warning/ square/ solved")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetSimulationStatus(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            // Unlike the other operations, the timeout comes from apiOptions.Timeout rather than a
            // top-level field. The same options are also passed to both waits below.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOut = (int)apiOptions.Timeout;

            Func<object> getSimulationStatus = () =>
            {
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase) ) ?? 
                    throw new ArgumentException("simulation doesn't exists", "simulationName");
                
                clientDataModel.ActiveSimulation = sim;

                // The order matters: wait for activity to stop, then wait for a result, then
                // refresh the error status. The flags read below then reflect the finished solve.
                Waiter.WaitForNoActivity(sim, clientDataAccess, apiOptions);
                Waiter.WaitForResult(clientDataAccess, sim, apiOptions);
                commonTasksUtil.SetSimulationErrorStatus(sim);

                bool[] result = new bool[3];
                // The first flag is true only when there are no fluid errors, no fluid warnings
                // and no input-data-required tooltip text. Warnings alone therefore make it false,
                // while the square and solved flags are read independently.
                result[0] = !sim.HasFluidErrors && String.IsNullOrEmpty(sim.SolutionStatusTooltipForInputDataRequired) && !sim.HasFluidWarnings;
                result[1] = sim.IsSimulationSquare;
                result[2] = sim.IsSimulationSolved;
                return result;
            };

            var results = await Waiter.ExecuteTask(getSimulationStatus, timeOut);

            return results;
        }

        [ExportMethod("Get Simulation Activites, is compiling / is solving / optimizationState / scenariosState.  Unlike GetSimulationStatus, GetOptimizationSet and GetScenarioStatus, this method will not block, but will return right away with latest client-side activity indicators")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("{isCompiling: boolean, isSolving: boolean, optimizationState: {name:string, runStatus:string}[], scenariosState: {name:string, runStatus:string}[]}", "return is simulation currently compiling, solving, or running optimization or scenario")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetSimulationActivities(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            int timeOut = (int)input.timeOut;

            Func<object> getSimulationActivities = () =>
            {
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase))??
                    throw new ArgumentException("simulation doesn't exists", "simulationName");

                clientDataModel.ActiveSimulation = sim;

                // Nothing here waits for activity to stop. Optimization sets, scenarios and
                // progress values are read as they are at the moment of the call.
                var optSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(sim);
                var optimizationSets = optSets.OptimizationSets.Select(optimizationSet => (ExternalType.OptimizationSet.Create(optimizationSet))).ToArray();

                var scenarioStatuses = sim.Scenarios.Select(scenario => (ExternalType.ScenarioStatus.Create(scenario))).ToArray();

                var serverActivitiesData = sim.GetExtension<IServerActivitiesIDataConsumer>();

                // Any non-zero progress value counts as active. A compiling progress of 0 reports
                // isCompiling false, and any other value reports true.
                var simulationActivities = new ExternalType.SimulationActivities
                {
                    isCompiling = serverActivitiesData.CompilingProgress != 0,
                    isSolving = serverActivitiesData.SolvingProgress != 0,
                    optimizationState = optimizationSets,
                    scenariosState = scenarioStatuses
                };

                return simulationActivities;
            };

            var results = await Waiter.ExecuteTask(getSimulationActivities, timeOut);

            return results;            
        }

        [ExportMethod("Update the simulation solve mode")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("isAutomatic: boolean", "set the simulation solve mode - if true mode is set to automatic else manual")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "return if the simulation solve mode is automatic ")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> UpdateSimulationAutomaticSolve(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var isAutomatic = (bool) input.isAutomatic;

            // The requested mode is mapped to the enum before the closure runs, so the comparison
            // below uses the same value the request would send.
            CommonConstants.SolveSufficiencyEnabled mode = isAutomatic ? CommonConstants.SolveSufficiencyEnabled.Enabled : CommonConstants.SolveSufficiencyEnabled.Disabled;
            int timeOut = (int)input.timeOut;

            Func<object> updateSimulation = () =>
            {
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase))??
                    throw new ArgumentException("simulation doesn't exists", "simulationName");                    

                clientDataModel.ActiveSimulation = sim;

                // A change is requested only when the current mode differs. Otherwise there is no
                // request and no wait, only the status refresh and the report.
                if (sim.SolveSufficiencyMode != mode)
                {
                    // The simulation is first prepared by SetupIBrowseSimulation, then the new
                    // mode is requested, then the code waits for a result with null options.
                    SetupIBrowseSimulation(sim);
                    sim.RequestUpdateSolveSufficient(mode);
                    Waiter.WaitForResult(clientDataAccess, sim, null);
                }

                commonTasksUtil.SetSimulationErrorStatus(sim);

                // The simulation's actual mode after the request is returned, not the isAutomatic
                // input, so the caller can see whether the change took effect.
                return (sim.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Enabled);
            };

            var results = await Waiter.ExecuteTask(updateSimulation, timeOut);

            return results;
        }
    }
}
