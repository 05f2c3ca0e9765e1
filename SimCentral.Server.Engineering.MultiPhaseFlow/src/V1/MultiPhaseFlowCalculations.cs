using System;

namespace SimCentral.Server.Engineering.MultiPhaseFlow.V1
{
    /// <summary>
    /// Beggs and Brill (1973): the flow pattern from their horizontal flow map, the liquid holdup with the
    /// inclination correction, and the ratio of the two-phase to the no-slip friction factor. Revision 0 is
    /// the horizontal form: its holdup depends on Hlns and Fr only, and its friction ratio is taken from the
    /// set's own holdup variable Hls.
    /// </summary>
    public class MultiPhaseFlowCalculations : IMultiPhaseFlowCalculations
    {
        /// <summary>
        /// A floor that keeps Pow, Log and division away from zero or negative inputs.
        /// </summary>
        private static double eps = 1e-16;

        /*
         Horizontal holdup a Hlns^b / Fr^c per flow pattern: 0 segregated, 2 intermittent, 4 distributed
         */
        private static readonly double[] holdupCoefA = { 0.98, 0.0, 0.845, 0.0, 1.065 };
        private static readonly double[] holdupCoefB = { 0.4846, 0.0, 0.5351, 0.0, 0.5824 };
        private static readonly double[] holdupCoefC = { 0.0868, 0.0, 0.0173, 0.0, 0.0609 };

        /*
         Inclination correction C = (1 - Hlns) ln(e Hlns^f Nlv^g Fr^h): uphill per flow pattern, downhill (index 5)
         for every pattern
         */
        private static readonly double[] phiCoefE = { 0.011, 0.0, 2.96, 0.0, 1.0, 4.70 };
        private static readonly double[] phiCoefF = { -3.768, 0.0, 0.305, 0.0, 0.0, -0.3692 };
        private static readonly double[] phiCoefG = { 3.539, 0.0, -0.4473, 0.0, 0.0, 0.1244 };
        private static readonly double[] phiCoefH = { -1.614, 0.0, 0.0978, 0.0, 0.0, -0.5056 };

        public int CalcFlowPatternIndex(MultiPhaseFlowEquationSetType fluid, double[] state)
        {
            return FindFlowPattern(state[0], state[1]);
        }

        public double CalcHls(MultiPhaseFlowEquationSetType fluid, double[] state)
        {
            double hlns = state[0];
            double Fr = Math.Max(eps, state[1]);
            if (IsRevision0(fluid))
            {
                return CalcHls(hlns, Fr, 0.0, 0.0);
            }

            // Liquid velocity number with g = 9.81.
            double Nlv = Math.Max(eps, state[2]) * Math.Pow(Math.Max(eps, state[3]) / Math.Max(eps, state[4]) / 9.81, 0.25);
            return CalcHls(hlns, Fr, Nlv, state[5]);
        }

        public double CalcFRatio(MultiPhaseFlowEquationSetType fluid, double[] state)
        {
            double hls = IsRevision0(fluid) ? state[6] : CalcHls(fluid, state);
            return CalcFRatio(state[0], hls);
        }

        private static bool IsRevision0(MultiPhaseFlowEquationSetType fluid)
        {
            return fluid.Revision.Equals("0", StringComparison.Ordinal);
        }

        /// <summary>
        /// The Froude number boundaries L1 to L4 of the flow map for a given no-slip holdup.
        /// </summary>
        public static double[] GetLimits(double hlns)
        {
            double L1 = 316.0 * Math.Pow(hlns, 0.302);
            double L2 = 0.0009252 * Math.Pow(hlns, -2.4684);
            double L3 = 0.10 * Math.Pow(hlns, -1.4516);
            double L4 = 0.5 * Math.Pow(hlns, -6.738);
            return new[] { L1, L2, L3, L4 };
        }

        /// <summary>
        /// 0 segregated, 1 transition, 2 intermittent, 4 distributed; 5 where Hlns is not between 0 and 1.
        /// </summary>
        public static int FindFlowPattern(double hlns, double Fr)
        {
            if (eps >= hlns || hlns >= 1.0)
            {
                return 5;
            }

            double[] limits = GetLimits(hlns);
            if ((hlns < 0.01 && Fr < limits[0]) || (hlns >= 0.01 && Fr < limits[1]))
            {
                return 0;
            }
            if (hlns >= 0.01 && Fr <= limits[2])
            {
                return 1;
            }
            if ((hlns < 0.4 && Fr < limits[0]) || (hlns >= 0.4 && Fr <= limits[3]))
            {
                return 2;
            }
            return 4;
        }

        /// <summary>
        /// Slip holdup; in the transition pattern it is interpolated in Fr between the segregated and the
        /// intermittent holdups.
        /// </summary>
        public static double CalcHls(double hlns, double Fr, double Nlv, double theta)
        {
            int FP = FindFlowPattern(hlns, Fr);
            if (FP == 5)
            {
                return Math.Min(Math.Max(hlns, eps), 1.0);
            }
            if (FP == 1)
            {
                double[] limits = GetLimits(hlns);
                double A = (limits[2] - Fr) / (limits[2] - limits[1]);
                return A * CalcHls(hlns, Fr, 0, Nlv, theta) + (1.0 - A) * CalcHls(hlns, Fr, 2, Nlv, theta);
            }
            return CalcHls(hlns, Fr, FP, Nlv, theta);
        }

        private static double CalcHls(double hlns, double Fr, int FP, double Nlv, double theta)
        {
            // The horizontal holdup is never below the no-slip holdup.
            double hls = Math.Max(holdupCoefA[FP] * Math.Pow(hlns, holdupCoefB[FP]) / Math.Pow(Fr, holdupCoefC[FP]), hlns);
            if (theta != 0.0)
            {
                int k = theta < 0.0 ? 5 : FP;
                double C = Math.Max(0.0, (1.0 - hlns) * Math.Log(phiCoefE[k] * Math.Pow(hlns, phiCoefF[k]) *
                                                                 Math.Pow(Nlv, phiCoefG[k]) * Math.Pow(Fr, phiCoefH[k])));
                double s = Math.Sin(1.8 * theta);
                hls *= 1.0 + C * (s - 0.333 * s * s * s);
            }
            return Math.Min(Math.Max(hls, eps), 1.0);
        }

        /// <summary>
        /// exp(S) with S = ln y / (-0.0523 + 3.182 ln y - 0.8725 ln² y + 0.01853 ln⁴ y), y = Hlns / Hls²; between
        /// y = 1 and 1.2, where that denominator passes zero, S = ln(2.2 y - 1.2).
        /// </summary>
        public static double CalcFRatio(double hlns, double hls)
        {
            if (eps >= hlns || hlns >= 1.0)
            {
                return 1.0;
            }

            hls = Math.Max(hls, eps);
            double y = hlns / (hls * hls);
            double S;
            if (1.0 < y && y < 1.2)
            {
                S = Math.Log(2.2 * y - 1.2);
            }
            else
            {
                double x = Math.Log(y);
                S = x / (-0.0523 + 3.182 * x - 0.8725 * x * x + 0.01853 * x * x * x * x);
            }
            return Math.Exp(S);
        }
    }
}
