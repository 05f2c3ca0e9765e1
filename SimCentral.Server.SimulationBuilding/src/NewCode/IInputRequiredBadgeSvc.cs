/*
 * Extends the error-badge contract with input-required checks that are recalculated per array
 * element, per whole variable, or across a simulation's model tree.
 */
namespace NewCode
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    public interface IInputRequiredBadgeSvc : IErrorBadgeSvc
    {
        bool HasInputRequiredError(int varIndex);

        /// <summary>
        /// Both the simulation mode and the simulation are passed in for the recalculation.
        /// </summary>
        void RecalculateVariableElementError(
            ref Variable variable,
            int varIndex,
            int arrayIndex,
            SimulationMode simulationMode,
            ISimulation simulation);

        void RecalculateVariableError(
            SimulationMode currentSimulationMode,
            ref Variable variable,
            ISimulation simulation);

        void RecalculateVariablesErrorsForModelTree(ISimulation simulation);
    }
}
