using System;
using System.Linq;
using Ixvoto.Math.Interpolation;
using Xunit;

namespace SimCentral.Server.Engineering.Curves.Tests
{
    /// <summary>
    /// Three speed curves, 0.8, 1.0 and 1.2 times a base head curve H = 100 - 0.01 Q^2 taken at
    /// Q = 20, 35, 50, 65, 80 (both flow and head scaled by the speed, so the curves of one base
    /// point lie on a line through the origin). At half the distance between two curves the
    /// interpolated curve is the base curve scaled by the mean speed.
    /// Between Q = 35 and 50 the base spline has secants -0.55, -0.85, -1.15, node slopes
    /// 2/(1/-0.55 + 1/-0.85) = -0.6678571 and 2/(1/-0.85 + 1/-1.15) = -0.9775, so at Q = 42.5
    /// H = (87.75 + 75)/2 + 15/8 (-0.6678571 + 0.9775) = 81.955580.
    /// The surge line is H = 4 Q; on speed 0.9 it meets the segment from (18, 86.4) to
    /// (31.5, 78.975), whose slope is -0.55: 86.4 - 0.55 (Q - 18) = 4 Q gives Q = 96.3 / 4.55.
    /// </summary>
    public class CurveHelpersTests
    {
        private const double HeadAt42_5 = 81.955580357;

        private static IInterpolator SpeedCurve(double speed)
        {
            return new SimSciSpline(new[] { 20.0, 35.0, 50.0, 65.0, 80.0 }.Select(q => new Tuple<double, double>(speed * q, speed * (100.0 - 0.01 * q * q))), "Q", "H");
        }

        private static readonly IInterpolator SurgeLine = new SimSciSpline(new[] { 10.0, 20.0, 30.0 }.Select(q => new Tuple<double, double>(q, 4.0 * q)), "Q", "H");

        private static double Head(IInterpolator curve, double q)
        {
            Assert.Equal(EvaluationErrorCodes.NoError, curve.Evaluate(q, out var h, out _));
            return h;
        }

        [Fact]
        public void Rev1InterpolatesBetweenSpeedCurvesAndFindsTheSurgePoint()
        {
            var lower = Rev1.CurveHelpers.GetRays(SpeedCurve(1.0), SpeedCurve(0.8));
            var upper = Rev1.CurveHelpers.GetRays(SpeedCurve(1.2), SpeedCurve(1.0));

            var at09 = Rev1.CurveHelpers.MakeInterpolator(0.5, lower);
            var at11 = Rev1.CurveHelpers.MakeInterpolator(0.5, upper);

            // The rays meet the other curve by Newton steps that stop below 0.001.
            Assert.Equal(0.9 * HeadAt42_5, Head(at09, 0.9 * 42.5), 3);
            Assert.Equal(1.1 * HeadAt42_5, Head(at11, 1.1 * 42.5), 3);
            Assert.Equal(96.3 / 4.55, Rev1.CurveHelpers.FindSurgePoint(at09, SurgeLine), 3);
        }

        [Fact]
        public void Rev2InterpolatesBetweenSpeedCurvesAndFindsTheSurgePoint()
        {
            // Five rays join the curves' points of equal rank; one more is extended past each end.
            var lower = Rev2.CurveHelpers.GetRays(SpeedCurve(1.0), SpeedCurve(0.8), 5);
            var upper = Rev2.CurveHelpers.GetRays(SpeedCurve(1.2), SpeedCurve(1.0), 5);
            Assert.Equal(7, lower.Count);

            var at09 = Rev2.CurveHelpers.MakeInterpolator(0.5, lower);
            var at11 = Rev2.CurveHelpers.MakeInterpolator(0.5, upper);

            Assert.Equal(0.9 * HeadAt42_5, Head(at09, 0.9 * 42.5), 6);
            Assert.Equal(1.1 * HeadAt42_5, Head(at11, 1.1 * 42.5), 6);
            Assert.Equal(96.3 / 4.55, Rev2.CurveHelpers.FindSurgePoint(at09, SurgeLine), 9);
        }

        [Fact]
        public void Rev2SurgePointLiesOnTheHeadCurveWhenAnEarlierSurgeSegmentMeetsOnlyItsExtension()
        {
            // The first surge segment, (30, 105) to (40, 94), passes above the head curve and meets
            // only the line of its last segment, 148 - 1.4 Q, at Q = 100 / 3; the second, down to
            // (50, 60), meets its segment 124 - Q at Q = 106 / 2.4.
            var head = new SimSciSpline(new[] { 0.0, 20.0, 40.0, 60.0, 80.0 }.Select(q => new Tuple<double, double>(q, 100.0 - 0.01 * q * q)), "Q", "H");
            var surge = new SimSciSpline(new[] { Tuple.Create(30.0, 105.0), Tuple.Create(40.0, 94.0), Tuple.Create(50.0, 60.0) }, "Q", "H");
            Assert.Equal(106 / 2.4, Rev2.CurveHelpers.FindSurgePoint(head, surge), 9);
        }
    }
}
