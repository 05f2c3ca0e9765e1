/*
 * Handles scripting requests for simulation-level operations: saving, auto-save mode, scripting
 * options, undo/redo, single clock steps, server statistics and script logs. ExecuteRequest sends
 * a request that carries a unit-of-work message to HelperDirectAccess. A request with a method
 * name and a parameter array goes instead to ProcessRequest, which switches on the name to a
 * static handler. The handlers first check the parameter count through ApiValidator; most then
 * resolve the simulation named by the first parameter. They return a Response with Success or
 * Error and, for some operations, a JSON payload. The handlers share no state, and the class is
 * exported as one shared MEF part.
 */
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.FrontEnd.DirectAccessImplementation;
using SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;
using ISimulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    [Export(typeof(IDirectAccessManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationManager : IDirectAccessManager
    {
        /// <summary>
        /// A unit-of-work message takes precedence, so a request that also has a method name is
        /// still sent down the UoW path; a request with neither yields a null response rather than
        /// an error.
        /// </summary>
        public async Task<Response> ExecuteRequest(Request request, SimSession simSession)
        {
            if (request.UowMsg != null)
            {
                return await HelperDirectAccess.ExecuteUOWCommand(request, simSession).ConfigureAwait(false);
            }

            // An empty parameter array still passes this check; the handler's own count validation
            // then rejects it.
            if (!request.MethodName.IsNullOrEmpty() && (request.Parameters != null))
            {
                return await ProcessRequest(request, simSession).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Method names are matched exactly and case-sensitively, and an unmatched name leaves the
        /// result null. Because this method is not async, validator exceptions are thrown directly,
        /// and the awaiting ExecuteRequest then faults its task with them.
        /// </summary>
        private Task<Response> ProcessRequest(Request request, SimSession simSession)
        {
            string methodName = request.MethodName;
            Response testResults = null;
            switch (methodName)
            {
                case "SaveSimulation":
                    testResults = SaveSimulation(request, simSession);
                    break;
                case "SetAutoSaveMode":
                    testResults = SetAutoSaveMode(request, simSession);
                    break;
                case "SetScriptingOptions":
                    testResults = SetScriptingOptions(request, simSession);
                    break;
                case "UndoRedoSimulation":
                    testResults = UndoRedoSimulation(request, simSession);
                    break;
                case "GetServerStatistics":
                    testResults = GetServerStatistics(request, simSession);
                    break;
                case "RunSingleStep":
                   testResults = RunSingleStep(request);
                    break;  
                case "AppendToLog":
                    testResults = AppendToLog(request, simSession);
                    break;
            }
            
            // The handlers run synchronously, so the result is only wrapped in a completed task.
            return Task.FromResult(testResults);
        }

        [NotNull]
        private static Response RunSingleStep([NotNull] Request request)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);

            // The revision is captured before the step so that the save call receives the revision
            // the simulation had before this request changed it.
            int startRevision = simulation.Revision;

            // The lock is held across the step, the undo tracking and the save, and the using
            // block releases it even if one of them throws.
            using (new SimulationBuilder.RequiredSimLocker(simulation, false))
            {
                // Stepping is allowed only while dynamics is running and paused; in any other
                // state nothing changes and an Error response is returned.
                if (simulation.IsDynamicsAndPaused)
                {
                    // One clock step is taken and then recorded in the undo history as RUN/STEPS
                    // with the count "1", formatted with the invariant culture.
                    simulation.SimulationDynamic.ClockSingleStep();

                    // Add to Undo
                    simulation.SimulationUndoRedo.Track("RUN", "STEPS",
                        1.ToString(CultureInfo.InvariantCulture), null, null);

                    // Whether the default snapshot is also updated depends on the simulation's
                    // current scripting options.
                    DirectAccessUtilMethods.SaveSimulation(simulation, startRevision,
                        simulation.SimulationScriptingOptions().UpdateDefaultSnapshot);

                    return new Response(StatusMsg.State.Success, OperationState.Completed,
                        JsonConvert.SerializeObject(simulation.MainFlowsheet.GetErrorsSummary()));
                }

                // The error path still returns the flowsheet error summary, so the caller can see
                // why the step was refused.
                return new Response(StatusMsg.State.Error, OperationState.Completed,
                        JsonConvert.SerializeObject(simulation.MainFlowsheet.GetErrorsSummary()));
            }
        }

        [NotNull]
        private static Response SetAutoSaveMode([NotNull] Request request, SimSession simSession)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);
            ApiValidator.ValidateForBoolean(request.Parameters[1], out var autoMode, "autoMode");
            // Only the flag on the main flowsheet is changed; no save is done here.
            simulation.MainFlowsheet.IsAutoSaveModeEnabled = autoMode;

            return new Response(StatusMsg.State.Success, OperationState.Completed, null);
        }

        [NotNull]
        private static Response SaveSimulation([NotNull] Request request, 
                                                SimSession simSession)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);
            // The save ignores the scripting options; a false return becomes an Error response
            // with no payload.
            if (!simulation.ForceSaveIgnoringScriptingOptions())
            {
                return new Response(StatusMsg.State.Error, OperationState.Completed, null);
            }

            return new Response(StatusMsg.State.Success, OperationState.Completed, null);
            
        }

        [NotNull]
        private static Response SetScriptingOptions([NotNull] Request request, SimSession simSession)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);
            // The second parameter goes to SetOptions as it is, with no validation at this level.
            simulation.SimulationScriptingOptions().SetOptions(request.Parameters[1]);

            return new Response(StatusMsg.State.Success, OperationState.Completed, null);
        }

        [NotNull]
        private static Response UndoRedoSimulation([NotNull] Request request, SimSession simSession)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);
            ApiValidator.ValidateForString(request.Parameters[1], out string undoRedo, "action");
            // The match is exact and case-sensitive, so "undo" or "REDO" throws an
            // ArgumentException.
            if (undoRedo != "Undo" && undoRedo != "Redo")
            {
                throw new System.ArgumentException("action is invalid", "action");
            }

            // A synthetic unit of work with one dirty Simulation item is built, carrying the
            // current revision and the action under the "UndoRedo" key, so the undo/redo logic can
            // take it like a client message.
            var undoRedoWork = new UnitOfWorkMsg()
            {
                DirtyItems = new[] { new ItemMsg{ObjectId = simulation.ObjectId,
                    Name = simulation.Name, 
                    ItemType = "Simulation",
                    ObjectRevision = simulation.Revision,
                    Strings = new Dictionary<string, string>{{"UndoRedo", undoRedo}}}}
            };

            // The session id is passed along with the synthetic message.
            simulation.SimulationUndoRedo.UpdateSimulationOnUndoRedo(undoRedoWork, simSession.SessionId);

            // Collect all Refresh Required Names
            var refreshRequired = new List<string>(simulation.MainIFlowsheet.GetAllSubmodels().Select(model => model.Name));
            // The response lists every name the client should refresh: all submodel names, then
            // one name per graphical object. Duplicates are kept; for example, submodel "M1" and
            // object "Pump1" give ["M1","Pump1"].
            foreach (var obj in simulation.MainIFlowsheet.GraphicalObjectsDictionary.Values)
            {
                // Alias Names
                if (obj is IVariableReference)
                {
                    // Variable references contribute their "Name" string value instead of their
                    // object name.
                    refreshRequired.Add(obj.GetSValue("Name"));
                    continue;
                }

                refreshRequired.Add(obj.Name);
            }

            // Return Result
            return new Response(StatusMsg.State.Success, OperationState.Completed, JsonConvert.SerializeObject(refreshRequired));
        }

        /// <summary>PRIVATE METHODS</summary>
        [NotNull]
        private static Response GetServerStatistics([NotNull] Request request, SimSession simSession)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 1);

            // Create Result
            int closedSimulationsStillInMemoryCount = SimSession.ClosedSimulationsStillInMemoryCount();

            // Return Result
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"ClosedSimulationsStillInMemoryCount", closedSimulationsStillInMemoryCount.ToString(CultureInfo.InvariantCulture)}
            };
            // The parameter count must be exactly 1 even though the parameter is not read. The
            // result is a case-insensitive dictionary with one entry whose count is formatted with
            // the invariant culture, for example {"ClosedSimulationsStillInMemoryCount":"3"}.
            return new Response(StatusMsg.State.Success, OperationState.Completed,
                JsonConvert.SerializeObject(result));
        }
        
        [NotNull]
        private static Response StartLog([NotNull] Request request, SimSession simSession)
        {
            // Validate Parameters
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);
            ApiValidator.ValidateForString(request.Parameters[1], out string logName,
                "logName");
            ApiValidator.ValidateForString(request.Parameters[2], out string message,
                "message");
            var uniqueLogName = $"{logName} (script)"; 

            try
            {
                simulation.GetExtension<ILogManager>().SetLog(uniqueLogName, message);
                return new Response(StatusMsg.State.Success, OperationState.Completed, null);
            }
            catch (Exception exception)
            {
                LogUtilities.LogError($"StartLog failed for simulation '{simulation.Name}', " +
                    $"log '{uniqueLogName}': {exception.Message}");
                return new Response(StatusMsg.State.Error, OperationState.Completed, null);
            }
        }

        /// <summary>
        /// Accepts 3 or 4 parameters: simulation name, log name, message and an optional resetLog
        /// flag that defaults to false.
        /// </summary>
        [NotNull]
        private static Response AppendToLog([NotNull] Request request, SimSession simSession)
        {
            // Validate Parameters
            if (request.Parameters.Length != 3 && request.Parameters.Length != 4)
            {
                // This check stands in for ApiValidator's exact-count check because two counts are
                // allowed.
                throw new ArgumentException($"AppendToLog expects 3 or 4 parameters, but received {request.Parameters.Length}");
            }

            ApiValidator.ValidateForSimulationName(request.Parameters[0], out ISimulation simulation);
            ApiValidator.ValidateForString(request.Parameters[1], out string logName, "logName");
            ApiValidator.ValidateForString(request.Parameters[2], out string message, "message");

            bool resetLog = false;
            if (request.Parameters.Length == 4)
            {
                ApiValidator.ValidateForBoolean(request.Parameters[3], out resetLog, "resetLog");
            }

            // The suffix is added to every script log name, so logName "Run" writes to the log
            // "Run (script)".
            var uniqueLogName = $"{logName} (script)";

            try
            {
                var logManager = simulation.GetExtension<ILogManager>();

                // When resetLog is true, the message replaces the log's content through SetLog;
                // otherwise it is appended.
                if (resetLog)
                {
                    logManager.SetLog(uniqueLogName, message);
                }
                else
                {
                    logManager.AppendToLog(uniqueLogName, message);
                }

                return new Response(StatusMsg.State.Success, OperationState.Completed, null);
            }
            catch (Exception exception)
            {
                // Only failures from the log manager are caught and turned into an Error response;
                // validation failures above the try still throw to the caller.
                LogUtilities.LogError($"AppendToLog failed for simulation '{simulation.Name}', " +
                    $"log '{uniqueLogName}': {exception.Message}");
                return new Response(StatusMsg.State.Error, OperationState.Completed, null);
            }
        }
    }
}
