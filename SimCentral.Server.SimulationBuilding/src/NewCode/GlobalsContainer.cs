using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

namespace NewCode
{
    /// <summary>
    /// Tracks global parameters and variables by name. Parameters are tracked as instances and
    /// variables as object ids, and the container copies values between same-named members.
    /// </summary>
    public class GlobalsContainer : IGlobalsContainer
    {
        private readonly ISimulation simulation;

        /// <summary>
        /// Names are matched case-insensitively, so "Temp" and "temp" share one entry.
        /// </summary>
        public IDictionary<string, List<IParameterInstance>> GlobalParametersRef { get; } = new Dictionary<string, List<IParameterInstance>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Each list holds ObjectIds, which are resolved through
        /// simulation.PrimaryKeyVariableDictionary at sync time.
        /// </summary>
        public IDictionary<string, List<long>> GlobalVariablesRef { get; } = new Dictionary<string, List<long>>(StringComparer.OrdinalIgnoreCase);
        public bool IsReadyToBeSynced { get; set; }

        public GlobalsContainer(ISimulation owner)
        {
            simulation = owner;
        }

        #region Generic Global Addition and Removal Methods
		// 1. Called when a new parameter is created/instantiated.
		// 2. During spin-up, after parameters have been restored.
        // 3. Parent parameter global state changed from On to Off
        public void AddGlobalParameter(IParameterInstance parameterInstance)
        {
            // Instances that opted out through IsTrackingGlobalOff are never registered, so they
            // neither send nor receive synced values.
            if (parameterInstance.IsGlobal && !parameterInstance.IsTrackingGlobalOff)
            {
                if (!GlobalParametersRef.TryGetValue(parameterInstance.Name, out var paramList))
                {
                    paramList = new List<IParameterInstance>();
                    GlobalParametersRef.Add(parameterInstance.Name, paramList);
                }

                // A duplicate add is ignored, so this method can be called repeatedly during
                // spin-up.
                if (!paramList.Contains(parameterInstance))
                {
                    // The cast throws if the instance is not an AbstractParameter.
                    paramList.Add((AbstractParameter)parameterInstance);
                }
            }
        }

		// 1. When a parameter is deleted
		// 2. When a simulation is deleted
        public void RemoveGlobalParameter(IParameterInstance parameterInstance)
        {
            if (parameterInstance.IsGlobal)
            {
                RemoveGlobalParameterReference(parameterInstance);
            }
        }

        private void RemoveGlobalParameterReference(IParameterInstance parameterInstance)
        {
            if (GlobalParametersRef.TryGetValue(parameterInstance.Name, out var paramList))
            {
                paramList.Remove(parameterInstance);

                // The key is removed when its last instance goes, so the whole-model sync never
                // sees empty lists.
                if(paramList.Count == 0)
                {
                    GlobalParametersRef.Remove(parameterInstance.Name);
                }
            }
        }

		// This method is meant to reference or de-reference the param from the global params dictionary.
		// It also syncs values from source (map key) to target parameters (ienumerable list) if the source has been 'set by user'.
		public void UpdateGlobalParameterReference(IParameterInstance parameterInstance)
		{
			if (parameterInstance.IsGlobal) 
			{
				AddGlobalParameter(parameterInstance);
				// A user-set instance pushes its value to the others. Otherwise it pulls its value
				// from an existing instance.
				if (parameterInstance.IsSetByUser) 
				{
					SyncGlobalParametersFrom (parameterInstance);
				} 
				else 
				{
					SyncGlobalParameter (parameterInstance);
				}
			} 
			else 
			{
				// Turning global off only de-references the instance; its current value is kept.
				RemoveGlobalParameterReference (parameterInstance);
			}     
		}

