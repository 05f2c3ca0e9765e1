/*
 * Clears a variable's spec-solver errors when its array is about to be resized or loses an
 * element. During a resize, clearing is skipped when the model's fluid type reports reordered
 * components. All other variable events are ignored.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SolutionEngine.Factory;

namespace NewCode
{
    public class SpecSolveErrorsVarHandler : IVariableEventHandler
    {

        public void AfterResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            //nothing to do - error tracker gets recreated with size of quantity array
        }

        public void BeforeResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            // Errors are kept for a component reorder and cleared for any other resize.
            if (!IsReOrder(model))
            {
                VariableSvc.ClearSpecSolverErrors(in varInstance, sim);
            }
        }

        public void OnArrayElementAdded(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            //nothing to do
        }

        public void OnArrayElementRemoved(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            VariableSvc.ClearSpecSolverErrors(in varInstance, sim);
        }

        public void OnVariableSpecChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex, SimulationMode simulationMode)
        {
            
        }

        public void OnVariableTypeChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, TypeChangeScope scope)
        {
            
        }

        public void OnVariableValueChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex, SimulationMode simulationMode)
        {
            
        }

        private bool IsReOrder(ModelKernel model)
        {
            // Only the first FluidTypeParameter found decides the result. A model without one
            // returns false, so its errors are cleared.
            foreach (var par in model.Parameters)
            {
                if (par is FluidTypeParameter fp)
                {
                   // A null FluidType counts as reordered through the ?? true, so clearing is
                   // skipped when there is no fluid type.
                   return fp.FluidType?.ComponentsHaveBeenReordered??true;
                }
            }

            return false;
        }

    }
}
