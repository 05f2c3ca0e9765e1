// Stand-in for the Opera optimizer: the C++/CLI wrapper OperaWrapper.dll (the folder OperaWrapper/ keeps only its fields)
// over the native NLP solver SLV.NLPSolver_OPERA, which can't be had here. It optimizes on the feasible
// path only: every point is solved through the helper, the objective's slope to each independent variable
// is taken by a small difference, and the variables move up or down their slopes by their trust bounds,
// within their bounds, for as long as the objective improves.
using System;
using System.Linq;
using SolutionEngine.Framework;

namespace OperaWrapper
{
    public class OperaWrapper : IDisposable
    {
        private readonly IOperaHelper helper;
        private int solvedStatus;
        private string errorMessages = string.Empty;

        public OperaWrapper(IOperaHelper helper)
        {
            this.helper = helper;
        }

        public int GetSolvedStatus()
        {
            return this.solvedStatus;
        }

        public string GetErrorMessage()
        {
            return this.errorMessages;
        }

        /// <summary>
        /// Runs until no independent variable can move its objective further (4, optimized), out of
        /// iterations (3, improved, or 2, failure when it did not improve), a solve fails (2) or a stop is
        /// requested (1, abort). The equation system is left solved at the best point.
        /// </summary>
        public void Solve(Func<bool> stopRequested)
        {
            double[] x = this.helper.GetVariableValues();
            this.solvedStatus = this.Search(x, stopRequested);
            this.TrySolve(x, x, stopRequested, out _);
        }

        /// <summary>Moves x, the equation system's values, to the best point found; hands back the status.</summary>
        private int Search(double[] x, Func<bool> stopRequested)
        {
            double[] lower = this.helper.GetLowerBounds(), upper = this.helper.GetUpperBounds();
            double[] step = this.helper.GetTrustBounds();
            bool[] independent = this.helper.IsVarIndependent();
            int[] moved = Enumerable.Range(0, x.Length).Where(i => independent[i]).ToArray();
            double sign = this.helper.IsObjectiveGoalMaximize() ? 1 : -1;
            double start = this.helper.GetObjectiveVariableValue(), best = start;
            for (int iteration = 0; iteration < this.helper.GetMaxOptIterations(); iteration++)
            {
                // The objective's slope to each independent variable, over a thousandth of its trust bound.
                var slopes = new double[x.Length];
                foreach (int i in moved)
                {
                    double[] point = (double[])x.Clone();
                    double h = x[i] + (step[i] / 1000) <= upper[i] ? step[i] / 1000 : -step[i] / 1000;
                    point[i] += h;
                    if (!this.TrySolve(x, point, stopRequested, out _))
                    {
                        return stopRequested() ? 1 : 2;
                    }

                    slopes[i] = (this.helper.GetObjectiveVariableValue() - best) / h;
                }

                // A trust bound's move along each slope, towards the goal, within the bounds.
                double[] next = (double[])x.Clone();
                foreach (int i in moved)
                {
                    next[i] = Math.Min(upper[i], Math.Max(lower[i], x[i] + (Math.Sign(sign * slopes[i]) * step[i])));
                }

                if (moved.All(i => next[i] == x[i]))
                {
                    return 4;
                }

                if (!this.TrySolve(x, next, stopRequested, out double[] solved))
                {
                    return stopRequested() ? 1 : 2;
                }

                double objective = this.helper.GetObjectiveVariableValue();
                if (sign * (objective - best) > 0)
                {
                    Array.Copy(solved, x, x.Length);
                    best = objective;
                }
                else
                {
                    // No better: shorter moves, until they are too short to tell.
                    foreach (int i in moved)
                    {
                        step[i] /= 2;
                    }

                    if (moved.All(i => step[i] <= 1e-6 * (1 + Math.Abs(x[i]))))
                    {
                        return sign * (best - start) > 0 ? 4 : 2;
                    }
                }
            }

            return sign * (best - start) > 0 ? 3 : 2;
        }

        /// <summary>Solves the equation system at the point, from the previous one; false, with the message set, when it can't.</summary>
        private bool TrySolve(double[] previous, double[] point, Func<bool> stopRequested, out double[] solved)
        {
            solved = this.helper.GetFeasibleSolution(previous, point, stopRequested, out bool wasSuccessful, out _);
            if (!wasSuccessful)
            {
                this.errorMessages = stopRequested() ? "Optimization stopped." : "The flowsheet could not be solved at the optimizer's point.";
            }

            return wasSuccessful;
        }

        public void Dispose()
        {
        }
    }
}