		// 1. When a new variable is created/instantiated.
		// 2. During spin-up, after variables have been restored.
        public void AddGlobalVariable(IVariable varType, long objectId)
        {
            // Variables without an entry in the key dictionary are not tracked.
            if (varType.IsGlobal && simulation.PrimaryKeyVariableDictionary.TryGetValue(objectId, out var keyValuePair))
            {
                ref var wrapper = ref ((ModelKernel)keyValuePair.Item1).Variables.A[keyValuePair.Item2];
                // The wrapper is taken by ref so the flags are read from the live array element,
                // not from a copy.
                if (!wrapper.IsTrackingGlobalOff) 
                {
                    if (!GlobalVariablesRef.TryGetValue(varType.Name, out var idList))
                    {
                        idList = new List<long>();
                        GlobalVariablesRef.Add(varType.Name, idList);
                    }
                    if (!idList.Contains(wrapper.ObjectId))
                    {
                        idList.Add(wrapper.ObjectId);
                    }
                }
            }
        }

		// Used when a simulation variable remaps its ExpressionArgs.
        public void AddGlobalVariable(string varName, string globalVarName)
        {
            // Only proceeds if the varName is not would-be-global, and globalVarName is global.
            if (!GlobalVariablesRef.ContainsKey(varName) && GlobalVariablesRef.TryGetValue(globalVarName, out var idList))
            {
                // The new key shares the same list object as globalVarName, so ids added or
                // removed under either name show up under both. When that list empties, only the
                // key whose variable was removed is dropped.
                GlobalVariablesRef.Add(varName, idList); // Only need to add the key in this case.
            }
        }

		// Called when a variable is deleted/removed.
        public void RemoveGlobalVariable(long objectId)
        {
            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(objectId, out var keyValuePair))
            {
                ref var wrapper = ref ((ModelKernel)keyValuePair.Item1).Variables.A[keyValuePair.Item2];
                if (GlobalVariablesRef.TryGetValue(wrapper.Name, out var idList))
                {
                    idList.Remove(wrapper.ObjectId);
                    if (idList.Count == 0)
                    {
                        GlobalVariablesRef.Remove(wrapper.Name);
                    }
                }
            }
        }
        #endregion

        #region IsTrackingGlobalOff Handling Methods

        /* This method is called from the interface exposed to the client, and the user may toggle a trackable's IsTrackingGlobalOff state.
         * Trackable is either a ParameterWrapper, or a VariableWrapper */
        public void OverrideIsTrackingGlobalOff(ITrackable trackable, bool isTrackingGlobalOff)
        {
            trackable.IsTrackingGlobalOff = isTrackingGlobalOff;

            if (trackable is IParameterInstance parameterInstance)
            {
                // Opting back in re-registers the instance and immediately pulls the shared value.
                if (!parameterInstance.IsTrackingGlobalOff)
                {
                    AddGlobalParameter(parameterInstance);
                    SyncGlobalParameter(parameterInstance);
                }
                else
                {
                    // The instance is removed only if its name is currently tracked.
                    if (GlobalParametersRef.TryGetValue(parameterInstance.Name, out _))
                    {
                        RemoveGlobalParameter(parameterInstance);
                    }
                }
            }
            else if (trackable is IVariableInstance varInstance)
            {
                ref var wrapper = ref ((VariableWrapper)varInstance).VariableRef;
                if (!varInstance.IsTrackingGlobalOff)
                {
                    AddGlobalVariable(wrapper.LmVariableType, wrapper.ObjectId);
                    SyncGlobalVariable(wrapper.ObjectId);
                }
                else
                {
                    RemoveGlobalVariable(wrapper.ObjectId);
                }
                // The revision is bumped even when nothing was added or removed, so that observers
                // see the toggle itself.
                wrapper.Revision++;
            }
        }

        #endregion
        public void SyncGlobalsStates(IModelBase modelBase = null)
		{
			// All syncing is suppressed until the container is marked ready, for example while
			// parameters are still being restored.
			if (!IsReadyToBeSynced)
			{
				return;
			}

			if (modelBase is not null)
			{
				ModelKernel[] modelKernelListInModelBase = null;
				// Only Submodel and Port supply kernels. Any other model base leads to no sync at
				// all.
				if (modelBase is Submodel)
				{
					modelKernelListInModelBase = ((Submodel)modelBase).Arr.Element;
				}
				else if (modelBase is Port)
				{
					modelKernelListInModelBase = ((Port)modelBase).Arr.Element;
				}

				if (modelKernelListInModelBase is not null)
				{
					for(var x = 0; x < modelKernelListInModelBase.Length; x++)
					{
						var modelKernel = modelKernelListInModelBase[x];
						// Parameters are synced before variables for each kernel.
						SyncGlobalParameters(modelKernel);
						SyncGlobalVariables(modelKernel);
					}
				}
			}
			else
			{
				SyncGlobalParameters();
                SyncGlobalVariables();
            }
		}

