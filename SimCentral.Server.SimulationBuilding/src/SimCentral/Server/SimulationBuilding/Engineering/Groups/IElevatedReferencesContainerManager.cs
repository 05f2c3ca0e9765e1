using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.Engineering.Groups
{
    /// <summary>
    /// Keeps each model's elevated variable references in step with edits; the bulk populate
    /// rebuilds everything, while the other members apply one change at a time and are meant to be
    /// called on each matching edit.
    /// </summary>
    public interface IElevatedReferencesContainerManager
    {
        /// <summary>
        /// This method will populate the variable references in bulk for the model instance and all the children(recursively)
        /// NOTE: USE ONLY WHEN BUILDING THE OBJECT MODEL OR WHEN SOMETHING THAT INFECTS ALL VARIABLE REFERENCES HAS CHANGED 
        /// </summary>
        void PopulateReferenceContainer(IModelInstance model);

        /// <summary>
        /// Clears the map from the buildup
        /// </summary>
        void ClearReferenceContainer(IModelInstance modelInstance);

        /// <summary>
        /// Whenever a Variable is added, this method should be invoked
        /// </summary>
        void AddElevatedReferenceOnVariableAdded(IModelInstance modelInstance, in Variable variable);

        /// <summary>
        /// Whenever a Variable is removed, this method should be invoked
        /// </summary>
        void RemoveElevatedReferenceForRemovedVariable(IModelInstance modelInstance, long variableObjectId);

        /// <summary>
        /// Given a model and list, whenever a new submodel is created, this method should be invoked
        /// </summary>
        void AddModelToReferenceContainer(IModelInstance modelInstance, IReadOnlyList<IModelInstance> insertedSubmodels);

        /// <summary>
        /// Given a model and list, whenever a new submodel is removed, this method should be invoked
        /// </summary>
        void RemoveModelFromReferenceContainer(IModelInstance modelInstance, IReadOnlyList<IModelInstance> removedSubmodels);

        /// <summary>
        /// Invoke this method to update when a model is renamed
        /// </summary>
        void UpdateElevatedReferencesForModelRename(IModelInstance modelInstance, string oldName);

        /// <summary>
        /// Invoke this method to update when a SIM is renamed
        /// </summary>
        void UpdateElevatedReferencesForSimRename(IModelInstance modelInstance, IFlowsheet flowsheet);

        /// <summary>
        /// Invoke this method to update when a Model is compiled.
        /// </summary>
        void UpdateElevatedReferencesForModelCompilation(IModelInstance modelInstance);
    }
}
