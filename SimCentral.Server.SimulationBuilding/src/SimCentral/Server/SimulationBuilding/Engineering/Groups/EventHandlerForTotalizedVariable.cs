/*
 * Registers as a model event handler whose methods all have empty bodies, so it receives every
 * model event and changes nothing. Since it is exported under the same contract as the
 * elevated-reference handler, it is picked up wherever those handlers are imported.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Groups
{
	/// <summary>
	/// With the shared creation policy, one instance is reused by everything that imports it.
	/// </summary>
	[Export(typeof(IModelEventHandler))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class EventHandlerForTotalizedVariable: IModelEventHandler
	{
		public void OnInstantiate(IModelInstance modelInstance)
		{
		}

		public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
		{
		}

		[ExcludeFromCodeCoverage]
		public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
		{
		}

		public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
		{
		}

		[ExcludeFromCodeCoverage]
		public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet)
		{

		}

		public void OnModelCompiled(IModelInstance modelInstance)
		{
		}
		public void OnSimModeChanged(IModelInstance modelInstance)
		{
		}
		public void OnSimModeChanging(IModelInstance modelInstance)
		{

		}

		public void OnModelDelete(IModelInstance modelInstance)
		{

		}

		/// <summary>
		/// Nothing is read from the model here, so variableIndex is never checked against the
		/// variable array.
		/// </summary>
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
	}
}
