/*
 * Yields a sequence of Metrics for a given simulation.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.Entities.Metrics.UOW
{
    public interface IMetricsProvider
    {
        IEnumerable<Metrics> GetMetrics(ISimulation simulation);
    }
}
