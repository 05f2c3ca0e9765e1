using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Exceptions;
using SolutionEngine.SolutionEngine;
using static Ixvoto.Math.SimSciMath;
using static Ixvoto.Math.MathUtilities;
using static Ixvoto.Utilities.Utilities.Extensions;
using static Ixvoto.Utilities.StringUtilities;
using static Ixvoto.Utilities.AssertUtilities;
using static Ixvoto.Utilities.CollectionUtilities;


namespace SolutionEngine.Solvers
{
    /// <summary>
    /// The steps of Solve pass information to each other through instance fields rather than
    /// through parameters, so the order in which they run and the flags each one leaves behind
    /// matter to every later step.
    /// </summary>
    public class EquationSolver : IEquationSolver, ISolver, ISolverDiagnostics, IDisposable
    {
        /// <summary>
        /// Written only by SetFailFast. When true, ContinueIterating defers entirely to the
        /// history's fail-fast prediction, SolveIter gives up after a failed Newton step instead of
        /// trying random or Cauchy steps, and NewtonStep returns false after a failed uphill
        /// excursion instead of line searching.
        /// </summary>
        private bool failFast;

        /// <summary>
        /// Bound hits recorded by the latest FormBoundedStep. It starts as the shared empty
        /// collection, and both FormBoundedStep and AddBoundInfoToCollection replace it with a new
        /// collection before adding, so the shared empty instance itself is never modified.
        /// </summary>
        private IBoundInfoCollection activeBoundsInfo;

        /// <summary>
        /// Factor applied to previousError in StepWasDownhill and AcceptCauchyStep. With 1, a step
        /// counts as downhill only when the new norm is strictly smaller, e.g. 0.5 against 0.5
        /// fails; StepWasDownhill additionally accepts any norm within Tolerance.
        /// </summary>
        private const double ImproveRequirement = 1;
        /// <summary>
        /// Defaults used by SetSolverParameters when a parameter is absent; ReSolve temporarily
        /// replaces the iteration, uphill and cutback limits with larger retry values.
        /// </summary>
        private const int DefaultSolverMaximumIterations = 100;
        private const int DefaultMaximumUphillIterations = 20;
        private const int DefaultMaximumUphillCycles = 100;
        /// <summary>
        /// Also the constructor's starting value for MaximumCauchyIterations, so unless that
        /// property is changed a Solve allows at most ten Cauchy steps.
        /// </summary>
        private const int DefaultMaximumLinesearchCutbacks = 10;
        private const double DefaultMinimumLinesearchImprovement = .95;
        /// <summary>
        /// Copied into failFastBlockSize unless the FailFastBlockSize parameter overrides it;
        /// SetFailFast hands it to SolverUtils.RecommendFailFast.
        /// </summary>
        private const int DefaultFailFastBlockSize = 300;

        //Default Settable Parameters
        private const double DefaultTolerance = 1.0e-6;
        private const double DefaultBoundTolerance = 1.0e-6;
        /// <summary>
        /// Passed to IsStuckAtBounds by both ContinueIterating and UphillExcursion.
        /// </summary>
        private const double DefaultTerminateStalledRunTolerance = 0;
        /// <summary>
        /// Floor applied in FormBoundedStep to the bound-limited step fraction through Math.Max; at
        /// 0 the floor has no effect on a positive fraction.
        /// </summary>
        private const double DefaultMinimumBoundStep = 0;
        /// <summary>
        /// IsOkToLog refuses blocks smaller than this, so single-equation blocks never add to the
        /// solver log buffers.
        /// </summary>
        private const int MinimumSolverLogBlockSize = 2;
        /// <summary>
        /// Identifiers passed to LogUtilities.DiagSolver.RunStopwatch around the whole residual
        /// evaluation and around loading the linear system inside it.
        /// </summary>
        private const int CalcResidStopwatchId = 17;
        private const int LoadLinearSystemStopwatchId = 30;
        /// <summary>
        /// Built once per process from the common application data folder; both the main solver log
        /// file and the step status file written by PrintSolverLog live in this folder.
        /// </summary>
        private static readonly string SolverLogFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ExampleVendor\SolverLog\";
        private static readonly string SolverLogFilePath = SolverLogFolderPath + @"SolverLog.txt";
        /// <summary>
        /// Checked once when the type is initialized, so creating the folder later in the same
        /// process does not turn logging on.
        /// </summary>
        private static readonly bool SolverLogFolderPathExists = Directory.Exists(SolverLogFolderPath);

        /// <summary>
        /// Sets the fail fast solver flag for this instance only.  This instance value cannot be set to true unless the underlying
        /// system also qualifies for fail fast solve.  Therefore, we pass in a value and cache the recommended fail fast value.
        /// </summary>
        /// <param name="value"></param>
        public void SetFailFast(bool value)
        {
            // Stores whatever SolverUtils.RecommendFailFast returns for the request, the block
            // size and failFastBlockSize as it stands at this call, so the stored flag can differ
            // from value.
            failFast = SolverUtils.RecommendFailFast(value, Size(), failFastBlockSize);
        }

        /// <summary>
        /// Returns the stored recommendation, not the last value passed to SetFailFast.
        /// </summary>
        public bool GetFailFast()
        {
            return failFast;
        }
        /// <summary>
        /// Counter variable to track how many times in a simulation the Solver.Solve method is called.  Is used for logging
        /// </summary>
        public static int TotalCallsToSolve { get => totalCallsToSolve; set => totalCallsToSolve = value; }

        /// <summary>
        /// Shared by all instances; Solve increments it with Interlocked.Increment so concurrent
        /// solves on different blocks do not lose counts.
        /// </summary>
        private static int totalCallsToSolve = 0;

        /// <summary>
        /// Gets or sets the equation system.
        /// </summary>
        private readonly IEquationSystem equationSet;

        /// <summary>
        /// Block id used to trace diagnostics of a single block.
        /// </summary>
        public BlockId TraceBlockNumber { get; set; }

        /// <summary>
        /// Delegates to the equation system, so every log line and exception that names the block
        /// uses that system's id.
        /// </summary>
        public BlockId BlockId => equationSet.BlockId;

        public string ModelErrorMessage { get; set; }

        /// <summary>
        /// Picks one message in fixed priority: a bound message recorded for this variable while
        /// bounds are active, then the linear solver's failure, then any model error, otherwise the
        /// stale status. The bound dictionary is only handed out to CreateBoundsError in
        /// DiagnoseSolverFailure, so before a failed solve has been diagnosed only the later cases
        /// can apply.
        /// </summary>
        public string GetVariableErrorMessage(int localVariableIndex)
        {
            if (boundsActive && diagnosticBoundsDictionary.TryGetValue(localVariableIndex, out var boundMessage))
            {
                return boundMessage;
            }

            if (linearSolverReportedFailure)
            {
                return StringResources.SolvedStatusNoUniqueSolution;
            }

            if (!IsNullOrEmpty(ModelErrorMessage))
            {
                return StringResources.SolvedStatusFailed;
            }

            return StringResources.SolvedStatusStale;
        }

        /// <summary>
        /// Uses the same precedence as the failure diagnosis: an equation counts as unsolved when
        /// its scaled residual exceeds Tolerance in magnitude or is NaN, e.g. 2e-6 against 1e-6.
        /// The singular-system and evaluation-failure texts are chosen even for equations whose
        /// residual is within tolerance.
        /// </summary>
        public string GetEquationErrorMessage(int localEquationIndex)
        {
            var isUnsolved = Math.Abs(resids[localEquationIndex]) > Tolerance || double.IsNaN(resids[localEquationIndex]);
            var errorDescription = string.Empty;
            if (isUnsolved && boundsActive)
            {
                errorDescription = "Variables at bounds.";
            }
            else if (linearSolverReportedFailure)
            {
                errorDescription = "It is part of a numerically singular system.";
            }
            else if (isUnsolved && lineSearchReportedFailure)
            {
                errorDescription = "No step could reduce the error.";
            }
            else if (isUnsolved && MaxIterationsReached)
            {
                errorDescription = "Maximum allowed ({0}) iterations reached.".FormatWith(MaxIterations);
            }
            else if (equationEvaluationFailureOccurred)
            {
                errorDescription = "Equation was not evaluated.";
            }

            // A stored evaluation failure for this equation wins over the generic text built
            // above, whatever its residual.
            if (!IsNullOrEmpty(equationsThatFailedEvaluation) && equationsThatFailedEvaluation.TryGetValue(localEquationIndex, out var failureMessage))
            {
                return failureMessage;
            }

            // The residual is shown in G4 form, e.g. 0.012345 prints as 0.01235, after the
            // description chosen above, which may be empty.
            return "This equation could not be solved. {0} Residual:  {1:G4}".FormatWith(errorDescription, resids[localEquationIndex]);
        }

        /// <summary>
        /// The counter that this compares is also advanced by uphill iterations, so excursions
        /// count toward the limit.
        /// </summary>
        private bool MaxIterationsReached => IterationCount >= MaxIterations;

        /// <summary>
        /// When true, ComputeNewtonStep calls ls.BackSolve instead of ls.Solve and the
        /// parameterless CalcResid skips derivatives. Solve recomputes it after every iteration,
        /// while random steps, uphill excursions and snapshot restores force it false.
        /// </summary>
        public bool ReuseJacobian { get; set; }

        /// <summary>
        /// Counts determinant sign changes found by CheckDeterminantInfo; Solve resets it to zero
        /// at the start of each run.
        /// </summary>
        public int GetNumberOfSignChanged()
        {
            return numberOfSignChanged;
        }

        /// <summary>
        /// Any value above zero makes ComputeNewtonStep call CheckDeterminantInfo after each fresh
        /// successful linear solve on blocks with more than one equation.
        /// </summary>
        public void SetShowDeterminantInfo(int showDetInfo)
        {
            showDeterminantInfo = showDetInfo;
        }

        /// <summary>
        /// Readings from DetInfoCalc; they change only while determinant checking is enabled and a
        /// fresh solve succeeds.
        /// </summary>
        public double GetCurrentDet()
        {
            return DetInfoCalc.DetMainCurrent;
        }

        public double GetPreviousDet()
        {
            return DetInfoCalc.DetMainPrevious;
        }

        /// <summary>
        /// Returns an entry of the variable values stored at the latest checked factorization;
        /// index must be below the block size.
        /// </summary>
        public double GetValuesCurrent(int index)
        {
            return DetInfoCalc.GetValuesCurrent()[index];
        }

        public double GetValuesPrevious(int index)
        {
            return DetInfoCalc.GetValuesPrevious()[index];
        }

        /// <summary>
        /// Reads the solver settings from the given parameters.
        /// </summary>
        /// <param name="solverParameters">The solver parameters.</param>
        public void SetSolverParameters(SolverParameters solverParameters)
        {
            // A null or empty parameter set leaves every current setting untouched, including the
            // defaults loaded by the constructor.
            if (solverParameters == null || solverParameters.IsEmpty())
            {
                return;
            }

            solverTaskOrdering = solverParameters.GetSolverParameterValue("SolverTaskOrdering", 0, 0);
            checkSensitivity = solverParameters.GetSolverParameterValue("CheckSensitivity", 0, 0);
            BoundTolerance = solverParameters.GetSolverParameterValue("SolverBoundTolerance", DefaultBoundTolerance, 0.0);
            TerminateStalledRunTolerance = solverParameters.GetSolverParameterValue("TerminateStalledRunTolerance", DefaultTerminateStalledRunTolerance, -1.0);
            // The same DefaultTolerance is the fallback for both the residual tolerance and the
            // variable tolerance, though they are read from separate parameters.
            var tolerance = solverParameters.GetSolverParameterValue("SolverTolerance", DefaultTolerance, 0.0);
            SetTolerance(tolerance);
            var variableTolerance = solverParameters.GetSolverParameterValue("VariableTolerance", DefaultTolerance, 0.0);
            SetVariableTolerance(variableTolerance);
            minimumBoundStep = solverParameters.GetSolverParameterValue("MinimumBoundStep", DefaultMinimumBoundStep, 0.0);
            boundStepReportIterations = solverParameters.GetSolverParameterValue("ShowBoundStepReport", 0, 0);
            // The traced block is only rebuilt when a bound step report is requested; otherwise
            // traceBlock keeps whatever it held before.
            if (boundStepReportIterations > 0)
            {
                var blockNumber = solverParameters.GetSolverParameterValue("ShowBlockWithID", -1, -1);
                var parentId = solverParameters.GetSolverParameterValue("ShowBlockWithParentID", -1, -1);
                traceBlock = new BlockId(blockNumber, parentId);
            }

            // Used in FormBoundedStep: a value below 1 shrinks a bound-limited fraction further,
            // e.g. 0.8 turns 0.25 into 0.2, so the limiting variable stops short of its bound.
            boundCreep = solverParameters.GetSolverParameterValue("BoundCreep", 1.0, 0.0);
            // Set here and possibly overridden below once DiagSize is read; SetDiagnosticLevel
            // also forwards the level to the equation system.
            SetDiagnosticLevel(solverParameters.GetSolverParameterValue("DiagLevel", 0, 0));
            SetMaxIterations(solverParameters.GetSolverParameterValue("MaxIterations", DefaultSolverMaximumIterations, 0));
            failFastBlockSize = solverParameters.GetSolverParameterValue("FailFastBlockSize", DefaultFailFastBlockSize, 0);
            showLargestJacobianValue = solverParameters.GetSolverParameterValue("ShowLargestJacobianValue", 0.0, 0.0);
            ShowJacobian = solverParameters.GetSolverParameterValue("ShowJacobian", 0, 0);
            MaximumUphillIterations = solverParameters.GetSolverParameterValue("MaxUphillIterations", DefaultMaximumUphillIterations, -1);
            maximumUphillCycles = solverParameters.GetSolverParameterValue("MaxUphillCycles", DefaultMaximumUphillCycles, -1);
            maximumLinesearchCutbacks = solverParameters.GetSolverParameterValue("MaxLinesearchCutbacks", DefaultMaximumLinesearchCutbacks, -1);
            minimumLinesearchImprovement = solverParameters.GetSolverParameterValue("MinLinesearchImprovement", DefaultMinimumLinesearchImprovement, -1.0);
            suppressReuseJacobian = solverParameters.GetSolverParameterValue("SuppressReuseJacobian", 0, -1) == 1;
            suppressRandomStep = solverParameters.GetSolverParameterValue("SuppressRandomStep", 0, -1) == 1;
            var diagnosticSize = solverParameters.GetSolverParameterValue("DiagSize", 0, 0);
            logFullIterationHistory = solverParameters.GetSolverParameterValue("ShowFullIterationHistory", 0, 0);
            // Blocks smaller than DiagSize get level 0, e.g. DiagSize 50 and a 10-equation block
            // turn a requested level 3 into 0. Size() reads solveSize, which the constructor
            // assigns only after its own call to this method.
            SetDiagnosticLevel(Size() >= diagnosticSize ? diagnosticLevel : 0);
            var parallelOption = solverParameters.GetSolverParameterValue("ParallelOption", 4, 0);
            // Converted by SolverUtils.ConvertToParallelChoice and stored on the equation system,
            // which is why the constructor assigns equationSet before calling this method.
            equationSet.ParallelOption = SolverUtils.ConvertToParallelChoice(parallelOption);
            var showProfiling = solverParameters.GetSolverParameterValue("ShowProfiling", 0, 0);
            variableResidualMovesToReport = solverParameters.GetSolverParameterValue("ShowTopNResiduals", 1, 0);
            // Profiling stays off for one-equation blocks regardless of ShowProfiling.
            if (Size() > 1)
            {
                profile = showProfiling == 1;
            }
            else
            {
                profile = false;
            }

            // Extended messages follow a positive diagnostic level or a ShowProfiling value above
            // 1; since profile needs exactly 1, the value 2 turns on extended messages without
            // timing.
            useExtendedErrorMessages = diagnosticLevel > 0 || showProfiling > 1;
            showDeterminantInfo = solverParameters.GetSolverParameterValue("ShowDeterminantInfo", 0, 0);
        }

