/*
 * Computes the three outputs of the holdup model from inputs 0-5. The flow pattern index comes
 * from Froude-number boundaries that depend on no-slip holdup. Slip holdup comes from per-pattern
 * power-law coefficients with an inclination correction. The friction ratio comes from a
 * correlation in the log of hlns/Hls². The public instance methods unpack and floor the state,
 * then call the static methods, which also call one another: CalcFRatio uses CalcHls and
 * FindFlowPattern, and CalcHls recurses to blend neighbouring patterns. Nothing is kept between
 * calls.
 */
using System;
using System.Linq;

namespace SimCentral.Server.Engineering.MultiPhaseFlow.V2
{
    public class MultiPhaseFlowCalculations : IMultiPhaseFlowCalculations
    {
        /// <summary>
        /// Floor applied to inputs so Math.Pow and Math.Log get positive arguments; it is also the
        /// lowest holdup ever returned.
        /// </summary>
        private static double eps = 1e-16;

        // From iMultiPhase Flow
        /*
         Calculations for flow pattern, Froude No and Liquid Holdup
         */
        private static readonly double[] holdupCoefA = { 0.98, 1.0, 0.845, 1.0, 1.065, 1.0 };
        /// <summary>
        /// Indexed by flow pattern, with hls = A·hlns^B / Fr^C before clamping.
        /// </summary>
        private static readonly double[] holdupCoefB = { 0.4846, 0.5, 0.5351, 0.5, 0.5824, 0.5 };
        private static readonly double[] holdupCoefC = { 0.0868, 0.0, 0.0173, 0.0, 0.0609, 0.0 };

        /*
         Calculations for FRatio
         */
        private static readonly double[] phiCoefE = { 0.011, 1.0, 2.96, 1.0, 1.0, 1.0, 4.7 };
        /// <summary>
        /// Seven rows: patterns 0-5, plus row 6, which CalcPhi uses for any negative theta.
        /// </summary>
        private static readonly double[] phiCoefF = { -3.768, 0.0, 0.305, 0.0, 0.0, 0.0, -0.3692 };
        private static readonly double[] phiCoefG = { 3.539, 0.0, -0.4473, 0.0, 0.0, 0.0, 0.1244 };
        private static readonly double[] phiCoefH = { -1.614, 0.0, 0.0978, 0.0, 0.0, 0.0, -0.5056 };

        public int CalcFlowPatternIndex(MultiPhaseFlowEquationSetType fluid, double[] state)
        {
            // Raw values are used without the eps floor; FindFlowPattern still returns 5 for hlns
            // at or below eps.
            double hlns = state[0];
            double Fr = state[1];
            return FindFlowPattern(hlns, Fr);
        }

        public double CalcHls(MultiPhaseFlowEquationSetType fluid, double[] state)
        {
            double hlns = Math.Max(eps, state[0]);
            double Fr = Math.Max(eps, state[1]);
            double Vsl = Math.Max(eps, state[2]);
            double rhol = Math.Max(eps, state[3]);
            double sigmal = Math.Max(eps, state[4]);
            // theta is not floored, because its sign selects the uphill or downhill handling.
            double theta = state[5];

            // Ros = Vsl·(rhol/sigmal/9.81)^0.25 feeds only the inclination factor in CalcPhi.
            double Ros = Vsl * Math.Pow(rhol / sigmal / 9.81, 0.25);
            int FP = FindFlowPattern(hlns, Fr);
            return CalcHls(hlns, Fr, FP, Ros, theta);
        }

        public double CalcFRatio(MultiPhaseFlowEquationSetType fluid, double[] state)
        {
            double hlns = Math.Max(eps, state[0]);
            double Fr = Math.Max(eps, state[1]);
            double Vsl = Math.Max(eps, state[2]);
            double rhol = Math.Max(eps, state[3]);
            double sigmal = Math.Max(eps, state[4]);
            double theta = state[5];

            double Ros = Vsl * Math.Pow(rhol / sigmal / 9.81, 0.25);
            int FP = FindFlowPattern(hlns, Fr);
            double Hls = CalcHls(hlns, Fr, FP, Ros, theta);
            // Hls is recomputed here rather than read from state[6], so the result depends only on
            // inputs 0-5.
            double FRatio = CalcFRatio(hlns, Fr, Hls, Ros, theta);

            return FRatio;
        }

