/*
 * Handles scenario listing, status, run and stop as direct-access requests on one simulation. The
 * constructor fills RequestProcessors from DirectAccessMethodAttribute.Discover over this
 * instance, and each handler below has the delegate signature stored there. The read handlers
 * check the parameter count, serialize anonymous objects with Json.NET and return read-only
 * results. Run and stop resolve the named scenario and pass it to the simulation's undo/redo
 * service, viewed as IScenarios. Once that run-state change has completed, they answer with the
 * string "True".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using Newtonsoft.Json;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScenarioManager : SimulationBasedDirectAccessManager
    {
        /// <summary>
        /// Each string-keyed entry pairs a method definition with the handler delegate to call. The
        /// map is set once in the constructor and only read afterwards.
        /// </summary>
        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition,
            Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>>)>
            RequestProcessors { get; }

        [ImportingConstructor]
        public ScenarioManager()
        {
            RequestProcessors = DirectAccessMethodAttribute.Discover(this);
        }

        /// <summary>
        /// Returns every scenario in the simulation as a JSON array, with the run state given as
        /// its declared name.
        /// </summary>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> GetScenarios(ISimSessionInternal simSession, Request request,
            ISimulation simulation, CancellationToken cancellationToken)
        {
            // Named as the test API's scenario status (049's ExternalType.ScenarioStatus) reads them.
            object getScenario(IScenario scenario) => new
            {
                scenario.Name,
                scenario.Description,
                scenario.ErrorMessage,
                isStaleError = scenario.ErrorState.HasStaleError,
                isParserError = scenario.ErrorState.HasParserError,
                isInputError = scenario.ErrorState.HasInputError,
                isSolverError = scenario.ErrorState.HasSolverError,
                runStatus = scenario.RunState.ToDeclaredName()
            };

            // Exactly one parameter is required, and its content is not read. A simulation with no
            // scenarios gives the JSON text [].
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);
            var scenarios = simulation.IScenarios;
            return Task.FromResult<DirectAccessMethodReturnValue>(
                ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(scenarios.Select(getScenario).ToArray())));
        }

        /// <summary>
        /// Uses the same object shape as GetScenarios, but for one scenario chosen by name,
        /// serialized as a single object rather than an array.
        /// </summary>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static Task<DirectAccessMethodReturnValue> GetScenarioStatus(ISimSessionInternal simSession, Request request,
            ISimulation simulation, CancellationToken cancellationToken)
        {
            // Named as the test API's scenario status (049's ExternalType.ScenarioStatus) reads them.
            object getScenario(IScenario scenario) => new
            {
                scenario.Name,
                scenario.Description,
                scenario.ErrorMessage,
                isStaleError = scenario.ErrorState.HasStaleError,
                isParserError = scenario.ErrorState.HasParserError,
                isInputError = scenario.ErrorState.HasInputError,
                isSolverError = scenario.ErrorState.HasSolverError,
                runStatus = scenario.RunState.ToDeclaredName()
            };

            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            // Parameters[1] holds the scenario name. The validator resolves it to the scenario
            // instance, which is then serialized.
            ApiValidator.ValidateForScenarioName(request.Parameters[1], simulation, out var scenarioToCheckStatus);

            return Task.FromResult<DirectAccessMethodReturnValue>(
                ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(getScenario(scenarioToCheckStatus))));
        }

        /// <summary>
        /// Requests a stop for the named scenario under the caller's session and waits for that
        /// run-state change before replying.
        /// </summary>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static async Task<DirectAccessMethodReturnValue> StopScenario(ISimSessionInternal simSession,
            Request request, ISimulation simulation, CancellationToken cancellationToken)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            var scenarioName = request.Parameters[1];
            ApiValidator.ValidateForScenarioName(scenarioName, simulation, out var scenario);

            // If the undo/redo service does not implement IScenarios, this cast throws
            // InvalidCastException.
            await ((IScenarios)simulation.UndoRedoService).ProcessScenarioRunStateChange(
                    simSession.SessionId, ScenarioRunState.StopScenario, scenario)
                .ConfigureAwait(false);
            // The success payload is bool.TrueString, the text True.
            return ReturnHelper.AsSuccessfulReadOnlyRequest(bool.TrueString);
        }

        /// <summary>
        /// Starts the named scenario and does not reply until the execute run-state change has
        /// completed.
        /// </summary>
        [DirectAccessMethod(false, DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public static async Task<DirectAccessMethodReturnValue> RunScenario(ISimSessionInternal simSession,
            Request request, ISimulation simulation, CancellationToken cancellationToken)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            var scenarioName = request.Parameters[1];
            ApiValidator.ValidateForScenarioName(scenarioName, simulation, out var scenario);
            // Kept in a local so the cancellation callback and the execute call go through the
            // same service.
            var scenarioUndoRedoService = (IScenarios)simulation.UndoRedoService;
            // If the caller cancels while the run is in progress, a stop is issued for the same
            // scenario and session. The registration is disposed once the run state change
            // completes.
            using (cancellationToken.Register(() =>
            {
                // Ignore the result.
                scenarioUndoRedoService.ProcessScenarioRunStateChange(simSession.SessionId,
                    ScenarioRunState.StopScenario, scenario);
            }))
            {
                // Awaited inside the using block, so stop-on-cancel stays registered exactly as
                // long as the execute call is pending.
                await scenarioUndoRedoService
                    .ProcessScenarioRunStateChange(simSession.SessionId, ScenarioRunState.ExecuteScenario, scenario)
                    .ConfigureAwait(false);
            }
            return ReturnHelper.AsSuccessfulReadOnlyRequest(bool.TrueString);
        }
    }
}
