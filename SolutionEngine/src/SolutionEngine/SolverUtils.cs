using System;
using Ixvoto.Utilities.Tracked;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Small helpers the solvers share.
    /// </summary>
    public static class SolverUtils
    {
        /// <summary>
        /// The ParallelOption solver parameter as a ParallelChoice; an unknown value gives
        /// Undefined.
        /// </summary>
        public static ParallelChoice ConvertToParallelChoice(int value)
        {
            return Enum.IsDefined(typeof(ParallelChoice), value) ? (ParallelChoice)value : ParallelChoice.Undefined;
        }

        /// <summary>
        /// Fail fast is used only when asked for and the block has at least failFastBlockSize
        /// equations.
        /// </summary>
        public static bool RecommendFailFast(bool value, int size, int failFastBlockSize)
        {
            return value && size >= failFastBlockSize;
        }

        public static string TypeAndSizeReport(ISolver solver)
        {
            return string.Format("{0} of size {1}", solver.GetType().Name, solver.Size());
        }

        public static int DivideRoundUp(int dividend, int divisor)
        {
            return (dividend + divisor - 1) / divisor;
        }

        /// <summary>
        /// Splits count items into at most maxParts slices of about equal length, each of at least
        /// minPerPart items where count allows. Returns the number of slices and the slice length;
        /// the last slice may be shorter.
        /// </summary>
        public static (int parts, int length) SubDivideEvenly(int count, int maxParts, int minPerPart)
        {
            int parts = Math.Max(1, Math.Min(maxParts, count / Math.Max(1, minPerPart)));
            int length = Math.Max(1, DivideRoundUp(count, parts));
            return (DivideRoundUp(count, length), length);
        }
    }
}
