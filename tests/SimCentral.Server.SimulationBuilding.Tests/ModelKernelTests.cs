/*
 * Adds a valve to a new simulation, notes the simulation's Revision, deletes the valve's submodel
 * and checks that the revision changed.
 */
using System.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class ModelKernelTests : Session
    {
        [Fact]
        public void DeletedSubmodelRaisesTheSimulationRevision()
        {
            var simulation = NewSimulation();
            var flowsheet = (NewCode.Flowsheet)((ISimulationInternal)simulation).MainIFlowsheet;
            flowsheet.AddModelInstance("Lib:process.Valve", new GraphicalProperties(), SessionId, "V1");
            // Read after the valve is added, so only the deletion can change it.
            var revision = ((ISimObject)simulation).Revision;

            // The submodel is identified by the Type of V1's entry in the flowsheet model.
            flowsheet.Model.DeleteSubmodel((NewCode.Simulation)simulation, flowsheet.Model.Models.Single(m => m.Name == "V1").Type);

            Assert.NotEqual(revision, ((ISimObject)simulation).Revision);
        }
    }
}
