/*
 * Keeps a model's out-of-range errors in step with variable events by delegating to the owning
 * model's OutOfRangeBadgeSvc. Spec and value changes recalculate one element or the whole
 * variable. Array element removal and array resize first clear the variable's errors. After a
 * removal the stored indexes are then shifted; after a resize every element is recalculated.
 */
using System;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SolutionEngine.Factory;


namespace NewCode
{
    public class OutOfRangeVarHandler : IVariableEventHandler    
    {
        
        public void OnVariableTypeChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, TypeChangeScope scope)
        {
            model.OutOfRangeBadgeSvc.RecalculateVariableError(sim.CurrentSimulationMode, ref varInstance);
        }

        public void OnVariableSpecChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex, SimulationMode simulationMode)
        {
            // An empty or null arrayIndexName means the whole spec changed, so every element is
            // rechecked. A named index with arrayIndex -1 does nothing.
            if (!string.IsNullOrEmpty(arrayIndexName))
            {
                if (arrayIndex != -1)
                {
                    //element changes triggered by single element update
                    model.OutOfRangeBadgeSvc.RecalculateVariableElementError(ref varInstance, varIndex, arrayIndex, simulationMode);
                }
            }
            else
            {
                //element changes triggered by full spec update
                model.OutOfRangeBadgeSvc.RecalculateVariableError(simulationMode, ref varInstance);

            }
        }

        public void OnVariableValueChanged(in ISimulation sim, in ModelKernel model, ref Variable varInstance, int varIndex, string arrayIndexName, int arrayIndex, SimulationMode simulationMode)
        {
            // Value changes always go to single-element recalculation with arrayIndex passed
            // unchanged, even when arrayIndexName is empty.
            model.OutOfRangeBadgeSvc.RecalculateVariableElementError(ref varInstance, varIndex, arrayIndex, simulationMode);
        }

        public void OnArrayElementAdded(in ISimulation sim, in ModelKernel model, ref Variable varInstance) { }

        public void OnArrayElementRemoved(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            // The error is reset before the indexes in the error collection are shifted past
            // varInstance.Index. Shifting first would reset whichever variable moved into that
            // index.
            model.OutOfRangeBadgeSvc.ResetVariableError(ref varInstance, model.ChildInputOutOfRangeErrorChanged);
            model.OutOfRangeBadgeSvc.UpdateVariableIndexesInErrorCollectionWhenVariableIsRemoved(varInstance.Index);
        }

        public void BeforeResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {
            // Clearing before the resize means no error stays on an element index that may no
            // longer exist. AfterResizeOfArrayVariable then rebuilds the errors for the new size.
            model.OutOfRangeBadgeSvc.ResetVariableError(ref varInstance, model.ChildInputOutOfRangeErrorChanged);
        }

        public void AfterResizeOfArrayVariable(in ISimulation sim, in ModelKernel model, ref Variable varInstance)
        {

            model.OutOfRangeBadgeSvc.RecalculateVariableError(sim.CurrentSimulationMode, ref varInstance);

        }
    }
}
