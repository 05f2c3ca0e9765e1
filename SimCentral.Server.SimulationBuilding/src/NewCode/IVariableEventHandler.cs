/*
 * Callback contract for variable events: type, spec and value changes, array element add or
 * remove, and calls before and after an array resize. The simulation and model arrive read-only
 * via in, and the variable arrives by ref so a handler can change it.
 */
namespace NewCode
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    /// <summary>
    /// Interface for registering for messages from each variable.
    /// </summary>
    public interface IVariableEventHandler
    {
        /// <summary>
        /// The scope tells whether the whole type changed or only its Min and Max.
        /// </summary>
        void OnVariableTypeChanged(
            in ISimulation sim,
            in ModelKernel model,
            ref Variable varInstance,
            TypeChangeScope scope);

        /// <summary>
        /// Carries both the array index name and its numeric index, plus the current simulation
        /// mode.
        /// </summary>
        void OnVariableSpecChanged(
            in ISimulation sim,
            in ModelKernel model,
            ref Variable varInstance,
            int varIndex,
            string arrayIndexName,
            int arrayIndex,
            SimulationMode simulationMode);

        void OnVariableValueChanged(
            in ISimulation sim,
            in ModelKernel model,
            ref Variable varInstance,
            int varIndex,
            string arrayIndexName,
            int arrayIndex,
            SimulationMode simulationMode);

        void OnArrayElementAdded(in ISimulation sim, in ModelKernel model, ref Variable varInstance);

        void OnArrayElementRemoved(in ISimulation sim, in ModelKernel model, ref Variable varInstance);

        void BeforeResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance);

        void AfterResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance);
    }
}
