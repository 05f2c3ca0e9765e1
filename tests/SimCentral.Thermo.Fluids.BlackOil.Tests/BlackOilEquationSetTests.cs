using System;
using System.Linq;
using SimCentral.Thermo.Fluids.BlackOil;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Thermo.Fluids.BlackOil.Tests
{
    public class BlackOilEquationSetTests
    {
        private static readonly int[] Specs = { 0, 1, 2 };

        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType with the fluid's parameters
        /// (and the config the host adds), CreateEquationSet, then P, T and GOR as specs.
        /// </summary>
        private static IExternalEquationSet CreateSet(double p, double t, double gor)
        {
            var main = Main.InitializeClass("dump.xml");
            var parameters = new[] { "OilGravity=35", "GasGravity = 0.75", "WaterSalinity=3", "config=<Fluid/>" };
            Assert.Equal(Severity.None, main.CreateEquationSetType("BlackOil", parameters, out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("Stream1", out var set));
            set.SetVariableValue(0, p);
            set.SetVariableValue(1, t);
            set.SetVariableValue(2, gor);
            return set;
        }

        private static double[] Values(IExternalEquationSet set)
        {
            var values = new double[set.VariableCount];
            set.GetAllVariableValues(values);
            return values;
        }

        [Fact]
        public void SolvesPropertiesFromPressureTemperatureAndGravities()
        {
            // 13800 kPa = 2001.52 psia, 366.15 K = 199.4 F; 35 API (go = 0.8498), gg = 0.75, 3 wt% brine.
            var set = CreateSet(13800.0, 366.15, 150.0);
            Assert.True(set.CanSolve(Specs));
            Assert.Equal(Severity.None, set.Solve(Specs));

            // Worked by hand from the correlations in field units, then converted.
            var expected = new[]
            {
                13800.0, 366.15, 150.0,
                79.467864,   // Rs: Standing 446.179 scf/STB, below the GOR
                1.7454802,   // Rsw: McCain 11.136 scf/STB in pure water, salinity factor 0.8800
                1.2704943,   // Bo: Standing
                1.0358550,   // Bw: McCain
                0.0079087700,// Bg: Papay Z = 0.849313 at Tpr 1.6285, Ppr 3.0001
                725.62597,   // Rhoo: (999.04 go + 1.22263 gg Rs)/Bo
                986.57446,   // Rhow: (McCain brine 1020.35 + 1.22263 gg Rsw)/Bw
                115.94410,   // Rhog: P M/(Z R T)
                156.99706,   // Ho: Cragoe, 60 to 199.4 F
                324.19780,   // Hw: DIPPR water
                163.62148,   // Hg: methane-propane ideal gas (propane mole fraction 0.2025)
                2.1696697,   // Cpo: Cragoe
                4.2104079,   // Cpw: DIPPR water
                2.2684733,   // Cpg
                0.60217083e-3, // Muo: Beggs-Robinson, dead oil 1.79542 cP
                0.36763486e-3, // Muw: McCain
                0.017187492e-3,// Mug: Lee-Gonzalez-Eakin
                7.5752695e-3,  // Sigmao: Baker-Swerdloff, 100 F dead-oil value 28.50 dyn/cm
                47.366965e-3   // Sigmaw: Baker-Swerdloff, 74/280 F interpolation
            };
            var values = Values(set);
            for (var i = 0; i < expected.Length; i++)
            {
                Assert.True(Math.Abs(values[i] - expected[i]) <= 1e-6 * Math.Abs(expected[i]),
                    $"{set.VariableNames[i]}: {values[i]} != {expected[i]}");
            }

            for (var eq = 0; eq < set.EquationCount; eq++)
            {
                Assert.Equal(Severity.None, set.GetEquationResidual(eq, out var residual, false));
                Assert.Equal(0.0, residual, 12);
            }
        }

        [Fact]
        public void AboveTheBubblePointAllGasIsDissolved()
        {
            // Standing's Rs at this P and T is 79.47 sm3/sm3; a GOR of 50 is all in solution.
            var set = CreateSet(13800.0, 366.15, 50.0);
            Assert.Equal(Severity.None, set.Solve(Specs));
            var values = Values(set);
            Assert.Equal(50.0, values[3], 9);
            // Standing's Bo with Rs = 280.73 scf/STB.
            Assert.Equal(1.1903342, values[5], 6);
        }

        [Fact]
        public void DerivativesAgreeWithFiniteDifferencesOfResiduals()
        {
            var set = CreateSet(13800.0, 366.15, 150.0);
            set.Solve(Specs);
            // Move every property off its solution so that the residuals are not all zero.
            var x = Values(set).Select((v, i) => i < 3 ? v : v * 1.05).ToArray();
            set.SetAllVariableValues(x);

            for (var eq = 0; eq < set.EquationCount; eq++)
            {
                Assert.Equal(Severity.None, set.GetVariableIncidence(eq, out var incidence));
                var derivatives = new double[incidence.Length];
                Assert.Equal(Severity.None, set.GetEquationDerivatives(eq, derivatives));

                for (var j = 0; j < x.Length; j++)
                {
                    var h = 1e-6 * Math.Abs(x[j]);
                    set.SetVariableValue(j, x[j] + h);
                    set.GetEquationResidual(eq, out var up, false);
                    set.SetVariableValue(j, x[j] - h);
                    set.GetEquationResidual(eq, out var down, false);
                    set.SetVariableValue(j, x[j]);
                    var fd = (up - down) / (2 * h);

                    var k = Array.IndexOf(incidence, j);
                    var d = k < 0 ? 0.0 : derivatives[k];
                    Assert.True(Math.Abs(d - fd) <= 1e-4 * Math.Abs(fd) + 1e-12,
                        $"{set.EquationNames[eq]} / {set.VariableNames[j]}: {d} != {fd}");
                }
            }
        }

        [Fact]
        public void InputsOutsideTheAcceptedRangeGiveErrors()
        {
            var main = Main.InitializeClass(null);
            Assert.Equal(Severity.Error, main.CreateEquationSetType("BlackOil",
                new[] { "OilGravity=80", "GasGravity=0.75", "WaterSalinity=3" }, out _));
            Assert.Equal(Severity.Error, main.GetErrorInformation(out var message));
            Assert.Contains("OilGravity = '80' is outside 15 to 60", message);

            Assert.Equal(Severity.Error, main.CreateEquationSetType("BlackOil", new[] { "OilGravity=35", "WaterSalinity=3" }, out _));
            main.GetErrorInformation(out message);
            Assert.Contains("GasGravity is missing", message);

            var set = CreateSet(13800.0, 366.15, 150.0);
            Assert.Equal(Severity.Error, set.Solve(new[] { 0, 1 }));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out message));
            Assert.Contains("Cannot be solved with the given specifications", message);
        }
    }
}
