// Stand-in for the regression engine's evaluation of a temperature-dependent correlation
// (Regress library, GetCalcTDepCorrelation), which RGAccessWrapper (ZaldeLinTools) hands on: the
// library equation forms that TDM's code names, each with its DIPPR equivalent (DipprInfo in
// TDMAccess): 1 the polynomial (DIPPR 100), 20 the extended Kirchhoff form (101), 19 (102),
// 46 (104), 16 the Rackett form (105), 15 the Watson form (106), 17 the Aly-Lee enthalpy (107
// integrated). Temperatures, coefficients, Tc and Tb are in the correlation's own units.
using System;

namespace Regress
{
    public static class Correlations
    {
        /// <summary>
        /// The correlation eqNo with coefficients x at each temperature t. logBasis (1 natural,
        /// 2 decimal) is the logarithm of the logarithmic form (20). Another form is not known.
        /// </summary>
        public static double[] Evaluate(int eqNo, double[] x, double tc, double tb, int logBasis, double[] t)
        {
            double[] y = new double[t.Length];
            for (int i = 0; i < t.Length; i++)
                y[i] = Evaluate(eqNo, x, tc, logBasis, t[i]);
            return y;
        }

        private static double C(double[] x, int i)
        {
            return i < x.Length ? x[i] : 0.0;
        }

        private static double Evaluate(int eqNo, double[] x, double tc, int logBasis, double t)
        {
            switch (eqNo)
            {
                case 1: // Y = C1 + C2 T + C3 T^2 + ...
                    double sum = 0.0, p = 1.0;
                    foreach (double c in x)
                    {
                        sum += c * p;
                        p *= t;
                    }
                    return sum;
                case 20: // log Y = C1 + C2/T + C3 ln T + C4 T^C5
                    double lnY = C(x, 0) + C(x, 1) / t + C(x, 2) * Math.Log(t) + C(x, 3) * Math.Pow(t, C(x, 4));
                    return logBasis == 2 ? Math.Pow(10.0, lnY) : Math.Exp(lnY);
                case 19: // Y = C1 T^C2 / (1 + C3/T + C4/T^2)
                    return C(x, 0) * Math.Pow(t, C(x, 1)) / (1.0 + C(x, 2) / t + C(x, 3) / (t * t));
                case 46: // Y = C1 + C2/T + C3/T^3 + C4/T^8 + C5/T^9
                    return C(x, 0) + C(x, 1) / t + C(x, 2) / Math.Pow(t, 3) + C(x, 3) / Math.Pow(t, 8) + C(x, 4) / Math.Pow(t, 9);
                case 16: // Y = C1 / C2^(1 + (1 - T/C3)^C4)
                    return C(x, 0) / Math.Pow(C(x, 1), 1.0 + Math.Pow(1.0 - t / C(x, 2), C(x, 3)));
                case 15: // Y = C1 (1 - Tr)^(C2 + C3 Tr + C4 Tr^2 + C5 Tr^3), Tr = T/Tc
                    double tr = t / tc;
                    return C(x, 0) * Math.Pow(1.0 - tr, C(x, 1) + C(x, 2) * tr + C(x, 3) * tr * tr + C(x, 4) * tr * tr * tr);
                case 17: // H = C1 + C2 T + C3 C4 coth(C4/T) - C5 C6 tanh(C6/T)
                    return C(x, 0) + C(x, 1) * t + C(x, 2) * C(x, 3) / Math.Tanh(C(x, 3) / t) - C(x, 4) * C(x, 5) * Math.Tanh(C(x, 5) / t);
                default:
                    throw new NotSupportedException("The correlation form " + eqNo + " is not known to this regression engine stand-in.");
            }
        }
    }
}
