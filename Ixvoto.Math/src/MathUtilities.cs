using System.Collections.Generic;

namespace Ixvoto.Math
{
    public static class MathUtilities
    {
        /// <summary>
        /// The segment of the increasing points x that holds value: i with x[i] &lt;= value &lt;
        /// x[i+1]. Below x[0] gives -1, at or above the last point gives x.Count - 1.
        /// </summary>
        public static int GetInterval(IReadOnlyList<double> x, double value)
        {
            if (value < x[0])
            {
                return -1;
            }

            var low = 0;
            var high = x.Count - 1;
            if (value >= x[high])
            {
                return high;
            }

            // x[low] <= value < x[high] holds throughout.
            while (high - low > 1)
            {
                var middle = (low + high) / 2;
                if (value < x[middle])
                {
                    high = middle;
                }
                else
                {
                    low = middle;
                }
            }

            return low;
        }

        /// <summary>
        /// True when x strictly increases. Otherwise pointWithError is the first index whose value
        /// is not above the one before it; it is -1 when x increases.
        /// </summary>
        public static bool IsMonotonic(IReadOnlyList<double> x, out int pointWithError)
        {
            for (var i = 1; i < x.Count; i++)
            {
                if (x[i] <= x[i - 1])
                {
                    pointWithError = i;
                    return false;
                }
            }

            pointWithError = -1;
            return true;
        }

        /// <summary>
        /// A report setting of 0 shows no iteration; n shows every n-th one, starting with
        /// iteration 0.
        /// </summary>
        public static bool OkToShowDataAtThisIteration(int iteration, int showEveryNthIteration)
        {
            return showEveryNthIteration > 0 && iteration % showEveryNthIteration == 0;
        }

        public static bool IsOutOfRange(double value, double minValue, double maxValue)
        {
            return value < minValue || value > maxValue;
        }
    }
}
