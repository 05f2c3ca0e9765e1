namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using SolutionEngine;
    using SolutionEngine.SolutionEngine;
    using SimCentral.Server.LibraryManagement.Engineering.Utilities;

    /// <summary>
    /// Compiling and solving the simulation: its solver-side simulation, the analyse-and-solve
    /// pipeline (flatten, analyse, solve) for the whole flowsheet or one model, the solve switches
    /// (solve on sufficiency, dynamics pauses) and telling clients what changed.
    /// </summary>
    public partial class Simulation
    {
        private IInternalParameterInstance modeParameter;

        /// <summary>The solver's side of the simulation (its flattened, analysed system and statistics).</summary>
        public SolnSimulation SolnSimulation => this.solnSimulation ??= new SolnSimulation();

        /// <summary>The equations the last flatten found without structural errors.</summary>
        public ISolnEquations SolnEquationsWithOutStructuralErrors { get; set; }

        public IncrementalSolveOption GetIncrementalSolveOption()
        {
            return this.SolnSimulation.Analyzable is FlattenedModel flattened ? flattened.GetIncrementalSolveOption() : IncrementalSolveOption.Algorithm2;
        }

        /// <summary>
        /// Analyses, and unless asked only to analyse, solves the simulation (or the given model of it)
        /// through the analyse-and-solve pipeline; returns whether it succeeded.
        /// </summary>
        public bool AnalyzeAndSolve(WorkInProgress work, bool isAnalyzeOnly = false, IModelBase modelToSolve = null)
        {
            var request = isAnalyzeOnly ? AnalyzeAndSolveRequest.AnalyzeOnly : AnalyzeAndSolveRequest.AnalyzeThenSolve;
            return SimulationSolveMethods.AnalyzeAndSolveModel(this, work, request, modelToSolve ?? this.MainIFlowsheet);
        }

        public AnalyzeAndSolveStatus? AnalyzeAndSolveSimulation(List<IModelBase> models = null)
        {
            return this.AnalyzeAndSolveSimulationCommon(models);
        }

        /// <summary>
        /// Whether analyse and solve is off: solving waits for the user (solve on sufficiency off in extended manual
        /// mode, the pair the unit-of-work processor sets to avoid solves and SuspendExtendedManualMode lifts for one;
        /// solve on sufficiency off alone only keeps a change from solving at once, so a thermo diagram's own
        /// simulation still solves when asked) or a dynamics run steps the simulation itself.
        /// </summary>
        public bool IsAnalyzeAndSolveSwitchedOff(bool analyzeAndSolveRequest)
        {
            return (analyzeAndSolveRequest && this.IsExtendedManualMode && this.IsSolveOnSufficiencyDisabled && !this.IsUndoNotRequiredAnalyzeAndSolve) || this.IsDynamicsRunning;
        }

        public bool CanRunHomotopy() => this.CanRunHomotopyEx();

        public Dictionary<string, int> DurationInts() => this.DurationIntsCommon();

        /// <summary>Makes the solver's system for the current flattened model (analyses it when needed).</summary>
        public void BuildSystemSolver()
        {
            this.SolnSimulation.NeedsAnalyzing = true;
            this.AnalyzeAndSolve(null, true);
        }

        /// <summary>The solver variables of the variables the unit of work changes.</summary>
        public SolnVariables GetDirtyVariablesFromUnitOfWork(UnitOfWorkMsg work)
        {
            var variables = new SolnVariables();
            foreach (ItemMsg item in work?.DirtyItems ?? Array.Empty<ItemMsg>())
            {
                if (this.MainIFlowsheet?.FindVariable(item.Name) is IVariableInstance variable && variable.SolverVariable != null)
                {
                    variables.Add(variable.SolverVariable);
                }
            }

            return variables;
        }

        #region Compiling

        /// <summary>Compiles the simulation's models for the unit of work (their types changed); hands the work back.</summary>
        public WorkInProgress Compile(WorkInProgress work, UnitOfWorkMsg unitOfWork)
        {
            work ??= new WorkInProgress();
            (this.mainFlowsheet as IModelBase)?.Compile(work, null);
            this.SolnSimulation.NeedsFlattening = true;
            this.SolnSimulation.NeedsAnalyzing = true;
            return work;
        }

        /// <summary>Compiles the simulation's externals (their DLLs changed); whether anything was compiled.</summary>
        public bool CompileExt(WorkInProgress work, UnitOfWorkMsg unitOfWork)
        {
            bool any = false;
            foreach (IIntModelBase model in this.FlowsheetModelsRecursive.OfType<IIntModelBase>().Where(m => m.Externals.Any()))
            {
                model.CompileExternals();
                any = true;
            }

            if (any)
            {
                this.SolnSimulation.NeedsFlattening = true;
            }

            return any;
        }

        public void CompileAndAnalyze(WorkInProgress work)
        {
            this.Compile(work, null);
            this.AnalyzeAndSolve(work, true);
        }

        /// <summary>Compiles and analyses after a mode change, then sends the changes to the clients.</summary>
        public void CompileAnalyzeAndSendUpdate()
        {
            var work = new WorkInProgress();
            this.CompileAndAnalyze(work);
            this.NotifyClientsAndUpdateSimulationSolution(null, this);
        }

        /// <summary>Takes the model types the unit of work changed into the work (their instances compile again).</summary>
        public void GetModelTypeUpdate(WorkInProgress workInProgress)
        {
            foreach (IModelBase model in this.FlowsheetModelsRecursive.Where(m => m.ModelTypeMissing))
            {
                workInProgress.AddDirtySimObject(model);
            }
        }

        /// <summary>Recompiles the instances of the equation types the unit of work changed.</summary>
        public void UpdateModelInstancesForEquationTypeChange(ICompileOptions compileOptions, UnitOfWorkMsg unitOfWork, SelectiveCompileOptions selectiveCompileOptions)
        {
            this.CompileOptions.Add((compileOptions, selectiveCompileOptions, unitOfWork));
            (this.mainFlowsheet as IModelBase)?.Compile(new WorkInProgress(), compileOptions);
            this.SolnSimulation.NeedsFlattening = true;
            this.SolnSimulation.NeedsAnalyzing = true;
        }

        /// <summary>Reads the simulation's extensions (search, print and review managers) again from its flowsheet.</summary>
        public void ParseExtensions()
        {
            this.SolnSimulation.NeedsAnalyzing = true;
        }

        #endregion

        #region Solving and modes

        /// <summary>
        /// One of the simulation's objects changed so that the simulation needs analysing or solving again (its objects
        /// tell their top object, the simulation): its solution is marked so, and the next analyse and solve takes it up.
        /// </summary>
        public override void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            this.SolnSimulation.NeedsFlattening |= analyzeRequired;
            this.SolnSimulation.NeedsAnalyzing |= analyzeRequired;
            this.SolnSimulation.NeedsSolving |= solveRequired;
            this.SolnSimulation.NeedsValidateFlowsheetEquations |= validateFlowsheetEquationsRequired;
        }

        /// <summary>Solves on a user's request (the solve button, with solve on sufficiency off).</summary>
        public void OnSolve(SolveSufficiencyEnabled solveMode)
        {
            this.SolveSufficiencyMode = solveMode;
            bool previous = this.IsUndoNotRequiredAnalyzeAndSolve;
            this.IsUndoNotRequiredAnalyzeAndSolve = true;
            try
            {
                this.AnalyzeAndSolve(new WorkInProgress());
            }
            finally
            {
                this.IsUndoNotRequiredAnalyzeAndSolve = previous;
            }
        }

        /// <summary>Solves once while a dynamics run is paused.</summary>
        public void OnDynamicPauseSolve()
        {
            if (this.IsDynamicsAndPaused)
            {
                DynamicsMode mode = this.CurrentDynamicsMode;
                this.CurrentDynamicsMode = DynamicsMode.SteadyState;
                try
                {
                    this.AnalyzeAndSolve(new WorkInProgress());
                }
                finally
                {
                    this.CurrentDynamicsMode = mode;
                }
            }
        }

        /// <summary>Whether a mode change solves the simulation (solve on sufficiency is on).</summary>
        public bool ShouldSolveOnModeChange() => !this.IsSolveOnSufficiencyDisabled;

        /// <summary>After the mode changed: the variables take their mode's specifications and the system is analysed again.</summary>
        public void ActOnSimulationModeChanged()
        {
            foreach (IVariableInstance variable in this.FlowsheetVariables)
            {
                variable.UpdateMode(this.CurrentSimulationMode);
            }

            this.SimulationDynamic.ActOnSimulationModeChanged();
            this.SolnSimulation.NeedsFlattening = true;
            this.SolnSimulation.NeedsAnalyzing = true;
        }

        /// <summary>The simulation's mode as a parameter conditions can test ("MODE").</summary>
        public IInternalParameterInstance CurrentModeParameter
        {
            get
            {
                if (this.modeParameter == null)
                {
                    this.CreateModeParameter();
                }

                return this.modeParameter;
            }
        }

        public void CreateModeParameter()
        {
            this.modeParameter = new Parameters.ModeParameter(this);
        }

        /// <summary>Holds the simulation's write lock while no dynamics run (a dynamics run takes it per step).</summary>
        public void SetSimWriteLockWhenDynamicsNotRunning(bool isWriteBegin)
        {
            if (this.IsDynamicsRunning)
            {
                return;
            }

            if (isWriteBegin)
            {
                this.SimulationLock.EnterWrite();
            }
            else
            {
                this.SimulationLock.ExitWrite();
            }
        }

        /// <summary>
        /// Whether a runtime data client may write while the simulation works: yes when it is idle, or
        /// when its activities moved on since the client last looked.
        /// </summary>
        public bool AllowIDataUpdateWhenBusy(ref int lastSimulationActivitiesRevision)
        {
            if (this.SimulationLock.IsSimLockerFree)
            {
                return true;
            }

            int revision = this.Revision;
            if (revision != lastSimulationActivitiesRevision)
            {
                lastSimulationActivitiesRevision = revision;
                return true;
            }

            return false;
        }

        #endregion

        #region Telling clients

        public void NotifyClients(ItemMsg itemMsg)
        {
            this.NotifyClient(itemMsg);
        }

        /// <summary>Sends the unit of work (the object's new state when none is given) to the clients and marks the solution stale.</summary>
        public void NotifyClientsAndUpdateSimulationSolution(UnitOfWorkMsg work, ISimObject simObject)
        {
            if (work != null)
            {
                foreach (ItemMsg item in work.DirtyItems ?? Array.Empty<ItemMsg>())
                {
                    this.NotifyClient(item);
                }
            }
            else if (simObject != null)
            {
                this.NotifyClient(GenerateItemMsgVisitorFor(simObject));
            }

            this.UpdateSimulationSolutionForDeleteAndRenamedObjects();
        }

        /// <summary>Sends the simulation's state after an undo or redo to the clients.</summary>
        public void NotifySimulationUndoRedoUpdates()
        {
            if (this.IsStopNotifyUndoRedoUpdatesInDynamicsRunning && this.IsDynamicsRunning)
            {
                return;
            }

            this.NotifyClient(GenerateItemMsgVisitorFor(this));
        }

        /// <summary>A variable's value or specification changed: the flattened model takes it, or is rebuilt, and the simulation is solved again.</summary>
        public void UpdateSimulationSolutionForChangeVariable(IVariableInstance variable, string propertyName, string arrayIndexName = null)
        {
            IAnalyzable flattened = this.SolnSimulation.Analyzable;
            if (flattened == null)
            {
                this.SolnSimulation.NeedsFlattening = true;
            }
            else
            {
                ((ISimulation)this).UpdateFlattenedModelForVariableChange(variable, flattened, propertyName, arrayIndexName);
            }

            this.SolnSimulation.NeedsAnalyzing = true;

            // The change is solved at once unless solve on sufficiency is off, as a rename's update of the solution is.
            if (!this.SolnSimulation.SkipAnalyzeAndSolve)
            {
                SimulationSolveMethods.AnalyzeAndSolveEntireSimulationStatus(this, this.IsSolveOnSufficiencyDisabled || this.IsDynamicsRunning ? AnalyzeAndSolveRequest.AnalyzeOnly : AnalyzeAndSolveRequest.AnalyzeThenSolve);
            }
        }

        /// <summary>Objects were removed or renamed: the simulation is flattened and analysed again.</summary>
        public void UpdateSimulationSolutionForDeleteAndRenamedObjects()
        {
            this.SolnSimulation.NeedsFlattening = true;
            this.SolnSimulation.NeedsAnalyzing = true;
        }

        /// <summary>Applies the unit of work to the simulation object its handle names.</summary>
        public void UpdateSimulation(UnitOfWorkMsg work, HandleKey handleKey, bool canTrackUndoRedo)
        {
            if (canTrackUndoRedo)
            {
                this.SimulationUndoRedo?.Track(work, this);
            }

            Visitors.UpdateFromUnitOfWorkVisitor.Update(this, work);
        }

        /// <summary>Applies the unit of work to the simulation object its name names.</summary>
        public void UpdateSimulation(UnitOfWorkMsg work, NameKey primaryKey, bool canTrackUndoRedo)
        {
            if (canTrackUndoRedo)
            {
                this.SimulationUndoRedo?.Track(work, this);
            }

            Visitors.UpdateFromUnitOfWorkVisitor.Update(this, work);
        }

        private static ItemMsg GenerateItemMsgVisitorFor(ISimObject simObject)
        {
            return Visitors.GenerateItemMsgVisitor.GenerateItemMsg(simObject);
        }

        #endregion
    }
}
