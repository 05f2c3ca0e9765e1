/*
 * Solves a model that has been split into ordered blocks, using one ISolver per block, with the
 * solver stored at the list position equal to the block's Id. Solve walks SubBlocksToSolve in
 * order and sends each block through SolveTheBlock, which tries Solve and then ReSolve via
 * SolveBlock, records the failed block and marks the blocks that depend on it as skipped. Isolated
 * block groups can be split off first and solved afterwards in a parallel loop. StopSolve,
 * ResetStopSolve and the shared CancellationTokenSource work together to interrupt the sequential
 * loop, the parallel groups and whichever block solver is running. A cancel must be followed by
 * ResetStopSolve before blocks can run again. SetSolverParameters fills the diagnostic fields read
 * by the per-block pre/post diagnostics and by PostSolve, and the remaining members pass value,
 * sensitivity and tear operations on to the block solvers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Math;
using Ixvoto.Math.Exceptions;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using IModelBlock = SimCentral.Server.Solver.Interfaces.IModelBlock;
using ParallelChoice = Ixvoto.Utilities.Tracked.ParallelChoice;
using SolutionEngine.Solvers;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Implements the same ISolver interface it delegates to, so a SystemSolver can itself be a
    /// block solver. ClearAllTearVarsRecursive looks for one inside a TearSolver, and
    /// GetSolversRecursive walks such nesting.
    /// </summary>
    public class SystemSolver : ISystemSolver, ISolver, ISolverDiagnostics, IDisposable
    {
        /// <summary>
        /// Tags the caller of CheckAndUpdateTraceEquation. Only SolveBlock enables the residual
        /// check there, and the enum name is appended to each trace message.
        /// </summary>
        private enum CheckTraceEquationOptions
        {
            SolveBlock = 0,         // Ensure trace equation didn't change after solver is run
            PreSolve = 1,           // Ensure trace equation was NOT changed since last time
            InitialSetupBeforeSolve = 2   // Record initial values of all variables appearing in trace equation
        }

        #region timestamps 
        /// <summary>
        /// Static, so it is shared by every SystemSolver, nested ones included. Solve increments
        /// the backing field with Interlocked so that increments from concurrent threads are not
        /// lost, but the setter writes the field directly.
        /// </summary>
        public static int TotalCallsToSolve { get => totalCallsToSolve; set => totalCallsToSolve = value; }

        private static int totalCallsToSolve = 0;
        #endregion

        #region private variables

        private const bool IsDebugMode = false;

        private readonly ISolutionLog logger;                 // created by owner of system solver, and passed to it. Owner of system solver is responsible for writing out the log at end of simulation.

        /// <summary>
        /// Used by the first constructor and by IncrementalCreateSolvers to choose a solver per
        /// block. The unit-test constructor leaves it null, so IncrementalCreateSolvers needs an
        /// instance built by the first constructor.
        /// </summary>
        private readonly SolverFactory solverFactory;
       
        /// <summary>
        /// When true, Solve stops at the first failed block and skips the deferred groups, and a
        /// failing group cancels every other group through StopSolve. SetFailFast also pushes the
        /// value into each block solver.
        /// </summary>
        private bool failFast = false;

        /// <summary>
        /// SolverParameter = CheckSelectFunctions.  When this option is on, any equations that have a value of
        /// x, such that x is on the ramp:  -delta &lt;= x &lt;= delta (ie x is within plus/minus the value of the ramp)
        /// will be added to an error message
        /// </summary>
        private int checkSelectFunctions = 0;

        /// <summary>
        /// Stored by the first constructor, which has already read its TimeIndex and DtIndex into
        /// timeIndex and dtIndex by then.
        /// </summary>
        private SimCentral.Server.Solver.Interfaces.IAnalyzable analyzable;

        /// <summary>
        /// SolverParameter CheckDerivatives
        /// </summary>
        private int checkDerivatives = 0;

        /// <summary>
        /// A value of 1 prints the histogram only for the top-level collection, while 2 also prints
        /// it for sub-block collections. Dynamic solves never print it.
        /// </summary>
        private int showHistogram = 0;

        /// <summary>
        /// Set only when the ShowProfiling parameter equals 1. It makes SolveBlock time each block
        /// into SolverTicks, and it is passed to SolverStatsSummary.
        /// </summary>
        private bool showProfiling = false;

        /// <summary>
        /// Only the dynamicSomeDefer and staticSomeDefer choices are distinguished here. They
        /// decide the flag Solve hands to DeferIsolatedBlockGroups.
        /// </summary>
        private ParallelChoice parallelOption;

        /// <summary>
        /// Passed unchanged to DeferIsolatedBlockGroups as its second argument.
        /// </summary>
        private int parallelMaxExternalEqnSets;

        /// <summary>
        /// When 1, SolveBlock writes the determinant-info summary for any block whose solver is
        /// exactly EquationSolver and reports at least one sign change.
        /// </summary>
        private int showDeterminantInfo = 0;

        /// <summary>
        /// Built from ShowBlockWithID and ShowBlockWithParentID. ShowThisBlock matches it exactly,
        /// or, when its Id is -2, matches every block under the given parent. It stays null until
        /// SetSolverParameters runs, and ShowThisBlock checks for that.
        /// </summary>
        private BlockId traceBlock;

        /// <summary>
        /// Read from the parameters only for a top-level collection. The DEBUG trace methods treat
        /// -1 as off and -999999 as a request to list equations; otherwise its absolute value is
        /// the traced equation index.
        /// </summary>
        private int traceEquationGlobalId;
        private Dictionary<int, double> traceVariableValues;        // values of all variables in trace equation before solve... only defined if trace equation is in this model

        /// <summary>
        /// A value above 0 logs initial guesses for shown blocks, above 1 also logs results, and
        /// exactly 3 logs inputs for every block whether ShowThisBlock selects it or not.
        /// </summary>
        private int showSolverInput = 0;

        /// <summary>
        /// ShowThisBlock selects any block whose equation count reaches this value. The large
        /// initial value keeps the test effectively off until a parameter lowers it.
        /// </summary>
        private int showBlocksLargerThan = 1000000000;

        /// <summary>
        /// ShowSolverStatsMessage shows any in-range block whose iteration count reaches this
        /// value. The large initial value keeps the test effectively off until set.
        /// </summary>
        private int showBlocksWithIterationsExceeding = 1000000000;

        /// <summary>
        /// Together with timeEnd, this bounds an inclusive window on CurrentTime used by
        /// IsInTimeRange. Dynamic-mode diagnostics outside the window are suppressed.
        /// </summary>
        private double timeStart = 0;

        /// <summary>
        /// Holds 0 until SetSolverParameters assigns it. Until then, any dynamic time above 0 falls
        /// outside the IsInTimeRange window.
        /// </summary>
        private double timeEnd;

        /// <summary>
        /// Indexed by block Id, so AllModels[i].Id must equal i. ValidateModels checks this in
        /// DEBUG builds. Solvers are appended here, and nothing in this class removes them.
        /// </summary>
        private readonly List<ISolver> solvers;
        /// <summary>
        /// Assigned inside SolveBlock's try and cleared in its finally, so StopSolve can reach the
        /// block solver that is running. With parallel groups it holds whichever SolveBlock call
        /// assigned it most recently.
        /// </summary>
        private ISolver currentlyRunningSolver;
        private ISolver stoppedInnerSolver;        // When we stop the outer solver to be able to access debugging info in the inner solver, we also need to call ResetStopSolve() on the inner solver.  This is so that the logic in ParallelOptions will work correctly - we know that this inner solver was stopped, so that it will know to reset the cancellationTokenSource

        /// <summary>
        /// Any value above 0 appends DetailedIterationHistoryCsv for shown blocks, and the value
        /// itself is passed to that call.
        /// </summary>
        private int showFullIterationHistory;

        /// <summary>
        /// When 1, PostSolve appends MakePhaseReport after solves of the top-level collection.
        /// </summary>
        private int showPhaseReport;

        // don't dump the Jacobian or condition number for a matrix larger than this
        private int singularMatrixDumpLargestSize;

        /// <summary>
        /// OkToShowJacobian uses the larger of singularMatrixDumpLargestSize and this field's
        /// absolute value as an exclusive block-size cap. The signed value is also passed to
        /// JacobianInfo.
        /// </summary>
        private int excelMatrixDumpLargestSize = 0;

        private double showValuesAtThisTime = -1; // print variables at this point in time

        /// <summary>
        /// Levels read by OkToShowJacobian: 0 shows nothing, 1 shows every capped non-closed-form
        /// block, 2 shows only unconverged blocks, and 3 or -3 shows unconverged blocks whose last
        /// iteration flagged a linear algebra failure.
        /// </summary>
        private int showJacobian = 3;

        /// <summary>
        /// A value of 0 stops SolveTheBlock from making its second, ReSolve attempt. CanReSolve
        /// being false has the same effect.
        /// </summary>
        private int enableReSolve = 1;

        /// <summary>
        /// When true, a failed block goes through ProcessNotSolvedBlock, which logs it, copies
        /// error messages and skips dependents. When false, only the dependent blocks are marked to
        /// skip.
        /// </summary>
        private bool processErrors = true;

        /// <summary>
        /// A value of -1 means the model has no time variable. The CurrentTime getter then returns
        /// a fixed negative value and its setter throws.
        /// </summary>
        private int timeIndex = -1;

        /// <summary>
        /// A value of -1 means no dt variable, with the same getter and setter behavior as
        /// timeIndex. The unit-test constructor never sets it.
        /// </summary>
        private int dtIndex = -1;

        /// <summary>
        /// Guards Dispose(bool) so its cleanup runs once, even if Dispose is called again or the
        /// finalizer runs later.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// If we solved the simulation twice (once with reset status, once without), then we need to know which settings we
        /// used. so save them off
        /// </summary>
        private bool savedResetStatus;
        /// <summary>
        /// savedResetStatus is handed to each block solver's PreSolve in SolveBlock.
        /// savedIsDynamicMode decides in CopyErrorMessagesFromSolverToModel whether torn blocks
        /// receive equation messages.
        /// </summary>
        private bool savedIsDynamicMode;

        /// <summary>
        /// Filled by GetValuesAsCopy and read by SetValues. SetValues before any GetValuesAsCopy
        /// call finds it null, and for blocks of sizes 3 and 5 it records {id0: 3, id1: 5}.
        /// </summary>
        private Dictionary<int, int> snapshotBlockSizes;

        /// <summary>
        /// ResetStopSolve disposes this and replaces it with a new instance. TheParallelOptions
        /// captures its token, which is why ResetStopSolve also clears parallelOptions.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Holds the last block that failed, or the block that was running when cancellation was
        /// noticed. Each Solve clears it, and LastFailedBlockId and ProcessNotSolvedBlock read it.
        /// </summary>
        private IModelBlock failedBlock;

        /// <summary>
        /// Lazily built cache behind TheParallelOptions. It must be dropped whenever the token
        /// source is replaced, or the parallel loop would keep the old token.
        /// </summary>
        private ParallelOptions parallelOptions;

        /// <summary>
        /// Cache for GetVariableOrdering. SetSubBlocksToSolve resets it because the ordering
        /// depends on which blocks are being solved.
        /// </summary>
        private IReadOnlyList<int> variableOrdering;

        /// <summary>
        /// Maps each torn variable's global index to its tear counterpart, merged over all blocks,
        /// and later blocks overwrite duplicate keys. ClearAllTearVarsRecursive resets it.
        /// </summary>
        private Dictionary<int, int> allTearVariables;

        #endregion


        #region constructor/init/setup
        /// <summary>
        /// Builds one solver per block, in AllModels order, so list position and block Id line up.
        /// analyzable is dereferenced for TimeIndex before it is stored and is not null-checked.
        /// Sub-blocks are set only after every solver exists.
        /// </summary>
        public SystemSolver(IModelBlockCollection allModels, ISolutionLog logger, SolverFactory solverFactory, bool isDiagnosticOptionAdded, IAnalyzable analyzable)
        {
            // Throws before any state is built if logger is null.
            logger.ThrowIfNullArgument(nameof(logger));

            // Create a new solver for each model
            this.logger = logger;
            this.solverFactory = solverFactory;
            // Created up front so that Solve and StopSolve have a token before any ResetStopSolve
            // call.
            cancellationTokenSource = new CancellationTokenSource();

            AllModels = allModels;
            // Read before the loop because each new block solver receives the time index.
            timeIndex = analyzable.TimeIndex;

            var count = AllModels.Count;
            solvers = new List<ISolver>(count);
            for (var i = 0; i < count; i++)
            {
                var model = AllModels[i];

                var solver = solverFactory.RecommendAndCreateSolver(model, logger, isDiagnosticOptionAdded, timeIndex, analyzable);

                solvers.Add(solver);
            }

            // Passing AllModels makes the full collection the one to solve until a caller narrows
            // it.
            SetSubBlocksToSolve(AllModels);
            CanReSolve = true;

            // Collected once over all models. Dynamic resets in ResetClosedFormSolvableFlags use
            // this set, while static resets query SubBlocksToSolve each time.
            ClosedFormSolvableEquationSets = AllModels.GetAllClosedFormSolvableEquationSets();

            IsDiagnosticOptionAdded = isDiagnosticOptionAdded;

            this.analyzable = analyzable;

            dtIndex = analyzable.DtIndex;
        }

        /// <summary>
        /// Wraps the list in a ModelBlockCollection and delegates to the collection-based
        /// constructor.
        /// </summary>
        public SystemSolver(List<IModelBlock> modelBlocks, IList<ISolver> solvers, ISolutionLog logger, int timeIndex = -1)
          : this(new ModelBlockCollection(modelBlocks), solvers, logger, timeIndex)
        {
        }

        /// <summary>Internal unit test access point.</summary>
        public SystemSolver(IModelBlockCollection modelBlocks, IList<ISolver> solvers, ISolutionLog logger, int timeIndex = -1)
        {
          // solverFactory and analyzable stay null, dtIndex stays -1 and IsDiagnosticOptionAdded
          // stays false on this path. The solver list is copied with ToList, so later appends do
          // not change the caller's list.
          AllModels = modelBlocks;
            cancellationTokenSource = new CancellationTokenSource();

            SetSubBlocksToSolve(AllModels);
            CanReSolve = true;

            ClosedFormSolvableEquationSets = AllModels.GetAllClosedFormSolvableEquationSets();

            this.solvers = solvers.ToList();
            this.logger = logger;
            this.timeIndex = timeIndex;
        }


        /// <summary>
        /// DEBUG-only check that each block's Id equals its position, which every solvers[model.Id]
        /// lookup relies on. For example, a block at position 2 with Id 3 throws.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void ValidateModels()
        {
            for (var i = 0; i < AllModels.Count; i++)
            {
                var model = AllModels[i];
                if (i != model.Id)
                {
                    // ReSharper disable once UseStringInterpolation
                    throw new Exception(StringUtilities.FormatWith("Error in SystemSolver: ModelBlock[{0}] has ID = {1} but should have ID = {0}", i, model.Id));
                }
            }
        }

        #endregion constructor/init/setup

        /// <summary>
        /// Gates the per-block pre-solve diagnostics and most post-solve diagnostics.
        /// UpdateSystemSolver copies it from the flattened model, and IncrementalCreateSolvers
        /// hands it to new solvers.
        /// </summary>
        public bool IsDiagnosticOptionAdded { get; set; }


        /// <summary>Solve() is the entry point into the Solver.</summary>
        /// <param name="dynamicMode">bool indicating whether this is a dynamic solve, or a static solve</param>
        /// <returns>bool showing whether the solve was successful or not</returns>
        public bool Solve(bool dynamicMode = false)
        {

            // Order matters in Solve: deferred groups are picked, closed-form flags are reset and
            // tear values are copied before any block runs. The sequential blocks are solved
            // before the deferred groups, and cancellation is handled in finally. PostSolve runs
            // last and can still turn success into failure.
            var deferOption = parallelOption == ParallelChoice.dynamicSomeDefer || parallelOption == ParallelChoice.staticSomeDefer;

            // Computed before the sequential loop. The returned groups are solved afterwards by
            // SolveDeferredBlocks, whose cleanup expects their blocks to be in the Deferred state.
            var isolatedBlockGroups = SubBlocksToSolve.DeferIsolatedBlockGroups(!deferOption,
              parallelMaxExternalEqnSets);

            // Marks every closed-form set as still to be solved, so values from an earlier call
            // are recomputed rather than reused.
            ResetClosedFormSolvableFlags(dynamicMode);

            Interlocked.Increment(ref totalCallsToSolve);

            // Copies torn variable values into their counterparts before the first block reads
            // them.
            UpdateTearing(dynamicMode);

            var allSolvedSuccessfully = true;
            failedBlock = null;
            // This is a static setting, so it applies process-wide to SimSciMath for every solver
            // until the next Solve sets it again.
            SimSciMath.SelectRampOption = SelectRampOption;

            // Declared outside the try so the finally block can stop it.
            Stopwatch solveStopWatch = null;
            try
            {
                solveStopWatch = Stopwatch.StartNew();

                foreach (var model in SubBlocksToSolve.NextNotSkippedModel())
                {

                  // A failure does not end the loop unless failFast is set. Blocks that depend on
                  // the failed one are handled through the skip marks set in SolveTheBlock.
                  if (!SolveTheBlock(model, dynamicMode))
                    {
                        allSolvedSuccessfully = false;
                        failedBlock = model;

                        if (failFast)
                        {
                            break;
                        }
                    }

                    // Checked after each block. The block whose solve was running when StopSolve
                    // fired becomes failedBlock, so its messages can be processed in finally.
                    if (cancellationTokenSource.IsCancellationRequested)
                    {
                        failedBlock = model;
                        allSolvedSuccessfully = false;
                        break;
                    }
                }

                // Deferred groups run unless failFast is on and something already failed. For
                // example, with failFast false, a sequential failure still lets the groups run.
                if (!(failFast && !allSolvedSuccessfully) && !SolveDeferredBlocks(isolatedBlockGroups, dynamicMode))
                {
                    allSolvedSuccessfully = false;
                }
            }
            finally
            {
                // After a cancel, ProcessNotSolvedBlock records messages for failedBlock, and
                // ResetStopSolve swaps in a fresh token so the next Solve starts uncancelled.
                solveStopWatch.Stop();

                if (cancellationTokenSource.IsCancellationRequested)
                {
                    allSolvedSuccessfully = false;
                    ProcessNotSolvedBlock();
                    ResetStopSolve();
                }
            }


            // Reset the Closed Form Solvable AlreadySolved flags to "not solved" so that when we solve again, we'll
            // know to re-solve these blocks (for example, after a step back) to get the values to restart the solve.
            // Note: in dynamic mode, both SubBlocksToSolve and AllModels.GetAllClosedFormSolvableEquationSets are reset
            // in ResetClosedFormSolvableFlags
            if (!dynamicMode && SubBlocksToSolve.IsSubBlockCollection)
                ResetClosedFormSolvableFlags(false);


            // Handle some diagnostic output after solve
            if (PostSolve(dynamicMode))
            {
                // PostSolve reports true only when the select-ramp report produced text.
                allSolvedSuccessfully = false;
            }

            return allSolvedSuccessfully;
        }

        /// <summary>
        /// Returns true for null or empty input without logging. Otherwise the groups run in
        /// parallel under TheParallelOptions. allSolved is written from many threads, but only ever
        /// to false, so no thread can turn it back to true. Exceptions are logged and not rethrown.
        /// </summary>
        private bool SolveDeferredBlocks(IReadOnlyList<IReadOnlyList<int>> isolatedBlockGroups, bool isDynamicMode)
        {
            if (isolatedBlockGroups.IsNullOrEmpty())
            {
                return true;
            }

            var allSolved = true;
            using (LogUtilities.DiagSolver.RunStopwatch(SW.SolveDeferredBlocks))
            {
                if (!isDynamicMode)
                {
                    LogUtilities.WriteLine($"\r\nStarting parallel solve of {isolatedBlockGroups.Count} deferred block-groups");
                }

                var loopResult = default(ParallelLoopResult);
                try
                {
                    // Each group runs sequentially inside one task, and different groups run
                    // concurrently up to ProcessorCount at a time.
                    loopResult = Parallel.ForEach(isolatedBlockGroups, TheParallelOptions, group =>
                    {
                        if (!SolveGroup(group, isDynamicMode))
                        {
                            allSolved = false;
                        }
                    });
                }
                catch (OperationCanceledException oce)
                {
                    // Parallel.ForEach throws this once its token is cancelled, for example by
                    // StopSolve or by a fail-fast group.
                    LogUtilities.WriteLine("OperationCanceledException: Manual stop of  Parallel Solving of deferred blocks \r\n" + oce.Message);
                }
                catch (AggregateException ae)
                {
                    var flattened = ae.Flatten();
                    LogUtilities.WriteLine("AggregateException in Parallel Solving of deferred blocks = " + flattened.Message);
                }
                finally
                {
                    // loopResult is still the default value if an exception escaped the loop, and
                    // the default reports IsCompleted as false, so any exception or cancellation
                    // leads here.
                    if (!loopResult.IsCompleted)
                    {
                        allSolved = false;
                        // Blocks that never started are still Deferred. They are turned into
                        // Skipped so that later code does not treat them as pending.
                        foreach (var blockIndex in isolatedBlockGroups.SelectMany(m => m))
                        {
                            var block = SubBlocksToSolve[blockIndex];
                            if (block.SolvedState == SolvedStatus.Deferred)
                            {
                                block.SolvedState = SolvedStatus.Skipped;
                            }
                        }
                    }
                }
            }

            if (!isDynamicMode)
            {
                LogUtilities.WriteLine($"     Success: parallel solve of {isolatedBlockGroups.Count} deferred block-groups");
            }

            return allSolved;
        }

        /// <summary>
        /// The Where filter is deferred, so each block's Skipped state is checked just before it
        /// would run. A block skipped by an earlier failure in this same group is therefore passed
        /// over.
        /// </summary>
        private bool SolveGroup(IReadOnlyList<int> group, bool dynamicMode)
        {
            var allSolved = true;
            foreach (var blockIndex in group.Where(indx => SubBlocksToSolve[indx].SolvedState != SolvedStatus.Skipped))
            {
                var model = SubBlocksToSolve[blockIndex];
                // Checked before each block, so a StopSolve from another group stops this one at
                // the next block boundary.
                if (cancellationTokenSource.IsCancellationRequested)
                {
                    LogUtilities.WriteLine($"SolveGroup for block {model.BlockId}.  Cancellation requested on thread {Environment.CurrentManagedThreadId}");
                    allSolved = false;
                    break;
                }

                if (!SolveTheBlock(model, dynamicMode))
                {
                    allSolved = false;
                    // If another group already cancelled, this group only breaks. Otherwise
                    // StopSolve cancels every group and stops the running inner solver.
                    if (failFast)
                    {
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }

                        StopSolve();
                        break;
                    }
                }
            }

            return allSolved;
        }

        /// <summary>
        /// Makes up to two attempts: Solve, then ReSolve, and the second attempt only when
        /// re-solving is enabled and no cancel is pending. On final failure it records failedBlock
        /// and either fully processes the failure or only skips dependents. failedBlock is shared
        /// across parallel groups.
        /// </summary>
        private bool SolveTheBlock(IModelBlock modelBlock, bool isDynamicMode)
        {
            if (SolveBlock(modelBlock, false, isDynamicMode))
            {
                return true;
            }

            var solved = false;
            if (!IsReSolveDisabled() && !cancellationTokenSource.IsCancellationRequested)
            {
                // SolveBlock is called with isReSolve true, which makes it call the block solver's
                // ReSolve and run PreSolve again first.
                solved = SolveBlock(modelBlock, true, isDynamicMode);
            }

            if (!solved)
            {
                failedBlock = modelBlock;
                if (processErrors)
                {
                    ProcessNotSolvedBlock();
                }
                else
                {
                    SubBlocksToSolve.MarkDependentBlocksToSkip(failedBlock);
                }
            }

            return solved;
        }

        /// <summary>
        /// DEBUG-only; writes a blank separator line for static solves of the top-level collection
        /// only.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void PreSolveMessage(bool isDynamicMode)
        {
            if (isDynamicMode || SubBlocksToSolve.IsSubBlockCollection)
            {
                return;
            }

            LogUtilities.WriteLine();
        }

        /// <summary>
        /// Resets the closed-form flags for SubBlocksToSolve first, so closed-form sets are
        /// recomputed, then asks each block's solver in turn to add its sensitivity to sa.
        /// </summary>
        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            ResetClosedFormSolvableFlags(false);
            foreach (var model in SubBlocksToSolve)
            {
                GetSolver(model.Id).CalculateSensitivity(sa);
            }
        }

        /// <summary>
        /// Returns an equation-weighted mean of iteration counts over blocks with more than one
        /// equation that are neither NotSolved nor Skipped, rounded up. For example, a 2-equation
        /// block with 5 iterations and an 8-equation block with 10 give (10+80)/10 = 9. It returns
        /// 1 when no block qualifies.
        /// </summary>
        public int IterationCount
        {
            get
            {
                var weightedIterations = 0;
                var totalEquations = 0;
                foreach (var block in SubBlocksToSolve.Where(block => block.EquationCount > 1))
                {
                    if (block.SolvedState != SolvedStatus.NotSolved && block.SolvedState != SolvedStatus.Skipped)
                    {
                        var solver = GetSolver(block.Id);
                        var size = block.EquationCount;
                        totalEquations += size;
                        weightedIterations += solver.IterationCount * size;
                    }
                }

                if (totalEquations == 0)
                {
                    return 1;
                }

                return (int)Math.Ceiling(weightedIterations / (1.0 * totalEquations));
            }
        }

        /// <summary>
        /// Always empty for a SystemSolver. PostSolveBlockDiagnostics skips empty messages, so a
        /// nested SystemSolver adds nothing there.
        /// </summary>
        public string GetMessageForIterationHistory()
        {
            return string.Empty;
        }

        /// <summary>
        /// Re-solving is off if either the parameter is 0 or CanReSolve is false.
        /// </summary>
        private bool IsReSolveDisabled()
        {
            return enableReSolve == 0 || !CanReSolve;
        }

        /// <summary>
        /// A checkSelectFunctions value of 2 makes ramp hits throw inside SimSciMath. A value of 1
        /// does not throw and reports through SelectRampCheck instead.
        /// </summary>
        private Ixvoto.Math.SelectRampExceptionOption SelectRampOption
        {
            get
            {
                if (checkSelectFunctions == 2)
                    return SelectRampExceptionOption.ThrowException;

                return SelectRampExceptionOption.NoException;
            }
        }

        /// <summary>
        /// Active only when checkSelectFunctions is 1 on the top-level collection. Rows are grouped
        /// into four categories in a fixed order, and each category writes its title and header
        /// even when it has no rows. Whenever the check is active the string is therefore
        /// non-empty, and PostSolve reports failure.
        /// </summary>
        private static string SelectRampCheck(int checkSelectFunctions, IModelBlockCollection subBlocksToSolve)
        {
            if (checkSelectFunctions != 1 || subBlocksToSolve.IsSubBlockCollection)
                return string.Empty;

            // The same format string is passed to the collection, so its rows line up under the
            // header written below.
            const string columnHeaderFormat =
              "   {0,-10} {1,-6} {2,-9} {3,-10} {4,-10} {5,-10} {6,-10} {7,-7} {8,-30} {9}";
            List<Tuple<SelectClassification, string>> summaryInfo = subBlocksToSolve.SelectRampCheck(columnHeaderFormat);

            var categories = new List<Tuple<SelectClassification, string>>();
            categories.Add(Tuple.Create(
              SelectClassification.HasZeroRamp,
              "These equations have 'Select()' terms with ramp range = 0. Essentially a discontinuous step function"));
            categories.Add(Tuple.Create(
              SelectClassification.YLeftEqualsYRight,
              "These equations have 'Select()' terms that are flat: y_Left = y_Right"));
            categories.Add(Tuple.Create(
              SelectClassification.OnTheRamp,
              "These equations have 'Select()' terms whose variable is on the ramp"));
            categories.Add(Tuple.Create(
              SelectClassification.NotOnTheRamp,
              "These equations have 'Select()' terms that are not on the ramp"));

            var builder = new StringBuilder();
            foreach (var category in categories)
            {
                var category1 = category.Item1;
                var title = category.Item2;

                builder.AppendLine(title);
                builder.AppendLine(StringUtilities.FormatWith(columnHeaderFormat, "BlockID", "EqnId", "x", "Ramp",
                  "y_Left", "y_Right", "y", "Solved", "Equation", "Formula"));
                // Only rows tagged with one of the four listed classifications are printed.
                foreach (Tuple<SelectClassification, string> tuple in summaryInfo.Where(r => r.Item1 == category1))
                {
                    builder.AppendLine(tuple.Item2);
                }
                builder.AppendLine();
            }

            return builder.ToString();
        }


        private bool PostSolve(bool isDynamic)
        {
            // The histogram condition is 1 on the top-level collection, or 2 anywhere, and in both
            // cases only for static solves.
            if ((showHistogram == 1 && !SubBlocksToSolve.IsSubBlockCollection) || showHistogram == 2)
            {
                if (!isDynamic)
                {
                    LogUtilities.Write(SubBlocksToSolve.HistogramToString("", true));
                }
            }

            // this does a sanity check on solutions
            if (checkDerivatives == 1 || checkDerivatives == 2)
            {
                // Runs over AllModels, not just SubBlocksToSolve, and the value 1 or 2 is passed
                // on to DerivativeChecker.
                DerivativeChecker.RunDerivativeCheck(AllModels, checkDerivatives, isDynamic);
            }

            if (showPhaseReport == 1 && !SubBlocksToSolve.IsSubBlockCollection)
            {
                logger.AppendLog(MakePhaseReport());
            }

            var selectRampMessage = SelectRampCheck(checkSelectFunctions, SubBlocksToSolve);
            if (selectRampMessage.Length > 0)
            {
                logger.AppendLog(selectRampMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each tuple holds four global variable indexes and a species name, and rows are sorted by
        /// species. A negative index prints "-0", and a value below 1e-12 in magnitude prints "0".
        /// Other values print in invariant G5, so 0.123456 becomes "0.12346". The row counter
        /// counts after sorting.
        /// </summary>
        public string MakePhaseReport()
        {
            List<(int index1, int index2, int index3, int index4, string species)> summaryInfo = SubBlocksToSolve.GetPhaseFracGlobalIndexes();

            if(summaryInfo.Count == 0)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            builder.AppendLine("PhaseReport: Includes_Every_Fluid_State");

            builder.AppendLine(StringUtilities.FormatWith("{0,5} {1,-12} {2,-12} {3,-12} {4,-12} {5}", 
                "i", "VF", "LF", "L1F", "L2F", "Name"));

            // OrderBy is stable, so entries with the same species keep their original order.
            IOrderedEnumerable<(int index1, int index2, int index3, int index4, string species)> sorted = summaryInfo.OrderBy(m => m.species);

            string GetValueFromGlobalIndex(int globalIndex)
            {
                if (globalIndex < 0)
                {
                    return "-0";
                }

                // Reads through GetVariableValue, which asks only the first solver in the list.
                var value = GetVariableValue(globalIndex);
                if (Math.Abs(value) < 1.0e-12)
                {
                    return "0";
                }
                return value.ToString("G5", CultureInfo.InvariantCulture);
            }

            var count = 0;
            foreach (var tuple in sorted)
            {
                var term1 = tuple.index1; 
                var term2 = tuple.index2;
                var term3 = tuple.index3;
                var term4 = tuple.index4;
                var species = tuple.species;

                var v1 = GetValueFromGlobalIndex(term1);
                var v2 = GetValueFromGlobalIndex(term2);
                var v3 = GetValueFromGlobalIndex(term3);
                var v4 = GetValueFromGlobalIndex(term4);

                builder.AppendLine(StringUtilities.FormatWith("{0,5} {1,-12} {2,-12} {3,-12} {4,-12} {5}", 
                    count++, 
                    v1, v2, v3, v4,
                    species));
            }

            var value1 = builder.ToString();
            return value1;
        }


        /// <summary>
        /// The size cap is checked first. For example, with singular 150 and excel -200 the cap is
        /// 200, so a 200-equation block is excluded. Closed-form blocks are then refused with a log
        /// line, and only after that do the showJacobian levels apply.
        /// </summary>
        private bool OkToShowJacobian(IModelBlock model)
        {
            if (showJacobian == 0 || model.EquationCount >= Math.Max(singularMatrixDumpLargestSize, Math.Abs(excelMatrixDumpLargestSize))) // shouldnt dump this one always... it would crash Excel, etc
            {
                return false;
            }

            if (model.SolvabilityClassification == SolvabilityClassification.ClosedForm)
            {
                LogUtilities.WriteLine($"Block {model.BlockId} ({model.EquationCount}) is solved closed-form. Jacobian info will not be displayed because all entries = 0");
                return false;
            }

            if (showJacobian == 1)
            {
                return true;
            }

            if (model.SolvedState != SolvedStatus.NotConvergedSuccessfully)
            {
                return false;
            }

            if (showJacobian == 2)
            {
                return true;
            }

            if (showJacobian == 3 || showJacobian == -3)
            {
                // The Iterations > 0 test guards Last() against an empty history.
                if (model.SolverStats.IterationHistory.Iterations > 0 && model.SolverStats.IterationHistory.Last().LinearAlgebraFailure)
                {
                    return true; // there was a apparently some sort of singularity in the Jacobian (whether it was caught or not) 
                }
            }

            return false;
        }



        /// <summary>
        /// Unconverged blocks are always shown, even outside the time window. Every other reason to
        /// show a block first requires IsInTimeRange.
        /// </summary>
        private bool ShowSolverStatsMessage(IModelBlock model, bool isDynamicMode)
        {
            if (model.SolvedState == SolvedStatus.NotConvergedSuccessfully)
            {
                return true;
            }

            if (!IsInTimeRange(isDynamicMode))
            {
                return false;
            }

            if (model.SolverStats.IterationHistory.Iterations >= showBlocksWithIterationsExceeding)
            {
                return true;
            }

            if (ShowThisBlock(model))
            {
                return true;
            }

            bool isDiagnosticOptionAdded = IsDiagnosticOptionAdded;
            // Convergence problems alone trigger the stats message only in static mode with the
            // diagnostic option on.
            if ((!isDynamicMode && isDiagnosticOptionAdded) && model.SolverStats.HasConvergenceProblems())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses between full failure processing and skip-marking only, in SolveTheBlock.
        /// </summary>
        public void SetProcessErrors(bool value)
        {
          processErrors = value;
        }

        /// <summary>
        /// Also forwards the flag to every block solver, and nested SystemSolvers forward it
        /// further down.
        /// </summary>
        public void SetFailFast(bool value)
        {
          failFast = value;
          foreach (ISolver solver in solvers)
          {
            solver.SetFailFast(value);
          }
        }

        #region ReSolve

        /// <summary>
        /// Returns false without touching any state when re-solving is off. Otherwise it runs a
        /// full Solve, which does not call PreSolve again.
        /// </summary>
        public bool ReSolve(bool isDynamics)
        {
            if (!CanReSolve) return false;
            return Solve(isDynamics);
        }

        #endregion ReSolve


        #region StopSolve 

        /// <summary>
        /// Cancels the token first so the sequential loop and the parallel groups see it. It then
        /// resets the inner solver stopped by the previous call, stops the running one and
        /// remembers it for ResetStopSolve. The field is read into a local because SolveBlock's
        /// finally may clear it at the same moment.
        /// </summary>
        public void StopSolve()
        {
            cancellationTokenSource.Cancel();

            if (stoppedInnerSolver != null)
            {
                // This is in the case where we manually stop the solve... we need to make sure we also stop any internal tear solvers
                // We also need to make sure we call ResetStopSolve() on this inner solver, since we are manually setting the cancelation token

                // Reset the last stopped solver before we stop this one
                stoppedInnerSolver.ResetStopSolve();
            }

            var solverToStop = currentlyRunningSolver;
            solverToStop?.StopSolve();
            stoppedInnerSolver = solverToStop;
        }

        /// <summary>
        /// Resets the inner solver, then disposes and replaces the token, then drops the cached
        /// ParallelOptions so the next parallel run binds the new token. Solve calls this itself
        /// after a cancel.
        /// </summary>
        public void ResetStopSolve()
        {
            if (stoppedInnerSolver != null)
            {
                stoppedInnerSolver.ResetStopSolve();
                stoppedInnerSolver = null;
            }

            cancellationTokenSource?.Dispose();
            cancellationTokenSource = new CancellationTokenSource();
            parallelOptions = null;
        }

        #endregion StopSolve 


        #region ParallelOptions 
        /// <summary>
        /// Built lazily and cached until ResetStopSolve clears it.
        /// </summary>
        private ParallelOptions TheParallelOptions
        {
            get
            {
                if (parallelOptions != null)
                {
                    return parallelOptions;
                }

                // If we have a CancellationToken in the ParallelOptions, then we can call StopSolve,
                // which calls cancellationTokenSource.Cancel.  This will throw an OperationCanceledException at all
                // the parallel blocks that are still running, and it will also immediately stop scheduling new work
                parallelOptions = new ParallelOptions
                {
                    MaxDegreeOfParallelism = Environment.ProcessorCount,
                    CancellationToken = cancellationTokenSource.Token
                };

                return parallelOptions;
            }
        }



        #endregion ParallelOptions

        #region public methods


        /// <summary>
        /// Maps the local index to a global one through AllModels.AllAssignedVariables, then reads
        /// the status list exposed by the first block at that global index. For example, local 4
        /// mapping to 37 checks entry 37 for HitMinBound.
        /// </summary>
        public bool HasVariableBound(int localVariableIndex)
        {
            List<SolvedStatusReason> v = AllModels[0].VariableSolvedStatus;
            var g = AllModels.AllAssignedVariables[localVariableIndex];
            return v[g] == SolvedStatusReason.HitMinBound;
        }


        /// <summary>
        /// Uses the same mapping as HasVariableBound, reading the message list exposed by the first
        /// block.
        /// </summary>
        public string GetVariableErrorMessage(int localVariableIndex)
        {
            List<string> v = AllModels[0].VariableErrorMessages;
            var g = AllModels.AllAssignedVariables[localVariableIndex];

            return v[g];
        }

        public string GetEquationErrorMessage(int localEquationIndex)
        {
            // Maps the local equation index through AllEquations, then asks the first block for
            // the message at that global index.
            var globalIndex = AllModels.AllEquations[localEquationIndex];
            return AllModels[0].GetEquationErrorMessageWithGlobalIndex(globalIndex);
        }


        /// <summary>
        /// Joins the non-empty messages of all solvers, not just those in SubBlocksToSolve, one per
        /// line. ToStringAndFree returns the builder to its pool, and TrimEnd drops the final line
        /// break.
        /// </summary>
        public string ModelErrorMessage
        {
            get
            {
                var pooledStringBuilder = PooledStringBuilder.GetInstance();
                var sb = pooledStringBuilder.Builder;
                foreach (var solver in solvers)
                {
                    sb.AppendLineIfNotNullOrEmpty(solver.ModelErrorMessage);
                }
                return pooledStringBuilder.ToStringAndFree().TrimEnd();
            }
        }

        /// <summary>
        /// Solver needs the GetClosedFormSolvableEquationSets
        /// Intead of estimating/approximating, Solver can now re-use the values.
        /// </summary>
        public HashSet<IClosedFormSolvableEquationSet> ClosedFormSolvableEquationSets { get; set; }

        /// <summary>
        /// Indexes by block Id, which equals the list position by construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public ISolver GetSolver(int modelIndex)
        {
            return solvers[modelIndex];
        }

        /// <summary>
        /// Looks up by position in AllModels, which matches the Id by the same rule.
        /// </summary>
        public IModelBlock GetModelBlock(int modelIndex)
        {
            return AllModels[modelIndex];
        }

        #region SetValues(double[] values)
        /// <summary>
        /// A way to copy the values to all the solvers. 
        /// Used before running the sensitivity analyses.
        /// 
        /// values are in the order of ids
        /// 
        ///  it's up to the caller to call GetValuesAsCopy() after the simulation has been started to capture these block sizes
        /// </summary>
        /// <param name="values"></param>
        public void SetValues(double[] values)
        {
            // go through all models and its solvers
            // to set the answers back

            var index = 0;

            // Walks SubBlocksToSolve in the same order as GetValuesAsCopy, slicing values with the
            // recorded sizes. For sizes 3 and 5 the slices are [0,3) and [3,8). A short values
            // array makes Array.Copy throw.
            foreach (var model in SubBlocksToSolve)
            {
                var solver = solvers[model.Id];
                var size = snapshotBlockSizes[model.Id];
                var partialValues = new double[size];
                Array.Copy(values, index, partialValues, 0, size);

                solver.SetValues(partialValues);

                index += size;
            }
        }
        #endregion SetValues(double[] values)

        #region GetValuesAsCopy()

        /// <summary>
        /// This is a way to create and pass in  the values to this solver (some place outside of 
        /// SystemSolver e.g. the code that runs the sensitivity studies
        /// </summary>
        /// <returns></returns>
        public double[] GetValuesAsCopy()
        {
            // Resets the size snapshot on every call, so SetValues always follows the most recent
            // copy.
            snapshotBlockSizes = new Dictionary<int, int>();

            // Size() counts equations and is used only as a capacity hint. The real length is the
            // sum of the block arrays.
            var list = new List<double>(Size());

            foreach (var model in SubBlocksToSolve)
            {
                var modelArray = solvers[model.Id].GetValuesAsCopy();

                snapshotBlockSizes[model.Id] = modelArray.Length;

                list.AddRange(modelArray);
            }

            return list.ToArray();
        }
        #endregion GetValuesAsCopy()

        #region GetVariableOrdering() 

        /// <summary>
        /// Concatenates each block's ordering in SubBlocksToSolve order and caches the result. The
        /// same list instance is returned until SetSubBlocksToSolve clears the cache.
        /// </summary>
        public IReadOnlyList<int> GetVariableOrdering()
        {
            if (variableOrdering == null)
            {
                var orverallIndexes = new List<int>();

                foreach (var model in SubBlocksToSolve)
                {
                    var v = GetSolver(model.Id).GetVariableOrdering();

                    orverallIndexes.AddRange(v);
                }

                variableOrdering = orverallIndexes;
            }
            return variableOrdering;
        }

        /// <summary>
        /// Built once from the tear map of each block in SubBlocksToSolve. If two blocks list the
        /// same key, the later block's value wins.
        /// </summary>
        private IReadOnlyDictionary<int, int> GetAllTearVariables()
        {
            if (allTearVariables != null)
            {
                return allTearVariables;
            }

            allTearVariables = new Dictionary<int, int>();
            foreach (var model in SubBlocksToSolve)
            {
                var analyzer = model.GetEquationSystem();
                foreach (var pair in analyzer.TearMap)
                {
                    allTearVariables[pair.Key] = pair.Value;
                }
            }
            return allTearVariables;
        }


        #endregion GetVariableOrdering()


        /// <summary>
        /// Appends one solver per incremental block and applies the parameters immediately, since
        /// these solvers miss earlier SetSolverParameters calls. GetSolver lines up only if the
        /// incremental blocks' Ids continue after the existing ones.
        /// </summary>
        public IModelBlockCollection IncrementalCreateSolvers(IModelBlockCollection incrementalBlocks, SolverParameters solverParameters, int timeIndex, IAnalyzable analyzable)
        {
            incrementalBlocks.ThrowIfNullArgument(nameof(incrementalBlocks), "IncrementalBlocks cannot be null");

            // Taken before anything is appended, so the logged count equals the number added when
            // AllModels already contains the incremental blocks.
            var numberToAdd = AllModels.Count - solvers.Count;

            var stopwatch = Stopwatch.StartNew();

            foreach (var model in incrementalBlocks)
            {
                var solver = solverFactory.RecommendAndCreateSolver(model, logger, IsDiagnosticOptionAdded, timeIndex, analyzable);
                solver.SetSolverParameters(solverParameters);

                solvers.Add(solver);
            }

            stopwatch.Stop();
            LogUtilities.WriteLine(StringUtilities.FormatWith("IncrementalCreateSolvers added {0} new solvers in {1} ms", numberToAdd,
                                                        stopwatch.ElapsedMilliseconds));
            return incrementalBlocks;
        }


        #region UpdateTearing()

        /// <summary>
        /// Copies the current values of the torn variables to their tear counterparts.
        /// </summary>
        public void UpdateTearing(bool isDynamicMode)
        {
            // Dynamic solves of a sub-block collection skip the copy.
            if (isDynamicMode && SubBlocksToSolve.IsSubBlockCollection)
            {
                return;
            }

            // Reads and writes through the equation system of the first block in SubBlocksToSolve,
            // by global index. For example, the pair 12→40 copies the value of variable 12 into
            // variable 40.
            IReadOnlyDictionary<int, int> tearDict = GetAllTearVariables();
            var analyzer = SubBlocksToSolve[0].GetEquationSystem();
            foreach (var item in tearDict)
            {
                var value = analyzer.AllVariableValues[item.Key];
                analyzer.SetValueByGlobalIndex(item.Value, value);
            }
        }

        #endregion


        /// <summary>Gets the block count.</summary>
        /// <returns></returns>
        public int GetBlockCount()
        {
            // Counts the blocks in SubBlocksToSolve, not in AllModels.
            return SubBlocksToSolve.Count;
        }

        public int Size()
        {
            // Counts equations in SubBlocksToSolve. GetValuesAsCopy and GetId both use it.
            return SubBlocksToSolve.AllEquations.Count;
        }

        #region needs to be move back into the solver...
        public bool IsVariableFixedInThisContext(int variableGlobalIndex)
        {
            return SubBlocksToSolve.IsVariableFixedInThisContext(variableGlobalIndex);
        }

        /// <summary>
        /// This is called by sensitivity analysis from SimulationSensitivityStudyEquationModel...
        /// We changed this to the new call because it needs to modify all AllVariables list AND all AssignedVariables list for each model
        /// </summary>
        /// <param name="globalIndex"></param>
        /// <param name="value"></param>
        public void SetVariableValue(int globalIndex, double value)
        {
            // Every block solver in SubBlocksToSolve receives the write, so each one's copy of the
            // variable is updated.
            foreach (var model in SubBlocksToSolve)
            {
                solvers[model.Id].SetVariableValue(globalIndex, value);
            }
        }
        #endregion

        /// <summary>... </summary>
        /// <param name="globalIndex"></param>
        /// <returns></returns>
        public double GetVariableValue(int globalIndex)
        {
            // Reads from the first solver in the list only, whatever SubBlocksToSolve currently
            // holds.
            return solvers[0].GetVariableValue(globalIndex);
        }

        public void SetSolverParameters(SolverParameters solverParameters)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(SW.SetSolverParameters))
            {
                // Null or empty parameters change nothing, not even the block solvers' settings.
                if (solverParameters == null || solverParameters.IsEmpty())
                {
                    return;
                }

                // Each value is looked up by the enum member's name, and the initializers above
                // hold until this point.
                checkDerivatives = solverParameters.GetSolverParameterValue(SolverParams.CheckDerivatives.ToString(), 0, 0);
                showHistogram = solverParameters.GetSolverParameterValue(SolverParams.ShowHistogram.ToString(), 0, 0);

                var id = solverParameters.GetSolverParameterValue(SolverParams.ShowBlockWithID.ToString(), -1, -1);
                var parentId = solverParameters.GetSolverParameterValue(SolverParams.ShowBlockWithParentID.ToString(), -1, -1);
                traceBlock = new BlockId(id, parentId);

                checkSelectFunctions = solverParameters.GetSolverParameterValue(SolverParams.CheckSelectFunctions.ToString(), 0, 0);

                showBlocksLargerThan = solverParameters.GetSolverParameterValue(SolverParams.ShowBlocksLargerThan.ToString(), 1000000000, 0);

                showBlocksWithIterationsExceeding = solverParameters.GetSolverParameterValue(SolverParams.ShowBlocksWithIterationsExceeding.ToString(), 1000000000, 0);

                showSolverInput = solverParameters.GetSolverParameterValue(SolverParams.ShowInputsToSolver.ToString(), 0, 0);

                singularMatrixDumpLargestSize = solverParameters.GetSolverParameterValue(SolverParams.LargestPrintedJacobian.ToString(), 150, -1);
                excelMatrixDumpLargestSize = solverParameters.GetSolverParameterValue(SolverParams.LargestExcelJacobian.ToString(), 0, -1);
                showJacobian = solverParameters.GetSolverParameterValue(SolverParams.ShowJacobian.ToString(), 3, 3);

                enableReSolve = solverParameters.GetSolverParameterValue(SolverParams.EnableReSolve.ToString(), 1, 1);

                timeStart = solverParameters.GetSolverParameterValue(SolverParams.TimeStart.ToString(), 0.0, 0.0);
                timeEnd = solverParameters.GetSolverParameterValue(SolverParams.TimeEnd.ToString(), 1.0e7, 1.0e7);
                showValuesAtThisTime = solverParameters.GetSolverParameterValue(SolverParams.ShowAllValuesAtTime.ToString(), -1.0, -1.0);

                showFullIterationHistory = solverParameters.GetSolverParameterValue(SolverParams.ShowFullIterationHistory.ToString(), 0, 0);

                var flag = solverParameters.GetSolverParameterValue(SolverParams.ShowProfiling.ToString(), 0, 0);
                // Only an exact 1 turns profiling on.
                showProfiling = (flag == 1);

                showDeterminantInfo = solverParameters.GetSolverParameterValue(SolverParams.ShowDeterminantInfo.ToString(), 0, 0);

                showPhaseReport = solverParameters.GetSolverParameterValue(SolverParams.ShowPhaseReport.ToString(), 0, 0);

                var paramValue = solverParameters.GetSolverParameterValue(SolverParams.ParallelOption.ToString(), 4, 0);
                parallelOption = SolverUtils.ConvertToParallelChoice(paramValue);
                parallelMaxExternalEqnSets =
                  solverParameters.GetSolverParameterValue(SolverParams.ParallelMaxExternalEqnSets.ToString(), 0, 0);

                var stopBlock = solverParameters.GetSolverParameterValue(SolverParams.StopSolvingAfterBlock.ToString(),
                  9999999, 0);

                // Written onto the collection that is current now, so a later SetSubBlocksToSolve
                // with another collection does not inherit it.
                SubBlocksToSolve.StopSolvingAfterBlock = stopBlock;

                if (!SubBlocksToSolve.IsSubBlockCollection)
                {
                    // The trace equation is read only at the top level, and nested solvers keep 0.
                    traceEquationGlobalId = solverParameters.GetSolverParameterValue(SolverParams.TraceEquationGlobalId.ToString(), -1, 0);
                }
                
                foreach (var solver in solvers.Where(s => s != null))
                {
                    // Forwarded after this instance's own fields are set, and null entries are
                    // skipped.
                    solver.SetSolverParameters(solverParameters);
                }
            }
        }



        /// <summary>
        /// Only forwards the change. This instance's own diagnostic fields stay as
        /// SetSolverParameters left them.
        /// </summary>
        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            foreach (var solver in solvers.Where(s => s != null))
            {
                solver.ChangeSolverParameter(parameter, value);
            }
        }

        #region TraceVariables
        /// <summary>
        /// DEBUG-only, top-level only. It either turns tracing off, lists up to 50000 equation
        /// names, or records the traced equation's variables for CheckAndUpdateTraceEquation. Valid
        /// ids run from -(n-1) to n-1, and the absolute value is used, so with n = 10 an id of 10
        /// is rejected while -9 traces equation 9.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void SetupTraceVariables()
        {
            Ixvoto.Utilities.AssertUtilities.IsFalse(SubBlocksToSolve.IsSubBlockCollection, "SetupTraceVariables should only be called on Simulation's SystemSolver");

            var numEquations = Size();
            var baseModelBlock = AllModels[0];

            if (traceEquationGlobalId == -1)          // turns off printing
            {
                traceVariableValues = null;
                return;           // trace nothing
            }

            if (traceEquationGlobalId == -999999)          // print out all equations
            {
                LogUtilities.WriteLine("Printing out global equation indexes because DiagnosticSettings1.TraceEquationGlobalId = -999999");
                const int MaxEquations = 50000;
                numEquations = Math.Min(numEquations, MaxEquations);
                for (var i = 0; i < numEquations; i++)
                {
                    LogUtilities.WriteLine($"   {i,6}   {baseModelBlock.GetEquationName(i)}");
                }

                if (numEquations == MaxEquations)
                {
                    var count = Size();
                    LogUtilities.WriteLine($"Simulation has > {MaxEquations} equations: ({count}). Printed only the first {MaxEquations}");
                }

                traceVariableValues = null;
                return;           // already printed the equation list... don't trace anything
            }

            if (traceEquationGlobalId <= -numEquations || traceEquationGlobalId >= numEquations)
            {
                traceVariableValues = null;
                LogUtilities.WriteLine($"Error: Requested trace equation ({traceEquationGlobalId}). Must be between {-numEquations + 1} and {numEquations - 1} ");
                LogUtilities.WriteLine("To see a list of valid equation indexes set DiagnosticSettings1.TraceEquationGlobalId = -999999");
                return;           // error in user input
            }

            // get variables in trace equation
            var eqn = baseModelBlock.GetSolnEquation(Math.Abs(traceEquationGlobalId));
            var incidence = eqn.Incidence;
            // set traceVariableValues array
            traceVariableValues = new Dictionary<int, double>();
            foreach (var varIndex in incidence)
            {
                // These starting values are the baseline that CheckAndUpdateTraceEquation compares
                // against and then advances.
                traceVariableValues[varIndex] = baseModelBlock.VariableValues[varIndex];
            }
        }
        #endregion TraceVariables


        #region PreSolve()

        /// <summary>
        /// 
        /// </summary>
        /// <param name="resetStatus"></param>
        /// <param name="dynamicMode"></param>
        /// <returns></returns>
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            // Saved for SolveBlock, which passes the reset flag to each block solver's PreSolve,
            // and for error copying, which reads the mode.
            savedResetStatus = resetStatus;
            savedIsDynamicMode = dynamicMode;

            if (resetStatus)
            {
                // The lock on this instance is held while block status and the block solvers'
                // error messages are reset together.
                lock (this)
                {
                    SubBlocksToSolve.ResetStatus(dynamicMode);
                    InitializeErrorMessages();
                }
            }

            using (LogUtilities.DiagSolver.RunStopwatch(SW.PreSolveBlockDiagnostics))
            {
            }
            // Always returns true.
            return true;
        }

        /// <summary>
        /// This method is needed when we are in dynamic mode and we've discovered a discontinuity.  We can no longer use the
        /// results of previous closed-form solvable equation sets, because things have changed (usually a case of something on the ramp
        /// where we need to use an iterative solve)
        /// </summary>
        /// <param name="dynamicMode">we are in dynamic mode</param>
        private void ResetClosedFormSolvableFlags(bool dynamicMode)
        {
            // Dynamic mode resets the set captured at construction, across all models. Static mode
            // resets only the sets reported by SubBlocksToSolve.
            if (dynamicMode)
            {
                foreach (var eqnSet in ClosedFormSolvableEquationSets)
                {
                    eqnSet.AlreadySolved = ClosedFormSolvedStatus.ClosedFormToBeSolved;
                }
            }
            else
            {
                var eqnSets = SubBlocksToSolve.GetAllClosedFormSolvableEquationSets();
                foreach (var eqnSet in eqnSets)
                {
                    eqnSet.AlreadySolved = ClosedFormSolvedStatus.ClosedFormToBeSolved;
                }
            }
        }
        #endregion PreSolve()


        /// <summary>
        /// DEBUG-only. It prints when the target time lies within half a step of the current time,
        /// with dt looked up by name. For example, with dt 0.2 and target 1.0, times 0.9 and 1.1
        /// both qualify.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        // ReSharper disable once UnusedParameter.Local
        // ReSharper disable once UnusedMember.Local
        private void PrintValuesAtRequestedTime(bool isDynamicMode)
        {
            // dump variables at a certain notification time
            if (isDynamicMode && showValuesAtThisTime >= 0)
            {
                var currTime = CurrentTime;
                var dtIndex = SubBlocksToSolve[0].VariableNameToIndex["dt"];
                var dt = 0.5 * SubBlocksToSolve[0].VariableValues[dtIndex];
                if (currTime - dt <= showValuesAtThisTime && currTime + dt >= showValuesAtThisTime)
                {
                    LogUtilities.WriteLine("Requested print values at time = " + showValuesAtThisTime.ToString("F4", CultureInfo.InvariantCulture));
                    LogUtilities.WriteLine(SubBlocksToSolve.VariableSummary());
                }
            }
        }

        public string GetId()
        {
            // Built from Size(), so it reflects the current SubBlocksToSolve.
            return "SystemSolver_Size=" + Size().ToString(CultureInfo.InvariantCulture);
        }

        #region Properties
        /// <summary>
        /// Both constructors set this to true. Setting it false makes ReSolve return false and
        /// stops the second attempt in SolveTheBlock.
        /// </summary>
        public bool CanReSolve { get; set; }

        /// <summary>
        /// The full block collection. The solvers list is aligned with it by Id.
        /// </summary>
        public SimCentral.Server.Solver.Interfaces.IModelBlockCollection AllModels { get; }

        /// <summary>
        /// Null when no block has failed since the last Solve started.
        /// </summary>
        public BlockId LastFailedBlockId => failedBlock?.BlockId;

        /// <summary>
        /// Reads from the first block in SubBlocksToSolve at timeIndex. Because the no-time value
        /// is negative, ProcessNotSolvedBlock's check for time above 1e-9 skips its time message.
        /// </summary>
        public double CurrentTime
        {
            get
            {
                if (timeIndex < 0)
                {
                    return -1.234;
                }

                var model = SubBlocksToSolve[0];
                var t = model.VariableValues[timeIndex];

                return t;
            }
            set
            {
                if (timeIndex < 0)
                {
                    throw new InvalidOperationException("Cannot set time variable because it does not exist in the model.");
                }

                var model = SubBlocksToSolve[0];
                model.VariableValues[timeIndex] = value;
            }
        }

        /// <summary>
        /// Works like CurrentTime, but uses dtIndex.
        /// </summary>
        public double CurrentDt
        {
            get
            {
                if (dtIndex < 0)
                {
                    return -1.54321;
                }

                var model = SubBlocksToSolve[0];
                var dt = model.VariableValues[dtIndex];

                return dt;
            }
            set
            {
                if (dtIndex < 0)
                {
                    throw new InvalidOperationException("Cannot set dt variable because it does not exist in the model.");
                }

                var model = SubBlocksToSolve[0];
                model.VariableValues[dtIndex] = value;
            }
        }

        /// <summary>
        /// The collection actually solved, which may be a subset of AllModels. SetSubBlocksToSolve
        /// changes it.
        /// </summary>
        public IModelBlockCollection SubBlocksToSolve { get; private set; }

        #endregion Properties


        /// <summary>
        /// Clears messages only for the solvers of blocks in SubBlocksToSolve.
        /// </summary>
        public void InitializeErrorMessages()
        {
            // initialize any previous error messages.
            foreach (var model in SubBlocksToSolve)
            {
                solvers[model.Id].InitializeErrorMessages();
            }
        }

        #region private methods



        /// <param name="model"></param>
        /// <param name="isReSolve"></param>
        /// <param name="isDynamicMode"></param>
        /// <returns></returns>
        private bool SolveBlock(IModelBlock model, bool isReSolve, bool isDynamicMode = false)
        {
            // Order within a block: clear the old messages, run the block solver's PreSolve, log
            // pre-diagnostics, solve, then in finally record the status, stats and
            // post-diagnostics. The status is written even when the solver throws.
            var index = model.Id;
            var solver = solvers[index];
            model.SolverMessage = string.Empty;
            model.SolverMessageHeader = string.Empty;

            var result = false;

            // needed so that we can calculate "PreSolveTicks" below, which resides in the solver pre solve
            long presolveStopWatchOriginalValue = 0;

            // If we're profiling, then timestamp the entrance (before Solver PreSolve is called)
            Stopwatch clock = null;
            // The shared PreSolveTicks stopwatch is sampled before PreSolve, so the difference
            // taken later is charged to this block.
            if (showProfiling)
            {
              clock = Stopwatch.StartNew();
              if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
                presolveStopWatchOriginalValue = Stopwatches.Sws[SW.PreSolveTicks].ElapsedTicks;
            }


            using (LogUtilities.DiagSolver.RunStopwatch(SW.PreSolveTicks))
            {
                solver.PreSolve(savedResetStatus, isDynamicMode);
            }

            PreSolveBlockDiagnostics(model, isDynamicMode);

            try
            {
                // Assigned inside the try so that the finally always clears it.
                currentlyRunningSolver = solver; // We need this for manual stop solve, so that we can also stop any inner tear solvers
                if (!isReSolve)
                {
                    result = solver.Solve(isDynamicMode);
                }
                else
                {
                    result = solver.ReSolve(isDynamicMode);
                }
            }
            catch (global::SolutionEngine.Exceptions.SolverException se)
            {
                // Every exception becomes a message on the block and a false result, and none is
                // rethrown. SolverException stores its brief summary, while the other two kinds
                // store a full summary or a fixed text.
                model.SolverMessage = se.ToBriefSummaryString();
                LogUtilities.WriteLine("SolverException: {0}", se.ToSummaryString());
            }
            catch (global::SolutionEngine.Exceptions.ExternalEquationSetException ex)
            {
                model.SolverMessage = ex.ToSummaryString();
                LogUtilities.WriteLine("ExternalEquationSetException: {0}", ex.ToSummaryString());
            }
            catch (Exception e)
            {
                model.SolverMessage = "Unknown Solver Error";
                LogUtilities.WriteLine("Unknown Solve Error: {0}", e);
            }
            finally
            {
                currentlyRunningSolver = null;
                // A thrown exception leaves result false, so the block is marked
                // NotConvergedSuccessfully.
                var status = result ? SolvedStatus.ConvergedSuccessfully : SolvedStatus.NotConvergedSuccessfully;
                model.SolvedState = status;
                model.SolverStats.IterationHistory.Solved = result;

                if (showProfiling && clock != null)
                {
                    clock.Stop();
                    model.SolverStats.SolverTicks = clock.ElapsedTicks;
                    if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
                        model.SolverStats.PreSolveTicks = Stopwatches.Sws[SW.PreSolveTicks].ElapsedTicks - presolveStopWatchOriginalValue;
                }

                using (LogUtilities.DiagSolver.RunStopwatch(SW.PostSolveBlockDiagnostics))
                {
                  // The exact type test excludes subclasses of EquationSolver, which makes the
                  // cast that follows valid.
                  if (showDeterminantInfo == 1 && solver.GetType() == typeof(EquationSolver) &&
                      ((EquationSolver) solver).GetNumberOfSignChanged() > 0)
                  {
                    PostSolveBlockDiagnosticsForDetInfo(model, isDynamicMode);
                  }

                  // Runs after every attempt, including a first attempt that fails before the
                  // ReSolve.
                  PostSolveBlockDiagnostics(model, isDynamicMode);
                }
            }

            return result;
        }


        /// <summary>
        /// Selects a block by size threshold, by exact id, or by the parent wildcard. For example,
        /// a trace of (-2, 7) matches blocks (3,7) and (4,7) but not (3,8).
        /// </summary>
        private bool ShowThisBlock(IModelBlock model)
        {
            if (model.EquationCount >= showBlocksLargerThan)
                return true;

            if (traceBlock == null)
                return false;

            if (model.BlockId.Equals(traceBlock))
                return true;

            if (traceBlock.Id == -2 && traceBlock.ParentId != -1 && model.BlockId.ParentId == traceBlock.ParentId)
                return true;

            return false;
        }


        private void PreSolveBlockDiagnostics(IModelBlock model, bool isDynamicMode)
        {
            if (!IsDiagnosticOptionAdded)
                return;

            using (LogUtilities.DiagSolver.RunStopwatch(SW.PreSolveBlockDiagnostics))
            {
                // will not display Block that does not meet the following criteria: 
                if (!ShowThisBlock(model) && showSolverInput != 3)
                {
                    return;
                }

                // Log: Display Solver's Input values
                if (showSolverInput > 0)
                {
                    if (IsInTimeRange(isDynamicMode))
                    {
                        if (isDynamicMode)
                        {
                            var time = CurrentTime;
                            LogUtilities.WriteLine(StringUtilities.FormatWith("Time = {0:F4} sec", time));
                        }

                        logger.AppendLog(model.ToSortedCsvTableVariables(StringUtilities.FormatWith("Initial guesses to Solver for block {0} with size {1}", model.BlockId, model.EquationCount)));
                    }
                }
            }
        }


        private bool IsInTimeRange(bool isDynamicMode)
        {
            // Static solves are always in range. Dynamic solves need timeStart <= time <= timeEnd,
            // with both ends included.
            if (!isDynamicMode) return true;

            var time = CurrentTime;
            if (time < timeStart || time > timeEnd)
            {
                return false;
            }
            return true;
        }


        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        [SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It is an old code. I don't think the complexity makes sense, so I just leave it alone.")]
        private void CheckAndUpdateTraceEquation(CheckTraceEquationOptions callerInfo, BlockId blockId = null)
        { 
            // ensure trace equation did not change after solving previous block
            if (traceEquationGlobalId > 0 && blockId != null && callerInfo == CheckTraceEquationOptions.SolveBlock)
            {
                var blockIndex = SubBlocksToSolve.GetBlockEquationAppearsIn(traceEquationGlobalId);
                if (blockIndex != -1)
                {
                    var currentBlockId = SubBlocksToSolve[blockIndex].Id;
                    if (currentBlockId < blockId.Id)
                    {
                        var tracedModel = SubBlocksToSolve[blockIndex];
                        var localNumber = tracedModel.Equations.ToList().FindIndex(a => a == traceEquationGlobalId);
                        var checkMessage = tracedModel.GetEquationSystem().ResidualCheck(1e-4, "After Solve", localNumber);
                        if (checkMessage.Length > 0)
                        {
                            LogUtilities.WriteLine($"ERROR:  Residual {traceEquationGlobalId} (assigned to block " +
                              $"{currentBlockId}) was changed when a later block ({blockId}) was solved:");
                            LogUtilities.WriteLine(checkMessage);
                            LogUtilities.WriteLine();
                        }
                    }
                }
            }

            // trace selected variables
            if (traceVariableValues != null)
            {
                var baseModelBlock = AllModels[0];

                // Keys are copied to a list first because the loop writes back into the
                // dictionary.
                foreach (var index in traceVariableValues.Keys.ToList())
                {
                    var prevValue = traceVariableValues[index];
                    var newValue = baseModelBlock.VariableValues[index];

                    var delta = Math.Abs(prevValue - newValue);
                    // A change is reported when it exceeds 1e-10 or the sign differs. Math.Sign(0)
                    // is 0, so a move from 0 to 1e-12 is reported.
                    if (delta > 1e-10 || Math.Sign(prevValue) != Math.Sign(newValue))
                    {
                        var tracedEquationName = baseModelBlock.GetEquationName(Math.Abs(traceEquationGlobalId));
                        var changedVarName = baseModelBlock.GetVariableName(Math.Abs(index));

                        var callerInfoString = callerInfo.ToString();
                        if (blockId != null)
                        {
                            callerInfoString += "(" + blockId + ")";
                        }

                        LogUtilities.WriteLine(StringUtilities.FormatWith("TraceEquation {0} ({1}):  {2} changed {3} from {4:G14}  to  {5:G14}  (delta = {6:G5}) at time = {7:G8}",
                            Math.Abs(traceEquationGlobalId), tracedEquationName, callerInfoString, changedVarName, prevValue, newValue, delta, CurrentTime));

                        // change values so we don't report again later
                        traceVariableValues[index] = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Dynamic mode without the diagnostic option writes nothing, and neither do torn blocks in
        /// dynamic mode. Otherwise ShowSolverStatsMessage decides whether the stats are written.
        /// </summary>
        private void PostSolveBlockDiagnostics(IModelBlock model, bool isDynamicMode)
        {

            if (isDynamicMode && !IsDiagnosticOptionAdded)
            {
                return;
            }

            if (model.IsBlockTorn && isDynamicMode)
            {
                return;
            }

            if (!ShowSolverStatsMessage(model, isDynamicMode))
            {
                return;
            }

            var message = solvers[model.Id].GetMessageForIterationHistory();
            if (!message.IsNullOrEmpty())
            {
                logger.AppendLog(message);
            }

            logger.AppendLog(model.SolverStatsSummary(showProfiling));

            // Static mode without the diagnostic option stops after the stats summary.
            if (!IsDiagnosticOptionAdded)
            {
                return;
            }

            if (showSolverInput > 1)
            {
                logger.AppendLog(model.ToSortedCsvTableVariables(StringUtilities.FormatWith("Solver results for block {0} with size {1}", model.BlockId, model.EquationCount)));
            }

            if (isDynamicMode)
            {
                var time = CurrentTime;
                LogUtilities.WriteLine(StringUtilities.FormatWith("Time = {0:F4} sec", time));
            }

            // We want to know the details of the solver's iterations.
            if (showFullIterationHistory > 0)
            {
                logger.AppendLog(model.DetailedIterationHistoryCsv(showFullIterationHistory));
            }

            if (OkToShowJacobian(model))
            {
                LogUtilities.WriteLine(model.GetEquationSystem().JacobianInfo(excelMatrixDumpLargestSize, singularMatrixDumpLargestSize, true, ""));
            }
        }

        /// <summary>
        /// Writes the results table, time and determinant-info summary straight to LogUtilities
        /// rather than to the logger.
        /// </summary>
        private void PostSolveBlockDiagnosticsForDetInfo(IModelBlock model, bool isDynamicMode)
        {
            if (showSolverInput > 1)
            {
                LogUtilities.WriteLine(model.ToSortedCsvTableVariables(StringUtilities.FormatWith("Solver results for block {0} with size {1}", model.BlockId, model.EquationCount)));
            }

            if (isDynamicMode)
            {
                var time = CurrentTime;
                LogUtilities.WriteLine(StringUtilities.FormatWith("Time = {0:F4} sec", time));
            }

            LogUtilities.WriteLine(model.SolverStatsSummaryForDetInfo(showProfiling));
        }


        /// <summary>
        /// Null restores AllModels. Either way the ordering cache is dropped, while the tear cache
        /// is left alone.
        /// </summary>
        public void SetSubBlocksToSolve(IModelBlockCollection subBlocks)
        {
            variableOrdering = null;

            if (subBlocks != null)
            {
                SubBlocksToSolve = null;
                SubBlocksToSolve = subBlocks;
            }
            else
            {
                SubBlocksToSolve = AllModels;
            } 
        }

       

        public bool ProcessNotSolvedBlock()
        {
            // Returns false when there is nothing to process.
            if (failedBlock == null)
            {
                return false;
            }

            if (CurrentTime > 1E-9)
            {
                LogUtilities.WriteLine(StringUtilities.FormatWith("Solve of block {0} failed at time = {1:F4}", failedBlock.BlockId, CurrentTime));
            }

            // Stopped-style messages are used only when a cancel is pending and the block is not
            // already marked NotConvergedSuccessfully. Otherwise the solver's own messages are
            // copied.
            if (failedBlock.SolvedState != SolvedStatus.NotConvergedSuccessfully && cancellationTokenSource.IsCancellationRequested)
            {
                failedBlock.SolvedState = SolvedStatus.NotConvergedSuccessfully;
                CopyErrorMessagesFromSolverToModelStopped(failedBlock);
            }
            else
            {
                CopyErrorMessagesFromSolverToModel(failedBlock);
            }

            // mark all these downstream
            SubBlocksToSolve.MarkDependentBlocksToSkip(failedBlock);
            return true;
        }

        

        private void CopyErrorMessagesFromSolverToModel(IModelBlock modelThatFailedToSolve)
        {
            ISolverDiagnostics solver = solvers[modelThatFailedToSolve.Id];

            var errorCount = 0;
            // Equation messages are skipped for torn blocks in dynamic mode. Variable messages
            // below are always copied.
            if (!modelThatFailedToSolve.IsBlockTorn || !savedIsDynamicMode)
            {
                for (var i = 0; i < modelThatFailedToSolve.Equations.Count; i++)
                {
                    var globalIndex = modelThatFailedToSolve.Equations[i];
                    var message = solver.GetEquationErrorMessage(i);
                    if (message != null)
                    {
                        errorCount++;

                        modelThatFailedToSolve.SetEqnSolvedStatus(globalIndex, ErrorType.Error, message); // Eqns who's way was clear don't have a message but eqns who are on the ramp (or near the ramp) have a message
                        var referencedIndex = modelThatFailedToSolve.CheckForReferenceDerivativeEqn(globalIndex, ErrorType.Error, message);          // Time derivative of a refeence eqn... mark it too as having error

                        // Int32.MaxValue means there is no referenced equation. A non-negative
                        // index copies this block's state and model message onto the block holding
                        // that equation.
                        if (referencedIndex != Int32.MaxValue)
                        {
                            if (referencedIndex >= 0)
                            {
                                var subindex = SubBlocksToSolve.GetBlockEquationAppearsIn(referencedIndex);
                                if (subindex >= 0)
                                {
                                    SubBlocksToSolve[subindex].SolvedState = modelThatFailedToSolve.SolvedState;
                                    SubBlocksToSolve[subindex].SolverMessage = solver.ModelErrorMessage;
                                }
                            }
                        }
                    }
                } // for each eqn in model
            }

            for (var i = 0; i < modelThatFailedToSolve.AssignedVariables.Count; i++)
            {
                var globalIndex = modelThatFailedToSolve.AssignedVariables[i];
                var message = solver.GetVariableErrorMessage(i);
                if (message != null)
                {
                    errorCount++;
                    // Later checks override earlier ones. For example, a variable at its bound
                    // whose message equals SolvedStatusFailed ends up with Fail.
                    var reason = SolvedStatusReason.DoNotKnow;
                    if (solver.HasVariableBound(i))
                    {
                        reason = SolvedStatusReason.HitMinBound;
                    }

                    if (message == StringResources.SolvedStatusNoUniqueSolution)
                    {
                        reason = SolvedStatusReason.NoUniqueSolution;
                    }

                    if (message == StringResources.SolvedStatusFailed)
                    {
                        reason = SolvedStatusReason.Fail;
                    }

                    modelThatFailedToSolve.SetVariableSolvedStatus(globalIndex, reason, message); // use this to have the value revert back to the original value.
                }
            } // for each var in model

            if (errorCount == 0)
            {
                LogUtilities.WriteLine("Warning: Solve failed, but there are no equation error messages and no variable error messages.");
            }

            // The interruption text is prefixed only if the solver's message does not already
            // mention an interruption.
            if (cancellationTokenSource.IsCancellationRequested && !solver.ModelErrorMessage.Contains("interrupted"))
            {
                modelThatFailedToSolve.SolverMessage = "Solve was interrupted at user request.\r\n" + solver.ModelErrorMessage;
            }
            else
            {
                modelThatFailedToSolve.SolverMessage = solver.ModelErrorMessage;
            }
        }


        /// <summary>
        /// Marks every equation and assigned variable of the block with fixed stopped texts,
        /// without consulting the solver.
        /// </summary>
        private static void CopyErrorMessagesFromSolverToModelStopped(IModelBlock modelThatFailedToSolve)
        {
            modelThatFailedToSolve.SolverMessage = "Solve was interrupted at user request.";

            foreach (var globalIndex in modelThatFailedToSolve.Equations)
            {
                // We need a pass/fail on an equation basis for logging
                modelThatFailedToSolve.SetEqnSolvedStatus(globalIndex, ErrorType.Error, "Equation is part of a block that was manually stopped");
            }

            foreach (var globalIndex in modelThatFailedToSolve.AssignedVariables)
            {
                modelThatFailedToSolve.SetVariableSolvedStatus(globalIndex, SolvedStatusReason.Fail, "Variable is part of a block that was manually stopped");
            }
        }



        public override string ToString()
        {
            // Reads the first block of SubBlocksToSolve to label the solver.
            return
              $"System Solver: Starting with block {SubBlocksToSolve[0].BlockId}. {SubBlocksToSolve.Count} blocks. {SubBlocksToSolve.AllEquations.Count} eqns";
        }

        #endregion // private methods

        public void Dispose()
        {
            // Suppressing finalization is valid because managed cleanup is done here.
            Dispose(true);
            GC.SuppressFinalize(this); // tells the garbage collector not to call your object’s Finalize method.
        }

        ~SystemSolver()
        {
            // Called with false, it only sets the disposed flag and leaves the managed solvers and
            // token alone.
            Dispose(false);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="fullFlattenedModel"></param>
        /// <param name="incrementalBlocks"></param>
        public void UpdateSystemSolver(IAnalyzable fullFlattenedModel, IEnumerable<IModelBlock> incrementalBlocks)
        {
            // Clears the tear caches first, so the next UpdateTearing rebuilds them against the
            // transformed blocks.
            var stopwatch = Stopwatch.StartNew();

            // Blocks not in the incremental set are transformed against the new flattened model.
            // Except uses the blocks' default equality.
            var blocksToUpdate = AllModels.Except(incrementalBlocks).ToList();
            ClearAllTearVarsRecursive();

            IsDiagnosticOptionAdded = fullFlattenedModel.IsDiagnosticOptionAdded;
            foreach (var b in blocksToUpdate)
            {
                b.GetEquationSystem().TransformExistingBlock(fullFlattenedModel);

                // Torn blocks also transform each of their solvable inner blocks.
                if (b.IsBlockTorn)
                {
                    foreach (var s in b.AnalyzerResults.Solvable)
                    {
                        s.GetEquationSystem().TransformExistingBlock(fullFlattenedModel);
                    }
                }
            }

            stopwatch.Stop();
            LogUtilities.WriteLine(StringUtilities.FormatWith("UpdateSystemSolver updated {0} of {1} blocks in {2} ms",
              blocksToUpdate.Count,
              AllModels.Count, stopwatch.ElapsedMilliseconds));
        }
        

        /// <summary>
        /// Clears this instance's tear cache and that of the inner SystemSolver behind each torn
        /// block's TearSolver in AllModels.
        /// </summary>
        private void ClearAllTearVarsRecursive()
        {
            allTearVariables = null;
            foreach (var block in AllModels.Where(m => m.IsBlockTorn))
            {
                var tearSolver = GetSolver(block.Id) as global::SolutionEngine.Solvers.TearSolver;
                if (tearSolver != null)
                {
                    var innerSystemSolver = tearSolver.GetInnerSolver() as SystemSolver;
                    if (innerSystemSolver != null)
                    {
                        innerSystemSolver.allTearVariables = null;
                    }
                }
            }
        }

        /// <summary>
        /// A lazy, depth-first walk: it yields this solver first, then each block solver's own
        /// recursive sequence, in SubBlocksToSolve order.
        /// </summary>
        public IEnumerable<ISolver> GetSolversRecursive()
        {
            yield return this;

            foreach (var m in SubBlocksToSolve)
            {
                var solver = GetSolver(m.Id);
                foreach (var s in solver.GetSolversRecursive())
                    yield return s;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        // ReSharper disable once UnusedParameter.Local
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing.
            if (disposed) return;

            if (disposing)
            {
                // Only block solvers that implement IDisposable are disposed.
                foreach (var solver in solvers.OfType<IDisposable>().Where(s => s != null))
                {
                    solver.Dispose();
                }

                cancellationTokenSource?.Dispose();
            }
            disposed = true;
        }
        #endregion //public methods
    
        #region ISolver members passed on to the block solvers

        public bool GetFailFast() => failFast;

        /// <summary>
        /// Sums the sign changes reported by all non-null solvers.
        /// </summary>
        public int GetNumberOfSignChanged() => solvers.Where(s => s != null).Sum(s => s.GetNumberOfSignChanged());

        public void SetDiagnosticLevel(int value)
        {
            foreach (var solver in solvers.Where(s => s != null))
            {
                solver.SetDiagnosticLevel(value);
            }
        }

        /// <summary>
        /// Only forwards the value. This instance's field of the same name is set only by
        /// SetSolverParameters.
        /// </summary>
        public void SetShowDeterminantInfo(int showDeterminantInfo)
        {
            foreach (var solver in solvers.Where(s => s != null))
            {
                solver.SetShowDeterminantInfo(showDeterminantInfo);
            }
        }

        public void UpdateSolverStats()
        {
            // Forwards to every non-null block solver, including those outside SubBlocksToSolve.
            foreach (var solver in solvers.Where(s => s != null))
            {
                solver.UpdateSolverStats();
            }
        }

        #endregion
}
}
