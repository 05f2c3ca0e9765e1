/*
 * Runs the formula builder over hand-made formulas and checks the item name, validity and value it
 * writes back onto each formula. Builder supplies a simulation-opening callback that accepts only
 * S1. The callback records each name it accepts and throws InvalidSimulationException for any
 * other name. Tests read that record to see which simulations the builder opened, and each test
 * instance starts with an empty record.
 */
using System.Collections.Generic;
using System.ServiceModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.ExcelAddIn.SharedData.Exceptions;
using SimCentral.ExcelAddIn.SharedData.ObjectBuilders;
using Xunit;

namespace SimCentral.ExcelAddIn.SharedData.Tests
{
    /// <summary>
    /// How the builder turns worksheet formulas into the server's item names before it registers
    /// them (no server: the data client is never connected on this path).
    /// </summary>
    public class FormulaItemTests
    {
        /// <summary>
        /// Filled by the callback in Builder, once for each accepted call.
        /// </summary>
        private readonly List<string> opened = new List<string>();

        private ZaldeLinFormulaBuilder Builder(params ZaldeLinFormula[] formulas)
        {
            var client = new IDataClientV2(new ASBDataProxyV2Wrapper(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/IData")));
            return new ZaldeLinFormulaBuilder(client, formulas, name =>
            {
                // Any name other than S1 fails as an unknown simulation; the last test relies on
                // this for S9.
                if (name != "S1")
                {
                    throw new InvalidSimulationException();
                }

                opened.Add(name);
            }, new List<string>());
        }

        /// <summary>
        /// Across the cases: the spaces around " M1 " are trimmed; with no model the path goes
        /// straight from simulation to variable; with no unit only the slate is in the braces; a
        /// snapshot follows @ in double quotes.
        /// </summary>
        [Theory]
        [InlineData("M1", "degC", null, "Sim::S1.M1.T:Value{degC,slate:SI}")]
        [InlineData(null, null, null, "Sim::S1.T:Value{slate:SI}")]
        [InlineData(" M1 ", "degC", "Snap 1", "Sim::S1.M1.T:Value{degC,slate:SI}@\"Snap 1\"")]
        public void ScValueFormulaNamesTheValueOfItsVariableInItsSimulation(string model, string uom, string snapshot, string item)
        {
            var formula = new ZaldeLinFormula { ItemKey = "SCVALUE", SimulationName = "S1", ModelName = model, VariableName = "T", Uom = uom, SnapshotName = snapshot, DefaultUOMSlate = "SI" };

            Builder(formula).CreateObjects();

            Assert.Equal(item, formula.ItemName);
            Assert.True(formula.IsValid);
            // The single formula opens S1 exactly once.
            Assert.Equal(new[] { "S1" }, opened);
        }

        [Theory]
        [InlineData("SCVALUE", "Sim::S1.M1.T:Value{slate:SI}@\"Case {1}\"")]
        [InlineData("SCSOLSTATE", "Sim::S1:SolnStatus@\"Case {1}\"")]
        public void SnapshotNameWithBracesIsNamedAsWritten(string key, string item)
        {
            // The braces inside the quoted snapshot name are kept as written in both item kinds.
            var formula = new ZaldeLinFormula { ItemKey = key, SimulationName = "S1", ModelName = "M1", VariableName = "T", SnapshotName = "Case {1}", DefaultUOMSlate = "SI" };

            Builder(formula).CreateObjects();

            Assert.Equal(item, formula.ItemName);
        }

        [Fact]
        public void FormulaWithoutVariableOrWithUnknownSimulationIsNotRegistered()
        {
            var noVariable = new ZaldeLinFormula { ItemKey = "SCVALUE", SimulationName = "S1", ModelName = "M1", DefaultUOMSlate = "SI" };
            var unknownSimulation = new ZaldeLinFormula { ItemKey = "SCVALUE", SimulationName = "S9", ModelName = "M1", VariableName = "T", DefaultUOMSlate = "SI" };

            Builder(noVariable, unknownSimulation).CreateObjects();

            // A formula without a variable is only marked invalid, while one naming an unknown
            // simulation also gets #N/A as its value.
            Assert.False(noVariable.IsValid);
            Assert.False(unknownSimulation.IsValid);
            Assert.Equal("#N/A", unknownSimulation.ItemValue);
        }
    }
}
