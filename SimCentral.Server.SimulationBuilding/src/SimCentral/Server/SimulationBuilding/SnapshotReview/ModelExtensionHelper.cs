/*
 * Gives each simulation a single snapshot review manager, created on first request with its
 * default solve action and comparer and then stored as a simulation extension.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    public static class ModelExtensionHelper
    {
        public static ISnapshotReviewManager GetSnapshotReviewManager(this ISimulation simulation)
        {
            var exitRule = simulation.GetExtension<ISnapshotReviewManager>();
            if (exitRule == null)
            {
                exitRule = new SnapshotReviewManager(simulation);
                // Once registered, the manager is returned by every later call for this
                // simulation.
                simulation.AddExtension(exitRule);
            }

            return exitRule;
        }
    }
}
