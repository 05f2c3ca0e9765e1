/*
 * Extension methods that report a problem found while loading a simulation. Each report goes to
 * the global log and to the simulation's own log under the "Loading" category.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using Ixvoto.RuleEngine;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Server.Shared;

    public static class SimulationLogLoadingExtensions
    {
        public const string Loading = "Loading";

        public static void AddLoadingWarning(this ISimulation simulation, string message)
        {
            LogUtilities.LogWarning(message);
            // The simulation log entry gets a "Warning: " prefix here and an "Error: " prefix in
            // AddLoadingError. The global log gets the bare message.
            simulation.GetLogManager().AppendToLog(Loading, "Warning: " + message);
        }

        public static void AddLoadingError(this ISimulation simulation, string message)
        {
            LogUtilities.LogError(message);
            simulation.GetLogManager().AppendToLog(Loading, "Error: " + message);
        }
    }
}
