/*
 * Solves one equation in one unknown held by an IEquationSystem. It first runs a Newton iteration
 * and, if that fails, passes a bracket of points with opposite residual signs to a BisectorSolver.
 * Every evaluation writes the trial value into the equation system and runs a delegate built in
 * the constructor; that delegate leaves the derivative in jacobianValues[0]. The field jacobian
 * keeps the derivative at the accepted solution, and dynamic-mode reuse, sensitivity analysis and
 * the singularity check all read it. Solving sets failure flags that the error-message and
 * diagnosis methods read later, and some of them are cleared only by InitializeErrorMessages. An
 * iteration log exists only when SetSolverParameters selects this block.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Math.Exceptions;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Exceptions;
using SolutionEngine.SolutionEngine;

#endregion

namespace SolutionEngine.Solvers
{
    /// <summary>
    ///     This class solves a set of non-linear algebraic equations by
    ///     implementing a Newton-Raphson technique.
    /// </summary>
    public class Solver1X1 : ISolver, ISolverDiagnostics
    {
        #region Constructors

        /// <summary>
        /// Requires an equation system of size one. Builds calculateResidualFunc once, so the
        /// solving loop never has to check again how the equation is stored.
        /// </summary>
        public Solver1X1(IEquationSystem equationSet, IIterationHistoryCollection iterationHistory)
        {
            // The two formats are static fields, so each construction sets them for every
            // instance. Under unit testing, log columns are 12 wide and numbers print with 4
            // significant digits; otherwise columns are 28 wide with 20 digits.
            if (EnvironmentContext.IsUnitTesting)
            {
                IterationLogFormat = "   {0,-2} {1,-12} {2,-12} {3,-12} {4,-12} {5}";
                doubleFormat = "G4";
            }
            else
            {
                IterationLogFormat = "   {0,-2} {1,-28} {2,-28} {3,-28} {4,-28} {5}";
                doubleFormat = "G20";
            }

            AssertUtilities.AreEqual(1, equationSet.Size, "Error: EquationSystem must have exactly 1 equation to be used with a Solver1x1");
            CanReSolve = false;
            jacobianValues = new double[1];
            this.equationSet = equationSet;
            iterationHistoryCollection = iterationHistory;
            maxIterations = DefaultSolverMaximumIterations;
            solverTol = DefaultTolerance;
            variableTol = DefaultTolerance;

            //GetCalculateResidualFunc
            var eqn = equationSet.GetSolnEquation(0);
            var eqnIndex = eqn.Index;
            var length = eqn.Incidence.Length;
            // When the equation carries its own residual, the delegate passes that compiled
            // function with the stored variable indexes and derivative destinations. Otherwise it
            // passes the parent equation set and the equation's index within it. In both cases the
            // derivative is read from jacobianValues[0] after the call.
            if (eqn.Residual != null)
            {
                var globalVariableIndexes = equationSet.GetStoredVariableIndexesForThisEquation(eqnIndex);
                var validDestinations = equationSet.CreateValidDestinations(0, eqn.Derivative);
                // The cast throws InvalidCastException if Residual has any other type, so a
                // mismatch fails at construction rather than during a solve.
                var resFunc = ((DeferredCompile<Func<double[], int[], double>>)eqn.Residual).Func;

                // this is a lambda that can be used instead of baking the if statements into the solving code
                calculateResidualFunc = () =>
                    equationSet.CalculateResidual(0, eqnIndex, -1, globalVariableIndexes, resFunc, validDestinations, null, length, jacobianValues);
            }
            else
            {
                var parentEquationSet = eqn.ParentEquationSet;
                var equationIndex = eqn.EquationIndex;

                // this is a lambda that can be used instead of baking the if statements into the solving code
                calculateResidualFunc = () =>
                    equationSet.CalculateResidual(0, eqnIndex, equationIndex, null, null, null, parentEquationSet, length, jacobianValues);
            }
        }

        #endregion

        #region Public Types and Constants

        /// <summary>
        /// The field is the Newton loop counter, so after a solve it holds the iteration at which
        /// NewtonSolve converged or stopped. Bisector iterations are not counted here.
        /// </summary>
        public int IterationCount => iterationNumber;

        public string GetMessageForIterationHistory() => string.Empty;

        /// <summary>
        /// Set by UpdateReuseJacobian and cleared by every recovery path. While it is true,
        /// CalculateResidWithDeriv returns the stored jacobian instead of computing a derivative.
        /// It persists between Solve calls, so a derivative from one dynamic solve can serve the
        /// next.
        /// </summary>
        public bool ReuseJacobian { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an empty string unless logging is on. Otherwise it returns a header, the
        /// variable table when the equation touches more than one variable, the accumulated log and
        /// the last stored Jacobian.
        /// </summary>
        public string IterationSummary()
        {
            if (iterationLog == null)
            {
                return string.Empty;
            }

            var msg = PooledStringBuilder.GetInstance();
            var sb = msg.Builder;

            var thisEquation = equationSet.GetSolnEquation(0);
            sb.AppendLine(StringUtilities.FormatWith("Block {0}: Equation being solved:  {1}.      {2}", BlockId, EquationName, thisEquation));
            var equationIndex = equationSet.Equations[0];
            if (thisEquation.Incidence.Length != 1)
            {
                sb.AppendLine();
                var infoTable = equationSet.GetVariableInfoTable(equationIndex, thisEquation);
                sb.AppendLine(infoTable);
            }

            sb.AppendLine(iterationLog.ToString());
            sb.AppendLine("At end of run, Jacobian = " + jacobian.ToString("G4", CultureInfo.InvariantCulture));

            return msg.ToStringAndFree();
        }

        public string ModelErrorMessage { get; private set; }

        /// <summary>
        ///     Every equation solver needs to implement ISolverwhich includes a method to get individual variable error messages
        /// </summary>
        /// <param name="localVariableIndex"></param>
        /// <returns></returns>
        public string GetVariableErrorMessage(int localVariableIndex)
        {
            if (isAtBound)
            {
                double lowBound, highBound;

                equationSet.GetBound(0, out lowBound, out highBound);

                if (IsZero(VariableValue - lowBound))
                {
                    return StringUtilities.FormatWith("This variable is unsolved because it is on its lower bound of {0:G4}.", lowBound);
                }

                return StringUtilities.FormatWith("This variable is unsolved because it is on its upper bound of {0:G4}.", highBound);
            }

            if (isSingular)
            {
                return StringResources.SolvedStatusNoUniqueSolution;
            }

            return !ModelErrorMessage.IsNullOrEmpty()
                ? StringResources.SolvedStatusFailed
                : StringResources.SolvedStatusStale;
        }

        /// <summary>
        /// An evaluation failure short-circuits with the exception summary and does not evaluate
        /// the residual again. Otherwise the reason is chosen in the order bound, singular, line
        /// search, iteration limit. All of these except singular apply only when not converged. The
        /// long form goes to the iteration log and the general log; the short form is returned.
        /// </summary>
        public string GetEquationErrorMessage(int localEquationIndex)
        {
            // True only when the Newton loop ran out, because the loop leaves iterationNumber
            // equal to maxIterations in that case.
            var isMaxIterationsExceed = iterationNumber >= maxIterations;
            if (equationEvaluationFailureOccurred)
            {
                AddToIterationLog(StringUtilities.FormatWith("Equation {0} could not be solved. {1}", EquationName, exceptionMessage));
                return exceptionMessage;
            }

            var notConverged = !isConverged;
            var failureReason = string.Empty;
            if (notConverged && isAtBound)
            {
                failureReason = "Variables at bounds.";
            }
            else if (isSingular)
            {
                failureReason = "It is part of a numerically singular system.";
            }
            else if (notConverged && lineSearchFailed)
            {
                failureReason = "No step could reduce the error.";
            }
            else if (notConverged && isMaxIterationsExceed)
            {
                failureReason = StringUtilities.FormatWith("Maximum allowed ({0}) iterations reached.", maxIterations);
            }

            // Evaluating writes the current value back into the system and recomputes, so the
            // reported residual matches the stored state.
            var resid = CalculateResidWithoutDeriv(VariableValue);

            var errorMessage = StringUtilities.FormatWith("Block {0}: Equation {1} could not be solved. {2} Residual:  {3:G4}", BlockId, EquationName, failureReason, resid);
            AddToIterationLog(errorMessage);
            LogUtilities.WriteLine(errorMessage);

            return StringUtilities.FormatWith("This equation could not be solved. {0} Residual:  {1:G4}", failureReason, resid);
        }

        /// <summary>
        /// isSingular and equationEvaluationFailureOccurred are set during solving and reset only
        /// here. DiagnoseSolverFailure also keeps an existing ModelErrorMessage unless the variable
        /// is at a bound. So without this call, an earlier failure's report carries into the next
        /// solve.
        /// </summary>
        public void InitializeErrorMessages()
        {
            ModelErrorMessage = string.Empty;
            exceptionMessage = string.Empty;
            isAtBound = false;
            isSingular = false;
            equationEvaluationFailureOccurred = false;
            lineSearchFailed = false;
        }

        /// <summary>
        /// With one variable the index is not needed; the answer is the bound flag from the last
        /// Newton step.
        /// </summary>
        public bool HasVariableBound(int localVariableIndex) => isAtBound;

        /// <summary>
        /// Newton runs first, and on failure the brackets it gathered feed the bisector. If both
        /// fail, the value Newton ended with is restored and the failure is diagnosed. An
        /// EquationException from any evaluation turns off Jacobian reuse, records the failure and
        /// is rethrown inside a SolverException that carries the iteration history.
        /// </summary>
        public bool Solve(bool dynamicMode = false)
        {
            isDynamic = dynamicMode;
            iterationHistoryCollection.Solved = false;

            try
            {
                if (NewtonSolve(out var xBracketLow, out var xBracketHigh))
                {
                    iterationHistoryCollection.Solved = true;
                    return true;
                }

                AddToIterationLog("Newton solve failed. Attempting to solve using bisector.");
                // Saved because bisection moves the variable; it is restored below if bisection
                // fails.
                var currentValue = VariableValue;
                if (SolveWithBisector(xBracketLow, xBracketHigh))
                {
                    // Every failing return from NewtonSolve leaves ReuseJacobian false, so this
                    // computes a fresh derivative at the bisector's root and stores it in
                    // jacobian.
                    CalculateResidWithDeriv(VariableValue, out jacobian);
                    iterationHistoryCollection.Solved = true;
                    return true;
                }

                LogUtilities.WriteLine($"Block {BlockId}: Bisector failed");
                equationSet.SetValue(0, currentValue);
            }
            catch (EquationException ex)
            {
                ReuseJacobian = false;
                // With the failure flag set, the diagnosis and error message that follow skip
                // evaluating the residual.
                ProcessEvaluationFailure(ex);
                ProcessNotConverged();
                // The message text is empty; the details travel in the inner exception and the
                // iteration history.
                throw new SolverException(string.Empty, ex, "Solver1x1", BlockId, iterationHistoryCollection);
            }
            finally
            {
                _ = IsOkToLog;
            }

            ProcessNotConverged();
            return false;
        }

        public bool ReSolve(bool isDynamics) => false;

        public void StopSolve() { }

        public void ResetStopSolve() { }
        #endregion



        #region Private Methods

        /// <summary>
        /// Diagnosis runs first so that ModelErrorMessage is filled before GetEquationErrorMessage
        /// logs the reason and residual.
        /// </summary>
        private void ProcessNotConverged()
        {
            DiagnoseSolverFailure();
            GetEquationErrorMessage(0);
            IterationSummary();
        }

        /// <summary>
        /// Outside dynamic mode, reuse is always off. In dynamic mode, converging in fewer than 5
        /// iterations keeps reuse on for the next solve; for example, converging at iteration 3
        /// gives true and at 6 gives false. While not converged, a derivative below 1e-7 in
        /// magnitude or more than 5 iterations turns reuse off; otherwise the setting is left
        /// unchanged. It is called on every loop pass, before the derivative is next used.
        /// </summary>
        private void UpdateReuseJacobian(bool converged)
        {
            if (!isDynamic)
            {
                ReuseJacobian = false;
            }
            else
            {
                // update reuse based on previous run
                if (converged)
                {
                    ReuseJacobian = iterationNumber < 5;
                }
                else
                {
                    if (Math.Abs(jacobianValues[0]) < 1.0e-7)
                    {
                        ReuseJacobian = false; // don't reuse if jacobian is changing a lot, even if this is the only iteration
                    }
                    else
                    {
                        if (iterationNumber > 5)
                        {
                            ReuseJacobian = false; // don't reuse if we're doing badly
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each pass checks convergence, records bracket points, and recovers when the residual has
        /// grown past the best seen, either by restarting or by line search. It then steps away
        /// from a zero derivative at most once and takes a Newton step clipped by growth and
        /// bounds. It returns true with jacobian set on convergence, and every false return leaves
        /// ReuseJacobian false. The out brackets are the latest points with negative and with
        /// non-negative residual, not ordered by x.
        /// </summary>
        private bool NewtonSolve(out double xBracketLow, out double xBracketHigh)
        {
            //start by constraining the current x to be feasible
            var x = ClipToVariableBound(VariableValue);
            var delta = 0.0;
            var singularCount = 0;

            if (IsOkToLog)
            {
                AddToIterationLog(StringUtilities.FormatWith("\r\nBegin Newton solve of block: {0}  for variable {1}", BlockId, VariableName));
                AddToIterationLog(StringUtilities.FormatWith(IterationLogFormat, "#", "Resid", "Variable", "Change", "Deriv", "Notes"));
            }

            //always start by evaluating the current resid and deriv
            var resid = CalculateResidWithDeriv(x, out var deriv);
            // Kept for the linear shortcut in IsConverged, which compares the derivative after one
            // step with this one.
            var startingDeriv = deriv;

            var bestAbsResid = Math.Abs(resid);
            var bestX = x;
            var initialX = x;
            // +Infinity marks a side on which no point with a usable derivative has been seen.
            xBracketLow = double.PositiveInfinity;
            xBracketHigh = double.PositiveInfinity;

            // Using the field as the counter lets log lines, messages and IterationCount see the
            // current iteration.
            for (iterationNumber = 0; iterationNumber < maxIterations; ++iterationNumber)
            {
                // converge
                var converged = IsConverged(resid, x, delta, deriv, startingDeriv);
                UpdateReuseJacobian(converged);
                if (converged)
                {
                    jacobian = deriv;
                    iterationHistoryCollection.Solved = true;
                    return true;
                }

                // cache values on the right side of a singularity if possible
                if (!IsSingular(deriv))
                {
                    // A negative residual is stored as the low bracket, and zero or positive as
                    // the high one. Points with a near-zero derivative are skipped.
                    if (resid < 0.0)
                    {
                        xBracketLow = x;
                    }
                    else
                    {
                        xBracketHigh = x;
                    }
                }

                // reuse jacobian if it is working, otherwise update
                if (Math.Abs(resid) > solverTol && Math.Abs(resid) > bestAbsResid)
                {
                    if (ReuseJacobian)
                    {
                        (x, resid, deriv) = ResetToStartingState(initialX);
                        // The restored point becomes the new reference for the linear shortcut and
                        // for the worse-than-best test.
                        startingDeriv = deriv;
                        bestAbsResid = Math.Abs(resid);
                        continue;
                    }

                    // undoes cached values on the left side of a singularity
                    (x, resid, deriv) = LineSearchStep(bestX, delta, x);
                    // A failed search leaves the variable at the best point and ends Newton so the
                    // bisector can try.
                    if (lineSearchFailed)
                    {
                        return false;
                    }
                }

                // singularCount allows one step away per NewtonSolve; a second singular derivative
                // marks the block singular and ends Newton.
                if (IsSingular(deriv))
                {
                    // take one last jacobian guess before giving up
                    var (success, xSingular, residSingular, derivSingular, deltaSingular) = SingularStep(x, ref singularCount);
                    if (!success)
                    {
                        return false;
                    }

                    x = xSingular;
                    resid = residSingular;
                    deriv = derivSingular;
                    delta = deltaSingular;
                }

                // after a convergence check and an opportunity to reuse the jacobian, we check the bestAbsResid
                if (Math.Abs(resid) < bestAbsResid)
                {
                    bestAbsResid = Math.Abs(resid);
                    bestX = x;
                }

                // The previous step size caps growth. On the first pass delta is 0, so only the
                // bounds limit the step.
                delta = CalculateClippedNewtonStep(x, resid, deriv, delta);

                x += delta;
                resid = CalculateResidWithDeriv(x, out deriv);
            }

            // When the loop is exhausted, reuse is turned off so the bisector and the next solve
            // start with fresh derivatives.
            ReuseJacobian = false;
            return false;
        }

        /// <summary>
        /// Reuse is turned off first so the derivative at the accepted point is fresh. On failure
        /// the caller returns false at once and reads neither number in the tuple. The delta
        /// recomputed here only feeds the log line; the caller keeps its own last step.
        /// </summary>
        private (double x, double resid, double deriv) LineSearchStep(double lastAcceptedValue, double delta, double x)
        {
            ReuseJacobian = false;

            var newX = LineSearch(lastAcceptedValue, delta);
            if (lineSearchFailed)
            {
                // stop solving, exit with best guess
                return (x, 9.9999, 8.888);
            }

            var resid = CalculateResidWithDeriv(newX, out var deriv);
            delta = newX - x;
            if (IsOkToLog)
            {
                AddToIterationLog(resid, newX, delta, deriv, StringUtilities.FormatWith("Linesearch Successful: changed x from {0} to {1}", x.ToString("G6", CultureInfo.InvariantCulture), newX.ToString("G6", CultureInfo.InvariantCulture)));
            }

            x = newX;
            return (x, resid, deriv);
        }

        /// <summary>
        /// The post-increment makes the test pass only on the first call within a NewtonSolve:
        /// count 0 passes and becomes 1, and the next call sees 1 and fails. A first call whose
        /// TrySingularStep finds no step still uses up the allowance. Reuse is turned off so
        /// TrySingularStep measures fresh derivatives. On failure the caller reads only the success
        /// flag.
        /// </summary>
        private (bool success, double x, double resid, double deriv, double delta) SingularStep(double x, ref int singularCount)
        {
            ReuseJacobian = false;
            if (singularCount++ < 1  // don't repeatedly step away from a singularity
                && TrySingularStep(x, out var delta))
            {
                var message = StringUtilities.FormatWith("Step away from singularity at x = {0}", x);
                x += delta;
                var savedDelta = delta;
                var resid = CalculateResidWithDeriv(x, out var deriv);
                AddToIterationLog(resid, x, delta, deriv, message);
                return (true, x, resid, deriv, savedDelta);
            }

            ProcessSingular();
            return (false, x, -999999, -888888, -777777);
        }

        /// <summary>
        /// Reuse is switched off before evaluating, so the restored point gets a freshly computed
        /// derivative.
        /// </summary>
        private (double x, double resid, double deriv) ResetToStartingState(double initialX)
        {
            ReuseJacobian = false;
            var resid = CalculateResidWithDeriv(initialX, out var deriv);
            if (IsOkToLog)
            {
                AddToIterationLog(resid, initialX, 0, deriv, "Restore initial value + update Jacobian");
            }

            return (initialX, resid, deriv);
        }

        /// <summary>
        /// Builds a new bisector on each call, with this solver's tolerances and logging choice and
        /// bracketed by Newton's points. Solve is tried only if PreSolve succeeds, and the
        /// bisector's summary is appended to this log in both outcomes.
        /// </summary>
        private bool SolveWithBisector(double xBracketLow, double xBracketHigh)
        {
            var bisector = new BisectorSolver(equationSet, iterationHistoryCollection, iterationLog != null, xBracketLow, xBracketHigh);
            bisector.ChangeSolverParameter(SolverParams.SolverTolerance, solverTol);
            bisector.ChangeSolverParameter(SolverParams.VariableTolerance, variableTol);
            bisector.InitializeErrorMessages();
            if (bisector.PreSolve(true, isDynamic))
            {
                if (bisector.Solve(false))
                {
                    AddToIterationLog(bisector.IterationSummary());
                    return true;
                }

                AddToIterationLog(bisector.IterationSummary());
                AddToIterationLog(bisector.GetEquationErrorMessage(0));
                AddToIterationLog($"Block {BlockId}:  Bisector solve failed in {bisector.IterationCount} iterations");
                LogUtilities.WriteLine($"Block {BlockId}:  Bisector solve failed in {bisector.IterationCount} iterations");
            }

            return false;
        }

        /// <summary>
        /// Writing x first means every evaluation leaves the stored variable at the last point
        /// tried. LineSearch on failure, and SecondDerivative in every branch, end with an
        /// evaluation at their base point so the stored value returns there.
        /// </summary>
        private double CalculateResidWithoutDeriv(double x)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(DiagSolverOperation.ResidCalc))
            {
                equationSet.SetValue(0, x);
                equationSet.PreResidual(false);

                return calculateResidualFunc();
            }
        }

        /// <summary>
        /// With reuse on, only the residual is computed and the returned derivative is the stored
        /// jacobian. Otherwise the derivative is read from jacobianValues[0], which the residual
        /// delegate fills.
        /// </summary>
        private double CalculateResidWithDeriv(double x, out double deriv)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(DiagSolverOperation.ResidCalc))
            {
                equationSet.SetValue(0, x);
                if (ReuseJacobian)
                {
                    // clear values and just calculate residuals
                    var residual = CalculateResidWithoutDeriv(x);
                    deriv = jacobian;
                    return residual;
                }
                
                equationSet.PreResidual(true);
                var residX = calculateResidualFunc();
                deriv = jacobianValues[0];
                return residX;
            }
        }

        /// <summary>
        /// Stores the long text as ModelErrorMessage and the summary for GetEquationErrorMessage.
        /// The flag makes later diagnostics skip residual evaluation.
        /// </summary>
        private void ProcessEvaluationFailure(EquationException ex)
        {
            equationEvaluationFailureOccurred = true;

            var msg = PooledStringBuilder.GetInstance();
            var sb = msg.Builder;
            sb.AppendLine("The model could not solve because the following equation could not be evaluated:");
            sb.AppendLine();
            sb.Append(ex.LongMessage);

            ModelErrorMessage = msg.ToStringAndFree().TrimEnd();
            exceptionMessage = ex.Summary;
        }

        /// <summary>
        /// Sets isSingular, which stays set until InitializeErrorMessages, and logs the formula and
        /// variable table at the current iteration.
        /// </summary>
        private void ProcessSingular()
        {
            // Singular matrix condition - analyze problem
            isSingular = true;

            var globalIndex = equationSet.Equations[0];
            var thisEquation = equationSet.GetSolnEquation(0);
            var equationFormula = equationSet.GetEquationFormula(0);
            var errMsg = StringUtilities.FormatWith(
                "Error: Block {0} is singular at iteration {1}.  Eqn {2} ({3}).\r\n{4}",
                BlockId, iterationNumber, EquationName, equationFormula, equationSet.GetVariableInfoTable(globalIndex, thisEquation));

            AddToIterationLog(errMsg);

            iterationHistoryCollection.Solved = false;
        }

        /// <summary>
        /// Absolute threshold of 1e-12, independent of the variable's scale.
        /// </summary>
        private static bool IsZero(double x) => Math.Abs(x) < 0.000000000001;

        /// <summary>
        /// Applies the same absolute 1e-12 threshold to the derivative.
        /// </summary>
        private static bool IsSingular(double deriv) => Math.Abs(deriv) < 0.000000000001;

        /// <summary>
        /// Checks the jacobian stored by the last successful solve, that is, whether the solution
        /// sits where the derivative vanishes.
        /// </summary>
        public bool IsSolvedAndSingular()
        {
            if (!iterationHistoryCollection.Solved)
            {
                return false;
            }

            return IsSingular(jacobian);
        }

        /// <summary>
        /// A step below 1 grows toward 1; for example, 1e-6 becomes about 1e-4, which widens the
        /// stencil when the curvature measured with the small step is tiny.
        /// </summary>
        private static double AdjustStepSizeForCubic(double stepSize) => Math.Pow(stepSize, 0.66666);

        /// <summary>
        /// Estimates curvature from two derivative evaluations. It uses a central difference when
        /// x±h both lie within the bounds, a backward difference when x+h would pass the upper
        /// bound, and a forward difference otherwise; dLeft and dRight return the two derivatives
        /// used. Every branch ends with an evaluation at x, so the stored value is left at x. With
        /// ReuseJacobian on, every evaluation returns the stored jacobian and the result is 0.
        /// </summary>
        internal double SecondDerivative(double x, double absoluteStepSize, out double dLeft, out double dRight)
        {
            double lowBound, highBound;
            equationSet.GetBound(0, out lowBound, out highBound);
            // The negated comparison also rejects a NaN x, because every comparison with NaN is
            // false.
            if (!(x >= lowBound && x <= highBound)) 
                throw new InvalidEnumArgumentException(StringUtilities.FormatWith("Error SecondDerivative: {0} value ({1}) is not within bounds: {2} --> {3}", VariableName, x, lowBound, highBound));
            if (absoluteStepSize <= 1e-10) 
                throw new InvalidEnumArgumentException(StringUtilities.FormatWith("Error SecondDerivative: absoluteStepSize is too small: {0}", absoluteStepSize));
            double secondDerivative;
            if (x + absoluteStepSize <= highBound && x - absoluteStepSize >= lowBound) {
                CalculateResidWithDeriv(x + absoluteStepSize, out dRight);
                CalculateResidWithDeriv(x - absoluteStepSize, out dLeft);
                CalculateResidWithDeriv(x, out var middleDeriv);
                // Example: x=2 and h=0.001 with derivatives 3.002 and 2.998 give
                // (3.002-2.998)/0.002 = 2.
                secondDerivative = (dRight - dLeft) / (2 * absoluteStepSize);
                return secondDerivative;
            }
            if (x + absoluteStepSize > highBound) {
                CalculateResidWithDeriv(x - absoluteStepSize, out dLeft);
                CalculateResidWithDeriv(x, out dRight);
                // One-sided difference: dRight here is the derivative at x itself, so the
                // difference spans only h.
                secondDerivative = (dRight - dLeft) / absoluteStepSize;
                return secondDerivative;
            }
            CalculateResidWithDeriv(x + absoluteStepSize, out dRight);
            CalculateResidWithDeriv(x, out dLeft);
            secondDerivative = (dRight - dLeft) / absoluteStepSize;

            return secondDerivative;
        }

        /// <summary>
        /// Find a step away from a singular point using the second derivative
        /// </summary>
        /// <param name="x"></param>
        /// <param name="delta">step to take</param>
        /// <returns>true if a step could be found</returns>
        private bool TrySingularStep(double x, out double delta)
        {
            // The step scales with solver tolerance and the magnitude of x; for example, tolerance
            // 1e-6 and x=3 give 0.5*1e-6*4 = 2e-6.
            var absoluteStepSize = 0.5 * solverTol * (Math.Abs(x) + 1);
            double lowBound, highBound;
            equationSet.GetBound(0, out lowBound, out highBound);
            // find where singular
            delta = 0.0;
            // This local named jacobian holds the second derivative and hides the field, which
            // this method does not change.
            var jacobian = SecondDerivative(x, absoluteStepSize, out var dLeft, out var dRight); // deriv derivative
            const double derivativeTolerance = 0.00001;
            // Curvature below 1e-5 in magnitude is measured again with the wider step from
            // AdjustStepSizeForCubic.
            if (Math.Abs(jacobian) < derivativeTolerance) {
                absoluteStepSize = AdjustStepSizeForCubic(absoluteStepSize);
                jacobian = SecondDerivative(x, absoluteStepSize, out dLeft, out dRight); // deriv derivative
            }
            // if left and right second  derivatives are zero then singular point is impossible to find
            if (IsZero(dRight) && IsZero(dLeft)) {
                return false;
            }
            // straight singular point
            if (Math.Abs(jacobian) > derivativeTolerance) {
                if (IsZero(dRight)) {
                    delta = -absoluteStepSize;
                    return true;
                }
                // right
                if (IsZero(dLeft)) {
                    delta = absoluteStepSize;
                    return true;
                }
                var resid = CalculateResidWithoutDeriv(x);
                var determinant = -2 * resid / jacobian;
                if (determinant > 0) {
                    var deltax0 = Math.Sqrt(determinant);
                    if (x + deltax0 < highBound)
                    {
                        delta = deltax0;
                        return true;
                    }
                    delta = -deltax0;
                    return true;
                }
                // if the determinate is negative or zero, try stepping away from the singularity
            }
            // estimate delta to Singular
            var lowDistance = Math.Abs(lowBound - x);
            var highDistance = Math.Abs(highBound - x);
            if (IsZero(lowDistance)) {
                delta = absoluteStepSize;  // step right.  the singularity is to the right
                return true;
            }
            if (IsZero(highDistance)) {
                delta = -absoluteStepSize;  // step left.  the singularity is to the left
                return true;
            }
            if (lowDistance < highDistance) {
                delta = -absoluteStepSize;  // step left.  the singularity is to the left
                return true;
            }
            delta = absoluteStepSize;  // step right.  the singularity is to the right
            return true;
        }

        /// <summary>
        /// Takes the Newton step -r/d. Once a previous step exists, the step is capped at 1024
        /// times that step; for example, a previous step of 0.01 and a raw step of 50 give a cap of
        /// 10.24. isAtBound is cleared first, so afterwards it reflects only this step.
        /// </summary>
        private double CalculateClippedNewtonStep(double x, double currentResid, double currentDeriv, double lastStep)
        {
            // Check variable bounds
            isAtBound = false;
            var step = -currentResid / currentDeriv;
            double newStep = step;

            // clip new value if it is trying to move too far:
            var maxStep = 1024.0 * Math.Abs(lastStep);
            if (Math.Abs(step) > maxStep && Math.Abs(lastStep) > 0d)
            {
                newStep = Math.Sign(step) * maxStep;
                AddToIterationLog(currentResid, x, Math.Abs(step), currentDeriv, StringUtilities.FormatWith("Step is too large. Cutting it to {0} * previous = {1}", 1024, newStep));
            }

            var newX = x + newStep;

            var constrainedX = ClipToVariableBound(newX);
            // When a bound is hit, the step is shortened so x lands exactly on it; for example,
            // x=9, bound 10 and step 3 give a step of 1.
            if (isAtBound)
            {
                newStep = constrainedX - x;
            }

            return newStep;
        }

        /// <summary>
        /// Only ever sets isAtBound, never clears it, and logs each crossing with the value before
        /// clipping.
        /// </summary>
        private double ClipToVariableBound(double x)
        {
            // clip new value if it is outside of variable bounds
            equationSet.GetBound(0, out var lowBound, out var highBound);
            if (x > highBound)
            {
                isAtBound = true;
                AddToIterationLogIndented(x, StringUtilities.FormatWith("x clipped from {0} to max bound {1}", x.ToString("G6", CultureInfo.InvariantCulture), highBound.ToString("G6", CultureInfo.InvariantCulture)));
                return highBound;
            }

            if (x < lowBound)
            {
                isAtBound = true;
                AddToIterationLogIndented(x, StringUtilities.FormatWith("x clipped from {0} to min bound {1}", x.ToString("G6", CultureInfo.InvariantCulture), lowBound.ToString("G6", CultureInfo.InvariantCulture)));
                return lowBound;
            }

            return x;
        }
        #region Diagnostic methods

        /// <summary>
        ///     Performs additional diagnostics on the equation to give the precise reason why it's not solving and offers possible
        ///     solutions when applicable.
        ///     Store results the model analysis message.
        /// </summary>
        public void DiagnoseSolverFailure()
        {
            var msg = PooledStringBuilder.GetInstance();
            var sb = msg.Builder;

            sb.AppendLine("The simulation could not be solved because the errors could not be reduced further.");

            var formula = equationSet.GetEquationFormula(0);

            sb.AppendLine(GetPrimaryErrorMessage());
            sb.AppendLine();

            if (isAtBound)
            {
                double varLow;
                double varHigh;
                equationSet.GetBound(0, out varLow, out varHigh);
                sb.AppendLine("Variables on their bounds:");

                var message = IsZero(VariableValue - varHigh) ?
                    StringUtilities.FormatWith("     {0}       {1}       {2}", VariableName, "Max", varHigh) :
                    StringUtilities.FormatWith("     {0}       {1}       {2}", VariableName, "Min", varLow);
                sb.AppendLine(message);
            }

            if (isSingular)
            {
                sb.AppendLine(StringUtilities.FormatWith("The variable {0} does not have a unique solution.", VariableName));
                var minFunctionRegex = StringUtilities.RemoveWhiteSpace(formula);
                if (minFunctionRegex.Contains("max(") || minFunctionRegex.Contains("min("))
                {
                    sb.AppendLine("Try changing the problem to avoid minimum or maximum functions.");
                }
            }

            var diagnosis = msg.ToStringAndFree();

            if (ModelErrorMessage.IsNullOrEmpty() || isAtBound)
            {
                ModelErrorMessage = diagnosis.TrimEnd();
            }
        }

        private string EquationName => equationSet.GetEquationName(0);

        private string VariableName => equationSet.GetVariableName(0);

        private double VariableValue => equationSet.GetValue(0);

        /// <summary>
        /// The residual is evaluated only when no evaluation has failed; otherwise the message
        /// reports 0.
        /// </summary>
        private string GetPrimaryErrorMessage()
        {
            var msg = PooledStringBuilder.GetInstance();
            var sb = msg.Builder;

            var resid = 0d;
            if (!equationEvaluationFailureOccurred)
            {
                var currentSolution = VariableValue; // copy solution
                resid = CalculateResidWithoutDeriv(currentSolution);
            }

            var equationName = EquationName;
            // Equation names containing δ get a fixed description instead of the stored one.
            var description = equationName.Contains("δ") ? "System-generated time derivative equation" : equationSet.GetEquationDescription(0);
            var equationFormula = equationSet.GetEquationFormula(0);

            sb.AppendLine(StringUtilities.FormatWith("Equation {0} has residual:  {1:G4}", equationName, resid));
            sb.AppendLine(StringUtilities.FormatWith("      {0}", equationFormula));
            sb.AppendLineIfNotNullOrEmpty(StringUtilities.FormatWith("      {0}", description));
            sb.AppendLine();

            // A residual within tolerance after at least one iteration means only the
            // variable-change test failed, and names are assigned to the history for that report.
            if (Math.Abs(resid) <= solverTol && iterationNumber > 0)
            {
                iterationHistoryCollection.AssignNames(equationSet.GetVariableName, equationSet.GetEquationName);
                sb.AppendLine("The equation is solved but the variable is still changing:");
            }

            var globalIndex = equationSet.Equations[0];
            var variableInfo = equationSet.GetVariableInfoTable(globalIndex, equationSet.GetSolnEquation(0));

            sb.AppendLine(variableInfo);
            sb.AppendLine();

            return msg.ToStringAndFree().TrimEnd();
        }

        #region Logging utilities

        /// <summary>
        /// Logging is on exactly when SetSolverParameters has created the builder.
        /// </summary>
        private bool IsOkToLog => iterationLog != null;

        private void AddToIterationLog(string message)
        {
            if (IsOkToLog)
            {
                iterationLog.AppendLine(message);
            }
        }

        private void AddToIterationLogIndented(double variableValue, string message)
        {
            if (IsOkToLog)
            {
                iterationLog.AppendLine(
                    StringUtilities.FormatWith(IterationLogFormat, iterationNumber, string.Empty, variableValue.ToString(doubleFormat, CultureInfo.InvariantCulture), string.Empty, string.Empty, "   " + message));
            }
        }

        /// <summary>
        /// Writes one row in IterationLogFormat; a J in the notes column shows that the derivative
        /// was reused.
        /// </summary>
        private void AddToIterationLog(double resid, double variableValue, double deltaVariable, double deriv, string message = "")
        {
            if (IsOkToLog)
            {
                var flagJacobianReuse = ReuseJacobian ? "J" : " ";
                iterationLog.AppendLine(
                    StringUtilities.FormatWith(IterationLogFormat, iterationNumber, resid.ToString(doubleFormat, CultureInfo.InvariantCulture), variableValue.ToString(doubleFormat, CultureInfo.InvariantCulture), deltaVariable.ToString(doubleFormat, CultureInfo.InvariantCulture), deriv.ToString(doubleFormat, CultureInfo.InvariantCulture), flagJacobianReuse + "  " + message));
            }
        }
        #endregion
        #endregion


        /// <summary>
        /// At iteration 1, a linear function already at its root converges without the variable
        /// test. Otherwise convergence needs at least one step, a change below variableTol·(|x|+1)
        /// and a residual below solverTol. For example, variableTol 1e-6 and x=100 allow a change
        /// under 1.01e-4.
        /// </summary>
        private bool IsConverged(double resid, double x, double deltaX, double deriv, double startingDeriv)
        {
            // Shortcut to avoid extra iteration (dont't waste time doing a full convergence test). 
            // If not linear, we need at least 1 iteration to determine that
            // if the residual at starting conditions is small and solver isn't changing much.
            if (iterationNumber == 1)
            {
                if (IsLinearAndConverged(resid, deriv, startingDeriv))   // If the function starts converged, and is linear, the jacobian won't change.
                {
                    if (IsOkToLog)
                    {
                        AddToIterationLog(resid, x, deltaX, deriv, "Linear function shortcut convergence check");
                    }

                    return true;
                }
            }

            if (IsOkToLog)
            {
                AddToIterationLog(resid, x, deltaX, deriv);
            }
            // converge
            // single variable equation
            if (iterationNumber > 0 &&
                Math.Abs(deltaX) < variableTol * (Math.Abs(x) + 1) &&
                Math.Abs(resid) < solverTol)
            {
                isConverged = true;
                return true;
            }

            isConverged = false;
            return false;
        }

        /// <summary>
        /// True when the residual is about zero, the derivative is unchanged since the start, and
        /// the derivative itself is not zero.
        /// </summary>
        private static bool IsLinearAndConverged(double resid, double deriv, double startingDeriv)
        {
            if (IsZero(resid) && IsZero(startingDeriv - deriv) && !IsZero(Math.Abs(deriv)))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region ISolver Members

        /// <summary>
        /// Set the values of the variables being solved by this solver, presumably prior to solving.
        /// The array of values must contain exactly as many values as variables in this equation set.
        /// </summary>
        /// <param name="values"></param>
        public void SetValues(double[] values)
        {
            equationSet.SetValues(values, null);
        }
        /// <summary>
        /// Get the current values of the variables being solved by this solver, using the natural ordering of variables
        /// for this equation set.  The values are returned as a copy of the values stored in the system.
        /// </summary>
        /// <returns></returns>
        public double[] GetValuesAsCopy()
        {
            // Size is 1, so the copy holds only this solver's variable.
            var allvalues = new double[Size()];
            equationSet.GetValues(allvalues, null);
            return allvalues;
        }

        /// <summary>
        /// Get the ordering of the variables to set and retrieve them to this equation.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<int> GetVariableOrdering()
        {
            return equationSet.GetVariableOrdering();
        }

        public int Size()
        {
            return 1;
        }

        #endregion

        #region Public Methods

        public void SetVariableValue(int globalIndex, double value)
        {
            // Indexes the system's full value array by global index, so any variable of the system
            // can be set, not only the one solved here.
            equationSet.AllVariableValues[globalIndex] = value;
        }

        public double GetVariableValue(int globalIndex)
        {
            return equationSet.AllVariableValues[globalIndex];
        }

        /// <summary>
        /// A null or empty set leaves tolerances, limits and logging unchanged. Otherwise logging
        /// is on for a matching block or parent ID, or when ShowBlocksLargerThan is below 1,
        /// meaning this one-equation block exceeds the limit.
        /// </summary>
        public void SetSolverParameters(SolverParameters solverParameters)
        {
            if (solverParameters == null || solverParameters.IsEmpty())
            {
                return;
            }

            solverTol = solverParameters.GetSolverParameterValue("SolverTolerance", DefaultTolerance, 0);
            variableTol = solverParameters.GetSolverParameterValue("VariableTolerance", DefaultTolerance, 0);
            maxIterations = (short)solverParameters.GetSolverParameterValue("MaxIterations", DefaultSolverMaximumIterations, 0);
            var blockId = solverParameters.GetSolverParameterValue("ShowBlockWithID", -1, -1);
            var parentId = solverParameters.GetSolverParameterValue("ShowBlockWithParentID", -1, -1);
            var equationlimit = solverParameters.GetSolverParameterValue("ShowBlocksLargerThan", 1000000000, 0);

            // Should we log iterations?
            if (BlockId.IsSame(blockId, parentId) || equationlimit < 1)
            {
                iterationLog = new StringBuilder();
            }
            else
            {
                iterationLog = null;
            }
        }

        /// <summary>
        /// Non-positive values fall back to the 1e-6 default; any parameter other than the two
        /// tolerances is ignored.
        /// </summary>
        public void ChangeSolverParameter(SolverParams parameter, double value)
        {
            if (parameter == SolverParams.SolverTolerance)
            {
                solverTol = value <= 0 ? DefaultTolerance : value;

                return;
            }

            if (parameter == SolverParams.VariableTolerance)
            {
                variableTol = value <= 0 ? DefaultTolerance : value;
            }
        }

        /// <summary>
        /// In dynamic mode the log is kept, so successive solves accumulate in one log; the method
        /// always succeeds.
        /// </summary>
        public bool PreSolve(bool resetStatus, bool dynamicMode)
        {
            if (iterationLog != null && !dynamicMode)
            {
                iterationLog.Clear();
            }

            return true;
        }

        public string GetId()
        {
            return equationSet.BlockId.ToString();
        }

        public override string ToString()
        {
            return SolverUtils.TypeAndSizeReport(this);
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Set by clipping and cleared at each Newton step; read by the messages and the diagnosis.
        /// </summary>
        private bool isAtBound;

        private bool isSingular;
        private bool equationEvaluationFailureOccurred;
        private bool isConverged;
        private bool lineSearchFailed;
        private string exceptionMessage;
        /// <summary>
        /// Static, so the format chosen by the latest constructor applies to all instances.
        /// </summary>
        private static string IterationLogFormat;
        private static string doubleFormat;
        private const short DefaultSolverMaximumIterations = 50;
        private const double DefaultTolerance = 0.000001;
        /// <summary>
        /// Limits only the Newton loop; the bisector receives no iteration limit from this solver.
        /// </summary>
        private short maxIterations;
        private double solverTol;
        private double variableTol;
        private readonly IEquationSystem equationSet;
        private short iterationNumber;
        private readonly IIterationHistoryCollection iterationHistoryCollection;
        private StringBuilder iterationLog;
        /// <summary>
        /// One-element buffer that the residual delegate fills with the derivative.
        /// </summary>
        private readonly double[] jacobianValues;
        /// <summary>
        /// Derivative at the last converged or bisector solution. It serves as the slope when
        /// ReuseJacobian is on and as the divisor in sensitivity analysis.
        /// </summary>
        private double jacobian;
        private bool isDynamic;

        private readonly Func<double> calculateResidualFunc;

        #endregion

        #region ISolverDiagnostics Members

        public BlockId BlockId => equationSet.BlockId;

        public bool CanReSolve { get; set; }

        #endregion

        #region Implementation of ISolverDiagnostics

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds where DEBUG is not
        /// defined.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private static void WriteToLog(string message = null)
        {
            if (message == null)
            {
                // just write a blank message to the log
                LogUtilities.WriteLine();
            }
            else
            {
                LogUtilities.WriteLine(message);
            }
        }

        #endregion

        #region 1 X 1 Solver v2 addition


        public void SetFailFast(bool value)
        {
            // Not implemented for Solver1x1
        }

        /// <summary>
        /// Accepts the full step when it lowers |r|. Otherwise it halves the step up to 15 times,
        /// with factors from 0.5 down to about 3.05e-5, and accepts the first point whose |r| is
        /// below 0.9 of the starting |r|. On failure it sets lineSearchFailed and evaluates at x
        /// again with a derivative, so the stored value and the derivative buffer return to the
        /// starting point.
        /// </summary>
        public double LineSearch(double x, double delta)
        {
            lineSearchFailed = false;
            var resid = Math.Abs(CalculateResidWithoutDeriv(x));

            // If this step looks good just take it without a line search
            if (Math.Abs(CalculateResidWithoutDeriv(x + delta)) < resid)
            {
                return x + delta;
            }

            // If that initial step doesn't look good, look in the area to find a better solution
            var factor = 1.0;
            // This local constant hides the field of the same name, so the search limit is
            // independent of the solver's iteration limit.
            const int maxIterations = 15;

            for (var i = 0; i < maxIterations; i++)
            {
                // Continue line search by halving step (delta * 1/2 * 1/4 * 1/8 * . . . )
                factor *= 0.5;

                // If this step looks better, take it.
                var newX = x + factor * delta;
                var newResid = CalculateResidWithoutDeriv(newX);

                var absResid = Math.Abs(newResid);
                AddToIterationLog(newResid, newX, newX - x, -1.1111, "Linesearch");

                // Requires a 10% reduction; for example, a starting |r| of 2 needs a new |r| below
                // 1.8.
                if (absResid / resid < 0.9)
                {
                    return newX;
                }
            }

            // If we got to this point we failed; return the same point.
            lineSearchFailed = true;

            CalculateResidWithDeriv(x, out _);
            return x;
        }

        #region Implementation of ISolver

        /// <summary>
        /// Divides the negated chain-rule sum returned by the system by the stored jacobian, so it
        /// depends on a completed solve. A DivideException is reported, with the formula and
        /// variable table, as a SensitivityAnalysisException that wraps it.
        /// </summary>
        public void CalculateSensitivity(SensitivityAnalysis sa)
        {
            var sumDeriveativesTimesSensitivities = equationSet.ChainRuleSensitivity(0, sa.GetSensitivityAnalysisResult);

            double dv1Dv2;
            try
            {
                dv1Dv2 = SimSciMath.Divide(-sumDeriveativesTimesSensitivities, jacobian);
            }
            catch (DivideException err)
            {
                // Division by zero error - jacobian is zero.
                // Report as error as we don't know where exactly it came from.
                var sensitivityVariableName =
                    equationSet.GetVariableNameFromGlobalIndex(sa.SensitivityVariableGlobalIndex);

                var equation = equationSet.GetSolnEquation(0);

                var ex = new StringBuilder();
                ex.AppendLine("Divide by zero in sensitivity analysis.");
                ex.AppendLine(StringUtilities.FormatWith("Block {0}: CalculateSensitivity() WRT {1}: Jacobian = {2}.", BlockId,
                    sensitivityVariableName, jacobian));
                ex.AppendLine(StringUtilities.FormatWith("Equation: {0}    {1}", EquationName,
                    equationSet.GetEquationDescription(0)));
                ex.AppendLine("Formula : " + equation.Formula);

                ex.AppendLine(equationSet.GetVariableInfoTable(equationSet.Equations[0], equation));

                throw new SensitivityAnalysisException(ex.ToString(), err);
            }

            // The same ratio is stored for every variable index the system lists.
            foreach (var entry in equationSet.GetVariableIndex())
            {
                var globalIndex = entry.Key;
                sa.SetSensitivityAnalysisResult(globalIndex, dv1Dv2);
            }
        }

        /// <summary>
        /// Yields only itself, because this solver has no child solvers.
        /// </summary>
        public IEnumerable<ISolver> GetSolversRecursive()
        {
            yield return this;
        }
        #endregion


        #endregion
    
        #region ISolver members without an effect here

        /// <summary>
        /// This solver has no fail fast mode (see SetFailFast).
        /// </summary>
        public bool GetFailFast() => false;

        /// <summary>
        /// This solver counts no sign changes and always reports 0.
        /// </summary>
        public int GetNumberOfSignChanged() => 0;

        /// <summary>
        /// Forwards the level to the equation system; the solver keeps no level of its own.
        /// </summary>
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
}
}
