using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Tracked;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using SolutionEngine;
using SolutionEngine.Factory;
using SolutionEngine.SolutionEngine;
using SolutionEngine.Solvers;
using StringResources = SimCentral.Server.SimulationBuilding.Resources.StringResources;

namespace SimCentral.Server.SimulationBuilding.Engineering.Optimization {

    [DebuggerDisplay("{Name} OptimizationSet")]
    internal partial class OptimizationSet : SimObject, IInternalOptimizationSet, IOptimizationSetData {

        public new const string NamePrefix = "Optimization";

#region Optimization Logging Identifiers

        /// <summary>
        /// The string used to get the log manager for the specific optimizer.
        /// </summary>
        public const string OptimizationLogName = "Optimizer";
#endregion

#region Private Backing Variables & Navigation Helpers

        private readonly NonLeafErrorState errorState;

        /// <summary>
        /// The optimization state.
        /// </summary>
        private OptimisationSetInternalState internalState;

        private IReference objectiveFunction;
        private VariableStatusType variablesError;
        private string objectiveFunctionErrorMessage;
        private string variablesErrorMessage;

        private readonly List<IOptimizationVariableData> optimizationVariables = new List<IOptimizationVariableData>();

        private Task<AnalyzeAndSolveResult> optimizingTask;
        private VariableOptimizationData[] variablesData;
        public void ResetToNeverRun() {
            UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.NeverRun, string.Empty, false));
        }

        #endregion

        #region Constructor.

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationSet"/> class as a root-level item.
        /// </summary>
        /// <param name="owner">
        /// The owning item. Must not be <see langword="null"/>, should be a IOptimizationSetManager.
        /// </param>
        /// <param name="name">
        /// The name. Cannot be <see langword="null"/> or empty.
        /// </param>
        public OptimizationSet([NotNull] IOptimizationSetManager owner, [NotNull] string name) : this(owner, name, ItemTypes.OptimizationSet) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationSet"/> class..
        /// </summary>
        /// <param name="owner">
        /// The owning item. Must not be <see langword="null"/>, should be a IOptimizationSetManager.
        /// </param>
        /// <param name="newName">
        /// The name. Cannot be <see langword="null"/> or empty.
        /// </param>
        /// <param name="itemType">
        /// The type of item; can specify multiple types by or-ing pieces together.
        /// </param>
        public OptimizationSet([NotNull] IOptimizationSetManager owner, string newName, ItemTypes itemType) : base(owner, newName, itemType) {

            // The set registers itself with the manager before its error state exists.
            owner.OptimizationSets.Add(this);
            errorState = new NonLeafErrorState(this);

            internalState = new OptimisationSetInternalState(OptimizationSetRunState.NeverRun, string.Empty, false);

            ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionNoVariableError;
            variablesError = VariableStatusType.Error;
            VariablesErrorMessage = StringResources.OptimizationSetMissingVariablesError;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationSet"/> class using the source Optimization set for
        /// the information.
        /// </summary>
        /// <remarks>
        /// IF YOU ADD ADDITIONAL FIELDS TO THIS CLASS, PLEASE MAKE SURE YOU UPDATE THIS METHOD
        /// </remarks>
        /// <param name="owner">
        /// The owning item. Must not be <see langword="null"/>, should be a IOptimizationSetManager.
        /// </param>
        /// <param name="name">
        /// The name. Cannot be <see langword="null"/> or empty.
        /// </param>
        /// <param name="source">The source item.</param>
        public OptimizationSet([NotNull]IOptimizationSetManager owner, string name, OptimizationSet source) : base(owner, name, source.ItemType) {

            owner.OptimizationSets.Add(this);
            errorState = new NonLeafErrorState(this);

            // Variables are deep-copied with this set as their owner, so the copy and the source
            // never share variable items.
            InitOptimizationVariables(source);

            ObjectiveFunction = source.ObjectiveFunction;
            ObjectiveGoal = source.ObjectiveGoal;
            ConditionName = source.ConditionName;
            ObjectiveFunctionErrorMessage = source.ObjectiveFunctionErrorMessage;
            VariablesError = source.VariablesError;
            VariablesErrorMessage = source.VariablesErrorMessage;

            // The run state is copied as is, so a copied set shows the source's last run outcome.
            internalState = source.internalState;
        }

        #endregion

        #region Load / Save Data

        /// <summary>
        /// Updates the state of the optimization.
        /// </summary>
        /// <param name="newInternalState">The state to set.</param>
        protected internal void UpdateState(OptimisationSetInternalState newInternalState) {
            internalState = newInternalState;
            // Every state change bumps Revision so observers see the new run state.
            ++Revision;
        }

        /// <summary>
        /// Initializes the optimization variables; namely copying in the settings.
        /// </summary>
        /// <param name="source">The source.</param>
        private void InitOptimizationVariables(OptimizationSet source) {
            foreach (var variable in source.OptimizationVariables) {
                var copy = variable.CopyItem(this, variable.Name);
                optimizationVariables.Add((IOptimizationVariableData) copy);
            }
        }

        public override ISimObject CopyItem(ISimObject parent, string newName) { 
            // The parent must be an IOptimizationSetManager, otherwise the cast throws.
            return new OptimizationSet((IOptimizationSetManager) parent, newName, this) {Description = Description};
        }
        #endregion

        #region IOptimizationSet interface

        /// <summary>
        /// Gets or sets the output variable to be used as the objective function.
        /// </summary>
        /// <remarks>
        /// NULL value means 'no objective function defined'
        /// </remarks>
        public IReference ObjectiveFunction
        {
            get => objectiveFunction;
            set
            {
                // Setting the same reference again skips validation and the revision bump.
                if (!Equals(value, objectiveFunction))
                {
                    objectiveFunction = value;
                    ProcessObjectiveFunctionChange();
                    ++Revision;
                }
            }
        }

        #endregion

		#region ExecutableItem Implementation, partial
		/// <summary>
		/// Gets or sets a <see cref="StringBuilder"/> for verbose logging
		/// </summary>
		public StringBuilder VerboseReport { get; set; }

        public Ixvoto.Math.ObjectiveFunctionGoal ObjectiveGoal { get; set; }

        // adding objectivefunctionid as a property of optimizationset.
        public int ObjectiveFunctionId { get; set; }

        Ixvoto.Math.ObjectiveFunctionGoal IOptimizationSetData.ObjectiveGoal => this.ObjectiveGoal;

        public IReadOnlyList<VariableOptimizationData> VariablesData => variablesData;

        /// <summary>
        /// Gets the current run state of the optimization.
        /// </summary>
        public OptimizationSetRunState RunState => internalState.RunState;

        /// <summary>
        /// Convenience method to determine whether pruning has been requested and what the verbosity should be.
        /// </summary>
        /// <param name="solverParams">
        /// The solver Parameters.
        /// </param>
        /// <returns>
        /// <list type="bullet">
        /// <item><term>0</term><description>Pruning is off</description></item>
        /// <item><term>1</term><description>Pruning is on (the default if parameter is missing)</description></item>
        /// <item><term>-1</term><description>Pruning is on and verbose printing should be used</description></item>
        /// </list>
        /// </returns>
        public static int GetPruningOption([CanBeNull] SolverParameters solverParams)
        {
            // A missing parameter set or a missing "Pruning" entry both give PruningDefault, which
            // is 1: pruning on and not verbose.
            return solverParams == null ? PruningDefault : solverParams.GetSolverParameterValue("Pruning", PruningDefault, PruningDefault);
        }

        /// <summary>
        /// Prunes the system given imported configurable expression or sets the verbose reporting and then runs the pruner.
        /// </summary>
        /// <param name="solnSim">The analyzed simulation to prune</param>
        /// <param name="solverParams">The solver Parameters.</param>
        /// <returns>True if pruning was successful, false if pruning was not performed.</returns>
        internal bool Prune(SolnSimulation solnSim, SolverParameters solverParams)
        {
            int pruningSet = GetPruningOption(solverParams);
            if (pruningSet == 0)
                return false;

            // A negative option asks for verbose pruning, so a fresh report buffer is made for the
            // pruner to write into.
            if (pruningSet < 0)
                VerboseReport = new StringBuilder();

            // check if solnSim flattened model or recipe is null
            if (solnSim.Analyzable == null || solnSim.AnalyzerResults == null)
            {
                LogUtilities.WriteLine("WARNING: Flattened model or recipe is null. Cannot use pruning.");
                return false;
            }

            // The pruner needs the sub-blocks from the existing system solver. Without them the
            // run goes ahead unpruned.
            IModelBlockCollection mbc = solnSim.SystemSolver?.SubBlocksToSolve;
            if (mbc == null)
            {
                LogUtilities.WriteLine("ERROR: OptimizationSet can't prune unless SubBlocksToSolve is known.");
                LogUtilities.WriteLine("       Possibly caused by an attempted feasible-path optimization run that did not start from a solved state.");
                return false;
            }

            using (LogUtilities.DiagSolver.RunStopwatch(MeasureSolveType.OptimizerPruneSetup))
            {
                (int targetBlockNum, List<int> vOptList, Dictionary<int, HashSet<int>> fixedVarTouchLookup) = ProcessPruning(mbc);
                solnSim.MakeAndRunPrunerForOptimization(targetBlockNum, vOptList, fixedVarTouchLookup, pruningSet, VerboseReport);
            }
            return true;
        }

        /// <summary>
        /// When pruning has been done, sets the state of the model to pre-pruned header and variable values.
        /// </summary>
        /// <param name="simulation">The simulation object the optimizer references.</param>
        private void UnPrune(ISimulation simulation)
        {
            SolnSimulation solnSim = simulation.SolnSimulation;
            // No pruner means pruning did not run, so the model and the sim values are left as
            // they are.
            if (solnSim.Pruner == null)
                return;

            Stopwatch sw = Stopwatch.StartNew();

            // plan for unpruning by flagging as needing flattening and analyzing
            solnSim.NeedsFlattening = true;
            solnSim.NeedsAnalyzing = true;

            //**** Bug 156688: We must restore the *nominal* values to the analyzable 
            // for it all to hang together at a basic level.

            // Now, go reassign all our new preferred values:

            solnSim.Pruner.UnPrune();

            CommonStepCode.CopyVariableValuesFromFlattenedModelToSim(solnSim.Analyzable, simulation);
            CommonStepCode.CopyVariableStatusFromFlattenedModelToSim(solnSim.Analyzable, simulation);

            // The analyzable and analyzer results describe the pruned model, so they are dropped
            // once the values have been copied back.
            solnSim.Analyzable = null;
            solnSim.AnalyzerResults = null;

            sw.Stop();
            LogUtilities.WriteLine($@"UnPrune runtime:  {sw.Elapsed.TotalMilliseconds} ms");

            solnSim.Pruner = null;
        }

        /// <summary>
        /// Based on the optimization variables provided
        /// finds the - blocknum where the target variable lives
        ///           - list of blocknums where decVars live.
        ///           - dictionary with varids as keys and sets of block numbers as values
        /// </summary>
        /// <param name="mbc">
        /// The model block collection containing analyzed information about the simulation.
        /// </param>
        /// <returns>
        /// TargetBlockNum: the block number the objective function variable is assigned to
        /// vOptList: contains the block number for all block numbers that contain vopt variables
        /// FixedVarTouchLookup: a dictionary of all fixed varables and touched blocks with that dummy variable
        /// </returns>
        private (int TargetBlockNum, List<int> VOptList, Dictionary<int, HashSet<int>> FixedVarTouchLookup) ProcessPruning(IModelBlockCollection mbc)
        {
            // find the block containing the target variable.
            var targetVarId = ObjectiveFunctionId;
            // ObjectiveFunctionId is -1 when the objective could not be mapped. That case is
            // guarded only through HasError, which blocks Run.
            VariableInBlockInfo info = mbc.GetBlockVariableIsAssignedTo(targetVarId);
            int targetBlockNum = info.BlockNumber;

            // all the variables that can play a role in the optimization
            var commonHashToUse = mbc.FixedVariableAppearsInBlock;

            var fixedVarTouchLookup = new Dictionary<int, HashSet<int>>();
            var voptList = new List<int>();

            // A null VariablesData means there are no usable decision variables, so both returned
            // collections are empty.
            foreach (var oe in VariablesData ?? Array.Empty<VariableOptimizationData>())
            {
                // To populate the touched blocks for each fixed DV
                var currentOe = oe;
                var vid = currentOe.Id;

                // fixed (dummy) varaibles retrieved from the full common dictionary
                if (currentOe.IsActive && currentOe.Fixed)
                {
                    fixedVarTouchLookup.Add(vid, commonHashToUse[vid]);
                }
                // Optimize variables
                else if (!currentOe.Fixed)
                {
                    // only include when a bound has been specified.
                    if (currentOe.LowerBound.HasValue || currentOe.UpperBound.HasValue)
                    {
                        int currentBlock = mbc.GetBlockVariableIsAssignedTo(vid).BlockNumber;
                        voptList.Add(currentBlock);
                    }
                }
            }

            return (TargetBlockNum: targetBlockNum, VOptList: voptList, FixedVarTouchLookup: fixedVarTouchLookup);
        }

        /// <summary>
        /// Prints the optimization result.
        /// </summary>
        /// <param name="logManager">The log manager of the simulation.</param>
        /// <param name="totalTime">The actual total time for the optimzation run, not accounting for sleeping.</param>
        /// <param name="solveStatus">The solve status.</param>
        /// <param name="optimizationName">The optimization name.</param>
        public static void PrintOptimizationResult(ILogManager logManager, double totalTime, int solveStatus, string optimizationName) {

            LogUtilities.WriteLine(StringUtilities.FormatWith("Runtime for OptimizationSet: '{0}' = {1} sec.", optimizationName, totalTime));

            string statusString;
            // These status codes match the mapping in SetOptimizationSetSolvedState: 1 abort, 3
            // improved, 4 optimized. Code 2 and any other value become SeriousSolverError there.
            switch (solveStatus) {
                case 1:
                    statusString = "Abort";
                    break;
                case 2:
                    statusString = "Failed";
                    break;
                case 3:
                    statusString = "Improved";
                    break;
                case 4:
                    statusString = "Optimized";
                    break;
                default:
                    statusString = "Inconclusive";
                    break;
            }

            logManager.AppendToLog(OptimizationLogName, StringUtilities.FormatWith("Optimizer result: {0}", statusString));
            logManager.AppendToLog(OptimizationLogName, string.Format(CultureInfo.CurrentCulture, "Optimizer ended at {0}", DateTime.Now));
        }

        /// <summary>
        /// resetting the performance timers.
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
        /// writes the performance report.
        /// </summary>
        private static void WritePerformanceReport()
        {
            if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
            {
                LogUtilities.WriteLine(MeasureSolverReport.GenericPerformanceReport());
                LogUtilities.WriteLine(PerfHistogram.Report());
            }
        }

        /// <summary>
        /// Makes the optimizer.
        /// </summary>
        /// <param name="equationSystem">The equation system.</param>
        /// <param name="solverParameters">The solver parameters.</param>
        /// <returns>An IOptimizer.</returns>
        private IOptimizer MakeOptimizer(IEquationSystem equationSystem, SolverParameters solverParameters) {
            var simulation = (ISimulation) Owner.Owner;
            // An existing system solver is reused. Otherwise one is made so the optimizer always
            // has one to work with.
            var systemSolver = simulation.SolnSimulation.SystemSolver ?? simulation.SolnSimulation.MakeSystemSolver(null);
            systemSolver.SetSolverParameters(solverParameters);

            // A missing "ParallelOption" parameter gives 0.
            int parallelOption = solverParameters.GetSolverParameterValue("ParallelOption", 0, 0);
            var parallelChoice = SolverUtils.ConvertToParallelChoice(parallelOption);
            var parallelHelper = new ParallelResidualHelper(equationSystem, parallelChoice);
            equationSystem.SetParallelHelper(parallelHelper);

            return ((IOptimizationSetManager) Owner).OptimizerFactory.CreateInstance(equationSystem, this, systemSolver);
        }

        /// <summary>
        /// Runs the optimizer until it finishes or a stop is requested (RequestStop, or the solve
        /// cancelled through the simulation's solving token); hands back the optimizer's status.
        /// </summary>
        private int OptimizerSolve(ISimulation simulation, IOptimizer optimizer) {
            var solvingActivityToken = SimulationActivitiesHelper.SimulationActivities(simulation).SolvingActivityToken;
            return optimizer.Solve(() => RunState == OptimizationSetRunState.RequestStop || solvingActivityToken?.IsCancellationRequested == true);
        }

        /// <summary>
        /// Runs the optimization.
        /// </summary>
        /// <returns>Task&lt;AnalyzeAndSolveResult&gt;.</returns>
        [MustUseReturnValue]
        public async Task<AnalyzeAndSolveResult> Run() {
            ResetPerformanceCalculations();

            // A second call made while the optimizer runs waits on the same task instead of
            // starting another run. optimizingTask is never assigned in this method, so with no
            // task the call goes on to the checks below.
            bool isRunning = RunState == OptimizationSetRunState.Optimizing;
            if (isRunning && optimizingTask != null) {
                return await optimizingTask;
            }
            // A set with its own errors, or any set already running in this manager, is reported
            // as Completed with the error message and the solver-error flag. The optimizer is not
            // run.
            if (HasError || ((IOptimizationSetManager) Owner).IsAnyOptimizationRunning()) {
                UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.Completed, ErrorMessage, true));
                return AnalyzeAndSolveResult.Completed;
            }
            // start state.
            Stopwatch sw = null;
            try
            {
                sw = Stopwatch.StartNew();
                var simulation = (ISimulation) Owner.Owner;
                var solnSim = simulation.SolnSimulation;
                using (new SuspendExtendedManualMode(simulation)) {
                    // create an inert work in progress.
                    var wip = new WorkInProgress();

                    // reset the state of the optimization set to starting.
                    UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.Starting, string.Empty, false));

                    // analzye if pruning is off / flowsheet changed, don't dblink data
                    bool result = false;
                    // The first analyze-and-solve only runs after a stop or abort left the model
                    // without an analyzable or analyzer results. Otherwise result stays false,
                    // which forces the second analyze below.
                    if (simulation.OptimizationSetManager.PruneOptimizationStop) {
                        if (simulation.SolnSimulation.Analyzable == null || simulation.SolnSimulation.AnalyzerResults == null) {
                            result = simulation.AnalyzeAndSolve(wip);
                        }
                    }
                    simulation.OptimizationSetManager.PruneOptimizationStop = false;
                    var solverParams = simulation.SolverSettings.GetSolverParameters(true);

                    // then analyze (again), but this time *do* dblink data
                    simulation.GetLogManager().SetLog(OptimizationLogName, string.Format(CultureInfo.CurrentCulture, "Optimizer started at {0}", DateTime.Now));
                    simulation.GetLogManager().AppendToLog(OptimizationLogName, string.Format(CultureInfo.CurrentCulture, "Optimizer content for {0}", simulation.Name));
                    // Pruning needs an analyzed model. Prune returns true only when the pruner
                    // ran, and in that case the model is analyzed and solved again before
                    // optimizing.
                    PruningOption = Prune(solnSim, solverParams);
                    // The model is analyzed again whenever pruning ran or no successful analyze
                    // has happened yet in this run.
                    if (PruningOption || !result)
                        result = simulation.AnalyzeAndSolve(wip, true);

                    if (!result) {
                        UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.Completed, string.Empty, true));
                        return new AnalyzeAndSolveResult(Task.FromResult(Saved.NotNecessary), AnalyzeAndSolveStatus.InternalError);
                    }

                    var fullSquareBlocks = solnSim.AnalyzerResults.FullSquareBlock;
                    // The optimizer works on the first full square block only. With no square
                    // block, the run ends as SeriousSolverError.
                    if (fullSquareBlocks.IsNullOrEmpty()) {
                        UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.SeriousSolverError, "Optimization run requires a square simulation", true));
                        return AnalyzeAndSolveResult.Completed;
                    }
                    var modelBlock = fullSquareBlocks[0];
                    LogUtilities.WriteLine($"OptimizationSet.Run(): FullSquareBlock[0] has {modelBlock.EquationCount} equations " +
                        $"extracted from {solnSim.AnalyzerResults.Solvable.Count} solvable blocks");

                    var equationSystem = modelBlock.GetEquationSystem();
                    // A system of size 1 is forced to single-threaded residuals. MakeOptimizer
                    // later installs a parallel helper from the "ParallelOption" solver parameter.
                    if (equationSystem.Size == 1) {
                        // on our small test cases (like PICP.hys4) we get slower performance with multi-threading. That's why we change it to single here.
                        var parallelHelper = new ParallelResidualHelper(equationSystem, ParallelChoice.Single);
                        equationSystem.SetParallelHelper(parallelHelper);
                    }

                    UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.Optimizing, string.Empty, false));
                    modelBlock.ResetStatus(false);

                    // Get the objective function start value from the flattened variable
                    simulation.PrimaryKeyVariableDictionary.TryGetValue(objectiveFunction.ReferencedObjectId, out (ISimObject Owner, int Index) idxReference);
                    // The starting objective value is captured before the optimizer runs, so the
                    // final state can compare against it and decide whether the objective moved in
                    // the goal direction.
                    double objInitialVariableValue = ((ModelKernel) idxReference.Owner).Variables.A[idxReference.Index].Value;

                    //now optimize
                    int solveStatus;
                    string errorMessage;
                    using (var optimizer = MakeOptimizer(equationSystem, solverParams)) {
                        solveStatus = OptimizerSolve(simulation, optimizer);
                        WritePerformanceReport();
                        errorMessage = optimizer.GetErrorMessage();
                    }
                    
                    // The running task is cleared before the post-processing steps. The state
                    // stays Optimizing until the final UpdateState call.
                    optimizingTask = null;
                    PruningOption = false;

                    // These flags are set after the optimizer so the sim needs a re-solve but not
                    // a re-flatten. UnPrune may set NeedsFlattening and NeedsAnalyzing back to
                    // true.
                    solnSim.NeedsFlattening = false;
                    solnSim.NeedsAnalyzing  = false;
                    solnSim.NeedsSolving    = true;

                    bool isSolverError = false;

                    // copy whatever the optimizer found to the sim (even if values are not the same as the recipe, if unpruning fails)
                    CopyOptimizerValuesToSim(simulation, solnSim.SolutionVariables, solnSim.Analyzable);
                    CopyOptimizerVariableStatusToSim(solnSim.SolutionVariables, solnSim.Analyzable);

                    // Status 1 is the abort result. The model is only unpruned and not re-solved,
                    // and PruneOptimizationStop stays set so the next Run analyzes again if the
                    // analyzable was cleared.
                    if (solveStatus == 1) {
                        // prevent dynamics from restarting solver
                        simulation.OptimizationSetManager.PruneOptimizationStop = true;
                        UnPrune(simulation);
                    }
                    else {
                        // reassign the pruned variables and try solving the system to close the equality constraints
                        LogUtilities.WriteLine("\r\nAfter optimization: Closing constraints with Melnovo Process Simulation's solver.");

                        int numVariables = solnSim.AnalyzerResults.Solvable.AllEquations.Count;
                        var swUnPrune = Stopwatch.StartNew();

                        // UnPrune restores the full model and clears Analyzable and
                        // AnalyzerResults. That is why the equation count is read just before it,
                        // and why the full analyze-and-solve that follows must rebuild them.
                        UnPrune(simulation);
                        isSolverError = !SimulationSolveMethods.AnalyzeAndSolveEntireSimulation(simulation, AnalyzeAndSolveRequest.AnalyzeThenSolve, false);
                        swUnPrune.Stop();
                        var msg = isSolverError ? "APS solver failed to close the equality constraints" : "APS solver closed the equality constraints";
                        LogUtilities.WriteLine($"After optimization: {msg}. {numVariables} eqns. Ran in {swUnPrune.ElapsedMilliseconds} ms");
                    }

                    // final step, set the run state of the optimization to completed, with a relevant message based on the solver result.
                    SetOptimizationSetSolvedState(solveStatus, simulation, ((ModelKernel) idxReference.Owner).Variables.A[idxReference.Index].Value, objInitialVariableValue, errorMessage, isSolverError);
                }
                
                return new AnalyzeAndSolveResult(Task.FromResult(Saved.NotNecessary), AnalyzeAndSolveStatus.Success);
            }
            finally {
                PruningOption = false;
                // sw is assigned as the first statement of the try, so it is set whenever the
                // finally block runs. PruningOption is reset here again so early returns also
                // clear it.
                sw.Stop();
                LogUtilities.WriteLine($@"^^^^^ Total time in OptimizationSet.Run() = {sw.Elapsed.TotalSeconds} sec");
            }
        }
        
        /// <summary>
        /// Sets the solved state of the optimization set.
        /// </summary>
        /// <param name="solveStatus">The solve status.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="variableCurrentValue">The variable current value.</param>
        /// <param name="objInitialVariableValue">The objective function start value from the flattened variable.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="isSolverError">Indicates the message should be treated as a solver error.</param>
        private void SetOptimizationSetSolvedState(int solveStatus, ISimulation simulation, double variableCurrentValue, double objInitialVariableValue, string errorMessage, bool isSolverError) {
            OptimizationSetRunState state;
            switch (solveStatus) {
                case 1:
                    state = OptimizationSetRunState.Completed;
                    break;
                case 3:
                    state = OptimizationSetRunState.ObjectiveFunctionImproved;
                    break;
                case 4:
                    state = OptimizationSetRunState.Optimized;
                    break;
                default:
                    state = OptimizationSetRunState.SeriousSolverError;
                    break;
            }

            // Only statuses other than 1, 3 and 4 reach this branch. A failed run can still be
            // reported as ObjectiveFunctionImproved if the objective moved enough and no bound was
            // crossed.
            if (state == OptimizationSetRunState.SeriousSolverError) {
                // When closing the equality constraints failed, the flowsheet's "NotSolved"
                // summary replaces the optimizer's message.
                if (isSolverError) {
                    // using the combined summary
                    errorMessage = simulation.MainIFlowsheet.GetErrorsSummary()["NotSolved"];
                }
                else {
                    // check if any variable has crossed the bounds.
                    bool isOutSideBounds = OptimizationVariables.Any(x => x.CheckVariableBoundViolation());
                    // The change is scaled by one plus the magnitude of the final value, so it
                    // stays finite near zero. For example, a start of 100 and an end of 90 give
                    // (90 - 100) / 91, about -0.11, which counts as an improvement when
                    // minimising.
                    var improveObjective = (variableCurrentValue - objInitialVariableValue) / (1 + Math.Abs(variableCurrentValue));
                    // Minimising needs a relative drop larger than 1e-3, and maximising needs a
                    // relative rise larger than 1e-3. Any bound violation still counts as a
                    // failure even when the objective improved.
                    if ((ObjectiveGoal == ObjectiveFunctionGoal.Minimize && -1 * improveObjective < 1e-3) ||
                        (ObjectiveGoal == ObjectiveFunctionGoal.Maximize && improveObjective < 1e-3) ||
                        isOutSideBounds) {
                        //check for phrase for error for which you don't need to print data
                        if (errorMessage != null) {
                            // The optimizer message is cut at the first sentence that mentions
                            // "trace file". Split drops the periods, so the sentences kept are
                            // joined without them.
                            var strList = errorMessage.Split('.');
                            errorMessage = string.Empty;
                            foreach (var s in strList) {
                                if (s.Contains("trace file"))
                                    break;
                                errorMessage += s;
                            }
                        }
                        isSolverError = true;
                        errorMessage = StringResources.OptimizationSetSolverErrorMessage + errorMessage;
                    }
                    else {
                        state = OptimizationSetRunState.ObjectiveFunctionImproved;
                        errorMessage = "Improved";
                    }
                }
            }

            // update the state of the optimization set to inform of error, or show objective function improved.
            UpdateState(new OptimisationSetInternalState(state, errorMessage, isSolverError));
        }

        /// <summary>
        /// This method copies the solved status from the Analyzable to the solnVariables of the optimized variables.
        /// </summary>
        /// <param name="solnVariables">the list of solnvariables.</param>
        /// <param name="analyzable">the Analyzable.</param>
        private void CopyOptimizerVariableStatusToSim(SolnVariables solnVariables, IAnalyzable analyzable)
        {
            if (variablesData == null)
                return;

            // Only active entries are copied back, matching how they were handed to the pruner as
            // fixed variables.
            var variablesOpt = variablesData.Where(x => x.IsActive).ToList();
            foreach (var solnVariable in variablesOpt)
            {
                int index = solnVariable.Id;
                // Every solution variable is scanned for each active entry, so the cost grows as
                // active count times variable count.
                foreach (ISolnVariable variable in solnVariables)
                    if (variable.Index == index) {
                        var solved = analyzable.VariablesSolvedStatus[index];
                        // Use this reason as a the error message if no error exists
                        var errorMessage = analyzable.VariableErrorMessages[index];
                        // A stale status with no message gets the stale tooltip. The message is
                        // also written back into the analyzable, so later copies see the same
                        // text.
                        if (solved == SolvedStatusReason.Stale && errorMessage.IsNullOrEmpty()) {
                            errorMessage = StringResources.TooltipStale;
                            analyzable.VariableErrorMessages[index] = errorMessage;
                        }
                        // restore model error message saved in SetSolverType()
                        variable.SetSolvedStatus(solved, errorMessage);
                    }
            }
        }

        /// <summary>
        /// This method copies the values from the optimizer current results to the solnVariables and the Analyzable.
        /// </summary>
        /// <param name="simulation">the simulation.</param>
        /// <param name="solnVariables">the list of solnvariables.</param>
        /// <param name="analyzable">the Analyzable.</param>
        private void CopyOptimizerValuesToSim(ISimulation simulation, SolnVariables solnVariables, IAnalyzable analyzable)
        {
            if (variablesData == null)
                return;

            var variablesOpt = variablesData.Where(x => x.IsActive).ToList();
            foreach (var solnVariable in variablesOpt)
            {
                int index = solnVariable.Id;

                // copy final value.
                double value = analyzable.VariableValue[index];

                // copy value to variables in sim.
                var (analyzableID, analyzableIndex) = analyzable.VariableIndexIdMap[index];

                // Variables with no primary-key entry in the sim are skipped without any notice.
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(analyzableID, out (ISimObject Owner, int Index) idxReference))
                {
                    // Set the value.
                    ref var variable = ref ((ModelKernel) idxReference.Owner).GetVariable(idxReference.Index);
                    VariableSvc.SetValue(ref variable, value,
                        analyzable.AllVariablesStatus[index] == VariableStatus.Specified, simulation.CurrentSimulationMode,
                        analyzableIndex, true);
                    // The builder is updated as well, so the analyzable and the sim hold the same
                    // final value.
                    analyzable.VariableValueBuilder[index] = value;

                    var solved = analyzable.VariablesSolvedStatus[index];
                    var errorMessage = analyzable.VariableErrorMessages[index];
                    if (solved == SolvedStatusReason.Stale && errorMessage.IsNullOrEmpty()) {
                        errorMessage = StringResources.TooltipStale;
                        analyzable.VariableErrorMessages[index] = errorMessage;
                    }
                    // restore model error message saved in SetSolverType()
                    variable.SetSolvedStatus(solved, errorMessage, simulation, analyzableIndex);

                }
            }
        }
        #endregion
        #region IErrorReport Interface
        public bool IsSolverError => internalState.IsSolverError;

        /// <summary>
        /// Gets the error message of this object.
        /// </summary>
        public string ErrorMessage {
            get {
                var message = string.Empty;
                // Order of precedence: both errors give the combined message, then the objective
                // error, then the variables error or warning, then a stale child. Otherwise the
                // message is empty.
                if (HasObjectiveFunctionError && VariablesError == VariableStatusType.Error)
                    message = StringResources.OptimizationSetInvalidErrorMessage;
                else if (HasObjectiveFunctionError)
                    message = ObjectiveFunctionErrorMessage;
                else if (VariablesError == VariableStatusType.Error || VariablesError == VariableStatusType.Warning)
                    message = VariablesErrorMessage;
                else if (errorState.HasStaleError)
                    message = StringResources.OptimizationSetWarningMessage;

                return message;
            }
        }

        /// <summary>
        /// Returns true if this object has an error.
        /// </summary>
        public bool HasError
        {
            get
            {
                // Warnings and stale children do not block a run. Only the objective error or a
                // variables Error does.
                if (HasObjectiveFunctionError || VariablesError == VariableStatusType.Error)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Process the new objective function 
        /// </summary>

        public void ProcessObjectiveFunctionChange()
        {
            // A null objective keeps ObjectiveFunctionId at its previous value. Only the error
            // message marks it invalid.
            if (objectiveFunction == null)
            {
                ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionNoVariableError;
                return;
            }

            ObjectiveFunctionErrorMessage = string.Empty;
            var simulation = (ISimulation)Owner.Owner;

            // Get id for the flattened model.
            ObjectiveFunctionId = -1;

            //use new VariableInstance to determine array / scalar as this is the source
            //for the object id - eall subsequent queries on the obtained variable 
            //(null cause as variable may not yet be built) should use the varinstance directly.
            var varInstance = simulation.GetVariableInstance(objectiveFunction.ReferencedObjectId);
            
            // Lookup by id failed, so the reference is rebuilt from its cached name when it has
            // one. An id of 0 after that counts as no variable.
            if (varInstance == null)
            {
                //object has been renamed? use the cached reference name to re-pull the object
                //this is part of the robustness checks on optimizationSet.
                if (!string.IsNullOrEmpty(ObjectiveFunction.CachedReferenceName))
                {
                    objectiveFunction = new GenericReference(simulation, ObjectiveFunction.CachedReferenceName);
                }

                //by now we must have built a new reference from cached name and be able to pull a variable...
                if (objectiveFunction.ReferencedObjectId != 0)
                    varInstance = simulation.GetVariableInstance(objectiveFunction.ReferencedObjectId);
                else
                {
                    ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionNoVariableError;
                    return;
                }
            }


            if (varInstance.IsScalar)
            {
                // A variable specified in the current mode cannot be the objective, because the
                // optimizer cannot move it.
                if (varInstance.IsSpecifiedInMode(simulation.CurrentSimulationMode))
                {
                    ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionError;
                }
                else
                {
                    long gotid = varInstance.ObjectId;
                    if (simulation.SolnSimulation.Analyzable != null && simulation.SolnSimulation.Analyzable.VariableIdIndexMap.TryGetValue(gotid, out var idx))
                        ObjectiveFunctionId = idx;
                }
            }
            else
            {
                var variableWrapper = (VariableWrapper) varInstance;
                var om = (ModelKernel) variableWrapper.Owner;
                ref var variable = ref variableWrapper.VariableRef;

                //check to see if we obtained the array variable....we should only get the array element.
                var submodelFullName = om.GetSubmodelFullName();
                variable.GetVariableDataArray();
                string objFnName = !string.IsNullOrEmpty(submodelFullName) ? submodelFullName + "." + variable.Name : variable.Name;
                // A cached name equal to the whole array's name means the array itself was picked
                // rather than one element, and that is rejected.
                if (objectiveFunction.CachedReferenceName.Equals(objFnName, StringComparison.OrdinalIgnoreCase))
                {
                    ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionArrayVariableError;
                }
                else
                {
                    bool solved = false;
                    var nameIndex = VariableSvc.GetArrayElementIndexNameFromFullName(objectiveFunction.CachedReferenceName);
                    if (string.IsNullOrEmpty(nameIndex))
                    {
                        ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionNoVariableError;
                    }
                    else if (varInstance.TryGetArrayElementIsSpecifiedInMode(simulation.CurrentSimulationMode, nameIndex, ref solved) && solved)
                    {
                        ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionError;
                    }
                    else
                    {
                        long gotid = varInstance.ObjectId;
                        int idxInArray = VariableSvc.GetElementIndexBasedOnDisplayName(ref variable, nameIndex);
                        if (simulation.SolnSimulation.Analyzable != null &&
                            simulation.SolnSimulation.Analyzable.VariableIdIndexMap.TryGetValue(gotid, out int idx))
                            ObjectiveFunctionId = idx + idxInArray;
                    }
                }
            }

            // after all those fun checks, is the anlayzing still have an invalid thing for the objective?
            if (ObjectiveFunctionErrorMessage == string.Empty && simulation.SolnSimulation.Analyzable != null
                && !simulation.SolnSimulation.Analyzable.FreeNonOrphanVariables.Contains(ObjectiveFunctionId))
            {
                ObjectiveFunctionErrorMessage = StringResources.OptimizationSetObjectiveFunctionNoVariableError;
            }
        }
            public void AddNewlyCreatedVariable(IOptimizationVariableData newlyCreatedVariable)
            {
                newlyCreatedVariable.ThrowIfNullArgument("newlyCreatedVariable");
                optimizationVariables.Add(newlyCreatedVariable);
        }

        public void ProcessOptimizationVariableChange()
        {
            VariablesErrorMessage = string.Empty;
            variablesError = VariableStatusType.OK;

            // Check for errors first
            if (OptimizationVariables.Any(x => x.VariableStatus == VariableStatusType.Error))
            {
                VariablesErrorMessage = StringResources.OptimizationSetVariablesDataError;
                variablesError = VariableStatusType.Error;
            }
            else if (OptimizationVariables.Count == 0)
            {
                VariablesErrorMessage = StringResources.OptimizationSetMissingVariablesError;
                variablesError = VariableStatusType.Error;
            }
            else if (OptimizationVariables.All(x => !x.IsActive))
            {
                VariablesErrorMessage = StringResources.OptimizationSetMissingVariablesError;
                variablesError = VariableStatusType.Warning;
            }
            else if (OptimizationVariables.Any(x => x.VariableStatus == VariableStatusType.Warning))
            {
                VariablesErrorMessage = StringResources.OptimizationSetWarningMessage;
                variablesError = VariableStatusType.Warning;
            }

            // The solver data is rebuilt after every variable change, whatever status was found.
            AddOptimizationVariablesData();
        }

        /// <summary>
        /// Recalculates the 'data' var for live optimization. The data usually just comes from the variable
        /// managed objects except when CV/MV/DV optimization variables are specified for use. In this case,
        /// just the enabled DVs get passed.
        /// </summary>
        private void AddOptimizationVariablesData() {

            // no optvars => no data
            variablesData = new VariableOptimizationData[OptimizationVariables.Count];
            int count = 0;
            var simulation = (ISimulation) Owner.Owner;

            foreach (var opVar in OptimizationVariables) {
                if (opVar.VariableStatus == VariableStatusType.Warning
                    || opVar.VariableStatus == VariableStatusType.Error
                    || opVar.VariableBoundStatus == VariableStatusType.Error) {
                    // skip this variable - update should have created an error already where the logic for warnings could be refined.
                }
                else {
                    // Populate solver data.
                    if (!simulation.PrimaryKeyVariableDictionary.TryGetValue(opVar.ReferencedObjectId, out (ISimObject Owner, int Index) idxReference)) {
                        // A variable missing from the dictionary still takes a slot. That slot
                        // keeps default values because the fields below are never set.
                        count++;
                        continue;
                    }

                    var variable = ((ModelKernel) idxReference.Owner).Variables.A[idxReference.Index];

                    // With no analyzable, or no mapping for the id, Id keeps its default of 0
                    // while the bounds are still filled in.
                    if (simulation.SolnSimulation.Analyzable != null &&
                        simulation.SolnSimulation.Analyzable.VariableIdIndexMap.TryGetValue(
                            variable.ObjectId, out var idx)) {
                        if (opVar.SolnVariable is VariableDataWrapper variableDataWrapper) {
                            // This is actually an element in an array variable, so it needs an offset
                            int idxOffset = variableDataWrapper.Index;
                            variablesData[count].Id = idx + idxOffset;
                        }
                        else {
                            variablesData[count].Id = idx;
                        }
                    }

                    variablesData[count].Fixed = opVar.SolnVariable.IsSpecifiedInMode(simulation.CurrentSimulationMode);
                    variablesData[count].IsActive = opVar.IsActive;
                    variablesData[count].LowerBound = opVar.LowerBound;
                    variablesData[count].UpperBound = opVar.UpperBound;
                    // A bound warning replaces the user bounds with the variable's own min and
                    // max.
                    if (opVar.VariableBoundStatus == VariableStatusType.Warning) {
                        variablesData[count].LowerBound = variable.MinValue;
                        variablesData[count].UpperBound = variable.MaxValue;
                    }
                    else if (Math.Abs(variable.MaxValue - variable.MinValue) > 1e-12) {
                        // restrict the optimizer bounds to the variable's own min/max range.
                        double optLower = variablesData[count].LowerBound ?? double.MinValue; //max range as default
                        double optUpper = variablesData[count].UpperBound ?? double.MaxValue; //max range as default
                        variablesData[count].LowerBound = Math.Max(optLower, variable.MinValue);
                        variablesData[count].UpperBound = Math.Min(optUpper, variable.MaxValue);
                    }

                    count++;


                }
            }

            // No valid DVs: dump the array to avoid catering for 0 length array downstream.
            if (count == 0) {
                // Null stands in for an empty set so downstream code needs no zero-length case.
                // CopyOptimizer* and ProcessPruning test for null.
                variablesData = null;
                return;
            }

            if (count > 0 && count < OptimizationVariables.Count)
                Array.Resize(ref variablesData, count);

        }

        #endregion
        #region IOptimizebale Interface

        /// <summary>
        /// Error message associated with the objective function.
        /// </summary>
        public string ObjectiveFunctionErrorMessage
        {
            get => objectiveFunctionErrorMessage;
            set {
                objectiveFunctionErrorMessage = value;
                ++Revision;
            }
        }

        /// <summary>
        /// Error message associated with the variables.
        /// </summary>
        public string VariablesErrorMessage
        {
            get => variablesErrorMessage;
            set {
                variablesErrorMessage = value;
                ++Revision;
            }
        }

        /// <summary>
        /// Returns if there is an error with the objective function.
        /// </summary>
        public bool HasObjectiveFunctionError => !string.IsNullOrEmpty(ObjectiveFunctionErrorMessage);

        /// <summary>
        /// Error status associated with the variables.
        /// </summary>
        public VariableStatusType VariablesError {
            get => variablesError;
            set {
                variablesError = value;
                ++Revision;
            }
        }

        /// <summary>
        /// The variables that will be manipulated for optimization.
        /// </summary>
        public IReadOnlyList<IOptimizationVariableData> OptimizationVariables => optimizationVariables;

        /// <summary>
        /// Adds the optimization variable data.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <returns>The created (but not added) variable data item.</returns>
        public IOptimizationVariableData AddOptimizationVariableData(string variableName) {
            var variableData = new OptimizationVariableData(this, OptimizationVariableData.GetUniqueName(this), variableName);
            // The item is given its sequence but is not added. AddNewlyCreatedVariable does the
            // adding.
            variableData.SetSequenceInCollection(OptimizationVariables);
            return variableData;
        }

        public void UpdateOnModelRename(string oldName, string newName)
        {

            objectiveFunction?.Rename(oldName, newName, false);

            foreach (var variableData in OptimizationVariables)
            {
                variableData.Rename(oldName, newName, false);
                ++variableData.Revision;
            }
            ++Revision;
        }

        public void UpdateOnSimRename()
        {
            ++Revision;
        }


        /// <summary>
        /// Removes the optimization variable data.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public void RemoveOptimizationVariableData(IOptimizationVariableData variable) {
            // Clearing the child's error state assumes every variable uses a LeafErrorState.
            // Removing it first means the re-check below no longer counts it.
            optimizationVariables.Remove(variable);
            ((LeafErrorState) variable.ErrorState).Clear();
            ProcessOptimizationVariableChange();
        }

        #endregion 
        
        #region ISimObject methods

        /// <summary>
        /// Gets the name used for debugging.
        /// </summary>
        /// <value>The name used for debugging.</value>
        public string DebugName =>  Name;

        /// <summary>
        /// Gets the error state.
        /// </summary>
        /// <value>The error state.</value>
        public IErrorState ErrorState => errorState;

        /// <summary>
        /// Gets the error state which may be different than the error state when part of a macro
        /// </summary>
        public IErrorReport ErrorStateOwner => Owner as IErrorReport;

        /// <summary>
        /// Gets the run error message.
        /// </summary>
        public string RunErrorMessage => internalState.RunErrorMessage;

#endregion ISimObject methods

        #region IErrorReport methods

        /// <summary>
        /// A value indicating whether the OptimizationSet performed pruning for the current run.
        /// </summary>
        public bool PruningOption { get; set; }

        private const int PruningDefault = 1;

        /// <summary>
        /// Handle an input error notification
        /// </summary>
        /// <param name="hasError">True if there is a child error,false if no child error</param>
        public void ChildInputErrorChanged(bool hasError) {
            errorState.ChildInputErrorChanged(hasError);

        }
        /// <summary>
        /// Handle an parser error notification
        /// </summary>
        /// <param name="hasError">True if there is a child error,false if no child error</param>

        public void ChildParserErrorChanged(bool hasError)
        {
            errorState.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// Handle an input out of range error notification
        /// </summary>
        /// <param name="hasError">True if there is a child error,false if no child error</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// Handle a correlation out of range error notification
        /// </summary>
        /// <param name="hasError">True if there is a child error,false if no child error</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// Handle a specification error notification
        /// </summary>
        /// <param name="hasError">True if there is a child error,false if no child error</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
        }
        /// <summary>
        ///  Handle an stale error notification
        /// </summary>
        /// <param name="hasError">True if there is a child error,false if no child error</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            errorState.ChildStaleErrorChanged(hasError);
        }

        public  void ChildSolverErrorChanged(bool hasError)
        {
        }

        #endregion

        #region Stop/Redo support

        /// <summary>
        /// Requests the running optimization to stop.
        /// </summary>
        public void RequestStop() {
            // The current error message and solver flag are kept while the state changes to
            // RequestStop.
            UpdateState(new OptimisationSetInternalState(OptimizationSetRunState.RequestStop, ErrorMessage, IsSolverError));
            var solvingActivityToken = SimulationActivitiesHelper.SimulationActivities((ISimulation) Owner.Owner).SolvingActivityToken;

            if (solvingActivityToken == null) {
                LogUtilities.LogDebug("Canceling optimization, but SolvingActivityToken is null");
            } else {
                // Cancellation goes through the shared solving token, so it stops whatever solve
                // owns that token.
                solvingActivityToken.Cancel();
            }
        }

        #endregion

        #region Report

        /// <summary>
        /// Reports this instance.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <returns>Report format contains objective function and optimization variables Information.</returns>
        [Description("Writes a simple report showing the state of the OptimizationSet. Used for Approvals tests and debugging")]
        public string Report(string header = "") {
            var sb = new StringBuilder($"OptimizationSet report\r\n");

            sb.AppendLine(header);
            var objFn = ObjectiveFunction;

            // Optimization set Info.
            sb.AppendLine($@"     Objective Goal : {ObjectiveGoal}");
            sb.AppendLine($@"     Objective Func : {objFn?.CachedReferenceName}");

            var sim = TopObject as ISimulation;
            sb.AppendLine($@"     Optimization Variables: ");
            foreach (var optVar in OptimizationVariables) {
                string solvedName = optVar.CachedReferenceName;
                double? lower = optVar.LowerBound;
                double? upper = optVar.UpperBound;
                var isActive = optVar.IsActive;
                var fixedValue = optVar.SolnVariable.IsSpecifiedInMode(sim.CurrentSimulationMode);
                sb.Append(@"          Opt Variable: ").Append(solvedName).Append(@".  IsActive: ").Append(isActive).Append(@".  IsFixed: ").Append(fixedValue).Append(@"  Bounds: ").Append(lower).Append(" --> ")
                  .Append(upper).Append('.').AppendLine();
            }

            return sb.ToString();
        }

        #endregion
    }
}