        public static double[] GetLimits(double Hlns)
        {
            // Determine flow pattern
            double Fr1 = 316.0 * (Math.Pow(Hlns, 0.302));
            // Boundaries 2-4 are each capped by boundary 1. For hlns 0.5 the limits come to about
            // {256.3, 0.00512, 0.277, 53.4, 53.4}.
            double Fr2 = Math.Min(Fr1, 0.000925 * Math.Pow(Hlns, -2.468));
            double Fr3 = Math.Min(Fr1, 0.10 * Math.Pow(Hlns, -1.468));
            double Fr4 = Math.Min(Fr1, 0.50 * Math.Pow(Hlns, -6.738));
            double Fr5 = Math.Min(0.50 * Math.Pow(Hlns, -6.738), 262.6186701 * Math.Pow(Hlns, 0.1));

            double[] Froude = { Fr1, Fr2, Fr3, Fr4, Fr5 };
            return Froude;
        }

        public static int FindFlowPattern(double hlns, double Fr)
        {
            int c0 = 0;
            double[] limits = GetLimits(hlns);
            for (int k = 1; k < 5; k++)
            {
                // The pattern is the count of boundaries 1-4 that Fr strictly exceeds; boundary 0
                // is not compared. With hlns 0.5 and Fr 1, Fr exceeds 0.00512 and 0.277 but not
                // 53.4, giving 2.
                if (Fr - limits[k] > 0)
                {
                    c0 += 1;
                }
            }

            /* All areas that are zero area flow */
            if (eps >= hlns || hlns >= 1.0)
            {
                // Pattern 5 marks hlns at or below eps or at or above 1, overriding the count.
                c0 = 5;
            }
            return c0;
        }

        public static double CalcHls(double hlns, double Fr, int FP, double Ros, double theta)
        {
            double hls;
            // Patterns 1 and 3 have no correlation of their own. They are blended linearly in Fr
            // from the holdups of neighbouring patterns, over a boundary range widened by 1 on
            // each side.
            if (FP == 1 || FP == 3)
            {
                var limits = GetLimits(hlns);
                int FPLower, FPUpper;
                double FrLower, FrUpper, FrEvefLower, FrEvefUpper;
                if (FP == 1)
                {
                    FPLower = 2;
                    FPUpper = 0;
                    FrLower = limits[1] - 1.0;
                    FrUpper = limits[2] + 1.0;
                    FrEvefLower = Fr;
                    FrEvefUpper = Fr;
                }
                else
                {
                    FPLower = 4;
                    // For pattern 3, the lower neighbour 4 is evaluated at the widened upper end.
                    // The upper neighbour, the pattern found just below boundary 0, is evaluated
                    // at the lower end.
                    FPUpper = FindFlowPattern(hlns, limits[0] - 1.0);
                    FrLower = limits[0] - 1.0;
                    FrUpper = limits[4] + 1.0;
                    FrEvefLower = FrUpper;
                    FrEvefUpper = FrLower;
                }

                double lHlsLower = CalcHls(hlns, FrEvefLower, FPLower, Ros, theta);
                double lHlsUpper = CalcHls(hlns, FrEvefUpper, FPUpper, Ros, theta);
                // The weight on the upper neighbour is (FrUpper − Fr)/(FrUpper − FrLower). It is 1
                // at FrLower and falls to 0 at FrUpper.
                double lCoefLower = (FrUpper - Fr) / (FrUpper - FrLower);
                hls = lCoefLower * lHlsUpper + (1.0 - lCoefLower) * lHlsLower;
            }
            else
            {
                // Example: pattern 2 with hlns 0.5 and Fr 1 gives 0.845·0.5^0.5351/1 ≈ 0.583, kept
                // within [hlns, 1]. When |theta| ≤ 0.001, phi stays 1.
                hls = Math.Min(Math.Max(holdupCoefA[FP] * (Math.Pow(hlns, holdupCoefB[FP])) / (Math.Pow(Fr, holdupCoefC[FP])), hlns), 1.0);
                double phi = 1.0;
                if (theta > 0.001 | theta < -0.001)
                {
                    phi = CalcPhi(hlns, Fr, FP, Ros, theta);
                }
                hls *= phi;
            }
            // Outside the ±0.001 band, upward inclination scales by 0.924 but never below hlns,
            // and downward inclination scales by 0.685. The result is then capped at 1 and floored
            // at eps.
            if (theta > 0.001)
            {
                hls = Math.Max(hls * 0.924, hlns);
            }
            else if (theta < -0.001)
            {
                hls *= 0.685;
            }

            hls = Math.Min(hls, 1.0);

            return Math.Max(hls, eps);
        }

