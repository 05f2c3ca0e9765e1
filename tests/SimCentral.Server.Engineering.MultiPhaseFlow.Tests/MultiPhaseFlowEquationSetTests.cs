using System;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.MultiPhaseFlow.Tests
{
    public class MultiPhaseFlowEquationSetTests
    {
        private static readonly int[] Specs = { 0, 1, 2, 3, 4, 5 };

        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType with the library's parameters,
        /// CreateEquationSet, then the six inputs Hlns, Fr, Vsl, rhol, sigmal and theta.
        /// </summary>
        private static IExternalEquationSet CreateSet(string revision, double theta = 0.1)
        {
            var main = Main.InitializeClass("dump.xml");
            var parameters = new[] { "Library = SimCentral.Server.Engineering.MultiPhaseFlow.dll", "Revision = " + revision };
            Assert.Equal(Severity.None, main.CreateEquationSetType("MultiPhaseFlow", parameters, out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("Pipe1", out var set));
            Assert.Equal(Severity.None, set.SetAllVariableValues(new[] { 0.3, 20.0, 1.0, 800.0, 0.025, theta, 0.0, 0.0, 0.0 }));
            return set;
        }

        private static double[] Solve(IExternalEquationSet set)
        {
            Assert.True(set.CanSolve(Specs));
            Assert.Equal(Severity.None, set.Solve(Specs));
            var values = new double[set.VariableCount];
            set.GetAllVariableValues(values);
            return values;
        }

        [Fact]
        public void Revision1SolvesInclinedIntermittentFlow()
        {
            var set = CreateSet("1");
            var values = Solve(set);

            // By hand (Beggs and Brill): L3 = 0.574 < Fr = 20 < L1 = 219.7 at Hlns 0.3, so intermittent (2);
            // horizontal holdup 0.845 0.3^0.5351 / 20^0.0173 = 0.421266; Nlv = 7.55736, C = 0.0744002,
            // psi = 1.013178 at theta 0.1 rad; y = 0.3 / Hls^2 = 1.646786, S = 0.378182.
            Assert.Equal(0.42681737, values[6], 7);
            Assert.Equal(1.4596288, values[7], 6);
            Assert.Equal(2.0, values[8]);
            for (var eq = 0; eq < set.EquationCount; eq++)
            {
                Assert.Equal(Severity.None, set.GetEquationResidual(eq, out var residual, false));
                Assert.Equal(0.0, residual, 12);
            }

            // Hls depends on every input and on itself (-1); a steeper pipe holds more liquid.
            Assert.Equal(Severity.None, set.GetVariableIncidence(0, out var incidence));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, incidence);
            var derivatives = new double[incidence.Length];
            Assert.Equal(Severity.None, set.GetEquationDerivatives(0, derivatives));
            Assert.Equal(-1.0, derivatives[6]);
            Assert.True(derivatives[5] > 0.0);
        }

        [Fact]
        public void Revision0IsHorizontalAndTakesTheFrictionRatioFromTheHoldupVariable()
        {
            var set = CreateSet("0");
            var values = Solve(set);

            // theta is not used: the horizontal holdup 0.421266, and y = 0.3 / 0.421266^2 = 1.690473, S = 0.380663.
            Assert.Equal(0.42126606, values[6], 7);
            Assert.Equal(1.4632547, values[7], 6);

            // The friction ratio equation holds Hlns, Hls and its own FRatio; its slope in Hls is
            // d exp(S(ln Hlns - 2 ln Hls))/dHls = -0.671867, and in Hlns 0.471724.
            Assert.Equal(Severity.None, set.GetVariableIncidence(1, out var incidence));
            Assert.Equal(new[] { 0, 6, 7 }, incidence);
            var derivatives = new double[incidence.Length];
            Assert.Equal(Severity.None, set.GetEquationDerivatives(1, derivatives));
            Assert.Equal(0.471724, derivatives[0], 5);
            Assert.Equal(-0.671867, derivatives[1], 5);
            Assert.Equal(-1.0, derivatives[2]);
        }

        [Fact]
        public void AnUnknownRevisionGivesTheCurrentOneAndSolveNeedsTheSixInputs()
        {
            var unknown = Solve(CreateSet("7"));
            var current = Solve(CreateSet("2"));
            Assert.Equal(current, unknown);
            Assert.NotEqual(Solve(CreateSet("1"))[6], unknown[6], 6);

            var set = CreateSet("1");
            Assert.False(set.CanSolve(new[] { 0, 1, 2, 3, 4 }));
            Assert.Equal(Severity.Error, set.Solve(new[] { 0, 1, 2, 3, 4 }));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out var message));
            Assert.Contains("Cannot be solved", message);
        }
    }
}
