/*
 * Solves a block of equations by fixed-point substitution on a set of tear variables and then
 * polishes the result with a second solver over the whole block. In steady state, Solve may first
 * try the finishing solver on the whole block (TearStrategy 1) and otherwise iterates: the inner
 * solver solves the block, OuterLoopConvergence compares each tear variable with its value from
 * the previous pass, and GetOuterFailed decides whether to stop. Snapshots of every block variable
 * are taken before the run and before each pass, so failed attempts can be rolled back in the
 * shared value array. Unless a stop is requested, the finishing solver then runs, with one more
 * try from the starting values if it fails after more than one pass. PreSolve should run before
 * each steady-state Solve, because it seeds the per-variable change tracking with Double.MaxValue;
 * left at zero, any unconverged variable counts as diverging on the first pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SolutionEngine.Solvers
{
    /// <summary>
    /// This class implements the simulation concept of a "tear stream".
    /// A tear block has a set of internal equations, and a subset of the
    /// variables of that block are guessed by the outer loop of this solver.
    ///
    /// Tear guesses are independent. Each iteration:
    /// 	Assume every tear value is correct and solve the entire (pivoted) tear block,
    /// Check to see if any of the tear values (output of tear block) have different values than what was guessed.
    /// 	If the tear values (output of tear block) are close enough to the guessed tear values, then done,
    /// 	If they are too different, then use the tear block's output into the inputs of the tear block (for the next iteration)
    /// When this algorithm converges, then the equations in the tear block all "work".
    /// </summary>
    public class TearSolver : IDisposable, ISolver, ISolverDiagnostics
    {
        #region Fields

        /// <summary>
        /// Value 1 makes Solve try the finishing solver on the whole block before tearing. It is
        /// read from the TearStrategy parameter and forced to 0 whenever analyzeTearing is
        /// positive.
        /// </summary>
        private int TearStrategy;
        
        /// <summary>
        /// Number of passes during which divergence cannot fail the loop. GetOuterFailed caps it at
        /// maxTearIterations.
        /// </summary>
        private const int MinTearIterations = 10;

        /// <summary>
        /// Both arrays are indexed by a tear variable's position in tearVariableIndexList. oldValue
        /// holds the previous pass's value, or the value at construction; newValue holds the value
        /// after the current inner solve.
        /// </summary>
        private readonly double[] oldValue;
        private readonly double[] newValue;
        /// <summary>
        /// Both arrays hold one value per block variable, in VariablesInModel order.
        /// snapShotVariables is refreshed at the start of each pass and before sensitivity runs;
        /// startingSnapShotVariables holds the values from before the whole solve.
        /// </summary>
        private readonly double[] snapShotVariables;
        private readonly double[] startingSnapShotVariables;

        private readonly IModelBlock tearBlock;
        private readonly IEquationSystem equationSystem;

        /// <summary>
        /// The inner solver solves the block while tearing is in effect, and it is used alone in
        /// dynamic mode. The finishing solver solves the whole block in steady state and answers
        /// most value and size queries.
        /// </summary>
        private readonly ISolver innerSolver;
        private readonly ISolver finishingSolver;

        /// <summary>
        /// Global variable indices of the tear variables, each listed once. A variable's position
        /// in this list is the local index used by the per-tear arrays.
        /// </summary>
        private readonly List<int> tearVariableIndexList;

        /// <summary>
        /// Any positive value turns on the per-pass table and TearIterationHistory and forces
        /// tearing. Value 1 runs the sensitivity analysis only after an outer failure; value 2 runs
        /// it after every successful solve.
        /// </summary>
        private int analyzeTearing;

        /// <summary>
        /// Absolute change of each tear variable in its last pass. It is compared with the current
        /// change to detect divergence.
        /// </summary>
        private readonly double[] previousDifference;

        private bool disposed;

        /// <summary>
        /// Set to whichever solver ran last. Error-message and bound queries go to the finishing
        /// solver when it was last and are answered from the block otherwise.
        /// </summary>
        private ISolver lastSolverUsed;

        /// <summary>
        /// When showSolverInput is 1 and the block's id equals traceBlock, the finishing solver's
        /// starting guesses are logged as a table.
        /// </summary>
        private int showSolverInput;
        private BlockId traceBlock;

        /// <summary>
        /// Set by StopSolve. It is checked after each inner solve and after the finishing solve,
        /// and cleared through ResetStopSolve before returning false.
        /// </summary>
        private bool stopSolve;

        #endregion Fields

        public ISolver GetInnerSolver()
        {
            return innerSolver;
        }        

        /// <summary>
        /// Grows only while analyzeTearing is positive. It starts as null, and C# string
        /// concatenation treats null as empty.
        /// </summary>
        public string TearIterationHistory { get; private set; }

        /// <summary>
        /// Replaced by the TearMaxIterations and TearOuterLoopTolerance parameters in
        /// SetSolverParameters.
        /// </summary>
        private int maxTearIterations = 50;
        private double outerLoopTolerance = 0.0001;

        #region Constructor

        /// <param name="model"></param>
        /// <param name="equationSystem"></param>
        /// <param name="innerSolver"></param>
        /// <param name="finishingSolver"></param>
        public TearSolver(IModelBlock model,
                   IEquationSystem equationSystem,
                   ISolver innerSolver,
                   ISolver finishingSolver)
        {
            tearBlock = model;
            this.equationSystem = equationSystem;
            this.innerSolver = innerSolver;
            // SolveWithInnerSolverSteadyState turns this off for the length of each inner solve
            // and then back on.
            this.innerSolver.CanReSolve = true;
            this.finishingSolver = finishingSolver;
            SimSciMath.UsingTornSolver = true;

            tearVariableIndexList = new List<int>();

            // Tear indices must be collected before the arrays below are sized, because
            // TearVariableCount is the list's length.
            SetTearIndices(equationSystem);

            oldValue = new double[TearVariableCount];
            newValue = new double[TearVariableCount];
            snapShotVariables = new double[tearBlock.VariablesInModel.Count];
            startingSnapShotVariables = new double[tearBlock.VariablesInModel.Count];

            previousDifference = new double[TearVariableCount];

            // Captures the current tear values as the first pass's previous values, so the first
            // comparison measures how far the inner solve moved them from the starting guesses.
            StorePreviousValuesForTear(equationSystem);
        }

        public bool CanReSolve { get; set; }

        public void SetFailFast(bool value)
        {
            // The flag is set on both sub-solvers; GetFailFast reports only the inner solver's
            // setting.
            innerSolver.SetFailFast(value);
            finishingSolver.SetFailFast(value);
        }

        private int TearVariableCount { get { return tearVariableIndexList.Count; } }

        public override string ToString()
        {
            var pooledSb = PooledStringBuilder.GetInstance();
            var sb = pooledSb.Builder;
            sb.AppendLine("TearSolver:  Has these internal solvers for its sub tasks");
            sb.AppendLine(StringUtilities.FormatWith("Finishing Solver: {0}", finishingSolver));
            sb.AppendLine(StringUtilities.FormatWith("Inner solver    : {0}", innerSolver));
            return pooledSb.ToStringAndFree();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies each tear variable's current global value into oldValue, in tear-list order.
        /// </summary>
        private void StorePreviousValuesForTear(IEquationSystem eqnSystem)
        {
            for (var tearIndex = 0; tearIndex < TearVariableCount; tearIndex++)
            {
                var gId = tearVariableIndexList[tearIndex];
                oldValue[tearIndex] = eqnSystem.AllVariableValues[gId];
            }
        }

        /// <summary>
        /// Every equation with a non-null TearIncidence entry contributes its variable indices.
        /// AddRangeUnique keeps a variable shared by two equations as a single tear variable, and
        /// order of first appearance sets the local index.
        /// </summary>
        private void SetTearIndices(IEquationSystem eqnSystem)
        {
            var tearEquations = eqnSystem.Equations.Where(eqn => eqnSystem.TearIncidence[eqn] != null);
            foreach (var eqn in tearEquations)
            {
                tearVariableIndexList.AddRangeUnique(eqnSystem.TearIncidence[eqn]);
            }
        }

        #endregion

        #region ISolver

        public bool Solve(bool dynamicMode = false)
        {
            // Dynamic mode skips snapshots, tearing and the finishing solver, and runs only the
            // inner solver.
            if (dynamicMode)
            {
                return SolveWithInnerSolverDynamics();
            }

            // Taken before any attempt, so a failed whole-block try under strategy 1 can be
            // undone.
            SaveSnapshotIn(startingSnapShotVariables);

            // Tear analysis needs the per-pass loop to run, so the whole-block attempt is turned
            // off.
            if (analyzeTearing > 0)
            {
                LogUtilities.WriteLine(string.Format("Forcing TearStrategy = 0 because user has requested analyzeTearing = {0}", analyzeTearing));
                TearStrategy = 0; //Should not try and solve whole unit
            }

            //[Solve Entire Unit as single block, if available]
            if (TearStrategy == 1) //TearStrategy == 1 [Solve Entire Unit as single block]
            {
                if (SolveWithFinishingSolver())
                {
                    OuterFailed = false;
                    return true;
                }
                LogUtilities.WriteLine(tearBlock.IterationHistorySummary(""));
                LogUtilities.WriteLine(String.Format("{0}TearSolver failed for Full Block {1} ({2}).", Environment.NewLine, tearBlock.BlockId, tearBlock.EquationCount)
                                           + " Restoring snapshot and attempting DirectSubstitution solver.");
                // Restoring the values and clearing the initialized state lets tearing start from
                // the original guesses rather than from the failed finishing run.
                RestoreSnapshotFrom(startingSnapShotVariables);
                equationSystem.ResetAlreadyInitialized();
            }

            //(Normal: Tear blocks only)
            return SolveWithTearing();
        }

        private bool SolveWithTearing()
        {
            // OuterFailed stays true unless a pass clears it. If maxTearIterations is 0 the loop
            // does not run, and it remains true.
            OuterFailed = true;
            // Under strategy 1 this re-saves values that were just restored, so both snapshots
            // match.
            SaveSnapshotIn(startingSnapShotVariables);
            // Reset here only; every inner and finishing solve adds its own iteration count.
            IterationCount = 0;

            // Index of the last pass started. It later decides whether a last-chance retry from
            // the starting values could differ from the values the finishing solver already used.
            int tearFailIteration = 0;
            bool innerSolved = true;

            for (int tearIteration = 0; tearIteration < maxTearIterations; tearIteration++)
            {
                tearFailIteration = tearIteration;

                // Saved before the inner solve, so a failing pass can roll back to the values from
                // before that pass.
                SaveSnapshotIn(snapShotVariables);

                int diverging = 0; // Number of divergent tear variables in this Tear Iteration.
                int converged = 0; // Number of converged tear variables in this Tear Iteration.

                //1) Inner Solver - Solve all the equations in the block
                innerSolved = SolveWithInnerSolverSteadyState();
                // A stop request aborts without running the finishing solver.
                if (stopSolve)
                {
                    ResetStopSolve();
                    return false;
                }

                if (innerSolved)
                {                   
                    //2) Outer Solver - Compare each tear value at this iteration with the previous iteration
                    //                  to see if the tear block solved; if yes tell all blocks connected
                    //                  to the tear stream that the value has changed so they will be re-solved.
                    OuterLoopConvergence(out converged, divergeCount: out diverging, iterationNumber: tearIteration);
                }

                // Example: inner solve succeeded, iteration 4, 2 diverging, with the default 10
                // minimum gives false and the loop continues; at iteration 12 with 1 diverging it
                // gives true.
                OuterFailed = GetOuterFailed(innerSolved, tearIteration, diverging, MinTearIterations, maxTearIterations);

                if (OuterFailed)
                {
                    var divergeMessage = StringUtilities.FormatWith("Tear Solver Failed for block {0} ({1}) at iteration {2}. DivergeCount = {3}. Converged = {4}. Revert last good values and retry without tearing."
                                                                , tearBlock.BlockId, tearBlock.EquationCount, tearIteration, diverging, converged);
                    LogUtilities.WriteLine(divergeMessage);
                    if (analyzeTearing > 0)
                    {
                        TearIterationHistory += divergeMessage + "\r\n";
                    }

                    // The block status is reset and the values from before this pass are restored,
                    // so the finishing solver starts from the last pass that did not fail.
                    tearBlock.ResetStatus(false);
                    RestoreSnapshotFrom(snapShotVariables);

                    LogUtilities.WriteLine(string.Format("Tear Solver restoring snapshot for block {0} ({1})"
                        , tearBlock.BlockId, finishingSolver.Size()));
                    break; //Exit the Solver Iterations Loop - Tear solver diverged  - got worse, not better.
                }
                else if (converged == TearVariableCount) 
                {
                    // Every tear variable moved less than the tolerance this pass. With zero tear
                    // variables, converged also equals the count, so the loop ends after one pass.
                    break;
                }
            }

            // Runs after convergence, failure or an exhausted loop alike, using the tear results
            // as its guesses.
            var success = SolveWithFinishingSolver();

            if (stopSolve)
            {
                ResetStopSolve();
                return false;
            }

            // Logs only the case in which the inner solve failed but the finishing solver still
            // succeeded.
            if (!innerSolved & success)
            {
                LogUtilities.WriteLine(string.Format("\r\nFinishing-solver succeeded for full block {0} in {1} iterations\r\n", tearBlock.Id, finishingSolver.IterationCount));
            }

             //Was not able to solve using tearing (above). Did diverge at some iteration. Try without tearing.
            if (!success && tearFailIteration>0) 
            {
                // When the failure came on pass 0, the snapshot restored at that pass equals the
                // starting values, so a retry would repeat the same attempt; the retry happens
                // only after at least one later pass.
                var message = string.Format("\r\nFinishing Solver Failed for block {0}. Revert starting values and retry without tearing."
                    , tearBlock.BlockId);
                LogUtilities.WriteLine(message);
                if (analyzeTearing > 0)
                {
                    TearIterationHistory += message + "\r\n";
                }
                // Strategy 1 already ran the finishing solver from the starting values in Solve,
                // so no further try is made here.
                if (TearStrategy == 1) // Entire Block Solution Strategy
                {
                    return false; //Hopefully someone else will solve this block.
                }

                // The tear results are discarded, and the finishing solver gets the original
                // guesses.
                RestoreSnapshotFrom(startingSnapShotVariables);

                success = SolveWithFinishingSolver();
                string status = success ? "succeeded" : "failed";
                LogUtilities.WriteLine(string.Format("Last-Chance solver {0} for block {1} in {2} iterations", status, tearBlock.Id, finishingSolver.IterationCount));
            }

            // Sensitivity runs only after a successful finishing solve and only as analyzeTearing
            // allows; see CanRunTearSensitivity.
            if (CanRunTearSensitivity(success))
            {
                MakeTearSensitivityMatrix();
            }

            return success;
        }

        public bool ReSolve(bool isDynamics)
        {
            // In dynamic mode this returns false without calling the finishing solver.
            return (!isDynamics) && finishingSolver.ReSolve(false);
        }

        internal static bool GetOuterFailed(bool innerSolved, int iteration, int divergeCount, int minIterations, int maxIterations)
        {
            // A failed inner solve fails the outer loop at once, on any pass.
            if (!innerSolved)
            {
                return true;
            }

            // The constant is used here, capped by maxIterations. Example: maxIterations 5 gives
            // 5, and the loop's iterations 0 to 4 are all below it, so divergence never fails the
            // loop and only the iteration count ends it.
            int localMinIterations = Math.Min(MinTearIterations, maxIterations);

            if (iteration < localMinIterations)
            {
                return false;
            }

            // Past the minimum, a single diverging tear variable fails the loop.
            return (divergeCount > 0);
        }

        public void StopSolve()
        {
            // The flag is also forwarded so a sub-solve that is already running can stop.
            stopSolve = true;
            innerSolver.StopSolve();
            finishingSolver.StopSolve();
        }

        public void ResetStopSolve()
        {
            stopSolve = false;
            innerSolver.ResetStopSolve();
            finishingSolver.ResetStopSolve();
        }

        /// <summary>
        /// Dynamics: Inner Solver Only
        /// </summary>
        private bool SolveWithInnerSolverDynamics()
        {
            lastSolverUsed = innerSolver;
            return innerSolver.Solve(true);
        }

        /// <summary>
        /// Steady State: innerSolver only
        /// </summary>
        private bool SolveWithInnerSolverSteadyState()
        {
            // Set before PreSolve, so a PreSolve failure is reported through the block's own
            // messages.
            lastSolverUsed = innerSolver;

            if (!innerSolver.PreSolve(true, false))
            {
                return false;
            }

            // Re-solving is turned off only during this solve and restored afterwards, even when
            // the solve fails.
            innerSolver.CanReSolve = false;

            // The shared UsingTornSolver flag is forced on for the inner solve and its previous
            // value is put back.
            bool prev = SimSciMath.UsingTornSolver;
            SimSciMath.UsingTornSolver = true;
            bool result = innerSolver.Solve(false);
            IterationCount += innerSolver.IterationCount;
            SimSciMath.UsingTornSolver = prev;

            innerSolver.CanReSolve = true;

            return result;
        }

        /// <summary>
        /// Steady State: Finishing solver only
        /// </summary>
        private bool SolveWithFinishingSolver()
        {
            if (analyzeTearing > 0)
            {
                LogUtilities.WriteLine(StringUtilities.FormatWith("Using FinishingSolver to solve Tear block {0}", tearBlock.Id));
            }

            //Accuracy for steady state solution is paramount, otherwise solver bouncing will result.
            SimSciMath.UsingTornSolver = false;

            // The shared flag has just been set to false and is not restored here, so it stays
            // false after the finishing solve.
            lastSolverUsed = finishingSolver;

            // A PreSolve failure returns false without solving and without adding iterations.
            if (!finishingSolver.PreSolve(true, false))
            {
                return false;
            }

            // Only the value 1 triggers the trace; larger showSolverInput values do not.
            if (showSolverInput == 1 && tearBlock.BlockId.Equals(traceBlock))
            {
                LogUtilities.WriteLine(tearBlock.ToSortedCsvTableVariables(
                    StringUtilities.FormatWith("Guesses for FinishingSolver for tear block {0} with size {1}", tearBlock.BlockId, tearBlock.EquationCount), true));
            }

            var result = finishingSolver.Solve(false);
            // Added to the running total started in SolveWithTearing.
            IterationCount += finishingSolver.IterationCount;
            return result;
        }

        #endregion

        #region Worker Methods

        /// <summary>
        /// Position i in storage maps to global index VariablesInModel[i], the same mapping
        /// SaveSnapshotIn uses. The arrays passed in must come from SaveSnapshotIn on this block.
        /// </summary>
        private void RestoreSnapshotFrom(IReadOnlyList<double> storage)
        {
            for (var i = 0; i < tearBlock.VariablesInModel.Count; i++)
            {
                equationSystem.AllVariableValues[tearBlock.VariablesInModel[i]] = storage[i];
            }
        }

        /// <summary>
        /// Reads the shared value array once per block variable, in block order.
        /// </summary>
        private void SaveSnapshotIn(IList<double> storage)
        {
            var varsInModel = tearBlock.VariablesInModel;
            var allVars = equationSystem.AllVariableValues;
            for (var i = 0; i < varsInModel.Count; i++)
            {
                storage[i] = allVars[varsInModel[i]];
            }
        }

        /// <summary>
        /// With one tear variable the column header is printed once, on pass 0. With more, each
        /// pass gets its own label and header. The empty text produced by later single-variable
        /// passes is not logged.
        /// </summary>
        private void TearAnalyzeHeader(int iterationNumber)
        {
            if (analyzeTearing <= 0)
                return;

            var pooledSb = PooledStringBuilder.GetInstance();
            var sb = pooledSb.Builder;

            if (iterationNumber == 0)
            {
                sb.AppendLine();
                sb.AppendLine(StringUtilities.FormatWith("Tear block {0} Outer Loop iteration summary", tearBlock.BlockId));
                if (TearVariableCount == 1)
                {
                    sb.AppendLine(StringUtilities.FormatWith("        {0,-35} {1,-12} {2,-12} {3,-10} {4,-10} {5,-10}",
                                                             "Variable", "Start", "Next", "Delta", "Previous", "Rate"));
                }
            }

            if (TearVariableCount > 1)
            {
                sb.AppendLine("   Outer TearIteration:   " + iterationNumber);
                sb.AppendLine(StringUtilities.FormatWith("        {0,-35} {1,-12} {2,-12} {3,-10} {4,-10} {5,-10}",
                                                         "Variable", "Start", "Next", "Delta", "Previous", "Rate"));
            }

            var str = pooledSb.ToStringAndFree().TrimEnd();
            if (str.Length > 0)
            {
                LogUtilities.WriteLine(str);
                TearIterationHistory += str + "\r\n";
            }
        }

        private void TearAnalyzeReport(int tearVarLocalIndex, bool isDiverging, bool isConverged)
        {
            // Magnitudes below 1e-100 print as 0. Invariant culture keeps the decimal separator
            // fixed in logs.
            string FilterAndFormat(double x, string fmt)
            {
                if (Math.Abs(x) < 1.0E-100d) x = 0;                
                return x.ToString(fmt, CultureInfo.InvariantCulture);
            }

            if (analyzeTearing <= 0)
                return;

            //Gets global index
            var gId = tearVariableIndexList[tearVarLocalIndex];
            // Called before OuterLoopConvergence updates oldValue and previousDifference, so this
            // is the current pass's change.
            double delta = Math.Abs(newValue[tearVarLocalIndex] - oldValue[tearVarLocalIndex]);
            double rate = 0;
            // Rate is this change divided by the last one; example: delta 0.02 after 0.04 gives
            // 0.5, a halving. Near-zero previous changes leave the rate at 0 instead of dividing
            // by them.
            if (Math.Abs(previousDifference[tearVarLocalIndex]) > 1.0E-12d)
            {
                rate = delta / previousDifference[tearVarLocalIndex];
            }

            var s = StringUtilities.FormatWith("        {0,-35} {1,-12} {2,-12} {3,-10} {4,-10} {5,-10}",
                                               tearBlock.GetResolvedVariableName(gId),
                                               FilterAndFormat(oldValue[tearVarLocalIndex], "G6"),
                                               FilterAndFormat(newValue[tearVarLocalIndex], "G6"),
                                               FilterAndFormat(delta, "G4"),
                                               FilterAndFormat(previousDifference[tearVarLocalIndex], "G4"),
                                               FilterAndFormat(rate, "G4")
                                               );

            if (isDiverging)
            {
                s += "  ******** Diverging **************";
            }
            else if (isConverged)
            {
                s += "           Converged";
            }

            LogUtilities.WriteLine(s);
            TearIterationHistory += s + "\r\n";
        }

        private void OuterLoopConvergence(out int convergeCount, out int divergeCount, int iterationNumber)
        {
            // Both counts start at zero on each pass, so they describe only the current pass.
            convergeCount = 0;
            divergeCount = 0;

            TearAnalyzeHeader(iterationNumber);

            //Check each of the values of the tearStreams
            for (var tearVarIndex = 0; tearVarIndex < TearVariableCount; tearVarIndex++)
            {
                //This is the absolute index into the (problem size-sized) variable array
                var currentVarIndex = tearVariableIndexList[tearVarIndex];

                // Get the current value of the tear variable
                newValue[tearVarIndex] = equationSystem.AllVariableValues[currentVarIndex];
                // Calculate and compare the difference between the current and previous variable values.

                double diff = Math.Abs(newValue[tearVarIndex] - oldValue[tearVarIndex]);
                // A converged variable is never marked diverging, so both flags are never true
                // together.
                var isDiverging = false;

                // If the difference is less than the tolerated difference then this tear variable is considered converged
                var isConverged = diff < outerLoopTolerance * (Math.Abs(newValue[tearVarIndex]) + 1.0);
                // The threshold is the tolerance times (|new| + 1). Example: tolerance 0.0001 and
                // a new value of 50 give 0.0051, so a change of 0.003 converges; near zero it acts
                // as an absolute 0.0001.
                if (isConverged)
                {
                    convergeCount++;
                }
                else
                {
                    //Is diff larger than last time? So at least we are not converging so this tear variable is DIVERGING
                    isDiverging = (previousDifference[tearVarIndex] <= diff); 
                    // A change that is equal to or larger than the last one counts as diverging.
                    // After PreSolve the previous value is Double.MaxValue, so no finite first
                    // change diverges.
                    if (isDiverging)
                    {
                        divergeCount++;
                    }
                }

                // The report must run before the two updates below, because it prints the previous
                // value and the previous change.
                TearAnalyzeReport(tearVarIndex, isDiverging, isConverged);

                //Keep to see if we are diverging next iteration                
                previousDifference[tearVarIndex] = diff;

                // Prepare the old value to get the value of the tear variable at the next outer loop
                oldValue[tearVarIndex] = newValue[tearVarIndex];
            }
        }

        public bool HasVariableBound(int localVariableIndex)
        {
            // Bound and error queries follow the solver that ran last, because local indices refer
            // to that solver's ordering.
            if (lastSolverUsed == finishingSolver)
            {
                return finishingSolver.HasVariableBound(localVariableIndex);
            }

            // Without the finishing solver, only variables whose solved status is UserDefined
            // report a bound.
            var globalVariableIndex = tearBlock.AssignedVariables[localVariableIndex];
            return tearBlock.VariableSolvedStatus[globalVariableIndex] == SolvedStatusReason.UserDefined;
        }

        public string GetVariableErrorMessage(int localVariableIndex)
        {
            if (lastSolverUsed == finishingSolver)
            {
                return finishingSolver.GetVariableErrorMessage(localVariableIndex);
            }

            var globalVariableIndex = tearBlock.AssignedVariables[localVariableIndex];
            return tearBlock.VariableErrorMessages[globalVariableIndex];
        }

        // local index is the index of the equation within the tear block
        public string GetEquationErrorMessage(int localEquationIndex)
        {
            if (lastSolverUsed == finishingSolver)
            {
                return finishingSolver.GetEquationErrorMessage(localEquationIndex);
            }

            return tearBlock.GetEquationErrorMessage(localEquationIndex);
        }

        public string ModelErrorMessage
        {
            get
            {
                // Before any solve lastSolverUsed is null, and a fixed message is returned.
                if (lastSolverUsed != null)
                {
                    return lastSolverUsed.ModelErrorMessage;
                }
                else
                {
                    return "Error message not found.";
                }
            }
        }

        /// <summary>
        /// True after the tearing loop stopped on failure, or when it never ran. Cleared by
        /// steady-state PreSolve, by a strategy-1 success, and by a successful re-solve during
        /// sensitivity analysis.
        /// </summary>
        public bool OuterFailed {
            get; private set;
        }

        public void SetValues(double[] values)
        {
            // Values, ordering and size all come from the finishing solver, because it produces
            // the final steady-state answer.
            finishingSolver.SetValues(values);
        }

        public double[] GetValuesAsCopy()
        {
            return finishingSolver.GetValuesAsCopy();
        }

        public IReadOnlyList<int> GetVariableOrdering()
        {
            return finishingSolver.GetVariableOrdering();
        }

        public int Size()
        {
            return finishingSolver.Size();
        }

        public void SetVariableValue(int globalIndex, double value)
        {
            // Written to both sub-solvers so neither starts from a stale value.
            innerSolver.SetVariableValue(globalIndex, value);
            finishingSolver.SetVariableValue(globalIndex, value);
        }

        public double GetVariableValue(int globalIndex)
        {
            return finishingSolver.GetVariableValue(globalIndex);
        }

        public void SetSolverParameters(SolverParameters solverParameters)
        {
            // A null or empty parameter set leaves these settings and both sub-solvers untouched.
            if (solverParameters == null || solverParameters.IsEmpty())
                return;

            // Each lookup passes a default and a sentinel value: 0 for the strategy, -1 for the
            // iteration limit and 0.0 for the tolerance.
            TearStrategy = solverParameters.GetSolverParameterValue("TearStrategy", 0, useDefaultIfValueEqualsThis: 0);
            maxTearIterations = solverParameters.GetSolverParameterValue("TearMaxIterations", defaultValue: 50, useDefaultIfValueEqualsThis: -1);
            outerLoopTolerance = solverParameters.GetSolverParameterValue("TearOuterLoopTolerance", defaultValue: 0.0001, useDefaultIfValueEqualsThis: 0.0);
            analyzeTearing = solverParameters.GetSolverParameterValue("AnalyzeTearing", 0, useDefaultIfValueEqualsThis: 0);
            showSolverInput = solverParameters.GetSolverParameterValue("ShowInputsToSolver", 0, useDefaultIfValueEqualsThis: 0);

            // The trace block is read only when showing inputs is requested; otherwise traceBlock
            // keeps its earlier value.
            if (showSolverInput > 0)
            {
                int id = solverParameters.GetSolverParameterValue("ShowBlockWithID", defaultValue: -1, useDefaultIfValueEqualsThis: -1);
                int parentID = solverParameters.GetSolverParameterValue("ShowBlockWithParentID", defaultValue: -1, useDefaultIfValueEqualsThis: -1);
                traceBlock = new BlockId(id, parentID);
            }

            // The same parameter set is forwarded so both sub-solvers are configured alike.
            innerSolver.SetSolverParameters(solverParameters);
            finishingSolver.SetSolverParameters(solverParameters);
        }

        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            innerSolver.ChangeSolverParameter(parameter, value);
            finishingSolver.ChangeSolverParameter(parameter, value);
        }

        /// <summary>
        /// Subordinate blocks do not reset the status, overall control block status is reset.
        /// </summary>
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            // Only steady-state calls reset the failure flag and the divergence tracking. The
            // method always returns true.
            if (!dynamicMode)
            {
                OuterFailed = false;
                // Clear the tracking of the diverge and converge loops. 
                for (int i = 0; i < previousDifference.Length; i++)
                {
                    previousDifference[i] = Double.MaxValue;
                }
            }
            return true;
        }

        public string GetId()
        {
            // The identity, like the values, is taken from the finishing solver.
            return finishingSolver.GetId();
        }

        public void InitializeErrorMessages()
        {
            innerSolver.InitializeErrorMessages();
            finishingSolver.InitializeErrorMessages();
        }

        #endregion

        #region IDisposable Implementation

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the sub-solvers have already been released.
            GC.SuppressFinalize(this);
        }

        ~TearSolver()
        {
            Dispose(false);
        }

        /// <summary>
        /// Sub-solvers are disposed only on explicit Dispose. The finalizer path only marks this
        /// object disposed, and repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // dispose solvers if they implement IDisposable interface
                var d = finishingSolver as IDisposable;
                if (d != null)
                    d.Dispose();
                d = innerSolver as IDisposable;
                if (d != null)
                    d.Dispose();
            }

            disposed = true;
        }

        #endregion

        #region Sensitivity Analysis

        private bool CanRunTearSensitivity(bool finishingSolverSucceeded)
        {
            // Requires a successful finishing solve and analyzeTearing of 2, or of 1 together with
            // an outer failure. Any other value, such as 3, returns false.
            if (analyzeTearing == 0 || !finishingSolverSucceeded)
            {
                return false;
            }
            bool canRunAlways = (analyzeTearing == 2);
            bool canRunOnlyIfCrashed = (analyzeTearing == 1 && OuterFailed);
            if (!(canRunAlways || canRunOnlyIfCrashed))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matrix appropriate for tear convergence evaluation eigenvalue calculation
        /// </summary>
        public DenseMatrix MakeTearSensitivityMatrix()
        {
            // After an outer failure the inner solver is run again, so the sensitivities are taken
            // at a point it has solved; success clears OuterFailed.
            if (OuterFailed)
            {
                OuterFailed = !SolveWithInnerSolverSteadyState();

                // Points back to the finishing solver, whose run produced the current result, so
                // later error queries still go to it.
                lastSolverUsed = finishingSolver;

                if (OuterFailed)
                {
                    LogUtilities.WriteLine("Tear Sensitivity could not be performed because InnerSolver is not solved");
                    return null;
                }
            }

            if (innerSolver as SystemSolver != null)
            {
                (innerSolver as SystemSolver).UpdateTearing(false);
            }

            // Row i holds the responses of all tear variables to tear variable i, through the
            // parameter index that TearMap gives for it.
            var result = new DenseMatrix(TearVariableCount, TearVariableCount);

            // Saved so the perturbations leave the solved values unchanged; they are restored
            // below, whether the analysis succeeds or fails.
            SaveSnapshotIn(snapShotVariables);

            LogUtilities.WriteLine(StringUtilities.FormatWith("\r\n*** TEAR SENSITIVITY ANALYSIS FOR BLOCK: {0}", tearBlock.BlockId));

            // The shared flag is forced on for the inner-solver perturbations and restored
            // afterwards.
            bool back = SimSciMath.UsingTornSolver; 
            SimSciMath.UsingTornSolver = true;

            bool succeeded = true;

            for (int i = 0; i < TearVariableCount; i++)
            {
                int varIndex = tearVariableIndexList[i];
                int parIndex = equationSystem.TearMap[varIndex];
                var analysis = new SensitivityAnalysis(innerSolver, varIndex, parIndex);

                // The first failed calculation ends the loop, and the method returns null after
                // restoring values.
                if (!analysis.Calculate())
                {
                    succeeded = false;
                    break;
                }

                for (int j = 0; j < TearVariableCount; j++)
                {
                    int otherVarIndex = tearVariableIndexList[j];
                    result[i, j] = analysis.GetSensitivityAnalysisResult(otherVarIndex);
                }
            }

            RestoreSnapshotFrom(snapShotVariables);
            SimSciMath.UsingTornSolver = back;

            if (!succeeded)
            {
                LogUtilities.WriteLine("Could not generate tear sensitivity matrix. One of the sensitivity calculations failed");
                return null;
            }

            // With one tear variable the single entry is the eigenvalue of the substitution map.
            // Example: 0.5 roughly halves the error each pass, while 1.2 grows it.
            if (TearVariableCount == 1)
            {
                double eigenvalue = result[0, 0];
                LogUtilities.WriteLine("    Eigenvalue of inner solver map (dOut/dIn) = " + eigenvalue);
                LogUtilities.WriteLine(Math.Abs(eigenvalue) < 1.0
                                           ? "    Since |eigenvalue| < 1, the tear solver's direct substitution algorithm SHOULD converge."
                                           : "    Since |eigenvalue| >= 1, the tear solver's direct substitution algorithm WILL NOT converge.");
            }
            else
            {
                LogUtilities.WriteLine("Below is the tear sensitivity matrix. Paste it into: http://comnuan.com/cmnn01002/ to calculate the eigenvalues.");
                LogUtilities.WriteLine("   IF ALL eigenvalues lie within the unit circle then the tear solver's direct substitution algorithm SHOULD converge.");
                LogUtilities.WriteLine("   IF ANY eigenvalue lies on or outside the unit circle then the tear solver's direct substitution algorithm WILL NOT converge.");
                LogUtilities.WriteLine();
                // Names are printed one per line and then joined by spaces, as a header for the
                // matrix columns.
                var names = tearVariableIndexList.Select(ind => tearBlock.GetResolvedVariableName(ind)).ToList();
                if (names.Count > 1)
                {
                    LogUtilities.WriteLine(string.Join("\r\n", names));
                }
                LogUtilities.WriteLine();
                LogUtilities.WriteLine(String.Join(" ", names));
                LogUtilities.WriteLine(result.PrintMatrix());
            }

            return result;
        }

        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            // The shared flag is set off for the finishing solver's sensitivity run and is not
            // restored.
            SimSciMath.UsingTornSolver = false;

            finishingSolver.CalculateSensitivity(sa);
        }

        /// <summary>
        /// Total inner and finishing iterations since the last reset in SolveWithTearing. A
        /// strategy-1 success adds to the previous total without a reset.
        /// </summary>
        public int IterationCount { get; private set; }

        public string GetMessageForIterationHistory()
        {
            return String.Empty;
        }

        #endregion

        public IEnumerable<ISolver> GetSolversRecursive()
        {
            // Yields this solver first, then the finishing solver's tree, then the inner solver's
            // tree.
            yield return this;

            foreach (var solver in finishingSolver.GetSolversRecursive())
                yield return solver;

            foreach (var solver in innerSolver.GetSolversRecursive())
                yield return solver;
        }
    
        #region ISolver members passed on to the inner and finishing solvers

        public bool GetFailFast() => innerSolver.GetFailFast();

        /// <summary>
        /// The sum over both sub-solvers.
        /// </summary>
        public int GetNumberOfSignChanged() => innerSolver.GetNumberOfSignChanged() + finishingSolver.GetNumberOfSignChanged();

        public void SetDiagnosticLevel(int value)
        {
            // Diagnostic, determinant and statistics settings go to both sub-solvers.
            innerSolver.SetDiagnosticLevel(value);
            finishingSolver.SetDiagnosticLevel(value);
        }

        public void SetShowDeterminantInfo(int showDeterminantInfo)
        {
            innerSolver.SetShowDeterminantInfo(showDeterminantInfo);
            finishingSolver.SetShowDeterminantInfo(showDeterminantInfo);
        }

        public void UpdateSolverStats()
        {
            innerSolver.UpdateSolverStats();
            finishingSolver.UpdateSolverStats();
        }

        #endregion
}
}
