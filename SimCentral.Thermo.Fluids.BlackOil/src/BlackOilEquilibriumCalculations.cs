using System;

namespace SimCentral.Thermo.Fluids.BlackOil
{
    /// <summary>
    /// Gas solubilities and formation volume factors of a black-oil fluid. The correlations are
    /// published in field units (psia, F, scf/STB); each method converts from the equation set's
    /// units (kPa, K, sm3/sm3) and back. Standard conditions are 60 F and 14.696 psia.
    /// </summary>
    public static class BlackOilEquilibriumCalculations
    {
        internal const double KPaPerPsi = 6.894757293168361;
        internal const double Sm3PerScfPerStb = 0.028316846592 / 0.158987294928;
        internal const double PressureSc = 101.325;
        internal const double TemperatureSc = 288.7055555555556;

        internal static double Psia(double[] state) => state[BlackOilEquationSetType.P] / KPaPerPsi;

        internal static double DegF(double[] state) => state[BlackOilEquationSetType.T] * 1.8 - 459.67;

        internal static double OilSpecificGravity(BlackOilEquationSetType fluid) => 141.5 / (131.5 + fluid.OilGravity);

        /// <summary>
        /// Standing (1947): Rs = gg [(p/18.2 + 1.4) 10^(0.0125 API - 0.00091 T)]^1.2048, scf/STB.
        /// Above the bubble point all the gas is dissolved, so Rs is at most the GOR.
        /// </summary>
        public static double CalcRs(BlackOilEquationSetType fluid, double[] state)
        {
            var x = 0.0125 * fluid.OilGravity - 0.00091 * DegF(state);
            var rs = fluid.GasGravity * Math.Pow((Psia(state) / 18.2 + 1.4) * Math.Pow(10.0, x), 1.2048) * Sm3PerScfPerStb;
            return Math.Min(rs, state[BlackOilEquationSetType.GOR]);
        }

        /// <summary>
        /// McCain (1990), from Culberson and McKetta: gas in pure water A + B p + C p^2 (scf/STB),
        /// times 10^(-0.0840655 S T^-0.285854) for the salinity S (wt%).
        /// </summary>
        public static double CalcRsw(BlackOilEquationSetType fluid, double[] state)
        {
            var t = DegF(state);
            var p = Psia(state);
            var a = 8.15839 - 6.12265e-2 * t + 1.91663e-4 * t * t - 2.1654e-7 * t * t * t;
            var b = 1.01021e-2 - 7.44241e-5 * t + 3.05553e-7 * t * t - 2.94883e-10 * t * t * t;
            var c = -1e-7 * (9.02505 - 0.130237 * t + 8.53425e-4 * t * t - 2.34122e-6 * t * t * t + 2.37049e-9 * t * t * t * t);
            var rswPure = a + b * p + c * p * p;
            return rswPure * Math.Pow(10.0, -0.0840655 * fluid.WaterSalinity * Math.Pow(t, -0.285854)) * Sm3PerScfPerStb;
        }

        /// <summary>
        /// Standing (1947): Bo = 0.9759 + 0.00012 [Rs (gg/go)^0.5 + 1.25 T]^1.2.
        /// </summary>
        public static double CalcBo(BlackOilEquationSetType fluid, double[] state)
        {
            var rs = state[BlackOilEquationSetType.Rs] / Sm3PerScfPerStb;
            var f = rs * Math.Sqrt(fluid.GasGravity / OilSpecificGravity(fluid)) + 1.25 * DegF(state);
            return 0.9759 + 0.00012 * Math.Pow(f, 1.2);
        }

        /// <summary>
        /// McCain (1990): Bw = (1 + dVwp)(1 + dVwt).
        /// </summary>
        public static double CalcBw(BlackOilEquationSetType fluid, double[] state)
        {
            var t = DegF(state);
            var p = Psia(state);
            var dVwt = -1.0001e-2 + 1.33391e-4 * t + 5.50654e-7 * t * t;
            var dVwp = -1.95301e-9 * p * t - 1.72834e-13 * p * p * t - 3.58922e-7 * p - 2.25341e-10 * p * p;
            return (1.0 + dVwp) * (1.0 + dVwt);
        }

        /// <summary>
        /// Bg = (Psc/P)(T/Tsc) Z, with Z from Papay (1968) at Standing's (1977) pseudocritical
        /// point of a natural gas: Tpc = 168 + 325 gg - 12.5 gg^2 R, Ppc = 677 + 15 gg - 37.5 gg^2 psia.
        /// </summary>
        public static double CalcBg(BlackOilEquationSetType fluid, double[] state)
        {
            var gg = fluid.GasGravity;
            var tpr = state[BlackOilEquationSetType.T] * 1.8 / (168.0 + 325.0 * gg - 12.5 * gg * gg);
            var ppr = Psia(state) / (677.0 + 15.0 * gg - 37.5 * gg * gg);
            var z = 1.0 - 3.52 * ppr / Math.Pow(10.0, 0.9813 * tpr) + 0.274 * ppr * ppr / Math.Pow(10.0, 0.8157 * tpr);
            return PressureSc / state[BlackOilEquationSetType.P] * state[BlackOilEquationSetType.T] / TemperatureSc * z;
        }
    }
}
