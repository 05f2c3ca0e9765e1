using System;

using static SimCentral.Thermo.Fluids.BlackOil.BlackOilEquilibriumCalculations;

namespace SimCentral.Thermo.Fluids.BlackOil
{
    /// <summary>
    /// Densities, enthalpies, heat capacities, viscosities and surface tensions of the oil, water
    /// and gas of a black-oil fluid, in kg/m3, kJ/kg (0 at 60 F), kJ/kg/K, Pa.s and N/m.
    /// </summary>
    public static class BlackOilPropertyCalculations
    {
        private const double KgPerM3PerLbPerFt3 = 16.01846337;
        private const double MolarMassAir = 28.9647;
        private const double GasConstant = 8.314462618;

        /// <summary>Air at standard conditions, kg/m3 (ideal gas).</summary>
        private static readonly double RhoAirSc = PressureSc * MolarMassAir / (GasConstant * TemperatureSc);

        /// <summary>
        /// McCain (1991) brine density at standard conditions, 62.368 + 0.438603 S + 1.60074e-3 S^2 lb/ft3.
        /// </summary>
        private static double RhoWaterSc(double salinity) =>
            (62.368 + 0.438603 * salinity + 1.60074e-3 * salinity * salinity) * KgPerM3PerLbPerFt3;

        /// <summary>
        /// Material balance: stock-tank oil plus its dissolved gas in Bo reservoir volumes.
        /// </summary>
        public static double CalcRhoo(BlackOilEquationSetType fluid, double[] state)
        {
            return (RhoWaterSc(0.0) * OilSpecificGravity(fluid) + RhoAirSc * fluid.GasGravity * state[BlackOilEquationSetType.Rs])
                   / state[BlackOilEquationSetType.Bo];
        }

        /// <summary>
        /// Material balance: standard brine plus its dissolved gas in Bw reservoir volumes.
        /// </summary>
        public static double CalcRhow(BlackOilEquationSetType fluid, double[] state)
        {
            return (RhoWaterSc(fluid.WaterSalinity) + RhoAirSc * fluid.GasGravity * state[BlackOilEquationSetType.Rsw])
                   / state[BlackOilEquationSetType.Bw];
        }

        /// <summary>
        /// Material balance: one standard volume of gas in Bg reservoir volumes (= P M / Z R T).
        /// </summary>
        public static double CalcRhog(BlackOilEquationSetType fluid, double[] state)
        {
            return RhoAirSc * fluid.GasGravity / state[BlackOilEquationSetType.Bg];
        }

        /// <summary>
        /// Cragoe (1929): Cp = (0.388 + 0.00045 T)/go^0.5 Btu/lb/F, integrated from 60 F.
        /// </summary>
        public static double CalcHo(BlackOilEquationSetType fluid, double[] state)
        {
            var t = DegF(state);
            return (0.388 * (t - 60.0) + 0.000225 * (t * t - 3600.0)) / Math.Sqrt(OilSpecificGravity(fluid)) * 2.326;
        }

        public static double CalcCpo(BlackOilEquationSetType fluid, double[] state)
        {
            return (0.388 + 0.00045 * DegF(state)) / Math.Sqrt(OilSpecificGravity(fluid)) * 4.1868;
        }

        /// <summary>
        /// Liquid water heat capacity, DIPPR equation 100 (Perry's handbook):
        /// Cp = 276370 - 2090.1 T + 8.125 T^2 - 0.014116 T^3 + 9.3701e-6 T^4 J/kmol/K, integrated from 60 F.
        /// </summary>
        public static double CalcHw(BlackOilEquationSetType fluid, double[] state)
        {
            return (WaterCpIntegral(state[BlackOilEquationSetType.T]) - WaterCpIntegral(TemperatureSc)) / 18.015 / 1000.0;
        }

        public static double CalcCpw(BlackOilEquationSetType fluid, double[] state)
        {
            var t = state[BlackOilEquationSetType.T];
            return (276370.0 - 2090.1 * t + 8.125 * t * t - 0.014116 * t * t * t + 9.3701e-6 * t * t * t * t) / 18.015 / 1000.0;
        }

        private static double WaterCpIntegral(double t)
        {
            return 276370.0 * t - 2090.1 / 2.0 * t * t + 8.125 / 3.0 * t * t * t - 0.014116 / 4.0 * t * t * t * t
                   + 9.3701e-6 / 5.0 * t * t * t * t * t;
        }

        /// <summary>
        /// Ideal gas. The gas is taken as the methane-propane mixture of its molar mass, with the
        /// ideal-gas heat capacities of Reid, Prausnitz and Poling (Cp = A + B T + C T^2 + D T^3 J/mol/K);
        /// integrated from 60 F.
        /// </summary>
        public static double CalcHg(BlackOilEquationSetType fluid, double[] state)
        {
            return (GasCpIntegral(fluid, state[BlackOilEquationSetType.T]) - GasCpIntegral(fluid, TemperatureSc))
                   / (MolarMassAir * fluid.GasGravity);
        }

        public static double CalcCpg(BlackOilEquationSetType fluid, double[] state)
        {
            var t = state[BlackOilEquationSetType.T];
            var c = GasCpCoefficients(fluid);
            return (c[0] + c[1] * t + c[2] * t * t + c[3] * t * t * t) / (MolarMassAir * fluid.GasGravity);
        }