		#region SyncGlobalParameter Methods
		// Syncs all, or the specified global parameter instances to the same as source (map key)
		// from the cloned (ie. target) parameter instances.
		private void SyncGlobalParameters(ModelKernel modelKernel = null)
		{
			// A null kernel means a full pass over every tracked name.
			if (modelKernel is null)
			{
				// Sync all Global Parameters across the board, if the source parameter isn't a modelkernel (namely, it isn't live).
				// Part I: Find all the parameters with the name concerned.
				var paramNames = GlobalParametersRef.Keys;
				foreach(var paramName in paramNames)
				{
					var paramInstances = GlobalParametersRef[paramName];
					// Part II: Group global params of the same type, and find the source to sync from; at its simplest, a custom lmtype parameter in two different submodels.
					var uniqueParameterTypeInstances = paramInstances.Select(a => a.LmParameterDataType).Distinct();
					foreach(var paramType in uniqueParameterTypeInstances)
					{
						var similarParamInstances = paramInstances.Where(a => a.LmParameterDataType == paramType).ToList();
                        if (similarParamInstances.Count > 1)
						{
							// The first user-set instance wins. If none is user-set, the first
							// registered instance becomes the source, so the order in which
							// instances are added decides the value.
							var toSyncFrom = similarParamInstances.Find(a => a.IsSetByUser) ?? similarParamInstances[0];
							// The loop also visits the source itself. That pass is a no-op because
							// the values are equal and SyncTargetParameterFromSourceParameter
							// returns early.
							for(var x = 0; x < similarParamInstances.Count; x++)
							{
								SyncTargetParameterFromSourceParameter (toSyncFrom, similarParamInstances[x]);
							}
						}
					}
				}
			}
			else
			{
				// Sync only applicable global parameters in the specified modelkernel
				var globalParameters = modelKernel.ParametersRecursive.Where(a => a.IsGlobal && !a.IsTrackingGlobalOff);
				foreach(var parameter in globalParameters)
				{
					if (GlobalParametersRef.TryGetValue(parameter.Name, out var paramInstances) && paramInstances.Count > 1)
					{
                        // The source is the first other instance with the same
                        // LmParameterDataType. Instances of a different data type that share the
                        // name are never synced with each other.
                        var sourceParameter = paramInstances.FirstOrDefault(a => a != parameter && a.LmParameterDataType == parameter.LmParameterDataType);
                        if (sourceParameter is not null)
                        {
                            SyncTargetParameterFromSourceParameter(sourceParameter, (AbstractParameter)parameter);
                        }
					}
				}
			}
		}

		// Syncs all global parameter instances to the same as the trackable (which could be a simple Parameter, or a ParameterWrapper.
		public void SyncGlobalParametersFrom(ITrackable trackable)
		{
			if (!IsReadyToBeSynced)
			{
				return;
			}

			if (trackable.IsGlobal)
			{ 
				var parameter = trackable as AbstractParameter;
				if (parameter is not null)
				{
					// The source must itself be registered. An opted-out or untracked parameter
					// pushes nothing.
					if (GlobalParametersRef.TryGetValue(parameter.Name, out var paramInstances) && paramInstances.Contains(parameter))
					{
						// Get all parameters of the same lmparametertype in this list.
						var similarParamInstanceList = paramInstances.Where(a => a != parameter && a.LmParameterDataType == parameter.LmParameterDataType).ToList();
						for(var x = 0; x < similarParamInstanceList.Count; x++) 
						{
							var eachParamInstance = similarParamInstanceList[x];
							SyncTargetParameterFromSourceParameter (parameter, eachParamInstance);
						}
					}
				}
			}
		}

