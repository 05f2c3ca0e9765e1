using System;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Events related to instance of models as defined by Model Interface
   /// </summary>
   public interface IModelEventHandler
   {
      /// <summary>
      /// Model has been instantiated
      /// </summary>
      void OnInstantiate(IModelInstance modelInstance);

      /// <summary>
      /// Model had sub model added
      /// </summary>
      /// <param name="modelInstance"></param>
      /// <param name="insertedSubmodels"></param>
      void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels);

      /// <summary>
      /// Model had sub model removed
      /// </summary>
      void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels);

      /// <summary>
      /// Model was renamed
      /// </summary>
      /// <param name="modelInstance"></param>
      /// <param name="oldName"></param>
      /// <param name="simulation"></param>
      void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation);

      /// <summary>
      /// Model that is flowsheet was renamed
      /// </summary>
      void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet);

      /// <summary>
      /// Model itself was compiled
      /// </summary>
      /// <remarks>this should not be used in perf code</remarks>
      [Obsolete("Should not be used in perf, replaced by OnVariableAdded and OnVariableRemoved")]
      void OnModelCompiled(IModelInstance modelInstance);

      /// <summary>
      /// Model in flowsheet is going to change mode
      /// </summary>
      void OnSimModeChanging(IModelInstance modelInstance);

      /// <summary>
      /// Model in flowsheet changed mode
      /// </summary>
      void OnSimModeChanged(IModelInstance modelInstance);

      /// <summary>
      /// Model was deleted
      /// </summary>
      /// <param name="modelInstance"></param>
      void OnModelDelete(IModelInstance modelInstance);

      /// <summary>
      /// Variable with specified ObjectId was added
      /// </summary>
      /// <param name="modelInstance"></param>
      /// <param name="variableIndex"></param>
      void OnVariableAdded(IModelInstance modelInstance, int variableIndex);

      /// <summary>
      /// Variable with specified ObjectId was removed
      /// </summary>
      /// <param name="modelInstance"></param>
      /// <param name="variableObjectId"></param>
      void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId);

      /// <summary>
      /// Raised after a parameter value changes; arrayIndex picks the element of an array
      /// parameter.
      /// </summary>
      void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex);

      /// <summary>
      /// Raised when the named condition on the model is re-evaluated or changed.
      /// </summary>
      void OnConditionUpdated(IModelInstance modelInstance, string conditionName);
   }
}
