/*
 * Forwards model lifecycle events to every imported elevated-reference container manager, so each
 * one keeps its container in step with submodel, variable and rename changes. Submodel add and
 * remove events are first redirected to the top model found from the given instance, because the
 * containers that hold these references live there. Variable events pass either the variable
 * itself or just its object id. Compile, mode, parameter and condition events do nothing here.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using NewCode;
using SimCentral.Server.SimulationBuilding.Interfaces;
using MoreLinq.Extensions;

namespace SimCentral.Server.SimulationBuilding.Engineering.Groups
{
	[Export(typeof(IModelEventHandler))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class EventHandlerForElevatedReferenceContainer: IModelEventHandler
	{
		/// <summary>
		/// Every exported container manager is received, and each event is handed to them in list
		/// order.
		/// </summary>
		private readonly IReadOnlyList<IElevatedReferencesContainerManager> containerManager;

		[ImportingConstructor]
		public EventHandlerForElevatedReferenceContainer([ImportMany]IElevatedReferencesContainerManager[] containerManager)
		{
			this.containerManager = containerManager;
		}

		public void OnInstantiate(IModelInstance modelInstance)
		{
			containerManager.ForEach(a => a.PopulateReferenceContainer(modelInstance));
		}

		public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
		{
			var topModelInstance = ((ModelKernel)modelInstance).FindTopModel();
			// Insertions are applied to the top model's container; the shown manager adds only
			// when that model's owner container is a flowsheet.
			containerManager.ForEach(a => a.AddModelToReferenceContainer(topModelInstance, insertedSubmodels));
		   
		}

		public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
		{
			var topModelInstance = ((ModelKernel)modelInstance).FindTopModel();
			// Removals also go to the top model, where the shown manager drops stored references
			// whose owner path falls under a removed submodel's full name.
			containerManager.ForEach(a => a.RemoveModelFromReferenceContainer(topModelInstance, removedSubmodels));
		}

		public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
		{
			containerManager.ForEach(a => a.UpdateElevatedReferencesForModelRename(modelInstance, oldName));   
		}

		public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet)
		{
			containerManager.ForEach(a => a.UpdateElevatedReferencesForSimRename(modelInstance, flowsheet));
		}

		public void OnModelCompiled(IModelInstance modelInstance)
		{
		}
		[ExcludeFromCodeCoverage]
		public void OnSimModeChanged(IModelInstance modelInstance)
		{
		}
		[ExcludeFromCodeCoverage]
		public void OnSimModeChanging(IModelInstance modelInstance)
		{
		}

		[ExcludeFromCodeCoverage]
		public void OnModelDelete(IModelInstance modelInstance)
		{
			// Deleting a model clears that model's own container, not its top model's.
			containerManager.ForEach(a => a.ClearReferenceContainer(modelInstance));
		}

		public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
		{
			ModelKernel model = (ModelKernel)modelInstance;
			// The variable is read by reference straight from the model's array, so variableIndex
			// must be a valid index into it.
			ref Variable variable = ref model.Variables.A[variableIndex];

			foreach (IElevatedReferencesContainerManager elevatedReferencesContainerManager in this.containerManager)
			{
				elevatedReferencesContainerManager.AddElevatedReferenceOnVariableAdded(model, in variable);
			}
		}

		public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId)
		{
			foreach (IElevatedReferencesContainerManager elevatedReferencesContainerManager in this.containerManager)
			{
				// Only the object id is passed, because the shown manager finds the reference to
				// drop by its referenced object id.
				elevatedReferencesContainerManager.RemoveElevatedReferenceForRemovedVariable(modelInstance, variableObjectId);
			}
		}

		public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex)
		{
			//At the moment, there's no needs to elevate reference on parameter changed to avoid unnecessary overhead during run.
		}

		public void OnConditionUpdated(IModelInstance modelInstance, string conditionName)
		{
			//conditionName is not needed to handle elevated reference.
		}
	}
}
