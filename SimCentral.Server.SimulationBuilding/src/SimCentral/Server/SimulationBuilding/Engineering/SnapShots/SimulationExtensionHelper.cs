/*
 * Gives each simulation a single SnapshotCompareManager, created on first request with the default
 * solve step and stored as a simulation extension so later calls get the same instance.
 */
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public static class SimulationExtensionHelper
    {
        public static ISnapshotCompareManager GetSnapshotCompareManager(this ISimulation simulation)
        {
            var snapshotCompareManager = simulation.GetExtension<ISnapshotCompareManager>();
            if (snapshotCompareManager == null)
            {
                snapshotCompareManager = new SnapshotCompareManager(simulation);
                simulation.AddExtension(snapshotCompareManager);
            }

            return snapshotCompareManager;
        }
    };
}