        /// <summary>
        /// Only SolverTolerance is handled; any other parameter is ignored. A value of zero or less
        /// restores DefaultTolerance, e.g. -1 gives 1e-6, and the residual and variable tolerances
        /// always receive the same value here.
        /// </summary>
        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            if (parameter != SolverParams.SolverTolerance)
            {
                return;
            }

            SetTolerance(value <= 0.0 ? DefaultTolerance : value);
            SetVariableTolerance(value <= 0.0 ? DefaultTolerance : value);
        }

        /// <summary>
        /// Resets the profiling stopwatches so timings cover only the coming solve. In steady state
        /// the equation system is prepared with PreSolve(false), while dynamic mode skips that
        /// call; the result is always true.
        /// </summary>
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            if (profile)
            {
                SolveStopwatch.Reset();
                LinearAlgebraStopwatch.Reset();
                CauchyStopwatch.Reset();
                CalcResidTimeStopwatch.Reset();
                NewtonStepStopwatch.Reset();
            }

            if (!dynamicMode)
            {
                equationSet.PreSolve(false);
            }

            return true;
        }

        public string GetId()
        {
            return BlockId.ToString();
        }

        /// <summary>
        /// While false, ReSolve returns false without touching the equation system.
        /// </summary>
        public bool CanReSolve { get; set; }

        /// <summary>
        /// Uphill excursions are skipped when this is zero or negative; SetSolverParameters and
        /// ReSolve overwrite it.
        /// </summary>
        public int MaximumUphillIterations { get; set; }

        /// <summary>
        /// Cap on Cauchy steps per Solve, compared with the post-incremented counter in CauchyStep.
        /// </summary>
        public int MaximumCauchyIterations { get; set; }

        /// <summary>
        /// Ratio of current to snapshot error beyond which ContinueUphillExcursion treats an
        /// excursion as diverged; the constructor sets 1e6.
        /// </summary>
        public double MaximumUphillErrorIncreaseFactor { get; set; }

        public EquationSolver(IEquationSystem equationSystem, ILinearSolver linearSolver, ISolverStatistics solverStatistics)
        {
            // TracePrint compares the current block against this value, so DEBUG tracing of a
            // single block stays off until TraceBlockNumber is set to a real block.
            this.TraceBlockNumber = new BlockId(-9, -1);

            // Checks through AssertUtilities.IsTrue that the system has at least one equation,
            // since every working array is sized from it.
            IsTrue(equationSystem.Size > 0, equationSystem.Size);
            activeBoundsInfo = BoundInfoCollection.EmptyBoundInfoCollection;
            CanReSolve = true;
            DiagnosticMessage = string.Empty;
            MaximumCauchyIterations = DefaultMaximumLinesearchCutbacks;
            MaximumUphillErrorIncreaseFactor = 1.0e6;


            // equationSet must be assigned before SetSolverParameters runs below, because that
            // method writes the parallel option and diagnostic level into it.
            this.equationSet = equationSystem;

            // Initialize the diagnostics variables.
            ReuseJacobian = false;

            //Initialize variables to default values
            this.SetSolverParameters(SolverParameters.RestoreDefaultSolverParameters);

            // From here on Size() returns the real block size; every working array below is
            // allocated with it.
            this.solveSize = equationSet.Size;
            this.solverStats = solverStatistics;
            // The history comes from the statistics object, so the iterations recorded here are
            // visible to whoever holds solverStatistics.
            this.iterationHistoryCollection = this.solverStats.IterationHistory;

            // Allocate for arrays.
            this.values = new double[this.solveSize];
            // testValues holds each trial point; values is only overwritten when a step is
            // accepted.
            this.testValues = new double[this.solveSize];
            this.ls = linearSolver;
            this.resids = new double[this.solveSize];
            this.delX = new double[this.solveSize];
            this.ub = new double[this.solveSize];
            this.lb = new double[this.solveSize];
            this.boundScaled = new bool[this.solveSize];
            // Bounds are read once here and used by ApplyBounds and FormBoundedStep for the
            // lifetime of the solver.
            this.equationSet.GetBounds(this.lb, this.ub);

            // Sized to the block so it can store a copy of the variable values at each determinant
            // check.
            this.DetInfoCalc = new DeterminantInfo(this.solveSize);
        }

        /// <summary>
        /// Sets the diagnostic level.
        /// </summary>
        /// <param name="level">The diagnostic level.</param>
        public void SetDiagnosticLevel(int level)
        {
            // Kept locally for the diagnostic checks and also forwarded to the equation system.
            this.diagnosticLevel = level;
            this.equationSet.SetDiagnosticLevel(level);
        }

        /// <summary>
        /// Sets the solver tolerance.
        /// </summary>
        /// <param name="newTolerance">The new solver tolerance.</param>
        public void SetTolerance(double newTolerance)
        {
            this.Tolerance = newTolerance;
        }

        /// <summary>
        /// Sets the solver variable tolerance.
        /// </summary>
        /// <param name="newTolerance">The new Variable solver tolerance.</param>
        public void SetVariableTolerance(double newTolerance)
        {
            this.VariableTolerance = newTolerance;
        }

        /// <summary>
        /// Sets the maximum number of iterations.
        /// </summary>
        /// <param name="newIterations">The maximum number of iterations.</param>
        public void SetMaxIterations(int newIterations)
        {
            this.MaxIterations = newIterations;
        }

        /// <summary>
        /// Gets MaxIterations
        /// </summary>
        public int MaxIterations { get; private set; }

        public double Tolerance { get; private set; }

        public double VariableTolerance { get; private set; }

        public double BoundTolerance { get; private set; }

        public int ShowJacobian { get; private set; }

        public double TerminateStalledRunTolerance { get; private set; }

        /// <summary>
        /// Appends rather than replaces, so messages from several calls accumulate.
        /// </summary>
        public void SetDiagnosticMessage(string message)
        {
            this.DiagnosticMessage += message;
        }

        public string DiagnosticMessage { get; private set; }

        /// <summary>
        /// Norm of the scaled residuals from the latest CalcResid; DoLineSearch and RestoreSnapshot
        /// also overwrite it, and IsConverged compares it with Tolerance.
        /// </summary>
        public double ResidualNorm { get; private set; }

        /// <summary>
        /// Gets maximum variable increment of the last iteration.
        /// </summary>
        public double LastMaxVariableIncrement
        {
            get
            {
                // With an empty history there is no step yet, so zero is reported.
                if (this.iterationHistoryCollection.Iterations > 0)
                {
                    return this.iterationHistoryCollection.Last().MaxChangedVariableDelta;
                }

                return 0.0;
            }
        }

        /// <summary>
        /// Gets the size of the block.
        /// </summary>
        /// <returns>The size of the block equations to be solved.</returns>
        public int Size()
        {
            return this.solveSize;
        }

        /// <summary>
        /// Gets the values array as a copy.
        /// </summary>
        /// <returns></returns>
        public double[] GetValuesAsCopy()
        {
            // A new array on each call, filled by the equation system rather than copied from the
            // solver's own values array.
            var myValues = new double[Size()];
            equationSet.GetValues(myValues);
            return myValues;
        }

        /// <summary>
        /// Returns the variable indices in the order set by the Matrix.
        /// The mapping of matrix variable index to global variable index is reversed in Classes
        /// that use the EquationSolver
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<int> GetVariableOrdering()
        {
            return equationSet.GetVariableOrdering();
        }

        /// <summary>
        /// Writing through the global index does not change values; both stale flags make the next
        /// parameterless CalcResid re-evaluate residuals and, unless the Jacobian is reused,
        /// derivatives.
        /// </summary>
        public void SetVariableValue(int globalIndex, double value)
        {
            // The Separate Variables and Residuals project indicates that we need to calculate both residuals and derivatives
            // whenever a variable value is changed
            this.equationSet.AllVariableValues[globalIndex] = value;
            this.needResiduals = true;
            this.needJacobian = true;
        }

        public double GetVariableValue(int globalIndex)
        {
            return this.equationSet.AllVariableValues[globalIndex];
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void TracePrint(string title)
        {
            // Calls to this method are removed outside DEBUG builds by the Conditional attribute;
            // inside them it prints at diagnostic level above 2 or for the traced block.
            if (this.diagnosticLevel > 2 || this.equationSet.BlockId.Equals(this.TraceBlockNumber))
            {
                this.equationSet.PrintDiagnostics(title + " for block " + this.equationSet.BlockId);
            }
        }

        /// <summary>
        /// Checks stop conditions in a fixed order: converged, iteration limit, failed iteration,
        /// fail-fast prediction, stuck at bounds. With fail-fast on, its prediction alone decides
        /// and the stuck-at-bounds test is never reached.
        /// </summary>
        private bool ContinueIterating(bool iterationWasSuccessful, bool isSolved)
        {
            if (isSolved)
            {
                // Must stop iterating when solved.  The logic below checks if we are deemed unconverged after checking additional stop criteria.
                return false;
            }

            if (IterationCount >= MaxIterations)
            {
                return false;
            }

            if (!iterationWasSuccessful)
            {
                // Iteration has failed in the linear algebra so we cannot continue
                return false;
            }

            if (failFast)
            {
                return iterationHistoryCollection.PredictWillFailFastConverge();
            }

            if (iterationHistoryCollection.IsStuckAtBounds(TerminateStalledRunTolerance, BlockId, isDynamicMode))
            {
                // We have been stuck at bounds for several iterations, so we stop iterating
                return false;
            }

            return true;
        }

        /// <summary>
        /// Solves the equation block.
        /// </summary>
        /// <param name="dynamicMode"> if set to <c>true</c> [dynamic mode].</param>
        /// <returns>True if successful; otherwise false.</returns>
        public bool Solve(bool dynamicMode = false)
        {
            // Resets the per-solve counters and flags, clamps the initial guess into bounds,
            // evaluates residuals and loops SolveIter while ContinueIterating allows. Statistics
            // and the solved flag are written in the finally block on every exit.
            if (profile)
            {
                this.SolveStopwatch.Start();
            }

            System.Threading.Interlocked.Increment(ref totalCallsToSolve);
            // Read by ContinueIterating, the uphill loop and the Jacobian reuse choice below for
            // the whole run.
            this.isDynamicMode = dynamicMode;
            uphillCyclesCount = 0;
            tryRandomTwice = 0;
            stepFraction = 1.0;
            // Clears the history and the per-solve counters before the baseline entry is recorded
            // below.
            ClearStatistics();

            // Evaluate the initial variable guesses, taking into account bounds.
            this.equationSet.GetValues(this.values);
            // The guess is only pushed back to the equation system when a bound actually moved a
            // value.
            if (ApplyBounds(values))
            {
                this.SetValues(values);
            }

            // Both arrays start at the clamped guess.
            Array.Copy(values, testValues, values.Length);
            var isSolved = false;
            var iterationSuccessful = true;

            // Calculate initial Residuals
            IterationCount = 0;
            cauchyIterations = 0;
            numberOfSignChanged = 0;

            // The act of Jacobian reuse only applies during the Solve.  Begin each run Solve with True so the Jacobian is Calculated
            try
            {
                // If ReuseJacobian is still true from the previous solve, this first evaluation
                // skips derivatives and the first Newton step calls ls.BackSolve instead of
                // ls.Solve.
                CalcResid(!ReuseJacobian);
                // Records iteration zero so the history has a baseline before any step is taken.
                UpdateIterationHistoryAndSolverLog();
                while (ContinueIterating(iterationSuccessful, isSolved))
                {
                    // Advanced before the step; uphill excursions inside SolveIter advance it
                    // further.
                    IterationCount++;
                    iterationSuccessful = SolveIter();
                    // Captured before the history update so the reuse decision below sees this
                    // iteration's failure flags.
                    var equationOrLinearSolveHitAProblem =
                        linearSolverReportedFailure || equationEvaluationFailureOccurred;
                    UpdateIterationHistoryAndSolverLog();

                    // Convergence is judged on the point and step left by SolveIter, including any
                    // line-search or uphill result.
                    isSolved = IsConverged();

                    // The reuse decision for the next iteration depends on mode. Both helpers
                    // update consecutiveJacobianReuseCount by reference; the steady-state one also
                    // updates isBigSlowBlock and takes the linear solver's factor-to-back-solve
                    // time ratio into account.
                    if (isDynamicMode)
                    {
                        //During dynamic mode, only reuse the Jacobian based on user requests
                        ReuseJacobian = JacobianReuseTools.CalculateReuseJacobianDynamics(iterationSuccessful, isSolved,
                            equationOrLinearSolveHitAProblem, IterationCount, ResidualNorm, 
                            previousError, Tolerance, suppressReuseJacobian, ref consecutiveJacobianReuseCount, BlockId, Size());
                    }
                    else
                    {
                        // only disable the Jacobian reuse if globally enabled
                        ReuseJacobian = JacobianReuseTools.CalculateReuseJacobianSteadyState(iterationSuccessful, isSolved,
                            equationOrLinearSolveHitAProblem, IterationCount, ResidualNorm,
                            previousError, Tolerance, suppressReuseJacobian, ref consecutiveJacobianReuseCount, BlockId, 
                            ref isBigSlowBlock, Size(), ls.GetFactorToBackSolveTimeRatio());
                    }

                    // A singular matrix is logged on every iteration where it occurs. With
                    // ShowJacobian equal to -3 the loop stops at the first one; otherwise the
                    // random and Cauchy fallbacks may keep it going as ContinueIterating decides.
                    if (linearSolverReportedFailure)
                    {
                        LogUtilities.WriteLine($"WARNING: Singularity detected during iteration {IterationCount}" + $" of block {BlockId}.  ShowJacobian == {ShowJacobian}");
                        if (ShowJacobian == -3) { break; }
                    }


                } // end while

                // Unconverged exits, whether by limit, failure or stall, store the last active
                // bounds in the history before the diagnostics are built.
                if (!isSolved)
                {
                    // The solver has not converged so aid in diagnosing the problem.
                    iterationHistoryCollection.SetActiveBounds(activeBoundsInfo);
                    DiagnoseSolverFailure();
                }
            }
            catch (SolverStopException)
            {
                // Raised from CalcResid after StopSolve. The failure is diagnosed while the stop
                // flag is still set, so the message mentions the interruption, and the flag is
                // then cleared so the next Solve can run.
                DiagnoseSolverFailure();
                ResetStopSolve();
                return false;
            }
            catch (AggregateException ae) //external model error
            {
                // External evaluation errors set the failure flag before diagnosis so the messages
                // name them; ThrowAggregateSolverException always throws, so this path never
                // reaches the return below.
                this.equationEvaluationFailureOccurred = true;
                DiagnoseSolverFailure();

                ThrowAggregateSolverException(ae);
            }
            finally
            {
                // Runs on every exit path, including the rethrown exception, so statistics and the
                // solved flag are always written.
                UpdateSolverStats();
                this.iterationHistoryCollection.Solved = isSolved;

                if (this.profile)
                {
                    this.SolveStopwatch.Stop();
                }
            }

            return isSolved;
        }

        /// <summary>
        /// Reinitializes external models, then reruns Solve with larger limits and Jacobian reuse
        /// suppressed; the caller's settings are put back in the finally block even when Solve
        /// throws.
        /// </summary>
        public bool ReSolve(bool isDynamics)
        {
            if (!CanReSolve)
            {
                return false;
            }

            // When no external model could be reinitialized, no retry is made and false is
            // returned.
            if (!equationSet.PreSolve(forceInitialize: true))
            {
                LogUtilities.WriteLine($"ReSolve of {BlockId} was skipped because no external models could be ReInitialized()");
                return false;
            }

            // Every limit changed below is saved first, and the finally block restores each one.
            int saveMaxIterations = MaxIterations;
            int saveMaxUphillIterations = MaximumUphillIterations;
            int saveMaxLinesearchCutbacks = maximumLinesearchCutbacks;
            bool noReUseJacobian = suppressReuseJacobian;
            var saveMaximumUphillCycles = maximumUphillCycles;

            // Retry limits: 300 iterations, 50 uphill iterations per excursion, 100 uphill cycles
            // and 20 line-search cutbacks.
            MaxIterations = 300;
            MaximumUphillIterations = 50;
            maximumUphillCycles = 100;
            maximumLinesearchCutbacks = 20;
            suppressReuseJacobian = true;
            var result = false;
            try
            {
                result = Solve(isDynamics);
            }
            finally
            {
                // result stays false when Solve throws, so the log then reports failure.
                var resultString = result ? "succeeded" : "failed";
                LogUtilities.WriteLine($"******* ReSolve on block {BlockId} {resultString} in {IterationCount} iterations.");

                MaxIterations = saveMaxIterations;
                MaximumUphillIterations = saveMaxUphillIterations;
                maximumUphillCycles = saveMaximumUphillCycles;
                maximumLinesearchCutbacks = saveMaxLinesearchCutbacks;
                suppressReuseJacobian = noReUseJacobian;
            }

            return result;
        }

        /// <summary>
        /// Stops a solve
        /// </summary>
        public void StopSolve()
        {
            // Only sets a flag; the running solve stops at its next CalcResid, which throws
            // SolverStopException.
            stopSolve = true;
        }

        public void ResetStopSolve()
        {
            stopSolve = false;
        }

        #region Equation Solving

        /// <summary>
        /// This method lists the system details into the log.
        /// </summary>
        /// <param name="execute">preprocessor directives cannot parse [Contional], so we need to throw this in</param>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void ListSystemDetails(bool execute)
        {
            if (!execute) { return; }

            // Rows are numbered from 1 while variable and equation names are looked up by
            // zero-based index.
            LogUtilities.WriteLine("  {0,5}    {1,-20}    {2,-20}".FormatWith("Index", "Variables", "Equations"));

            for (var n = 0; n < solveSize; n++)
            {
                LogUtilities.WriteLine("  {0,5}    {1,-20}    {2,-20}".FormatWith(n + 1, equationSet.GetVariableName(n), equationSet.GetEquationName(n)));
            }
        }

        /// <summary>
        /// Requires all three: residual norm within Tolerance, no linear-solver failure on the last
        /// attempt, and every variable's step small relative to its value. delX is the latest step,
        /// so the variable test looks at the step just computed, not at the distance already
        /// travelled.
        /// </summary>
        private bool IsConverged()
        {
            if (ResidualNorm > this.Tolerance)
            {
                return false;
            }

            if (linearSolverReportedFailure)
            {
                return false;
            }

            return AreVariablesConverged(VariableTolerance, delX, values);


        }

        /// <summary>
        /// Relative step measure |delta| / (tolerance × (|value| + 1)); the +1 keeps it finite for
        /// values near zero. Example: tolerance 1e-6, value 100 and delta 5e-5 give 5e-5 / 1.01e-4
        /// ≈ 0.495, within the limit of 1.
        /// </summary>
        public static double VariableConvergenceStatistic(double tolerance, double delta, double value)
        {
            return Math.Abs(delta) / (tolerance * (Math.Abs(value) + 1));
        }

        /// <summary>
        /// Fails on the first variable whose statistic exceeds 1; delta must be at least as long as
        /// values, and an empty array counts as converged.
        /// </summary>
        public static bool AreVariablesConverged(double tolerance, double[] delta, double[] values)
        {

            for (int i = 0; i < values.Length; i++)
            {
                var stat = VariableConvergenceStatistic(tolerance, delta[i], values[i]);
                if (stat > 1.0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each EquationException inside the aggregate is processed first so
        /// GetEquationErrorMessage can report it; later ones overwrite earlier messages. The method
        /// then always throws a SolverException carrying the aggregate and the iteration history.
        /// </summary>
        private void ThrowAggregateSolverException(AggregateException ae)
        {
            //transform ae into EquationException
            foreach (var inner in ae.InnerExceptions.Where(e => e is EquationException))
            {
                ProcessEvaluationFailure((EquationException)inner);
            }

            throw new SolverException(string.Empty, ae, nameof(EquationSolver), BlockId, iterationHistoryCollection);
        }

        /// <summary>
        /// Fallback order per iteration: bounded Newton step, with uphill or line search inside
        /// NewtonStep; then, unless fail-fast, up to two random moves per Solve; then a Cauchy
        /// step. A random move counts as success without any check that it reduced the error.
        /// </summary>
        private bool SolveIter()
        {
            // Reset per iteration; DoLineSearch adds its evaluation count for the history entry.
            lineSearchCallsThisIteration = 0;

            // Brings residuals and, unless reused, derivatives up to date for the current point;
            // it does nothing when neither is stale.
            CalcResid();

            if (profile)
            {
                NewtonStepStopwatch.Start();
            }

            bool newtonStep = NewtonStep();

            if (profile)
            {
                NewtonStepStopwatch.Stop();
            }

            if (newtonStep)
            {
                return (true);
            }

            if (this.failFast)
            {
                //  Return (Newton fails) if fail fast
                return (false);
            }

            // Records the failed Newton attempt before a fallback changes the point.
            this.UpdateIterationHistoryAndSolverLog();

            // tryRandomTwice is reset in Solve, so at most two random moves happen per solve;
            // SuppressRandomStep turns them off.
            if (this.tryRandomTwice < 2 && !suppressRandomStep)
            {
                tryRandomTwice++;
                PerformRandomStep();
                return true;
            }

            return this.CauchyStep();
        }

        /// <summary>
        /// Moves every variable by a random amount smaller than Tolerance with a random sign,
        /// clamps into bounds and accepts the result as the new point without evaluating it. The
        /// fixed seed makes every call produce the same sequence of moves, so runs are repeatable.
        /// </summary>
        private void PerformRandomStep()
        {
            this.UpdateIterationHistoryAndSolverLog(note: "Random");
            var randomGenerator = new Random(1234567);
            for (var i = 0; i < this.solveSize; i++)
            {
                var move = randomGenerator.NextDouble() * this.Tolerance;
                if (randomGenerator.NextDouble() < 0.5)
                {
                    move = -move;
                }

                this.testValues[i] = this.values[i] + move;
            }

            this.ApplyBounds(testValues);

            this.ReuseJacobian = false;  // the linear algebra function will calculate the Jacobian matrix when set to false
            this.SetValues(testValues);
            // Accepted directly: values takes the perturbed point, and the next CalcResid
            // evaluates there because SetValues marked both residuals and Jacobian stale.
            Array.Copy(testValues, values, testValues.Length);
        }

        /// <summary>
        /// Accepts a step that raised the error and keeps taking Newton steps from each new point,
        /// looking for one below the error before that step. If none is found within the limits,
        /// the saved point is restored and false is returned.
        /// </summary>
        public bool UphillExcursion()
        {
            // uphillCyclesCount is reset in Solve, so this caps excursions per solve; with the
            // default of 100, the 101st attempt returns false at once.
            if (uphillCyclesCount >= maximumUphillCycles)
            {
                LogUtilities.WriteLine($"{BlockId}  Iter {IterationCount}  Stopping uphill excursions because maximum number exceeded {maximumUphillCycles}");
                return false;
            }

            uphillCyclesCount++;

            // we want, re-form the Jacobian at the start of uphill.  Failure to do so can cause the solver to terminate incorrectly.
            // Unless the Jacobian has been formed in the "current position", this leads to a stuck condition
            this.ReuseJacobian = false;

            // No excursion when either budget is used up, e.g. MaxIterations 100 and
            // IterationCount 100 give a minimum of 0.
            if (Math.Min(MaxIterations - IterationCount, MaximumUphillIterations) <= 0 || MaximumUphillIterations <= 0)
            {
                return false;
            }

            // Save snapshot before doing anything
            SaveSnapshot();

            // values still holds the point before the rejected step, so the snapshot just taken is
            // where a failed excursion returns, and its previous error is the target to beat.
            var uphillIterationNumber = 0;
            while (ContinueUphillExcursion(uphillIterationNumber))
            {
                // The current trial point becomes the base from which the next Newton step is
                // computed.
                Array.Copy(testValues, values, testValues.Length);

                UpdateIterationHistoryAndSolverLog(isUphill: true);

                // Fail-fast and stuck-at-bounds checks end the excursion, which then falls through
                // to the restore.
                if (failFast && !iterationHistoryCollection.PredictWillFailFastConverge())
                {
                    break;
                }

                if (iterationHistoryCollection.IsStuckAtBounds(TerminateStalledRunTolerance, BlockId, isDynamicMode))
                {
                    break;
                }

                // Calculate the uphill Newton Step
                try
                {
                    // A singular matrix ends the excursion; otherwise testValues now holds the
                    // next trial point, evaluated just below.
                    if (!ComputeNewtonStepWithBounds())
                    {
                        break;
                    }

                    // previousError follows the error step by step during the excursion, while
                    // success is judged against the snapshot value.
                    previousError = ResidualNorm;
                    CalcResid(!ReuseJacobian);
                }
                catch (AggregateException ae)
                {
                    // Evaluation errors during an excursion are logged and treated as failure, so
                    // the snapshot is restored instead of the exception reaching Solve.
                    LogUtilities.WriteLine($"{ae.InnerExceptions.Count} Exception during uphill iterations for block {equationSet.BlockId}");
                    LogUtilities.WriteLine(ae.Summary());
                    break;
                }
                catch (Exception ex)
                {
                    LogUtilities.WriteLine($"Exception during uphill iterations for block {equationSet.BlockId}");
                    LogUtilities.WriteLine(ex.Message);
                    break;
                }

                // Uphill iterations use up the same iteration budget as main iterations.
                IterationCount++;
                uphillIterationNumber++;

                if (UphillExcursionSuccessful())
                {
                    Array.Copy(testValues, values, testValues.Length);
                    return (true);
                }
            }

            // Every unsuccessful exit comes through here, including breaks caused by exceptions.
            RestoreSnapshot();
            return (false);
        }

        /// <summary>
        /// Stops at the global iteration limit, at the per-excursion limit, or on divergence.
        /// Divergence needs both errors above 1e-6 and a ratio above
        /// MaximumUphillErrorIncreaseFactor; e.g. snapshot error 1e-3 and current 2e3 give 2e6,
        /// above the default 1e6.
        /// </summary>
        public bool ContinueUphillExcursion(int uphillIterationNumber)
        {
            // too many iterations
            if (IterationCount >= MaxIterations)
            {
                return false;
            }

            // maximum uphill iterations
            if (uphillIterationNumber >= MaximumUphillIterations)
            {
                return false;
            }

            // diverged
            if (this.snapShotPreviousError > 1e-6 && this.ResidualNorm > 1e-6 && this.ResidualNorm / this.snapShotPreviousError > this.MaximumUphillErrorIncreaseFactor)
            {
                return false;
            }

            return true;
        }

        private bool UphillExcursionSuccessful()
        {
            // Strictly below the error stored with the snapshot, which is the error at the start
            // of the iteration that went uphill.
            if (ResidualNorm < snapShotPreviousError)
            {
                return true;
            }

            return false;
        } // end Uphill

        /// <summary>
        /// Computes the bounded Newton trial point and evaluates it; a downhill step is accepted at
        /// once. Otherwise solverTaskOrdering 0 tries an uphill excursion before a line search,
        /// while other values line search first, unless the last history entry already had
        /// cutbacks, and then try an excursion.
        /// </summary>
        private bool NewtonStep()
        {
            // Calculate the Newton step, taking into account the variable bounds.
            if (!ComputeNewtonStepWithBounds())
            {
                return false;
            }

            // The full step is assumed here; a later line search records its own fraction.
            this.stepFraction = 1.0;

            // If no bounds are active and we are converged, accept the step
            if (!boundsActive && IsConverged())
            {
                // Accepted without evaluating the trial point: convergence was judged from the
                // residual at the current point and the size of the new step. ApplyStep already
                // pushed the point, so the next CalcResid evaluates there.
                Array.Copy(testValues, values, testValues.Length);
                return (true);
            }

            // save the previous error before we do a recalc
            this.previousError = ResidualNorm;

            // Calculate the initial residuals error.
            CalcResid(!this.ReuseJacobian);

            // If we stepped downhill just return without any line search.
            if (StepWasDownhill())
            {
                Array.Copy(testValues, values, testValues.Length);
                return (true);
            }

            // 0 is also the value used when SolverTaskOrdering is absent.
            if (this.solverTaskOrdering == 0)
            {
                if (this.MaximumUphillIterations > 0)
                {
                    if (UphillExcursion())
                    {
                        return true;
                    }

                    // With fail-fast, a failed excursion ends the iteration instead of falling
                    // back to a line search.
                    if (this.failFast)
                    {
                        return false;
                    }
                }

                return this.DoLineSearch("Newton");
            }

            // The line search is skipped when the latest history entry already recorded cutbacks,
            // leaving only the excursion.
            if (!(this.iterationHistoryCollection.Last().NumberLineSearchCutbacks > 0) && this.DoLineSearch("Newton"))
            {
                return true;
            }

            if (this.MaximumUphillIterations > 0 && UphillExcursion())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Order matters: the oscillation test must see the raw Newton step and the previous
        /// history entry, FormBoundedStep then scales delX to the bounds, and ApplyStep takes the
        /// scaled step times the oscillation factor, either 1 or 0.5.
        /// </summary>
        private bool ComputeNewtonStepWithBounds()
        {
            if (!this.ComputeNewtonStep())
            {
                return false;
            }

            var bwpe = this.CheckForOscillation();
            this.FormBoundedStep();

            // Calculate the trial point to take into account the bounds.
            this.ApplyStep(fraction: bwpe);
            return true;
        }

        private void SaveSnapshot()
        {
            // Arrays are allocated on the first excursion and reused afterwards.
            if (this.snapShotVariables == null)
            {
                this.snapShotVariables = new double[this.solveSize];
                this.snapShotDelX = new double[this.solveSize];
            }
            // Saves the accepted point, the step, the previous error and both fractions, which is
            // everything RestoreSnapshot puts back.
            Array.Copy(this.values, this.snapShotVariables, this.values.Length);
            Array.Copy(this.delX, this.snapShotDelX, this.delX.Length);
            this.snapShotPreviousError = this.previousError;
            this.snapShotStepFraction = this.stepFraction;
            this.snapShotBoundFraction = this.boundFraction;
            UpdateIterationHistoryAndSolverLog(note: "Save");
        }

        /// <summary>
        /// Returns the equation system to the saved point and recomputes residuals there without
        /// derivatives; evaluation errors are only logged so the restore always completes.
        /// </summary>
        private void RestoreSnapshot()
        {
            // The snapshot must exist and match the block size; SaveSnapshot allocates it with
            // exactly that size.
            IsNotNull(this.snapShotVariables);
            IsTrue(this.snapShotVariables.Length == Size());

            Array.Copy(this.snapShotVariables, this.values, this.snapShotVariables.Length);

            this.SetValues(this.values);
            try
            {
                this.CalcResid(calculateDerivatives: false);
            }
            catch (AggregateException ae)
            {
                LogUtilities.WriteLine($"{ae.InnerExceptions.Count} Exception while restoring snapshot for block {BlockId}\r\n{ae.Summary()}");
            }
            catch (Exception ex)
            {
                LogUtilities.WriteLine($"Exception while restoring snapshot for block {BlockId}\r\n{ex.Message}");
            }

            Array.Copy(this.snapShotDelX, this.delX, this.snapShotDelX.Length);
            // Recomputed from resids after the evaluation so the norm matches the restored point.
            this.ResidualNorm = SimSciMath.MaxNorm(resids);
            this.previousError = this.snapShotPreviousError;
            this.stepFraction = this.snapShotStepFraction;
            this.boundFraction = this.snapShotBoundFraction;

            // Clear the flags for this iteration.
            this.ReuseJacobian = false;

            this.UpdateIterationHistoryAndSolverLog(note: "Restore");
        }

        /// <summary>
        /// Takes a unit-length direction, clips it to bounds, tries the full step and, if the error
        /// did not drop, falls back to a line search along that direction.
        /// </summary>
        private bool CauchyStep()
        {
            // Post-increment: with the default cap of 10, counts 0 through 9 pass and the eleventh
            // call in a solve returns false.
            if (cauchyIterations++ >= MaximumCauchyIterations)
            {
                return false;
            }

            this.UpdateIterationHistoryAndSolverLog(note: "Cauchy");

            if (profile)
            {
                this.CauchyStopwatch.Start();
            }

            // Calculate the Cauchy step.
            this.ComputeNormalizedCauchyStep();

            // Add bounds calculations.
            this.FormBoundedStep();

            this.ApplyStep(1.0);

            if (this.AcceptCauchyStep())
            {
                if (profile)
                {
                    CauchyStopwatch.Stop();
                }

                return true;
            }

            var samplefactor = this.DoLineSearch(type: "Cauchy");

            if (profile)
            {
                CauchyStopwatch.Stop();
            }

            return samplefactor;
        }

        /// <summary>
        /// Calls ls.BackSolve when ReuseJacobian is set, which always counts as success, otherwise
        /// ls.Solve. Both paths update the counters reset in ClearStatistics. On success delX
        /// becomes the negation of each entry returned by ls.GetX.
        /// </summary>
        private bool ComputeNewtonStep()
        {
            if (profile)
            {
                LinearAlgebraStopwatch.Start();
            }

            bool success;

            using (LogUtilities.DiagSolver.RunStopwatch(DefaultMaximumUphillIterations))  // Not sure where this value comes from.  Prior transfer of code had it specified.
            {
                if (ReuseJacobian)
                {
                    success = true;
                    ls.BackSolve();
                    backSolves++;
                }
                else
                {
                    success = ls.Solve();
                    luSolves++;
                    backSolves++;
                    // Determinant checking only follows a fresh successful solve, so back-solves
                    // leave the earlier readings unchanged.
                    if (equationSet.Size > 1 && showDeterminantInfo > 0 && success)
                    {
                        //badly Conditioned matrix
                        CheckDeterminantInfo(this.IterationCount);
                    }
                }
            }

            if (profile)
            {
                LinearAlgebraStopwatch.Stop();
            }

            // Overwritten on every attempt, so the flag always describes only the latest one.
            this.linearSolverReportedFailure = !success;

            if (linearSolverReportedFailure)
            {
                return false;
            }

            for (var i = 0; i < this.solveSize; i++)
            {
                // The step is the negative of the linear solution.
                this.delX[i] = -ls.GetX(i);
            }

            return true;
        }

        /// <summary>
        /// Halves the step when the variable with the largest change is the same as in the last
        /// history entry and the two changes nearly cancel, i.e. |dx + lastDx| &lt; 0.1·(|dx| +
        /// |lastDx|). Example: dx 1.0 and lastDx -0.95 give 0.05 &lt; 0.195, so 0.5; dx 1.0 and
        /// lastDx 0.9 give 1.9, so no cut.
        /// </summary>
        private double CheckForOscillation()
        {
            double bwpe = 1.0;
            // With no history entry or only the baseline there is nothing to compare against.
            if (this.iterationHistoryCollection.Iterations <= 1)
            {
                return bwpe;
            }

            var lastVarLstChg = this.iterationHistoryCollection.Last().IndexOfVariableWithMaxAbsoluteChange;
            var varWithMaxIncrement = SolverIterationData.GetVariableWithLargestAbsoluteChange(this.delX);

            // Check for oscillation.
            var dx = this.delX[varWithMaxIncrement];
            var lstDx = this.iterationHistoryCollection.Last().MaxChangedVariableDelta;

            if (varWithMaxIncrement == lastVarLstChg)
            {
                if (Math.Abs(dx + lstDx) < 0.1 * (Math.Abs(dx) + Math.Abs(lstDx)))
                {
                    bwpe = 0.5;
                }
            }

            return bwpe;
        }

        /// <summary>
        /// Determines whether the step was downhill.
        /// </summary>
        /// <returns></returns>
        private bool StepWasDownhill()
        {
            // Example: previousError 0.4 with new norm 0.39 is downhill; 0.41 is not, unless it is
            // within Tolerance.
            if (this.ResidualNorm < ImproveRequirement * this.previousError || ResidualNorm <= Tolerance)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Error at after Newton step follows
        /// </summary>
        /// <param name="stepSize"></param>
        /// <returns></returns>
        private double ApplyStepAndCalculateResid(double stepSize)
        {
            // Callback for the line search: moves to values + stepSize·delX after clamping and
            // evaluates residuals only, without derivatives.
            ApplyStep(stepSize);
            CalcResid(calculateDerivatives: false);
            return ResidualNorm;
        }

        /// <summary>
        /// Does the line search.
        /// </summary>
        private bool DoLineSearch(string type)
        {
            var diagPrint = false;
            this.lineSearchReportedFailure = false;

            // The search starts from the error before the rejected full step, which NewtonStep and
            // AcceptCauchyStep leave in previousError.
            var beginError1 = previousError;

            if (diagPrint)
            {
                LogUtilities.WriteLine($"{BlockId} Starting DoLineSearch({type}) at solver iteration: {IterationCount}. StartingValue = {beginError1}");
            }

            // LineSearchBasic receives the starting error, the evaluation callback and the cutback
            // limit, and returns a fraction, the error found and its evaluation count.
            var (lineSearchFraction, error1, icalls) = Linesearch.LineSearchBasic(beginError1, ApplyStepAndCalculateResid, maximumLinesearchCutbacks, diagPrint);
            this.stepFraction = lineSearchFraction;
            this.lineSearchCallsThisIteration += icalls;
            // Ratio of the error found to the starting one, e.g. 0.8 against 1.0 gives 0.8.
            var improve = error1 / beginError1;

            if (Linesearch.AcceptLineSearch(this.delX, lineSearchFraction, improve, this.minimumLinesearchImprovement))
            {
                this.ResidualNorm = error1;

                if (diagPrint)
                {
                    LineSearchVariableMoveReport(lineSearchFraction, type);
                }

                // Evaluates again at the chosen fraction so testValues, the equation system,
                // resids and ResidualNorm all correspond to the step being accepted before it is
                // copied into values.
                ApplyStepAndCalculateResid(lineSearchFraction);
                Array.Copy(testValues, values, testValues.Length);
                return (true);
            }

            //  No step was found.
            if (diagPrint)
            {
                LogUtilities.WriteLine($"{BlockId}   LineSearch({type}) Failed at iteration {IterationCount}: No downhill step was found.\r\n");
            }

            // Read by the history entry and by the failure messages.
            this.lineSearchReportedFailure = true;
            return (false);
        }

        [ExcludeFromCodeCoverage]
        private void LineSearchVariableMoveReport(double step, string type)
        {
            // Reports the variable with the largest absolute step and how far it moves at the
            // chosen fraction.
            var indexOfVariableWithMaximumMove = this.delX.IndexOfMaximumAbsoluteValue();
            var variableName = this.equationSet.GetVariableName(indexOfVariableWithMaximumMove);
            var variableMove = (step * delX[indexOfVariableWithMaximumMove]).ToString("G6", CultureInfo.InvariantCulture);
            LogUtilities.WriteLine($"{BlockId}  DoLineSearch({type}) iteration = {IterationCount}. Largest Variable Move: {variableName}  {variableMove}\r\n");
        }

        /// <summary>
        /// Resets the trial point to the accepted point and evaluates residuals and derivatives
        /// there, then takes the negated outputs of ls.SolveAtb as a direction scaled to unit
        /// Euclidean length. Example: outputs -3 and -4 give delX 3 and 4, length 5, so 0.6 and
        /// 0.8; an all-zero direction is left unscaled.
        /// </summary>
        private void ComputeNormalizedCauchyStep()
        {
            this.ApplyStep(0.0);
            this.CalcResid(calculateDerivatives: true);

            this.ls.SolveAtb();

            var length = 0.0;
            for (var var = 0; var < this.solveSize; var++)
            {
                var temp = -ls.GetX(var);
                this.delX[var] = temp;
                length += temp * temp;
            }

            if (length > 0.0)
            {
                length = System.Math.Sqrt(length);
                for (var i = 0; i < this.delX.Length; i++)
                {
                    this.delX[i] /= length;
                }
            }
        }

        private bool AcceptCauchyStep()
        {
            // Evaluates the trial point with derivatives, so an accepted Cauchy point already has
            // a fresh matrix; acceptance needs a strictly smaller norm than before.
            this.previousError = this.ResidualNorm;

            this.CalcResid(calculateDerivatives: true);
            if (this.ResidualNorm < ImproveRequirement * this.previousError)
            {
                Array.Copy(testValues, values, testValues.Length);
                return (true);
            }

            return false;
        }

        /// <summary>
        /// Forms the bounded step.
        /// </summary>
        private void FormBoundedStep()
        {
            // Finds the largest fraction of delX that keeps every variable within bounds, scales
            // the steps of variables not already at a bound by it, and records bound hits in
            // activeBoundsInfo. A variable within BoundTolerance of the bound it steps toward
            // keeps its full step and is clamped later by ApplyBounds.
            var minimumStepFraction = 1.0;
            for (var i = 0; i < boundScaled.Length; i++)
            {
                // Every variable starts as scalable; only those already at a bound are excluded
                // below.
                boundScaled[i] = true;
            }

            int vertexStepIndex = -1;
            this.boundsActive = false;
            double vertexValue = 0;
            double vertexDelta = 0;
            // Reset for every step, so the collection always describes the latest step only.
            this.activeBoundsInfo = BoundInfoCollection.EmptyBoundInfoCollection;

            // Scale the step based on the bounds.
            for (var i = 0; i < this.solveSize; i++)
            {
                var dx = delX[i];
                var ubdiff = ub[i] - values[i];
                var lbdiff = lb[i] - values[i];
                var stepFraction = 1.0;
                // Example: value 5, upper bound 6 and step 4 leave room 1, so the fraction is 1 /
                // 4 = 0.25.
                if (dx > ubdiff)
                {
                    if (ubdiff > BoundTolerance)
                    {
                        stepFraction = ubdiff / dx;
                    }
                    else
                    {
                        // Already at the bound: this variable's step is not scaled, and a bound
                        // hit is recorded only if the full step would pass the bound by more than
                        // BoundTolerance.
                        boundScaled[i] = false;
                        //Detect if had zero step because variable at u.b.
                        if (values[i] + dx > ub[i] + this.BoundTolerance)
                        {
                            BoundInfo boundInfo = new BoundInfo(BoundType.Max, i, equationSet.GetVariableName(i), ub[i], stepFraction, this.values[i], this.delX[i]);
                            AddBoundInfoToCollection(boundInfo);
                        }
                    }
                }
                else if (dx < lbdiff)
                {
                    // lbdiff is negative when there is room below, e.g. value 2, lower bound 0 and
                    // step -8 give -2 / -8 = 0.25.
                    if (lbdiff < -BoundTolerance)
                    {
                        stepFraction = lbdiff / dx;
                    }
                    else
                    {
                        boundScaled[i] = false;
                        //Detect if had zero step because variable at l.b.
                        if (values[i] + dx < lb[i] - this.BoundTolerance)
                        {
                            BoundInfo boundInfo = new BoundInfo(BoundType.Min, i, equationSet.GetVariableName(i), lb[i], stepFraction, this.values[i], this.delX[i]);
                            AddBoundInfoToCollection(boundInfo);
                        }
                    }
                }

                // The strictest variable sets the fraction; on a tie the earlier index is kept.
                if (stepFraction < minimumStepFraction)
                {
                    minimumStepFraction = stepFraction;
                    vertexStepIndex = i;
                    vertexValue = values[i];
                    vertexDelta = dx;
                }
            }

            double minimumStepFractionWithCreep = minimumStepFraction;

            // Apply the bound creep factor when the step is cut back by a bound.
            if (boundCreep < 1.0 && minimumStepFractionWithCreep < 1.0)
            {
                // Example: fraction 0.25 with creep 0.9 becomes 0.225.
                minimumStepFractionWithCreep *= boundCreep;
            }

            // Never take less than the minimum bound step.
            minimumStepFractionWithCreep = System.Math.Max(minimumStepFractionWithCreep, minimumBoundStep);

            // After the floor, e.g. minimumBoundStep 0.3 raises 0.225 to 0.3, which lets the step
            // pass the bound so ApplyBounds clamps that variable. At 1 or more no cutback is
            // reported or applied.
            if (minimumStepFractionWithCreep < 1.0)
            {
                // Where the limiting variable lands; whichever of its two bounds is nearer to that
                // point is reported.
                var hittingBoundValue = vertexValue + minimumStepFractionWithCreep * delX[vertexStepIndex];
                // Report the bound nearest to the point the step reaches
                BoundType boundType = BoundType.Max;
                double boundValue = ub[vertexStepIndex];
                if (Math.Abs(hittingBoundValue - lb[vertexStepIndex]) < Math.Abs(hittingBoundValue - ub[vertexStepIndex]))
                {
                    boundType = BoundType.Min;
                    boundValue = lb[vertexStepIndex];
                }

                BoundInfo boundInfoCutback = new BoundInfo(boundType, vertexStepIndex, equationSet.GetVariableName(vertexStepIndex), boundValue, minimumStepFractionWithCreep, vertexValue, vertexDelta);
                // Replaced rather than modified so the shared empty collection stays empty.
                if (ReferenceEquals(activeBoundsInfo, BoundInfoCollection.EmptyBoundInfoCollection))
                {
                    activeBoundsInfo = new BoundInfoCollection();
                }
                activeBoundsInfo.BoundInfoCutback = boundInfoCutback;
            }

            if (minimumStepFractionWithCreep < 1.0)
            {
                for (var i = 0; i < this.solveSize; i++)
                {
                    if (boundScaled[i])
                    {
                        // Only scalable variables shrink; variables already at a bound keep their
                        // full step.
                        delX[i] *= minimumStepFractionWithCreep;
                    }
                }

                this.boundsActive = true;
            }

            // 1 when no bound limited the step; read by the history update to decide whether
            // bounds are still active.
            this.boundFraction = minimumStepFractionWithCreep;
        }

        private void AddBoundInfoToCollection(IBoundInfo bi)
        {
            // Switches from the shared empty collection to a new one on first use and marks bounds
            // active.
            if (ReferenceEquals(activeBoundsInfo, BoundInfoCollection.EmptyBoundInfoCollection))
            {
                activeBoundsInfo = new BoundInfoCollection();
            }
            activeBoundsInfo.Add(bi);
            this.boundsActive = true;
        }

        /// <summary>
        /// Debug print variable with bound.
        /// </summary>
        /// <param name="fraction"></param>
        /// <param name="boundVarIndex">Index of the variable with the bound.</param>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void BoundStepReport(double fraction, int boundVarIndex)
        {
            // Only for the block chosen through ShowBlockWithID and ShowBlockWithParentID, and
            // only on iterations selected by MathUtilities.OkToShowDataAtThisIteration from
            // boundStepReportIterations.
            if (!BlockId.Equals(traceBlock))
            {
                return;
            }

            if (!MathUtilities.OkToShowDataAtThisIteration(this.IterationCount, boundStepReportIterations))
            {
                return;
            }

            //  Requested for this iteration.  Do it.
            var sb = PooledStringBuilder.GetInstance();
            var printText = sb.Builder;
            string boundVariableName = String.Empty;
            if (boundVarIndex >= 0)
            {
                boundVariableName = this.equationSet.GetVariableName(boundVarIndex);
            }

            printText.AppendLine($"Block_{BlockId} Iteration_{IterationCount}      BoundFraction={fraction:G6} (min={minimumBoundStep:G4}).  BoundVar={boundVariableName}");

            printText.AppendLine($"  {"Variable_Name",-35}  {"indx",5}  {"Value",-12}  {"Lower",-10}  {"Upper",-10}  {"Raw_Delta",-12}  {"Full_Step",-12}  {"Frac_Step",-12}  {"Min_Step",-12}  {"Scaled?",-7} {"Note"}");
            for (int ind = 0; ind < this.solveSize; ind++)
            {
                var mark = string.Empty;
                var fullStepValue = values[ind] + delX[ind];
                var minStepValue = values[ind] + delX[ind] * minimumBoundStep;

                // Each row gets the first matching note: the limiting variable, a bound violation
                // even at the minimum step, or a violation at the full step.
                if (ind == boundVarIndex)
                {
                    mark = "****Step_fraction_is_based_on_this_variable.";
                }
                else if (minStepValue > ub[ind] || minStepValue < lb[ind])
                {
                    mark = "****Bound_Violation_at_minimum_step";
                }
                else if (fullStepValue > ub[ind] || fullStepValue < lb[ind])
                {
                    mark = "****Bound_Violation_at_full_step";
                }

                var fractionalStepValue = values[ind] + delX[ind] * fraction;
                printText.AppendLine($"  {equationSet.GetVariableName(ind),-35}  {ind,5}  {values[ind].ToString("G6", CultureInfo.InvariantCulture),-12}  {lb[ind].ToString("G6", CultureInfo.InvariantCulture),-10}  {ub[ind].ToString("G6", CultureInfo.InvariantCulture),-10}  {delX[ind].ToString("G6", CultureInfo.InvariantCulture),-12}  {fullStepValue.ToString("G6", CultureInfo.InvariantCulture),-12}  {fractionalStepValue.ToString("G6", CultureInfo.InvariantCulture),-12}  {minStepValue.ToString("G6", CultureInfo.InvariantCulture),-12}  {boundScaled[ind],-7} {mark}");
            }

            LogUtilities.WriteLine(sb.ToStringAndFree());
        }

        /// <summary>
        /// Take the Newton step (possibly with bounds in consideration).
        /// </summary>
        /// <param name="fraction">The fraction.</param>
        private void ApplyStep(double fraction)
        {
            // A fraction below 1e-12 in magnitude copies the accepted point exactly; otherwise
            // testValues = values + fraction·delX. Either way the trial point is clamped and
            // pushed to the equation system, while values itself is not changed.
            if (Math.Abs(fraction) < 1e-12)
            {
                Array.Copy(values, testValues, values.Length);
            }
            else
            {
                for (var i = 0; i < this.solveSize; i++)
                {
                    this.testValues[i] = this.values[i] + fraction * this.delX[i];
                }
            }

            this.ApplyBounds(testValues);
            this.SetValues(testValues);
        }

        public void CalcResid()
        {
            // Evaluates only what is stale: derivatives as well when the Jacobian is stale and not
            // reused, residuals alone when only they are stale, nothing when both are current.
            if (this.needJacobian && !ReuseJacobian)
            {
                this.CalcResid(calculateDerivatives: true);
            }
            else if (this.needResiduals)
            {
                this.CalcResid(calculateDerivatives: false);
            }
        }

        /// <summary>
        /// Evaluates residuals and derivatives of the simulation kernel's Newton block.
        /// </summary>
        /// <param name="calculateDerivatives"> if set to <c>true</c> [calculate derivatives].</param>
        public unsafe void CalcResid(bool calculateDerivatives)
        {
            // Checked before any work, so a stop request leaves the equation system at its last
            // evaluated point.
            if (stopSolve)
            {
                throw new SolverStopException($"Block {BlockId} manually stopped at iteration {IterationCount}.");
            }
            using (LogUtilities.DiagSolver.RunStopwatch(CalcResidStopwatchId))
            {
                if (profile)
                {
                    CalcResidTimeStopwatch.Start();
                }

                if (calculateDerivatives)
                {
                    // Jacobian evaluations are counted and the matrix is cleared before the rows
                    // are loaded again below.
                    solverStats.JacobianEvaluations++;
                    ls.Clear();
                }

                // The equation system is told before evaluation whether derivatives are wanted;
                // residuals are counted on every call.
                equationSet.PreResidual(calculateDerivatives);
                solverStats.ResidualEvaluations++;

                if (this.diagnosticLevel > 2)
                {
                    equationSet.PrintDiagnostics(string.Empty);
                }

                equationSet.CalculateResiduals();

                using (LogUtilities.DiagSolver.RunStopwatch(LoadLinearSystemStopwatchId))
                {
                    // The linear system receives the unscaled residual values, while resids below
                    // holds the scaled ones used for norms and convergence.
                    ls.SetB(equationSet.ResidValue);

                    // Populate the scaled residuals and, when requested, the Jacobian rows
                    fixed (double* residualValuesPointer = resids, residValuesPointer = equationSet.ResidValue, scaleFactorPointer = equationSet.ScaleFactor)
                    {
                        fixed (int* numberOfDerivativesPointer = equationSet.NumberOfDerivatives)
                        {
                            // The fixed statements pin the arrays so the raw pointers stay valid
                            // during the loop. Example: residual 50 with scale factor 100 stores
                            // 0.5 in resids.
                            var numberOfResiduals = equationSet.Size;
                            for (var i = 0; i < numberOfResiduals; i++)
                            {
                                // The same "S" scaling value is applied independent of whether we are calculating the Jacobian.
                                residualValuesPointer[i] = residValuesPointer[i] / scaleFactorPointer[i];
                                if (calculateDerivatives)
                                {
                                    // Each row receives its derivative count, column indexes and
                                    // values from the equation system.
                                    ls.SetA(i, numberOfDerivativesPointer[i], equationSet.DerivativeIndexes[i], equationSet.DerivativeValues[i]);
                                }
                            }
                        }
                    }
                }

                // needJacobian is cleared only when derivatives were computed, so a residual-only
                // evaluation leaves the Jacobian marked stale.
                this.needResiduals = false;
                if (calculateDerivatives)
                {
                    this.needJacobian = false;
                }

                // Calculate the Residual Norm at this point
                ResidualNorm = SimSciMath.MaxNorm(resids);
            }

            if (profile)
            {
                this.CalcResidTimeStopwatch.Stop();
            }

            PostResidDiagnostics(calculateDerivatives);
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void PostResidDiagnostics(bool calculateDerivatives)
        {
            if (diagnosticLevel > 3 && calculateDerivatives)
            {
                this.JacobianInfo();
            }
        }

        /// <summary>
        /// Jacobian status accessor method.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void JacobianInfo()
        {
        }

        /// <summary>
        /// Returns a string that describes the Jacobian matrix.
        /// </summary>
        /// <returns> A <see cref="T:System.String" /> that describes the Jacobian matrix.</returns>
        public string JacobianInfoString()
        {
            return ls.MatrixAsStringVerbose();
        }

        public string ResidualToString()
        {
            // Lists the scaled residuals, one line per equation with its index.
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;
            for (var i = 0; i < this.resids.Length; i++)
            {
                sb.AppendLine($"Resid[{i}] = {this.resids[i]}");
            }

            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Prints the specified vector (for debugging purposes only).
        /// </summary>
        /// <param name="vl"> The variable list.</param>
        /// <param name="title"> The title.</param>
        /// <param name="execute"> compiler chokes on [Conditional]</param>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void LogValues(double[] vl, string title, bool execute = true)
        {
            if (!execute) { return; }
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;
            sb.AppendLine($"{title}");
            for (var i = 0; i < vl.Length; i++)
            {
                sb.AppendLine($"{equationSet.GetVariableName(i)}: {vl[i]}");
            }

            pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Prints the specified vector (for debugging purposes only).
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void LogResids()
        {
            // Equations are ordered by residual magnitude for the listing.
            var resid = resids.SortByAbsoluteValue(solveSize, -1.0, out _, out _);
            var indexes = resid.ToArray();

            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;
            sb.AppendLine("Residuals:");

            foreach (int i in indexes)
            {
                sb.AppendLine($"{equationSet.GetEquationName(i)}: {resids[i]}");
            }

            pooledStringBuilder.ToStringAndFree();
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void AddSolverLogStep(bool execute, string messageFormat, params object[] parameters)
        {
            if (!execute) { return; }

            // The text always goes to the general log; it is kept for the step status file only
            // when IsOkToLog allows.
            var text = messageFormat.FormatWith(parameters);

            LogUtilities.WriteLine(text);

            if (IsOkToLog())
            {
                SolverLogStep.AppendLine(text);
            }
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void LogStepStatus(bool execute, string message, double fraction, double error1, double vNorm1)
        {
            {
                if (!execute) { return; }

                var printed = false;

                // At levels up to 2 the equation system may print the status itself; when it
                // reports doing so, nothing more is built. A negative fraction, error or norm
                // leaves that field out.
                if (this.diagnosticLevel <= 2)
                {
                    printed = equationSet.PrintStatus(this.IterationCount, message, fraction, error1, vNorm1);
                }

                if (printed)
                {
                    return;
                }

                var pooledStringBuilder = PooledStringBuilder.GetInstance();
                var text = pooledStringBuilder.Builder;
                text.Append($" iteration = {this.IterationCount}; {message}");

                if (fraction >= 0.0)
                {
                    text.Append($"; fraction = {fraction}");
                }

                if (error1 >= 0.0)
                {
                    text.Append($"; err = {error1}");
                }

                if (vNorm1 >= 0.0)
                {
                    text.Append($"; vnorm = {vNorm1}");
                }

                pooledStringBuilder.ToStringAndFree();
            }
        }

        private void ClearStatistics()
        {
            // Also clears the whole iteration history, so an earlier solve cannot affect
            // oscillation checks, stall detection or fail-fast predictions.
            this.iterationHistoryCollection.ClearAll();
            this.solverStats.ResidualEvaluations = 0;
            this.solverStats.JacobianEvaluations = 0;
            this.luSolves = 0;
            this.backSolves = 0;
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void PrintStatistics(bool execute)
        {
        }

        /// <summary>
        /// Set the block variable values.
        /// </summary>
        /// <param name="values">  The values.</param>
        public void SetValues(double[] values)
        {
            // Pushes a point into the equation system and marks residuals and Jacobian stale, so
            // the next parameterless CalcResid evaluates both unless the Jacobian is reused.
            equationSet.SetValues(values);
            needResiduals = true;
            needJacobian = true;
        }

        /// <summary>
        /// Applies the bounds.
        /// </summary>
        /// <param name="vl">The variable list.</param>
        private bool ApplyBounds(IList<double> vl)
        {
            // Clamps in place and reports whether any value moved, e.g. with bounds 0 and 10, -2
            // becomes 0 and 12 becomes 10. It sets boundsActive but never clears it;
            // FormBoundedStep and the history update do that.
            var boundsApplied = false;
            for (var i = 0; i < this.solveSize; i++)
            {
                if (vl[i] < lb[i])
                {
                    vl[i] = lb[i];
                    this.boundsActive = true;
                    boundsApplied = true;
                }
                else if (vl[i] > ub[i])
                {
                    vl[i] = ub[i];
                    this.boundsActive = true;
                    boundsApplied = true;
                }
            }

            return boundsApplied;
        }

        /// <summary>
        /// Gets the counter of iterations within the current solver run
        /// </summary>
        public int IterationCount { get; private set; }

        /// <summary>
        /// Gets the message for iteration history.
        /// </summary>
        /// <returns></returns>
        public string GetMessageForIterationHistory()
        {
            // Built from the current tolerances and block size, so it reflects any later
            // SetSolverParameters or ChangeSolverParameter call.
            return string.Format("Block {0} ({1}): Residual Tolerance = {2}.  Variable Tolerance = {3}.", BlockId,
                Size(), Tolerance, VariableTolerance);
        }

        /// <summary>
        /// The Solve Stopwatch is a system timer that measures the total time an equation solver spents on all of its Solve() calls.
        /// This is used to summarize, compare, and debug solver performance
        /// </summary>
        private Stopwatch SolveStopwatch => solveStopwatch ?? (solveStopwatch = new Stopwatch());

        /// <summary>
        /// The Linear Algebra Stopwatch is used to measure the total time spent performing the equation solver's linear algebra operations, 
        /// and related class and structure calls.
        /// </summary>
        private Stopwatch LinearAlgebraStopwatch => linearAlgebraStopwatch ?? (linearAlgebraStopwatch = new Stopwatch());

        /// <summary>
        /// The Cauchy Stopwatch is used to measure the total time spent performing the equation solver's cauchy step.
        /// </summary>
        private Stopwatch CauchyStopwatch => cauchyStopwatch ?? (cauchyStopwatch = new Stopwatch());

        /// <summary>
        /// The Calc Residual Time Stopwatch is used to measure the total time spent performing the equation solver's CalcResid() step.
        /// </summary>
        private Stopwatch CalcResidTimeStopwatch => calcResidTimeStopwatch ?? (calcResidTimeStopwatch = new Stopwatch());

        /// <summary>
        /// The Newton Step Stopwatch is used to measure the total time spent performing the equation solver's NewtonStep() calls.
        /// </summary>
        private Stopwatch NewtonStepStopwatch => newtonStepStopwatch ?? (newtonStepStopwatch = new Stopwatch());

        /// <summary>
        /// Allocated lazily with solveSize entries, so these cost nothing unless CheckSolverHealth
        /// runs.
        /// </summary>
        private int[] VariableBehavior => variableBehavior ?? (variableBehavior = new int[solveSize]);

        private int[] ResidualBehavior => residualBehavior ?? (residualBehavior = new int[solveSize]);

        private double[] OldVars => oldVars ?? (oldVars = new double[solveSize]);

        private double[] OldResiduals => oldResiduals ?? (oldResiduals = new double[solveSize]);

        /// <summary>
        /// Resets all member errors and error strings to initialized results
        /// </summary>
        public void InitializeErrorMessages()
        {
            // Solve does not call this, so bound messages, evaluation failures and the model
            // message persist from one failed solve until it is called.
            ModelErrorMessage = string.Empty;
            equationEvaluationFailureOccurred = false;
            this.equationsThatFailedEvaluation = null;
            diagnosticBoundsDictionary.Clear();
        }

        /// <summary>
        /// Builds the initial solver log of variables and equations.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void InitialSolverLog()
        {
            // Each value, bound and residual is printed in scientific notation with five decimals.
            if (!IsOkToLog()) { return; }

            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            sb.AppendLine($" Solving {solveSize}  equations and {solveSize} variables");

            for (var i = 0; i < solveSize; i++)
            {
                sb.AppendLine($"Var: {equationSet.GetVariableName(i)}   Init: {values[i]:0.00000E00}  UB: {ub[i]:0.00000E00}  LB: {lb[i]:0.00000E00}");
            }

            sb.AppendLine(string.Empty);

            for (var i = 0; i < solveSize; i++)
            {
                sb.AppendLine($"Equ: {equationSet.GetEquationName(i)}   Init Residual: {resids[i]:0.00000E00}  Formula: {equationSet.GetEquationFormula(i)}");
            }

            sb.AppendLine(string.Empty);

            pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Prints the final solver log info.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void FinalSolverLog()
        {
            if (!IsOkToLog()) { return; }

            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            sb.AppendLine($" Final Values");

            for (var i = 0; i < solveSize; i++)
            {
                sb.AppendLine($"   Var: {equationSet.GetVariableName(i)}  {values[i]:0.00000E00}      Eqn: {equationSet.GetEquationName(i)}  {resids[i]:0.00000E00}");
            }

            pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Diagnoses the secondary error message. If the linear algebra failed, we log that as the secondary error Message.
        /// If we hit the maximum iterations, we log this as secondary error.
        /// </summary>
        public void DiagnoseSolverFailure()
        {
            // Builds ModelErrorMessage from an interruption note, a fixed heading, the largest
            // residuals, bound reports, singular-system details and, when no specific cause was
            // found, an iteration-history check. It also leaves boundsActive reflecting the
            // validated active bounds, which later message lookups read.
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            if (stopSolve)
            {
                sb.AppendLine("Solve was interrupted at user request.");
            }

            sb.AppendLine("The simulation could not be solved because the errors could not be reduced further.");

            // Lists up to five residuals within a width of 500 characters.
            var primaryErrorMessage = GetPrimaryErrorMessage(maxResidualsToShow: 5, maxTotalWidth: 500);

            sb.AppendLine();
            sb.AppendLine(primaryErrorMessage);

            // Fills diagnosticBoundsDictionary through CreateBoundsError and sets boundsActive
            // from the collection count; the validated list computed from values, testValues and
            // BoundTolerance then decides the flag.
            activeBoundsInfo.CreateBoundsError(diagnosticBoundsDictionary, SolverLogAdd);
            boundsActive = activeBoundsInfo.Count > 0;

            activeBoundsInfo.CalculateValidatedActiveBounds(values, testValues, BoundTolerance);
            boundsActive = !IsNullOrEmpty(activeBoundsInfo.ValidatedActiveBounds);

            var actualObservedErrors = ActualObservedErrors(boundsActive, activeBoundsInfo);
            if (!IsNullOrEmpty(actualObservedErrors))
            {
                sb.AppendLine();
                sb.AppendLine(actualObservedErrors);
            }

            if (this.linearSolverReportedFailure)
            {
                sb.AppendLine(ReportMessagesForNoUniqueVariables());
            }

            HandleUnsolvedEquationsAndVariables(boundsActive);

            // A known cause ends the message here; only when none applies is the history scanned
            // for patterns.
            if (lineSearchReportedFailure || linearSolverReportedFailure || boundsActive)
            {
                ModelErrorMessage = pooledStringBuilder.ToStringAndFree().TrimEnd();
                return;
            }

            var historyCheck = CheckIterationHistoryForIssues(epsilon: 1E-12, iterationThreshold: 2); // We passed the failfast criteria, so do a more extensive check.
            sb.AppendLineIfNotNullOrEmpty(historyCheck);

            ModelErrorMessage = pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// Lists equations with no entries, the first five variables by index with a count of the
        /// rest, and variables with no entries. Example: 8 variables give startAt 3 and maxCount 5,
        /// so indexes 0 to 4 are listed followed by "... and 3 more"; 3 variables give a negative
        /// difference, so all three are listed with no trailer.
        /// </summary>
        private string ReportMessagesForNoUniqueVariables()
        {
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            var arraySize = values.Length;
            int startAt = 0;
            int maxCount = arraySize - 5;
            if (maxCount < 0)
            {
                maxCount = arraySize;
            }
            else
            {
                startAt = maxCount;
                maxCount = 5;
            }

            var columnsWithoutEntries = new List<int>();
            var rowsWithoutEntries = new List<int>();

            //due to some external models sparse pattern manipulation, this could occur if an an ExeFlo or an External Block occurs  
            equationSet.GetEmptyColumnsAndRows(columnsWithoutEntries, rowsWithoutEntries);

            if (rowsWithoutEntries.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine("Equations with all zero terms:");
                foreach (var row in rowsWithoutEntries)
                {

                    sb.AppendLine(ReportEquationsWithNoVariables(row));
                }
            }

            sb.AppendLine();
            sb.AppendLine("Variables with no unique solution:");
            for (var i = 0; i < maxCount; i++)
            {
                //building the variable portion of the message
                sb.AppendLine(ReportVariablesNotInEquation(i));
            }

            if (startAt > 0)
            {
                sb.AppendLine($"... and {startAt} more");
            }

            if (columnsWithoutEntries.Count > 0)
            {
                sb.AppendLine("Variables not determinate in any equation:");
                foreach (var col in columnsWithoutEntries)
                {
                    sb.AppendLine(ReportVariablesNotInEquation(col));
                }
            }

            sb.AppendLine();
            sb.AppendLine("Try changing the problem to avoid minimum or maximum functions.");

            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        private string ReportEquationsWithNoVariables(int index)
        {
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            var name = equationSet.GetEquationName(index);
            var description = equationSet.GetEquationDescription(index);
            // The description is passed through Truncate with a limit of 30 and truncateFront set.
            sb.AppendLine($"    {string.Empty}    {name}     {description.Truncate(30, truncateFront: true)}");

            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        private string ReportVariablesNotInEquation(int index)
        {
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            var name = equationSet.GetVariableName(index);
            var value = equationSet.GetValue(index);
            var valueString = value.ToString("G8", CultureInfo.InvariantCulture);
            var description = equationSet.GetVariableDescription(index);
            // The value is printed in G8 form with the invariant culture so the message does not
            // depend on the machine's locale.
            sb.AppendLine($"    {string.Empty}    {name}     {valueString}     {description.Truncate(30, truncateFront: true)}");

            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        /// <summary>
        /// When any residual is listed, shows the equation with the largest residual, its formula
        /// and a table of its variables, then the listed residuals aligned by GetFormat and a count
        /// of the rest. When none is listed but history exists, it reports that variables are still
        /// changing.
        /// </summary>
        private string GetPrimaryErrorMessage(int maxResidualsToShow, int maxTotalWidth)
        {
            var sortedResids = resids.SortByAbsoluteValue(maxResidualsToShow, Tolerance, out var indexOfLargestResidual, out var greaterThanMax).ToArray();
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;
            if (sortedResids.Length != 0)
            {
                var eqnName = equationSet.GetEquationName(indexOfLargestResidual);
                var equationFormula = equationSet.GetEquationFormula(indexOfLargestResidual);
                sb.AppendLine($"Equation with the largest residual:  {eqnName}");
                sb.AppendLine($"      {equationFormula}");
                sb.AppendLine();

                //building the variable portion of the message 
                var indexOfResidualInEquationsList = equationSet.Equations[indexOfLargestResidual];
                var variableTable = equationSet.GetVariableInfoTable(indexOfResidualInEquationsList, equationSet.GetSolnEquation(indexOfLargestResidual));
                sb.AppendLine(variableTable);

                sb.AppendLine();
                sb.AppendLine("Largest equation residuals:");
                var format = GetFormat(sortedResids, equationSet.GetEquationName, resids, "G4", maxTotalWidth, out var remainingWidth);

                foreach (var i in sortedResids)
                {
                    var name = equationSet.GetEquationName(i);
                    // Equation names containing δ get a fixed description instead of the equation
                    // system's own.
                    var description = name.Contains("δ") ? "System-generated time derivative equation" : equationSet.GetEquationDescription(i);
                    description = description.AlignLeft(remainingWidth);
                    var residualString = resids[i].ToString("G4", CultureInfo.InvariantCulture);
                    sb.AppendLine(format.FormatWith(name, residualString, description.Truncate(30, truncateFront: true)));
                }

                if (greaterThanMax > 0)
                {
                    sb.AppendLine($"... and {greaterThanMax} more");
                }
            }
            else if (iterationHistoryCollection.Iterations > 0)
            {
                //Everything reports as solved, but some variables still changing
                iterationHistoryCollection.AssignNames(equationSet.GetVariableName, equationSet.GetEquationName);

                sb.AppendLine("The equations are solved but some variables are still changing:");
                // Uses the first entry of the tooltip-formatted list from the latest history
                // entry, after names have been assigned above.
                sb.AppendLine($"      {iterationHistoryCollection.Last().GetVariablesWithMaximumRelativeChangeAsString(formatForTooltip: true)[0]}");
            }
            return pooledStringBuilder.ToStringAndFree().TrimEnd();
        }

        private bool IsOkToLog()
        {
            // Requires the log folder to have existed at type initialization and a block of at
            // least two equations.
            return SolverLogFolderPathExists && !(Size() < MinimumSolverLogBlockSize);
        }

        /// <summary>
        /// Returns text only when the processor also flagged a model error and produced issues;
        /// otherwise empty.
        /// </summary>
        private string CheckIterationHistoryForIssues(double epsilon, int iterationThreshold)
        {
            var processor = new SolverIterationHistoryErrorProcessor(iterationHistoryCollection, linearSolverReportedFailure);
            var issues = processor.CheckIterationHistoryForIssues(epsilon, iterationThreshold);
            return (processor.HasModelErrorMessage && issues.Length > 0) ? issues : string.Empty;
        }

        /// <summary>
        /// Measures the longest name and formatted residual over the listed indexes to build a
        /// three-column format, and reports in remainingWidth what is left for descriptions.
        /// Example: names up to 8 and residuals up to 9 characters with width 500 leave 500 − (8 +
        /// 10 + 9 + 10) = 463; a negative remainder becomes 0.
        /// </summary>
        public static string GetFormat(int[] indexes, Func<int, string> getEquationName, double[] residValues, string residualFormat, int maxTotalWidth, out int remainingWidth)
        {
            int maxNameLength = 0, maxResidualLength = 0;
            foreach (var i in indexes)
            {
                try
                {
                    // Indexes outside residValues throw IndexOutOfRangeException, which is caught
                    // below, so those indexes simply do not affect the widths.
                    var residual = residValues[i];
                    var name = getEquationName(i);
                    var residualString = residual.ToString(residualFormat, CultureInfo.InvariantCulture);
                    maxResidualLength = Math.Max(maxResidualLength, residualString.Length);
                    maxNameLength = Math.Max(maxNameLength, name.Length);
                }
                catch (IndexOutOfRangeException ex)
                {
                    // This is in case you have zero null residual. 
                    Debug.WriteLine(ex.Message);
                }
            }

            // The doubled braces keep {0}, {1} and {2} as placeholders while the widths are
            // inserted; each run of ten spaces is the 10 counted per column in remainingWidth.
            var format = $"     {{0,-{maxNameLength}}}          {{1,-{maxResidualLength}}}          {{2}}";
            remainingWidth = maxTotalWidth - (maxNameLength + 10 + maxResidualLength + 10);
            if (remainingWidth < 0) { remainingWidth = 0; }
            return format;
        }

        private void HandleUnsolvedEquationsAndVariables(bool boundsError)
        {
            for (var i = 0; i < this.resids.Length; i++)
            {
                var isUnsolved = Math.Abs(this.resids[i]) > this.Tolerance || double.IsNaN(this.resids[i]);
                var equationName = equationSet.GetEquationName(i);
                var errorDescription = string.Empty;
                if (isUnsolved && boundsError)
                {
                    errorDescription = "Variables at bounds.";

                }
                else if (linearSolverReportedFailure)
                {
                    errorDescription = "It is part of a numerically singular system.";

                }
                else if (isUnsolved && lineSearchReportedFailure)
                {
                    errorDescription = "No step could reduce the error.";

                }
                else if (isUnsolved && MaxIterationsReached)
                {
                    errorDescription = "Maximum allowed ({0}) iterations reached.".FormatWith(MaxIterations);

                }
                else if (equationEvaluationFailureOccurred)
                {
                    errorDescription = "Equation was not evaluated.";
                }
            }
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void ProcessVarsWithIssues()
        {
            if (!useExtendedErrorMessages) { return; }

            // Each flagged variable's warning type selects a template from
            // VariableErrorMessageTable, which is filled with the variable name.
            var warnings = SolverIterationHistoryErrorProcessor.VarsWithIssues(this.IterationCount, this.VariableBehavior);
            foreach (var v in warnings)
            {
                var i = v.Key;
                var warning = v.Value;
                var variableName = equationSet.GetVariableName(i);
                LogUtilities.WriteLine($"{VariableErrorMessageTable[warning].FormatWith(variableName)}");
            }
        }
        /// <summary>
        /// Templates take the variable name as their only placeholder.
        /// </summary>
        public static readonly Dictionary<VariableHistoryErrorType, string> VariableErrorMessageTable = new Dictionary<VariableHistoryErrorType, string>()
        {
            {VariableHistoryErrorType.ConstantOrDithering,"Variable {0} is either constant or dithering about a mean point."},
            {VariableHistoryErrorType.MonotonicIncreasing ,"Variable {0} has increased at every iteration. It may be diverging or its initial estimate is very far from its solution"},
            {VariableHistoryErrorType.MonotonicDecreasing, "Variable {0} has decreased at every iteration. It may be diverging or its initial estimate is very far from its solution"}
        };

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void ProcessEqnWithIssues()
        {
            if (!useExtendedErrorMessages) { return; }

            var warnings = SolverIterationHistoryErrorProcessor.EquationsWithIssues(this.IterationCount, this.ResidualBehavior);

            foreach (var kvp in warnings)
            {
                var i = kvp.Key;
                var warning = kvp.Value;
                var equationName = equationSet.GetEquationName(i);
                LogUtilities.WriteLine($"{EquationErrorMessageTable[warning].FormatWith(equationName)}");
            }
        }

        /// <summary>
        /// Templates take the equation name as their only placeholder.
        /// </summary>
        public static readonly Dictionary<EquationHistoryErrorType, string> EquationErrorMessageTable = new Dictionary<EquationHistoryErrorType, string>()
        {
            {EquationHistoryErrorType.ConstantOrDithering,"Residual {0} is either constant or dithering about a mean point."},
            {EquationHistoryErrorType.Diverging ,"Residual {0} appears to be diverging."},
            {EquationHistoryErrorType.ConvergingSlowly, "Residual {0} appears to be converging slowly."},
            {EquationHistoryErrorType.NonConvergent, "Residual {0} appears to be non-convergent."}
        };

        /// <summary>
        /// Precedence: bound report first, then line-search failure, then linear-solver failure;
        /// empty when none applies.
        /// </summary>
        private string ActualObservedErrors(bool boundsError, IBoundInfoCollection boundInfo)
        {
            if (boundsError)
            {
                return boundInfo.WriteVariablesOnBoundReport().TrimEnd();
            }

            if (this.lineSearchReportedFailure)
            {
                return "Line search failure. No step could reduce the error.";
            }

            if (linearSolverReportedFailure)
            {
                return "The model failed to solve because the errors could not be reduced further.";
            }

            return string.Empty;
        }

        public bool HasVariableBound(int localVariableIndex)
        {
            // True only for variables given a bound message by the last failure diagnosis, until
            // InitializeErrorMessages clears them.
            return this.diagnosticBoundsDictionary.ContainsKey(localVariableIndex);
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void CheckSolverHealth()
        {
            if (!useExtendedErrorMessages) { return; }

            // Counts per variable and per equation the rises minus the falls since iteration zero,
            // e.g. a variable that rises three times and falls once ends at 2. Equal values leave
            // the counter unchanged, and residuals are compared by magnitude.
            if (IterationCount == 0)
            {
                // Get the first values
                Array.Copy(values, OldVars, OldVars.Length);
                Array.Copy(resids, OldResiduals, OldResiduals.Length);

                // Clear the conditions array to start the iteration counter
                Array.Clear(VariableBehavior, 0, VariableBehavior.Length);
                Array.Clear(ResidualBehavior, 0, ResidualBehavior.Length);
            }
            else
            {
                // Set the variable status array
                for (var i = 0; i < VariableBehavior.Length; i++)
                {
                    if (values[i] > OldVars[i])
                    {
                        VariableBehavior[i]++;  // set VariableBehavior flag to inspect it later
                    }
                    else if (values[i] < OldVars[i])
                    {
                        VariableBehavior[i]--;  // set VariableBehavior flag to inspect it later
                    }
                }

                // Set the residual status array
                for (var i = 0; i < ResidualBehavior.Length; i++)
                {
                    if (Math.Abs(resids[i]) > Math.Abs(OldResiduals[i]))
                    {
                        //increasing Newton flux
                        ResidualBehavior[i]++;  // Sets the flag for monitoring in the last leg
                    }
                    else if (Math.Abs(resids[i]) < Math.Abs(OldResiduals[i]))
                    {
                        //Decreasing Residual has a positive effect on the solver
                        ResidualBehavior[i]--;
                    }
                }
                Array.Copy(values, OldVars, OldVars.Length);
                Array.Copy(resids, OldResiduals, OldResiduals.Length);
            }
        }

        /// <summary>
        /// Writes the collected solver log and solver log steps to the solver log folder.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void PrintSolverLog()
        {
            // Appends each non-empty buffer to its file in the log folder followed by a separator
            // line.
            if (!IsOkToLog()) { return; }

            if (this.SolverLog.Length > 0)
            {
                using (var outputFile = File.AppendText(SolverLogFilePath))
                {
                    outputFile.WriteLine(this.SolverLog.ToString());
                    outputFile.WriteLine("-----------------------------------------------------------");
                }
            }

            if (this.SolverLogStep.Length > 0)
            {
                using (var outputFile = File.AppendText(SolverLogFolderPath + @"LogStepStatus.txt"))
                {
                    outputFile.WriteLine(this.SolverLogStep.ToString());
                    outputFile.WriteLine("-----------------------------------------------------------");
                }
            }
        }

        /// <summary>
        /// Updates solver IterationHistory statistics using many solver methods.  The purpose of the statistics is to
        /// determine if the solver is performing adequately, and if not, what the solver should do next iteration.
        /// </summary>
        /// <param name="isUphill"></param>
        /// <param name="note"></param>
        private void UpdateIterationHistoryAndSolverLog(bool isUphill = false, string note = null)
        {
            // Before recording, clears boundsActive when no bound hits were recorded and either no
            // bound cut the step or a line search cut it; otherwise the flag stays as it was.
            if (this.boundsActive)
            {
                if (this.activeBoundsInfo.Count == 0)
                {
                    if (!(this.boundFraction < 1.0))
                    {
                        this.boundsActive = false;
                    }
                    else if (this.stepFraction < 1.0)
                    {
                        this.boundsActive = false;
                    }
                }
            }

            // if the user requested us to print the evaluations, we display the jacobian
            this.equationSet.PrintLargestJacobianEntryInfo(IterationCount, showLargestJacobianValue);

            // Captures the shared state for this entry, later read by ContinueIterating,
            // CheckForOscillation, the uphill checks and the failure diagnosis; Jacobian reuse is
            // recorded as the inverse of ReuseJacobian.
            SolverIterationData iterationData = new SolverIterationData(IterationCount, this.resids,
                this.values, this.delX, this.stepFraction, this.boundFraction, this.lineSearchCallsThisIteration,
                 this.lineSearchReportedFailure, this.boundsActive, isUphill, !this.ReuseJacobian,
                this.linearSolverReportedFailure, this.activeBoundsInfo, this.Tolerance, note,
                this.variableResidualMovesToReport, logFullIterationHistory);

            // Determinant readings are attached only to the entry after a sign change, and the
            // flag is cleared so each change is recorded once.
            if (detSignChanged)
            {
                iterationData.DetInfoData = new DeterminantInfo(DetInfoCalc.DetFactorCurrent, DetInfoCalc.DetMainCurrent,
                    DetInfoCalc.MinAbsoluteDiagonalCurrent, DetInfoCalc.MaxAbsoluteDiagonalCurrent, DetInfoCalc.DetFactorPrevious,
                    DetInfoCalc.DetMainPrevious, DetInfoCalc.MinAbsoluteDiagonalPrevious, DetInfoCalc.MaxAbsoluteDiagonalPrevious);
                detSignChanged = false;
            }
            this.iterationHistoryCollection.Add(iterationData);
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private void SolverLogAddDebug(string aString)
        {
            SolverLogAdd(aString);
        }

        private void SolverLogAdd(string aString)
        {
            // Text is buffered only for blocks that IsOkToLog accepts; PrintSolverLog writes the
            // buffer out.
            if (IsOkToLog())
            {
                SolverLog.AppendLine(aString);
            }
        }

        /// <summary>
        /// Buffers are allocated on first use.
        /// </summary>
        private StringBuilder SolverLog => solverLog ?? (solverLog = new StringBuilder());
        private StringBuilder SolverLogStep => solverLogStep ?? (solverLogStep = new StringBuilder());

        /// <summary>
        /// This method is used to flag an external model failure, and to terminate the solver appropriately
        /// </summary>
        /// <param name="ex"></param>
        private void ProcessEvaluationFailure(EquationException ex)
        {
            // Replaces ModelErrorMessage with this exception's long message, so with several
            // failures the last one processed is kept.
            equationEvaluationFailureOccurred = true;  // used to report a secondary solver message

            var faultyEquationNumber = ex.EquationNumber; // we use this to count the number below and get the one with the problem
            var faultyEquationName = ex.EquationName;

            if (equationsThatFailedEvaluation == null) { equationsThatFailedEvaluation = new Dictionary<int, string>(); }
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;

            sb.AppendLine("The model could not solve because the following equation could not be evaluated:");
            sb.AppendLine();
            sb.Append(ex.LongMessage);
            this.ModelErrorMessage = pooledStringBuilder.ToStringAndFree().TrimEnd();

            var errorMessage = $"Convergence failed because of problem in equation: {faultyEquationName}";

            // This statement is to report the error in the last leg
            var detailedErrorMessage = ex.Summary;
            // Every equation in the block gets a message: the one whose global number matches the
            // exception receives its summary, all others the general convergence text. The
            // dictionary is created once and reused until InitializeErrorMessages clears it.
            for (var i = 0; i < equationSet.Equations.Count; i++)
            {
                if (equationSet.Equations[i] == faultyEquationNumber)
                {
                    equationsThatFailedEvaluation[i] = detailedErrorMessage;
                }
                else
                {
                    equationsThatFailedEvaluation[i] = errorMessage;
                }
            }
        }

        /// <summary>
        /// This method updates the SolverStats object with what is happening in the solver
        /// </summary>
        public void UpdateSolverStats()
        {
            // Tick counts are copied only while profiling; otherwise the statistics keep their
            // earlier values.
            if (profile)
            {
                solverStats.SolverSolveTicks = SolveStopwatch.ElapsedTicks;
                solverStats.LinearAlgebraTicks = LinearAlgebraStopwatch.ElapsedTicks;
                solverStats.NewtonStepTicks = NewtonStepStopwatch.ElapsedTicks;
                solverStats.CalcResidTicks = CalcResidTimeStopwatch.ElapsedTicks;
                solverStats.CauchyTicks = CauchyStopwatch.ElapsedTicks;
            }
            solverStats.DerivativeCheckWarning = false;
            solverStats.DerivativeCheckWarning = diagnosticLevel > 3;
        }

        /// <inheritdoc />
        /// <summary>
        /// Returns a string that represents the type and size of simulation within the equation solver.
        /// </summary>
        /// <returns> A string that displays the type of Equation Solver and the number of equations in the system.</returns>
        public override string ToString()
        {
            return SolverUtils.TypeAndSizeReport(this);
        }

        public void Dispose()
        {
            // Finalization is suppressed because the linear solver has already been disposed.
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The linear solver is disposed only on an explicit Dispose; the finalizer path does
            // nothing.
            if (disposing)
            {
                ((IDisposable)ls)?.Dispose();
            }
        }

        ~EquationSolver()
        {
            Dispose(false);
        }

        #endregion

        #region Sensitivity Analysis
        /// <summary>
        /// Builds the right-hand side from the negated chain-rule term of each equation,
        /// back-solves with the linear solver's current state, optionally cross-checks against a
        /// fresh Jacobian, and stores each result on sa under the variable that GetVariableIndex
        /// maps to its index.
        /// </summary>
        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            // Equation states C^T dZ/dU = dF/dU^T Z = dZ/dX

            // C^Tdx/dp = dZ/dX
            var b = new double[Size()];
            for (var i = 0; i < Size(); i++)
            {
                b[i] = - equationSet.ChainRuleSensitivity(i, sa.GetSensitivityAnalysisResult);
            }

            // Loaded without a new evaluation, so BackSolve uses whatever matrix the last
            // evaluation loaded; this is meant to follow a Solve.
            ls.SetB(b);
            using (LogUtilities.DiagSolver.RunStopwatch(DefaultMaximumUphillIterations))
            {
                ls.BackSolve();
            }

            var results = ls.GetXVector();
            if (checkSensitivity == 1)
            {
                // The check returns null when it cannot run, so the first results are kept then.
                results = CheckSensitivityWithUpdatedJacobian(sa, results, b) ?? results;
            }

            foreach (var kvp in equationSet.GetVariableIndex())
            {
                var variable = kvp.Key;
                var i = kvp.Value;
                sa.SetSensitivityAnalysisResult(variable, results[i]);
            }
        }
		
        /// <summary>
        /// Recalculates the Jacobian and compares the sensitivities calculated both ways, and logs differences if any.
        /// </summary>
        /// <param name="sa"></param>
        /// <param name="results"></param>
        /// <param name="dfdZ"></param>
        /// <returns></returns>
        private double[] CheckSensitivityWithUpdatedJacobian(SensitivityAnalysis sa, double[] results, double[] dfdZ)
        {
            //Compared sensitivities obtained by solving chain rule matrix equation with modified Jacobian
            //to sensitivities obtained by first solving with the modified Jacobian.

            if (checkSensitivity == 0)
                return (null);

            // Copies the first results, evaluates residuals and derivatives afresh at the current
            // point, then solves with the same kind of right-hand side.
            var numberOfRows = Size();
            var xvalues = results.ToArray();
            var b = new double[numberOfRows];
            CalcResid(calculateDerivatives: true);
            for (var i = 0; i < numberOfRows; i++)
            {
                b[i] = - equationSet.ChainRuleSensitivity(i, sa.GetSensitivityAnalysisResult);
            }

            // Loaded after CalcResid because that evaluation loads the residuals into the linear
            // system and would otherwise replace this vector.
            ls.SetB(b);
            bool isSuccessful;
            using (LogUtilities.DiagSolver.RunStopwatch(DefaultMaximumUphillIterations))
            {
                isSuccessful = ls.Solve();
            }

            var results2 = ls.GetXVector().ToArray();
            if (!isSuccessful)
            {
                LogUtilities.WriteLine("Linear Algebra Failed in EquationSolver.CalculateSensitivity. CheckSensitivity results not available");
                return (null);
            } // end solve failure

            var delta = new double[numberOfRows];
            for (var i = 0; i < numberOfRows; i++)
            {
                delta[i] = Math.Abs(xvalues[i] - results2[i]);
            }

            var compResult = SimSciMath.L2Norm(delta);
            LogUtilities.WriteLine($"Block {BlockId,-4} of size {numberOfRows,-4} has sensitivity Norm Diff = {compResult:G4}");

            // Per-variable lines appear only when the L2 norm of the differences exceeds 0.1. A
            // line is shown when the difference exceeds 1e-2 and 1e-5 and the relative difference
            // exceeds 1e-2, or when the sign flipped with a relative difference above 1e-5.
            // Example: 2.0 against 1.5 gives 0.5 and 25%, so it is shown.
            if (compResult > 0.1)
            {
                for (var i = 0; i < numberOfRows; i++)
                {
                    var diffValue = delta[i];
                    // When both results are 0 this ratio is NaN, every comparison with it is
                    // false, and the line is not shown.
                    var perValue = diffValue / Math.Max(Math.Abs(xvalues[i]), Math.Abs(results2[i]));
                    var signFlipped = Math.Sign(xvalues[i]) != Math.Sign(results2[i]);
                    var show = (diffValue > 1e-5 && perValue > 1e-2 && diffValue > 1e-2) ||
                               (perValue > 1e-5 && signFlipped);
                    if (show)
                    {
                        var note = (signFlipped) ? "*** Sign Changed" : string.Empty;
                        var variableName = equationSet.GetVariableName(i);
                        LogUtilities.WriteLine($"      {variableName,-30}  {xvalues[i],-10:G3}  {results2[i],-10:G3}  (diff: {diffValue,-8:G3} = {100 * perValue,-6:G4}%). dFdZ = {dfdZ[i],-10:G3}  {b[i],-10:G3} {note}");
                    }
                }
            }

            return (results2);
        }
        #endregion

        #region Determinant Check

        // We also want to check that the  Determinant of any BadlyConditioned matrices does not change signs during solution progress
        private void CheckDeterminantInfo(int iteration)
        {
            // We are only called after a successful solve with all unfactored entries
            if (iteration > 1)
            {
                // From the second iteration on, the current readings move into the previous ones
                // before new ones are read, so each comparison is between consecutive checked
                // factorizations.
                DetInfoCalc.DetMainPrevious = DetInfoCalc.DetMainCurrent;
                DetInfoCalc.DetFactorPrevious = DetInfoCalc.DetFactorCurrent;
                DetInfoCalc.MaxAbsoluteDiagonalPrevious = DetInfoCalc.MaxAbsoluteDiagonalCurrent;
                DetInfoCalc.MinAbsoluteDiagonalPrevious = DetInfoCalc.MinAbsoluteDiagonalCurrent;
                DetInfoCalc.SetValuesPrevious(DetInfoCalc.GetValuesCurrent());
            }

            ls.GetDetInfo(out int exponent, out double mantissa, out int xnmbDet,
                out double maxDiag, out double minDiag);

            DetInfoCalc.DetMainCurrent = mantissa * exponent;
            DetInfoCalc.DetFactorCurrent = xnmbDet;
            DetInfoCalc.MaxAbsoluteDiagonalCurrent = maxDiag;
            DetInfoCalc.MinAbsoluteDiagonalCurrent = minDiag;
            // Stores the accepted point at which this factorization was checked.
            DetInfoCalc.SetValuesCurrent(values);

            // A product of zero or less counts as a sign change, so a zero determinant also
            // counts; e.g. 2.0 then -0.5 gives -1.0.
            if (iteration > 1 && DetInfoCalc.DetMainPrevious * DetInfoCalc.DetMainCurrent <= 0)
            {
                detSignChanged = true;
                numberOfSignChanged++;
            }
        }

        #endregion

        public IEnumerable<ISolver> GetSolversRecursive()
        {
            // A single solver is the only member of its own sequence.
            yield return this;
        }

        #region Object Fields

        private readonly ISolverStatistics solverStats;
        /// <summary>
        /// Number of equations and of variables; fixed at construction and sizes every working
        /// array.
        /// </summary>
        private readonly int solveSize;

        /// <summary>
        /// Set per variable by FormBoundedStep: false when the variable was already at the bound it
        /// stepped toward, so its step was not scaled.
        /// </summary>
        private readonly bool[] boundScaled;

        /// <summary>
        /// Current step, written by ComputeNewtonStep or ComputeNormalizedCauchyStep and scaled by
        /// FormBoundedStep; IsConverged and the history read it.
        /// </summary>
        private readonly double[] delX;

        /// <summary>
        /// Lower bounds, read once in the constructor.
        /// </summary>
        private readonly double[] lb;

        /// <summary>
        /// Residuals divided by their scale factors, filled by CalcResid.
        /// </summary>
        private readonly double[] resids;

        /// <summary>
        /// Trial point built by ApplyStep and PerformRandomStep and copied into values when
        /// accepted.
        /// </summary>
        private readonly double[] testValues;

        /// <summary>
        /// Upper bounds, read once in the constructor.
        /// </summary>
        private readonly double[] ub;

        private readonly ILinearSolver ls;

        /// <summary>
        /// Accepted point; replaced only when a step is accepted, a random move is taken or a
        /// snapshot is restored.
        /// </summary>
        private readonly double[] values;

        /// <summary>
        /// Set by SetSolverParameters only for blocks with more than one equation; guards every
        /// stopwatch start and stop.
        /// </summary>
        private bool profile;
        private Stopwatch solveStopwatch;
        private Stopwatch linearAlgebraStopwatch;
        private Stopwatch cauchyStopwatch;
        private Stopwatch calcResidTimeStopwatch;
        private Stopwatch newtonStepStopwatch;

        /// <summary>
        /// Shared with the statistics object passed to the constructor; cleared at the start of
        /// every Solve.
        /// </summary>
        private readonly IIterationHistoryCollection iterationHistoryCollection;

        #endregion

        #region DiagnosticsVariableForSolverFailureDiagnosis

        /// <summary>
        /// Bound messages keyed by local variable index, filled during failure diagnosis and
        /// cleared by InitializeErrorMessages.
        /// </summary>
        private readonly Dictionary<int, string> diagnosticBoundsDictionary = new Dictionary<int, string>();

        /// <summary>
        /// Null until the first evaluation failure; keyed by local equation index.
        /// </summary>
        private Dictionary<int, string> equationsThatFailedEvaluation;

        private StringBuilder solverLogStep;
        private StringBuilder solverLog;
        private int[] variableBehavior;
        private int[] residualBehavior;
        private double[] oldVars;
        private double[] oldResiduals;

        /// <summary>
        /// This is the fraction of the Newton step to take.
        /// </summary>
        private double stepFraction;

        /// <summary>
        /// LU back solve counter.
        /// </summary>
        private int backSolves;

        /// <summary> Fraction due to bounds </summary>
        private double boundFraction;

        /// <summary> At least one bound tripped during calculations </summary>
        private bool boundsActive;

        /// <summary> Diagnostics level where 0 is default and higher reports more messages </summary>
        private int diagnosticLevel;

        /// <summary> Creep value after a multi-variable activation. </summary>
        private double boundCreep;

        /// <summary> How many iterations in this run was the cauchy step used.</summary>
        private int cauchyIterations;

        /// <summary>
        /// LU System counter.
        /// </summary>
        private int luSolves;

        /// <summary>Counter for number of line search calls per iteration</summary>
        private int lineSearchCallsThisIteration;

        /// <summary> Maximum allowed cutbacks in line search. </summary>
        private int maximumLinesearchCutbacks;

        /// <summary> (Default .95).  LineSearch terminates if its search returns a step in direction time improvement less than this requirement </summary>
        private double minimumLinesearchImprovement;

        /// <summary>
        /// needs calcResid.
        /// </summary>
        private bool needJacobian;

        /// <summary>
        /// Needs calcResid.
        /// </summary>
        private bool needResiduals;

        /// <summary>
        /// Previous error.
        /// </summary>
        private double previousError;

        /// <summary>
        /// Count Of the variable moves to list in the solver output messages.
        /// </summary>
        private int variableResidualMovesToReport;

        /// <summary>
        /// Set at the start of each Solve; chooses the Jacobian reuse helper and is passed to
        /// IsStuckAtBounds.
        /// </summary>
        private bool isDynamicMode;  // Allows re-initializing the sparse algorithm if true
        /// <summary>
        /// Random moves taken in the current Solve; SolveIter allows two.
        /// </summary>
        private int tryRandomTwice;

        /// <summary>
        /// Options for solver iteration methods
        /// </summary>
        private int solverTaskOrdering;

        /// <summary>
        /// Sensitivity flag for checking whether jacobian is correctly updated.
        /// </summary>
        private int checkSensitivity;

        /// <summary>
        /// This flag is set to true if the liner solver reports failure.
        /// </summary>
        private bool linearSolverReportedFailure;

        /// <summary>
        /// This flag is set to true if the LineSearch reports failure.
        /// </summary>
        private bool lineSearchReportedFailure;
        /// <summary>
        /// Set by ProcessEvaluationFailure and by the AggregateException handler in Solve; only
        /// InitializeErrorMessages clears it.
        /// </summary>
        private bool equationEvaluationFailureOccurred;
        /// <summary>
        /// State saved by SaveSnapshot at the start of an uphill excursion and put back by
        /// RestoreSnapshot.
        /// </summary>
        private double[] snapShotVariables;
        private double[] snapShotDelX;
        private double snapShotPreviousError;
        private double snapShotBoundFraction;
        private double snapShotStepFraction;

        #endregion

        #region SolverParameters

        /// <summary>
        /// Passed to both Jacobian reuse helpers; ReSolve sets it for its retry and restores it
        /// afterwards.
        /// </summary>
        private bool suppressReuseJacobian;

        /// <summary>
        /// When set, SolveIter goes straight from a failed Newton step to the Cauchy step.
        /// </summary>
        private bool suppressRandomStep;

        /// <summary>
        /// Passed to each SolverIterationData entry as it is created.
        /// </summary>
        private int logFullIterationHistory;

        /// <summary> Smallest fraction of the step taken when a bound limits the step. </summary>
        private double minimumBoundStep;

        /// <summary>
        /// For limiting the evaluation output in the residual trace.
        /// </summary>
        private double showLargestJacobianValue;

        /// <summary> Whether to populate error strings extensively. </summary>
        private bool useExtendedErrorMessages;

        /// <summary>
        /// Block Id to trace in the bound step report.
        /// </summary>
        private BlockId traceBlock;

        /// <summary> How many iterations do we say something about a bound </summary>
        private int boundStepReportIterations;

        /// <summary> An attempt to stop a solve that is running </summary>
        private bool stopSolve;

        /// <summary> Whether determinant information is checked after each factorization </summary>
        private int showDeterminantInfo;
        #endregion
        #region CheckDeterminantInfo

        /// <summary>
        /// Reset in Solve and incremented by CheckDeterminantInfo.
        /// </summary>
        private int numberOfSignChanged;

        /// <summary>
        /// Set by CheckDeterminantInfo and cleared once the next history entry has taken the
        /// readings.
        /// </summary>
        private bool detSignChanged;

        /// <summary>
        /// Public and mutable; holds the current and previous determinant readings and the values
        /// at each check.
        /// </summary>
        public DeterminantInfo DetInfoCalc;

        #endregion
        #region Uphill
        /// <summary>
        /// Per-Solve limit on uphill excursions; ReSolve temporarily sets it to 100.
        /// </summary>
        private int maximumUphillCycles;
        /// <summary>
        /// Reset in Solve and incremented at each excursion attempt that passes the cap.
        /// </summary>
        private int uphillCyclesCount;
        #endregion
        #region FailFast
        /// <summary>
        /// Read by SetFailFast when it asks SolverUtils.RecommendFailFast for a recommendation.
        /// </summary>
        private int failFastBlockSize;
        /// <summary>
        /// Updated by reference in the steady-state reuse decision and not reset by Solve, so it
        /// carries over between solves.
        /// </summary>
        private bool isBigSlowBlock;
        /// <summary>
        /// Updated by reference by both reuse helpers and not reset by Solve.
        /// </summary>
        private int consecutiveJacobianReuseCount;

        #endregion
    }
}
