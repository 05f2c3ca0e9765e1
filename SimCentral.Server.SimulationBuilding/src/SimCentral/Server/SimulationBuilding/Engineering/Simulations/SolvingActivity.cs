/*
 * Marks a span of solver work on a simulation's activity counters. Construction increments the
 * solver count and disposal decrements it, so the two must be paired by a using block.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;

    using SimCentral.Server.Shared;

    public sealed class SolvingActivity : IDisposable
    {
        private readonly ISimulationActivities simulationActivities;

        public SolvingActivity(ISimulation simulation)
            : this(simulation.SimulationActivities())
        { }

        public SolvingActivity(ISimulationActivities simulationActivities)
        {
            this.simulationActivities = simulationActivities;
            this.simulationActivities.SetSimulationActivities(solverIncrement: 1);
        }

        public void Dispose()
        {
            // The heartbeat advances on every disposal, before the solver count drops back by one.
            this.simulationActivities.Heartbeat++;
            this.simulationActivities.SetSimulationActivities(solverIncrement: -1);
        }
    }
}
