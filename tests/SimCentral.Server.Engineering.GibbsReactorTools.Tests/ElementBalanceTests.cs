using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Engineering.GibbsReactorTools.ElemBalance;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.GibbsReactorTools.Tests
{
    public class ElementBalanceTests
    {
        private static readonly string[] Components = { "CH4", "O2", "CO2", "H2O" };

        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType with the fluid's Config, CreateEquationSet.
        /// </summary>
        private static IExternalEquationSet CreateSet(string[] formulas, params string[] more)
        {
            var xml = "<Fluid xmlns=\"http://example/fluid\"><Components>"
                + string.Concat(Components.Select((c, i) => "<Component><Name>" + c + "</Name><Formula>" + formulas[i] + "</Formula></Component>"))
                + "</Components></Fluid>";
            var main = Main.InitializeClass("");
            Assert.Equal(Severity.Okay, main.CreateEquationSetType("GibbsBalance", new[] { "Config = " + xml }.Concat(more).ToArray(), out var type));
            Assert.Equal(Severity.Okay, type.CreateEquationSet("Reactor1", out var set));
            return set;
        }

        private static void Set(IExternalEquationSet set, string name, params double[] values)
        {
            for (var i = 0; i < values.Length; i++)
            {
                var full = set.VariableNames.Contains(name) ? name : name + "[" + (values.Length == 4 ? Components[i] : (i + 1).ToString()) + "]";
                Assert.Equal(Severity.None, set.SetVariableValue(set.VariableNames.ToList().IndexOf(full), values[i]));
            }
        }

        private static double Residual(IExternalEquationSet set, string equation)
        {
            Assert.Equal(Severity.None, set.GetEquationResidual(set.EquationNames.ToList().IndexOf(equation), out var r, false));
            return r;
        }

        [Fact]
        public void MethaneCombustionBalancesThroughTheContract()
        {
            // Revision 0 (no GMRRevision): 2 + 13*4 + 3*9 = 81 variables, 11*4 + 3*9 = 71 equations.
            var set = CreateSet(new[] { "CH4", "O2", "CO2", "H2O" });
            Assert.Equal(81, set.VariableCount);
            Assert.Equal(71, set.EquationCount);

            // CH4 + 2 O2 -> CO2 + 2 H2O with 1 kmol/h CH4 and 2 kmol/h O2. Elements in order of first
            // appearance: C, H, O. Carbon 1 in and out, hydrogen 4, oxygen 2*2 = 4 in, 2*1 + 1*2 = 4 out.
            Set(set, "InF", 3.0);
            Set(set, "Inz", 1 / 3.0, 2 / 3.0, 0.0, 0.0);
            Set(set, "InFZ", 1.0, 2.0, 0.0, 0.0);
            Set(set, "OutF", 3.0);
            Set(set, "Outz", 0.0, 0.0, 1 / 3.0, 2 / 3.0);
            Set(set, "OutFZ", 0.0, 0.0, 1.0, 2.0);
            Set(set, "E1", 1, 0, 1, 0);
            Set(set, "E2", 4, 0, 0, 2);
            Set(set, "E3", 0, 2, 2, 1);
            Set(set, "nin", 1, 4, 4, 0, 0, 0, 0, 0, 0);
            Set(set, "nout", 1, 4, 4, 0, 0, 0, 0, 0, 0);
            Set(set, "lambda", -2.5, 0.7, 1.1, 0, 0, 0, 0, 0, 0);
            for (var i = 0; i < set.EquationCount; i++)
                Assert.Equal(0.0, Residual(set, set.EquationNames[i]), 12);

            // A tenth of the methane left unburnt: the carbon balance is off by what the outlet lacks.
            Set(set, "nout", 0.9, 4, 4, 0, 0, 0, 0, 0, 0);
            Assert.Equal(0.1, Residual(set, "eqlam[0]"), 12);
            // An element slot that no formula uses fixes its multiplier instead: lambda[5] = 0.
            Set(set, "lambda", -2.5, 0.7, 1.1, 0, 0.3, 0, 0, 0, 0);
            Assert.Equal(0.3, Residual(set, "eqlam[4]"), 12);

            // Oxygen out = sum E3[c] OutFZ[c] - nout[3]: d/dE3[c] = OutFZ[c], d/dOutFZ[c] = E3[c], d/dnout[3] = -1.
            var eqn = set.EquationNames.ToList().IndexOf("eqnnout[2]");
            Assert.Equal(Severity.None, set.GetVariableIncidence(eqn, out var incidence));
            var derivatives = new double[incidence.Length];
            Assert.Equal(Severity.None, set.GetEquationDerivatives(eqn, derivatives));
            var byName = incidence.Select((v, k) => new KeyValuePair<string, double>(set.VariableNames[v], derivatives[k])).ToDictionary(p => p.Key, p => p.Value);
            Assert.Equal(new Dictionary<string, double>
            {
                ["E3[CH4]"] = 0, ["OutFZ[CH4]"] = 0, ["E3[O2]"] = 0, ["OutFZ[O2]"] = 2,
                ["E3[CO2]"] = 1, ["OutFZ[CO2]"] = 2, ["E3[H2O]"] = 2, ["OutFZ[H2O]"] = 1, ["nout[3]"] = -1,
            }, byName);
        }

        [Fact]
        public void Revision1TakesOnlyElementsInTheFeedAndReactantsMadeOfThem()
        {
            // Methane alone in the feed: oxygen is absent, so O2 and CO2 cannot form; H2O is flagged inert.
            var set = CreateSet(new[] { "CH4", "O2", "CO2", "H2O" }, "GMRRevision=1");
            Set(set, "nin", 1, 4, 0, 0, 0, 0, 0, 0, 0);
            Set(set, "Reactants", 1, 1, 1, 0);

            // With the flags still 0 the residuals are the calculated flags themselves.
            Assert.Equal(new[] { 1.0, 1.0, 0.0 }, new[] { 0, 1, 2 }.Select(e => Residual(set, "eqnElements[" + e + "]")));
            Set(set, "TrueElements", 1, 1, 0, 0, 0, 0, 0, 0, 0);
            Assert.Equal(new[] { 1.0, 0.0, 0.0, 0.0 }, Components.Select(c => Residual(set, "eqnReacts[" + c + "]")));
            // The absent oxygen fixes its multiplier; carbon keeps its balance.
            Set(set, "lambda", 0.4, 0, 0.3, 0, 0, 0, 0, 0, 0);
            Assert.Equal(0.3, Residual(set, "eqlam[2]"), 12);
            Assert.Equal(1.0, Residual(set, "eqlam[0]"), 12);
        }

        [Fact]
        public void FormulaThatCannotBeParsedIsReported()
        {
            var set = CreateSet(new[] { "CH4", "O2", "CO2", "H2O)" });
            Assert.Equal(Severity.Error, set.GetEquationResidual(0, out _, false));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out var message));
            Assert.Contains("'H2O)' of component 'H2O'", message);
        }
    }
}
