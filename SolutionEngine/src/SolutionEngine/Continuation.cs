/*
 * Drives a homotopy solve. One fixed variable is stepped from a starting value toward a finishing
 * value, and at each value the wrapped inner solver solves the rest of the system. Solve asks the
 * ContinuationPredictor for each next value. SetValueAndSolve then seeds the unknowns, either by
 * extrapolating along the last slope or from the last converged snapshot, runs the inner solver,
 * computes a new slope and appends a ContinuationIterationData entry to the shared history list.
 * The history is indexed with the predictor's LastConvergedIteration, so entries must be added in
 * attempt order. If stepping stops short of the finishing value, one direct attempt at that value
 * follows, then optionally a ReSolve; most other ISolver members forward to the inner solver.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using SimCentral.Server.Solver.Interfaces;

    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using static Ixvoto.Utilities.Logging.LogUtilities;

    using global::SolutionEngine.Solvers;

    using Ixvoto.Utilities.Utilities;


    /// <summary>
    /// Presents the whole homotopy as a single ISolver around a caller-supplied ISystemSolver, so
    /// callers solve it like any other solver.
    /// </summary>
    public class Continuation : ISolver, ISolverDiagnostics
    {
        // Required for unit tests.
        internal Tuple<double, double[]> GetLastSlopeForTesting(out double cosine)
        {
            // The cosine is -1 whenever the last attempt failed, or when no earlier slope was
            // available to compare against.
            cosine = this.cosineSimilarity;
            return this.LastSlope;
        }

        /// <summary>
        /// Non-empty only when the constructor found that the stepped variable is not fixed in the
        /// inner system.
        /// </summary>
        internal string GetErrorMessageForTesting()
        {
            return this.errorMessage;
        }

        private readonly ISolutionLog logger;
        /// <summary>
        /// Pushed back into the inner solver once stepping ends; SetSolverParameters overwrites
        /// this initial value.
        /// </summary>
        private double originalSolverTolerance = -999;
        /// <summary>
        /// Tolerance the inner solver uses during the stepping loop and during the fallback
        /// ReSolve.
        /// </summary>
        private double originalHomotopyInnerSolverTolerance;

        private const ExtrapolationOption DefaultExtrapolationOption = ExtrapolationOption.Analytical;
        /// <summary>
        /// Not readonly because Solve switches it to NoExtrapolation before its fallback ReSolve,
        /// and the switch stays for later calls on this instance.
        /// </summary>
        private ExtrapolationOption extrapolationOption;
        private readonly ISystemSolver innerSolver;
        /// <summary>
        /// Supplies each next fixed value, the range, the bound data and the last slope; this class
        /// also writes its LastSlope after every converged attempt.
        /// </summary>
        private readonly ContinuationPredictor predictor;
        /// <summary>
        /// Global index of the stepped variable; the inner solver must treat it as fixed, otherwise
        /// the constructor records an error.
        /// </summary>
        private readonly int fixedVariableIndex;

        // Solve arguments
        private readonly double startingValue;
        private readonly double finishingValue;

        // Solver Parameters
        private int maxHomotopyIterations;
        /// <summary>
        /// Cap applied to the collected fail-fast equation solvers on the first attempt only; see
        /// AdjustSolverParametersForIteration.
        /// </summary>
        private int maxInitialIterations;
        private int maxInnerIterations;
        /// <summary>
        /// Smallest step, as a percent of the range; a failed attempt at exactly this fraction ends
        /// the stepping loop.
        /// </summary>
        private double minPercentStep;
        /// <summary>
        /// Read only by the reports in this class.
        /// </summary>
        private double maxPercentStep = 100;
        /// <summary>
        /// Nonzero enables the full per-iteration report and, through LogDetailedIteration, copies
        /// of guesses, values and slopes in the entries.
        /// </summary>
        private int showFullIterationReport;

        private readonly string variableName;

        // Continuation internal variables
        private readonly List<ContinuationIterationData> iterationInfo;
        /// <summary>
        /// Guesses captured just before a solve, and only on attempts where detailed logging
        /// applies; otherwise it keeps its previous contents.
        /// </summary>
        private double[] initialEstimates = null;

        /// <summary>
        /// Index into iterationInfo of the newest converged entry, as tracked by the predictor.
        /// </summary>
        private int LastConvergedIteration
        {
            get {return this.predictor.LastConvergedIteration;}
        }

        private double Range
        {
            get { return this.predictor.Range;}
        }

        private Tuple<double, double[]> LastSlope
        {
            get { return this.predictor.LastSlope;}
        }

        /// <summary>
        /// Reset to -1 at the start of each attempt's slope step, so failed attempts record -1.
        /// </summary>
        private double cosineSimilarity;

        /// <summary>
        /// Set only in the constructor; while non-empty, PreSolve logs it and returns false.
        /// </summary>
        private readonly string errorMessage;
        /// <summary>
        /// Set by StopSolve, possibly from another thread, and checked by Solve after each attempt
        /// returns.
        /// </summary>
        private bool stopSolve;
        /// <summary>
        /// Zero disables both the fallback ReSolve inside Solve and the public ReSolve.
        /// </summary>
        private int enableReSolve;

        #region ISolverDiagnostics implementation

        /// <summary>
        /// Reports the inner solver's count, not the number of homotopy steps;
        /// GetHomotopyIterationCount sums those.
        /// </summary>
        public int IterationCount
        {
            get { return this.innerSolver.IterationCount; }
        }

        /// <summary>
        /// Always empty; the homotopy history is reported through IterationHistoryToString and the
        /// solver reports instead.
        /// </summary>
        public string GetMessageForIterationHistory()
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Last() throws on an empty list; the constructor's entry keeps the history non-empty from
        /// then on.
        /// </summary>
        private ContinuationIterationData LastIterationInfo
        {
            get {return this.iterationInfo.Last();}
        }

        /// <summary>
        /// Counts every entry in the caller-supplied history list, including any it already held
        /// and the constructor's entry for the starting value.
        /// </summary>
        private int IterationsTaken
        {
            get { return this.iterationInfo.Count; }
        }

        /// <summary>
        /// Gate for ReSolve, separate from the inner solver's CanReSolve flag, which this class
        /// turns on only inside ReSolve.
        /// </summary>
        public bool CanReSolve { get; set; }

        private readonly Func<int, string> getVariableNameFromGlobalIndex;

        /// <summary>
        /// Starts as the starting value with the values read at construction and is replaced after
        /// every converged attempt; it is the base for extrapolation and for restoring after a
        /// failure.
        /// </summary>
        private Tuple<double, double[]> initialOrLastSolvedSnapshot;

        // This is true if the fail fast solver options have already been set (or if the user has indicated that the
        // code should use fail fast).
        private bool failFastStatus = false;
        
        /// <summary>
        /// Forwards only on change, so failFastStatus mirrors the last value sent through this
        /// method; GetFailFast reports this flag without asking the inner solver.
        /// </summary>
        public void SetFailFast(bool value)
        {
            if (value != failFastStatus)
            {
                failFastStatus = value;
                this.innerSolver.SetFailFast(value);
            }
        }

        /// <summary>
        /// Sums IterationCount over every entry in the history list, including entries the caller
        /// supplied.
        /// </summary>
        public int GetHomotopyIterationCount()
        {
            return iterationInfo.Sum(m => m.IterationCount);
        }
        /// <summary>Initializes a new instance of the <see cref="Continuation"/> class.</summary>
        /// <param name="innerSolver">The inner solver</param>
        /// <param name="iterationData">The iteration Data</param>
        public Continuation(
            ISystemSolver innerSolver,
            int fixedVariableIndex,
            double startingValue,
            double finishingValue,
            ContinuationPredictor predictor,
            List<ContinuationIterationData> iterationData,
            ISolutionLog logger,
            Func<int, string> getVariableNameFromGlobalIndex = null,
            ExtrapolationOption extrapolation = DefaultExtrapolationOption)
        {
            // Order matters here: the predictor must be assigned before AddToIterationHistory,
            // which reads its Range and MissingBoundData, and the first entry is recorded before
            // any solver parameters are applied.
            this.logger = logger;
            this.innerSolver = innerSolver ?? throw new ArgumentNullException("innerSolver", "Continuation requires an innerSolver");
            // Without a naming function the global index itself is used in invariant culture, so
            // index 12 is named 12.
            this.getVariableNameFromGlobalIndex = getVariableNameFromGlobalIndex ?? ((int globalVarIndex) => globalVarIndex.ToString(CultureInfo.InvariantCulture));

            this.extrapolationOption = extrapolation;

            this.CanReSolve = true;
            this.fixedVariableIndex = fixedVariableIndex;

            // Continuation arguments
            this.startingValue = startingValue;
            this.finishingValue = finishingValue;

            this.variableName = this.getVariableNameFromGlobalIndex(fixedVariableIndex);

            // Gives extrapolation and restores a base before any solve has run.
            this.initialOrLastSolvedSnapshot = new Tuple<double, double[]>(this.startingValue, this.GetValuesAsCopy());
            this.iterationInfo = iterationData;

            // A variable that is not fixed does not throw; the error is logged below and makes
            // every later PreSolve fail.
            if (!this.innerSolver.IsVariableFixedInThisContext(fixedVariableIndex))
            {
                this.errorMessage = StringUtilities.FormatWith("Error In Continuation: variable {0} is not fixed in this equation system", this.getVariableNameFromGlobalIndex(fixedVariableIndex));
            }

            this.predictor = predictor;
            // Records the starting value as a converged entry with zero runtime, zero reused
            // Jacobians and zero initialize calls.
            this.AddToIterationHistory(startingValue, true, 0, this.predictor.MissingBoundData, 0, 0);

            // Defaults go through the same path as later parameter sets, so the inner solver and
            // the predictor receive them too.
            this.SetSolverParameters(SolverParameters.RestoreDefaultSolverParameters);
            // Puts the inner system at the starting value, so reads or solves before Solve see it.
            this.SetVariableValue(this.fixedVariableIndex, this.startingValue);

            if (!this.errorMessage.IsNullOrEmpty())
            {
                this.logger.AppendLog(StringUtilities.FormatWith("Error constructing Continuation.  '{0}'", this.errorMessage));
            }
        }

        /// <summary>
        /// Adds up the values at every non-negative beta index and, separately, every non-negative
        /// char2 index; returns 0 when there are no sub-blocks. The result is stored as psi in each
        /// history entry.
        /// </summary>
        private double CalculatePhaseNorm()
        {
            if (this.innerSolver.SubBlocksToSolve == null)
            {
                return 0;
            }

            List<(int, int, int, int, string)> pfindices = this.innerSolver.SubBlocksToSolve.GetPhaseFracGlobalIndexes();

            double phaseSumNorm = 0;
            double char2Sum = 0.0;

            foreach ((int varIndexBeta, int, int varIndexChar2, int, string) pfindex in pfindices)
            {
                int varIndexBeta = pfindex.varIndexBeta;
                int varIndexChar2 = pfindex.varIndexChar2;

                if (varIndexBeta >= 0)
                {
                    phaseSumNorm += this.GetVariableValue(varIndexBeta);
                }

                if (varIndexChar2 >= 0)
                {
                    char2Sum += this.GetVariableValue(varIndexChar2);
                }
            }

            // The char2 sum is weighted by one more than the tuple count: two tuples with betas
            // 0.4 and 0.6 and char2 values 0.1 and 0 give 1.0 + 3 × 0.1 = 1.3.
            return phaseSumNorm + ((pfindices.Count + 1) * char2Sum);
        }

        #region ISolver & IOptimizer Interface functions

        /// <summary>
        ///     Stop the solve before its finished.  Does not require a call to StopSolve...it's just a way to terminate
        ///     the solve from another thread.
        /// </summary>
        public void StopSolve()
        {
            // Solve checks this flag after each attempt returns; the inner solver is told as well.
            this.stopSolve = true;
            this.innerSolver.StopSolve();
        }

        /// <summary>Re-initialize StopSolve to false</summary>
        public void ResetStopSolve()
        {
            // Solve calls this after honouring a stop, so the next Solve starts with the flag
            // cleared.
            this.stopSolve = false;
            this.innerSolver.ResetStopSolve();
        }

        /// <summary>Sets values to the passed vector</summary>
        /// <param name="values">The values to be assigned</param>
        public void SetValues(double[] values)
        {
            this.innerSolver.SetValues(values);
        }

        /// <summary>Returns a copy of the local values vector</summary>
        /// <returns>A vector of values.</returns>
        public double[] GetValuesAsCopy()
        {
            return this.innerSolver.GetValuesAsCopy();
        }

        #endregion

        #region ISolver<>, IOptimizer<> Interface functions

        /// <summary>Get the variable ordering which maps local indexes to global indexes</summary>
        /// <returns>A reference to the variable ordering</returns>
        public IReadOnlyList<int> GetVariableOrdering()
        {
            return this.innerSolver.GetVariableOrdering();
        }

        /// <summary>Gets the size of the solver (number of variables)</summary>
        /// <returns>The number of variables handled by the solver</returns>
        public int Size()
        {
            return this.innerSolver.Size();
        }

        /// <summary>Assigns a variable with a given value</summary>
        /// <param name="globalIndex">The global index</param>
        /// <param name="value">Value to set variable to</param>
        /// <exception cref="System.ApplicationException">Thrown if the global variable is out of bounds -- in error</exception>
        public void SetVariableValue(int globalIndex, double value)
        {
            this.innerSolver.SetVariableValue(globalIndex, value);
        }

        /// <summary>Returns the value of a variable</summary>
        /// <param name="globalIndex">The global index</param>
        /// <returns>value of the variable</returns>
        public double GetVariableValue(int globalIndex)
        {
            return this.innerSolver.GetVariableValue(globalIndex);
        }
        #endregion

        /// <summary>Do pre-solve activities.</summary>
        /// <param name="resetStatus">Whether to reset the status of the solve.</param>
        /// <param name="dynamicMode">Whether to put in dynamic mode.</param>
        /// <returns>True if pre-solve is successful, false otherwise</returns>
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            // Not really necessary to avpid this.logger call since this shouldn't ever be called
            if (!this.errorMessage.IsNullOrEmpty())
            {
                this.logger.AppendLog(StringUtilities.FormatWith("Error constructing Continuation.  '{0}'", this.errorMessage));
                return false;
            }

            return this.innerSolver.PreSolve(resetStatus, dynamicMode);
        }

        public string GetId()
        {
            return this.innerSolver.GetId();
        }

        /// <summary>Sets the list of solver parameters</summary>
        /// <param name="solverParameters">A list of solver parameter name value pairs</param>
        public void SetSolverParameters(SolverParameters solverParameters)
        {
            // A null or empty set leaves every stored parameter unchanged.
            if (solverParameters == null || solverParameters.IsEmpty())
            {
                return;
            }

            // The inner solver and predictor receive the full set before this class reads its own
            // entries.
            this.innerSolver.SetSolverParameters(solverParameters);
            this.predictor.SetSolverParameters(solverParameters);

            // A stored 1 gives the default 1, so ReSolve stays on unless set to 0.
            this.enableReSolve = solverParameters.GetSolverParameterValue("EnableReSolve", defaultValue: 1, useDefaultIfValueEqualsThis: 1);
            
            // A stored value equal to useDefaultIfValueEqualsThis is replaced by the default, so a
            // HomotopyMaxIterations of -1 gives 75 and a MaxIterations of 0 gives 100.
            this.maxHomotopyIterations = solverParameters.GetSolverParameterValue("HomotopyMaxIterations", defaultValue: 75, useDefaultIfValueEqualsThis: -1);
            this.maxInitialIterations = solverParameters.GetSolverParameterValue("HomotopyMaxInitialIterations", defaultValue: 20, useDefaultIfValueEqualsThis: 0);
            this.maxInnerIterations = solverParameters.GetSolverParameterValue("MaxIterations", defaultValue: 100, useDefaultIfValueEqualsThis: 0);
            this.minPercentStep = solverParameters.GetSolverParameterValue("HomotopyMinPercentStep", defaultValue: 1e-3, useDefaultIfValueEqualsThis: -1);
            this.maxPercentStep = solverParameters.GetSolverParameterValue("HomotopyMaxPercentStep", defaultValue: 100.0, useDefaultIfValueEqualsThis: 0.0);

            this.showFullIterationReport = solverParameters.GetSolverParameterValue("HomotopyFullIterationReport", defaultValue: 0, useDefaultIfValueEqualsThis: 0);

            // Read here but applied only when stepping ends, in Solve and its finally block.
            this.originalSolverTolerance = solverParameters.GetSolverParameterValue("SolverTolerance", defaultValue: -999, useDefaultIfValueEqualsThis: 0);

            this.originalHomotopyInnerSolverTolerance = solverParameters.GetSolverParameterValue("HomotopyInnerSolverTolerance", defaultValue: -999, useDefaultIfValueEqualsThis: 0);
            // Stepping runs at the homotopy inner tolerance; Solve puts originalSolverTolerance
            // back afterwards.
            this.ChangeSolverParameter(SolverParams.SolverTolerance, this.originalHomotopyInnerSolverTolerance);


        }


        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            this.innerSolver.ChangeSolverParameter(parameter, value);
        }

        /// <summary>
        /// Absolute tolerance whatever the magnitude: 1000 and 1000 + 1e-13 compare equal, while 1
        /// and 1 + 1e-11 do not.
        /// </summary>
        private static bool AreEqual(double value1, double value2)
        {
            const double Tolerance = 1e-12;
            return Math.Abs(value1 - value2) < Tolerance;
        }

        /// <summary>
        /// Runs one homotopy attempt at fixedVariableValue and returns whether it converged. Every
        /// attempt, solved or not, adds exactly one history entry. Only a converged attempt
        /// replaces the snapshot and slope. solveFunction receives false as its dynamic-mode flag.
        /// </summary>
        private bool SetValueAndSolve(double fixedVariableValue, Func<bool, bool> solveFunction)
        {
            // Counter slot 9 is read before and after the attempt; the difference is recorded as
            // callsToInitialize.
            long htimeInit = Stopwatches.Cnts[9];

            Stopwatch watch = Stopwatch.StartNew();

            // The fixed variable is set after seeding, so it holds exactly fixedVariableValue
            // whatever the seeded vector contains.
            this.SetValuesForNextIteration(fixedVariableValue);
            this.SetVariableValue(this.fixedVariableIndex, fixedVariableValue);
            this.PreSolve(true, false);

            bool solved;

            try
            {
                // Evaluated before the entry is added, so it agrees with the same check in
                // AddToIterationHistory for this attempt.
                if (this.LogDetailedIteration())
                {
                    this.initialEstimates = this.GetValuesAsCopy();
                }

                solved = solveFunction(false);
            }
            catch (Exception e)
            {
                // Any exception from the inner solve is logged and turned into a failed attempt,
                // so the loop in Solve carries on normally.
                LogUtilities.WriteLine(StringUtilities.FormatWith("Exception at continuation iteration {0} ({1} = {2}). Message is: {3}", this.IterationsTaken, this.variableName, fixedVariableValue, e.Message));
                solved = false;
            }

            watch.Stop();

            ContinuationPredictor.BoundExtrapolationData boundExtrapData = this.predictor.MissingBoundData;
            // MissingBoundData stays the recorded bound data unless a converged attempt computes a
            // cutback below.
            this.cosineSimilarity = -1;

            // Calculate Slope
            if (solved)
            {
                double[] values = this.GetValuesAsCopy();
                this.initialOrLastSolvedSnapshot = new Tuple<double, double[]>(fixedVariableValue, values);

                // At the finishing value no further step follows, so the slope is skipped and
                // cleared, unless detailed logging wants it recorded.
                if (!AreEqual(fixedVariableValue, this.finishingValue) || this.LogDetailedIteration())
                {
                    this.predictor.LastSlope = this.CalculateSlope(this.initialOrLastSolvedSnapshot, true, out this.cosineSimilarity);  // for other extrapolation case
                    // Cutback data is computed from the newly converged values held in the
                    // snapshot.
                    boundExtrapData = this.predictor.CalculateCutbackToBounds(this.initialOrLastSolvedSnapshot.Item2);
                }
                else
                {
                    this.predictor.LastSlope = null;
                }
            }

            // Counts inner iterations across all big blocks that reused a Jacobian instead of
            // computing a new one.
            int reusedJacobians = this.innerSolver.SubBlocksToSolve.BigBlocks.Select(bb => bb.SolverStats).SelectMany(ss => ss.IterationHistory.IterationData.Where(id => !id.JacobianCalculated)).Count();
            long callsToInitialize = Stopwatches.Cnts[9] - htimeInit;

            this.AddToIterationHistory(fixedVariableValue, solved, watch.ElapsedMilliseconds, boundExtrapData, reusedJacobians, (int)callsToInitialize);

            return solved;
        }

        /// <summary>
        /// Decides, from the entry count and the report setting, whether the current attempt keeps
        /// copies of guesses, values and slopes.
        /// </summary>
        private bool LogDetailedIteration()
        {
            return MathUtilities.OkToShowDataAtThisIteration(this.IterationsTaken, this.showFullIterationReport);
        }

        /// <summary>
        /// Turns fail fast on and, only when maxInitialIterations is positive, collects the
        /// equation solvers that report fail fast. A null result makes
        /// AdjustSolverParametersForIteration do nothing, so fail fast then stays on for the whole
        /// loop.
        /// </summary>
        private List<IEquationSolver> InitializeFailFast()
        {
            this.SetFailFast(true);

            List<IEquationSolver> failFastEquationSolvers = null;

            if (this.maxInitialIterations > 0)
            {
                failFastEquationSolvers = this.innerSolver.GetSolversRecursive().OfType<IEquationSolver>().Where(s => s.GetFailFast()).ToList();
            }

            // Once the inner simulation converges on its own in combination with FailFast then we do not need FailFast anymore.
            return failFastEquationSolvers;
        }

        /// <summary>Solve a square system of equations to the given tolerance - no optimization</summary>
        /// <returns>true if solved successfully, false otherwise</returns>
        public bool Solve(bool dynamicMode = false)
        {
      
            // Steps the fixed value with the predictor until an attempt converges at the finishing
            // value. A failed attempt ends the loop only on the last allowed iteration or at the
            // minimum step, and a predicted value equal to the last recorded one also ends it.
            // Otherwise one direct attempt at the finishing value follows, then ReSolve if
            // enabled. The finally block restores fail fast, error processing, tolerance and the
            // fixed/free request, and writes reports, even after a stop.
            bool overallSolved = false;

            // The inner solver may not re-solve on its own during stepping; only ReSolve turns
            // this on, for one attempt.
            this.innerSolver.CanReSolve = false;
            // False for the stepping loop; the direct attempt at the finishing value sets it to
            // true.
            this.predictor.StartWithinBounds = false;
            using (LogUtilities.DiagSolver.Auto watch = LogUtilities.DiagSolver.RunStopwatch((int)DiagSolver.Stopwatch.TotalHomotopy))
            {
                try
                {
                    // Off during stepping so failed intermediate attempts are not processed as
                    // errors; it is turned back on for the last attempt that counts.
                    this.innerSolver.SetProcessErrors(false);

                    List<IEquationSolver> failFastEquationSolvers = this.InitializeFailFast();

                    double fixedVariableValue = this.predictor.GetNextValue();
                    int iteration = 0;
                    while (!overallSolved)
                    {
                        this.AdjustSolverParametersForIteration(iteration, failFastEquationSolvers);

                        this.logger.AppendLog(StringUtilities.FormatWith("\r\n************** Iteration {0,-2}:   Homotopy with {1} = {2} *****************", iteration, this.variableName, fixedVariableValue));
                        // With a maximum of 75, iteration 74 and later are last attempts; a
                        // failure there ends the loop.
                        bool isLastAttempt = iteration >= this.maxHomotopyIterations - 1;

                        bool solved = this.SetValueAndSolve(fixedVariableValue, ((ISolver)this.innerSolver).Solve);

                        // A stop returns false at once; the finally block still restores the
                        // settings and writes the reports.
                        if (this.stopSolve == true)
                        {
                            overallSolved = false;
                            this.ResetStopSolve();
                            return false;    //return solve false
                        }

                        // Checks the entry just added: it must have converged and lie within 1e-12
                        // of the finishing value.
                        overallSolved = this.IsOverallSolved();

                        if (!solved && (isLastAttempt || this.IsAtMinimumStepSize))
                        {
                            break;
                        }

                        // Fetched before the repeat check below, which compares it with the value
                        // of the entry just recorded.
                        fixedVariableValue = this.predictor.GetNextValue();

                        // The request made here is reset in the finally block when Solve ends.
                        if (!solved && iteration == 0 && !(this.innerSolver.SubBlocksToSolve.IsNullOrEmpty()))
                        {
                            // Initial Solve Failed SO If I have Analyzable P and H we can update the set of fixed and free variable in block
                            this.innerSolver.SubBlocksToSolve[0].GetEquationSystem().UpdateAnalyzableFixedFreeVarRequest(true);
                        }

                        // A repeated value would rerun the same attempt, so the loop stops
                        // instead.
                        if (this.IsSameAsPreviousValue(fixedVariableValue))
                        {
                            break;
                        }

                        iteration++;
                    }

                    this.SetFailFast(false);
                    // Restored before the direct attempt, so that attempt runs at the original
                    // tolerance.
                    this.ChangeSolverParameter(SolverParams.SolverTolerance, this.originalSolverTolerance);

                    if (!overallSolved)
                    {
                        this.predictor.StartWithinBounds = true;

                        // When no ReSolve will follow, errors are processed on the direct attempt,
                        // since it is then the final one.
                        bool shouldReSolve = (this.enableReSolve != 0) && this.CanReSolve;
                        if (!shouldReSolve)
                        {
                            this.innerSolver.SetProcessErrors(true);
                        }

                        if (this.SetValueAndSolve(this.finishingValue, ((ISolver)this.innerSolver).Solve))
                        {
                            overallSolved = true;
                        }
                        else if (shouldReSolve)
                        {
                            this.innerSolver.SetProcessErrors(true);
                            // The switch persists, so later attempts on this instance neither
                            // extrapolate nor compute slopes.
                            this.extrapolationOption = ExtrapolationOption.NoExtrapolation;
                            // ReSolve runs at the homotopy inner tolerance; the finally block
                            // restores the original afterwards.
                            this.ChangeSolverParameter(SolverParams.SolverTolerance, this.originalHomotopyInnerSolverTolerance);
                        
                            overallSolved = this.ReSolve(false);
                        }
                    }
                }
                finally
                {
                    this.SetFailFast(false);
                    this.innerSolver.SetProcessErrors(true);

                    // ---  resets fixedFreeVarReq upon leaving this equation system and going back to next equation system
                    if (!(this.innerSolver.SubBlocksToSolve.IsNullOrEmpty()))
                    {
                        this.innerSolver.SubBlocksToSolve[0].GetEquationSystem().UpdateAnalyzableFixedFreeVarRequest(false);
                    }

                    this.ChangeSolverParameter(SolverParams.SolverTolerance, this.originalSolverTolerance);
                    this.WriteSolverReports(overallSolved);
                }
            }

            return overallSolved;
        }

        /// <summary>
        /// Acts only on iterations 0 and 1. Iteration 0 turns fail fast off and caps the collected
        /// solvers at maxInitialIterations. Iteration 1 turns fail fast on and sets them back to
        /// maxInnerIterations, and later iterations keep those settings.
        /// </summary>
        private void AdjustSolverParametersForIteration(int iteration, List<IEquationSolver> failFastEquationSolvers)
        {
            if (iteration > 1)
            {
                return;
            }

            if (this.maxInitialIterations < 0 || failFastEquationSolvers == null)
            {
                return;
            }

            this.SetFailFast(iteration != 0);

            int maxIterations = iteration == 0 ? this.maxInitialIterations : this.maxInnerIterations;
            foreach (IEquationSolver equationSolver in failFastEquationSolvers)
            {
                equationSolver.SetMaxIterations(maxIterations);
            }
        }

        /// <summary>
        /// Reports are written whether or not the solve succeeded; the full iteration report only
        /// when showFullIterationReport is nonzero.
        /// </summary>
        private void WriteSolverReports(bool overallSolved)
        {
            this.PrintHomotopyReport(overallSolved);

            if (this.showFullIterationReport != 0)
            {
                this.logger.AppendLog(ContinuationIterationData.MakeContinuationIterationReport(this.iterationInfo, this.GetVarNameFromLocalIndex, this.showFullIterationReport));
            }

            ModelBlockPath.MakeBlockPathContextReport(this.innerSolver.SubBlocksToSolve, overallSolved, index => this.innerSolver.GetSolver(index).IterationCount, this.innerSolver.LastFailedBlockId);
        }

        /// <summary>
        /// With extrapolation, the unknowns are predicted at nextValue from the last converged
        /// snapshot. Without it, a failed last attempt restores the snapshot, while a converged one
        /// leaves the solver's current values, which are that solution, in place.
        /// </summary>
        private void SetValuesForNextIteration(double nextValue)
        {
            if (this.extrapolationOption == ExtrapolationOption.NoExtrapolation)
            {
                if (!this.LastIterationInfo.Converged)
                {
                    this.SetValues(this.initialOrLastSolvedSnapshot.Item2);
                    return;
                }
            }
            else
            {
                this.SetValues(this.predictor.Extrapolate(nextValue, this.initialOrLastSolvedSnapshot.Item2));
            }
        }

        private string GetVarNameFromLocalIndex(int localIndex)
        {
            // Function to call from an Action so it translates local index to variable name from global index
            int varGlobalIndex = this.GetVariableOrdering()[localIndex];
            return this.getVariableNameFromGlobalIndex(varGlobalIndex);
        }

        /// <summary>
        /// Returns null without extrapolation or after a failed run. Otherwise it pairs the fixed
        /// value with the sensitivity of each local unknown to the fixed variable. The cosine is
        /// computed against the previous slope only when one exists and the calculation succeeded.
        /// </summary>
        private Tuple<double, double[]> CalculateSlope(Tuple<double, double[]> currentState, bool wasLastRunSolved, out double cosine)
        {
            cosine = -1;
            if (this.extrapolationOption == ExtrapolationOption.NoExtrapolation || !wasLastRunSolved)
            {
                return null;
            }

            using (LogUtilities.DiagSolver.Auto watch = LogUtilities.DiagSolver.RunStopwatch((int)DiagSolver.Stopwatch.HomotopySlope))
            {
                double fixedVariableValue = currentState.Item1;
                double[] slopes = null;
                bool didCalc = false;

                switch (this.extrapolationOption)
                {
                    case ExtrapolationOption.Analytical:
                        {
                            SensitivityAnalysis sa = new SensitivityAnalysis(this.innerSolver, this.fixedVariableIndex);
                            didCalc = sa.Calculate();
                            slopes = sa.GetSensitivityAnalysisResults();
                            break;
                        }
                    case ExtrapolationOption.Perturbation:
                        {
                            // The step scales with the distance still to go, plus a floor: finish
                            // 100 and current 50 give 50 × 1e-4 + 1e-7 = 0.0050001, and at the
                            // finish it is 1e-7.
                            double perturbation = (this.finishingValue - fixedVariableValue) * 1e-4 + 1e-7;
                            SensitivityAnalysis sa = new SensitivityAnalysis(this.innerSolver, this.fixedVariableIndex);
                            didCalc = sa.TryCalculateSensitivityUsingFiniteDifference(out slopes, perturbation);
                            break;
                        }
                }
                
                if (this.LastSlope != null && didCalc)
                {
                    cosine = this.LastSlope.Item2.CosineSimilarity(slopes);
                }

                return new Tuple<double, double[]>(fixedVariableValue, slopes);
            }
        }

        /// <summary>
        /// Does nothing unless both enableReSolve and CanReSolve allow it. The inner solver's
        /// CanReSolve is on only for this one attempt at the finishing value, and the finally block
        /// turns it off even when an exception escapes.
        /// </summary>
        public bool ReSolve(bool isDynamics)
        {
            if (this.enableReSolve == 0 || !this.CanReSolve)
            {
                return false;
            }

            this.innerSolver.CanReSolve = true;

            try
            {
                return this.SetValueAndSolve(this.finishingValue, this.innerSolver.ReSolve);
            }
            finally
            {
                this.innerSolver.CanReSolve = false;
            }
        }

        /// <summary>
        /// Times come from the shared stopwatches; total seconds are rounded, so 2600 ms is
        /// reported as 3 seconds.
        /// </summary>
        private void PrintHomotopyReport(bool overallSolved)
        {
            long reportTime = Stopwatches.Sws[(int)DiagSolver.Stopwatch.TotalHomotopy].ElapsedMilliseconds;
            long slopeTime = Stopwatches.Sws[(int)DiagSolver.Stopwatch.HomotopySlope].ElapsedMilliseconds;

            int seconds = Convert.ToInt32(reportTime / 1000.0);
            string success = overallSolved ? "Solve succeeded" : "Solve failed";

            this.logger.AppendLog(StringUtilities.FormatWith("Homotopy Report: {0} in {1} sec ({2} ms)  with {3} sec to calculate slopes.", success, seconds, reportTime, slopeTime / 1000));
            this.logger.AppendLog(this.IterationHistoryToString());
        }

        /// <summary>
        /// True only when the newest entry converged and lies within 1e-12 of the finishing value.
        /// </summary>
        private bool IsOverallSolved()
        {
            return this.LastIterationInfo.Converged
                && AreEqual(this.LastIterationInfo.HomotopyVariableValue, this.finishingValue);
        }

        private bool IsSameAsPreviousValue(double fixedVariableValue)
        {
            return AreEqual(this.LastIterationInfo.HomotopyVariableValue, fixedVariableValue);
        }

        /// <summary>
        /// True only when the last attempted fraction equals minPercentStep/100 within 1e-11; with
        /// a minimum of 1e-3 percent, the fraction is 1e-5.
        /// </summary>
        private bool IsAtMinimumStepSize
        {
            get
            {
                const double STEP_TOL = 1e-11;
                return Math.Abs(this.LastIterationInfo.FractionStepAttempted - (this.minPercentStep / 100)) < STEP_TOL;
            }
        }

        /// <summary>
        /// Builds and appends one history entry. Both fractions are relative to Range and stay 0
        /// when Range is below 1e-13 in size. For example, first value 0, Range 100, last converged
        /// 20 and attempted 30 give a stepAttempted of 0.1, and a totalDistanceCovered of 0.3 if
        /// solved or 0.2 if not.
        /// </summary>
        private void AddToIterationHistory(double value, bool solved, long runtime, ContinuationPredictor.BoundExtrapolationData boundExtrapolationData, int reusedJacobians, int callsToInitialize)
        {
            double fractionalStepAttempted = 0;
            double totalDistanceCovered = 0;
            const double Tolerance = 1e-13;
            if (Math.Abs(this.Range) > Tolerance)
            {
                // On the constructor's call with an empty list, totalDistanceCovered stays 0.
                if (!this.iterationInfo.IsNullOrEmpty())
                {
                    if (solved)
                    {
                        totalDistanceCovered = (value - this.iterationInfo.First().HomotopyVariableValue) / this.Range;
                    }
                    else
                    {
                        totalDistanceCovered = (this.iterationInfo[this.LastConvergedIteration].HomotopyVariableValue - this.iterationInfo.First().HomotopyVariableValue) / this.Range;
                    }
                }

                // Guards the index, because the entry at LastConvergedIteration must already
                // exist.
                if (this.iterationInfo.Count > this.LastConvergedIteration)
                {
                    fractionalStepAttempted = (value - this.iterationInfo[this.LastConvergedIteration].HomotopyVariableValue) / this.Range;
                }
            }

            double phaseNorm = this.CalculatePhaseNorm();

            // default for failed iteration value. need to do this if use smart predictor inner simulate times out early, but the failedId will be -1 if equation system solver exception has been thrown
            int failedIterationSize = -1;

            // uninitialized slot value of -2 added to init value of -1 to indicate equation system solver iteration count was not used
            int failedIterationCount = -2;

            // Size and iteration count of the failing block are filled in only for failed attempts
            // whose block solver can be found.
            if (!solved && this.innerSolver.LastFailedBlockId != null)
            {
                ISolver failedSolver = this.innerSolver.GetSolver(this.innerSolver.LastFailedBlockId.Id);
                if (failedSolver != null)
                {
                    failedIterationSize = failedSolver.Size();
                    failedIterationCount = failedSolver.IterationCount;
                }
            }

            var lastSolverInfo = new ContinuationIterationData(
                converged: solved,
                homotopyVariableValue: value,
                psi: phaseNorm,
                runtime: runtime,
                boundData: boundExtrapolationData,
                variableName: this.variableName,
                stepAttempted: fractionalStepAttempted,
                iteration: this.IterationsTaken,
                cosine: this.cosineSimilarity,
                totalDistanceCovered: totalDistanceCovered,
                failedUsingFailFast: this.failFastStatus,
                reusedJacobians: reusedJacobians,
            failedBlockId: this.innerSolver.LastFailedBlockId,
                failedBlockSize: failedIterationSize,
                callsToInitialize: callsToInitialize,
                lastFailedCount: failedIterationCount,
                totalFailedCount: this.IterationCount);

            // Copies are attached only on detailed-log attempts, so only those entries carry
            // guesses, values and a slope.
            if (this.LogDetailedIteration())
            {
                lastSolverInfo.SetInitialGuesses(this.initialEstimates);

                if (solved)
                {
                    lastSolverInfo.SetVariableValues(this.initialOrLastSolvedSnapshot.Item2);
                    if (this.LastSlope != null)
                    {
                        lastSolverInfo.SetSlope(this.LastSlope.Item2);
                    }
                }
            }

            this.iterationInfo.Add(lastSolverInfo);

            // Default the current maximum slope to the last iteration
            if (solved && this.LastSlope != null)
            {
                // Get the index of the current maximum slope variable
                int currentMaxSlopeIndex = this.LastSlope.Item2.IndexOfMaximumAbsoluteValue();

                if (currentMaxSlopeIndex >= 0)
                {
                    // Get the variable name and current maximum slope from the defined indices
                    string maxSlopeVarName = this.GetVarNameFromLocalIndex(currentMaxSlopeIndex);
                    double currentMaxSlopeValue = this.LastSlope.Item2[currentMaxSlopeIndex];

                    lastSolverInfo.SetLargestSlope(maxSlopeVarName, currentMaxSlopeValue);
                }
            }
        }

        /// <summary>
        /// Writes the range being stepped, a failure note naming the last converged value, the step
        /// settings and, by default, the full table; the pooled builder is freed by
        /// ToStringAndFree.
        /// </summary>
        public string IterationHistoryToString(bool showIterationTable = true)
        {
            var builder = PooledStringBuilder.GetInstance();
            var sb = builder.Builder;

            sb.AppendLine(StringUtilities.FormatWith("Homotopy: Change {0} from {1} to {2}", this.variableName, this.startingValue, this.finishingValue));

            if (!this.IsOverallSolved())
            {
                sb.AppendLine(StringUtilities.FormatWith("Could not solve at the desired value of: {0}", this.finishingValue));
                sb.AppendLine(StringUtilities.FormatWith("Last successful solution was at: {0}", this.iterationInfo[this.LastConvergedIteration].HomotopyVariableValue));
                sb.AppendLine();
            }

            sb.AppendLine(StringUtilities.FormatWith("MaxIterations = {0}  MinPercentStep = {1}  MaxPercentStep = {2}  BoundOption = {3}", this.maxHomotopyIterations, this.minPercentStep, this.maxPercentStep, this.predictor.BoundOption));

            if (showIterationTable)
            {
                sb.AppendLine();
                sb.AppendLine(ContinuationIterationData.IterationTable(this.iterationInfo, this.predictor.BoundOption, this.minPercentStep, this.maxPercentStep, this.maxHomotopyIterations, this.finishingValue));
            }

            return builder.ToStringAndFree();
        }

        public string GetHeaderAndIterationTable()
        {
            // Two or fewer entries give an empty string, so short histories add nothing to
            // ModelErrorMessage.
            if (this.IterationsTaken <= 2)
            {
                return String.Empty;
            }

            var builder = PooledStringBuilder.GetInstance();
            var sb = builder.Builder;

            sb.AppendLine();
            sb.AppendLine("The following intermediate solution attempts were made:");
            // AreEqual is passed so the table uses the same 1e-12 test against the finishing
            // value.
            sb.AppendLine(ContinuationIterationData.IterationTableShort(this.iterationInfo, this.finishingValue, AreEqual));
            sb.AppendLine();
            return builder.ToStringAndFree().Trim();
        }

        /// <summary>
        /// Concatenates the Homotopy iteration Header, the Iteration Table and the Error message of the last solver
        /// </summary>
        public string ModelErrorMessage
        {
            // The short iteration table, when present, comes first and is separated by a blank
            // line from the inner solver's message; the result is trimmed.
            get
            {
                var builder = PooledStringBuilder.GetInstance();
                var sb = builder.Builder;

                string iterTableMsg = this.GetHeaderAndIterationTable();
                if (!iterTableMsg.IsNullOrEmpty())
                {
                    sb.AppendLineIfNotNullOrEmpty(iterTableMsg);
                    sb.AppendLine();
                }

                sb.AppendLine(this.innerSolver.ModelErrorMessage);

                return builder.ToStringAndFree().Trim();
            }
        }

        /// <summary>
        /// Check if a local variable has a set bound
        /// </summary>
        /// <param name="localVariableIndex">local index of variable in the solver</param>
        /// <returns>true if variable has a set upper or lower bound, false otherwise</returns>
        public bool HasVariableBound(int localVariableIndex)
        {
            return this.innerSolver.HasVariableBound(localVariableIndex);
        }

        public string GetVariableErrorMessage(int localVariableIndex)
        {
            return this.innerSolver.GetVariableErrorMessage(localVariableIndex);
        }

        public string GetEquationErrorMessage(int localEquationIndex)
        {
            return this.innerSolver.GetEquationErrorMessage(localEquationIndex);
        }

        public void InitializeErrorMessages()
        {
            this.innerSolver.InitializeErrorMessages();
        }

        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            throw new NotImplementedException("Calculate Sensitivity not implemented for Continuation class");
        }

        public IEnumerable<ISolver> GetSolversRecursive()
        {
            // This solver comes first, followed by every solver that the inner solver yields.
            yield return this;

            foreach(ISolver subSolver in this.innerSolver.GetSolversRecursive())
            {
                yield return subSolver;
            }
        }
    
        #region ISolver members passed on to the inner solver

        public bool GetFailFast() => this.failFastStatus;

        public int GetNumberOfSignChanged() => ((ISolver)this.innerSolver).GetNumberOfSignChanged();

        public void SetDiagnosticLevel(int value)
        {
            ((ISolver)this.innerSolver).SetDiagnosticLevel(value);
        }

        public void SetShowDeterminantInfo(int showDeterminantInfo)
        {
            ((ISolver)this.innerSolver).SetShowDeterminantInfo(showDeterminantInfo);
        }

        public void UpdateSolverStats()
        {
            ((ISolver)this.innerSolver).UpdateSolverStats();
        }

        public void Dispose()
        {
            // The inner solver is handed in, and its creator disposes of it.
        }

        #endregion
}
}
