/*
 * Checks the guarded math functions, which return plain results on good input and throw typed
 * exceptions for a log of zero, a fractional power of a negative base and division by zero. It
 * also checks Select, which blends two values across a ramp and, depending on the static
 * SelectRampOption, throws the blend data.
 */
using Ixvoto.Math.Exceptions;
using Xunit;

namespace Ixvoto.Math.Tests
{
    public class SimSciMathTests
    {
        [Fact]
        public void GuardedFunctionsReturnTheirValueOrRaiseTheirException()
        {
            Assert.Equal(2.0, SimSciMath.Ln(System.Math.E * System.Math.E), 12);
            Assert.Equal(1024.0, SimSciMath.Pow(2, 10));
            Assert.Equal(-8.0, SimSciMath.Pow(-2, 3));   // a negative base takes an integer exponent
            Assert.Equal(0.25, SimSciMath.Divide(1, 4));

            // Each bad input raises its own exception type, and the divide message names both
            // operands.
            Assert.Throws<NegativeLogException>(() => SimSciMath.Ln(0));
            Assert.Throws<PowerException>(() => SimSciMath.Pow(-8, 0.5));
            var divide = Assert.Throws<DivideException>(() => SimSciMath.Divide(1, 0));
            Assert.Equal("Result of divide is infinity or NaN. Possible divide by 0.:  1 / 0", divide.ToSummaryString());
        }

        [Fact]
        public void SelectRampBlendsAndRaisesWhereItsOptionAsks()
        {
            // x = 0.5 is half way up the ramp -1..1: (1.5*10 + 0.5*2) / 2.
            Assert.Equal(8.0, SimSciMath.Select(0.5, 10, 2, 1));
            // Past the ramp's upper end, the first value is returned whole.
            Assert.Equal(10.0, SimSciMath.Select(1.5, 10, 2, 1));

            // The option is static, so the finally block restores None and later tests see no ramp
            // exceptions.
            SimSciMath.SelectRampOption = SelectRampExceptionOption.EndOfRun;
            try
            {
                var ramp = Assert.Throws<SelectRampExceptionAfterRun>(() => SimSciMath.Select(0.5, 10, 2, 1));
                // Under EndOfRun the blend is still computed; 8 is carried in the exception, and
                // here the ramp height equals it.
                Assert.Equal(8.0, ramp.SelectData.YValue);
                Assert.Equal(8.0, ramp.SelectData.RampHeight);
                Assert.Equal(SelectClassification.OnTheRamp, ramp.SelectData.GetClassification());

                SimSciMath.SelectRampOption = SelectRampExceptionOption.ThrowException;
                // A zero ramp width with x at the switch point is classified HasZeroRamp, and
                // under ThrowException it throws at once.
                var during = Assert.Throws<SelectRampExceptionDuringRun>(() => SimSciMath.Select(0, 10, 2, 0));
                Assert.Equal(SelectClassification.HasZeroRamp, during.SelectData.GetClassification());
            }
            finally
            {
                SimSciMath.SelectRampOption = SelectRampExceptionOption.None;
            }
        }
    }
}