        public static double CalcPhi(double hlns, double Fr, int FP, double Ros, double theta)
        {
            // the coefficients depend on the flow pattern (bubbly/ dispursed, slug, churn, annular, transition)
            // Flow patter indicies can be found in function FindFlowPattern.
            if (theta < 0.0)
            {
                // Any negative theta uses coefficient row 6, whatever the pattern.
                FP = 6;
            }

            var val = (1.0 - hlns) * Math.Log(phiCoefE[FP] * Math.Pow(hlns, phiCoefF[FP]) *
                                    Math.Pow(Ros, phiCoefG[FP]) * Math.Pow(Fr, phiCoefH[FP]));
            // The log term is clamped at zero, so phi moves away from 1 only through the sine
            // factor. Math.Sin takes radians, so theta is read in radians and its sign carries
            // into phi.
            double phi = 1.0 + Math.Max(val, 0.0) * (Math.Sin(1.8 * theta) -
                    (0.333 * Math.Pow(Math.Sin(1.8 * theta), 3.0)));

            return phi;
        }

        public static double CalcFRatio(double hlns, double Fr, double Hls, double Ros, double theta)
        {
            double amin = 0.8, amax = 1.25;


            // Determine flow pattern
            double Fr1 = GetLimits(hlns)[0];
            int FP = FindFlowPattern(hlns, Fr1 - 1);
            double Fr5 = GetLimits(hlns)[4];

            // fCoeff = hlns/Hls². With hlns 0.5 and Hls 0.583 it is about 1.47, which falls
            // outside the blend band below.
            double fCoeff = hlns / (Hls * Hls);
            double logfCoeff = Math.Log(fCoeff);
            // The denominator of ycorr vanishes near x ≈ 0.0165, inside (ln 0.8, ln 1.25) ≈
            // (−0.223, 0.223). The first branch replaces ycorr there with a linear blend of its
            // values at the band ends.
            Func<double, double> ycorr = x => (x / ((-0.0523) + (3.182 * x) + (-0.8725 * x * x) + (0.01853 * x * x * x * x)));
            double xx;
            if (amin < fCoeff && fCoeff < amax)
            {
                double xmin = Math.Log(amin);
                double ymin = ycorr(xmin);
                double xmax = Math.Log(amax);
                double ymax = ycorr(xmax);

                double xx1 = (xmax - logfCoeff) / (xmax - xmin);
                xx = ymin * xx1 + ymax * (1.0 - xx1);
            }
            else if (Fr1 < Fr && Fr < Fr5)
            {
                // Between boundaries 0 and 4, ycorr is evaluated at the holdups on those two
                // boundaries and then interpolated linearly in ln Fr.
                double HlsFr1 = CalcHls(hlns, Fr1, FP, Ros, theta);
                double Hls5 = CalcHls(hlns, Fr5, 4, Ros, theta);

                double fCoeff1 = hlns / (HlsFr1 * HlsFr1);
                double xmin = ycorr(Math.Log(fCoeff1));
                double fCoeff5 = hlns / (Hls5 * Hls5);
                double xmax = ycorr(Math.Log(fCoeff5));

                xx = (Math.Log(Fr5) - Math.Log(Fr)) / (Math.Log(Fr5) - Math.Log(Fr1));
                xx = (xmin * xx) + xmax * (1.0 - xx);
            }
            else if (0.0 >= hlns || hlns >= 1.0)
            {
                // An hlns outside (0, 1) gives xx = 0, so Math.Exp yields a ratio of 1.
                xx = 0.0;
            }
            else
            {
                xx = ycorr(logfCoeff);
            }

            // The returned ratio is never below 1.
            double fRatio = Math.Max(1.0, TrimFRatio(hlns, Math.Exp(xx)));
            return fRatio;
        }

        private static double TrimFRatio(double hlns, double fRatio)
        {
            const double lastThreshold = 1e-4;
            const double upperThreshold = 0.9;
            if (hlns < lastThreshold)
            {
                // Below hlns 1e-4 the ratio fades linearly toward 1, and it does likewise as hlns
                // approaches 1 above 0.9. At hlns 0.95, c0 = 0.5, giving 0.5·fRatio + 0.5.
                double c0 = hlns / lastThreshold;
                return c0 * fRatio + (1.0 - c0);
            }
            if (hlns > upperThreshold)
            {
                double c0 = (1.0 - hlns) / (1.0 - upperThreshold);
                return c0 * fRatio + (1.0 - c0);
            }
            return fRatio;

        }
    }
}
