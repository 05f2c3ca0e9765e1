/*
 * Inspects a solver's iteration history after a run and turns trends in the residual and variable
 * norms into diagnostic messages. CheckIterationHistoryForIssues asks HelperIterationHistory to
 * sum the signs of step-to-step changes in each norm, then maps the sums to at most one summary
 * message. A sum of 0 means the norm rose as often as it fell, or stayed put. When the linear
 * solver reported failure, the helper also logs conditioning messages. Every message goes into
 * SolverLog and sets HasModelErrorMessage, and the static classifiers read per-item sign sums the
 * same way.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Server.Solver.Interfaces;

    public class SolverIterationHistoryErrorProcessor
    {
        private readonly IIterationHistoryCollection iterationHistory;

        public List<string> SolverLog { get; } = new List<string>();

        public SolverIterationHistoryErrorProcessor(IIterationHistoryCollection iterationHistory, bool linearSolverReportedFailure)
        {
            this.LinearSolverReportedFailure = linearSolverReportedFailure;
            this.iterationHistory = iterationHistory;
        }

        public bool HasModelErrorMessage { get; private set; }

        public bool LinearSolverReportedFailure { get; }

        public string CheckIterationHistoryForIssues(double epsilon, int iterationThreshold)
        {
            // Infinite norms would make the differences meaningless, so no diagnosis is attempted
            // and nothing is logged.
            if (this.iterationHistory.HasInfiniteNorms())
            {
                return String.Empty;
            }

            var numIter = this.iterationHistory.Iterations;
            int fnorm1Behavior = 0;
            int fnorm2Behavior = 0;
            int vnorm1Behavior = 0;
            bool colSingularityDetected = false;
            bool rowSingularityDetected = false;

            // fnorm1Behavior starts at 0, and the helper returns the accumulated sum in its place.
            fnorm1Behavior = this.HelperIterationHistory(epsilon, numIter, fnorm1Behavior,
            out fnorm2Behavior, out vnorm1Behavior, out colSingularityDetected, out rowSingularityDetected);

            // A net sign sum of 0 for a residual norm after more than iterationThreshold
            // iterations means the error has stalled. Example: L1 norms 10, 8, 8, 9, 7 give
            // differences 0, +1, -1 from index 2 on, a sum of 0. The residual flags are suppressed
            // after a reported linear solver failure or a flagged singularity.
            var flag1 = fnorm1Behavior == 0 && numIter > iterationThreshold && !colSingularityDetected && !rowSingularityDetected
                && !LinearSolverReportedFailure;

            var flag2 = fnorm2Behavior == 0 && numIter > iterationThreshold && !colSingularityDetected && !rowSingularityDetected
                && !LinearSolverReportedFailure;

            // A negative sum means the residual fell more often than it rose, which is read as
            // slow convergence.
            var flag3 = (fnorm2Behavior < 0 || fnorm1Behavior < 0) && (numIter > 0 && !colSingularityDetected && !rowSingularityDetected)
                && !LinearSolverReportedFailure;

            // This flag ignores iterationThreshold and the failure checks: any run whose variable
            // L1 norm shows no net trend qualifies.
            var flag4 = vnorm1Behavior == 0 && numIter > 0;

            // Only the first true flag produces a message, so flag1 takes priority over the
            // others.
            var msg = IterationHistoryHelper(flag1, flag2, flag3, flag4);
            if (msg.Length > 0)
            {
                this.SolverLogAdd(msg);
                this.HasModelErrorMessage = true;
                return msg;
            }

            return String.Empty;
        }

        public void SolverLogAdd(string message)
        {
            this.SolverLog.Add(message);
        }

        /// <summary>
        /// Calculate component to identify errors.
        /// </summary>
        private int HelperIterationHistory(
            double epsilon,
            int numIter,
            int fnorm1Behavior,
            out int fnorm2Behavior,
            out int vnorm1Behavior,
            out bool colSingularityDetected,
            out bool rowSingularityDetected)
        {
            // Each list holds one norm per recorded iteration, and numIter must not exceed the
            // number of records. The loop starts at 2, so the change from iteration 0 to 1 is not
            // counted; with fewer than three iterations, every sum stays 0.
            List<double> fvecNorm1 = this.iterationHistory.IterationData.Select(d => d.ResidualL1Norm).ToList();
            List<double> fvecNorm2 = this.iterationHistory.IterationData.Select(d => d.ResidualL2Norm).ToList();
            List<double> xvecNorm1 = this.iterationHistory.IterationData.Select(d => d.VariableL1Norm).ToList();
            List<double> xvecNorm2 = this.iterationHistory.IterationData.Select(d => d.VariableL2Norm).ToList();

            fnorm2Behavior = 0;
            vnorm1Behavior = 0;

            colSingularityDetected = false;
            rowSingularityDetected = false;

            for (int i = 2; i < numIter; i++)
            {
                double fnorm1Difference = fvecNorm1[i] - fvecNorm1[i - 1];
                //Sign = -1 if fnorm1Difference < 0; 0 if fnorm1Difference == 0; 1 if fnorm1Difference > 0
                fnorm1Behavior += System.Math.Sign(fnorm1Difference);

                // as above with fnorm2
                double fnorm2Difference = fvecNorm2[i] - fvecNorm2[i - 1];
                fnorm2Behavior += System.Math.Sign(fnorm2Difference);

                // as above with xnorm1
                double xnorm1Difference = xvecNorm1[i] - xvecNorm1[i - 1];
                vnorm1Behavior += System.Math.Sign(xnorm1Difference);

                double xnorm2Difference = xvecNorm2[i] - xvecNorm2[i - 1];

                // After a reported failure, a column problem is suspected when the variable L1
                // norm stays put while its L2 norm moves and both residual norms move alike. A row
                // problem is the mirror case, with the residual and variable roles swapped.
                if (LinearSolverReportedFailure)
                {
                    // check here if possible Col singularity  

                    bool colSingularityPossible = System.Math.Abs(xnorm1Difference) < epsilon && System.Math.Abs(xnorm2Difference) > epsilon && System.Math.Abs(fnorm1Difference - fnorm2Difference) < epsilon;

                    // check here if possible Row singularity
                    bool rowSingularityPossible = System.Math.Abs(fnorm1Difference) < epsilon && System.Math.Abs(fnorm2Difference) > epsilon && System.Math.Abs(xnorm1Difference - xnorm2Difference) < epsilon;

                    // issue this message only once
                    bool rowColSingularityDetectedAlreadyOnce = !rowSingularityDetected && !colSingularityDetected;

                    if (colSingularityPossible)
                    {
                        this.AddMsgIteration("Some variable has lost independence", i);
                        colSingularityDetected = true;
                    }

                    if (rowSingularityPossible)
                    {
                        this.AddMsgIteration("Some equations are numerically redundant", i);
                        rowSingularityDetected = true;
                    }

                    // This is true on the first checked iteration, when neither flag is set yet. A
                    // general message for iteration i - 1 is then logged once and both flags are
                    // set; the specific messages above can still repeat later.
                    if (rowColSingularityDetectedAlreadyOnce)
                    {
                        this.AddMsgIteration(string.Empty, i - 1);
                        colSingularityDetected = true;
                        rowSingularityDetected = true;
                    }
                }
            }


            return fnorm1Behavior;
        }

        /// <summary>
        /// Every message, even one with an empty detail, marks the processor as having a model
        /// error.
        /// </summary>
        private void AddMsgIteration(string specificMsg, int iteration)
        {
            var helperMessage = StringUtilities.FormatWith("Model: Poor numerical conditioning detected at iteration: {0}. {1}", iteration, specificMsg);
            this.SolverLogAdd(helperMessage);
            this.HasModelErrorMessage = true;
        }

        /// <summary>
        /// Conditions are checked in order, so only the first true one's message is returned; each
        /// message starts with a line break.
        /// </summary>
        private static string IterationHistoryHelper(bool condition1, bool condition2, bool condition3, bool condition4)
        {
            if (condition1)
            {
                return "\r\nAbs sum of errors cannot be reduced further: low-fidelity model suspected";
            }

            if (condition2)
            {
                return "\r\nRMS error cannot be reduced further: low-fidelity model or bounds-issue";
            }

            if (condition3)
            {
                return "\r\nEquations appear to be converging slowly: need more iterations";
            }

            if (condition4)
            {
                return "\r\nVariables cannot move in a solution direction: initial estimates may be suspect";
            }

            return string.Empty;
        }

        /// <summary>
        /// iterations must be positive, and no sign sum can exceed it in magnitude, since each step
        /// adds at most 1 either way. behavior must be non-empty, because Max throws on an empty
        /// sequence.
        /// </summary>
        public static void AssertIterations(int iterations, int[] behavior)
        {
            AssertUtilities.IsTrue(iterations > 0);
            AssertUtilities.IsTrue(behavior.Max(v => System.Math.Abs(v)) <= iterations);
        }

        /// <summary>
        /// convert array of integers that represent different convergence properties
        /// to messages
        /// </summary>
        public static Dictionary<int, VariableHistoryErrorType> VarsWithIssues(int iterations, int[] behavior)
        {
            // Only three patterns are recorded: a sum of 0 (no net trend), +iterations (rose every
            // step) or -iterations (fell every step). Other items are left out of the result.
            SolverIterationHistoryErrorProcessor.AssertIterations(iterations, behavior);

            Dictionary<int, VariableHistoryErrorType> inds = new Dictionary<int, VariableHistoryErrorType>();

            for (int ivar = 0; ivar < behavior.Length; ivar++)
            {
                if (behavior[ivar] == 0)
                {                    
                    inds[ivar] = VariableHistoryErrorType.ConstantOrDithering;
                }

                else if (behavior[ivar] == iterations)
                {
                    inds[ivar] = VariableHistoryErrorType.MonotonicIncreasing; 
                }

                else if (behavior[ivar] == -iterations)
                {
                    inds[ivar] = VariableHistoryErrorType.MonotonicDecreasing; 
                }
            }

            return inds;
        }

        /// <summary>
        /// convert array of integers that represent different convergence properties
        /// to messages
        /// </summary>
        public static Dictionary<int, EquationHistoryErrorType> EquationsWithIssues(int iterations, int[] behavior)
        {
            // Uses the same three exact patterns as VarsWithIssues, plus the near-monotonic test
            // below for the remaining sums.
            SolverIterationHistoryErrorProcessor.AssertIterations(iterations, behavior);

            Dictionary<int, EquationHistoryErrorType> inds = new Dictionary<int, EquationHistoryErrorType>();

            for (int i = 0; i < behavior.Length; i++)
            {
                if (behavior[i] == 0)
                {
                    inds[i] = EquationHistoryErrorType.ConstantOrDithering;
                }

                else if (behavior[i] == iterations)
                {
                    inds[i] = EquationHistoryErrorType.Diverging;
                }

                else if (behavior[i] == -iterations)
                {
                    inds[i] = EquationHistoryErrorType.ConvergingSlowly;
                }

                else
                {
                    // Dividing by iterations + 1 means a sum must exceed three quarters of that.
                    // E.g. with 10 iterations, -9 gives about -0.82 and is ConvergingSlowly, while
                    // 8 gives about 0.73 and is not recorded.
                    double ratio = (double)behavior[i] / ((double)(iterations + 1));
                    if ((System.Math.Abs(ratio) > 0.75) && (behavior[i] < 0))
                    {
                        inds[i] = EquationHistoryErrorType.ConvergingSlowly;
                    }

                    if ((System.Math.Abs(ratio) > 0.75) && (behavior[i] > 0))
                    {
                        inds[i] = EquationHistoryErrorType.NonConvergent;
                    }
                }
            }

            return inds;
        }
    }
}
