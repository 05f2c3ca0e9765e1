/*
 * Registers, through an MEF export, a model event handler whose every callback has an empty body,
 * so it reacts to no model, variable, parameter, condition or simulation event.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
	#region OptimizationSetEventHandler
	/// <summary>
	/// The Shared creation policy makes the container hand one instance to all importers of
	/// IModelEventHandler, so any behaviour added to these callbacks is seen by every importer.
	/// </summary>
	[Export(typeof(IModelEventHandler)), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
	public class OptimizationSetEventHandler : IModelEventHandler
	{
		#region IModelEventHandler Members
		public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
		{
		}
		public void OnInstantiate(IModelInstance modelInstance)
		{
		}
		public void OnModelCompiled(IModelInstance modelInstance)
		{
		}
		public void OnModelDelete(IModelInstance modelInstance)
		{
		}
		public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
		{
		}
		public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
		{
		}
		public void OnSimModeChanged(IModelInstance modelInstance)
		{
		}
		public void OnSimModeChanging(IModelInstance modelInstance)
		{
		}
		public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet)
		{
		}
		public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
		{
		}
		public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId)
		{
		}
		public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex)
		{
		}
		public void OnConditionUpdated(IModelInstance modelInstance, string conditionName)
		{
		}
		#endregion
	}
	#endregion
}
