/*
 * Tests a spline over (x, y) pairs, evaluated as a Hermite cubic with harmonic-mean slopes.
 * Structural checks reject a table whose x values do not increase or that has too few points. Both
 * failures show up as error codes and infinite results rather than exceptions.
 */
using System;
using Ixvoto.Math.Interpolation;
using Xunit;

namespace Ixvoto.Math.Tests
{
    public class SplineTests
    {
        [Fact]
        public void SplineInterpolatesBetweenItsPoints()
        {
            IInterpolator spline = new SimSciSpline(new[]
            {
                Tuple.Create(0.0, 0.0), Tuple.Create(1.0, 1.0), Tuple.Create(2.0, 4.0), Tuple.Create(3.0, 9.0)
            }, "X", "Y");

            // Slopes at x = 1 and 2 are the harmonic means of the secants 1, 3 and 3, 5: 1.5 and
            // 3.75. At t = 0.5 the Hermite weights are 0.5, 0.125, 0.5, -0.125:
            // y = 0.5*1 + 0.125*1.5 + 0.5*4 - 0.125*3.75 = 2.21875,
            // y' = -1.5*1 - 0.25*1.5 + 1.5*4 - 0.25*3.75 = 3.1875.
            Assert.Equal(EvaluationErrorCodes.NoError, spline.Evaluate(1.5, out var y, out var slope));
            Assert.Equal(2.21875, y, 12);
            Assert.Equal(3.1875, slope, 12);
            // The names given at construction come back in order.
            Assert.Equal(new[] { "X", "Y" }, spline.GetVariableNames());
            Assert.Equal(StructuralErrorCodes.NoError, spline.GetStructuralError(out var noPoint));
            // -1 marks that no point is at fault.
            Assert.Equal(-1, noPoint);
        }

        [Fact]
        public void TableWhoseXDoesNotIncreaseIsRejected()
        {
            IInterpolator spline = new SimSciSpline(new[]
            {
                Tuple.Create(0.0, 0.0), Tuple.Create(2.0, 1.0), Tuple.Create(1.0, 2.0)
            });

            Assert.Equal(StructuralErrorCodes.XValuesNotMonotonicIncreasing, spline.GetStructuralError(out var point));
            // Index 2 is the x value 1.0, which falls below its predecessor 2.0.
            Assert.Equal(2, point);
            Assert.Equal(EvaluationErrorCodes.StructuralError, spline.Evaluate(0.5, out var y, out _));
            // Evaluating a rejected table reports StructuralError and yields positive infinity.
            Assert.Equal(double.PositiveInfinity, y);
        }

        [Fact]
        public void SecondDerivativeOfATooShortTableIsInfinite()
        {
            var spline = new SimSciSpline(new[] { Tuple.Create(0.0, 0.0), Tuple.Create(1.0, 1.0) });

            // Two points are reported as too few for this spline.
            Assert.Equal(StructuralErrorCodes.TooFewInputPoints, spline.GetStructuralError(out _));
            Assert.Equal(double.PositiveInfinity, spline.EvaluateSecondDerivative(0.5));
        }
    }
}
