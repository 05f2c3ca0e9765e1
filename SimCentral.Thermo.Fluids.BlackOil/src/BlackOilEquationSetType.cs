using System;
using System.Globalization;

using SimSci.SimCentral.Interfaces;

namespace SimCentral.Thermo.Fluids.BlackOil
{
    /// <summary>
    /// A black-oil fluid: its oil gravity, gas gravity and water salinity, read from the type's
    /// parameters ("OilGravity=35", "GasGravity=0.75", "WaterSalinity=3"), and the variable and
    /// equation layout of the equation sets it creates.
    /// Units: P kPa, T K, GOR/Rs/Rsw sm3/sm3, B rm3/sm3, Rho kg/m3, H kJ/kg (0 at 60 F),
    /// Cp kJ/kg/K, Mu Pa.s, Sigma N/m.
    /// </summary>
    public sealed class BlackOilEquationSetType : IExternalEquationSetType, IDisposable
    {
        /// <summary>
        /// Indices into the Variables array. The specs come first; equation i solves variable
        /// i + 3, which BlackOilEquationSet relies on.
        /// </summary>
        public const int P = 0;
        public const int T = 1;
        public const int GOR = 2;
        public const int Rs = 3;
        public const int Rsw = 4;
        public const int Bo = 5;
        public const int Bw = 6;
        public const int Bg = 7;
        public const int Rhoo = 8;
        public const int Rhow = 9;
        public const int Rhog = 10;
        public const int Ho = 11;
        public const int Hw = 12;
        public const int Hg = 13;
        public const int Cpo = 14;
        public const int Cpw = 15;
        public const int Cpg = 16;
        public const int Muo = 17;
        public const int Muw = 18;
        public const int Mug = 19;
        public const int Sigmao = 20;
        public const int Sigmaw = 21;

        public readonly string[] VariableNames = new string[]
        {
            "P", "T", "GOR", "Rs", "Rsw", "Bo", "Bw", "Bg", "Rhoo", "Rhow", "Rhog", "Ho", "Hw", "Hg",
            "Cpo", "Cpw", "Cpg", "Muo", "Muw", "Mug", "Sigmao", "Sigmaw"
        };

        public readonly string[] EquationNames = new string[]
        {
            "Rs_eqn", "Rsw_eqn", "Bo_eqn", "Bw_eqn", "Bg_eqn", "Rhoo_eqn", "Rhow_eqn", "Rhog_eqn", "Ho_eqn",
            "Hw_eqn", "Hg_eqn", "Cpo_eqn", "Cpw_eqn", "Cpg_eqn", "Muo_eqn", "Muw_eqn", "Mug_eqn", "Sigmao_eqn",
            "Sigmaw_eqn"
        };

        public readonly string[] EquationDescrs = new string[]
        {
            "Solution gas-oil ratio (Standing), at most the GOR",
            "Solution gas-water ratio (McCain)",
            "Oil formation volume factor (Standing)",
            "Water formation volume factor (McCain)",
            "Gas formation volume factor (Papay Z, Standing pseudocriticals)",
            "Oil density (material balance)",
            "Water density (material balance, McCain brine density)",
            "Gas density (material balance)",
            "Oil enthalpy (Cragoe)",
            "Water enthalpy (DIPPR liquid water)",
            "Gas enthalpy (ideal gas, methane-propane)",
            "Oil heat capacity (Cragoe)",
            "Water heat capacity (DIPPR liquid water)",
            "Gas heat capacity (ideal gas, methane-propane)",
            "Oil viscosity (Beggs-Robinson)",
            "Water viscosity (McCain)",
            "Gas viscosity (Lee-Gonzalez-Eakin)",
            "Gas-oil surface tension (Baker-Swerdloff)",
            "Gas-water surface tension (Baker-Swerdloff)"
        };

