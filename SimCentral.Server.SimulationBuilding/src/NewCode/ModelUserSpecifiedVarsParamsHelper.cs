/*
 * Records user-entered variable values, per-mode specification flags and display units, plus
 * parameter values and units, from a model tree into five dictionaries keyed by full path, then
 * writes them back onto a model tree with matching paths. The record methods walk a model's
 * variables or parameters element by element, then recurse into its submodels, and also its ports
 * for variables. The update methods walk the tree the same way and look up each path. Entries stay
 * until Clear or a connector rename moves them, and a later record for the same path overwrites
 * the earlier entry.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace NewCode
{
	/// <summary>
	/// Helper class for a single model that records the variable and parameter values, specifications and display units set by the user,
	/// so that they can be restored on the model later.
	/// </summary>
	public class ModelUserSpecifiedVarsParamsHelper
	{
		/// <summary>
		/// Keyed by "model.variable" or "model.element" path; holds the set-by-user flag later
		/// passed back to VariableSvc.SetValue, plus the numeric value.
		/// </summary>
		private readonly Dictionary<string, Tuple<bool, double>> variableValues = new Dictionary<string, Tuple<bool, double>>();
		/// <summary>
		/// Two rows by three columns: row 0 is the specified flag and row 1 the overridden flag,
		/// with columns Process, FluidFlow and Dynamics in that order, as read back by the update
		/// method.
		/// </summary>
		private readonly Dictionary<string, bool[,]> variableSpecifications = new Dictionary<string, bool[,]>();
		/// <summary>
		/// Display units, stored only for variables whose units were set by the user.
		/// </summary>
		private readonly Dictionary<string, string> variableUoms = new Dictionary<string, string>();

		/// <summary>
		/// Parameter values as returned by TryGetArrayElementValue, keyed by "model.name" for
		/// scalars or "model.name[element]" for array elements.
		/// </summary>
		private readonly Dictionary<string, object> parametersValue = new Dictionary<string, object>();
		/// <summary>
		/// The units flag belongs to the whole parameter, so an array parameter's units are stored
		/// again under each element's key.
		/// </summary>
		private readonly Dictionary<string, string> parametersUom = new Dictionary<string, string>();

        /// <summary>
        /// Collects from this model and, recursively, from every submodel and port. Nothing is
        /// removed here, so a path that no longer qualifies keeps any value an earlier call stored.
        /// </summary>
        public void RecordVariableValuesSetByUserFromModel(ISimulation sim, ModelKernel modelKernel)
		{
			var modelFullName = modelKernel.GetSubmodelFullName();

			for (int i = 0, length = modelKernel.Variables.Count; i < length; i++)
			{
				ref var variable = ref modelKernel.Variables[i];

				if (variable.Declaration != null)
				{
					string variableOverallFullName = variable.Name;

					// Variables passing IsScalarVariable are read as one element; all others,
					// including scalars without element storage, loop over ArraySize.
					int numberOfElementsInVar = IsScalarVariable(ref variable) ? 1 : variable.ArraySize;

					for (var elementIndex = 0; elementIndex < numberOfElementsInVar; elementIndex++)
					{
						variableOverallFullName = variable.Name;

						if (!variable.IsScalar)
						{
							// Array elements use their own element name so each element gets a
							// distinct key.
							variableOverallFullName = variable.GetElementName(null, elementIndex);
						}

						variableOverallFullName = FormattableString.Invariant($"{modelFullName}.{variableOverallFullName}");
						var varData = variable.GetArrayElement(elementIndex);
						var variableValue = variable.GetValue(elementIndex);
						// Whether a value is specified is judged in the simulation's current mode,
						// so recording in another mode can store different entries.
						var valueSpecified = varData.IsSpecifiedInMode(sim.CurrentSimulationMode, variable);

						// Two cases store a value. A value that is specified and not tracking its
						// default keeps the element's set-by-user flag. A value that is
						// unspecified, not tracking its default and solved past Initialized is
						// stored with flag false. Anything else, such as an element still at
						// Initialized or tracking its default, stores nothing.
						if (valueSpecified && !varData.IsTrackingDefault)
						{
							variableValues[variableOverallFullName] = Tuple.Create(varData.IsSetByUser, variableValue);
						}
						else if (!valueSpecified && !varData.IsTrackingDefault && varData.SolvedStatus != SolvedStatusReason.Initialized)
						{
							variableValues[variableOverallFullName] = Tuple.Create(false, variableValue);
						}

						// The matrix is kept only when at least one mode is overridden, because
						// the restore step acts only on overridden columns.
						if (varData.SpecifiedOverridden.Process || varData.SpecifiedOverridden.FluidFlow || varData.SpecifiedOverridden.Dynamic)
						{
							var specifiedAndOverridden = varData.GetSpecifiedAndOverriddenAllModes(ref variable);
							variableSpecifications[variableOverallFullName] = specifiedAndOverridden;
						}

						if (variable.IsUomSetByUser)
						{
							variableUoms[variableOverallFullName] = variable.DisplayUnits;
						}
					}
				}
			}

			// Submodels and ports are visited after the model's own variables, and each builds
			// keys from its own full name.
			foreach (ModelKernel submodel in modelKernel.GetModels())
			{
				RecordVariableValuesSetByUserFromModel(sim, submodel);
			}

			foreach (ModelKernel port in modelKernel.GetPorts())
			{
				RecordVariableValuesSetByUserFromModel(sim, port);
			}
		}

		/// <summary>
		/// Walks the same tree as the record method and restores, for each element with a saved
		/// entry, the value, the overridden per-mode specified flags and the user units. Keys must
		/// match exactly, so a renamed model or connector misses its entries unless the keys were
		/// renamed first.
		/// </summary>
		public void UpdateVariableValuesSetByUserFromModel(ISimulation sim, ModelKernel modelKernel)
        {
			var modelFullName = modelKernel.GetSubmodelFullName();

			for (int i = 0, length = modelKernel.Variables.Count; i < length; i++)
			{
				ref var variable = ref modelKernel.Variables[i];

				if (variable.Declaration != null)
				{
					int numberOfElementsInVar = IsScalarVariable(ref variable) ? 1 : variable.ArraySize;

					for (var elementIndex = 0; elementIndex < numberOfElementsInVar; elementIndex++)
					{
						var fullName = variable.Name;

						if (!variable.IsScalar)
						{
							fullName = variable.GetElementName(null, elementIndex);
						}

						// Must yield the same key as the record method, so any change to the path
						// format has to be made in both.
						fullName = modelFullName + "." + fullName;
						var setValue = false;

						if (variableValues.TryGetValue(fullName, out Tuple<bool, double> savedValue))
						{
							// Restores the value in the current simulation mode, using the saved
							// set-by-user flag.
							VariableSvc.SetValue(ref variable, savedValue.Item2, savedValue.Item1, sim.CurrentSimulationMode, elementIndex);
							setValue = true;
						}

						// Example: a saved matrix with row 0 {true,false,false} and row 1
						// {true,false,false} only rewrites Process, setting it to specified;
						// FluidFlow and Dynamics keep their current state.
						if (variableSpecifications.TryGetValue(fullName, out bool[,] spec))
						{
							var elementVar = variable.GetArrayElement(elementIndex);

							// has been overridden in the mode
							if (spec[1, 0])
							{
								variable.UpdateIsSpecifiedInMode(SimulationMode.Process, spec[0, 0], variable.GetElementComponentName(elementIndex), sim);
							}

							if (spec[1, 1])
							{
								variable.UpdateIsSpecifiedInMode(SimulationMode.FluidFlow, spec[0, 1], variable.GetElementComponentName(elementIndex), sim);
							}

							if (spec[1, 2])
							{
								variable.UpdateIsSpecifiedInMode(SimulationMode.Dynamics, spec[0, 2], variable.GetElementComponentName(elementIndex), sim);
							}

							setValue = true;
						}

						// Handlers are notified once per element that had a value or specification
						// restored, with the variable's index i in this model.
						if (setValue)
						{
							foreach (var handler in VariableSvc.Handlers)
							{
								handler.OnVariableValueChanged(sim, modelKernel, ref variable, i, null, 0, sim.CurrentSimulationMode);
							}
						}

						// Units are restored after the handlers run, and are marked as user-set
						// again so a later record picks them up.
						if (variableUoms.TryGetValue(fullName, out string savedUoms))
						{
							variable.DisplayUnits = savedUoms;
							variable.IsUomSetByUser = true;
						}
					}
				}
			}

			foreach (ModelKernel model in modelKernel.GetModels())
			{
				this.UpdateVariableValuesSetByUserFromModel(sim, model);
			}

			foreach (ModelKernel port in modelKernel.GetPorts())
			{
				this.UpdateVariableValuesSetByUserFromModel(sim, port);
			}
		}

		/// <summary>
		/// Records user-set parameter values and units for this model and, recursively, its
		/// submodels; ports are not visited for parameters.
		/// </summary>
		public void RecordParameterValuesSetByUserFromModel(ModelKernel modelKernel)
        {
            var modelFullName = modelKernel.GetSubmodelFullName();

            for (var index = 0; index < modelKernel.ParameterCount; index++)
            {
                var parameter = modelKernel.Parameters[index];

                for (var elementIndex = 0; elementIndex < parameter.ArraySize; elementIndex++)
                {
                    var elementName = parameter.GetElementComponentName(elementIndex);
                    var parameterFullName = parameter.Name;

                    if (!parameter.IsScalar)
                    {
                        parameterFullName += "[" + elementName + "]";
                    }

                    parameterFullName = modelFullName + "." + parameterFullName;

                    // A value is stored only if the element is flagged as set by the user and its
                    // value can be read by element name.
                    if (parameter.GetElementIsSetByUser(elementIndex) && parameter.TryGetArrayElementValue(elementName, out var value))
                    {
                        parametersValue[parameterFullName] = value;
                    }

                    if (parameter.IsUomSetByUser)
                    {
                        parametersUom[parameterFullName] = parameter.DisplayUnits;
                    }
                }
            }

            foreach (ModelKernel submodel in modelKernel.GetModels())
            {
                RecordParameterValuesSetByUserFromModel(submodel);
            }
        }

        /// <summary>
        /// Writes saved parameter values and units back, recursing into submodels only and passing
        /// the read-only-fluid option down to each.
        /// </summary>
        public void UpdateParameterValuesSetByUserFromModel(ISimulation sim, ModelKernel modelKernel, bool includeOverrideOfReadOnlyFluids = false)
        {
            var modelFullName = modelKernel.GetSubmodelFullName();

            for (var index = 0; index < modelKernel.ParameterCount; index++)
            {
                var parameter = modelKernel.Parameters[index];

                for (var elementIndex = 0; elementIndex < parameter.ArraySize; elementIndex++)
                {
                    var elementName = parameter.GetElementComponentName(elementIndex);
                    var parameterFullName = parameter.Name;

                    if (!parameter.IsScalar)
                    {
                        parameterFullName += "[" + elementName + "]";
                    }

                    parameterFullName = modelFullName + "." + parameterFullName;

                    // Update the value if one was saved in the helper
                    if (parametersValue.TryGetValue(parameterFullName, out var value))
                    {
                        // With the option on, fluid parameters have IsReadOnly cleared for the
                        // update and then set back to the earlier value. The cast requires the
                        // parameter to be an AbstractParameter, otherwise it throws
                        // InvalidCastException.
                        if (includeOverrideOfReadOnlyFluids && parameter != null && parameter.LmParameterDataType == LmParameterDataType.Fluid)
                        {
                            // Force fluid to be not read only before updating.
                            var abstractParameter = (AbstractParameter)parameter;
                            var behavesMetaDataReadOnly = abstractParameter.IsReadOnly;
                            abstractParameter.IsReadOnly = false;
                            parameter.UpdateInstanceValue(value, false, true, elementName, sim, (IModelInstance)parameter.Owner);
                            abstractParameter.IsReadOnly = behavesMetaDataReadOnly;
                        }
                        else
                        {
                            // The same update, made without touching the read-only state.
                            parameter.UpdateInstanceValue(value, false, true, elementName, sim, (IModelInstance)parameter.Owner);
                        }
                    }

                    // Update the UOM if one was saved in the helper
                    if (parametersUom.TryGetValue(parameterFullName, out var uom))
                    {
                        parameter.UpdateDisplayUnits(uom, true);
                    }
                }
            }

            foreach (ModelKernel submodel in modelKernel.GetModels())
            {
                UpdateParameterValuesSetByUserFromModel(sim, submodel, includeOverrideOfReadOnlyFluids);
            }
        }

        /// <summary>
        /// Clears all recorded variable and parameter values, specifications and units.
        /// </summary>
        internal void Clear()
        {
            // Needed before recording a fresh tree, since the record methods only add or overwrite
            // entries.
            variableValues.Clear();
            variableSpecifications.Clear();
            variableUoms.Clear();
            parametersValue.Clear();
            parametersUom.Clear();
        }

        /// <summary>
        /// A variable counts as one element only when it is scalar and its element storage exists,
        /// either directly or through its State.
        /// </summary>
        private static bool IsScalarVariable(ref Variable variable)
        {
            return variable.IsScalar && (variable.Arr.Element != null || (variable.State?.Arr.Element) != null);
        }

        /// <summary>
        /// Updates all dictionary keys that contain variable paths ending with a deleted connector to instead end with the retained connector.
        /// </summary>
        public void UpdateNamesForDeletedConnector(string deletedConnectorName, string retainedConnectorName)
        {
            // If either check throws, no dictionary has been changed yet.
            deletedConnectorName.ThrowIfStringNullOrEmptyArgument(nameof(deletedConnectorName));
            retainedConnectorName.ThrowIfStringNullOrEmptyArgument(nameof(retainedConnectorName));

            ReplaceKeysInDictionary(variableValues, deletedConnectorName, retainedConnectorName);
            ReplaceKeysInDictionary(variableSpecifications, deletedConnectorName, retainedConnectorName);
            ReplaceKeysInDictionary(variableUoms, deletedConnectorName, retainedConnectorName);
            ReplaceKeysInDictionary(parametersValue, deletedConnectorName, retainedConnectorName);
            ReplaceKeysInDictionary(parametersUom, deletedConnectorName, retainedConnectorName);
        }

        /// <summary>
        /// Helper to replace all keys in a dictionary that contain a deleted connector name with the retained connector name.
        /// </summary>
        private static void ReplaceKeysInDictionary<TValue>(Dictionary<string, TValue> dictionary, string deletedConnectorName, string retainedConnectorName)
        {

            if (dictionary.Count == 0)
            {
                return;
            }

            // Keys are copied with ToList because the loop below removes and adds entries, which
            // would break enumeration over Keys. The match is ordinal and includes the brackets,
            // so a deleted "Inlet" does not match "[Inlet2]".
            var keysToUpdate = dictionary.Keys.Where(k => k.Contains("[" + deletedConnectorName + "]", StringComparison.Ordinal)).ToList();
            
            foreach (var oldKey in keysToUpdate)
            {
                var value = dictionary[oldKey];
                // Example: with deleted "Inlet2" and retained "Inlet", "Pipe.P[Inlet2]" becomes
                // "Pipe.P[Inlet]". Every bracketed occurrence in the key is replaced.
                var newKey = oldKey.Replace("[" + deletedConnectorName + "]", "[" + retainedConnectorName + "]");
                
                dictionary.Remove(oldKey);
                
                // If the retained connector already has an entry for this path, that entry wins
                // and the deleted connector's value is dropped.
                if (!dictionary.ContainsKey(newKey))
                {
                    dictionary[newKey] = value;
                }
            }
        }

        /// <summary>
        /// Debug method to print the contents of all dictionaries to a string.
        /// Useful for debugging and sanity checking stored variable/parameter values.
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal string GetDictionaryContentsAsString(
            bool includeVariableValues = true, 
            bool includeVariableSpecifications = true,
            bool includeVariableUoms = true,
            bool includeParameterValues = true,
            bool includeParameterUoms = true)
        {
            // Builds a readable dump. A section is skipped when its flag is off or its dictionary
            // is empty, and entries are sorted by key so the output order is stable.
            var pooled = PooledStringBuilder.GetInstance();
            var sb = pooled.Builder;
            
            sb.AppendLine("=== ModelUserSpecifiedVarsParamsHelper Dictionary Contents ===");
            sb.AppendLine();
            
            if (includeVariableValues && variableValues.Count > 0)
            {
                sb.AppendLine("--- Variable Values ---");
                sb.AppendLine($"Count: {variableValues.Count}");
                foreach (var (key, value) in variableValues.OrderBy(kvp => kvp.Key))
                {
                    sb.AppendLine($"  {key}: IsSetByUser={value.Item1}, Value={value.Item2:F6}");
                }
                sb.AppendLine();
            }
            
            if (includeVariableSpecifications && variableSpecifications.Count > 0)
            {
                sb.AppendLine("--- Variable Specifications ---");
                sb.AppendLine($"Count: {variableSpecifications.Count}");
                foreach (var (key, spec) in variableSpecifications.OrderBy(kvp => kvp.Key))
                {
                    sb.AppendLine($"  {key}:");
                    sb.AppendLine($"    Process:   IsSpecified={spec[0, 0]}, IsOverridden={spec[1, 0]}");
                    sb.AppendLine($"    FluidFlow: IsSpecified={spec[0, 1]}, IsOverridden={spec[1, 1]}");
                    sb.AppendLine($"    Dynamics:  IsSpecified={spec[0, 2]}, IsOverridden={spec[1, 2]}");
                }
                sb.AppendLine();
            }
            
            if (includeVariableUoms && variableUoms.Count > 0)
            {
                sb.AppendLine("--- Variable UOMs ---");
                sb.AppendLine($"Count: {variableUoms.Count}");
                foreach (var (key, value) in variableUoms.OrderBy(kvp => kvp.Key))
                {
                    sb.AppendLine($"  {key}: {value}");
                }
                sb.AppendLine();
            }
            
            if (includeParameterValues && parametersValue.Count > 0)
            {
                sb.AppendLine("--- Parameter Values ---");
                sb.AppendLine($"Count: {parametersValue.Count}");
                foreach (var (key, value) in parametersValue.OrderBy(kvp => kvp.Key))
                {
                    // Doubles print with six decimals, null prints as "<null>" and other values
                    // use ToString, each followed by the runtime type name.
                    var valueStr = value == null ? "<null>" : value is double d ? d.ToString("F6") : value.ToString();
                    sb.AppendLine($"  {key}: {valueStr} ({value?.GetType().Name ?? "null"})");
                }
                sb.AppendLine();
            }
            
            if (includeParameterUoms && parametersUom.Count > 0)
            {
                sb.AppendLine("--- Parameter UOMs ---");
                sb.AppendLine($"Count: {parametersUom.Count}");
                foreach (var (key, value) in parametersUom.OrderBy(kvp => kvp.Key))
                {
                    sb.AppendLine($"  {key}: {value}");
                }
                sb.AppendLine();
            }
            
            return sb.ToString();
        }
    }
}
