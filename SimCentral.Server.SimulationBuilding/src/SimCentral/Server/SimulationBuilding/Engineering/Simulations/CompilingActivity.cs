/*
 * Counts one compile in progress on a simulation for as long as an instance is alive, so it is
 * meant to wrap compile work in a using block. The constructor finds the owning simulation from
 * any sim object, refuses to start if that simulation's ready token is already cancelled, and
 * raises the compiling count. Dispose bumps the heartbeat and lowers the count again.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public sealed class CompilingActivity : System.IDisposable
    {
        /// <summary>
        /// Stays null when the object has no owning simulation or its activities object is not a
        /// SimulationActivities; every later step is then skipped.
        /// </summary>
        private readonly ISimulationActivities simulationActivities;

        public CompilingActivity(ISimObject simObject)
        {
            var simulation = simObject?.TopObject as ISimulation;
            // Throws OperationCanceledException before anything is counted, so no matching
            // decrement is owed.
            if (simulation?.ReadyCancellationTokenSource?.IsCancellationRequested == true)
            {
                simulation.ReadyCancellationTokenSource.Token.ThrowIfCancellationRequested();
            }

            simulationActivities = simulation?.SimulationActivities() as SimulationActivities;
            simulationActivities?.SetSimulationActivities(compilingIncrement: +1);
        }

        public void Dispose()
        {
            if (simulationActivities == null)
            {
                return;
            }

            // The heartbeat is raised before the count drops, so a watcher sees activity even when
            // the count reaches zero.
            simulationActivities.Heartbeat++;
            simulationActivities.SetSimulationActivities(compilingIncrement: -1);
        }
    }
}
