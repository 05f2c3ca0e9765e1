/*
 * Exposes clearing of all ramps on the IRampConductor supplied at construction.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class ScenarioRampMonitoring
    {
        private readonly IRampConductor rampConductor;

        public ScenarioRampMonitoring(IRampConductor rampConductor)
        {
            this.rampConductor = rampConductor;
        }

        public void ClearRampCommands()
        {
            this.rampConductor.ClearRamps();
        }
    }
}