        /// <summary>
        /// Rows are equations, columns variables: the inputs each calculation reads besides its
        /// own variable. Every input is a spec or a variable that Solve computes earlier.
        /// </summary>
        public readonly bool[,] Incidence = new bool[19, 22];

        public readonly int[] SpecsNeeded = new int[] { P, T, GOR };

        /// <summary>
        /// The range in which the correlations are used: 14.7 to 5000 psia, 32 to 350 F.
        /// </summary>
        public readonly double?[] VariableMin = new double?[22];

        public readonly double?[] VariableMax = new double?[22];

        /// <summary>Oil gravity, API.</summary>
        public double OilGravity { get; }

        /// <summary>Gas specific gravity, air = 1.</summary>
        public double GasGravity { get; }

        /// <summary>Water salinity, weight percent of dissolved solids.</summary>
        public double WaterSalinity { get; }

        private string errorMsg;

        public BlackOilEquationSetType(string[] parameters)
        {
            OilGravity = ReadParameter(parameters, "OilGravity", 15.0, 60.0);
            GasGravity = ReadParameter(parameters, "GasGravity", 0.554, 1.522);
            WaterSalinity = ReadParameter(parameters, "WaterSalinity", 0.0, 26.0);

            var inputs = new int[][]
            {
                new[] { P, T, GOR },     // Rs
                new[] { P, T },          // Rsw
                new[] { T, Rs },         // Bo
                new[] { P, T },          // Bw
                new[] { P, T },          // Bg
                new[] { Rs, Bo },        // Rhoo
                new[] { Rsw, Bw },       // Rhow
                new[] { Bg },            // Rhog
                new[] { T },             // Ho
                new[] { T },             // Hw
                new[] { T },             // Hg
                new[] { T },             // Cpo
                new[] { T },             // Cpw
                new[] { T },             // Cpg
                new[] { T, Rs },         // Muo
                new[] { P, T },          // Muw
                new[] { T, Rhog },       // Mug
                new[] { P, T },          // Sigmao
                new[] { P, T }           // Sigmaw
            };
            for (var i = 0; i < inputs.Length; i++)
            {
                foreach (var j in inputs[i])
                {
                    Incidence[i, j] = true;
                }
            }

            VariableMin[P] = 101.325;
            VariableMax[P] = 34473.8;
            VariableMin[T] = 273.15;
            VariableMax[T] = 449.82;
            // Every property is non-negative except the enthalpies.
            for (var i = GOR; i < VariableMin.Length; i++)
            {
                if (i != Ho && i != Hw && i != Hg)
                {
                    VariableMin[i] = 0.0;
                }
            }
        }

        /// <summary>
        /// Reads "name=value" (name in any case). A missing, unreadable or out-of-range value
        /// gives NaN, and the first such one is kept as the type's error.
        /// </summary>
        private double ReadParameter(string[] parameters, string name, double min, double max)
        {
            foreach (var parameter in parameters ?? Array.Empty<string>())
            {
                var index = parameter.IndexOf('=');
                if (index == -1 || !parameter.Substring(0, index).Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (double.TryParse(parameter.Substring(index + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                    && value >= min && value <= max)
                {
                    return value;
                }

                errorMsg ??= string.Format(CultureInfo.InvariantCulture, "Black Oil parameter {0} = '{1}' is outside {2} to {3}",
                    name, parameter.Substring(index + 1).Trim(), min, max);
                return double.NaN;
            }

            errorMsg ??= string.Format(CultureInfo.InvariantCulture, "Black Oil parameter {0} is missing", name);
            return double.NaN;
        }

        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            equationSet = new BlackOilEquationSet(this, externalName);
            return Severity.None;
        }

        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;
            return !string.IsNullOrEmpty(errorDescription) ? Severity.Error : Severity.None;
        }

        /// <summary>
        /// A black-oil fluid has no components, so there are no component properties to give.
        /// </summary>
        public Severity GetPropertyValues(string name, double[] values)
        {
            return Severity.Error;
        }

        public void Dispose()
        {
        }
    }
}
