/*
 * Exposes a simulation's scenarios both as a mutable Collection<Scenario> and as a read-only
 * IScenario list. It also exposes the command parser, the ramp monitor and the name of the last
 * run scenario.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public interface ISimulationScenario
    {
        ScenarioCommandParser ScenarioCommandParser { get; set; }
        Collection<Scenario> Scenarios { get; }
        IReadOnlyList<IScenario> IScenarios { get; }
        string LastRunScenario { get; set; }
        ScenarioRampMonitoring ScenarioRampMonitor { get; }
    }
}
