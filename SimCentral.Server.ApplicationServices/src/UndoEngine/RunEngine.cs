/*
 * Runs a scenario, which is an ordered list of text commands, against a simulation and returns one
 * combined result task. Run checks preconditions, marks the scenario Running and loops over the
 * commands in RunCommands. Each command is sent by name to a handler. Most handlers build a
 * unit-of-work message for an UpdateUoWProcessor; RUN STEPS, FOR and UNTIL call the dynamic
 * simulation directly. After many commands a matching "Test" method reads the simulation back and
 * marks the command with SemanticTestError when the change did not show up. The mediator's
 * LastSolveStatus is shared state: it is cleared when a run starts, and it is read and cleared
 * after a SOLVE and after each command. The scenario's Stopping state is checked between commands
 * and is handed to the dynamic runs.
 */
#region Using Directives - Use alphabetical order and fully qualified type names for clarity.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Thermo.External.Interfaces;
using static SimCentral.Server.ApplicationServices.UoWProcessor.UpdateUoWProcessor;

#endregion


namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Holds no per-run state of its own: each call works on the scenario and simulation it is
    /// given, plus the shared mediator status and the static stopwatch and histogram data used for
    /// the performance report.
    /// </summary>
    public class RunEngine
    {
        /// <summary>
        /// Largest absolute gap allowed between the value a SET asked for and the value read back.
        /// A request of 22.0 that reads back as 22.0000005 passes, while 22.00001 marks the command
        /// with SemanticTestError.
        /// </summary>
        private const double Tolerance = 0.000001;
        /// <summary>
        /// Only its nullable LastSolveStatus is used here. It is true or false after a solve and
        /// null when no status is pending. Every reader sets it back to null so that one status is
        /// never counted for two commands.
        /// </summary>
        private readonly IScenarioRunEngineMediator ruleEngineMediator;
        private readonly ISimulationManager simulationManager;

        public RunEngine(int sessionId, ISimulationManager simulationManager, IScenarioRunEngineMediator ruleEngineMediator)
        {
            this.simulationManager = simulationManager;
            this.ruleEngineMediator = ruleEngineMediator;
        }

        /// <summary>
        /// Runs the whole scenario and bumps its Revision twice: once in
        /// InitializeScenarioExecution when Running is set, and again at the end after the final
        /// run state is written.
        /// </summary>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> Run(IScenario scenario, ISimulation simulation)
        {
            // ScenarioHasError is true only for a parser error without a solver error. A scenario
            // that has both kinds of error still runs.
            if (ScenarioHasError(scenario))
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Returns at once, changing nothing, when the simulation's undo/redo store reports any
            // entry for the Completed run state.
            if (simulation.SimulationUndoRedo.Get(ScenarioRunState.Completed).Any())
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Simulation time is read before any command moves it, so the report can show the span
            // of time covered by this run.
            var originalStartTime = simulation.Time.Value;

            // The timers and histogram must be cleared before the stopwatch scope opens. Otherwise
            // the diagnostic report would mix in figures from earlier runs.
            ResetPerformanceCalculations();

            Task<AnalyzeAndSolveResult> result;
            // The using scope covers the setup, every command and the auto-solve. The report reads
            // the same stopwatch index only after the scope has closed.
            using (LogUtilities.DiagSolver.RunStopwatch(Stopwatches.Index.ScenarioTotalRun))
            {
                InitializeScenarioExecution(scenario);

                result = RunCommands(scenario, simulation);
                // The auto-solve runs after the loop, even when the loop stopped early because of
                // an error or a user stop.
                result = HandleAutoSolverScenario(simulation, result);
            }

            WritePerformanceReport(scenario.Name, originalStartTime, simulation.Time.Value, simulation.IsFastTime);

            // This comes after the report and before the final Revision bump, so the state the
            // client sees with the last revision is Ran or ParserError, not Running.
            RunRan(scenario);

            ++scenario.Revision;
            return result;
        }

        /// <summary>
        /// Only when solve sufficiency is On is a solve message sent and combined into the result;
        /// otherwise the result passes through unchanged. The cast throws when the simulation does
        /// not implement ISimulationInternal.
        /// </summary>
        private Task<AnalyzeAndSolveResult> HandleAutoSolverScenario(ISimulation simulation, Task<AnalyzeAndSolveResult> result)
        {
            if (((ISimulationInternal)simulation).SolveSufficiencyMode == SolveSufficiencyEnabled.On)
            {
                // Unlike RunSolveCommand, this does not read LastSolveStatus. Any status the solve
                // leaves is cleared by InitializeScenarioExecution at the start of the next run.
                var solveSufficiencyResult = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetSolveUnitOfWorkMsg(simulation)));
                result = result.With(solveSufficiencyResult);
            }

            return result;
        }

        /// <summary>
        /// Always logs the total run time. The three solver reports are added only when the
        /// diagnostic flags are on, which is the same condition ResetPerformanceCalculations uses
        /// to clear them.
        /// </summary>
        private static void WritePerformanceReport(string scenarioName, double startTime, double endTime, bool isFastTime)
        {
            const int scenarioIndex = Stopwatches.Index.ScenarioTotalRun;
            var elapsedMilliseconds = Stopwatches.Sws[scenarioIndex].ElapsedMilliseconds;

            // Milliseconds are turned into seconds with a double divisor, so 2500 ms is logged as
            // 2.5 sec rather than truncated to 2.
            var elapsedSec = elapsedMilliseconds / 1000.0;
            LogUtilities.WriteLine("********* Runtime for Scenario: '{0}' = {1} sec.".FormatWith(scenarioName, elapsedSec));

            if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
            {
                LogUtilities.WriteLine(MeasureSolverReport.DynamicHeaderReport(startTime, endTime, isFastTime)); //writes what elements of the report to include
                LogUtilities.WriteLine(MeasureSolverReport.GenericPerformanceReport());
                LogUtilities.WriteLine(PerfHistogram.Report());
            }
        }

        /// <summary>
        /// Clears the shared static timers and histogram only in diagnostic mode, the only mode in
        /// which WritePerformanceReport prints them.
        /// </summary>
        private static void ResetPerformanceCalculations()
        {
            if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
            {
                Stopwatches.Index.ResetStaticTimersForSolverReport();
                PerfHistogram.Clear();
            }
        }

        /// <summary>
        /// Parser error with no solver error gives true. Parser error together with a solver error,
        /// or no parser error at all, gives false and the run goes ahead.
        /// </summary>
        private static bool ScenarioHasError(IScenario scenario)
        {
            return !scenario.ErrorState.HasSolverError && scenario.ErrorState.HasParserError;
        }

        /// <summary>
        /// A state that is already Ran is kept, for instance when RunCommands handled a stop. Any
        /// other state, including Running or a Stopping that was set after the last command,
        /// becomes Ran or ParserError.
        /// </summary>
        private static void RunRan(IScenario scenario)
        {
            if (scenario.RunState != ScenarioRunState.Ran)
            {
                // A run without a parser error has run (stopped by the user or not).
                scenario.RunState = !scenario.ErrorState.HasParserError
                    ? ScenarioRunState.Ran
                    : ScenarioRunState.ParserError;
            }
        }

        /// <summary>
        ///     Runs the scenario commands.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="simulation">The simulation.</param>
        /// <returns></returns>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunCommands(IScenario scenario, ISimulation simulation)
        {
            // Starts from a completed task so that each command's task can be chained onto it with
            // With.
            var result = AnalyzeAndSolveResult.CompletedTask;
            // Commands run strictly in list order. Each one may leave input, parser or solver
            // errors that decide whether the loop goes on.
            foreach (var eachScenarioCommand in scenario.Commands)
            {
                // If the user hit the STOP button, stop the scenario from running.
                if (scenario.RunState == ScenarioRunState.Stopping)
                {
                    // The check happens before each command, so a stop request lets the current
                    // command finish and takes effect at the next one.
                    scenario.RunState = ScenarioRunState.Ran; // Since user wants us to stop now, mark the scenario as Ran.
                    break;
                }

                // Clears the solver error left on this command by an earlier run before it runs
                // again, so the checks below only see errors from this run.
                eachScenarioCommand.SetSolverError(ScenarioEngineErrorsState.NoError);
                result = result.With(Run(eachScenarioCommand, simulation));
                // An input error alone ends the loop and leaves the command's state as the handler
                // set it. A parser error also ends the loop, but first marks the command with
                // SolverError.
                if (eachScenarioCommand.ErrorState.HasInputError || eachScenarioCommand.ErrorState.HasParserError)
                {
                    if (!eachScenarioCommand.ErrorState.HasParserError)
                    {
                        // As we continue running the scenario after errors are set on the scenario commands, we encounter solver error on the scenario
                        // commands. As we don't have option to cancel out the RUN command, don't tamper the scenario error state even if encountered
                        break;
                    }
                    eachScenarioCommand.SetSolverError(ScenarioEngineErrorsState.SolverError);

                    break;
                }

                // The mediator holds the status of the last solve triggered by this command; it is
                // cleared after reading so the next command does not inherit it. A failed solve marks the
                // command; a solved one leaves the command's own check (e.g. a set that did not take) as it is.
                var lastSolveStatus = ruleEngineMediator.LastSolveStatus;
                // When no solve happened during this command, the status is null and the command's
                // error state is left alone.
                if (lastSolveStatus.HasValue)
                {
                    if (!lastSolveStatus.Value)
                    {
                        eachScenarioCommand.SetSolverError(ScenarioEngineErrorsState.SolverError);
                    }

                    ruleEngineMediator.LastSolveStatus = null;
                }

                // Any solver error ends the loop, with one exception. When the first command in
                // the list carries IsSolverAuto, its solver error does not stop later commands.
                if (eachScenarioCommand.ErrorState.HasSolverError && (eachScenarioCommand != scenario.Commands[0] || !eachScenarioCommand.IsSolverAuto))
                {
                    break;
                }
            }

            // Falls back to a completed task if chaining the command results left null, because
            // callers chain onto this value.
            return result ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Must run before any command. Clearing LastSolveStatus here keeps a status left by an
        /// earlier run, or by an auto-solve, from being charged to the first command.
        /// </summary>
        private void InitializeScenarioExecution(IScenario scenario)
        {
            scenario.RunState = ScenarioRunState.Running;
            ruleEngineMediator.LastSolveStatus = null; // Ensure that after the commands we don't keep the prior run's status
            ++scenario.Revision;
        }

        /// <summary>
        /// Matches the command name exactly, upper case included. An unknown name does nothing and
        /// sets no error on the command.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> Run(ScenarioCommand scenarioCommand, ISimulation sim)
        {
            switch (scenarioCommand.CommandName)
            {
                case "VARIABLE":
                    return RunVariableCommands(scenarioCommand, sim);
                case "PARAMETER":
                    return RunParameterSetCommand(scenarioCommand, sim);
                case "RUN":
                    return RunRunCommands(scenarioCommand, sim);
                case "SOLVE":
                    return RunSolveCommand(scenarioCommand, sim);
                case "SOLVER":
                    return RunSolverModeCommand(scenarioCommand, sim);
                case "MODE":
                    return RunModeCommand(scenarioCommand, sim);
                case "SNAPSHOT":
                    return RunSnapshotCommands(scenarioCommand, sim);
                case "SCENARIO":
                    return RunScenarioCommand(scenarioCommand, sim);
                default:
                    return AnalyzeAndSolveResult.CompletedTask;
            }
        }

        /// <summary>
        /// Fills the fields shared by every ChangeVariable message; callers then add PropertyType
        /// and either Value or IsFixed. For an Arg2Name of "Mass.CoolantInCoolerFin", ParentModel
        /// becomes "Mass", while ModelName comes from the variable's owner.
        /// </summary>
        private static ChangeVariableData SetChangeVariableCommonData(ScenarioCommand scenarioCommand, ISimulation simulation, IVariableInstance varObject)
        {
            var changeVariableData = new ChangeVariableData();
            var modelName = GetParentModelName(simulation, scenarioCommand.Arg2Name);
            changeVariableData.SimulationName = simulation.Name;
            changeVariableData.ParentModel = modelName;
            changeVariableData.ModelName = varObject.Owner.Name;
            changeVariableData.VariableFlattenName = scenarioCommand.Arg2Name;
            changeVariableData.ArrayIndexName = scenarioCommand.Arg2IndexName;
            changeVariableData.ObjectId = varObject.ObjectId;
            return changeVariableData;
        }

        /// <summary>
        /// Runs the unit of work and returns its result, or a completed task if it produced none or failed.
        /// </summary>
        /// <param name="updateUoWProcessor">The update uo w processor.</param>
        [MustUseReturnValue]
        private static Task<AnalyzeAndSolveResult> RunUpdateUoW(UpdateUoWProcessor updateUoWProcessor)
        {
            Task<AnalyzeAndSolveResult> returnValue = null;
            try
            {
                // DecodeMessage must come first. It yields both the message type and the payload
                // object from the processor's message, and ProcessUnitOfWork needs both.
                var messageType = updateUoWProcessor.DecodeMessage(out var obj);
                returnValue = updateUoWProcessor.ProcessUnitOfWork(obj, messageType, false);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so returnValue stays null and the caller
                // gets a completed task in its place.
                LogUtilities.LogError(e);
            }
            return returnValue ?? AnalyzeAndSolveResult.CompletedTask;
        }


        /// <summary>
        /// Runs after the mode change. It compares the mode the command asked for with the mode the
        /// simulation now reports.
        /// </summary>
        private static void RunModeCommandTest(ScenarioCommand scenarioCommand, SimulationMode newMode, ISimulation simulation)
        {
            if (newMode != simulation.CurrentSimulationMode)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }
        }


        /// <summary>
        /// Runs after the SET unit of work has been processed, so it reads the value the simulation
        /// holds once the change went through.
        /// </summary>
        private static void RunVariableSetCommandTest(ScenarioCommand scenarioCommand, ChangeVariableData changeVariableData, IVariableInstance varObject)
        {
            // After the set, check whether the variable is the right value
            var varValueAfterSet = varObject.Value;
            // With an array index, the element's value is compared. If the element cannot be
            // found, the check falls back to the whole variable's value.
            if (!string.IsNullOrEmpty(changeVariableData.ArrayIndexName))
            {
                var subVarObject = varObject.GetArrayElement(changeVariableData.ArrayIndexName);
                if (subVarObject != null)
                {
                    varValueAfterSet = subVarObject.Value;
                }
            }
            if (Math.Abs(changeVariableData.Value - varValueAfterSet) > Tolerance)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }
        }

        /// <summary>
        /// Parses Arg2 as a number using the current culture and, when Arg3 names a unit, converts
        /// it into the simulation's internal time unit. On a failed parse it returns false, and
        /// TryParse leaves forInterval at 0.
        /// </summary>
        private static bool ParseTimeArgument(ScenarioCommand scenarioCommand, ISimulation simulation, out double forInterval)
        {
            var bret = double.TryParse(scenarioCommand.Arg2, out forInterval);
            if (bret)
            {
                var forArgUnitOfMeasure = scenarioCommand.Arg3;
                if (!string.IsNullOrEmpty(forArgUnitOfMeasure))
                {
                    // We need to convert from the user selected UOM to the simulation's internal UOM
                    forInterval = UomConverter.Convert(simulation.Time.InternalUnit, forArgUnitOfMeasure, forInterval, simulation.Time.VarType);
                }
            }

            return bret;
        }


        /// <summary>
        /// Checks whether the saved snapshot exists.
        /// When no snapshot name is given, the snapshot before the last one is checked.
        /// </summary>
        private static void RunSnapshotSaveCommandTest(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var snapShotName = scenarioCommand.Arg2;
            Snapshot snapshot = null;
            if (!string.IsNullOrEmpty(snapShotName))
            {
                snapshot = simulation.Snapshots.FirstOrDefault(s => s.Name == snapShotName);
            }
            else
            {
                if (simulation.Snapshots.Count > 1)
                {
                    snapshot = simulation.Snapshots[simulation.Snapshots.Count - 2];
                }
            }
            if (snapshot == null)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }
        }

        /// <summary>
        /// Compares the requested mode with the simulation's mode after the change. An unrecognized
        /// SOLVER argument reaches this check with the sentinel value from RunSolverModeCommand.
        /// </summary>
        private static void RunSolverModeCommandTest(ScenarioCommand scenarioCommand, ISimulation simulation, SolveSufficiencyEnabled mode)
        {
            if (mode != simulation.SolveSufficiencyMode)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }
        }

        /// <summary>
        /// Splits on every dot. "A.B.C" gives "A", while a name without a dot, such as "X", gives
        /// the main flowsheet's name. A null name throws.
        /// </summary>
        private static string GetParentModelName(ISimulation simulation, string flattenName)
        {
            var flattenNames = flattenName.Split(new[] { ".", }, StringSplitOptions.None);
            return flattenNames.Length >= 2 ? flattenNames[0] : simulation.MainFlowsheet.Name;
        }

        /// <summary>
        /// Runs the variable commands.
        /// This function is returns unit of work data that contains all variables changed and various flags.
        /// The caller must not ignore the return data.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunVariableCommands(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            Task<AnalyzeAndSolveResult> returnValue = null;

            // Get the dictionary with the variable instances
            if (!ScenarioCommand.GetVariableInstance(simulation.PrimaryKeyVariableDictionary, scenarioCommand.Arg2ObjectId, out var varObject))
            {
                scenarioCommand.Parse(true); // This will Parse and update the Id
                if (!ScenarioCommand.GetVariableInstance(simulation.PrimaryKeyVariableDictionary, scenarioCommand.Arg2ObjectId, out varObject))
                {
                    scenarioCommand.SetError(ScenarioEngineErrorsState.InputError);
                    // Bumping Revision together with ErrorMessage lets the client pick up the new
                    // message, as the SET handler notes.
                    scenarioCommand.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Variable {0} not found in simulation {1}", scenarioCommand.Arg2, simulation.Name);
                    ++scenarioCommand.Revision;
                    return AnalyzeAndSolveResult.CompletedTask;
                }
            }

            // We have what we need, so run the appropriate command
            switch (scenarioCommand.Arg1)
            {
                case "SET":
                    returnValue = RunVariableSetCommand(scenarioCommand, simulation, varObject);
                    break;
                case "RAMP":
                    returnValue = RunVariableRampCommand(scenarioCommand, simulation, varObject);
                    break;
                case "CALCULATE":
                case "SPECIFY":
                    returnValue = RunVariableSpecificationCommand(scenarioCommand, simulation, varObject);
                    break;
            }

            return returnValue;
        }


        /// <summary>
        /// Runs the run commands.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="sim">The sim.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunRunCommands(ScenarioCommand scenarioCommand, ISimulation sim)
        {
            var returnValue = AnalyzeAndSolveResult.CompletedTask;
            switch (scenarioCommand.Arg1)
            {
                case "STEPS":
                    returnValue = returnValue.With(RunStepsCommand(scenarioCommand, sim));
                    break;
                case "STEADYSTATE":
                    returnValue = returnValue.With(RunSteadyStateCommand(sim));
                    break;
                case "FOR":
                    returnValue = returnValue.With(RunRunForCommand(scenarioCommand, sim));
                    break;
                case "UNTIL":
                    returnValue = returnValue.With(RunRunUntilCommand(scenarioCommand, sim));
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Runs the snapshot commands.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="sim">The sim.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSnapshotCommands(ScenarioCommand scenarioCommand, ISimulation sim)
        {
            // An unknown Arg1 returns a completed task and leaves the command's error state as it
            // is.
            Task<AnalyzeAndSolveResult> returnValue;
            switch (scenarioCommand.Arg1)
            {
                case "SAVE":
                    returnValue = RunSnapshotSaveCommand(scenarioCommand, sim);
                    break;
                case "REVERT":
                    returnValue = RunSnapshotRevertCommand(scenarioCommand, sim);
                    break;
                case "RESET":
                    returnValue = RunSnapshotResetCommand(scenarioCommand, sim);
                    break;
                default:
                    returnValue = AnalyzeAndSolveResult.CompletedTask;
                    break;
            }

            return returnValue;
        }

        // Arg1 - SET, Arg2 - full path to variable name, Arg3 - value, Arg4 - UOM.
        /// <summary>
        /// Runs a SET command on a variable (e.g. VARIABLE SET Mass.CoolantInCoolerFin 22.0 C).
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="varObject">The variable object to set.</param>
        /// <returns></returns>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunVariableSetCommand(ScenarioCommand scenarioCommand, ISimulation simulation, IVariableInstance varObject)
        {
            var changeVariableData = SetChangeVariableCommonData(scenarioCommand, simulation, varObject);
            changeVariableData.PropertyType = "Value";

            double arg3VarValue;
            // double.TryParse uses the current culture, so "22.5" and "22,5" parse differently
            // depending on the server's culture.
            if (string.IsNullOrEmpty(scenarioCommand.Arg3) || !double.TryParse(scenarioCommand.Arg3, out arg3VarValue))
            {
                RunVariableSetCommandTest(scenarioCommand, changeVariableData, varObject);
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Now check and not ignore conversion of the user chosen UOM back into the unit the variable is in
            var uom = scenarioCommand.Arg4;
            if (!string.IsNullOrEmpty(uom))
            {
                // We need to convert from the user selected UOM to the simulation's internal UOM
                arg3VarValue = UomConverter.Convert(varObject.InternalUnit, uom, arg3VarValue, varObject.VarType, true, simulation.CurrentSlateName,
                    simulation.Slates);

                // A NaN from the converter means the unit could not be applied. The command gets
                // an input error and no change is sent to the simulation.
                if (double.IsNaN(arg3VarValue))
                {
                    scenarioCommand.SetError(ScenarioEngineErrorsState.InputError);
                    scenarioCommand.ErrorMessage = $"UOM {uom} not found for variable {scenarioCommand.Arg2}";
                    ++scenarioCommand.Revision; // Force the connection to the client to refresh the scenarioCommand's ErrorMessage
                    return AnalyzeAndSolveResult.CompletedTask;
                }
            }

            changeVariableData.Value = arg3VarValue;
            changeVariableData.IsSetByUser = true;

            // Send the variable with the value to the simulation manager
            var updateUoWProcessor = new UpdateUoWProcessor(simulationManager) { RunScenarios = true };
            // RunScenarios is set only here and in RunParameterSetCommand. RAMP outside dynamics,
            // CALCULATE and SPECIFY send their messages without it.
            var result = updateUoWProcessor.ProcessUnitOfWork(changeVariableData, MessageType.ChangeVariable, false);

            RunVariableSetCommandTest(scenarioCommand, changeVariableData, varObject);
            return result;
        }

        /// <summary>
        /// Runs a ramp command on  the variable (e.g. VARIABLE RAMP Mass.CoolantInCoolerFin 22 C to 42C for 30 sec.)
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="varObject">The variable object to ramp.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunVariableRampCommand(ScenarioCommand scenarioCommand, ISimulation simulation, IVariableInstance varObject)
        {
            // Var to ramp - variableFlatten name
            // Destination value - variableValueToSet
            // UOM of destination value - rampToUOM
            // Time to get to it - forInterval
            // UOM of the time to ramp to - forArgUnitOfMeasure
            // simulation for the Unit or Measure converter
            double variableValueToSet, forInterval;
            if (string.IsNullOrEmpty(scenarioCommand.Arg3) || string.IsNullOrEmpty(scenarioCommand.Arg5) ||
                !double.TryParse(scenarioCommand.Arg3, out variableValueToSet) || !double.TryParse(scenarioCommand.Arg5, out forInterval))
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Convert the variableValueToSet (destination value) into the variable's unit
            variableValueToSet = !string.IsNullOrEmpty(scenarioCommand.Arg4)
                ? UomConverter.Convert(varObject.InternalUnit, scenarioCommand.Arg4, variableValueToSet, varObject.VarType, true)
                : variableValueToSet;
            // Convert the moment to the simulation's internal time unit before putting the ramp on it
            forInterval = !string.IsNullOrEmpty(scenarioCommand.Arg6)
                ? UomConverter.Convert(simulation.Time.InternalUnit, scenarioCommand.Arg6, forInterval, simulation.Time.VarType, true)
                : forInterval;

            // In dynamics the ramp is handed to RampConductor with the interval, the time step,
            // the start time and the array index, and it plays out as the simulation advances.
            // Nothing is sent through a unit of work and the value is not checked.
            if (simulation.CurrentSimulationMode == SimulationMode.Dynamics)
            {
                // If we're in dynamic mode, we want to place a ramp command
                simulation.SimulationDynamic.RampConductor.AddRamp(forInterval, simulation.TimeStep, varObject, variableValueToSet, simulation.Time.Value,
                                                                   scenarioCommand.Arg2IndexName); // Pass the array index
                return AnalyzeAndSolveResult.CompletedTask;
            }


            // Otherwise set the variable directly to the variableValueToSet, which is in the variable's unit
            return SetVariableValue(scenarioCommand, simulation, varObject, variableValueToSet);
        }

        /// <summary>
        /// Builds the same ChangeVariable message as SET, but without RunScenarios and without the
        /// value check that follows SET.
        /// </summary>
        private Task<AnalyzeAndSolveResult> SetVariableValue(ScenarioCommand scenarioCommand, ISimulation simulation, IVariableInstance varObject, double varValue)
        {
            var changeVariableData = SetChangeVariableCommonData(scenarioCommand, simulation, varObject);
            changeVariableData.PropertyType = "Value";

            // Send the variable with the value to the simulation manager
            changeVariableData.Value = varValue;
            changeVariableData.IsSetByUser = true;
            var updateUoWProcessor = new UpdateUoWProcessor(simulationManager);
            return updateUoWProcessor.ProcessUnitOfWork(changeVariableData, MessageType.ChangeVariable, false);
        }

        /// <summary>
        /// @examples: VARIABLE CALCULATE BlockfromIP.EvaluateOutputVariable
        /// VARIABLE SPECIFY BlockfromIP.EvaluateOutputVariable
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="varObject">The variable object to calculate or specify.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunVariableSpecificationCommand(ScenarioCommand scenarioCommand, ISimulation simulation, IVariableInstance varObject)
        {
            Task<AnalyzeAndSolveResult> returnValue;
            // Get the SPECIFY or CALCULATE type
            var isSpecified = scenarioCommand.Arg1 == "SPECIFY";

            // A whole variable is changed through a ChangeVariable message with PropertyType
            // "IsFixed". An array element needs a model-level message that carries a
            // "Fixed[index]" flag, sent through RunUpdateUoW.
            if (string.IsNullOrEmpty(scenarioCommand.Arg2IndexName))
            {
                // If there's no index name, Call the change variable with the fixed flag.
                var changeVariableData = SetChangeVariableCommonData(scenarioCommand, simulation, varObject);
                changeVariableData.PropertyType = "IsFixed";
                changeVariableData.IsFixed = isSpecified;

                // Send the variable with the value to the simulation manager
                var updateUoWProcessor = new UpdateUoWProcessor(simulationManager);
                returnValue = updateUoWProcessor.ProcessUnitOfWork(changeVariableData, MessageType.ChangeVariable, false);
            }
            else
            {
                returnValue = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetVariableElementSetSpecifyUnitOfWorkMsg(simulation, varObject,
                    scenarioCommand.Arg2IndexName, isSpecified)));
            }

            // The check runs on both paths and reads the spec state for the mode the simulation is
            // in at that moment.
            RunVariableSpecificationCommandTest(scenarioCommand, varObject, simulation.CurrentSimulationMode);
            return returnValue ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// The spec state is read for the given mode, and an array element's own state replaces it
        /// when the element exists. CALCULATE passes when the variable is not fixed and SPECIFY
        /// passes when it is; any other Arg1 leaves isSet false and marks the command.
        /// </summary>
        private static void RunVariableSpecificationCommandTest(ScenarioCommand scenarioCommand, IVariableInstance varObject, SimulationMode currentSimulationMode)
        {
            var isSet = false;
            var isFixed = varObject.IsSpecifiedInMode(currentSimulationMode);
            if (!string.IsNullOrEmpty(scenarioCommand.Arg2IndexName))
            {
                var varElementObject = varObject.GetArrayElement(scenarioCommand.Arg2IndexName);
                if (varElementObject != null)
                {
                    isFixed = varElementObject.IsSpecifiedInMode(currentSimulationMode);
                }
            }
            if (scenarioCommand.Arg1 == "CALCULATE")
            {
                isSet = !isFixed;
            }
            if (scenarioCommand.Arg1 == "SPECIFY")
            {
                isSet = isFixed;
            }
            if (!isSet)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }
        }

        /// <summary>
        /// Runs the parameter set command.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunParameterSetCommand(IScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var originalId = scenarioCommand.Arg2ObjectId;
            if (!simulation.PrimaryKeyParameterDictionary.TryGetValue(originalId, out var paramObject))
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            // Get what the value was set to.
            if (string.IsNullOrEmpty(scenarioCommand.Arg3))
            {
                // No value passed in, return empty task.
                return AnalyzeAndSolveResult.CompletedTask;
            }

            var changeParameterObject = paramObject;
            if (changeParameterObject.IsParameterReadOnly)
            {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            object parameterValue;
            // Int parameters are parsed as double too, so an Arg3 of "3.5" gets through for an Int
            // parameter, and the value is sent as a double.
            if (changeParameterObject.LmParameterDataType == LmParameterDataType.Double || changeParameterObject.LmParameterDataType == LmParameterDataType.Int)
            {
                // Convert the value to a double
                if (!double.TryParse(scenarioCommand.Arg3, out var doubleValue))
                {
                    return AnalyzeAndSolveResult.CompletedTask;
                }

                var uom = scenarioCommand.Arg4;
                if (!string.IsNullOrEmpty(uom))
                {
                    doubleValue = UomConverter.Convert(paramObject.InternalUnit, uom, doubleValue, paramObject.ParameterType, true,
                        simulation.CurrentSlateName, simulation.Slates);
                }

                parameterValue = doubleValue;
            }
            else if (changeParameterObject.LmParameterDataType == LmParameterDataType.ThermoTable
                                                               || changeParameterObject.LmParameterDataType == LmParameterDataType.Filename
                                                               || changeParameterObject.LmParameterDataType == LmParameterDataType.XssltransformFile)
            {
                // Thermo tables, file names and transform files are resolved through
                // ScenarioUtilities using the simulation's name. Every other type is sent as the
                // raw Arg3 string.
                parameterValue = ScenarioUtilities.GetScenarioCommandParameterValue(scenarioCommand.Arg3, simulation.Name);
            }
            else
            {
                parameterValue = scenarioCommand.Arg3;
            }

            var updateUoWProcessor = new UpdateUoWProcessor(simulationManager) { RunScenarios = true };
            // The flatten name is used both for the parent model name and for the parameter's
            // flatten name; GetChangeParameterData decides whether to keep it.
            return updateUoWProcessor.ProcessUnitOfWork(GetChangeParameterData(simulation, parameterValue, paramObject, scenarioCommand.Arg2IndexName, scenarioCommand.Arg2Name),
                MessageType.ChangeParameter, false);
        }

        /// <summary>
        /// The parent model comes from the first dot-separated segment of the flatten name.
        /// ParameterFlattenName is left null for thermo tables and set to the flatten name for
        /// every other type.
        /// </summary>
        private static ChangeParameterData GetChangeParameterData(ISimulation simulation, object parameterValue, IParameterInstance paramObject, string arg2IndexName, string flattenName)
        {
            return new ChangeParameterData
            {
                ParameterValue = parameterValue,
                AttributeType = "Value",
                IsSetByUser = true,
                ParameterId = paramObject.ObjectId,
                ParameterOwnerId = paramObject.Owner.ObjectId,
                ParentModelName = GetParentModelName(simulation, flattenName),
                SimulationName = simulation.Name,
                ArrayIndexName = arg2IndexName,
                ParameterFlattenName = paramObject.LmParameterDataType == LmParameterDataType.ThermoTable ? null : flattenName,
            };
        }

        /// <summary>
        /// Sends a simulation-level Solve message, then turns any pending status into NoError or
        /// SolverError on this command.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSolveCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            // Solve this sim.
            var result = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetSolveUnitOfWorkMsg(simulation)));
            var lastSolveStatus = ruleEngineMediator.LastSolveStatus;
            if (lastSolveStatus.HasValue)
            {
                scenarioCommand.SetSolverError(lastSolveStatus.Value ? ScenarioEngineErrorsState.NoError : ScenarioEngineErrorsState.SolverError);
                // Clearing the status here means the check in RunCommands finds nothing for this
                // command and keeps the error state just set.
                ruleEngineMediator.LastSolveStatus = null;
            }
            return result;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSolverModeCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            // The out-of-range value works as a "no mode" marker. AUTO gives On, MANUAL gives Off,
            // and any other argument keeps the marker.
            var basicStepMode = (SolveSufficiencyEnabled)ushort.MaxValue;
            var str = scenarioCommand.Arg1;
            if (str == "AUTO")
            {
                basicStepMode = SolveSufficiencyEnabled.On;
            }
            if (str == "MANUAL")
            {
                basicStepMode = SolveSufficiencyEnabled.Off;
            }

            Task<AnalyzeAndSolveResult> returnValue = null;
            // Enum.IsDefined keeps the marker from being sent. An unrecognized argument sends
            // nothing, but the check below still runs.
            if (Enum.IsDefined(typeof(SolveSufficiencyEnabled), basicStepMode))
            {
                returnValue = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetSolveSufficiencyUnitOfWorkMsg(simulation, basicStepMode)));
            }

            RunSolverModeCommandTest(scenarioCommand, simulation, basicStepMode);
            return returnValue ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Returns an already-completed task holding default(Saved) when the flowsheet has a
        /// specification error or Arg2 is not an integer. In the integer case no error is set.
        /// </summary>
        [MustUseReturnValue]
        private static Task<Saved> RunStepsCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var saved = Task.FromResult(default(Saved));
            if (CheckSpecificationError(scenarioCommand, simulation))
            {
                return saved;
            }

            if (int.TryParse(scenarioCommand.Arg2, out var num))
            {
                // The step count is turned into time. With a TimeStep of 0.5 and an Arg2 of "20",
                // the simulation runs for 10 time units.
                var forInterval = simulation.TimeStep * num;
                var scenario = (Scenario)scenarioCommand.Owner;
                // The lambda is handed to RunFor and reads the scenario's live RunState, so a stop
                // requested during the run can be seen there. The cast throws if the command's
                // owner is not a Scenario.
                saved = simulation.SimulationDynamic.RunFor(forInterval, () => scenario.RunState == ScenarioRunState.Stopping);
            }

            return saved;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSteadyStateCommand(ISimulation simulation)
        {
            // Runs the dynamic simulation toward steady state through one simulation-level
            // message; no status is read and no check is made afterward.
            return RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetRunSteadyStateUnitOfWorkMsg(simulation)));
        }

        [MustUseReturnValue]
        private static Task<Saved> RunRunForCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var saved = Task.FromResult(default(Saved));
            if (CheckSpecificationError(scenarioCommand, simulation))
            {
                return saved;
            }

            var result = ParseTimeArgument(scenarioCommand, simulation, out var forInterval);
            if (result)
            {
                // It's a number, run for the seconds chosen
                var scenario = (Scenario)scenarioCommand.Owner;
                saved = simulation.SimulationDynamic.RunFor(forInterval, () => scenario.RunState == ScenarioRunState.Stopping);
            }

            return saved;
        }

        /// <summary>
        /// Shared by STEPS, FOR and UNTIL. A specification error on the main flowsheet marks the
        /// command with SolverError, which usually makes RunCommands stop after it.
        /// </summary>
        private static bool CheckSpecificationError(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            if (simulation.MainFlowsheet.HasSpecificationError)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SolverError);
                return true;
            }
            return false;
        }

        [MustUseReturnValue]
        private static Task<Saved> RunRunUntilCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var saved = Task.FromResult(default(Saved));
            if (CheckSpecificationError(scenarioCommand, simulation))
            {
                return saved;
            }

            // The parse result is ignored, so an Arg2 that does not parse reaches RunUntil with an
            // interval of 0.
            ParseTimeArgument(scenarioCommand, simulation, out var forInterval);

            // A command with a template error runs nothing and returns default(Saved).
            if (!scenarioCommand.HasTemplateError)
            {
                // Run until the condition is met
                var scenario = (Scenario)scenarioCommand.Owner;
                if (scenarioCommand.ScenarioCondition != null)
                {
                    // Both condition calls run before either result is checked. If either reports
                    // an error, the command gets an input error and the run does not start.
                    var setVariablesMapResult = scenarioCommand.ScenarioCondition.SetVariablesMapAndErrorMessage(scenarioCommand);
                    var evalConditionToSetErrorResult =
                        scenarioCommand.ScenarioCondition.EvaluateConditionToSetError(scenarioCommand);
                    if (setVariablesMapResult != ScenarioEngineErrorsState.NoError || evalConditionToSetErrorResult != ScenarioEngineErrorsState.NoError)
                    {
                        scenarioCommand.SetError(ScenarioEngineErrorsState.InputError);// since error set
                        ++scenarioCommand.Revision;
                        return saved;
                    }
                    // When neither call left a message, any earlier error on the command is
                    // cleared and its Revision is bumped, so the client sees the cleared state.
                    if (string.IsNullOrEmpty(scenarioCommand.ErrorMessage))
                    {
                        scenarioCommand.SetError(ScenarioEngineErrorsState.NoError);
                        ++scenarioCommand.Revision;
                    }
                }
                // A null condition is passed to RunUntil as it is; the condition checks above are
                // skipped in that case.
                saved = simulation.SimulationDynamic.RunUntil(forInterval, scenarioCommand.ScenarioCondition, () => scenario.RunState == ScenarioRunState.Stopping);
            }

            return saved;
        }

        /// <summary>
        /// Mode command to switch the simulation to the mode the user picks
        /// @examples:
        /// MODE DYNAMIC
        /// MODE STEADYSTATE
        /// MODE TABULAR
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunModeCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var newSimulationModeString = scenarioCommand.Arg1;

            Task<AnalyzeAndSolveResult> returnValue = null;
            // Matching ignores case. When parsing fails, no message is sent and TryParse leaves
            // newMode at the enum's default value, which the ramp clearing and the check below
            // still use.
            if (Enum.TryParse(newSimulationModeString, true, out SimulationMode newMode))
            {
                returnValue = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetChangeModeUnitOfWorkMsg(simulation, newMode)));
            }

            // When we change mode, clear all ramps - ticket# 4308
            if (newMode != SimulationMode.Dynamics)
            {
                // Ramps are cleared for every mode except Dynamics, including the case where the
                // requested mode failed to parse.
                simulation.ScenarioRampMonitor.ClearRampCommands();
            }

            RunModeCommandTest(scenarioCommand, newMode, simulation);
            return returnValue ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Runs the snapshot save command.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSnapshotSaveCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            // Sends the save message, then checks by name, or the second-to-last snapshot when no
            // name is given, that the snapshot now exists.
            var returnValue = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetSnapshotSaveUnitOfWorkMsg(simulation, scenarioCommand.Arg2)));

            RunSnapshotSaveCommandTest(scenarioCommand, simulation);

            return returnValue;
        }

        /// <summary>
        /// Runs a revert to a snapshot and clears the ramp commands.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSnapshotRevertCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var snapshotName = scenarioCommand.Arg2;
            // Ramps are cleared after the revert message, so ramps set before the revert do not
            // carry over into the restored state.
            var uoWResult = RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetSnapshotRevertUnitOfWorkMsg(simulation, snapshotName)));
            simulation.ScenarioRampMonitor.ClearRampCommands();

            RunRevertTest(snapshotName, simulation, scenarioCommand);
            return uoWResult;
        }

        /// <summary>
        /// Unlike the save check, names are matched without regard to case. A null name never
        /// matches, so the command is marked.
        /// </summary>
        private static void RunRevertTest(string snapshotName, ISimulation simulation, ScenarioCommand scenarioCommand)
        {
            if (!simulation.Snapshots.Any(s => s.Name.Equals(snapshotName, StringComparison.OrdinalIgnoreCase)))
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }
        }

        /// <summary>
        /// Runs the snapshot reset command.
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="simulation">The simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunSnapshotResetCommand(ScenarioCommand scenarioCommand, ISimulation simulation)
        {
            var snapshotName = scenarioCommand.Arg2;
            return RunUpdateUoW(new UpdateUoWProcessor(simulationManager, GetSnapshotResetUnitOfWorkMsg(simulation, snapshotName)));
        }

        /// <summary>
        /// Runs a scenario in a scenario
        /// </summary>
        /// <param name="scenarioCommand">The scenario command.</param>
        /// <param name="sim">The sim.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunScenarioCommand(ScenarioCommand scenarioCommand, ISimulation sim)
        {
            var scenarioName = scenarioCommand.Arg1;
            // The name match is exact. Arg1 holds the scenario name here, not a sub-command.
            var scenario = sim.Scenarios.FirstOrDefault(s => s.Name == scenarioName);
            if (scenario == null)
            {
                scenarioCommand.SetError(ScenarioEngineErrorsState.InputError);
                scenarioCommand.ErrorMessage = "Scenario " + scenarioName + " not found in simulation " + sim.Name;
                ++scenarioCommand.Revision;
                return AnalyzeAndSolveResult.CompletedTask;
            }
            // Runs the other scenario through the same Run, with all its preconditions. That run
            // sets its own state and revisions and resets LastSolveStatus at its start.
            var returnValue = Run(scenario, sim);
            // Errors in the nested scenario are reported on this command only as
            // SemanticTestError; the nested scenario's own error state is left as it is.
            if (scenario.ErrorState.HasInputError || scenario.ErrorState.HasSolverError)
            {
                scenarioCommand.SetSolverError(ScenarioEngineErrorsState.SemanticTestError);
            }

            return returnValue;
        }

        /// <summary>
        /// Builds a model-level message aimed at the variable's owner, with the variable as its
        /// only dirty item. For an index of "2", the item carries IsScenarioRun=true and "Fixed[2]"
        /// set to isSpecified.
        /// </summary>
        private static UnitOfWorkMsg GetVariableElementSetSpecifyUnitOfWorkMsg(ISimulation simulation, IVariableInstance varObject, string arrayIndexName, bool isSpecified)
        {
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsgByHandle(simulation);
            unitOfWork.NameKey = varObject.OriginalFullName;
            unitOfWork.ObjectId = varObject.Owner.ObjectId;
            unitOfWork.ItemType = "Model";

            unitOfWork.DirtyItems = new[] { new ItemMsg { Name = varObject.Name, ObjectId = varObject.ObjectId, ItemType = "Variable" } };
            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool> { { "IsScenarioRun", true } };
            unitOfWork.DirtyItems[0].Bools.Add($"Fixed[{arrayIndexName}]", isSpecified);
            return unitOfWork;
        }

        private static UnitOfWorkMsg GetSolveSufficiencyUnitOfWorkMsg(ISimulation simulation, SolveSufficiencyEnabled solveSufficiencyEnabled)
        {
            // The base message's only dirty item is the simulation itself, so DirtyItems[0] is
            // safe to index and Strings and Bools are replaced outright.
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsg(simulation);

            // On is sent as "On" and Off as "Off".
            unitOfWork.DirtyItems[0].Strings = new Dictionary<string, string> { { "SolveSufficiencyMode", (solveSufficiencyEnabled == SolveSufficiencyEnabled.On ? "On" : "Off") } };

            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool> { { "IsScenarioRun", true } };

            return unitOfWork;
        }

        private static UnitOfWorkMsg GetSolveUnitOfWorkMsg(ISimulation simulation)
        {
            // The "Solve" key inside Strings is what this message carries; it is the same key the
            // auto-solve path sends.
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsg(simulation);

            unitOfWork.DirtyItems[0].Strings = new Dictionary<string, string> { { "Solve", "Solve" } };

            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool> { { "IsScenarioRun", true } };

            return unitOfWork;
        }

        /// <summary>
        /// Gets the change mode unit of work message.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="mode">The new simulation mode.</param>
        /// <returns></returns>
        private static UnitOfWorkMsg GetChangeModeUnitOfWorkMsg(ISimulation simulation, SimulationMode mode)
        {
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsg(simulation);

            // The mode travels as its enum name, so SimulationMode.Dynamics is sent as "Dynamics".
            unitOfWork.DirtyItems[0].Strings = new Dictionary<string, string> { { "Mode", mode.ToString() } };

            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool> { { "IsScenarioRun", true } };

            return unitOfWork;
        }

        private static UnitOfWorkMsg GetRunSteadyStateUnitOfWorkMsg(ISimulation simulation)
        {
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsg(simulation);

            unitOfWork.DirtyItems[0].Strings = new Dictionary<string, string> { { "DynamicsSolveToSS", "value" } }; // The 'value' is ignored

            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool> { { "IsScenarioRun", true } };

            return unitOfWork;
        }

        /// <summary>
        /// Gets the snapshot save unit of work message.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="snapshotName">Name of the snapshot.</param>
        private static UnitOfWorkMsg GetSnapshotSaveUnitOfWorkMsg(ISimulation simulation, string snapshotName)
        {
            // An existing snapshot with the exact name is overwritten as a dirty item that carries
            // its current Revision. Otherwise the snapshot is created as a new item with
            // ObjectRevision -1.
            var uow = GetSimulationUpdateUnitOfWorkMsgByHandle(simulation);

            var snapshot = simulation.Snapshots.FirstOrDefault(s => s.Name == snapshotName);
            if (snapshot != null) // overwrite case
            {
                uow.DirtyItems = new[] { new ItemMsg { ItemType = "Snapshot", Name = snapshotName, ObjectRevision = snapshot.Revision, Bools = new Dictionary<string, bool>() } };
                // For an overwrite, the history flags follow the mode the snapshot was saved in.
                // For a new snapshot, they follow the simulation's current mode.
                if (snapshot.SimulationMode == SimulationMode.Dynamics)
                {
                    uow.DirtyItems[0].Bools.Add("IsOverwriteSnapshotWithHistory", true);
                    uow.DirtyItems[0].Bools.Add("SnapshotWithHistory", true);
                }
                else
                {
                    uow.DirtyItems[0].Bools.Add("IsOverwriteSnapshot", true);
                }
                uow.DirtyItems[0].Bools.Add("IsScenarioRun", true);
            }
            else
            {
                // New snapshots get no IsScenarioRun flag, and outside Dynamics their Bools stay
                // unset.
                uow.NewItems = new[] { new ItemMsg { ItemType = "Snapshot", Name = snapshotName, ObjectRevision = -1 } };
                if (simulation.CurrentSimulationMode == SimulationMode.Dynamics)
                {
                    uow.NewItems[0].Bools = new Dictionary<string, bool>() { { "SnapshotWithHistory", true } };
                }
            }

            return uow;
        }

        private static UnitOfWorkMsg GetSnapshotRevertUnitOfWorkMsg(ISimulation simulation, string snapshotName)
        {
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsgByHandle(simulation);

            // Carries the simulation's Revision, not the snapshot's. Apart from IsRevert versus
            // IsReset, it matches the reset message.
            unitOfWork.DirtyItems = new[] { new ItemMsg() { Name = snapshotName, ObjectRevision = simulation.Revision, ItemType = "Snapshot" } };
            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool>() { { "IsScenarioRun", true }, { "IsRevert", true } };
            return unitOfWork;
        }

        private static UnitOfWorkMsg GetSnapshotResetUnitOfWorkMsg(ISimulation simulation, string snapshotName)
        {
            // Built like the revert message; the IsReset flag is what tells the two apart.
            var unitOfWork = GetSimulationUpdateUnitOfWorkMsgByHandle(simulation);

            unitOfWork.DirtyItems = new[] { new ItemMsg { Name = snapshotName, ObjectRevision = simulation.Revision, ItemType = "Snapshot" } };
            unitOfWork.DirtyItems[0].Bools = new Dictionary<string, bool>() { { "IsScenarioRun", true }, { "IsReset", true } };
            return unitOfWork;
        }

        /// <summary>
        /// Gives NameKey as empty and no ObjectId. The single dirty item is the simulation with its
        /// current Revision, which is what the solve, mode, steady-state and solve-sufficiency
        /// builders write into.
        /// </summary>
        private static UnitOfWorkMsg GetSimulationUpdateUnitOfWorkMsg(ISimulation simulation)
        {
            var unitOfWork = new UnitOfWorkMsg();
            unitOfWork.Namespace = simulation.HandleKey().Namespace;
            unitOfWork.NameKey = string.Empty;
            unitOfWork.ItemType = simulation.ItemTypeString;

            unitOfWork.DirtyItems = new[] { new ItemMsg { Name = simulation.Name, ObjectRevision = simulation.Revision, ItemType = simulation.ItemTypeString } };
            return unitOfWork;
        }

        /// <summary>
        /// Gets the simulation update unit of work message.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        private static UnitOfWorkMsg GetSimulationUpdateUnitOfWorkMsgByHandle(ISimulation simulation)
        {
            // Addresses the simulation by full name and object id, with the simulation as its own
            // top object. DirtyItems is left unset, and every caller assigns its own items.
            var uow = new UnitOfWorkMsg
            {
                Namespace = simulation.HandleKey().Namespace,
                NameKey = simulation.OriginalFullName,
                ItemType = simulation.ItemTypeString,
                ObjectId = simulation.ObjectId,
                TopObjectId = simulation.ObjectId
            };
            return uow;
        }
    }
}
