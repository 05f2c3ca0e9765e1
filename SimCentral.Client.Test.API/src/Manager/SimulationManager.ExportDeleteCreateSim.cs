/*
 * Exposes simulation undo/redo, export, delete and create operations to a scripting test API, each
 * reading its arguments from a dynamic input object. Undo/redo is one direct-access call. Export,
 * delete and create each wrap their work in a closure and pass it, with the caller's timeout, to
 * Waiter.ExecuteTask. Inside those closures, completion is detected by polling
 * clientDataModel.OpenSims or the file system. CreateSim sets clientDataModel.ActiveSimulation,
 * and the setup steps after it read that value.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Utilities;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
    
namespace SimCentral.Client.Test.API.Manager
{
    public partial class SimulationManager : IHelper
    {
        public async Task<dynamic> UndoRedoSimulation_DirectAccess(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var action = (string)input.action;
            const string objectName = "ISimulationManager";
            const string methodName = "UndoRedoSimulation";
            var options = (ApiOptions)ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = options.Timeout.Value;
            var response = await HelperDirectAccess.Execute(objectName, methodName, new string[] { simulationName, action }, clientDataAccess, timeout);
            // false.ToString() is "False", so a successful call whose value is that text yields
            // null, as does any non-success state; otherwise the value is parsed as a JSON string
            // array.
            return response.State == SimSessionService.StatusMsg.State.ACTION_SUCCESS && response.Value != false.ToString() ? JsonConvert.DeserializeObject<string[]>(response.Value) : null;
        }

        [ExportMethod("Export simulation")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("simulationPath: string", "simulation path")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the simulation was exported or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> ExportSim(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string simPath = (string)input.simulationPath;
            int timeout = (int)input.timeOut;
            Func<dynamic> taskFunc = () =>
            {

                // The name match is case-insensitive. An unknown name throws ArgumentException
                // inside the closure, before any export is requested.
                ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(s => String.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                // Resolving against the current working directory makes the existence check below
                // test the same absolute path that was handed to the export call.
                simPath = Path.GetFullPath(simPath);
                var exportTask = clientDataAccess.ExportSim(simulation, simPath);
                // Blocks this closure's thread until the export reports its error code.
                var result = exportTask.Result;
                if (result == ExportError.NONE)
                {
                    // Completion is judged only by a file existing at simPath, so a file already
                    // at that path also satisfies the wait.
                    Func<bool> exportInProgress = () => File.Exists(simPath);
                    Waiter.WaitForInprogress(exportInProgress, clientDataAccess, simulation );

                    return true;
                }
                return false;

            };

            dynamic result = await Waiter.ExecuteTask(taskFunc, timeout, null);

            return result;

        }

        [ExportMethod(" Delete simulation")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", "if the simulation was deleted or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> DeleteSim(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            Func<dynamic> taskFunc = () =>
            {
                // Lookup order: available simulations first, then open ones. If neither matches,
                // deletion is requested by name alone and foundSim stays null.
                ISimulation foundSim = FindAvailableSimulationByName(simulationName);
                if (foundSim == null)
                {
                    foundSim = clientDataModel.OpenSims.FirstOrDefault(sim => sim.Name.Equals(simulationName, StringComparison.OrdinalIgnoreCase));
                    if (foundSim == null)
                    {
                        clientDataAccess.DeleteSimulationByName(simulationName);
                    }
                }
                if (foundSim != null)
                {
                    clientDataAccess.DeleteSim(foundSim);
                }
                // foundSim can be null here when the by-name delete path was taken.
                Waiter.WaitForResult(clientDataAccess, foundSim, null);
                // Succeeds only if no simulation in the refreshed list matches the name
                // case-insensitively. For example, deleting "Sim1" returns false if "sim1" still
                // exists.
                return RefreshedAllSims().All(s => !string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            };

            dynamic result = await Waiter.ExecuteTask(taskFunc, timeout, null);

            return result;

        }

        [ExportMethod(" Create simulation")]
        [MethodParameter("creator: string", "creator name")]
        [MethodParameter("template: string | null", "template name, can be null if no template")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string", "simulation name")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> CreateSim(dynamic input)
        {
            string creator = (string)input.creator;
            string template = (string)input.template;
            int timeout = (int)input.timeOut;
            Func<dynamic> taskFunc = () =>
            {
                // Snapshots the open names before creation so the new simulation can be told apart
                // afterwards.
                var initialSims = clientDataModel.OpenSims.Select(d => d.Name).ToList();

                clientDataAccess.CreateSim(creator, template);

                // Treats any change in the open-simulation count as the creation finishing.
                Func<bool> doneCreatingNewSim = () => !(clientDataModel.OpenSims.Count == initialSims.Count);
                Waiter.WaitForInprogress(doneCreatingNewSim, clientDataAccess, null);
                // Picks the first open simulation whose name was not in the snapshot. The steps
                // below all act on this ActiveSimulation, so it must be set first.
                clientDataModel.ActiveSimulation = clientDataModel.OpenSims.First(s => !initialSims.Contains(s.Name));
                SetupIBrowseSimulation(clientDataModel.ActiveSimulation);
                clientCallBacks.Block(clientDataModel.ActiveSimulation,timeout );
                SetScriptingOptions(clientDataModel.ActiveSimulation.Name,clientDataAccess, timeout);
                commonTasksUtil.WaitOnInitialSolve(clientDataModel.ActiveSimulation, null);
                // Waits until the simulation reports a non-empty mode; this runs after the initial
                // solve wait.
                Func<bool> modeSet = () => !string.IsNullOrEmpty(clientDataModel.ActiveSimulation.CurrentSimulationMode.ToString());
                Waiter.WaitForInprogress(modeSet, clientDataAccess, clientDataModel.ActiveSimulation);
                return clientDataModel.ActiveSimulation.Name;
            };

            dynamic result = await Waiter.ExecuteTask(taskFunc, timeout, null);

            return result;

        }
    }
}
