/*
 * Builds a piecewise cubic Hermite interpolant from points ordered by x. The constructor splits
 * the tuples into parallel x and y lists and drops near-duplicate x values. It then validates the
 * data (at least three points, monotonic x) and derives segment widths, secants, per-point slopes
 * and normal-line data, in that order. Evaluate and EvaluateSecondDerivative blend end values and
 * end slopes inside a segment. Outside the data, Evaluate extends the end tangents as straight
 * lines. Failures are reported through error-code enums with PositiveInfinity outputs rather than
 * exceptions, and every evaluator checks the stored structural error first.
 */
namespace Ixvoto.Math.Interpolation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities;
    using static Ixvoto.Utilities.StringUtilities;

    /// <summary>
    /// Cubic spline interpolator requiring at least three points.
    /// </summary>
    public class SimSciSpline : IInterpolator
    {
        private readonly int numberOfPoints;

        /// <summary>
        /// x and y are parallel lists in which index i is one input point; filtering removes
        /// entries from both together so their lengths stay equal.
        /// </summary>
        private readonly List<double> x;

        private readonly List<double> y;

        /// <summary>
        /// One entry per segment, secant[i] = (y[i + 1] - y[i]) / h[i], so n points give n - 1
        /// entries.
        /// </summary>
        private readonly List<double> secant;

        /// <summary>
        /// width of each segment
        /// </summary>
        private readonly List<double> h;

        /// <summary>
        /// slope at each point
        /// </summary>
        private List<double> slope;

        /// <summary>
        /// One entry per point holding its x, its y and the slope of the normal line there.
        /// </summary>
        private List<(double, double, double)> normalVector;

        /// <summary>
        /// Set by ValidateInput; any value other than NoError means h, secant and slope were never
        /// built.
        /// </summary>
        private StructuralErrorCodes structuralErrorCode;

        /// <summary>
        /// Holds the point count for TooFewInputPoints, the index reported by IsMonotonic for
        /// non-monotonic x, and -1 when valid.
        /// </summary>
        private int inputPointWithError;

        private readonly string independentVariable;
        private readonly string dependentVariable;

        /// <summary>
        /// Initialize a new instance of the <see cref="SimSciSpline" /> class with an ordered series of points.
        /// </summary>
        /// <param name="orderedPoints">Series of points ordered by increasing X value (where Item1 is X and Item2 is Y).</param>
        public SimSciSpline(IEnumerable<Tuple<double, double>> orderedPoints, string independentVariable = "x",
            string dependentVariable = "y")
        {
            this.independentVariable = independentVariable;
            this.dependentVariable = dependentVariable;


            this.x = new List<double>();
            this.y = new List<double>();
            foreach (var point in orderedPoints)
            {
                this.x.Add(point.Item1);
                this.y.Add(point.Item2);
            }

            // Filtering runs before counting, so numberOfPoints and validation see the
            // deduplicated data.
            this.FilterDuplicateXPoints();

            this.numberOfPoints = this.x.Count;

            // Returning here leaves h, secant, slope and the normal vector null.
            if (!this.ValidateInput())
            {
                //no need to continue we dont have at least three increasing points to create a spline from
                return;
            }

            this.h = new List<double>();

            this.secant = new List<double>();

            // Example: x = [0, 1, 3], y = [0, 2, 2] gives h = [1, 2] and secant = [2, 0].
            for (int i = 0; i < this.numberOfPoints - 1; i++)
            {
                var width = this.x[i + 1] - this.x[i];
                h.Add(width);

                var height = this.y[i + 1] - this.y[i];
                this.secant.Add(height / width);
            }

            // Slopes read secant and the normal vector reads slope, so this order is required.
            this.CalculateSlopes();
            CalculateNormalVector();
        }


        private void FilterDuplicateXPoints()
        {
            if (this.x.Count <= 1)
            {
                return;
            }

            var duplicateTolerance = 0.000000001;
            // The tolerance scales with the span from first to last x: for x from 0 to 10 it is
            // 1e-8, so x = [0, 1e-9, 5, 10] keeps [0, 5, 10]. If the last x is below the first,
            // the tolerance is negative and nothing is dropped, leaving the ordering to
            // ValidateInput.
            var minValueTolerance = duplicateTolerance * (this.x.Last() - this.x.First());

            // In-place compaction compares each point with the last kept one, so within a run of
            // near-equal x only the first point and its y survive.
            var writeIndex = 1;
            for (var readIndex = 1; readIndex < this.x.Count; ++readIndex)
            {
                if (Math.Abs(this.x[readIndex] - this.x[writeIndex - 1]) <= minValueTolerance)
                {
                    continue;
                }

                this.x[writeIndex] = this.x[readIndex];
                this.y[writeIndex] = this.y[readIndex];
                writeIndex++;
            }

            // Trims the stale tail left by compaction from both lists together.
            if (writeIndex < this.x.Count)
            {
                this.x.RemoveRange(writeIndex, this.x.Count - writeIndex);
                this.y.RemoveRange(writeIndex, this.y.Count - writeIndex);
            }
        }

        /// <summary>
        /// create a summary as a string that can be later printes as a message during runtime
        /// </summary>
        public string ToSummaryString()
        {
            // The pooled builder goes back to its pool through ToStringAndFree, which is why each
            // return below ends with that call.
            var builder = PooledStringBuilder.GetInstance();
            var stringBuilder = builder.Builder;
            stringBuilder.AppendLine("  {0,-10} {1,-10} {2,-10} {3,-10} {4,-10} {5,-10}".FormatWith("Point", "X", "Y", "h", "Secant", "Slope"));
            // On a structural error only the header row is written, since h, secant and slope do
            // not exist.
            if (this.structuralErrorCode != StructuralErrorCodes.NoError)
            {
                return builder.ToStringAndFree();
            }

            for (int i = 0; i < this.numberOfPoints - 1; ++i)
            {
                stringBuilder.AppendLine("  {0,-10} {1,-10} {2,-10} {3,-10} {4,-10} {5,-10}".FormatWith(i,
                    this.x[i].ToString("G5", CultureInfo.InvariantCulture), this.y[i].ToString("G5", CultureInfo.InvariantCulture),
                    this.h[i].ToString("G5", CultureInfo.InvariantCulture), this.secant[i].ToString("G5", CultureInfo.InvariantCulture),
                    this.slope[i].ToString("G5", CultureInfo.InvariantCulture)));
            }

            // The last point has no segment to its right, so its h and secant columns are left
            // blank.
            var index = this.numberOfPoints - 1;
            stringBuilder.AppendLine("  {0,-10} {1,-10} {2,-10} {3,-10} {4,-10} {5,-10}".FormatWith(index,
                this.x[index].ToString("G5", CultureInfo.InvariantCulture), this.y[index].ToString("G5", CultureInfo.InvariantCulture),
                string.Empty, string.Empty, this.slope[index].ToString("G5", CultureInfo.InvariantCulture)));
            return builder.ToStringAndFree();
        }

        public EvaluationErrorCodes Evaluate(double xValue, out double yValue, out double derivative)
        {
            if (this.structuralErrorCode != StructuralErrorCodes.NoError)
            {
                yValue = double.PositiveInfinity;
                derivative = double.PositiveInfinity;
                return EvaluationErrorCodes.StructuralError;
            }

            // NaN or infinite x is rejected before the interval search.
            if (double.IsNaN(xValue) || double.IsInfinity(xValue))
            {
                yValue = double.PositiveInfinity;
                derivative = double.PositiveInfinity;
                return EvaluationErrorCodes.XValueOutOfRange;
            }

            // An index below zero takes the left extrapolation, one at or past the last segment
            // takes the right one, and anything else is the segment between x[i] and x[i + 1].
            var i = MathUtilities.GetInterval(this.x, xValue);
            if (i < 0)
            {
                // Outside the data the curve continues as a straight line with the end slope; with
                // the example data (y[0] = 0, slope[0] = 3), x = -1 gives y = -3.
                derivative = this.slope.First();
                yValue = this.y.First() + (this.slope.First() * (xValue - this.x.First()));
            }
            else if (i >= this.numberOfPoints - 1)
            {
                derivative = this.slope.Last();
                yValue = this.y.Last() + (this.slope.Last() * (xValue - this.x.Last()));
            }
            else
            {
                // t maps the segment onto 0..1; the four cubic Hermite basis functions below
                // weight the two end values and the two end slopes scaled by h.
                var t = (xValue - this.x[i]) / h[i];
                var tSquared = t * t;
                var tCubed = tSquared * t;

                var h00 = 2 * tCubed - 3 * tSquared + 1;
                var h10 = tCubed - 2 * tSquared + t;
                var h01 = 1 - h00;
                var h11 = tCubed - tSquared;

                // Example on x = [0, 1, 3], y = [0, 2, 2] with slopes [3, 0, 0]: x = 0.5 gives t =
                // 0.5 and basis values 0.5, 0.125, 0.5, -0.125, so y = 0.125 * 3 + 0.5 * 2 =
                // 1.375.
                yValue = (h00 * this.y[i]) + (h10 * this.slope[i] * this.h[i]) + (h01 * this.y[i + 1]) + (h11 * this.slope[i + 1] * this.h[i]);

                var h00Prime = 6 * tSquared - 6 * t;
                var h10Prime = 3 * tSquared - 4 * t + 1;
                var h01Prime = -1 * (h00Prime);
                var h11Prime = 3 * tSquared - 2 * t;
                derivative = (h00Prime * this.y[i]) + (h10Prime * this.slope[i] * this.h[i])
                             + (h01Prime * this.y[i + 1]) + (h11Prime * this.slope[i + 1] * this.h[i]);
                // The basis derivatives are taken with respect to t, so dividing by h converts to
                // d/dx; in the example the sum is -0.25 * 3 + 1.5 * 2 = 2.25 and h = 1, giving
                // 2.25.
                derivative = derivative / this.h[i];
            }

            // Overflow from extreme x or slopes is reported as YValueOutOfRange, with both outputs
            // set to PositiveInfinity.
            if (double.IsNaN(yValue) || double.IsInfinity(yValue) || double.IsNaN(derivative) || double.IsInfinity(derivative))
            {
                yValue = double.PositiveInfinity;
                derivative = double.PositiveInfinity;
                return EvaluationErrorCodes.YValueOutOfRange;
            }

            return EvaluationErrorCodes.NoError;
        }

        public double EvaluateSecondDerivative(double xValue)
        {
            if (this.structuralErrorCode != StructuralErrorCodes.NoError)
            {
                return double.PositiveInfinity;
            }

            var i = MathUtilities.GetInterval(this.x, xValue);
            // Unlike Evaluate there is no extrapolation here; outside the segments the result is
            // PositiveInfinity.
            if (i < 0 || i >= this.numberOfPoints - 1)
            {
                return double.PositiveInfinity;
            }


            var t = (xValue - this.x[i]) / this.h[i];
            var h00PrimePrime = 12 * t - 6;
            var h10PrimePrime = 6 * t - 4;
            var h01PrimePrime = -1 * h00PrimePrime;
            var h11PrimePrime = 6 * t - 2;
            // Second derivative in t divided by h squared; in the example at x = 0.5 the basis
            // values are 0, -1, 0, 1, giving -1 * 3 / 1 = -3.
            return ((h00PrimePrime * this.y[i]) + (h10PrimePrime * this.slope[i] * this.h[i])
                    + (h01PrimePrime * this.y[i + 1]) + (h11PrimePrime * this.slope[i + 1] * this.h[i])) / (h[i] * h[i]);
        }

        public StructuralErrorCodes GetStructuralError(out int pointWithError)
        {
            pointWithError = this.inputPointWithError;
            return this.structuralErrorCode;
        }

        public string[] GetVariableNames()
        {
            return new[] { this.independentVariable, this.dependentVariable };
        }

        private void CalculateSlopes()
        {
            // Starting every slope at zero means any interior point failing the monotonic test
            // keeps a flat tangent.
            this.slope = Enumerable.Repeat(0D, this.numberOfPoints).ToList();
            for (int i = 1; i < this.numberOfPoints - 1; i++)
            {
                // Where y rises or falls strictly through the point, both neighbouring secants
                // share a sign and are nonzero, so their harmonic mean is defined; secants 1 and 3
                // give 2 / (1 + 1/3) = 1.5. Local extrema and plateaus get slope 0, so the curve
                // does not overshoot there.
                if (AscendingOrDescending(this.y[i - 1], this.y[i], this.y[i + 1]))
                {
                    this.slope[i] = 2 / ((1 / this.secant[i - 1]) + (1 / this.secant[i]));
                }
                else
                {
                    this.slope[i] = 0;
                }
            }

            var lastPoint = this.numberOfPoints - 1;
            // End slopes are extrapolated from the end secant and the neighbouring interior slope;
            // with secant[0] = 2 and slope[1] = 0 this gives 3. Requiring three points guarantees
            // slope[1] and slope[lastPoint - 1] are interior values.
            this.slope[0] = (1.5 * this.secant[0]) - (0.5 * this.slope[1]); //Slope at P1 // start of array
            this.slope[lastPoint] = (1.5 * this.secant[lastPoint - 1]) - (0.5 * this.slope[lastPoint - 1]); //Slope at P2 // end of array
        }

        private bool ValidateInput()
        {
            // The count is checked first, so fewer than three points never reach the monotonic
            // test.
            if (numberOfPoints < 3)
            {
                structuralErrorCode = StructuralErrorCodes.TooFewInputPoints;
                inputPointWithError = numberOfPoints;
                return false;
            }
            if (!MathUtilities.IsMonotonic(x, out var pointWithError))
            {
                structuralErrorCode = StructuralErrorCodes.XValuesNotMonotonicIncreasing;
                inputPointWithError = pointWithError;
                return false;
            }
            structuralErrorCode = StructuralErrorCodes.NoError;
            inputPointWithError = -1;
            return true;
        }

        private static bool AscendingOrDescending(double before, double current, double after)
        {
            // Strict comparisons: an equal neighbour on either side counts as neither, which
            // yields slope 0.
            return (before > current && current > after)
                   || (before < current && current < after);
        }

        private void CalculateNormalVector()
        {
            normalVector = new List<(double, double, double)>();
            for (int i = 0; i < this.numberOfPoints; i++)
            {
                // The normal slope is the negative reciprocal of the tangent slope; a tangent
                // slope within 1e-9 of zero gets -1e9, a nearly vertical normal, instead of a
                // division by almost zero.
                double secantSlope = (Math.Abs(slope[i]) < 0.000000001) ? -1000000000 : -1 / slope[i];
                normalVector.Add((x[i], y[i], secantSlope));
            }
        }

        /// <summary>
        /// Exposed as a read-only list with named tuple elements; null when construction stopped at
        /// validation.
        /// </summary>
        public IReadOnlyList<(double X, double Y, double M)> NormalVector => normalVector;
    }
}
