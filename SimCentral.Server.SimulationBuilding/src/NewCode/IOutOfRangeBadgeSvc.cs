/*
 * Extends the error-badge contract with range checks that are recalculated per element, per
 * variable, or over a simulation's model tree.
 */
namespace NewCode
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    public interface IOutOfRangeBadgeSvc : IErrorBadgeSvc
    {
        bool IsVariableValueInRange(int varIndex);
        /// <summary>
        /// Unlike the input-required variant, no simulation is passed here.
        /// </summary>
        void RecalculateVariableElementError(ref Variable variable, int varIndex, int arrayIndex, SimulationMode simulationMode);
        void RecalculateVariableError(SimulationMode currentSimulationMode, ref Variable variable);
        void RecalculateVariablesErrorsForModelTree(ISimulation simulation);
    }
}
