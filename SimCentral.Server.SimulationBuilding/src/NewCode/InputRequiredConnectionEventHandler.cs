/*
 * On a connection-group event, recalculates every element's input-required badge for the connected
 * variable in its own model.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace NewCode
{
    public class InputRequiredConnectionEventHandler : IConnectionEventHandler
    {
        public void ConnectedInGroup(ISimulation simulation, ModelKernel model, ref Variable variable)
        {
            model.InputRequiredBadgeSvc.RecalculateVariableError(simulation.CurrentSimulationMode, ref variable, simulation);
        }
    }
}
