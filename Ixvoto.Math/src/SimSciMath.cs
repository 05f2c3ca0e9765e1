/*
 * Supplies guarded scalar math functions (division, logarithms, exponent, powers, roots,
 * trigonometry, min/max, sums and a smoothed select) that throw typed exceptions instead of
 * returning NaN, infinity or very large values. It also supplies vector helpers for norms, cosine
 * similarity, variance and picking indexes. Most scalar functions have a matching static
 * MethodInfo, resolved by reflection once when the type initialises. The IsZaldeLin* extension
 * predicates compare a given MethodInfo against those fields, so callers can tell which function a
 * method reference denotes. Two static settings, SelectRampOption and UsingTornSolver, are shared
 * process-wide, and Select reads SelectRampOption on every call to decide whether to throw after
 * computing its result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Ixvoto.Math.Exceptions;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

namespace Ixvoto.Math
{
    public static class SimSciMath
    {
        /// <summary>
        /// Read by Select on each call. EveryCall makes Select throw whenever its two branch values
        /// differ by more than 1e-9, and EndOfRun makes it throw on every call. Being static, a
        /// change applies to all callers at once.
        /// </summary>
        public static SelectRampExceptionOption SelectRampOption { get; set; }

        /// <summary>
        /// Process-wide flag backed by usingTornSolver; no other member of this class reads it, so
        /// any effect it has lies with the code that reads it.
        /// </summary>
        public static bool UsingTornSolver
        {
            get
            {
                return usingTornSolver;
            }

            set
            {
                usingTornSolver = value;
            }
        }

        /// <summary>
        /// Magnitude above which Exp and Pow throw PowerException rather than return. For Exp this
        /// means any argument above about 138.16, since ln(1e60) is roughly 138.16.
        /// </summary>
        private const double WarningValue = 1e60;
        /// <summary>
        /// Tan throws once the tangent's magnitude exceeds this, which happens within about 1e-10
        /// radians of an odd multiple of pi/2.
        /// </summary>
        private const double WarningTanValue = 1e10;

        /// <summary>
        /// Roughly one tenth of double.MaxValue (its exponent is 307, not 308), so these bounds sit
        /// well inside the double range.
        /// </summary>
        public const double DoubleMaxValue = 1.7976931348623158e+307;
        public const double DoubleMinValue = -1.7976931348623158e+307;

        /// <summary>
        /// Each field resolves a method of this class by name and exact parameter types. GetMethod
        /// returns null when no public method matches, so renaming a function here or changing its
        /// signature must be mirrored in its string and type array. Min, Max, Sum and Totalize
        /// resolve their params double[] overloads.
        /// </summary>
        public static readonly MethodInfo ExpDouble = typeof(SimSciMath).GetMethod("Exp", new[] { typeof(double) });
        public static readonly MethodInfo LogDouble = typeof(SimSciMath).GetMethod("Ln", new[] { typeof(double) });
        public static readonly MethodInfo Log10Double = typeof(SimSciMath).GetMethod("Log10", new[] { typeof(double) });
        public static readonly MethodInfo AbsDouble = typeof(SimSciMath).GetMethod("Abs", new[] { typeof(double) });
        public static readonly MethodInfo FlowSquareRootDouble = typeof(SimSciMath).GetMethod("FSqrt", new[] { typeof(double), typeof(double) });
        public static readonly MethodInfo SquareRootDouble = typeof(SimSciMath).GetMethod("Sqrt", new[] { typeof(double) });
        public static readonly MethodInfo PowerDouble = typeof(SimSciMath).GetMethod("Pow", new[] { typeof(double), typeof(double) });
        public static readonly MethodInfo SignDouble = typeof(SimSciMath).GetMethod("Sign", new[] { typeof(double) });
        public static readonly MethodInfo DivideDouble = typeof(SimSciMath).GetMethod("Divide", new[] { typeof(double), typeof(double) });
        public static readonly MethodInfo MinDoubleDouble = typeof(SimSciMath).GetMethod("Min", new[] { typeof(double[]) });
        public static readonly MethodInfo MaxDoubleDouble = typeof(SimSciMath).GetMethod("Max", new[] { typeof(double[]) });
        public static readonly MethodInfo DerDouble = typeof(SimSciMath).GetMethod("Der", new[] { typeof(double), typeof(double) });
        public static readonly MethodInfo SumDouble = typeof(SimSciMath).GetMethod("Sum", new[] { typeof(double[]) });
        /// <summary>
        /// Unlike SumDouble, this resolves LINQ's Enumerable.Sum over IEnumerable&lt;double&gt;,
        /// not the Sum(IEnumerable&lt;double&gt;) overload declared in this class.
        /// </summary>
        public static readonly MethodInfo SumEnumerableDouble = typeof(System.Linq.Enumerable).GetMethod("Sum", new[] { typeof(System.Collections.Generic.IEnumerable<double>) });
        public static readonly MethodInfo TearDouble = typeof(SimSciMath).GetMethod("Tear", new[] { typeof(double), typeof(double) });
        public static readonly MethodInfo SelectDouble = typeof(SimSciMath).GetMethod("Select", new[] { typeof(double), typeof(double), typeof(double), typeof(double) });
        public static readonly MethodInfo TotalizeDouble = typeof(SimSciMath).GetMethod("Totalize", new[] { typeof(double[]) });

        public static readonly MethodInfo SinDouble = typeof(SimSciMath).GetMethod("Sin", new[] { typeof(double) });
        public static readonly MethodInfo CosDouble = typeof(SimSciMath).GetMethod("Cos", new[] { typeof(double) });
        public static readonly MethodInfo TanDouble = typeof(SimSciMath).GetMethod("Tan", new[] { typeof(double) });
        public static readonly MethodInfo ArcSinDouble = typeof(SimSciMath).GetMethod("ArcSin", new[] { typeof(double) });
        public static readonly MethodInfo ArcCosDouble = typeof(SimSciMath).GetMethod("ArcCos", new[] { typeof(double) });
        public static readonly MethodInfo ArcTanDouble = typeof(SimSciMath).GetMethod("ArcTan", new[] { typeof(double) });

        /// <summary>
        /// The getter behind the indexer of Dictionary&lt;string, double&gt;, so IsZaldeLinGetValue
        /// can recognise a dictionary[key] lookup.
        /// </summary>
        public static readonly MethodInfo DoubleDictionaryGet = typeof(Dictionary<string, double>).GetMethod("get_Item", new[] { typeof(string) });

        private static bool usingTornSolver;

        /// <summary>
        /// Sets the flag through the property; false is also the field's default value.
        /// </summary>
        static SimSciMath()
        {
            SimSciMath.UsingTornSolver = false;
        }

        /// <summary>
        /// Floating-point division never throws, so the quotient is checked instead. 1/0 gives
        /// infinity and 0/0 gives NaN, and both raise DivideException carrying the operands. An
        /// infinite or NaN operand that yields an infinite or NaN quotient throws the same way.
        /// </summary>
        public static double Divide(double numerator, double denominator)
        {
            var result = numerator / denominator;

            // Check additionally for Infinity and NaN, numerator is usually non-zero if we are here.
            if (result.IsInfinityOrNan())
            {
                throw new DivideException(numerator, denominator, "Result of divide is infinity or NaN. Possible divide by 0.", null);
            }

            return result;
        }

        /// <summary>
        /// Zero and negative arguments throw NegativeLogException. NaN fails the comparison and
        /// reaches Math.Log, which returns NaN.
        /// </summary>
        public static double Ln(double arg)
        {
            if (arg <= 0)
            {
                throw new NegativeLogException(arg, "Log of a non-positive number", null);
            }

            return System.Math.Log(arg);
        }

        /// <summary>
        /// Same guard as Ln, applied before the base-10 logarithm.
        /// </summary>
        public static double Log10(double arg)
        {
            if (arg <= 0)
            {
                throw new NegativeLogException(arg, "Log of a non-positive number", null);
            }

            return System.Math.Log10(arg);
        }

        /// <summary>
        /// Exp(0) is 1 and passes, while Exp(200) exceeds WarningValue and throws PowerException
        /// with base e and the argument as exponent. Large negative arguments underflow toward 0
        /// and pass.
        /// </summary>
        public static double Exp(double arg)
        {
            var result = System.Math.Exp(arg);

            if (System.Math.Abs(result) > WarningValue || Double.IsNaN(result))
            {
                throw new PowerException(System.Math.E, arg, StringUtilities.FormatWith("Value of Exp(x) is very large ({0:0.0E+000})", result), null);
            }

            return result;
        }

        public static double Abs(double arg)
        {
            return System.Math.Abs(arg);
        }

        /// <summary>
        /// Equivalent to IN(1) ? IN(2) : IN(1);
        /// Double.Max value has very special meaning related to the initial guess for the torn variable.
        /// The value returns is a preferred value, but if calculations result in an error, then the other option is used.
        /// Use of this function also introduces iteration.
        /// </summary>
        /// <param name="arg1">Presets the torn variable to this value.</param>
        /// <param name="arg2">Presets the torn variable to this value if arg1 is Double.Max.</param>
        public static double Tear(double arg1, double arg2)
        {
            // Returns arg1 only when arg2 lies within 1e-8 of double.MaxValue; any other arg2,
            // including the DoubleMaxValue constant above, is returned as is. At that magnitude
            // the tolerance amounts to exact equality, so arg2 acts as a marker: Tear(5,
            // double.MaxValue) is 5 and Tear(5, 3) is 3.
            var isMax = System.Math.Abs(arg2 - Double.MaxValue) < 1e-8;

            if (isMax)
            {
                return arg1;
            }

            return arg2;
        }

        /// <summary>
        /// This function is the derivative operator. It is supposed to be used during integration with
        /// respect to explicit variables.
        /// </summary>
        public static double Der(double arg1, double arg2)
        {
            // Returns arg2 unchanged and ignores arg1. DerDouble and IsZaldeLinDer let callers
            // recognise references to this method.
            return arg2;
        }

        /// <summary>
        /// Plain left-to-right accumulation; an empty array gives 0 and any NaN propagates to the
        /// result.
        /// </summary>
        public static double Sum(params double[] arg)
        {
            var result = 0.0;
            for (var i = 0; i < arg.Length; i++)
            {
                result += arg[i];
            }

            return result;
        }

        /// <summary>
        /// Just like Sum().  Added so results would be explicitly labeled as Totalize. 
        /// </summary>
        public static double Totalize(params double[] arg)
        {
            // Delegates to Sum, so the numbers are identical. Being a separate method gives it its
            // own MethodInfo, TotalizeDouble, so IsZaldeLinTotalize can tell it apart from Sum.
            return Sum(arg);
        }

        /// <summary>
        /// Overload for sequences; the identity selector routes to Enumerable.Sum, which returns 0
        /// for an empty sequence.
        /// </summary>
        public static double Sum(IEnumerable<double> arg)
        {
            return arg.Sum(value => value);
        }

        /// <summary>
        /// With exactly two finite values it compares them directly. Any other count, or infinite
        /// or NaN input, falls back to Enumerable.Min. An empty array returns 0.0, where
        /// Enumerable.Min would throw.
        /// </summary>
        public static double Min(params double[] arg)
        {
            if (arg.Length == 2)
            {
                var v1 = arg[0];
                var v2 = arg[1];

                if (!v1.IsInfinityOrNan() && !v2.IsInfinityOrNan())
                {
                    return v1 < v2 ? v1 : v2;
                }
            }

            return arg.Length > 0 ? arg.Min(value => value) : 0.0;
        }

        /// <summary>
        /// Mirror of Min: Max(2, 7) takes the direct comparison and returns 7, Max(1, 2, 3) goes
        /// through Enumerable.Max, and Max() returns 0.0.
        /// </summary>
        public static double Max(params double[] arg)
        {
            if (arg.Length == 2)
            {
                var v1 = arg[0];
                var v2 = arg[1];

                if (!v1.IsInfinityOrNan() && !v2.IsInfinityOrNan())
                {
                    return v1 > v2 ? v1 : v2;
                }
            }

            return arg.Length > 0 ? arg.Max(value => value) : 0.0;
        }

        /// <summary>
        /// Signed square root that turns linear near zero. At or beyond the clipping magnitude
        /// |minX| it returns sign(argument)*sqrt(|argument|); inside it returns
        /// argument/sqrt(minX), which meets the root branch at argument = minX. With minX = 4,
        /// FSqrt(9, 4) is 3, FSqrt(-9, 4) is -3, FSqrt(1, 4) is 0.5 and FSqrt(4, 4) is 2 either
        /// way.
        /// </summary>
        public static double FSqrt(double argument, double minX)
        {
            // NaN and infinite arguments are rejected before either branch is chosen.
            if (Double.IsNaN(argument) || Double.IsInfinity(argument))
            {
                throw new SquareRootException(argument, "Argument is out of range", null);
            }

            // With minX = 0 this test holds for every finite argument, so the linear branch is
            // never reached and no division by zero occurs.
            if (System.Math.Abs(argument) >= System.Math.Abs(minX))
            {
                if (argument >= 0)
                {
                    return System.Math.Sqrt(argument);
                }

                return -System.Math.Sqrt(-argument);
            }

            // A negative minX makes Math.Sqrt return NaN, so Divide throws DivideException. The
            // catch rewraps that as SquareRootException, naming the clipping value.
            try
            {
                return SimSciMath.Divide(argument, System.Math.Sqrt(minX));
            }
            catch (DivideException e)
            {
                throw new SquareRootException(argument, StringUtilities.FormatWith("Clipping value for FSqrt is negative: {0}", minX), e);
            }
        }

        /// <summary>
        /// Negative arguments throw SquareRootException. L2Norm calls this, so its sum of squares
        /// passes through the same guard.
        /// </summary>
        public static double Sqrt(double arg)
        {
            if (arg < 0)
            {
                throw new SquareRootException(arg, "Square root of a negative number", null);
            }

            return System.Math.Sqrt(arg);
        }

        /// <summary>
        /// Two guards apply. A negative base with a fractional exponent throws before computing,
        /// because the real result is undefined. A result above WarningValue in magnitude, or NaN,
        /// throws afterwards. Pow(-8, 3) gives -512, Pow(-8, 0.5) throws the first way and Pow(10,
        /// 61) the second.
        /// </summary>
        public static double Pow(double baseValue, double exponentValue)
        {
            if (baseValue < 0 && !IsInteger(exponentValue))
            {
                throw new PowerException(baseValue, exponentValue, null);
            }

            var result = System.Math.Pow(baseValue, exponentValue);

            if (System.Math.Abs(result) > WarningValue || Double.IsNaN(result))
            {
                throw new PowerException(baseValue, exponentValue, StringUtilities.FormatWith("Value of power operation is very large ({0:0.0E+000})", result), null);
            }

            return result;
        }

        /// <summary>
        /// Zero counts as positive, so Sign(0) is 1.0. NaN fails the test and gives -1.0, so the
        /// result is never 0.
        /// </summary>
        public static double Sign(double arg)
        {
            return arg >= 0 ? 1.0 : -1.0;
        }

        /// <summary>
        /// Compute the cosine similarity between two vectors.
        /// if x[*] =0 and y[*] = 0 -> 1, if x or y [*] = 0-> 0  
        /// </summary> 
        public static double CosineSimilarity(this IReadOnlyList<double> x, IReadOnlyList<double> y)
        {
            // Invalid input is logged and mapped to 0 instead of throwing. Norms below 1e-12 count
            // as zero: two zero vectors are treated as identical and give 1, and one zero vector
            // gives 0. Otherwise the result is dot(x, y)/(|x||y|); for x = (1, 0) and y = (1, 1)
            // that is 1/(1*1.414), about 0.707.
            if (x == null || y == null)
            {
                LogUtilities.WriteLine("Cosine Similarity: Vectors cannot be null");
                return 0;
            }

            if (x.Count != y.Count)
            {
                LogUtilities.WriteLine(StringUtilities.FormatWith("Cosine Similarity: Vectors must have same size: {0} vs {1}", x.Count, y.Count));
                return 0;
            }

            var xl2Norm = x.L2Norm();
            var yL2Norm = y.L2Norm();

            if (xl2Norm < 1e-12 && yL2Norm < 1e-12)
            {
                return 1;
            }

            if (xl2Norm < 1e-12 || yL2Norm < 1e-12)
            {
                LogUtilities.WriteLine(StringUtilities.FormatWith("Cosine Similarity: x or y are zero : {0} vs {1}", xl2Norm, yL2Norm));
                return 0;
            }

            var dot = 0.0;
            for (var i = 0; i < x.Count; i++)
            {
                dot += x[i] * y[i];
            }

            return dot / (xl2Norm * yL2Norm);
        }

        /// <summary>
        /// Population variance: the mean of squared deviations, dividing by n rather than n-1. For
        /// (1, 3) the mean is 2 and the variance 1. The sequence is enumerated twice, once per
        /// Average call, and null or empty input gives (0, 0).
        /// </summary>
        public static (double mean, double variance) Variance(this IEnumerable<double> x)
        {
            if (CollectionUtilities.IsNullOrEmpty(x))
            {
                return (0.0, 0.0);
            }

            var mean = x.Average();
            var variance = x.Average(value => (value - mean) * (value - mean));

            return (mean, variance);
        }

        /// <summary>
        /// Returns the mean and population variance of the trailing numberOfPoints values. With 10
        /// values and numberOfPoints 3, fromIndex is 7 and values 7 to 9 are used. A numberOfPoints
        /// at or above the count uses all values. Zero or a negative count skips everything, so
        /// Variance gets an empty list and returns (0, 0).
        /// </summary>
        public static (double mean, double variance) AverageOfLastPoints(this IList<double> values, int numberOfPoints)
        {
            if (CollectionUtilities.IsNullOrEmpty(values))
            {
                return (0.0, 0.0);
            }

            var fromIndex = System.Math.Max(0, values.Count - numberOfPoints);
            return Variance(values.Skip(fromIndex).ToList());
        }

        /// <summary>
        /// Returns the mean, the population standard deviation and their ratio std/mean. All-zero
        /// input reports a coefficient of positive infinity. A zero mean with nonzero spread, such
        /// as (-1, 1), reaches the division, and floating-point division gives infinity there too.
        /// </summary>
        public static (double mean, double stdev, double coefficient) CalculateCoefficientOfVariation(this IList<double> values)
        {
            if (CollectionUtilities.IsNullOrEmpty(values))
            {
                return (0.0, 0.0, 0.0);
            }

            var (average, variance) = values.Variance();

            var std = System.Math.Sqrt(variance);
            if (std == 0 && average == 0)
            {
                return (average, std, Double.PositiveInfinity);
            }

            return (average, std, std / average);
        }

        /// <summary>
        /// Sum of absolute values; null and empty input give 0.
        /// </summary>
        public static double L1Norm(this IReadOnlyList<double> x)
        {
            if (x == null)
            {
                return 0;
            }

            var sum = 0.0;
            for (var i = 0; i < x.Count; i++)
            {
                sum += System.Math.Abs(x[i]);
            }

            return sum;
        }

        /// <summary>
        /// Euclidean length computed through the guarded Sqrt. A sum of squares is never negative,
        /// so the guard does not fire for real input; null or empty input gives 0, and (3, 4) gives
        /// 5.
        /// </summary>
        public static double L2Norm(this IReadOnlyList<double> x)
        {
            if (x == null)
            {
                return 0;
            }

            var sum = 0.0;
            for (var i = 0; i < x.Count; i++)
            {
                sum += x[i] * x[i];
            }

            return SimSciMath.Sqrt(sum);
        }

        /// <summary>
        /// Largest absolute entry. The scan starts from 0, so null or empty vectors give 0, and
        /// (-7, 2) gives 7.
        /// </summary>
        public static double MaxNorm(this IReadOnlyList<double> x)
        {
            if (x == null)
            {
                return 0;
            }

            var maxValue = 0.0;
            for (var i = 0; i < x.Count; i++)
            {
                maxValue = System.Math.Max(System.Math.Abs(x[i]), maxValue);
            }

            return maxValue;
        }

        /// <summary>
        /// Collect index of values that add more than filter*L1-Norm, 
        /// if the filter value is to small, only return one element. handle the special case
        /// where adding the greater abs value still unable to reach the filter.
        /// </summary>
        public static IReadOnlyList<int> FilterVectorIndexes(this IReadOnlyList<double> vector, double filter)
        {
            // The threshold is the L1 norm times filter. Indexes are then taken in order of
            // descending magnitude until their magnitudes add up to at least that threshold. For
            // (3, -1, 0.5, 0.5) and filter 0.5 the threshold is 2.5: index 0 alone reaches 3, and
            // the step below adds index 1, giving (0, 1). A filter of 0 or less leaves the loop
            // unentered and returns an empty list.
            var filterValue = vector.Sum(v => System.Math.Abs(v)) * filter;

            var index = Enumerable.Range(0, vector.Count).ToArray();
            var value = vector.Select(v => System.Math.Abs(v)).ToArray();

            // Sorts the magnitudes ascending and permutes index in step, so index[k] keeps naming
            // the original position of value[k]. The order among equal magnitudes is not fixed,
            // because Array.Sort is not stable.
            Array.Sort(value, index);

            // Reversing gives descending order, so the loop below consumes the largest magnitudes
            // first.
            var sortedValue = Enumerable.Reverse(value).ToList();
            var sortedIndex = Enumerable.Reverse(index).ToList();

            var result = new List<int>();

            var when = 0;
            var sum = 0.0;
            // when counts the indexes taken; after the loop it points one past the last position
            // used.
            for (sum = 0.0; sum < filterValue && when < vector.Count; when++)
            {
                sum += sortedValue[when];

                var col = sortedIndex[when];
                result.Add(col);
            }

            // Reached when the largest entry alone met the threshold. Here when equals 1, so
            // sortedValue[1] is the second-largest magnitude. Its index is appended only if that
            // magnitude exceeds 1e-16, so a vector with a single nonzero entry still yields one
            // index.
            if (when == 1 && vector.Count > 1 && System.Math.Abs(sortedValue[when]) > 1e-16)
            {
                //We always need to have more than one column, else there are convergence/oscillation issues.
                //The condition for this scenario is, typically when 1) there is only one nonzero column and the rest are 0, or
                // 2) there is only one column significantly larger than the others.).

                var col = sortedIndex[when];
                result.Add(col);
            }

            return result;
        }

        public static double Sin(double arg)
        {
            return System.Math.Sin(arg);
        }

        public static double Cos(double arg)
        {
            return System.Math.Cos(arg);
        }

        /// <summary>
        /// The tangent is checked against WarningTanValue, and NaN, as produced by an infinite
        /// argument, also throws. The DivideException reports the cosine and the sine of the
        /// argument as its two operands.
        /// </summary>
        public static double Tan(double arg)
        {
            var result = System.Math.Tan(arg);
            if (System.Math.Abs(result) > WarningTanValue || Double.IsNaN(result))
            {
                throw new DivideException(System.Math.Cos(arg), System.Math.Sin(arg), "Tan function value is large and approaching Infinity", null);
            }

            return System.Math.Tan(arg);
        }

        /// <summary>
        /// Arguments outside [-1, 1] throw OutOfRangeException with the bounds. NaN fails both
        /// comparisons and reaches Math.Asin, which returns NaN.
        /// </summary>
        public static double ArcSin(double arg)
        {
            if (arg < -1 || arg > 1)
            {
                throw new OutOfRangeException(-1, 1, arg, "Out of Range Exception.", null);
            }

            return System.Math.Asin(arg);
        }

        /// <summary>
        /// Same domain guard as ArcSin, applied before Math.Acos.
        /// </summary>
        public static double ArcCos(double arg)
        {
            if (arg < -1 || arg > 1)
            {
                throw new OutOfRangeException(-1, 1, arg, "Out of Range Exception.", null);
            }

            return System.Math.Acos(arg);
        }

        public static double ArcTan(double arg)
        {
            return System.Math.Atan(arg);
        }

        /// <summary>
        /// Linear scan for the largest magnitude. The strict comparison keeps the first of equal
        /// magnitudes, so (2, -5, 5) gives 1, and null or empty input gives -1.
        /// </summary>
        public static int IndexOfMaximumAbsoluteValue(this IReadOnlyList<double> x)
        {
            if (CollectionUtilities.IsNullOrEmpty(x))
            {
                return -1;
            }

            var count = x.Count;
            var index = 0;
            var maxAbsoluteValue = System.Math.Abs(x[0]);

            for (var i = 1; i < count; i++)
            {
                var absolute = System.Math.Abs(x[i]);

                if (maxAbsoluteValue < absolute)
                {
                    maxAbsoluteValue = absolute;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the positions of up to numberOfValues entries with the largest magnitudes, in
        /// order of descending magnitude. A count below 2, including 0 or a negative count, still
        /// returns the single largest position, and null or empty input returns an empty list.
        /// </summary>
        public static List<int> IndexesOfMaxNAbsoluteValues(this List<double> x, int numberOfValues)
        {
            var indexes = new List<int>();

            if (CollectionUtilities.IsNullOrEmpty(x))
            {
                return indexes;
            }

            if (numberOfValues < 2)
            {
                indexes.Add(x.IndexOfMaximumAbsoluteValue());
                return indexes;
            }

            // OrderByDescending is stable, so equal magnitudes keep their list order. Only the
            // values are carried forward, and their positions are recovered below.
            var sortedValues = x.OrderByDescending(i => System.Math.Abs(i)).Take(numberOfValues);
            foreach (var value in sortedValues)
            {
                // IndexOf matches exact values, so 4 and -4 are told apart, but a repeated value
                // first finds its earliest occurrence again. For (4, 1, 4) with two wanted, the
                // first 4 maps to 0; the second 4 hits 0 again, then the loop searches on and
                // finds 2.
                var currentIndex = x.IndexOf(value);

                // Steps forward past positions already taken, trying at most numberOfValues + 1
                // times. IndexOf returning -1 ends the loop, because -1 is never added to the
                // list.
                for (var index = 0; indexes.Contains(currentIndex) && index <= numberOfValues; index++)
                {
                    currentIndex = x.IndexOf(value, currentIndex + 1);
                }

                // Guards against IndexOf finding no further occurrence of the value.
                if (currentIndex > -1)
                {
                    indexes.Add(currentIndex);
                }
            }
            return indexes;
        }

        /// <summary>
        /// Finds the Index of Maximum Absolute Difference between two lists
        /// </summary>
        /// <param name="first">first list</param>
        /// <param name="second">second list</param>
        /// <param name="delta">Maximum Absolute Difference between two lists</param>
        /// <returns>Index of Maximum Difference between two lists</returns>
        public static int IndexOfMaximumAbsoluteDifference(this IReadOnlyList<double> first, IReadOnlyList<double> second, out double delta)
        {
            // Null lists, or lists of different lengths, give index -1 and delta 0. Otherwise a
            // scan keeps the first position with the largest |first[i] - second[i]|: for (1, 5, 2)
            // against (1, 2, 6) the differences are 0, 3 and 4, so it returns 2 with delta 4. Two
            // empty lists leave delta at its starting value of -999 and return -1, and positions
            // whose difference is NaN never pass the comparison.
            if (first == null || second == null || first.Count != second.Count)
            {
                delta = 0;
                return -1;
            }

            delta = -999;
            var index = -1;
            for (var i = 0; i < first.Count; i++)
            {
                var result = System.Math.Abs(first[i] - second[i]);
                if (result > delta)
                {
                    delta = result;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Switches from yLeft to yRight as x crosses zero. With deltaX 0 the switch is a step;
        /// with a positive deltaX it is a linear ramp over [-deltaX, deltaX].
        /// </summary>
        public static double Select(double x, double yRight, double yLeft, double deltaX)
        {
            if (deltaX < 0)
            {
                throw new ArgumentException(StringUtilities.FormatWith("Delta value for select is negative: {0}", deltaX));
            }

            double result;
            if (deltaX == 0.0)
            {
                // With no ramp width the switch is a step at zero, and x = 0 takes yRight.
                result = (x >= deltaX) ? yRight : yLeft;
            }
            else if (x > deltaX)
            {
                result = yRight;
            }
            else if (x < -deltaX)
            {
                result = yLeft;
            }
            else
            {
                // Linear blend inside the ramp: yLeft at x = -deltaX, the average at x = 0 and
                // yRight at x = deltaX. With deltaX 1, yRight 10 and yLeft 0, x = 0.5 gives
                // (1.5*10 + 0.5*0)/2 = 7.5.
                result = ((1 + x / deltaX) * yRight + (1 - x / deltaX) * yLeft) / 2;
            }

            // Both option checks run after result is computed, so the thrown exceptions carry the
            // value the call would have returned, along with its inputs. Under EveryCall, branch
            // values equal to within 1e-9 return normally.
            if (SelectRampOption == SelectRampExceptionOption.EveryCall && System.Math.Abs(yLeft - yRight) > 1e-9)
            {
                throw new SelectRampExceptionDuringRun(x, deltaX, result, yLeft, yRight);
            }

            if (SelectRampOption == SelectRampExceptionOption.EndOfRun)
            {
                throw new SelectRampExceptionAfterRun(x, deltaX, result, yLeft, yRight);
            }

            return result;
        }

        public static bool IsZaldeLinGetValue(this MethodInfo info)
        {
            // Each IsZaldeLin* predicate first passes info to ThrowIfNullArgument, then compares
            // it with one cached MethodInfo field using ==. This one matches the dictionary
            // indexer getter.
            info.ThrowIfNullArgument("info", "IsZaldeLinGetValue");
            return info == DoubleDictionaryGet;
        }

        public static bool IsZaldeLinExp(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinExp");
            return info == ExpDouble;
        }

        public static bool IsZaldeLinSin(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinSin");
            return info == SinDouble;
        }

        public static bool IsZaldeLinCos(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinCos");
            return info == CosDouble;
        }

        public static bool IsZaldeLinTan(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinTan");
            return info == TanDouble;
        }

        public static bool IsZaldeLinArcSin(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinArcSin");
            return info == ArcSinDouble;
        }

        public static bool IsZaldeLinArcCos(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinArcCos");
            return info == ArcCosDouble;
        }

        public static bool IsZaldeLinArcTan(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinArcTan");
            return info == ArcTanDouble;
        }

        public static bool IsZaldeLinNaturalLogarithm(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsNaturalLogrithm");
            return info == LogDouble;
        }

        public static bool IsZaldeLinCommonLogarithm(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsCommonLogrithm");
            return info == Log10Double;
        }

        public static bool IsZaldeLinFlowSquareRoot(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinFlowSquareRoot");
            return info == FlowSquareRootDouble;
        }

        public static bool IsZaldeLinSquareRoot(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinSquareRoot");
            return info == SquareRootDouble;
        }

        public static bool IsZaldeLinPowerVariableExponent(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinPowerVariableExponent");
            return info == PowerDouble;
        }

        public static bool IsZaldeLinAbs(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinAbs");
            return info == AbsDouble;
        }

        public static bool IsZaldeLinDer(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinDer");
            return info == DerDouble;
        }

        public static bool IsZaldeLinTear(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinTear");
            return info == TearDouble;
        }

        public static bool IsZaldeLinSum(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinSum");
            return info == SumDouble;
        }

        public static bool IsZaldeLinTotalize(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinTotalize");
            return info == TotalizeDouble;
        }

        public static bool IsZaldeLinSign(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinSign");
            return info == SignDouble;
        }

        public static bool IsZaldeLinMax(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinMax");
            return info == MaxDoubleDouble;
        }

        public static bool IsZaldeLinMin(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinMin");
            return info == MinDoubleDouble;
        }

        public static bool IsZaldeLinDivide(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinDivide");
            return info == DivideDouble;
        }

        public static bool IsZaldeLinSelect(this MethodInfo info)
        {
            info.ThrowIfNullArgument("info", "IsZaldeLinSelect");
            return info == SelectDouble;
        }

        private static bool IsInteger(double value)
        {
            // Whole numbers leave a zero remainder modulo 1, so 3.0 and -2.0 pass and 2.5 fails.
            // NaN and infinities give a NaN remainder and fail.
            return value % 1.0 == 0;
        }
    }
}
