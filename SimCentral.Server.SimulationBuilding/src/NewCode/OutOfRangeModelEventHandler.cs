/*
 * Exposes one model event hook, sim mode changing, that recalculates out-of-range errors for the
 * whole model tree. Every other model event is accepted and ignored.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    /// <summary>
    /// Exported through MEF with a shared creation policy, so one instance serves every composition
    /// that imports it.
    /// </summary>
    [Export(typeof(IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OutOfRangeModelEventHandler : IModelEventHandler
    {
        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
        {
            
        }

        public void OnInstantiate(IModelInstance modelInstance)
        {

        }

        public void OnModelCompiled(IModelInstance modelInstance)
        {
        }

        public void OnModelDelete(IModelInstance modelInstance) { }

        public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation) { }

        public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
        {
            
        }

        public void OnSimModeChanged(IModelInstance modelInstance)
        {
            
        }

        public void OnSimModeChanging(IModelInstance modelInstance)
        {
            //called before model changes sim mode
            ModelKernel model = (ModelKernel) modelInstance;
            // The cast requires the instance to be a ModelKernel. The mode used is whatever the
            // simulation reports at this moment, and the walk covers this model and all its
            // descendants.
            model.OutOfRangeBadgeSvc.RecalculateVariablesErrorsForModelTree(model.GetSimulation());
        } 

        public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet) { }

        public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
        {}

        public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId)
        {
            
        }

        public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex) { }

        public void OnConditionUpdated(IModelInstance modelInstance, string conditionName) { }


    }
}