		// Syncs all instances to the same value as the specified trackable instance, which could a simple parameter or ParameterWrapper.
		// Used when restoring parameters during spin-up; updating a param's global status ON => OFF
		private void SyncGlobalParameter(ITrackable trackable)
		{
			if(trackable.IsGlobal)
			{
				var parameter = trackable as AbstractParameter;
				if (parameter is not null)
				{
					// At least one other instance must exist before anything is copied.
					if (GlobalParametersRef.TryGetValue(parameter.Name, out var paramInstances) && paramInstances.Count > 1)
					{
						var sourceParam = paramInstances.FirstOrDefault(a => a != parameter && a.LmParameterDataType == parameter.LmParameterDataType);
						if (sourceParam is not null)
						{
							SyncTargetParameterFromSourceParameter (sourceParam, parameter);
						}
					}
				}
			}
		}

		private void SyncTargetParameterFromSourceParameter(IParameterInstance sourceParameter, IParameterInstance targetParameter)
		{
			// The value and the IsSetByUser flag change only when the values differ. A target that
			// already holds the source's value keeps its own IsSetByUser state.
			if (!targetParameter.InstanceValue.Equals (sourceParameter.InstanceValue))
			{
                targetParameter.UpdateInstanceValue(sourceParameter.InstanceValue, simulation, (ModelKernel)targetParameter.Owner);
                AbstractParameter targetParamToSync = (AbstractParameter)targetParameter;

				// When the LmParameterType differs, the target's type default no longer explains
				// its value, so the target is marked as user-set rather than copying the source's
				// flag.
				if(sourceParameter.LmParameterType != targetParameter.LmParameterType)
				{
					targetParamToSync.SetIsSetByUser(true);
				} 
				else 
				{
					targetParamToSync.SetIsSetByUser (sourceParameter.IsSetByUser);
				}
			}
		}
		#endregion

