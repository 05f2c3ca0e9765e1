/*
 * Reacts to submodels being added to a model so that values stay synchronized between array
 * submodels and their copies. It is exported through MEF as a shared IModelEventHandler, so one
 * instance serves all models. Only OnAddSubmodels does any work; every other handler has an empty
 * body and ignores its arguments.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
  /// <summary>
  /// Delegates events for added sub models. This is particularly important
  /// for ArraySubmodels because the selects need to be synchronized 
  /// between the parent and the copy.
  /// </summary>
  [Export(typeof(IModelEventHandler))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class EventHandlerForAddedSubmodels : IModelEventHandler
  {
    #region OnInstantiate - not used

    /// <summary>
    /// Empty: instantiation needs no action from this handler.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public void OnInstantiate(IModelInstance modelInstance)
    {
    }

    #endregion

    #region OnAddSubmodels

    /// <summary>
    /// Ignores which submodels were inserted; the whole model instance is asked to copy its array
    /// submodel values.
    /// </summary>
    public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
    {
      // Only the concrete ModelInstance exposes CopyValuesForArraySubmodels; any other
      // IModelInstance implementation is left unchanged.
      var instance = modelInstance as ModelInstance;
      if (instance != null)
      {
        instance.CopyValuesForArraySubmodels();
      }
    }

    #endregion

    #region OnRemoveSubmodels - not used

    [ExcludeFromCodeCoverage]
    public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
    {
    }

    #endregion

    #region OnModelRenamed - not used

    [ExcludeFromCodeCoverage]
    public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
    {
    }

    #endregion

    #region OnSimRenamed - not used

    [ExcludeFromCodeCoverage]
    public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet)
    {
    }

    #endregion

    #region OnModelCompiled - not used

    [ExcludeFromCodeCoverage]
    public void OnModelCompiled(IModelInstance modelInstance)
    {
    }

    #endregion

    #region OnSimModeChanged - not used

    [ExcludeFromCodeCoverage]
    public void OnSimModeChanged(IModelInstance modelInstance)
    {
    }

    #endregion

    #region OnSimModeChanging - not used

    [ExcludeFromCodeCoverage]
    public void OnSimModeChanging(IModelInstance modelInstance)
    {
    }

    #endregion

    #region OnModelDelete - Not used

    [ExcludeFromCodeCoverage]
    public void OnModelDelete(IModelInstance modelInstance)
    {
    }

    #endregion

    #region OnVariableAdded - not used

    public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
    {
    }

    #endregion

    #region OnVariableRemoved - not used

    public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId)
    {
    }

    #endregion

    #region OnParameterUpdated - not used

    public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex)
    {
    }

    #endregion

    #region OnConditionUpdated - not used

    public void OnConditionUpdated(IModelInstance modelInstance, string conditionName)
    {
    }

    #endregion
  }
}
