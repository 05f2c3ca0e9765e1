/*
 * Runs a hydrogen fluid plug-in through its external equation-set interface. Each case builds a
 * set from a config string that names a system, writes variables by name, and checks named
 * equation residuals either against saturation values at 20 K or against finite differences. The
 * helpers CreateEquationSet, Set and AssertResidual find indices by position in VariableNames and
 * EquationNames, so a name that is absent gets index -1. Per-kg table figures become per-kmol
 * values by multiplying by Mpara or Mortho. A residual within tolerance means the set's own
 * equation reproduces the value that was written.
 */
using System;
using System.Linq;
using SimCentral.Thermo.Fluids.Hydrogen;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Thermo.Fluids.Hydrogen.Tests
{
    /// <summary>
    /// Published values: saturation tables of Leachman et al., J. Phys. Chem. Ref. Data 38, 721 (2009),
    /// at 20 K (Table 13 parahydrogen, Table 14 orthohydrogen); per kg there, per kmol in the equation sets.
    /// </summary>
    public class HydrogenFluidTests
    {
        /// <summary>
        /// Molar masses of parahydrogen and orthohydrogen, used to turn per-kg values into per-kmol
        /// values; for example 444.54 × 2.01588 ≈ 896.14 per kmol.
        /// </summary>
        private const double Mpara = 2.01588;
        private const double Mortho = 2.01594;

        /// <summary>
        /// Goes through the plug-in's entry chain in order: InitializeClass, then a set type whose
        /// single parameter is the config XML, then one set of that type; each step must report
        /// Severity.Ok.
        /// </summary>
        private static IExternalEquationSet CreateEquationSet(string system)
        {
            IExternalClass main = Main.InitializeClass(string.Empty);
            // The System element picks which equation set the type builds, and that choice decides
            // which variables exist, such as the z[...] composition entries.
            string config = "config=<Fluid xmlns=\"http://ZaldeLin.Com/NextGenSim/Schema2.0.0\"><Methods><System>" +
                            system + "</System></Methods></Fluid>";
            Assert.Equal(Severity.Ok, main.CreateEquationSetType("Hydrogen", new[] { config }, out IExternalEquationSetType type));
            Assert.Equal(Severity.Ok, type.CreateEquationSet("Hydrogen", out IExternalEquationSet set));
            return set;
        }

        /// <summary>
        /// The variable index is its position in VariableNames, and the write must return Ok for
        /// that index.
        /// </summary>
        private static void Set(IExternalEquationSet set, string variable, double value)
        {
            Assert.Equal(Severity.Ok, set.SetVariableValue(set.VariableNames.ToList().IndexOf(variable), value));
        }

        /// <summary>
        /// Evaluates without derivatives (false) and requires the residual to lie in the closed
        /// range [-tolerance, tolerance]; a tolerance of 0 demands an exact zero.
        /// </summary>
        private static void AssertResidual(IExternalEquationSet set, string equation, double tolerance)
        {
            Assert.Equal(Severity.Ok, set.GetEquationResidual(set.EquationNames.ToList().IndexOf(equation), out double residual, false));
            Assert.InRange(residual, -tolerance, tolerance);
        }

        [Fact]
        public void Parahydrogen_SaturatedVapourAndLiquidAt20K_MatchPublishedValues()
        {
            // Saturated vapour comes first; V is the molar volume M/rho, 2.01588 / 1.2440 ≈
            // 1.6205.
            IExternalEquationSet set = CreateEquationSet("Para-hydrogen");
            Set(set, "T", 20);
            Set(set, "rho", 1.2440);
            Set(set, "P", 93.414);
            Set(set, "H", 444.54 * Mpara);
            Set(set, "S", 22.234 * Mpara);
            Set(set, "V", Mpara / 1.2440);
            Set(set, "MW", Mpara);
            Set(set, "VF", 1);
            AssertResidual(set, "Pressure", 0.01);
            AssertResidual(set, "Enthalpy", 0.01 * Mpara);
            AssertResidual(set, "Entropy", 0.001 * Mpara);
            // Volume and Molar Weight follow directly from rho and the molar mass, so they are
            // held to 1e-9, much tighter than the fitted thermal properties.
            AssertResidual(set, "Volume", 1e-9);
            AssertResidual(set, "Molar Weight", 1e-9);
            // Both fractions must come out exactly zero, not merely small.
            AssertResidual(set, "Vapor Fraction", 0);
            AssertResidual(set, "Liquid Fraction", 0);

            // Same T and P, now the saturated liquid: only rho, H, S and the fractions change, so
            // Pressure and Volume are not checked again, and V still holds the vapour value.
            Set(set, "rho", 71.135);
            Set(set, "H", -2.6915 * Mpara);
            Set(set, "S", -0.12814 * Mpara);
            Set(set, "VF", 0);
            Set(set, "LF", 1);
            AssertResidual(set, "Enthalpy", 0.005 * Mpara);
            AssertResidual(set, "Entropy", 0.0005 * Mpara);
            AssertResidual(set, "Vapor Fraction", 0);
            AssertResidual(set, "Liquid Fraction", 0);
        }

        [Fact]
        public void OrthoParaMixture_AllOrtho_MatchesPublishedOrthohydrogenWithConversionEnthalpy()
        {
            // The ortho-para mixture with the whole composition on orthohydrogen.
            IExternalEquationSet set = CreateEquationSet("Hydrogen Mixture");
            Set(set, "z[OH2]", 1);
            Set(set, "z[PH2]", 0);
            Set(set, "T", 20);
            Set(set, "rho", 1.1977);
            Set(set, "P", 90.417);
            // Orthohydrogen's enthalpy lies 1413.6 kJ/kmol above the parahydrogen scale.
            Set(set, "H", 448.30 * Mortho + 1413.6);
            Set(set, "S", 22.425 * Mortho);
            Set(set, "MW", Mortho);
            AssertResidual(set, "Pressure", 0.01);
            AssertResidual(set, "Enthalpy", 0.01 * Mortho);
            AssertResidual(set, "Entropy", 0.001 * Mortho);
            AssertResidual(set, "Molar Weight", 1e-9);
        }

        [Fact]
        public void VleMixture_TwoPhaseParahydrogenAt20K_MatchesPublishedSaturation()
        {
            IExternalEquationSet set = CreateEquationSet("VLE Hydrogen Mixture");
            double rho = 20;
            // Vapour mole fraction from the volume balance 1/rho = vf/rhov + (1 − vf)/rhol; at rho
            // = 20 this gives 1.2440 × 51.135 / (20 × 69.891) ≈ 0.0455.
            double vf = 1.2440 * (71.135 - rho) / (rho * (71.135 - 1.2440));
            Set(set, "z[OH2]", 0);
            Set(set, "z[PH2]", 1);
            Set(set, "T", 20);
            Set(set, "rho", rho);
            Set(set, "P", 93.414);
            Set(set, "rhol", 71.135);
            Set(set, "rhov", 1.2440);
            Set(set, "VF", vf);
            Set(set, "LF", 1 - vf);
            Set(set, "Hl", -2.6915 * Mpara);
            Set(set, "Hv", 444.54 * Mpara);
            // Mole-weighted mean of the phase enthalpies: (0.0455 × 444.54 + 0.9545 × −2.6915) ×
            // 2.01588 ≈ 35.6 per kmol.
            Set(set, "H", (vf * 444.54 + (1 - vf) * -2.6915) * Mpara);
            AssertResidual(set, "Pressure", 0.01);
            AssertResidual(set, "Liquid Density", 0.002);
            AssertResidual(set, "Vapor Density", 0.0002);
            AssertResidual(set, "Vapor Fraction", 1e-4);
            AssertResidual(set, "Liquid Fraction", 1e-9);
            AssertResidual(set, "Liquid Enthalpy", 0.005 * Mpara);
            AssertResidual(set, "Vapor Enthalpy", 0.01 * Mpara);
            AssertResidual(set, "Enthalpy", 0.05 * Mpara);

            // The phase heat capacities are read back by name: "cpl" must be the liquid's.
            Set(set, "cpl", 0);
            set.GetEquationResidual(set.EquationNames.ToList().IndexOf("Liquid Specific heat"), out double liquidCp, false);
            Set(set, "cpl", 100);
            set.GetEquationResidual(set.EquationNames.ToList().IndexOf("Liquid Specific heat"), out double shifted, false);
            // The difference cancels whatever liquid heat capacity the set computes, so this
            // checks only that cpl enters the Liquid Specific heat residual with a coefficient of
            // +1, to nine decimals.
            Assert.Equal(100, shifted - liquidCp, 9);
        }

        [Fact]
        public void PureHydrogen_StateOutsideTheEquationsRange_GivesError()
        {
            IExternalEquationSet set = CreateEquationSet("Para-hydrogen");
            // Setting T = 10 with rho = 1 still returns Ok, because Set asserts it; the range
            // check only shows up on evaluation.
            Set(set, "T", 10);
            Set(set, "rho", 1);

            Assert.Equal(Severity.Error, set.GetEquationResidual(0, out _, true));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out string message));
            Assert.Contains("outside the range of the parahydrogen equation of state", message);

            // Moving back to 20 K must clear the stored error: the next evaluation returns Ok, and
            // GetErrorInformation returns Ok with an empty message.
            Set(set, "T", 20);
            Assert.Equal(Severity.Ok, set.GetEquationResidual(0, out _, true));
            Assert.Equal(Severity.Ok, set.GetErrorInformation(out message));
            Assert.Equal(string.Empty, message);
        }

        /// <summary>
        /// The derivatives that the host solver reads, in the columns of T and rho, against central
        /// differences of the residuals at a dense supercritical state, for the pure and the mixture set.
        /// </summary>
        [Theory]
        [InlineData("Para-hydrogen")]
        [InlineData("Hydrogen Mixture")]
        public void EquationDerivatives_InTAndRho_MatchFiniteDifferences(string system)
        {
            IExternalEquationSet set = CreateEquationSet(system);
            int iT = set.VariableNames.ToList().IndexOf("T");
            int iRho = set.VariableNames.ToList().IndexOf("rho");
            // Only the mixture set has composition variables; z = 3 and 1 are given as they stand
            // and do not sum to one.
            if (set.VariableNames.Contains("z[OH2]"))
            {
                Set(set, "z[OH2]", 3);
                Set(set, "z[PH2]", 1);
            }

            Set(set, "T", 40);
            Set(set, "rho", 40);
            foreach (string equation in new[] { "Pressure", "Int. Energy", "Entropy", "Enthalpy" })
            {
                int e = set.EquationNames.ToList().IndexOf(equation);
                set.GetVariableIncidence(e, out int[] incidence);
                // The residual is evaluated with derivatives (true) first; GetEquationDerivatives
                // then fills an array ordered like the incidence list of that equation.
                Assert.Equal(Severity.Ok, set.GetEquationResidual(e, out _, true));
                double[] derivatives = new double[incidence.Length];
                set.GetEquationDerivatives(e, derivatives);

                foreach (int variable in new[] { iT, iRho })
                {
                    set.GetVariableValue(variable, out double value);
                    // Relative step of 1e-6; at T = 40 it is 4e-5, and the central difference over
                    // ±step has an error of order step squared.
                    double step = value * 1e-6;
                    set.SetVariableValue(variable, value + step);
                    set.GetEquationResidual(e, out double plus, false);
                    set.SetVariableValue(variable, value - step);
                    set.GetEquationResidual(e, out double minus, false);
                    // Restoring the exact value keeps the next variable and the next equation
                    // evaluated at the base state.
                    set.SetVariableValue(variable, value);

                    double expected = (plus - minus) / (2 * step);
                    // The derivative for a variable sits at that variable's position in the
                    // incidence list; the tolerance is relative 1e-5 plus absolute 1e-6.
                    Assert.Equal(expected, derivatives[Array.IndexOf(incidence, variable)], Math.Abs(expected) * 1e-5 + 1e-6);
                }
            }
        }

        [Fact]
        public void MixtureProperties_CompositionDerivatives_MatchFiniteDifferences()
        {
            // Works on the property object directly, below the equation-set layer: P, U, S and H
            // take T, rho and a composition array, and each *_x gives the derivative with respect
            // to one composition entry.
            IMixtureHydrogenProperties properties = new MixtureHydrogenProperties(new OrthoParaHydrogen());
            double T = 30;
            double rho = 40;
            Func<double, double, double[], double>[] values = { properties.P, properties.U, properties.S, properties.H };
            Func<double, double, double[], int, double>[] derivatives = { properties.P_x, properties.U_x, properties.S_x, properties.H_x };

            for (int p = 0; p < values.Length; p++)
            {
                for (int index = 0; index < 2; index++)
                {
                    // Fresh arrays on each pass, so only the indexed entry moves by ±1e-6 while
                    // the other stays fixed; the match is therefore against the plain partial
                    // derivative, with the sum no longer one.
                    double[] plus = { 0.75, 0.25 };
                    double[] minus = { 0.75, 0.25 };
                    plus[index] += 1e-6;
                    minus[index] -= 1e-6;
                    double expected = (values[p](T, rho, plus) - values[p](T, rho, minus)) / 2e-6;
                    // The absolute part of the tolerance is 1e-4 here, looser than the 1e-6 in the
                    // equation-set comparison.
                    Assert.Equal(expected, derivatives[p](T, rho, new[] { 0.75, 0.25 }, index), Math.Abs(expected) * 1e-5 + 1e-4);
                }
            }
        }

        [Fact]
        public void Config_WithoutNamespace_GivesTheSystemItNames()
        {
            IExternalClass main = Main.InitializeClass(string.Empty);
            // The same XML without the namespace declaration on Fluid; the System element must
            // still be read.
            string config = "config=<Fluid><Methods><System>Para-hydrogen</System></Methods></Fluid>";
            Assert.Equal(Severity.Ok, main.CreateEquationSetType("Hydrogen", new[] { config }, out IExternalEquationSetType type));
            Assert.Equal(Severity.Ok, type.CreateEquationSet("Hydrogen", out IExternalEquationSet set));

            // The pure parahydrogen set, not the default VLE mixture with its composition.
            Assert.DoesNotContain("z[PH2]", set.VariableNames);
        }
    }
}
