/*
 * Exported through MEF as a shared model event handler that keeps input-required badges current
 * across mode changes. Every event except OnSimModeChanging is a no-op. That event recalculates
 * badges for the whole model tree under the given model. It uses the simulation mode that the
 * simulation reports when the event is raised. The cast requires the model instance to be a
 * ModelKernel; any other implementation throws InvalidCastException.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    [Export(typeof(IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InputRequiredModelEventHandler : IModelEventHandler
    {
        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels) { }
        public void OnInstantiate(IModelInstance modelInstance) { }
        public void OnModelCompiled(IModelInstance modelInstance) { }
        public void OnModelDelete(IModelInstance modelInstance) { }
        public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation) { }
        public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels) { }
        public void OnSimModeChanged(IModelInstance modelInstance) { }

        public void OnSimModeChanging(IModelInstance modelInstance)
        {
            var kernel = (ModelKernel)modelInstance;
            // Recalculates from this model downward, including sub-models, through each model's
            // own badge service.
            kernel.InputRequiredBadgeSvc.RecalculateVariablesErrorsForModelTree(kernel.GetSimulation());
        }

        public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet) { }
        public void OnVariableAdded(IModelInstance modelInstance, int variableIndex) { }
        public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId) { }
        public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex) { }
        public void OnConditionUpdated(IModelInstance modelInstance, string conditionName) { }
    }
}
