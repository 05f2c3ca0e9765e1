using System.Linq;
using SimSci.SimCentral.Interfaces;
using Tests.Shared;
using Thermo;
using Xunit;

namespace ThermoServer.Tests
{
    public class FluidStateTests
    {
        // T, P, H, VF, z[Benzene], z[Toluene], x[..], y[..], Hv, Hl, MW, MWv, MWl, VFu, LF; T, P and z are known.
        private static readonly int[] KnownTPz = { 0, 1, 4, 5 };

        private static IExternalEquationSet CreateState(out IExternalClass root)
        {
            root = ComponentProperties.InitializeClass(string.Empty);
            Assert.NotNull(root);
            Assert.Equal(Severity.None, root.CreateEquationSetType(string.Empty, new[] { "config=" + TestFluids.BenzeneToluene }, out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("S1", out var state));
            return state;
        }

        private static double[] Solve(IExternalEquationSet state, double t, double p)
        {
            var values = new double[state.VariableCount];
            state.GetAllVariableValues(values);
            values[0] = t;
            values[1] = p;
            values[4] = values[5] = 0.5;
            state.SetAllVariableValues(values);
            Assert.True(state.CanSolve(KnownTPz));
            Assert.Equal(Severity.None, state.Solve(KnownTPz));
            state.GetAllVariableValues(values);
            return values;
        }

        [Fact]
        public void AFluidsPropertiesAtTwoStates()
        {
            var state = CreateState(out _);
            Assert.Equal(new[] { "T", "P", "H", "VF", "z[Benzene]", "z[Toluene]", "x[Benzene]", "x[Toluene]", "y[Benzene]", "y[Toluene]", "Hv", "Hl", "MW", "MWv", "MWl", "VFu", "LF" },
                         state.VariableNames);
            Assert.Equal(13, state.EquationCount);

            // 300 K, 1 atm: liquid, of the feed's composition; the mixture's molecular weight.
            var liquid = Solve(state, 300.0, 101.325);
            Assert.Equal(0.0, liquid[3]);
            Assert.Equal(0.5, liquid[6], 12);
            Assert.Equal(85.125, liquid[12], 9);

            // 365 K, 1 atm: between bubble and dew point; the vapour is richer in benzene, both
            // phases sum to one and the state satisfies every equation.
            var twoPhase = Solve(state, 365.0, 101.325);
            Assert.InRange(twoPhase[3], 0.01, 0.99);
            Assert.True(twoPhase[8] > 0.5 && twoPhase[6] < 0.5);
            Assert.Equal(1.0, twoPhase[6] + twoPhase[7], 9);
            Assert.Equal(1.0, twoPhase[8] + twoPhase[9], 9);
            Assert.True(twoPhase[2] > liquid[2]);
            for (int e = 0; e < state.EquationCount; e++)
            {
                Assert.Equal(Severity.None, ((IExternalEquationSet)state).GetEquationResidual(e, out var residual, false));
                Assert.Equal(0.0, residual, 6);
            }

            // The host's derivatives: d(y - K x)/dx = -K for benzene's equilibrium equation.
            state.GetVariableIncidence(2, out var incidence);
            Assert.Equal(new[] { 0, 1, 6, 8 }, incidence);
            var derivatives = new double[incidence.Length];
            Assert.Equal(Severity.None, state.GetEquationDerivatives(2, derivatives));
            Assert.Equal(-twoPhase[8] / twoPhase[6], derivatives[2], 6);
        }

        [Fact]
        public void AStateOutsideWhatTheThermoAcceptsIsReported()
        {
            var state = CreateState(out var root);
            var values = new double[state.VariableCount];
            state.GetAllVariableValues(values);
            values[0] = -5.0;
            state.SetAllVariableValues(values);

            Assert.Equal(Severity.Error, state.Solve(KnownTPz));
            Assert.Equal(Severity.Error, state.GetErrorInformation(out var message));
            Assert.Contains("outside what the thermo accepts", message);

            // A fluid without the constants the thermo needs is refused when its type is made.
            Assert.Equal(Severity.Error, root.CreateEquationSetType(string.Empty, new[] { "config=<Fluid><Components><Component><Name>Water</Name></Component></Components></Fluid>" }, out var type));
            Assert.Null(type);
            Assert.Equal(Severity.Error, root.GetErrorInformation(out message));
            Assert.Contains("Water has no TC", message);
        }
    }
}
