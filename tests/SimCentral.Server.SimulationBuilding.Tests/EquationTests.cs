/*
 * Adds a Pair model from the arrays library to a new simulation and checks that its single
 * equation expands to no solution elements, because its arrays differ in size.
 */
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>Equations of the test's library (Data/arrays.libx).</summary>
    public class EquationTests : Session
    {
        public EquationTests()
            : base("arrays.libx")
        {
        }

        [Fact]
        public void ArraysOfDifferentSizesAreNotExpandedTogether()
        {
            var simulation = (ISimulationInternal)NewSimulation();
            var flowsheet = (NewCode.Flowsheet)simulation.MainIFlowsheet;
            flowsheet.AddModelInstance("Lib:arrays.Pair", new GraphicalProperties(), SessionId, "P1");
            var model = flowsheet.Model.Models.Single(m => m.Name == "P1").Arr.Element[0];

            // The equation is cast to the concrete type to reach GetSolnEquationElements.
            Assert.Empty(((NewCode.Equation)model.Equations.Single()).GetSolnEquationElements(simulation));
        }
    }
}
