using System.ComponentModel.Composition;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    /// <summary>
    /// A single shared instance is exported through MEF as a model event handler. Most events are
    /// left empty on purpose, because only deletion and renaming affect external tag-data links.
    /// </summary>
    [Export(typeof(IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TagCollectionEventHandler : IModelEventHandler
    {
        /// <summary>
        /// Automatically called when the parent model is added to the flowsheet.
        /// </summary>
        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
        {
        }

        /// <summary>
        /// Automatically called when the parent model is instantiated.
        /// </summary>
        public void OnInstantiate(IModelInstance modelInstance)
        {
        }

        /// <summary>
        /// Automatically called when the parent model is compiled.
        /// </summary>
        public void OnModelCompiled(IModelInstance modelInstance)
        {
        }

        /// <summary>
        /// Automatically called right before the parent model is deleted from the flowsheet.
        /// </summary>
        public void OnModelDelete(IModelInstance modelInstance)
        {
            ((ISimulationInternal)((ModelKernel)modelInstance).GetSimulation()).ExternalDataManager.CheckVariablesParameters();
        }

        /// <summary>
        /// Automatically called when the parent model is renamed.
        /// </summary>
        public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            // The links are renamed from the old name to the new one before they are checked.
            // Checking first would validate references that still use the old model name.
            simulation.ExternalDataManager.UpdateOnModelRename(oldName, modelInstance.Name);
            // External tag-data links to variables and parameters are re-validated after the
            // rename. Deletion runs the same check, reaching the simulation through the model
            // kernel.
            simulation.ExternalDataManager.CheckVariablesParameters();
        }

        /// <summary>
        /// Automatically called when the parent model or any of its submodels are removed from the from the flowsheet.
        /// </summary>
        public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
        {
        }

        /// <summary>
        /// Automatically called when the parent model's mode is changed.
        /// </summary>
        public void OnSimModeChanged(IModelInstance modelInstance)
        {
        }

        /// <summary>
        /// Automatically called just before parent model's mode is changed.
        /// </summary>
        public void OnSimModeChanging(IModelInstance modelInstance)
        {
        }

        /// <summary>
        /// Automatically called when the simulation is renamed.
        /// </summary>
        public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet)
        {
        }

        /// <summary>
        /// Automatically called when a variable is added.
        /// </summary>
        public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
        {
        }

        /// <summary>
        /// Automatically called when a variable is removed.
        /// </summary>
        public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId)
        {
        }

        /// <summary>
        /// Automatically called when a parameter is updated.
        /// </summary>
        public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex)
        {
        }

        /// <summary>
        /// Automatically called when a condition is added.
        /// </summary>
        public void OnConditionUpdated(IModelInstance modelInstance, string conditionName)
        {
        }
    }
}
