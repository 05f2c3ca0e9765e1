/*
 * Exposes script-callable operations that import, open, close and undo or redo simulations, each
 * reading its arguments from a dynamic input object. Every public method wraps its work in a
 * delegate and passes it to Waiter.ExecuteTask with the caller's timeout, then returns whatever
 * the delegate produced. Once a sim is available, import and open run the same chain: browse
 * setup, blocking through the client callbacks, error status, scripting options, initial solve,
 * then waiting on ticks until the simulation reports ready. Closing sets error status, waits,
 * closes, waits again, and then polls OpenSims until the sim has gone.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Newtonsoft.Json.Linq;
using Ixvoto.SimCentral.Scripting;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using JetBrains.Annotations;
using Ixvoto.Utilities.Utilities;


namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("Simulation", @"The SimulationManager object is used to manage simulations and their model instances.
For instance, you can use it to import, open and close simulations.")]
    public partial class SimulationManager : IHelper
    {
        #region Private Fields
        /// <summary>
        /// Injected through the MEF constructor and shared by the methods below; the model supplies
        /// OpenSims and ActiveSimulation, and the data access opens sims and supplies the tick
        /// tasks.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        private readonly IClientDataAccess clientDataAccess;
        private readonly ICommonTasksUtil commonTasksUtil;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Not injected. It is taken from the data model's callbacks and used to block each
        /// imported or opened sim for the given timeout.
        /// </summary>
        private readonly IBlockableClientCallbacks clientCallBacks;

        #endregion Private Fields

        /// <summary>
        /// Used for MEF constructor injection
        ///     Imports all the required parameters into the class instance.
        /// </summary>
        /// <param name="clientDataModel"></param>
        /// <param name="clientDataAccess"></param>
        /// <param name="commonTasksUtil"></param>
        /// <param name="monitoringService"></param>
        [ImportingConstructor]
        internal SimulationManager([NotNull] IClientDataModel clientDataModel,
            IClientDataAccess clientDataAccess,
            [NotNull] ICommonTasksUtil commonTasksUtil,
            IMonitoringService monitoringService)
        {
            // Every dependency is checked before any field is assigned, so a partly built instance
            // is never stored.
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            commonTasksUtil.ThrowIfNullArgument(nameof(commonTasksUtil));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));

            // Initialize
            this.clientDataModel = clientDataModel;
            this.clientDataAccess = clientDataAccess;
            this.commonTasksUtil = commonTasksUtil;
            this.monitoringService = monitoringService;

            // An explicit cast, so it throws InvalidCastException at construction if the model's
            // callbacks object does not implement IBlockableClientCallbacks.
            clientCallBacks = (IBlockableClientCallbacks)this.clientDataModel.ClientDataAccess.ClientCallbacks;
        }

        /// <summary>
        /// Import simulation
        /// </summary>
        /// <param name="input">JSON with following fields: simulationPath, timeOut</param>
        /// <returns>string Name of the imported simulation</returns>
        /// <example>
        /// [[[example]]]
        /// </example>
        [ExportMethod("Import simulation")]
        [MethodParameter("simulationPath: string", "simulation path")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("string", @"name of the imported simulation")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> ImportSim(dynamic input)
        {

            // The arguments are read outside the delegate, so a malformed input fails before any
            // work is scheduled.
            var simulationPath = (string)input.simulationPath;
            int timeout = (int)input.timeOut;



            // Runs inside Waiter.ExecuteTask. It blocks synchronously on the import and readiness
            // tasks rather than awaiting them.
            Func<object> func = () =>
            {
                // Overwrites the captured path with its absolute form, resolved against the
                // process's current directory. For example, "sims\a.sim" under C:\work becomes
                // C:\work\sims\a.sim.
                simulationPath = Path.GetFullPath(simulationPath);
                if (!File.Exists(simulationPath))
                {
                    throw new ArgumentException("simulation file doesn't exists", nameof(simulationPath));
                }
                // The simulation is named after the file without its extension, so
                // C:\work\sims\a.sim is imported as "a".
                var simImport = SimulationUtilities.ImportSimulation(this.clientDataModel, Path.GetFileNameWithoutExtension(simulationPath), simulationPath);
                     
                // Task.Wait(int) returns false if the import has not finished within timeout
                // milliseconds. In that case the delegate returns an empty string instead of
                // throwing.
                if (simImport.Wait(timeout))
                {
                    if (simImport.IsFaulted)
                    {
                        // Rethrows the task's exception, or an InvalidOperationException if none
                        // was recorded.
                        throw (simImport.Exception ?? (Exception)new InvalidOperationException());
                    }
                    else
                    {
                        // A completed import that yields no simulation is reported as an
                        // ArgumentException on the path.
                        var sim = simImport.Result ?? throw new ArgumentException("simulation file cannot be imported", nameof(simulationPath));
                        // Set the active simulation upon successful import
                        this.clientDataModel.ActiveSimulation = sim;
                        // Making the sim active comes before the setup chain. OpenSimulation runs
                        // the same chain but does not change the active simulation.
                        this.SetupIBrowseSimulation(sim);

                        // Block screen
                        this.clientCallBacks.Block(sim, timeout);
                        

                        // From here the order matches OpenSimulation: error status, scripting
                        // options, initial solve, the result wait, then the readiness poll.
                        this.commonTasksUtil.SetSimulationErrorStatus(sim);

                        // Set scripting options
                        this.SetScriptingOptions(sim.Name,
                            this.clientDataAccess, timeout); 

                        // Start evaluating the sim if flowsheeting status is on
                        this.commonTasksUtil.WaitOnInitialSolve(sim, null);

                        // Wait for the simTimer to tick and also wait for sim status to turn to ready
                        Waiter.WaitForResult(this.clientDataModel.ClientDataAccess, sim);

                        // The bool from Wait is not checked, so the name is still returned if the
                        // sim is not ready within the timeout.
                        WaitForSimulationToBeReady(sim.Sim, clientDataAccess).Wait(timeout);

                        // The sim's Name is returned, which callers can pass as simulationName to
                        // the close and undo methods.
                        return sim.Name;
                    }
                }
                else
                {
                    return string.Empty;
                }
            };

            // Returns the imported name, or an empty string if the import timed out.
            var result = await Waiter.ExecuteTask(func, timeout);
            return result;

        }
 

        /// <summary>
        /// Open simulation
        /// </summary>
        /// <param name="input">JSON with following fields: simulationName, timeOut</param>
        /// <returns>bool True if the simulation was opened</returns>
        /// <example>
        /// [[[example]]]
        /// </example>
        [ExportMethod("Open simulation")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("timeOut: number", "timeout for the operation to complete")]
        [MethodReturn("boolean", @"true if the simulation was opened")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> OpenSimulation(dynamic input)
        {

             
            // simulationName is matched on SimName, ignoring case, both for the already-open check
            // and after opening.
            var simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;



            // Checks for an already-open sim first, then for an available one, before asking the
            // data access to open it.
            Func<object> func = () =>
            {
                // Check if simulation is already loaded
                ISimulation openSim = clientDataModel.OpenSims.FirstOrDefault(d => string.Equals(d.SimName, simulationName, StringComparison.OrdinalIgnoreCase));
                if (null != openSim)
                {
                    // Returns true straight away. None of the blocking, scripting or solve steps
                    // run for a sim that is already open.
                    return true; //Let me not prompt any message since original code never there

                }
                else
                {
                    // Get the sim
                    openSim = FindAvailableSimulationByName(simulationName);

                    // Check that the simulation exists
                    if (null == openSim)
                    {
                        // The name is neither open nor found among the available simulations.
                        throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                    }
                    else
                    {
                        // Proceed with opening the sim
                        bool opened = clientDataAccess.OpenSim(simulationName).Result;
                        // Check if successful
                        if (opened)
                        {
                            // Get the opened sim object
                            openSim = clientDataModel.OpenSims.FirstOrDefault(d =>
                            string.Equals(d.SimName, simulationName, StringComparison.OrdinalIgnoreCase));
                            if (null == openSim)
                            {
                                // The open reported success but no matching sim appeared in
                                // OpenSims.
                                throw new ArgumentException("simulation doesn't exists", "sim");
                            }
                            else
                            {
                                // This is the same setup chain as ImportSim, keyed on the caller's
                                // name rather than the sim's Name.
                                this.SetupIBrowseSimulation(openSim);

                                // Block screen
                                this.clientCallBacks.Block(openSim, timeout);
                                

                                commonTasksUtil.SetSimulationErrorStatus(openSim);

                                // Set scripting options
                                this.SetScriptingOptions(simulationName,
                                    clientDataAccess, timeout); 

                                // Start evaluating the sim if flowsheeting status is on
                                this.commonTasksUtil.WaitOnInitialSolve(openSim, null);

                                // Wait for the simTimer to tick and also wait for sim status to turn to ready
                                Waiter.WaitForResult(this.clientDataModel.ClientDataAccess, openSim);

                                // As in ImportSim, a readiness timeout is not reported and the
                                // method still returns true.
                                WaitForSimulationToBeReady(openSim.Sim, clientDataAccess).Wait(timeout);

                                return true;
                            }
                        }
                        else
                        {
                            // The data access declined to open the sim; this is returned as false
                            // rather than thrown.
                            return false;
                        }
                    }
                }
            };

            var result = await Waiter.ExecuteTask(func, timeout); 
            return result;
        }

        /// <summary>
        /// WaitFor SimulationToBeReady
        /// </summary>
        private static async Task WaitForSimulationToBeReady(ISimulation simulation, IClientDataAccess clientDataAccess)
        {
            // Check arguments
            simulation.ThrowIfNullArgument(nameof(simulation));
            // Polls readiness once per tick by awaiting the data access's next tick task. The
            // method has no timeout of its own; callers bound their wait with Task.Wait(timeout).
            while (!simulation.IsReadyCompleted)
            {
                await clientDataAccess.GetNextTickTask();
            }
        }

        /// <summary>
        /// Closes all opened simulations.
        /// </summary>
        /// <param name="input">JSON with following fields: timeOut</param>
        /// <returns>number Number of simulations closed</returns>
        /// <example>
        /// [[[example]]]
        /// </example> 
        [ExportMethod("Close all open simulations")]
        [MethodParameter("timeOut: number", "time out information")]
        [MethodReturn("number", "number of closed simulation")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> CloseOpenSimulations(dynamic input)
        {

            // Only the timeout is read. Every open sim is closed without saving.
            int timeout = (int)input.timeOut;



            Func<object> func = () =>
            {
                // The count is taken before closing, so with three sims open the method returns 3.
                var count = clientDataModel.OpenSims.Count;
                // Iterates over a copy, because closing removes sims from OpenSims while the loop
                // is still running.
                foreach (var sim in clientDataModel.OpenSims.ToList())
                {
                    // Each sim gets its error status set and a result wait before Close(false),
                    // then a second wait afterwards.
                    commonTasksUtil.SetSimulationErrorStatus(sim);
                    // BUG 207331 - Prompt to delete sims when closing IDE
                    Waiter.WaitForResult(clientDataAccess, sim);
                    //Jira 2173 - once it's closed close it no need to ask save question. because it asks one question there.
                    sim.Close(false);
                    // wait for close
                    Waiter.WaitForResult(clientDataAccess, sim);
                }


                // Wait for all the sims to close
                Func<bool> closedFunc = () => clientDataModel.OpenSims.Count == 0;
                // Polls through the data access until OpenSims is empty; only then is the count
                // returned.
                Waiter.WaitForInprogress(closedFunc, clientDataAccess);
                return count;
            };

            var result = await Waiter.ExecuteTask(func, timeout);
            return result;

        }

         

        /// <summary>
        /// Closes specified simulation
        /// </summary>
        /// <param name="input">JSON with following fields: simulationName, discard, timeOut</param>
        /// <returns>boolean (not used)</returns>
        /// <example>
        /// [[[example]]]
        /// </example>
        [ExportMethod("Close a simulation, optionally discarding changes")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("discard: boolean", "normally false, but true to discard changes made to the simulation")]
        [MethodParameter("timeOut: number", "time out information")]
        [MethodReturn("boolean", "(not used)")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> CloseSimulation(dynamic input)
        {

            // Unlike OpenSimulation, this method matches on the sim's Name rather than SimName,
            // again ignoring case.
            var simulationName = (string)input.simulationName;
            var discard = (bool)input.discard;
            int timeout = (int)input.timeOut;



            Func<object> func = () =>
            {
                // Only open sims are searched, so closing a sim that is not open throws
                // ArgumentException.
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                   ?? throw (new ArgumentException("simulation doesn't exists", nameof(simulationName)));

                commonTasksUtil.SetSimulationErrorStatus(sim);

                // BUG 207331 - Prompt to delete sims when closing IDE
                Waiter.WaitForResult(clientDataAccess, sim);
                // discard is passed straight through, so true closes the sim without keeping its
                // changes.
                sim.Close(discard);
                // wait for close
                Waiter.WaitForResult(clientDataAccess, sim);

                // True once no open sim carries the name, ignoring case; this covers the case
                // where the close finishes asynchronously.
                Func<bool> closedFunc =() => !clientDataModel.OpenSims.Any(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase));
                Waiter.WaitForInprogress(closedFunc, clientDataAccess);

                // Always true once the sim has closed; failures surface as exceptions instead.
                return true;
            };

            var result = await Waiter.ExecuteTask(func, timeout);
            return result;

        }


        /// <summary>
        /// Undoes or redoes the previous action of a simulation.
        /// </summary>
        /// <param name="input">JSON</param>
        /// <returns>string[]</returns>
        /// <example>
        /// [[[example]]]
        /// </example>
        [ExportMethod("(Internal API.  Not recommended) Undo/Redo the previous action (excluding set parameter/variable value")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("action: string", "Undo/Redo action")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "names of simObjects in the flowsheet")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> UndoRedoSimulation(dynamic input)
        {


            // The action and sim name are read up front, and the options object is used for the
            // timeout and offline settings.
            var simulationName = (string)input.simulationName;
            var action = (string)input.action;
            var apiOptions = input.apiOptions;

            // 180000 is passed as the default timeout when apiOptions does not supply one.
            int timeout = Extensions.GetTimeout(apiOptions, 180000);

            // Unpacked from apiOptions before the delegate runs.
            var (offLine, shouldUnblock) = this.GetOfflineSettings((object)apiOptions);

            Func<object> func = () =>
            {
                // As with closing, only open sims are searched by Name, ignoring case.
                var sim = clientDataModel.OpenSims.Where(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault()
                    ?? throw new ArgumentException("simulation doesn't exists.", nameof(simulationName));

                bool undo, redo;
                // The comparison ignores case, so "undo", "Undo" and "UNDO" all select undo.
                if (action.Equals("Undo", StringComparison.OrdinalIgnoreCase))
                {
                    undo = true;
                    redo = false;
                }
                else if (action.Equals("Redo", StringComparison.OrdinalIgnoreCase))
                {
                    undo = false;
                    redo = true;
                }
                else
                {
                    // Any other action string, including an empty one, is rejected before the
                    // simulation is touched.
                    throw new ArgumentException("invalid action.", nameof(action));
                }

                //Do the Undo/Redo
                var undoRedo = sim.UndoRedoSimulation(undo).Result;

                // wait for command completion
                Waiter.WaitForResult(clientDataAccess, sim);

                // The caller receives null once the undo or redo has been applied and awaited.
                return (object)null;

            };

            // The timeout here comes from apiOptions rather than a timeOut field.
            var result = await Waiter.ExecuteTask(func, timeout);
            return result;

        }

    }

}
