/*
 * Adds a black-oil model to a new simulation and fixes its pressure, temperature and GOR, which
 * solves the flowsheet. It then computes Rs and Bo directly with the plug-in's equilibrium
 * calculations for the same inputs and compares them with the solved values. It also checks the
 * type assigned to the oil density variable.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Thermo.Fluids.BlackOil;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>A model of the test's library (Data/blackoil.libx) whose equations come from the black-oil plug-in.</summary>
    public class ExternalEquationSetTests : Session
    {
        public ExternalEquationSetTests()
            : base("blackoil.libx")
        {
        }

        [Fact]
        public void PlugInEquationsAreSolvedWithTheFlowsheet()
        {
            var simulation = NewSimulation();
            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            flowsheet.AddModelInstance("Lib:blackoil.BlackOil", new GraphicalProperties(), SessionId, "B1");

            Specify(simulation, ("B1.P", 13800), ("B1.T", 366.15), ("B1.GOR", 150));

            // A separate fluid with the same fluid settings, used only for the reference
            // calculation.
            var fluid = new BlackOilEquationSetType(new[] { "OilGravity=35", "GasGravity=0.75", "WaterSalinity=3" });
            var state = new double[fluid.VariableNames.Length];
            (state[0], state[1], state[2]) = (13800, 366.15, 150);
            // The first three state slots hold the same inputs that Specify fixed; Rs goes into
            // slot 3 because CalcBo reads it from there.
            state[3] = BlackOilEquilibriumCalculations.CalcRs(fluid, state);
            var solved = flowsheet.GetVariableValue(new[] { "B1.Rs", "B1.Bo" });
            // Compared to six decimal places.
            Assert.Equal(state[3], solved[0], 6);
            Assert.Equal(BlackOilEquilibriumCalculations.CalcBo(fluid, state), solved[1], 6);
            // The set's oil density in the plug-in's unit (kg/m3), the internal unit of the server's type.
            Assert.Equal("Mass_Density", flowsheet.FindVariable("B1.Rhoo").VarType);
        }
    }
}
