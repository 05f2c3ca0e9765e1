using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using NewCode;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Groups
{
	/// <summary>
	/// Exported as a shared part, so every handler that imports IElevatedReferencesContainerManager
	/// gets the same instance; it keeps no state of its own, and all reference lists live on the
	/// model instances.
	/// </summary>
	[Export(typeof(IElevatedReferencesContainerManager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ElevatedReferencesContainerManager: IElevatedReferencesContainerManager
	{
		/// <summary>
		/// populate all elevated references in elevatedReferncesContainer
		/// </summary>
		/// <param name="model"></param>
		public void PopulateReferenceContainer(IModelInstance model)
		{
			// Only a model whose owner's container is a flowsheet holds references; models deeper
			// in the tree are skipped here and reached through their top model.
			if (IsModelNeedElevation(model))
			{
				if (model.HasAnyElevatedReference())
				{
					// Clearing first makes repopulation a full rebuild, so references to variables
					// that have lost their group do not survive from an earlier population.
					model.GetElevatedReferenceContainer().Clear();
				}
				// The model itself is passed as the root to walk, so the references come from its
				// submodels that carry groups, not from the model's own variables.
				AddVariableParameterReferencesFromDeeperSubmodels(model, model);
			}
		}

		/// <summary>
		/// Clear the ElevatedReferenceContainer in Model instance
		/// </summary>
		/// <param name="modelInstance"></param>
		public void ClearReferenceContainer(IModelInstance modelInstance)
		{
			modelInstance.ClearElevatedReferences();
		}

		public static void UpdateElevatedReferencesForVariableTypeChanged(IModelInstance model, in Variable variable)
		{
			// A model owned directly by the simulation is not inside a flowsheet-level model, so
			// there is no top model to hold a reference for it.
			if (model.Owner is ISimulationInternal)
				return;

			UpdateElevatedReference(model, in variable);
		}

		private static void UpdateElevatedReference(IModelInstance model, in Variable variable)
		{
			//11030 finding top model
			var topModel = ((ModelKernel)model).FindTopModel();
			// When the changed model is itself the top model, nothing is elevated; only variables
			// of nested submodels get a reference in the top model's container.
			if (IsModelNeedElevation(topModel) && topModel != model)
			{
				SimObjectDictionary<IElevatedReference> elevatedReferences = ((ModelKernel)topModel).container.GetElevatedReferenceContainer();
				// A non-empty group means the variable should be elevated; an empty group means it
				// has been turned off, and any existing reference is dropped.
				if (!string.IsNullOrEmpty(variable.Group))
				{
					//Create elevatedReference for the variable
					if (!TryGetExistingElevatedReference(variable.ObjectId, elevatedReferences, out _))

					{
						// The owner's object counter gives each reference a fresh name, so the
						// dictionary key never repeats even after earlier references were removed.
						string uniqueRefName = $"{StringResources.UniqueNameElevatedRefNamePrefix}{topModel.Owner.Owner.GetNextObjectCount()}";
						var newRef = new ElevatedReference(topModel, uniqueRefName, model, in variable);
						elevatedReferences.Add(uniqueRefName, newRef);
						UpdateElevatedReferenceSequenceId(newRef, topModel);
					}
				}
				//Parameter can be turned off, Eg. User turned off an option Parameter, need update elevated reference
				else
				{
					RemoveElevatedReference(variable.ObjectId, elevatedReferences);
				}
			}
		}

		/// <summary>
		/// Remove elevatedReference from elevatedReferences
		/// </summary>
		/// <param name="variableObjectId"></param>
		/// <param name="elevatedReferences"></param>
		private static void RemoveElevatedReference(long variableObjectId, SimObjectDictionary<IElevatedReference> elevatedReferences)
		{
			if (TryGetExistingElevatedReference(variableObjectId, elevatedReferences, out IElevatedReference elevatedReference))
			{
				// Removal goes by the reference's own generated name, because the container is
				// keyed by that name and not by the referenced object id.
				elevatedReferences.Remove(elevatedReference.Name);
			}
		}

		/// <summary>
		/// Update elevatedReferencesContainer when model is directly childed to Flowsheet
		/// </summary>
		/// <param name="modelInstance"></param>
		public void AddModelToReferenceContainer(IModelInstance modelInstance, IReadOnlyList<IModelInstance> insertedSubmodels)
		{
			if (IsModelNeedElevation(modelInstance))
			{
				foreach (var submodel in insertedSubmodels)
				{
					// An inserted submodel's own variables are added first, then those of its
					// grouped descendants, so one inserted branch is covered in a single pass.
					AddVariableParameterReferencesFromSubmodel(modelInstance, submodel);
					AddVariableParameterReferencesFromDeeperSubmodels(modelInstance, submodel);
				}
			}
		}

		/// <summary>
		/// Update elevatedReferencesContainer when removing the model from flowsheet
		/// </summary>
		/// <param name="modelInstance"></param>
		public void RemoveModelFromReferenceContainer(IModelInstance modelInstance, IReadOnlyList<IModelInstance> removedSubmodels)
		{
			foreach (var submodel in removedSubmodels)
			{
				// Nothing here checks for elevation, because a model whose container was never
				// filled simply yields no matching references.
				RemoveVariableParameterReferencesFromSubmodel(modelInstance, submodel);
			}
		}

		/// <summary>
		/// Update elevatedReferencesContainer when renaming the model
		/// </summary>
		/// <param name="modelInstance"></param>
		/// <param name="oldName"></param>
		public void UpdateElevatedReferencesForModelRename(IModelInstance modelInstance, string oldName)
		{
			if (!modelInstance.HasAnyElevatedReference()) { return; }

			// Reference names embed the model name, so every stored reference has to be rewritten
			// when the model is renamed.
			foreach (var variable in modelInstance.GetElevatedReferenceContainer())
			{
				// SD-9877: port connectors skip the connector name replacement
				variable.UpdateOnModelRename(oldName, modelInstance.Name, modelInstance is IPortConnector);
			}
		}

		public void UpdateElevatedReferencesForSimRename(IModelInstance modelInstance, IFlowsheet flowsheet)
		{
			if (!modelInstance.HasAnyElevatedReference()) { return; }

			foreach (var elevatedReference in modelInstance.GetElevatedReferenceContainer())
			{
				elevatedReference.UpdateOnSimRename(flowsheet);
			}
		}

		public void UpdateElevatedReferencesForModelCompilation(IModelInstance modelInstance)
		{
		}

		/// <summary>
		/// Add references to containers from a submodel with a group
		/// </summary>
		/// <param name="modelInstance"></param>
		/// <param name="submodel"></param>
		private static void AddVariableParameterReferencesFromDeeperSubmodels(IModelInstance modelInstance, IModelInstance submodel)
		{
			var submodels = GetSubmodelsWithGroup(submodel);
			foreach (var subMod in submodels)
			{
				AddVariableParameterReferencesFromSubmodel(modelInstance, subMod);
			}
		}

		/// <summary>
		/// Remove references from a submodel if it is to be removed
		/// </summary>
		/// <param name="modelInstance"></param>
		/// <param name="removedSubmodel"></param>
		private static void RemoveVariableParameterReferencesFromSubmodel(IModelInstance modelInstance, IModelInstance removedSubmodel)
		{
			// The submodel's full dotted path is the prefix that identifies its references,
			// including those of its descendants.
			var subModuleFullName = ((ModelKernel)removedSubmodel).GetSubmodelFullName();  // SD-7803
			var elevatedReferences = ((ModelKernel)modelInstance).container.GetElevatedReferenceContainer();
			// The last dot segment is cut off before the prefix test, so "A.B.x" matches submodel
			// "A.B". The match is a case-insensitive prefix ending at a dot boundary, so "A.B" does not match "A.BC".
			var storedReferencesForRemovedModel = elevatedReferences.Where(a =>
			{
				var ownerPath = a.CachedReferenceName.Substring(0, a.CachedReferenceName.LastIndexOf('.'));
				return ownerPath.Equals(subModuleFullName, StringComparison.OrdinalIgnoreCase)
					|| ownerPath.StartsWith(subModuleFullName + ".", StringComparison.OrdinalIgnoreCase);
			}).ToArray();
			foreach (var signalReference in storedReferencesForRemovedModel)
			{
				elevatedReferences.Remove(signalReference.Name);
			}
		}

		/// <summary>
		/// check if model instance is directly child to flowsheet
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public static bool IsModelNeedElevation(IModelInstance model)
		{
			return ((ModelKernel)model.Owner).container is IFlowsheet;
		}

		/// <summary>
		/// Add varialbes in model with group to model's elevatedReferenceContainer
		/// </summary>
		/// <param name="model">target container(modelInstance or macroInstance) for adding references</param>
		/// <param name="submodelWithGroup"></param>
		private static void AddVariableParameterReferencesFromSubmodel(IModelInstance model, IModelInstance submodelWithGroup)
		{
			//Skip, array submodel reference will be added from top array model.
			ModelKernel groupModel = (ModelKernel)submodelWithGroup;
			// Array element submodels are skipped; their references are added through the top
			// array model, and adding them here would duplicate them.
			if (groupModel.IsSubmodelAnArrayOfArrayElement())
				return;

			SimObjectDictionary<IElevatedReference> elevatedReferences = ((ModelKernel)model).container.GetElevatedReferenceContainer();
			//using linq to order the parameters by declareorder
			IEnumerable<IInternalParameterInstance> orderedParameters = groupModel.Parameters.Where(a => !string.IsNullOrEmpty(a.Group) && a.IsScalar).OrderBy(a => a.SequenceId);
			foreach (IInternalParameterInstance parameter in orderedParameters)
			{
				//Parameter value can be change only by reading the array itself.Hence it's unimportant to find the changed index.
				//Parameter change may happen. Eg. User change the option value from active to inactive.
				//In such case, it should be compared by referencedObjectId instead of cached reference's name
				if (TryGetExistingElevatedReference(parameter.ObjectId, elevatedReferences, out var existingElevatedRef))
				{
					//Variables exact match can be reusable, but reference count needs to be changed.
					((ElevatedReference)existingElevatedRef).IsMarkedForClear = false;
					existingElevatedRef.UpdateGroupProperties(parameter);
					existingElevatedRef.Revision++;
				}
				else
				{
					var uniqueRefName = $"{StringResources.UniqueNameElevatedRefNamePrefix}{model.Owner.Owner.GetNextObjectCount()}";
					var newRef = new ElevatedReference(model, uniqueRefName, parameter);
					elevatedReferences.Add(uniqueRefName, newRef);
					UpdateElevatedReferenceSequenceId(newRef, model);
				}
			}

			for (int index = 0; index < groupModel.VariableCount; index++)
			{
				// The variable is taken by ref from the kernel's backing array, so no copy is
				// made, and it is passed on with "in".
				ref Variable variable = ref groupModel.Variables.A[index];
				if (variable.IsScalar && !string.IsNullOrEmpty(variable.Group))
				{
					//Variables exact match can be reusable, but reference count needs to be changed.
					//Parameter can have the same name reference, but modelinstance cannot
					if (TryGetExistingElevatedReference(variable.ObjectId, elevatedReferences, out var existingElevatedRef))
					{
						var existingElevatedReference = (ElevatedReference)existingElevatedRef;
						existingElevatedReference.IsMarkedForClear = false;
						existingElevatedReference.UpdateGroupProperties(groupModel, in variable);
						existingElevatedRef.Revision++;
					}
					else
					{

						var uniqueRefName = $"{StringResources.UniqueNameElevatedRefNamePrefix}{model.Owner.Owner.GetNextObjectCount()}";
						var newRef = new ElevatedReference(model, uniqueRefName, groupModel, in variable);
						elevatedReferences.Add(uniqueRefName, newRef);
						UpdateElevatedReferenceSequenceId(newRef, model);
					}
				}
			}

		}

		private static void UpdateElevatedReferenceSequenceId(IElevatedReference elevatedReference, IModelInstance model)
		{
			if (string.IsNullOrEmpty(elevatedReference.ArraySubmodelGroupName))
			{
				// A reference that is not part of an array submodel gets its own next sequence
				// position in the container.
				elevatedReference.SetSequenceInCollection(model.GetElevatedReferenceContainer());
				return;
			}

			UpdateArraySubmodelElevatedReferenceSequenceId(elevatedReference, model);
		}

		private static void UpdateArraySubmodelElevatedReferenceSequenceId(IElevatedReference elevatedReference, IModelInstance model)
		{
			// All references of one array submodel group share one sequence id: the first
			// reference in the group sets it, and later references copy it.
			var referenceInContainer = model.GetElevatedReferenceContainer()
				.FirstOrDefault(a => !a.Equals(elevatedReference) && elevatedReference.ArraySubmodelGroupName.Equals(a.ArraySubmodelGroupName, StringComparison.OrdinalIgnoreCase));

			if (referenceInContainer != null)
			{
				elevatedReference.SequenceId = referenceInContainer.SequenceId;
			}
			else
			{
				elevatedReference.SetSequenceInCollection(model.GetElevatedReferenceContainer());
			}
		}

		/// <summary>
		/// Search if elevatedReference foun exists in container
		/// </summary>
		/// <param name="objectId"></param>
		/// <param name="elevatedReferences"></param>
		/// <returns></returns>
		public static bool TryGetExistingElevatedReference(long objectId, SimObjectDictionary<IElevatedReference> elevatedReferences, out IElevatedReference existingElevatedRef)
		{
			// This is a linear scan of the whole container per lookup, and it returns the first
			// reference that points at the object id.
			existingElevatedRef = elevatedReferences.FirstOrDefault(a => a.ReferencedObjectId.Equals(objectId));
			return existingElevatedRef != null;
		}

		/// <summary>
		/// get all the submodels with Group
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		private static IEnumerable<IModelInstance> GetSubmodelsWithGroup(IModelInstance model)
		{
			// Only submodels whose model type declares at least one group are visited; a null
			// group list counts as having no groups.
			return ((ModelKernel)model).DeepFirstBrowseOnlySubmodels.Where(a => ((ModelKernel)a).GetGroupsFromModelType()?.Any() ?? false);
		}
		public void AddElevatedReferenceOnVariableAdded(IModelInstance modelInstance, in Variable variable)
		{
			UpdateElevatedReference(modelInstance, in variable);
		}

		/// <summary>
		/// Remove elevatedReference from elevatedReferencesContainer.
		/// This method is only called when a Variable is removed from a datatype model.
		/// In submodel removal scenario, elevatedreferencecontainer is rebuilt.
		/// Eg. AdvanceLevel - > it contains AdvanceVariablesFromTime(object variable) and after latest change it doesn't.
		///	    AdvanceVariablesFromTime is a component without options and hence elevatedreferencecontainer of savedsimulation contains a leak.
		/// Hence creator would be able to remove the elevated reference.
		/// </summary>
		/// <param name="modelInstance"></param>
		/// <param name="variableObjectId"></param>
		public void RemoveElevatedReferenceForRemovedVariable(IModelInstance modelInstance, long variableObjectId)
		{
			//11030 finding top model
			var topModel = ((ModelKernel)modelInstance).FindTopModel();
			// This uses the same top-model rule as adding, so a variable removed from the top
			// model itself never has a reference to remove.
			if (IsModelNeedElevation(topModel) && topModel != modelInstance)
			{
				SimObjectDictionary<IElevatedReference> elevatedReferences = ((ModelKernel)topModel).container.GetElevatedReferenceContainer();
				RemoveElevatedReference(variableObjectId, elevatedReferences);
			}
		}
	}
}
