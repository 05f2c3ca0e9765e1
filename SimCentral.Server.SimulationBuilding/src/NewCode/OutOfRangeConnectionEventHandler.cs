/*
 * Recalculates every element of a variable when it becomes connected into a group, using the
 * simulation's current mode.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace NewCode
{
    public class OutOfRangeConnectionEventHandler : IConnectionEventHandler
    {
        public void ConnectedInGroup(ISimulation simulation, ModelKernel model, ref Variable variable)
        {
            model.OutOfRangeBadgeSvc.RecalculateVariableError(simulation.CurrentSimulationMode, ref variable);
        }
    }
}
