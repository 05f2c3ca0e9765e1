/*
 * Internal callback contract that is notified when a parameter instance changes a value or loses
 * an array element, each identified by its array index.
 */
namespace NewCode
{
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimulationBuilding = SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    internal interface IParameterEventHandler
    {
        void OnValueChanged(SimCentral.Server.SimulationBuilding.Interfaces.IParameterInstance parameterInstance, int arrayIndex);

        void OnArrayElementRemoved(SimCentral.Server.SimulationBuilding.Interfaces.IParameterInstance parameterInstance, int arrayIndex);
    }
}
