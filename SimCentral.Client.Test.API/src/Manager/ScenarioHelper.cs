/*
 * Exposes scenario operations to script callers: running, stopping, listing and reporting the
 * status of scenarios in an open simulation. Each exported method reads simulationName,
 * scenarioName and apiOptions from a dynamic input and filters the options. Unless UseClientAccess
 * names that operation, the call goes to a _DirectAccess twin. That twin invokes the same-named
 * method on "IScenarioManager" through HelperDirectAccess and turns the Response into a bool or
 * deserialized status. Otherwise a delegate works on the in-process client data model under
 * Waiter.ExecuteTask, resolving names through GetSimulationAndScenario, which also switches the
 * active simulation. RunScenario additionally sends a stop and logs the status when its wait times
 * out.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using JetBrains.Annotations;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.Interfaces;

using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Scripting.Interface;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using static SimCentral.Client.Test.API.ExternalType;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Exported under the manager name "Scenario"; the only state is the three references fixed in
    /// the constructor, so every call works from its own input.
    /// </summary>
    [ExportManager("Scenario")]
    public class ScenarioHelper : IHelper
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IClientDataAccess clientDataAccess;
        /// <summary>
        /// Used only by RunScenario to block the simulation's client callbacks while a run is
        /// awaited.
        /// </summary>
        private readonly IBlockableClientCallbacks clientCallBacks;

        [ImportingConstructor]
        internal ScenarioHelper([NotNull] IClientDataModel clientDataModel, IClientDataAccess clientDataAccess)
        {
            // A null model or data access fails at construction rather than on the first scenario
            // call.
            this.clientDataModel = clientDataModel ?? throw new System.ArgumentNullException(nameof(clientDataModel));
            this.clientDataAccess = clientDataAccess ?? throw new System.ArgumentNullException(nameof(clientDataAccess));
            // Taken from the model's own ClientDataAccess rather than the injected parameter; the
            // cast throws InvalidCastException if those callbacks do not implement
            // IBlockableClientCallbacks.
            clientCallBacks = (IBlockableClientCallbacks)(clientDataModel.ClientDataAccess.ClientCallbacks);
        }

        #region Scenario



        /// <summary>
        /// This is the portion of the code that the API caller will call if they want
        /// to use the standard API path (where they expect SimCentral to handle the details)
        /// </summary>
        
        [ExportMethod("Run scenario")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("scenarioName: string", " scenarioName")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return if the scenario is run.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> RunScenario(dynamic input )
        {
            string simulationName = input.simulationName;
            string scenarioName = input.scenarioName;
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // The same timeout bounds the whole delegate, the callback block and the completion
            // wait, and is reused for the stop and status calls after a timeout.
            int timeout = (int)apiOptions.Timeout;

            // The case-insensitive "RunScenario" entry in UseClientAccess selects the client-model
            // path; without it the request goes to the direct-access twin with the original input.
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "RunScenario", StringComparison.OrdinalIgnoreCase))
            {
                return await RunScenario_DirectAccess(input);
            }

            // Runs inside Waiter.ExecuteTask, so ArgumentExceptions for unknown simulation or
            // scenario names are raised inside that task.
            Func<object> f = delegate
            {
                ISimulation simulation;
                IScenario scenario;
                GetSimulationAndScenario(simulationName, scenarioName, out simulation, out scenario);

                // The run is requested by writing Submitted into RunState; only afterwards are the
                // callbacks blocked and completion awaited, so the wait concerns the run just
                // submitted.
                scenario.Update(nameof(scenario.RunState), ScenarioRunState.Submitted);

                clientCallBacks.Block(simulation, timeout);

                bool status = Waiter.WaitForScenarioRunCompletion(scenario, clientDataAccess, timeout);
                return status;
            };

            object runStatus = await Waiter.ExecuteTask(f, timeout);
            string statusStr = runStatus as string;
            // A string result starting with "$TIMEOUT" (any case) is treated as a timeout; any
            // other result, such as the bool from the completion wait, goes back unchanged.
            if (statusStr == null || !statusStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
            {
                return runStatus;
            }

            LogUtilities.LogInfo("Waiting for Scenario run timed out.  Sending stop");
            #region stop the run

            // Reuses the exported methods with an anonymous object whose apiOptions is the bare
            // timeout number, so their path depends on what Filter makes of that value.
            await StopScenario(new { simulationName, scenarioName, apiOptions = timeout });

            object status = await GetScenarioStatus(new { simulationName, scenarioName, apiOptions = timeout });
            ExternalType.ScenarioStatus scenarioStatus = status as ExternalType.ScenarioStatus;
            // If the status call did not yield a ScenarioStatus, for example false from a failed
            // direct call, that value is returned instead of the timeout string.
            if (scenarioStatus == null)
            {
                return status;
            }

            LogUtilities.LogInfo("Scenario runStatus: {0}", scenarioStatus.runStatus);

            #endregion

            // After stopping and logging, the caller still receives the "$TIMEOUT" string, not the
            // status object.
            return statusStr;
        }

        /// <summary>
        /// Sends the two names to the remote RunScenario and reports true only when the state is
        /// Success and Value equals bool.TrueString exactly; a Value of "true" in lower case gives
        /// false.
        /// </summary>
        public async Task<object> RunScenario_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string scenarioName = (string)input.scenarioName;

            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // Positional order must match the remote method: simulation name first, then scenario
            // name.
            object[] param = new object[] { simulationName, scenarioName };
            Response result = await HelperDirectAccess.Execute("IScenarioManager", nameof(RunScenario), param, clientDataAccess, timeout);
            return result.State == SimSessionService.StatusMsg.State.Success && result.Value == bool.TrueString;
        }


        /// <summary>
        /// This is the portion of the code that the API caller will call if they want
        /// to use the standard API path (where they expect SimCentral to handle the details)
        /// </summary>

        #region Scenario

        [ExportMethod("Stop scenario")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("scenarioName: string", " scenarioName")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return status")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> StopScenario(dynamic input)
        {
            string simulationName = input.simulationName;
            string scenarioName = input.scenarioName;
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // Same switch as RunScenario, keyed on "StopScenario".
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "StopScenario", StringComparison.OrdinalIgnoreCase))
            {
                return await StopScenario_DirectAccess(input);
            }

            Func<object> f = delegate
            {
                ISimulation simulation;
                IScenario scenario;
                GetSimulationAndScenario(simulationName, scenarioName, out simulation, out scenario);

                // Only the AbortRequested flag is written and true returned at once; nothing waits
                // for the run to actually stop.
                scenario.Update(nameof(scenario.RunState), ScenarioRunState.AbortRequested);

                return true;
            };

            return await Waiter.ExecuteTask(f, timeout);
        }


        public async Task<object> StopScenario_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string scenarioName = (string)input.scenarioName;

            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            object[] param = new object[] { simulationName, scenarioName };
            // Result is reduced exactly as in RunScenario_DirectAccess: Success plus a Value of
            // "True".
            Response result = await HelperDirectAccess.Execute("IScenarioManager", nameof(StopScenario), param, clientDataAccess, timeout);
            return result.State == SimSessionService.StatusMsg.State.Success && result.Value == bool.TrueString;
        }


        [ExportMethod("Get scenarios")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{name: string, errorMessage: string, isStaleError: boolean, isParserError: boolean, isInputError: boolean, isSolverError: boolean, runStatus: string  }[]", "return scenario status information")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetScenarios(dynamic input)
        {
            string simulationName = input.simulationName;
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // Same switch as the other operations, keyed on "GetScenarios".
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "GetScenarios", StringComparison.OrdinalIgnoreCase))
            {
                return await GetScenarios_DirectAccess(input);
            }

            Func<object> f = delegate
            {
                // Resolves the simulation by a first case-insensitive name match without
                // GetSimulationAndScenario, so listing does not change the active simulation.
                ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                // ToArray builds the snapshots inside the task, so the scenarios are enumerated
                // within the timeout rather than later by the caller.
                return simulation.Scenarios.Select(scenario => ExternalType.ScenarioStatus.Create(scenario)).ToArray();
            };

            return await Waiter.ExecuteTask(f, timeout);
        }

        public async Task<object> GetScenarios_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            object[] param = new object[] { simulationName };
            Response result = await HelperDirectAccess.Execute("IScenarioManager", nameof(GetScenarios), param, clientDataAccess, timeout);

            // On Success, Value is parsed as a JSON array of ScenarioStatus; any other state
            // yields false instead of an array, so callers must check the type.
            return result.State == SimSessionService.StatusMsg.State.Success ? JsonConvert.DeserializeObject<ExternalType.ScenarioStatus[]>(result.Value) : (object)false;
        }


        [ExportMethod("Scenario Status")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("scenarioName: string", " scenarioName")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{name: string, errorMessage: string, isStaleError: boolean, isParserError: boolean, isInputError: boolean, isSolverError: boolean, runStatus: string  }", "return scenario status information")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetScenarioStatus(dynamic input)
        {
            string simulationName = input.simulationName;
            string scenarioName = input.scenarioName;
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            // Same switch as the other operations, keyed on "GetScenarioStatus".
            if (!StringUtilities.Contains(apiOptions.UseClientAccess, "GetScenarioStatus", StringComparison.OrdinalIgnoreCase))
            {
                return await GetScenarioStatus_DirectAccess(input);
            }

            Func<object> f = delegate
            {
                ISimulation simulation;
                IScenario scenario;
                GetSimulationAndScenario(simulationName, scenarioName, out simulation, out scenario);

                // The status snapshot is taken only after Waiter.WaitForResult returns for the
                // simulation, all within the timeout passed to ExecuteTask.
                Waiter.WaitForResult(clientDataAccess, simulation);

                return ExternalType.ScenarioStatus.Create(scenario);
            };

            return await Waiter.ExecuteTask(f, timeout);
        }

        public async Task<object> GetScenarioStatus_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string scenarioName = input.scenarioName;
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;

            object[] param = new object[] { simulationName, scenarioName};
            Response result = await HelperDirectAccess.Execute("IScenarioManager", nameof(GetScenarioStatus), param, clientDataAccess, timeout);

            // Parses a single ScenarioStatus object from Value on Success; other states give
            // false, which RunScenario's timeout path passes back as is.
            return result.State == SimSessionService.StatusMsg.State.Success ? JsonConvert.DeserializeObject<ExternalType.ScenarioStatus>(result.Value) : (object)false;
        }



        /// <summary>
        /// Both lookups take the first case-insensitive name match; an unknown simulation or
        /// scenario throws ArgumentException naming the offending parameter.
        /// </summary>
        private void GetSimulationAndScenario(string simulationName, string scenarioName, out ISimulation simulation, out IScenario scenario)
        {
            simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            // ActiveSimulation is set before the scenario lookup, so an unknown scenario name
            // still leaves the matched simulation active when the exception is thrown.
            clientDataModel.ActiveSimulation = simulation ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

            scenario = simulation.Scenarios.FirstOrDefault(s => string.Equals(s.Name, scenarioName, StringComparison.OrdinalIgnoreCase));
            if (scenario == null)
            {
                throw new ArgumentException("scenario doesn't exists", nameof(scenarioName));
            }

        }

        #endregion
        #endregion
    }
}
