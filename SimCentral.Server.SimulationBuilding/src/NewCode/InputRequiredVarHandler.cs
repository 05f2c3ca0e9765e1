/*
 * Keeps input-required badges in step with variable edits. Resizing is bracketed: BeforeResize
 * clears all flags sized to the old length, and AfterResize rebuilds them for the new length.
 * Removal clears the removed variable's flags and then renumbers the entries above it. Value and
 * spec changes recalculate either one element or the whole variable, depending on whether an array
 * element name is given.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace NewCode
{
    public class InputRequiredVarHandler : IVariableEventHandler
    {
        public void OnArrayElementAdded(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            // nothing need to be done when a variable is added
        }

        public void OnArrayElementRemoved(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            model.InputRequiredBadgeSvc.ResetVariableError(ref varInstance, model.ChildInputErrorChanged);
            // Must run after the reset. The renumbering adds entries at lower keys and fails if
            // the removed variable's entry is still present.
            model.InputRequiredBadgeSvc.UpdateVariableIndexesInErrorCollectionWhenVariableIsRemoved(varInstance.Index);
        }

        public void BeforeResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            model.InputRequiredBadgeSvc.ResetVariableError(ref varInstance, model.ChildInputErrorChanged);
        }

        public void AfterResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            model.InputRequiredBadgeSvc.RecalculateVariableError(sim.CurrentSimulationMode, ref varInstance, sim);
        }

        public void OnVariableSpecChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex,
            SimulationMode simulationMode)
        {
            RecalculateVariableError(sim, model, ref varInstance, varIndex, arrayIndexName, arrayIndex, simulationMode);
        }

        public void OnVariableTypeChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, TypeChangeScope scope)
        {
            // A MinMax-only type change does not touch the change-required flag, the mode
            // specification or the user-set state, which are the only inputs the badge reads.
            if (scope != TypeChangeScope.MinMax)
            {
                model.InputRequiredBadgeSvc.RecalculateVariableError(sim.CurrentSimulationMode, ref varInstance, sim);
            }
        }

        public void OnVariableValueChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex,
            SimulationMode simulationMode)
        {
            RecalculateVariableError(sim, model, ref varInstance, varIndex, arrayIndexName, arrayIndex, simulationMode);
        }

        private static void RecalculateVariableError(ISimulation sim, ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex,
            SimulationMode simulationMode)
        {
            // A non-null name targets one element. An element name with index -1 recalculates
            // nothing. A null name, as sent by ValuesCopier, recalculates every element.
            if (arrayIndexName != null)
            {
                if (arrayIndex != -1)
                {
                    model.InputRequiredBadgeSvc.RecalculateVariableElementError(ref varInstance, varIndex, arrayIndex, simulationMode, sim);
                }
            }
            else
            {
                model.InputRequiredBadgeSvc.RecalculateVariableError(simulationMode, ref varInstance, sim);
            }
        }
    }
}
