using System;
using System.Collections.Generic;
using System.Linq;
using SolutionEngine.Solvers;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Chooses the homotopy variable's value for each continuation step and extrapolates the
    /// other variables to it. A converged step doubles the next step (up to the maximum percent
    /// step); a failed one cuts it back to 40 % of the attempted step (down to the minimum percent
    /// step). The steps are taken from the last converged entry of the shared iteration list.
    /// </summary>
    public class ContinuationPredictor
    {
        /// <summary>
        /// How far the linear extrapolation from the last converged point can go before the first
        /// variable reaches one of its bounds.
        /// </summary>
        public class BoundExtrapolationData
        {
            public BoundExtrapolationData(double fractionToBound)
            {
                FractionToBound = fractionToBound;
            }

            /// <summary>
            /// Fraction of the remaining range that can be stepped before a bound is hit; 1 or more
            /// means no bound is in the way.
            /// </summary>
            public double FractionToBound { get; }
        }

        private readonly double startingValue;
        private readonly double finishingValue;
        private readonly List<ContinuationIterationData> iterationData;
        private readonly double[] lowerBounds;
        private readonly double[] upperBounds;
        private double minFraction = 1e-5;
        private double maxFraction = 1.0;
        private double nextFraction = 1.0;
        private BoundExtrapolationData boundData;

        public ContinuationPredictor(double startingValue, double finishingValue, List<ContinuationIterationData> iterationData,
            double[] lowerBounds = null, double[] upperBounds = null)
        {
            this.startingValue = startingValue;
            this.finishingValue = finishingValue;
            this.iterationData = iterationData;
            this.lowerBounds = lowerBounds;
            this.upperBounds = upperBounds;
            this.boundData = MissingBoundData;
        }

        public BoundExtrapolationData MissingBoundData { get; } = new BoundExtrapolationData(double.PositiveInfinity);

        public double Range => finishingValue - startingValue;

        /// <summary>
        /// The slope of every variable with respect to the homotopy variable at the last converged
        /// point, paired with that point's value; null when there is none.
        /// </summary>
        public Tuple<double, double[]> LastSlope { get; set; }

        /// <summary>
        /// When set, the next step is also cut back so that the extrapolation stays within the
        /// variable bounds.
        /// </summary>
        public bool StartWithinBounds { get; set; }

        public string BoundOption => StartWithinBounds ? "StartWithinBounds" : "IgnoreBounds";

        public int LastConvergedIteration
        {
            get
            {
                for (int i = iterationData.Count - 1; i >= 0; i--)
                {
                    if (iterationData[i].Converged)
                    {
                        return i;
                    }
                }

                return 0;
            }
        }

        public void SetSolverParameters(SolverParameters solverParameters)
        {
            minFraction = solverParameters.GetSolverParameterValue("HomotopyMinPercentStep", 1e-3, -1) / 100;
            maxFraction = solverParameters.GetSolverParameterValue("HomotopyMaxPercentStep", 100.0, 0.0) / 100;
            nextFraction = maxFraction;
        }

        public double GetNextValue()
        {
            double lastConverged = iterationData.Count == 0 ? startingValue : iterationData[LastConvergedIteration].HomotopyVariableValue;
            if (iterationData.Count > 1)
            {
                var last = iterationData.Last();
                nextFraction = last.Converged
                    ? Math.Min(maxFraction, 2 * Math.Abs(last.FractionStepAttempted))
                    : Math.Max(minFraction, 0.4 * Math.Abs(last.FractionStepAttempted));
            }

            if (StartWithinBounds && boundData.FractionToBound < nextFraction)
            {
                nextFraction = Math.Max(minFraction, boundData.FractionToBound);
            }

            double remaining = (finishingValue - lastConverged) / (Range == 0 ? 1 : Range);
            return remaining <= nextFraction ? finishingValue : lastConverged + nextFraction * Range;
        }

        /// <summary>
        /// The values at nextValue along the last slope from the last converged point; the given
        /// values when there is no slope.
        /// </summary>
        public double[] Extrapolate(double nextValue, double[] values)
        {
            if (LastSlope == null || LastSlope.Item2 == null)
            {
                return values;
            }

            double step = nextValue - LastSlope.Item1;
            return values.Select((v, i) => v + LastSlope.Item2[i] * step).ToArray();
        }

        /// <summary>
        /// How far (as a fraction of Range) the values can follow the last slope before the first
        /// one reaches its bound.
        /// </summary>
        public BoundExtrapolationData CalculateCutbackToBounds(double[] values)
        {
            boundData = MissingBoundData;
            if (LastSlope?.Item2 == null || lowerBounds == null || upperBounds == null)
            {
                return boundData;
            }

            for (int i = 0; i < values.Length && i < lowerBounds.Length; i++)
            {
                double change = LastSlope.Item2[i] * Range;
                double room = change > 0 ? upperBounds[i] - values[i] : values[i] - lowerBounds[i];
                if (change != 0 && !double.IsInfinity(room) && room / Math.Abs(change) < boundData.FractionToBound)
                {
                    boundData = new BoundExtrapolationData(room / Math.Abs(change));
                }
            }

            return boundData;
        }
    }
}
