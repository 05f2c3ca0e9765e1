using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.SimulationBuilding.Factory
{
    /// <summary>
    /// Where the front end's commands get their simulations: a new one from a template, or an existing
    /// one opened by name, for a session (through the registered ISimulationManager).
    /// </summary>
    public static class SimulationBuildingFactory
    {
        private static ISimulationManager SimulationManager => ServiceProvider.Instance.GetService<ISimulationManager>();

        /// <summary>
        /// Creates a simulation from the template (all libraries when templateId is null or unknown) for the
        /// session; its first save runs on in the background.
        /// </summary>
        public static ISimulation CreateSimulation(int sessionId, string creator, string templateId)
        {
            _ = SimulationManager.CreateSimulation(sessionId, creator, templateId, out var simulation);
            return simulation;
        }

        /// <summary>Opens the named simulation for the session once it is loaded and solved.</summary>
        public static ISimulation OpenSimulation(int sessionId, string name)
        {
            return SimulationManager.OpenSimulation(sessionId, name);
        }
    }
}