		#region SyncGlobalVariable Methods
		private void SyncGlobalVariables(ModelKernel modelKernel = null)
		{
            if (modelKernel is null)
            {
                // Sync all Global Variables across the board, of the keys in globalvariablesref map.
                foreach (var varName in GlobalVariablesRef.Keys)
                {
                    var objectIdsWithThisName = GlobalVariablesRef[varName];
                    var count = objectIdsWithThisName.Count;
                    // For variables, the first tracked id is always the source. Ids whose key
                    // lookup fails are skipped silently.
                    if (count > 1 && simulation.PrimaryKeyVariableDictionary.TryGetValue(objectIdsWithThisName[0], out var value))
                    {
                        ref var sourceWrapper = ref ((ModelKernel)value.Item1).Variables.A[value.Item2];
                        for (var x = 1; x < count; x++)
                        {
                            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(objectIdsWithThisName[x], out var innerValue))
                            {
                                ValuesCopier.CopySpecifiedValue((ModelKernel)innerValue.Item1, innerValue.Item2, in sourceWrapper, simulation.CurrentSimulationMode);
                            }
                        }
                    }
                }
            }
            else
            {
                var theseModelsVarList = modelKernel.GetVarsRecursively().Where(a => a.IsGlobal && !a.IsTrackingGlobalOff);
                foreach (var aTargetWrapper in theseModelsVarList)
                {
                    // The source is the first id in the list, even when it is the target itself.
                    // In that case the target is copied onto itself.
                    if (GlobalVariablesRef.TryGetValue(aTargetWrapper.Name, out var varNamesOfThisModel) && varNamesOfThisModel.Count > 1 && simulation.PrimaryKeyVariableDictionary.TryGetValue(varNamesOfThisModel[0], out var value))
                    {
                        ref var sourceWrapper = ref ((ModelKernel)value.Item1).Variables.A[value.Item2];
                        if (simulation.PrimaryKeyVariableDictionary.TryGetValue(aTargetWrapper.ObjectId, out var tmpValue))
                        {
                            ValuesCopier.CopySpecifiedValue((ModelKernel)tmpValue.Item1, tmpValue.Item2, in sourceWrapper, simulation.CurrentSimulationMode);
                        }
                    }
                }
            }
		}

		// This method is used by the ExpressionEvaluator to sync global vars, whose values it may have just updated.
		public void SyncGlobalVariablesFrom(long objectId)
		{
			if (!IsReadyToBeSynced)
			{
				return;
			}

			if (simulation.PrimaryKeyVariableDictionary.TryGetValue(objectId, out var value))
			{
				ref var targetVarWrapper = ref ((ModelKernel)value.Item1).Variables.A[value.Item2];
				// Opted-out variables do not push their value even if they are global.
				if (targetVarWrapper.IsGlobal && !targetVarWrapper.IsTrackingGlobalOff)
				{
					if (GlobalVariablesRef.TryGetValue(targetVarWrapper.Name, out var objectIds))
					{
						// With a single instance there is nothing to copy to.
						if (objectIds.Count > 1)
						{
							foreach (var objectIdInMap in objectIds) 
							{
								if (simulation.PrimaryKeyVariableDictionary.TryGetValue(objectIdInMap, out var tmpValue))
								{
									var parentObj = (ModelKernel)tmpValue.Item1;
									// The comparison is by ObjectId rather than by list entry, so
									// the variable that triggered the sync is never overwritten by
									// its own copy.
									if (parentObj.Variables.A[tmpValue.Item2].ObjectId != targetVarWrapper.ObjectId) 
									{
										ValuesCopier.CopySpecifiedValue(parentObj, tmpValue.Item2, in targetVarWrapper, simulation.CurrentSimulationMode);
									}
								}
							}
						}
					}
				}
			}
		}

		// Used in the DeviceCommDialog for variable updates
		public void SyncGlobalVariable(long objectId)
		{
			if (simulation.PrimaryKeyVariableDictionary.TryGetValue(objectId, out var value))
			{
				var parentKernel = (ModelKernel)value.Item1;
				var varIndex = value.Item2;
				ref var targetVarWrapper = ref parentKernel.Variables.A[varIndex];
				var toVariableObjectId = targetVarWrapper.ObjectId;

				if (GlobalVariablesRef.TryGetValue(targetVarWrapper.Name, out var objectIds))
				{
					// The default of zero means no other instance exists, so zero is treated as
					// "no source". This only works if no real variable has ObjectId zero.
					var fromVariableObjectId = objectIds.FirstOrDefault(a => a != toVariableObjectId);

					if(fromVariableObjectId != 0L && simulation.PrimaryKeyVariableDictionary.TryGetValue(fromVariableObjectId, out var tmpValue))
                    {
						ref var fromWrapper = ref ((ModelKernel)tmpValue.Item1).Variables.A[tmpValue.Item2];
						ValuesCopier.CopySpecifiedValue(parentKernel, varIndex, in fromWrapper, simulation.CurrentSimulationMode);
                    }
				}
			}
		}

		public void SyncGlobalVariableValueInFlattenedModel(string variableName, double variableValue, int offsetIndex)
		{
			var analyzable = simulation.SolnSimulation.Analyzable;
			if (analyzable is not null)
			{
				if (GlobalVariablesRef.TryGetValue(variableName, out var objectIds))
				{
					foreach (var eachObjectId in objectIds)
					{
						// Ids without a solver index are skipped. These are variables not present
						// in the flattened model.
						if(analyzable.VariableIdIndexMap.TryGetValue(eachObjectId, out var varIndex))
						{
							// Both the current values and the builder copy are written, so the
							// next solver build does not restore the old value. offsetIndex shifts
							// into a block: with varIndex 5 and offset 100, slot 105 is written.
							analyzable.VariableValue[varIndex + offsetIndex] = variableValue;
							analyzable.VariableValueBuilder[varIndex + offsetIndex] = variableValue;
						}
					}
				}
			}  
		}

		public void UpdateStaleStatusForDependentVars(string variableName)
		{
			// Without a flattened model there are no dependents to mark stale.
			if (simulation.SolnSimulation.Analyzable is not null && GlobalVariablesRef.TryGetValue(variableName, out var objectIds))
			{
				foreach (var eachObjectId in objectIds)
				{
					if (simulation.PrimaryKeyVariableDictionary.TryGetValue(eachObjectId, out var eachVarValue))
					{
						VariableSvc.UpdateStaleStatusForDependentVars(ref ((ModelKernel)eachVarValue.Item1).Variables.A[eachVarValue.Item2], (Simulation)simulation);
					}
				}
			}
		}
		#endregion
    }
}
