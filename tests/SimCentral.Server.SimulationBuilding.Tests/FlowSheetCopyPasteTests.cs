/*
 * Calls the private static FlowSheetCopyPaste.GetUpdatedFormula by reflection with a rename map in
 * which one old name ends another ("b" ends "Kb"), and checks that each name maps once.
 */
using System.Collections.Generic;
using System.Reflection;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>A pasted equation's formula, with the names it lists mapped to the pasted copies' names.</summary>
    public class FlowSheetCopyPasteTests
    {
        [Fact]
        public void ANameThatEndsAnotherListedNameIsNotReplacedInsideItsNewName()
        {
            var renamed = new Dictionary<string, string> { { "Kb", "Kb1" }, { "b", "b1" } };

            // Arguments are a null first argument, the map, the formula and the listed names, in
            // that order.
            var formula = typeof(FlowSheetCopyPaste).GetMethod("GetUpdatedFormula", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { null, renamed, "Kb = b", new[] { "Kb", "b" } });

            // Kb becomes Kb1 and b becomes b1. The b at the end of the new Kb1 is not renamed
            // again.
            Assert.Equal("Kb1 = b1", formula);
        }
    }
}
