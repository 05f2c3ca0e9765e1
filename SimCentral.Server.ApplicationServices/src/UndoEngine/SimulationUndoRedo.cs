/*
 * Couples one simulation with its undo/redo stacks, its change tracking and its list of scenarios.
 * The constructor registers this object on the simulation and builds a command parser, a
 * run-engine mediator, a record engine and a fresh tracking service with two bounded stacks. An
 * undo or redo request arrives as a unit of work whose first dirty item carries an "UndoRedo"
 * string. The command then runs between the two stacks, and the simulation may be re-solved before
 * listeners are notified. Track calls forward to the tracking service, or to the record engine for
 * whichever scenario is recording. Scenario and command edits bump Revision counters on the
 * simulation, scenario or command they touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.UndoRedo;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using SolutionEngine.SolutionEngine;
using ASB = SimCentral.Server.IConfig.NuGet.ASB;
using Simulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.Simulation;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Serves three roles on one object: undo/redo stack owner, change tracker and scenario
    /// manager. All state it reads or changes outside its own fields lives on the injected
    /// simulation.
    /// </summary>
    public class SimulationUndoRedo : ISimulationUndoRedo, IUndoRedoService, IScenarios
    {
        /// <summary>
        /// These bounds clamp UndoRedoStackInfo.StackLength: a configured 50 gives 30, 0 gives 2,
        /// and 10 stays 10.
        /// </summary>
        private const int MinimumUndoRedoStackSize = 2;
        private const int MaximumUndoRedoStackSize = 30;
        readonly ISimulation simulation;
        protected RunEngineMediator runEngineMediator;
        [NonSerialized]
        private ActionStack undoStack;
        [NonSerialized]
        private ActionStack redoStack;
        [NonSerialized]
        private TrackingService trackingService;
        private TrackLibraryUpdate trackLibraryUpdate;
        private readonly RecordEngine recordEngine;
        /// <summary>
        /// Counter used only to make snapshot names unique per instance; it is read and incremented
        /// atomically in TakeSnapshotWithoutHistory.
        /// </summary>
        int operationCount;

        /// <summary>
        /// Order matters here: the parser must exist before the record engine, which takes it as an
        /// argument, and the stacks are created last by InitializeTrackingService.
        /// </summary>
        public SimulationUndoRedo(ISimulation simulation)
        {
            this.simulation = simulation;
            this.simulation.SimulationUndoRedo = this;
            simulation.ScenarioCommandParser = new ScenarioCommandParser(this.simulation);
            runEngineMediator = new RunEngineMediator();
            recordEngine = new RecordEngine(this.simulation.ScenarioCommandParser);
            InitializeTrackingService();
        }

        /// <summary>
        /// Created on first use, so a simulation that never sees a library update never builds one.
        /// </summary>
        private TrackLibraryUpdate TrackLibraryUpdate => trackLibraryUpdate ?? (trackLibraryUpdate = new TrackLibraryUpdate(simulation));

        /// <summary>
        /// Both availability flags report false while dynamics run, whatever the stacks hold.
        /// </summary>
        public bool IsRedoAvailable => !simulation.IsDynamicsRunning && RedoStack.Count > 0;

        public bool IsUndoAvailable=> !simulation.IsDynamicsRunning && UndoStack.Count > 0;

        /// <summary>
        /// Gets the size of the undo/redo stack. Bounded by the
        /// MinimumUndoRedoStackSize and MaximumUndoRedoStackSize.
        /// </summary>
        public static int UndoRedoStackSize => Math.Min(Math.Max(UndoRedoStackInfo.StackLength, MinimumUndoRedoStackSize), MaximumUndoRedoStackSize);

        public IActionStack UndoStack => undoStack;

        public IActionStack RedoStack => redoStack;

        internal TrackingService UndoRedoService => trackingService;

        public IScenarioRunEngineMediator RunEngineMediator => runEngineMediator;

        /// <summary>
        /// Replaces the tracking service and both stacks with new ones of the same size, read once
        /// from UndoRedoStackSize. Commands in the old stacks are not given PreDelete here, unlike
        /// in PreDeleteUndoRedoStack.
        /// </summary>
        public void InitializeTrackingService()
        {
            int size = UndoRedoStackSize;
            trackingService = new TrackingService(simulation);

            undoStack = new ActionStack(size);
            redoStack = new ActionStack(size);
        }

        /// <summary>
        /// Applies only while the tracking service holds a command; otherwise the data is dropped.
        /// </summary>
        public void SetCustomData(string customData)
        {
            if (trackingService.Command != null)
                trackingService.Command.CustomData = customData;
        }

        /// <summary>
        /// Reads only the first dirty item. "Undo" and "Redo" are matched case-sensitively, so
        /// "undo" runs no stack command, yet the solve, cleanup and notify steps below still run.
        /// With no matching item, or while dynamics run, nothing happens and an already completed
        /// result is returned.
        /// </summary>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> UpdateSimulationOnUndoRedo(UnitOfWorkMsg work, int sessionId)
        {
            Task<AnalyzeAndSolveResult> analyzeAndSolveResultTask = null;
            ItemMsg itemMsg = work.DirtyItems.FirstOrDefault();

            if (itemMsg != null && itemMsg.Strings.TryGetValue("UndoRedo", out string undoRedoValue) && !simulation.IsDynamicsRunning)
            {
                if (undoRedoValue.Equals("Undo", StringComparison.Ordinal))
                {
                    // The log reads the stack's first command before ExecuteActionCommand runs
                    // with the other stack as its target.
                    LogUndoRedo(UndoStack, undoRedoValue);
                    PrintUndoRedoBeginPerformanceTiming(UndoStack, undoRedoValue);

                    analyzeAndSolveResultTask = UndoStack.ExecuteActionCommand(RedoStack, ActionType.Undo, sessionId);
                }
                else if (undoRedoValue.Equals("Redo", StringComparison.Ordinal))
                {
                    LogUndoRedo(RedoStack, undoRedoValue);
                    PrintUndoRedoBeginPerformanceTiming(RedoStack, undoRedoValue);

                    analyzeAndSolveResultTask = RedoStack.ExecuteActionCommand(UndoStack, ActionType.Redo, sessionId);
                }

                // SkipAnalyzeAndSolve is set by PreUndoRedoCheckNumberOfEquations for large
                // models. When it is set, no solve happens here, and the next call drops the
                // analysis state and resets the flag.
                if (!simulation.SolnSimulation.SkipAnalyzeAndSolve)
                    simulation.AnalyzeAndSolve(null, !simulation.GetNeedsSolving(), simulation.MainFlowsheet);

                PostUndoRedoClearFlattenedModelAndRecipe(simulation.SolnSimulation);

                simulation.NotifySimulationUndoRedoUpdates();
            }

            return analyzeAndSolveResultTask ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Refreshes the equation count and, if the solver reports one, the fast-undo threshold,
        /// then sets the skip flag when the count exceeds the threshold. For example, 5000
        /// equations against a threshold of 1000 sets it, while equal values do not. This method
        /// only ever sets the flag. It returns early, leaving everything untouched, in extended
        /// manual mode with solve sufficiency disabled. With no Analyzable, the stored count and
        /// threshold are compared as they are.
        /// </summary>
        public static void PreUndoRedoCheckNumberOfEquations(SolnSimulation solnSimulation, bool isExtendedManualMode)
        {
            if (isExtendedManualMode && solnSimulation.SolveSufficiencyMode == SolnSimulation.SolveSufficiencyEnabled.Disabled)
                return;

            if (solnSimulation.Analyzable != null)
            {
                solnSimulation.NumberOfEquations = solnSimulation.Analyzable.GetEquationCount();
                if (solnSimulation.Analyzable.TryGetSolverDiagnosticAttributeInt("FastUndoRedoMinNumOfEqn", out int minNumberOfEquations))
                    solnSimulation.NumberOfEquationInputForFastUndoRedo = minNumberOfEquations;
            }

            if (solnSimulation.NumberOfEquations > solnSimulation.NumberOfEquationInputForFastUndoRedo)
                solnSimulation.SkipAnalyzeAndSolve = true;
        }

        /// <summary>
        /// Runs only after a skipped solve: the flattened model and analyzer results are discarded,
        /// and the flag is reset so the next undo/redo is checked afresh.
        /// </summary>
        private static void PostUndoRedoClearFlattenedModelAndRecipe(SolnSimulation solnSimulation)
        {
            if (!solnSimulation.SkipAnalyzeAndSolve) return;

            solnSimulation.Analyzable = null;
            solnSimulation.AnalyzerResults = null;
            solnSimulation.SkipAnalyzeAndSolve = false;
        }

        private static void PrintUndoRedoBeginPerformanceTiming(IActionStack undoRedostack, string undoOrRedo)
        {
        }

        /// <summary>
        /// A null or empty stack logs nothing; otherwise the action text is the direction, a space
        /// and the command tooltip, e.g. "Undo Move pump".
        /// </summary>
        private void LogUndoRedo(IActionStack undoRedoStack, string undoOrRedo)
        {
            if (undoRedoStack != null)
            {
                IUndoRedoCommand logMessage = undoRedoStack.FirstOrDefault();
                if (logMessage != null)
                {
                    string userName = logMessage.UserName;
                    string toolTip = logMessage.Tooltip;
                    LogUtilities.LogUserAction(simulation.Name, userName, undoOrRedo + " " + toolTip);
                }
            }
        }

        /// <summary>
        /// Each command on both stacks gets PreDelete before the stacks are emptied. Unlike
        /// ClearAllUndoRedoStack, this sends no notification.
        /// </summary>
        public void PreDeleteUndoRedoStack()
        {
            foreach (IUndoRedoCommand command in undoStack)
                command.PreDelete();

            foreach (IUndoRedoCommand command in redoStack)
                command.PreDelete();

            undoStack.Clear();
            redoStack.Clear();
        }

        /// <summary>
        /// While dynamics run, a fixed message is returned instead of the command list; here
        /// "UndoStack" is matched ignoring case.
        /// </summary>
        public string ReadCommandTooltip(IEnumerable<IUndoRedoCommand> undoRedoStack, string undoRedoStackType)
        {
            return !simulation.IsDynamicsRunning
                ? BuildUndoRedoCommandTooltip(undoRedoStack, undoRedoStackType)
                : undoRedoStackType.Equals("UndoStack", StringComparison.OrdinalIgnoreCase)
                ? "Undo disabled while running dynamics mode"
                : "Redo disabled while running dynamics mode";
        }

        /// <summary>
        /// Joins tooltips with ';'. Undo entries also get " by " and the user name, e.g. "Move A by
        /// u1;Delete B by u2". Redo entries carry tooltips only. Here "UndoStack" is matched
        /// case-sensitively, so "undostack" yields no user names. An empty stack gives "". TrimEnd
        /// strips every trailing ';', including any that end the last tooltip.
        /// </summary>
        private static string BuildUndoRedoCommandTooltip(IEnumerable<IUndoRedoCommand> undoRedoStack, string undoRedoStackType)
        {
            List<IUndoRedoCommand> undoRedoStackItems = undoRedoStack.ToList();
            PooledStringBuilder pooledStringBuilder = PooledStringBuilder.GetInstance();
            // The pooled builder is returned to its pool by ToStringAndFree, so it must not be
            // used after the return statement.
            System.Text.StringBuilder stringBuilder = pooledStringBuilder.Builder;

            foreach (IUndoRedoCommand item in undoRedoStackItems)
            {
                stringBuilder.Append(item.Tooltip);

                if (undoRedoStackType.Equals("UndoStack", StringComparison.Ordinal))
                {
                    stringBuilder.Append(" by ");
                    stringBuilder.Append(item.UserName);
                }

                stringBuilder.Append(';');
            }

            return pooledStringBuilder.ToStringAndFree().TrimEnd(';');
        }

        /// <summary>
        /// A "Mode" change is tracked unless the item says "CanTrackUndoRedo". A scenario-run mode
        /// change returns at once, which also skips the clearing check below. A rename, or a
        /// dynamics toggle or single step while already in dynamics mode, clears both stacks; a
        /// tracked mode change can be followed by that clear in the same call.
        /// </summary>
        public void TrackSimulationUpdate(int sessionId, UnitOfWorkMsg work, ItemMsg dirtyItem)
        {
            if (dirtyItem.Strings != null)
            {
                if (dirtyItem.Strings.ContainsKey("Mode")
                    && !dirtyItem.Strings.ContainsKey("CanTrackUndoRedo"))
                {
                    if (dirtyItem.Bools != null && dirtyItem.Bools.ContainsKey("IsScenarioRun"))
                        return;

                    TrackSimulationModeChange(work);
                }

                if (dirtyItem.Strings.ContainsKey("Rename") || (simulation.CurrentSimulationMode == SimulationMode.Dynamics &&
                    (dirtyItem.Strings.ContainsKey("DynamicsMode") || dirtyItem.Strings.ContainsKey("DynamicsSingleStep"))))
                    ClearAllUndoRedoStack();
            }
        }

        /// <summary>
        /// Committing right after tracking makes the mode change a command of its own.
        /// </summary>
        public void TrackSimulationModeChange(UnitOfWorkMsg work)
        {
            UndoRedoService.Track(work, simulation);
            UndoRedoService.CommitTrackChanges();
        }

        /// <summary>
        /// Listeners are notified so availability and tooltips refresh after the stacks empty.
        /// </summary>
        public void ClearAllUndoRedoStack()
        {
            UndoStack.Clear();
            RedoStack.Clear();
            simulation.NotifySimulationUndoRedoUpdates();
        }

        public void TrackLibraryUpdateForUndoRedoStack(UnitOfWorkMsg unitOfWork)
        {
            TrackLibraryUpdate.TrackLibraryUpdateForUndoRedoStack(unitOfWork);
        }

        public void TrackConnector(IPortConnector connector, string key)
        {
            UndoEngineUtilities.TrackConnector(connector, key);
        }

        public void TrackCopyPaste(PasteSource pasteSource, UnitOfWorkMsg workForTrack, IFlowsheet flowsheet)
        {
            trackingService.TrackCopyPaste(workForTrack, flowsheet, pasteSource);
        }

        public void TrackCopyPasteRecords(UnitOfWorkMsg workForTrack, IFlowsheet flowsheet)
        {
            trackingService.TrackCopyPasteRecords(workForTrack, flowsheet);
        }

        public void Track(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            trackingService.Track(unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// Passes the snapshot last given to AttachHintedSnapshot, which is null until that is
        /// called.
        /// </summary>
        public void TrackFlowsheet(IBaseSimulationData simulationData)
        {
            trackingService.Track(simulationData, simulation, HintedSnapshot);
        }

        public void TrackFlowsheet(UnitOfWorkMsg unitOfWorkMsg, IFlowsheet flowsheet)
        {
           trackingService.Track(unitOfWorkMsg, flowsheet);
        }

        public void TrackModel(UnitOfWorkMsg unitOfWorkMsg, IModelInstance modelInstance)
        {
            trackingService.Track(unitOfWorkMsg, modelInstance);
        }

        /// <summary>
        /// Goes only to scenario recording, not to the undo/redo tracking service; with no
        /// recording scenario the call does nothing.
        /// </summary>
        public void Track(string commandName, string arg1, string arg2 = null, string arg3 = null, string arg4 = null)
        {
            Scenario recordedScenario = GetRecordedScenario();
            if (recordedScenario != null)
                recordEngine.RecordStep(recordedScenario, commandName, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// Unlike Track, this passes the simulation to the record engine without first looking for
        /// a recording scenario.
        /// </summary>
        public void TrackSimTime()
        {
            recordEngine.RecordSimTime(simulation);
        }

        public void CommitTrackChanges()
        {
            trackingService.CommitTrackChanges();
        }

        public void TrackTableModelVariableParameterChange(UnitOfWorkMsg workForTrack, IFlowsheet flowsheet, bool isCopyPaste)
        {
            trackingService.TrackTableVariableParameterChange(workForTrack, flowsheet, isCopyPaste);
        }

        public void TrackResetToDefault(UnitOfWorkMsg workForTrack, IFlowsheet flowsheet)
        {
            trackingService.TrackResetToDefault(workForTrack, flowsheet);
        }

        #region recording

        /// <summary>
        /// True when any scenario is in the Recording state.
        /// </summary>
        public bool IsRecordingOn => simulation.Scenarios.Any(s => s.RunState == ScenarioRunState.Recording);

        public IHintedSnapshot HintedSnapshot { get; private set; }

        /// <summary>
        /// The new scenario gets a name made unique among existing scenarios from the base
        /// "Scenario", and the simulation revision is bumped so clients see the list change.
        /// </summary>
        public void Add()
        {
            var item = new Scenario(simulation, simulation.GetUniqueNameBasedOnName(simulation.Scenarios, "Scenario"));
            SimManager.LogUserCommand(simulation, "create scenario " + item.Name);
            simulation.Scenarios.Add(item);
            simulation.Revision++;
        }

        /// <summary>
        /// An unknown id is ignored and leaves the revision unchanged.
        /// </summary>
        public void Delete(long scenarioId)
        {
            Scenario scenario = simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
            if (scenario != null)
            {
                SimManager.LogUserCommand(simulation, "delete scenario " + scenario.Name);
                simulation.Scenarios.Remove(scenario);
                simulation.Revision++;
            }
        }

        /// <summary>
        /// Only "Name" and "Description" are applied and other property names are ignored. The
        /// scenario revision is bumped even when nothing matched.
        /// </summary>
        public void Update(long scenarioId, ASB.Entities.V1.Data.PropertyCollection propertyCollection)
        {
            Scenario scenario = simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
            if (scenario == null)
                return;

            UpdateScenario(propertyCollection, scenario);
            scenario.Revision++;
        }

        private void UpdateScenario(IEnumerable<ASB.Entities.V1.Data.Property> propertyCollection, Scenario scenario)
        {
            foreach (ASB.Entities.V1.Data.Property property in propertyCollection)
            {
                switch (property.Name)
                {
                    case "Name":
                        RenameScenario(scenario, property);
                        break;
                    case "Description":
                        scenario.Description = property.Value.GetString();
                        break;
                }
            }
        }

        /// <summary>
        /// RenameValidation is called with the old and new names before the name changes. In
        /// dynamics mode the next time step is then flagged for re-analysis.
        /// </summary>
        private void RenameScenario(Scenario scenario, ASB.Entities.V1.Data.Property property)
        {
            simulation.RenameValidation(simulation.Scenarios, scenario.Name, property.Value.GetString());
            SimManager.LogUserCommand(simulation, "rename scenario " + " from " + scenario.Name + " to " + property.Value.GetString());
            scenario.Name = property.Value.GetString();
            SetAnalyzeInDynamicsMode();
        }

        private void SetAnalyzeInDynamicsMode()
        {
            if (simulation.CurrentSimulationMode == SimulationMode.Dynamics)
                simulation.IsNeedAnalyzeNextTimeStep = true;
        }

        /// <summary>
        /// Pauses recording on the target scenario before adding a new, parsed command. A positive
        /// sequenceId inserts at that slot: with commands 1, 2 and 3 and sequenceId 2, the old 2
        /// and 3 become 3 and 4, and the new command takes 2. Zero or less lets ScenarioUtilities
        /// choose the sequence.
        /// </summary>
        public void AddCommand(long scenarioId, int sequenceId)
        {
            Scenario scenario = simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
            if (scenario == null)
                return;
            if (simulation.ScenarioCommandParser == null)
                simulation.ScenarioCommandParser = new ScenarioCommandParser(simulation);
            scenario.SetRecordState(ScenarioRunState.Paused);
            var item = new ScenarioCommand(scenario, ScenarioCommand.GetUniqueName(scenario), simulation.ScenarioCommandParser);
            item.Parse();
            if (sequenceId > 0)
            {
                UpdateScenarioCommands(sequenceId, scenario);
                item.SequenceId = sequenceId;
            }
            else
                ScenarioUtilities.SetSequenceForCommand(scenario, item);

            scenario.Commands.Add(item);
            scenario.ResetCommandBySequenceId();
            scenario.Revision++;
        }

        /// <summary>
        /// Every command at or after the index moves up by one, and each one's revision is bumped
        /// so clients see the shift.
        /// </summary>
        private void UpdateScenarioCommands(int index, Scenario scenario)
        {
            foreach (var command in scenario.Commands.Where(t => t.SequenceId >= index))
            {
                command.SequenceId = command.SequenceId + 1;
                command.Revision++;
            }
        }

        /// <summary>
        /// A missing scenario or command is ignored. A SequenceId set here is taken as given,
        /// without shifting other commands as AddCommand does.
        /// </summary>
        public void Update(long scenarioId, long commandId, ASB.Entities.V1.Data.PropertyCollection propertyCollection)
        {
            Scenario scenario = simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
            var scenarioCommand = scenario?.Commands.Find(c => c.ObjectId == commandId);
            if (scenarioCommand == null)
                return;
            UpdateScenarioCommand(propertyCollection, scenarioCommand);
            // Any edit returns the scenario to Idle, including from Recording, and clears its
            // error state.
            scenario.RunState = ScenarioRunState.Idle;
            scenario.ClearErrorState();
            scenario.ResetCommandBySequenceId();
            // The commands are parsed again after one's fields change, so its parsed form matches its
            // new values. Their own flags are cleared first: the scenario's were, and a parse hands
            // on only the flags that change.
            scenario.Commands.ForEach(c => c.SetError(ScenarioEngineErrorsState.NoError));
            scenario.Parse();
            scenarioCommand.Revision++;
        }

        public Scenario Get(long scenarioId)
        {
            return simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
        }

        /// <summary>
        /// The result is a lazy query, so scenarios are filtered as they are enumerated, against
        /// their run state at that moment.
        /// </summary>
        public IEnumerable<Scenario> Get(ScenarioRunState scenarioRunState)
        {
            return simulation.Scenarios.Where(s => s.RunState == scenarioRunState);
        }

        public void RecordStep(BaseSimulationData simulationData, UpdateUoWProcessor.MessageType messageType)
        {
            Scenario recordedScenario = GetRecordedScenario();
            if (recordedScenario != null)
                recordEngine.RecordStep(recordedScenario, simulationData, messageType);
        }

        /// <summary>
        /// Returns the first scenario in Recording state, or null when none is.
        /// </summary>
        private Scenario GetRecordedScenario()
        {
            Scenario recordedScenario = null;
            if (IsRecordingOn)
                recordedScenario = simulation.Scenarios.FirstOrDefault(s => s.RunState == ScenarioRunState.Recording);

            return recordedScenario;
        }

        /// <summary>
        /// Unknown property names are ignored. SequenceId is read as an integer and every other
        /// field as a string.
        /// </summary>
        private static void UpdateScenarioCommand(IEnumerable<ASB.Entities.V1.Data.Property> propertyCollection, ScenarioCommand scenarioCommand)
        {
            foreach (ASB.Entities.V1.Data.Property property in propertyCollection)
            {
                switch (property.Name)
                {
                    case "CommandName":
                        scenarioCommand.CommandName = property.Value.GetString();
                        break;
                    case "Arg1":
                        scenarioCommand.Arg1 = property.Value.GetString();
                        break;
                    case "Arg2":
                        scenarioCommand.Arg2 = property.Value.GetString();
                        break;
                    case "Arg3":
                        scenarioCommand.Arg3 = property.Value.GetString();
                        break;
                    case "Arg4":
                        scenarioCommand.Arg4 = property.Value.GetString();
                        break;
                    case "Arg5":
                        scenarioCommand.Arg5 = property.Value.GetString();
                        break;
                    case "Arg6":
                        scenarioCommand.Arg6 = property.Value.GetString();
                        break;
                    case "SequenceId":
                        scenarioCommand.SequenceId = property.Value.GetInt();
                        break;
                }
            }
        }

        /// <summary>
        /// Recording is paused and the command's error is cleared before removal. The other
        /// commands keep their sequence ids, so a gap can remain.
        /// </summary>
        public void Delete(long scenarioId, long commandId)
        {
            Scenario scenario = simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
            if (scenario == null) return;
            var scenarioCommand = scenario.Commands.Find(c => c.ObjectId == commandId);
            if (scenarioCommand == null)
                return;
            scenario.SetRecordState(ScenarioRunState.Paused);
            
            scenarioCommand.SetError(ScenarioEngineErrorsState.NoError);

            scenario.Commands.Remove(scenarioCommand);
            scenario.Revision++;
        }

        /// <summary>
        /// The name joins the operation type and the next counter value, e.g. "Paste1" and then
        /// "Paste2". Interlocked keeps the increment atomic across threads.
        /// </summary>
        public IHintedSnapshot TakeSnapshotWithoutHistory(string operationType)
        {
            var snapshot = new HintedSnapshot(simulation, operationType + Interlocked.Increment(ref operationCount));
            snapshot.TakeSnapshotWithoutHistory();
            return snapshot;
        }

        /// <summary>
        /// Stored for later TrackFlowsheet(IBaseSimulationData) calls.
        /// </summary>
        public void AttachHintedSnapshot(IHintedSnapshot hintedSnapshotParam)
        {
            HintedSnapshot = hintedSnapshotParam;
        }

        /// <summary>
        /// The copy is made under the original's owner with a unique " - Copy" name and appended to
        /// the scenario list. The simulation revision is bumped.
        /// </summary>
        public void CopyItem(long scenarioId)
        {
            Scenario scenario = simulation.Scenarios.FirstOrDefault(s => s.ObjectId == scenarioId);
            if (scenario != null)
            {
                var copyName = GetUniqueCopyScenarioName(scenario.Name);
                SimManager.LogUserCommand(simulation, "copy scenario " + scenario.Name + " to " + copyName);
                var copyScenario = (Scenario)scenario.CopyItem(scenario.Owner, copyName);
                simulation.Scenarios.Add(copyScenario);
                simulation.Revision++;
            }
        }

        /// <summary>
        /// Tries "Base - Copy", then "Base - Copy1", "Base - Copy2" and so on, until no scenario
        /// has that exact name.
        /// </summary>
        private string GetUniqueCopyScenarioName(string scenarioName)
        {
            const string Copy = " - Copy";
            string name = scenarioName + Copy;
            int i = 0;
            while (simulation.Scenarios.Any(s => s.Name == name))
            {
                name = scenarioName + Copy + ++i;
            }

            return name;
        }
        #endregion

        #region run

        /// <summary>
        /// Only RunRequested returns the run's task. Paused and RecordRequested go to the given
        /// scenario's SetRecordState. Stopping stops every running scenario, not just the given
        /// one, and clears ramp commands. Any other state does nothing.
        /// </summary>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> ProcessScenarioRunStateChange(int sessionId, ScenarioRunState scenarioRunState, IScenario scenario)
        {
            switch (scenarioRunState)
            {
                case ScenarioRunState.RunRequested:
                    SimManager.LogUserCommand(simulation, "starting scenario run for " + scenario.Name);
                    return RunStateChangeRunRequested(sessionId, scenarioRunState, simulation, scenario);

                case ScenarioRunState.Paused:
                case ScenarioRunState.RecordRequested:
                    scenario.SetRecordState(scenarioRunState);
                    break;

                case ScenarioRunState.Stopping:
                    SimManager.LogUserCommand(simulation, "stopping scenario run for " + scenario.Name);
                    RunStateChangeStop(scenarioRunState);
                    simulation.ScenarioRampMonitor.ClearRampCommands();
                    break;
            }

            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Changing RunState during enumeration does not change the scenario collection, so the
        /// lazy query from Get can be walked while each scenario moves to the stopping state.
        /// </summary>
        private void RunStateChangeStop(ScenarioRunState scenarioRunState)
        {
            foreach (Scenario processedScenario in Get(ScenarioRunState.Running))
            {
                processedScenario.RunState = scenarioRunState;
                processedScenario.Revision++;
            }
        }

        /// <summary>
        /// The simulation parameter shadows the field; only the RunEngine's SimManager comes from
        /// the field. Ramp commands are cleared and "completed" is logged when Run returns its
        /// task, which may be before that task finishes.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> RunStateChangeRunRequested(int sessionId, ScenarioRunState scenarioRunState, ISimulation simulation,
            IScenario scenario)
        {
            var runEngine = new RunEngine(sessionId, this.simulation.SimManager, RunEngineMediator);
            simulation.LastRunScenario = scenario.Name;
            scenario.RunState = scenarioRunState;
            scenario.Revision++;
            Task<AnalyzeAndSolveResult> result = runEngine.Run(scenario, simulation);
            simulation.ScenarioRampMonitor.ClearRampCommands();
            SimManager.LogUserCommand(simulation, "scenario run completed for " + scenario.Name);
            return result;
        }
        #endregion
    }

}
