namespace Ixvoto.Utilities
{
    using System;

    /// <summary>
    /// Rounding of plot axis bounds and intervals to readable values. A power is counted the way the
    /// trend and profile axis managers use it: the number of decimals of a value below one
    /// (0.023 has power 2), and, for rounding to significant digits, the number of integer digits
    /// (42000 has power 5).
    /// </summary>
    public static class ScalingUtils
    {
        /// <summary>
        /// Rounds a small positive interval up to its first significant digit; the power is the
        /// number of decimals that digit needs (0.023 gives 0.03 and 2).
        /// </summary>
        public static (double Number, int Power) GetAutoScalingFactor(double interval)
        {
            var power = GetScientificPowForPositiveNumber(interval);
            var scale = Math.Pow(10, power);
            return (Math.Ceiling(Math.Round(interval * scale, 9)) / scale, power);
        }

        /// <summary>
        /// Scaling relative to a bound stops when the bound is zero: there is no magnitude to limit
        /// the interval's precision by.
        /// </summary>
        public static bool StopScaling(double value, double interval) => value.IsCloseTo(0) || Math.Abs(value) < interval;

        /// <summary>
        /// The decimals of a positive number's first significant digit: 0.023 gives 2, 1234 gives -3.
        /// </summary>
        public static int GetScientificPowForPositiveNumber(double value) => -(int)Math.Floor(Math.Log10(Math.Abs(value)));

        /// <summary>
        /// Rounds a value away from zero. When <paramref name="isPower"/> is false, to
        /// <paramref name="digits"/> significant digits, and the power returned is the value's count
        /// of integer digits; otherwise to a multiple of 10^<paramref name="digits"/> (and at least
        /// one <paramref name="factor"/>-th of the value's own magnitude), and the power returned is
        /// <paramref name="digits"/>.
        /// </summary>
        public static (double Number, int Power) GetRoundedValueInScientificNotation(double value, int digits, int factor, bool isPower)
        {
            if (value.IsCloseTo(0))
            {
                return (0, isPower ? digits : 0);
            }

            var integerDigits = (int)Math.Floor(Math.Log10(Math.Abs(value))) + 1;
            var stepPower = isPower ? Math.Max(digits, integerDigits - (int)Math.Round(Math.Log10(factor))) : integerDigits - digits;
            var step = Math.Pow(10, stepPower);
            var rounded = Math.Sign(value) * Math.Ceiling(Math.Round(Math.Abs(value) / step, 9)) * step;
            return (rounded, isPower ? digits : integerDigits);
        }

        /// <summary>
        /// Rounds a value to a multiple of 10^<paramref name="power"/>, toward zero when
        /// <paramref name="towardZero"/> is true, else down.
        /// </summary>
        public static double GetRoundedLowerValueInScientificNotation(double value, int power, bool towardZero)
        {
            var step = Math.Pow(10, power);
            var steps = Math.Round(value / step, 9);
            return (towardZero ? Math.Truncate(steps) : Math.Floor(steps)) * step;
        }

        /// <summary>
        /// Whether a value is shown in scientific notation on a scale: a nonzero value below one
        /// thousandth (the scale's revealed precision) in magnitude.
        /// </summary>
        public static bool IsScientificNotation(double value) => !value.IsCloseTo(0, double.Epsilon) && Math.Abs(value) < 0.001;
    }
}