        private static double GasCpIntegral(BlackOilEquationSetType fluid, double t)
        {
            var c = GasCpCoefficients(fluid);
            return c[0] * t + c[1] / 2.0 * t * t + c[2] / 3.0 * t * t * t + c[3] / 4.0 * t * t * t * t;
        }

        private static double[] GasCpCoefficients(BlackOilEquationSetType fluid)
        {
            var methane = new[] { 19.25, 5.213e-2, 1.197e-5, -1.132e-8 };
            var propane = new[] { -4.224, 3.063e-1, -1.586e-4, 3.215e-8 };
            var y = (MolarMassAir * fluid.GasGravity - 16.043) / (44.097 - 16.043);
            var c = new double[4];
            for (var i = 0; i < 4; i++)
            {
                c[i] = (1.0 - y) * methane[i] + y * propane[i];
            }

            return c;
        }

        /// <summary>
        /// Beggs and Robinson (1975): dead oil 10^(10^(3.0324 - 0.02023 API) T^-1.163) - 1 cP,
        /// live oil 10.715 (Rs + 100)^-0.515 muod^(5.44 (Rs + 150)^-0.338), Rs in scf/STB.
        /// </summary>
        public static double CalcMuo(BlackOilEquationSetType fluid, double[] state)
        {
            var x = Math.Pow(10.0, 3.0324 - 0.02023 * fluid.OilGravity) * Math.Pow(DegF(state), -1.163);
            var muod = Math.Pow(10.0, x) - 1.0;
            var rs = state[BlackOilEquationSetType.Rs] / Sm3PerScfPerStb;
            return 10.715 * Math.Pow(rs + 100.0, -0.515) * Math.Pow(muod, 5.44 * Math.Pow(rs + 150.0, -0.338)) * 0.001;
        }

        /// <summary>
        /// McCain (1991): A T^-B cP at atmospheric pressure, A and B polynomials in the salinity,
        /// times 0.9994 + 4.0295e-5 p + 3.1062e-9 p^2.
        /// </summary>
        public static double CalcMuw(BlackOilEquationSetType fluid, double[] state)
        {
            var s = fluid.WaterSalinity;
            var p = Psia(state);
            var a = 109.574 - 8.40564 * s + 0.313314 * s * s + 8.72213e-3 * s * s * s;
            var b = 1.12166 - 2.63951e-2 * s + 6.79461e-4 * s * s + 5.47119e-5 * s * s * s - 1.55586e-6 * s * s * s * s;
            return a * Math.Pow(DegF(state), -b) * (0.9994 + 4.0295e-5 * p + 3.1062e-9 * p * p) * 0.001;
        }

        /// <summary>
        /// Lee, Gonzalez and Eakin (1966): 1e-4 K exp(X rho^Y) cP, rho in g/cm3, T in R.
        /// </summary>
        public static double CalcMug(BlackOilEquationSetType fluid, double[] state)
        {
            var m = MolarMassAir * fluid.GasGravity;
            var t = state[BlackOilEquationSetType.T] * 1.8;
            var k = (9.4 + 0.02 * m) * Math.Pow(t, 1.5) / (209.0 + 19.0 * m + t);
            var x = 3.5 + 986.0 / t + 0.01 * m;
            var y = 2.4 - 0.2 * x;
            return 1e-4 * k * Math.Exp(x * Math.Pow(state[BlackOilEquationSetType.Rhog] / 1000.0, y)) * 0.001;
        }

        /// <summary>
        /// Baker and Swerdloff (1956): dead oil 39 - 0.2571 API dyn/cm at 68 F and 37.5 - 0.2571 API
        /// at 100 F, linear between; times 1 - 0.024 p^0.45 for the dissolved gas, but not below
        /// 1 dyn/cm, the value used as miscibility is approached.
        /// </summary>
        public static double CalcSigmao(BlackOilEquationSetType fluid, double[] state)
        {
            var sigma68 = 39.0 - 0.2571 * fluid.OilGravity;
            var sigma100 = 37.5 - 0.2571 * fluid.OilGravity;
            var t = Math.Min(Math.Max(DegF(state), 68.0), 100.0);
            var sigmaDead = sigma68 + (t - 68.0) * (sigma100 - sigma68) / (100.0 - 68.0);
            return Math.Max(sigmaDead * (1.0 - 0.024 * Math.Pow(Psia(state), 0.45)), 1.0) * 0.001;
        }

        /// <summary>
        /// Baker and Swerdloff (1956): 75 - 1.108 p^0.349 dyn/cm at 74 F and 53 - 0.1048 p^0.637
        /// at 280 F, linear between.
        /// </summary>
        public static double CalcSigmaw(BlackOilEquationSetType fluid, double[] state)
        {
            var p = Psia(state);
            var sigma74 = 75.0 - 1.108 * Math.Pow(p, 0.349);
            var sigma280 = 53.0 - 0.1048 * Math.Pow(p, 0.637);
            var t = Math.Min(Math.Max(DegF(state), 74.0), 280.0);
            return (sigma74 + (t - 74.0) * (sigma280 - sigma74) / (280.0 - 74.0)) * 0.001;
        }
    }
}
