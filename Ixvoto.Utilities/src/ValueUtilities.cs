using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    ///     Useful for comparing floating point values.
    /// </summary>
    public static class ValueUtilities
    {
        public const double RelativeTolerance = 1.0e-8;
        public const double AbsoluteTolerance = 1.0e-10;

        // Another common constant is 2^20 (1048576), see: http://en.wikipedia.org/wiki/Megabyte#Binary_measurement
        public const int OneMegabyte = Int32.MaxValue;

        /// <summary>
        /// A change counts only when it exceeds 1e-8 of the old value plus 1e-10. Example: with old
        /// = 100, new must move by more than 1.0000001e-6. The absolute term keeps comparisons
        /// against zero from flagging tiny noise.
        /// </summary>
        public static Boolean ValuesDiffer(this double newValue, double oldValue)
        {
            return Math.Abs(newValue - oldValue) > RelativeTolerance * Math.Abs(oldValue) + AbsoluteTolerance;
        }

        /// <summary>
        /// True when the value lies between the bounds, both included.
        /// </summary>
        public static bool IsInRange(this double value, double minValue, double maxValue)
        {
            return value >= minValue && value <= maxValue;
        }
    }
}
