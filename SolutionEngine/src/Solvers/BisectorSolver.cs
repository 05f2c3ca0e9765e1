/*
 * Solves a block of one equation in one variable by bisection. PreSolve evaluates the residual at
 * a few candidate points: the current range ends, the variable's bounds and the value held at
 * construction. Through Bracket it keeps a pair whose residuals differ in sign. Solve then halves
 * that range until both the residual and the half-width are within tolerance, or until 75 passes
 * are spent. Every residual evaluation first writes the trial value into the equation system, so
 * the variable is left at the last point tried. Three status flags set by PreSolve and Solve
 * choose the error messages, and an optional StringBuilder records each iteration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Exceptions;
using SolutionEngine.SolutionEngine;
using SolverException = SolutionEngine.Exceptions.SolverException;

namespace SolutionEngine.Solvers
{
    public partial class BisectorSolver : ISolver, ISolverDiagnostics
    {
        /// <summary>
        /// Each pass halves the range, so after all 75 passes the range is 1/2^75 of its starting
        /// width.
        /// </summary>
        private const int MaxBisectorIterations = 75;
        /// <summary>
        /// Each instance keeps its own tolerances; the constructor sets them to the default.
        /// </summary>
        private double solverTol;
        /// <summary>
        /// Relative step tolerance used by IsConverged; SetSolverParameters or
        /// ChangeSolverParameter can replace both tolerances.
        /// </summary>
        private double variableTol;
        private const double DefaultTolerance = 1.0E-06;

        /// <summary>
        /// The format strings are static and are set by the most recent constructor: shorter
        /// widths and G4 under unit tests, G20 otherwise.
        /// </summary>
        private static string IterationLogFormat;     // {0,-2} {1,-25} {2,-25} {3,-25}";
        private static string doubleFormat;          // "G20";

        /// <summary>
        /// Current bracket: it starts at the constructor bounds, which are infinite by default, and
        /// PreSolve replaces it, setting both ends to infinity again when bracketing fails.
        /// </summary>
        private double minX;
        private double maxX;
        private readonly IEquationSystem equationSet;

        // Status
        private bool equationEvaluationFailureOccurred;
        /// <summary>
        /// The error-message methods check these three flags in this order, so a bracketing failure
        /// hides the other two.
        /// </summary>
        private bool failedToBracketSolution;
        private bool failedOnIterations;

        private readonly IIterationHistoryCollection iterationHistoryCollection;
        /// <summary>
        /// Null unless logIterations was true; every logging path checks for null and then does
        /// nothing.
        /// </summary>
        private readonly StringBuilder iterationLog;
        /// <summary>
        /// Variable value at construction; it is always one of the bracketing candidates.
        /// </summary>
        private readonly double startingGuess;
        /// <summary>
        /// Built once in the constructor; it evaluates the single residual with the arguments that
        /// the equation's kind needs.
        /// </summary>
        private readonly Func<double> calculateResidualFunc;

        public int IterationCount { get; private set; }


        public string GetMessageForIterationHistory() { return String.Empty; }

        #region Constructor
        public BisectorSolver(
            IEquationSystem equationSet,
            IIterationHistoryCollection iterationHistory,
            bool logIterations = false,
            double lowerBound = Double.NegativeInfinity, double upperBound = Double.PositiveInfinity)
        {
            // The solver handles exactly one equation and one variable, so local index 0 is used
            // throughout.
            AssertUtilities.AreEqual(1, equationSet.Size);

            if (EnvironmentContext.IsUnitTesting)
            {
                IterationLogFormat = "   {0,-2} {1,-12} {2,-12} {3,-12}";
                doubleFormat = "G4";

            }
            else
            {
                IterationLogFormat = "   {0,-2} {1,-25} {2,-25} {3,-25}";
                doubleFormat = "G20";
            }
            CanReSolve = false;

            solverTol = DefaultTolerance;
            variableTol = DefaultTolerance;

            this.equationSet = equationSet;
            this.iterationHistoryCollection = iterationHistory;
            this.minX = lowerBound;
            this.maxX = upperBound;
            // Read before any residual evaluation changes the variable.
            this.startingGuess = equationSet.GetValue(0);

            if (logIterations)
            {
                this.iterationLog = new StringBuilder();
            }

            var eqn = equationSet.GetSolnEquation(0);
            var globalEquationIndex = eqn.Index;
            var incidenceLength = eqn.Incidence.Length;
            // One-element buffer shared by every call of the residual closure.
            double[] jacobianValues = new double[1];

            // An equation with its own residual delegate is evaluated with the stored variable
            // indexes and valid destinations, passing -1 for the external equation index. An
            // equation without one is evaluated through its parent equation set and its equation
            // index instead.
            if (eqn.Residual != null)
            {
                var variableIndexesForThisEquation = equationSet.GetStoredVariableIndexesForThisEquation(globalEquationIndex);
                var validDestinations = equationSet.CreateValidDestinations(0, eqn.Derivative);
                var residFunc = eqn.Residual.Func;

                this.calculateResidualFunc = () => equationSet.CalculateResidual(0, globalEquationIndex, -1,
                    variableIndexesForThisEquation, residFunc, validDestinations, null, incidenceLength, jacobianValues);
            }
            else
            {
                var parentEquation = eqn.ParentEquationSet;
                var equationIndex = eqn.EquationIndex;
                this.calculateResidualFunc = () => equationSet.CalculateResidual(0, globalEquationIndex, equationIndex,
                    null, null, null, parentEquation, incidenceLength, jacobianValues);
            }
        }

        /// <summary>
        /// Evaluates the residual at both range ends and at the starting guess. Because Resid
        /// writes each point into the variable, the variable holds the starting guess afterwards.
        /// </summary>
        public string BracketReport()
        {
            var pool = PooledStringBuilder.GetInstance();
            var sb = pool.Builder;

            sb.AppendLine("Bracket report for:  {0}".FormatWith(equationSet.GetEquationFormula(0)));
            var status = (failedToBracketSolution ? "Failed"  : "Succeeded");
            sb.AppendLine("Attempt to bracket the solution: " + status);
            sb.AppendLine("     Min   = {0}.    f(Min)   = {1}".FormatWith(minX, Resid(minX)));
            sb.AppendLine("     Max   = {0}.    f(Max)   = {1}".FormatWith(maxX, Resid(maxX)));
            sb.AppendLine("     Guess = {0}.    f(Guess) = {1}".FormatWith(startingGuess, Resid(startingGuess)));
            return pool.ToStringAndFree();
        }

        #endregion

        #region Bracket

        /// <summary>
        /// Picks one candidate with a negative residual and one with a nonnegative residual, each
        /// as close to zero as possible, and returns them in ascending order. Infinite, NaN and
        /// very large candidates (magnitude 1e12 or more) are skipped, as are points whose
        /// evaluation throws EquationException or gives NaN. For example, candidates 0 and 10 with
        /// residuals -3 and 5 give minX 0 and maxX 10. If all residuals share one sign, the range
        /// is set to both infinities and false is returned.
        /// </summary>
        public static bool Bracket(Func<double, double> ResidFunc, IEnumerable<double> candidates, out double minX, out double maxX)
        {
            // Both point holders start at positive infinity, which the check after the loop reads
            // as no point of that sign found.
            var minRes = Double.PositiveInfinity;
            var maxRes = Double.NegativeInfinity;
            var newMin = Double.PositiveInfinity;
            var newMax = Double.PositiveInfinity;

            foreach (var candidate in candidates.Where(c => !c.IsInfinityOrNan() && Math.Abs(c) < 1e12))
            {
                double resid;

                try
                {
                    resid = ResidFunc(candidate);
                }
                catch (EquationException)
                {
                    continue;
                }

                if (Double.IsNaN(resid)) continue;

                // newMax holds the best negative-residual point: among negatives the largest
                // residual wins, and on a tie the later candidate replaces the earlier one.
                if (resid < 0)
                {
                    if (resid >= maxRes)
                    {
                        newMax = candidate;
                        maxRes = resid;
                    }
                }
                else if (resid >= 0)
                {
                    // A zero residual counts on this side; among nonnegative residuals the
                    // smallest wins, and ties keep the earlier candidate.
                    if (resid < minRes)
                    {
                        newMin = candidate;
                        minRes = resid;
                    }
                }
                else
                {
                    newMin = candidate;
                    minRes = resid;
                }
            }

            if (Double.IsInfinity(newMax) || Double.IsInfinity(newMin))
            {
                minX = Double.NegativeInfinity;
                maxX = Double.PositiveInfinity;
                return false;
            }

            // newMin and newMax are named after residual signs, not positions, so they are put in
            // order here; either point may lie on either side.
            minX = Math.Min(newMax, newMin);
            maxX = Math.Max(newMax, newMin);
            return true;
        }

        #endregion

        /// <summary>
        /// Sets the variable, runs the system's pre-residual step and evaluates, so every call
        /// changes the equation system's state.
        /// </summary>
        private double Resid(double x)
        {
            this.equationSet.SetValue(0, x);
            this.equationSet.PreResidual(false);
            return this.calculateResidualFunc();
        }
        #region IterationLog

        private void AddToIterationLog(string message)
        {
            this.iterationLog?.AppendLine(message);
        }
        

        /// <summary>
        /// High bandwidth method called once for every iteration of the bisector solve.
        /// </summary>
        /// <param name="resid"></param>
        /// <param name="variableValue"></param>
        /// <param name="deltaVariable"></param>
        private void AddToIterationLog(double resid, double variableValue, double deltaVariable)
        {
            // Returns at once when logging is off, before any formatting work.
            if (this.iterationLog == null) return;

            // A header row is written just before the first iteration's row.
            if (IterationCount == 0)  
                AddToIterationLog(IterationLogFormat.FormatWith("#","Resid", "Variable", "Change"));

            // We need to rebuild the iteration only for the Web, not for unit test.
            // Unit test needs more exacting results in conversions to string.
            this.iterationLog.AppendLine(IterationLogFormat.FormatWith(IterationCount,
                                                                        resid.ToString(doubleFormat, CultureInfo.InvariantCulture),
                                                                        variableValue.ToString(doubleFormat, CultureInfo.InvariantCulture),
                                                                        deltaVariable.ToString(doubleFormat, CultureInfo.InvariantCulture)));
        }

       
        #endregion

        /// <summary>
        /// Check convergence.
        /// </summary>
        private bool IsConverged(double resid, double x, double deltaX)
        {
            // Logs before testing, so every iteration appears whether or not it converged.
            // Convergence needs both |resid| <= solverTol and a half-width below variableTol *
            // (|x| + 1). With the default 1e-6 and x = 100 that bound is 1.01e-4; near x = 0 it is
            // about 1e-6.
            this.AddToIterationLog(resid, x, deltaX);

            // Check convergence criterion
            if (Math.Abs(resid) > solverTol)
                return false;

            // epsilon move only is used to measure convergence
            if (Math.Abs(deltaX) < (variableTol * (Math.Abs(x) + 1)))
                return true;

            // A small residual with a still-wide range is not yet accepted.
            return false;
        }

        #region Main

        public bool Solve(bool dynamicMode = false)
        {
            // Only this flag is reset here. The other two are reset by PreSolve, which is expected
            // to run first and replace the infinite default range with a finite bracket; with both
            // ends infinite, the first midpoint would be NaN.
            this.failedOnIterations = false;

            // Copies kept only for the failure message, since the loop narrows xmin and xmax.
            double startingRangeMin = this.minX;
            double startingRangeMax = this.maxX;


            double xmin = this.minX;
            double xmax = this.maxX;

            // Maintain a rolling backup of the latest xmid
            var xmid = (xmin + xmax) * 0.5;

            this.AddToIterationLog("Block " + this.GetId() + ": Begin bisector solve. Bracketed Range = " + 
                this.minX.ToString(doubleFormat, CultureInfo.InvariantCulture) +
                "  -->  " + this.maxX.ToString(doubleFormat, CultureInfo.InvariantCulture));

            // Stays false until the loop converges, so an exception or an exhausted loop leaves
            // the block marked unsolved.
            this.iterationHistoryCollection.Solved = false;

            try
            {
                this.IterationCount = 0;

                // Each pass evaluates at xmin and at the midpoint. When both residuals share a
                // sign, the root lies in the upper half and xmin moves up; otherwise xmax moves
                // down. For example, with range 0..10, f(0) = -3 and f(5) = -1, the next range is
                // 5..10 and the logged deltaX is 5.
                while ( this.IterationCount < MaxBisectorIterations)
                {
                    // Evaluate the minimum point of the bracket range
                    var resMin = this.Resid(xmin);

                    // Calculate middle point  xmid
                    xmid = (xmin + xmax) * 0.5;
                    // This is the last evaluation in a pass, so after it the variable holds xmid.
                    var resMid = this.Resid(xmid);

                    // determine test parameters:
                    var deltaX = (xmax - xmin) * 0.5;

                    // Update the range for next iteration: The left hand side of the bracket, or the right hand side of the bracket
                    if (resMid * resMin > 0)
                        xmin = xmid;
                    else
                        xmax = xmid;

                    // and log the iteration.
                    if (this.IsConverged(resMid, xmid, deltaX))
                    {
                        // Converged: the variable already holds xmid from the last evaluation.
                        iterationHistoryCollection.Solved = true;
                        return true;
                    }

                    // Counts completed passes; the first logged row has IterationCount 0, which
                    // triggers the header.
                    ++this.IterationCount; //increment the outer loop counter
                }
            }
            catch (EquationException ex)
            {
                // xmid is the latest midpoint computed; if evaluating xmin failed, it is the
                // previous pass's midpoint, or the initial one.
                this.AddToIterationLog(StringUtilities.FormatWith(
        "Exception evaluating the function at {0}", xmid));

                // Sets the flag read by the error-message methods, then rethrows as a
                // SolverException carrying the block id and iteration history.
                this.equationEvaluationFailureOccurred = true;
                throw new SolverException(string.Empty, ex, "Solver1x1", 
                    this.equationSet.BlockId, this.iterationHistoryCollection);
            }
            // Reached only after MaxBisectorIterations passes without convergence; the variable is
            // left at the last midpoint.
            LogUtilities.WriteLine($"Block {GetId()}: BisectorSolver failed. Starting range: {startingRangeMin} --> {startingRangeMax}. At iteration {this.IterationCount}");
            this.failedOnIterations = true;
            return false;
        }
        #endregion

        #region ISolver implementation

        /// <summary>
        /// If you need to ask to Resolve again without changing the model.
        /// </summary>
        public bool CanReSolve { get; set; }

        // Do nothing for this particular implementation of ISolver.
        public void SetFailFast(bool value)
        {
        }

        /// <summary>
        /// Does nothing for 1x1 bisector.
        /// </summary>
        public bool ReSolve(bool isDynamics)
        {
            return false;
        }

        public void StopSolve()
        {
        }


        public void ResetStopSolve() { }

        public void SetValues(double[] values)
        {
            this.equationSet.SetValues(values, null);
        }

        public double[] GetValuesAsCopy()
        {
            // Always one element, since Size is fixed at 1.
            var memory = new double[this.Size()];
            this.equationSet.GetValues(memory, null);
            return memory;
        }

        public IReadOnlyList<int> GetVariableOrdering()
        {
            return  this.equationSet.GetVariableOrdering();
        }
        
        public int Size()
        {
            return 1;
        }

        public void SetVariableValue(int globalIndex, double value)
        {
            // Writes by global index into the system's full variable vector, not into the
            // block-local slot 0.
            this.equationSet.AllVariableValues[globalIndex] = value;
        }

        public double GetVariableValue(int globalIndex)
        {
            return this.equationSet.AllVariableValues[globalIndex];
        }

        public void SetSolverParameters(SolverParameters solverParameters)
        {
            // Null or empty parameters keep the current tolerances.
            if (solverParameters == null || solverParameters.IsEmpty())
                return;

            solverTol = solverParameters.GetSolverParameterValue("SolverTolerance", DefaultTolerance, 0d);
            variableTol = solverParameters.GetSolverParameterValue("VariableTolerance", DefaultTolerance, 0d);
        }

        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            switch (parameter)
            {
                case SolverParams.SolverTolerance:
                    // Non-positive values fall back to the default; any other parameter is
                    // ignored.
                    solverTol = value <= 0 ? DefaultTolerance : value;
                    break;
                case SolverParams.VariableTolerance:
                    variableTol = value <= 0 ? DefaultTolerance : value;
                    break;
            }
        }
        
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            // Clears the status of any earlier attempt before bracketing again.
            this.equationEvaluationFailureOccurred = false;

            double lb, ub;
            this.equationSet.GetBound(0, out lb, out ub);

            // The previous range ends are candidates too, so a repeated PreSolve can keep an
            // earlier bracket; Bracket filters out infinite ones.
            var candidates = new List<double> {this.minX, this.maxX, lb, ub, this.startingGuess};

            this.failedToBracketSolution = false;
            // Writes straight into the range fields, so a failure leaves them infinite; the
            // candidate evaluations also leave the variable at the last point tried.
            if (!Bracket(this.Resid, candidates, out this.minX, out this.maxX))
            {
                this.failedToBracketSolution = true;
                this.AddToIterationLog("Block " + this.GetId() + ": Bisector exited because min and max values of variable do not bracket a solution.");
                return false;
            }
           
            return true;
        }

        public string GetId()
        {
            return this.equationSet.BlockId.ToString();
        }

        // Returns message describing condition of the block (i.e., 'Failed to find solution')
        public string ModelErrorMessage
        {
            get { return this.GetEquationErrorMessage(0); }  // For 1x1, these two messages never differ.
        }

        public bool HasVariableBound(int localVariableIndex)
        {
            return false;
        }

        /// <summary>
        /// GetVariableErrorMessage, v3.4.  Previous version used to throw an exception.
        /// For a 1x1 this GetVariable() is same as GetEquation(). 
        /// </summary>
        /// <param name="localVariableIndex"></param>
        /// <returns></returns>
        public string GetVariableErrorMessage(int localVariableIndex)
        {
            if (this.failedToBracketSolution)
                return "This variable is unsolved because guesses failed to bracket solution.";

            // The value reported is whatever the variable last held, which is the last point
            // evaluated.
            if (this.equationEvaluationFailureOccurred)
                return "This variable is unsolved because the function could not be evaluated at " + this.equationSet.GetValue(0).ToString(CultureInfo.InvariantCulture);

            if (this.failedOnIterations)
                return "This variable is unsolved because there may be singularity near " + this.equationSet.GetValue(0).ToString(CultureInfo.InvariantCulture);

            return String.Empty;
        }

        /// <summary>
        /// GetEquationErrorMessage, v3.4.  Previous version used to throw an exception.
        /// For a 1x1 this GetVariable() is same as GetEquation(). 
        /// </summary>
        /// <param name="localEquationIndex"></param>
        /// <returns></returns>
        public string GetEquationErrorMessage(int localEquationIndex)
        {
            if (this.failedToBracketSolution) 
                return  "Failed to bracket solution.";

            if (this.equationEvaluationFailureOccurred)
                return "This equation could not be evaluated at " + this.equationSet.GetValue(0).ToString(CultureInfo.InvariantCulture);

            if (this.failedOnIterations)
                return "Solution could not be found. Possibly caused by a singularity near " + this.equationSet.GetValue(0).ToString(CultureInfo.InvariantCulture);

            return String.Empty;
        }

        /// <summary>
        /// No need to initialize for a only 1x1.
        /// </summary>
        public void InitializeErrorMessages()
        {
        }
        #endregion

        public string IterationSummary()
        {
            // Empty when logging was not requested in the constructor.
            return this.iterationLog == null ? string.Empty : this.iterationLog.ToString();
        }

        public override string ToString()
        {
            return global::SolutionEngine.SolutionEngine.SolverUtils.TypeAndSizeReport(this);
        }
        public string Summary()
        {
            var pool = PooledStringBuilder.GetInstance();
            var sb = pool.Builder;

            sb.AppendLine("BisectorSolver for equation: " + this.equationSet.GetEquationFormula(0));


            string iterationText = IterationSummary();
            if (!iterationText.IsNullOrEmpty())
            {
                sb.AppendLine("Iteration Summary:");
                sb.AppendLine(iterationText);
            }
            
            sb.AppendLine("Variable Message       = " + this.GetVariableErrorMessage(0));
            sb.AppendLine("Equation Message       = " + this.GetEquationErrorMessage(0));
            sb.AppendLine("Model Error Message:   = " + this.ModelErrorMessage);
            sb.AppendLine("failedToBracketSolution           = " + this.failedToBracketSolution.ToString());
            sb.AppendLine("equationEvaluationFailureOccurred = " + this.equationEvaluationFailureOccurred.ToString());
            sb.AppendLine("failedOnIterations                = " + this.failedOnIterations.ToString());
            sb.AppendLine("HasVariableBound()                = " + this.HasVariableBound(0).ToString());

            return pool.ToStringAndFree();
        }

      
        public IEnumerable<ISolver> GetSolversRecursive()
        {
            yield return this;
        }
    
        #region ISolver members without an effect here

        /// <summary>
        /// This solver has no fail fast mode (see SetFailFast).
        /// </summary>
        public bool GetFailFast() => false;

        public int GetNumberOfSignChanged() => 0;

        public void SetDiagnosticLevel(int value)
        {
            equationSet.SetDiagnosticLevel(value);
        }

        public void SetShowDeterminantInfo(int showDeterminantInfo)
        {
            // There is no Jacobian factorization, so there is no determinant to show.
        }

        public void UpdateSolverStats()
        {
            // The iteration history is the only statistic kept; it is filled during Solve.
        }

        public void Dispose()
        {
            // Holds no linear solver or other disposable resource.
        }

        #endregion

        /// <summary>
        /// The bisector only runs inside Solver1X1, which calculates the sensitivity of its
        /// block from the Jacobian of its last step.
        /// </summary>
        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            throw new NotSupportedException("Sensitivity is calculated by the Solver1X1 that uses this bisector");
        }
}
}
