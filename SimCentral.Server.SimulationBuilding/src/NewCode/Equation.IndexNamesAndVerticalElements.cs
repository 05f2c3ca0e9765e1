using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SetFunction = SimCentral.Server.LibraryManagement.Engineering.Variables.SetFunction;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

namespace NewCode
{
	/// <summary>
	/// The main class for the equation (e.g.-V100.L = 43.4)
	/// </summary>
	public partial class Equation : IEquation, ISimObject, ISolnEquation, IErrorState, IErrorReport
	{
		#region IErrorReport members

		/// <summary>
		/// Called by a child when it's Parser Error status changes.
		/// </summary>
		/// <param name="hasError">True if child has parser error, else false.</param>
		public void ChildParserErrorChanged(bool hasError)
		{
			ErrorHelper.ChildParserErrorChanged(hasError, ref this.childrenWithParserErrors, this.Owner as IErrorReport);
		}
		#endregion

		/// <inheritdoc />
		public void ChildInputOutOfRangeErrorChanged(bool hasError)
		{
			// Equations never aggregate range errors, so a child reporting one is a contract
			// violation.
			throw new NotSupportedException("Out of range error is not applicable to equations.");
		}

		/// <inheritdoc />
		public void ChildCorrOutOfRangeErrorChanged(bool hasError)
		{
			throw new NotSupportedException("CorrOutofRange error is not applicable to equations.");
		}

		/// <summary>
		/// Called by a child when it's Specification Error status changes.
		/// </summary>
		/// <param name="hasError">True if child has specification error, else false.</param>
		public void ChildSpecificationErrorChanged(bool hasError)
		{
			ErrorHelper.ChildSpecificationErrorChanged(hasError, ref this.childrenWithSpecificationErrors, this.Owner as IErrorReport);
		}

		/// <summary>
		/// Called by a child when it's Stale Error status changes.
		/// </summary>
		/// <param name="hasError">True if child has stale error, else false.</param>
		public void ChildStaleErrorChanged(bool hasError)
		{
			ErrorHelper.ChildStaleErrorChanged(hasError, ref this.childrenWithStaleErrors, this.Owner as IErrorReport);
		}

		/// <summary>
		/// Called by a child when it's Solver Error status changes.
		/// </summary>
		/// <param name="hasError">True if child has solver error, else false.</param>
		public void ChildSolverErrorChanged(bool hasError)
		{
			ErrorHelper.ChildSolverErrorChanged(hasError, ref this.childrenWithSolverErrors, this.Owner as IErrorReport);
		}

		/// <summary>
		/// Returns element index name for the submodel or port variable handle.
		/// </summary>
		/// <param name="index">The element index</param>
		/// <param name="variableXHandle">The variable instance</param>
		/// <returns>The index name</returns>
		private static string GetIndexNameForSubmodelOrPortFromVariableHandle(int index, VariableXHandle variableXHandle)
		{
			var indexName = string.Empty;
			switch (variableXHandle.model.container)
			{
				case Submodel submodel:
					// Indices past the submodel or port array cannot be named and fall back to
					// 1-based numbers. An unmatched container type yields an empty string.
					if (index >= submodel.ArraySize())
					{
						indexName = (index + 1).ToString(CultureInfo.InvariantCulture);
						break;
					}

					indexName = ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(in submodel.Arr, index, false);
					break;
				case Port port:
					if (index >= port.ArraySize())
					{
						indexName = (index + 1).ToString(CultureInfo.InvariantCulture);
						break;
					}

					indexName = ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(in port.Arr, index, false);
					break;
			}

			return indexName;
		}

		/// <summary>
		/// Allows GetIndexName() to work more efficiently
		/// </summary>
		/// <param name="index">The index used by the Solver to specify the array element.</param>
		/// <returns>The item's index name.</returns>
		public string GetIndexName(int index)
		{
			var indexName = this.CommonIndices != null ? this.CommonIndices : ((EquationTemplate)this.type).ElementsInSet;

			if (this.verticalInfo != null)
			{
				string name = string.Empty;
				// The loop returns on the first valid array variable. Scalar variables only set
				// the name, so a later scalar overwrites an earlier one.
				foreach (var item in this.verticalInfo.Values)
				{
					if (item.model != null && item.varIndex != -1)
					{
						ref var variable = ref item.model.Variables.A[item.varIndex];
						var equationTemplate = (EquationTemplate)this.type;
						int arraySize = variable.ArraySize;
						// A vector variable shorter than the element count cannot name every
						// element, so all indices fall back to 1-based numbers.
						if (!variable.IsScalar && this.ElementSize > arraySize)
						{
							// Fallback names are 1-based. Index 0 becomes "1".
							return (index + 1).ToString(CultureInfo.InvariantCulture);
						}

						if (variable.IsScalar)
						{
							name = GetIndexNameForSubmodelOrPortFromVariableHandle(index, item);
						}
						else
						{
							if (indexName == null)
							{
								// For iterator equations over stream lists, names are only
								// meaningful when the variable size matches the expanded element
								// count and all vertical variables agree in size.
								if (this.HasIteratorInType && this.type.HasVariablesBasedOnStreamList)
								{
									int? solveVarDependentElementSize = this.solnEquationElements?.Count;
									if (solveVarDependentElementSize != variable.ArraySize || this.AreParticipatingVerticalVariablesOfDifferentSizes(variable))
									{
										return (index + 1).ToString(CultureInfo.InvariantCulture);
									}
								}

								// Indices beyond the variable's array become 1-based numbers
								// instead of throwing.
								return index < variable.ArraySize ? variable.GetElementComponentName(index, false) : (index + 1).ToString(CultureInfo.InvariantCulture);
							}

							if (equationTemplate.IsSetComplementaryUsed)
							{
								var elementNamesFromParameterValues = this.GetElementNamesFromParameterValues(item.model);
								return this.GetComplementarySetIndexName(index, ref variable, equationTemplate, elementNamesFromParameterValues);
							}

							return this.GetSetNotationIndexName(ref index, indexName, ref variable, equationTemplate, item.model);
						}
					}
				}

				return name;
			}

			return (index + 1).ToString(CultureInfo.InvariantCulture);
		}

		public string GetIndexNameForPseudoParameter(int index)
		{
			if (this.IsPseudoParamWithScalarVariable)
			{
				var reqPseudoIndex = "FluidType.CompList";
				// Only the first pseudo-attributed parameter is used, and only when it is not
				// indexed with '['. First() throws if there are none.
				var parameterNameWithPseudoAttribute = ((EquationTemplate)this.type).ParameterNamesWithPseudoAttribute.First().Key;
				if (parameterNameWithPseudoAttribute.IndexOf('[') == -1)
				{
					if (this.pseudoParameterInfo.TryGetValue(parameterNameWithPseudoAttribute, out var fluidTypeParameter))
					{
						var fluidType = fluidTypeParameter.FluidType;
						var arrayIndexType = FluidComponentsHelper.ParseArrayIndexType(reqPseudoIndex, out var _);
						var elementName = FluidComponentsHelper.GetFluidComponents(fluidType, arrayIndexType).Select(a => a.Name).ElementAtOrDefault(index);
						// Indices past the component list fall back to 1-based numbers.
						return elementName ?? (index + 1).ToString(CultureInfo.InvariantCulture);
					}
				}
			}

			return (index + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets the index for element name.
		/// </summary>
		/// <param name="arrayElementName">Name of the array element.</param>
		/// <returns>The index for an element name.</returns>
		internal int GetIndexForElementName(string arrayElementName)
		{
			// A purely numeric name is read as the 1-based fallback produced by GetIndexName and
			// converted back to 0-based. Example: "3" gives 2.
			if (int.TryParse(arrayElementName, out var arrayIndex))
			{
				return arrayIndex - 1;
			}

			if (this.verticalInfo != null)
			{
				var indexedVariableName = this.verticalInfo.FirstOrDefault().Value;
				var indexName = this.CommonIndices != null ? this.CommonIndices : ((EquationTemplate)this.type).ElementsInSet;
				if (indexedVariableName.model != null && indexedVariableName.varIndex != -1)
				{
					ref var variable = ref indexedVariableName.model.Variables.A[indexedVariableName.varIndex];
					if (variable.IsScalar)
					{
						switch (indexedVariableName.model.container)
						{
							case Submodel submodel:
								return ArraySupportSvc<ModelKernel>.GetArrayIndexBasedOnDisplayIndexName(ref submodel.Arr, arrayElementName);
							case Port port:
								return ArraySupportSvc<ModelKernel>.GetArrayIndexBasedOnDisplayIndexName(ref port.Arr, arrayElementName);
							default:
								return -1;
						}
					}

					if (indexName == null)
					{
						return variable.GetArrayIndexBasedOnDisplayIndexName(arrayElementName);
					}

					if (((EquationTemplate)this.type).IsSetComplementaryUsed)
					{
						// This rebuilds the list of elements not in the set, in array order, so
						// the position matches the index produced by GetComplementarySetIndexName.
						// Like that method, it skips the first or last element when those functions are used.
						List<string> list = new List<string>();
						var names = variable.GetElementComponentNames();
						if (names == null)
						{
							return -1;
						}

						// The cast to ICollection is needed for Count; it throws if the returned
						// names are not a collection.
						var equationTemplate = (EquationTemplate)this.type;
						var elementNamesFromParameterValues = this.GetElementNamesFromParameterValues(indexedVariableName.model);
						var rangeStartIndex = equationTemplate.FunctionsUsedInSet != null && equationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sFirst) ? 1 : 0;
						var rangeEndIndex = ((ICollection)names).Count - (equationTemplate.FunctionsUsedInSet != null && equationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sLast) ? 1 : 0);
						for (int i = rangeStartIndex; i < rangeEndIndex; i++)
						{
							ISimObject component = names[i];
							var elementName = component.Name;

							if (this.FindIndexOfElementInTheSet(elementName) == -1
								&& !elementNamesFromParameterValues.Contains(elementName, StringComparer.OrdinalIgnoreCase))
							{
								list.Add(elementName);
							}
						}

						// The result is -1 when the name is not among the complementary elements.
						return list.IndexOf(arrayElementName);
					}

					if (indexName != null)
					{
						return this.FindIndexOfElementInTheSet(arrayElementName);
					}
				}
			}

			if (this.IsPseudoParamWithScalarVariable)
			{
				return this.GetIndexForPseudoParameterElementName(arrayElementName);
			}

			return -1;
		}

		/// <summary>
		/// Gets the index for pseudo parameter element name.
		/// </summary>
		/// <param name="arrayElementName">Name of the array element.</param>
		/// <returns>The pseudo parameter element name.</returns>
		private int GetIndexForPseudoParameterElementName(string arrayElementName)
		{
			var reqPseudoIndex = "FluidType.CompList";
			var parameterNameWithPseudoAttribute = ((EquationTemplate)this.type).ParameterNamesWithPseudoAttribute.First().Key;
			if (parameterNameWithPseudoAttribute.IndexOf('[') == -1)
			{
				if (this.pseudoParameterInfo.TryGetValue(parameterNameWithPseudoAttribute, out var fluidTypeParameter))
				{
					var fluidType = fluidTypeParameter.FluidType;
					var arrayIndexType = FluidComponentsHelper.ParseArrayIndexType(reqPseudoIndex, out var _);
					return FluidComponentsHelper.GetFluidComponents(fluidType, arrayIndexType)
						.Select(a => a.Name)
						.ToList()
						.FindIndex(a => a.Equals(arrayElementName, StringComparison.OrdinalIgnoreCase));
				}
			}

			return -1;
		}

		/// <summary>
		/// Gets the index name for an equation with set notation.
		/// </summary>
		/// <param name="index">Index of the element.</param>
		/// <param name="elements">Elements in the Indexed Set.</param>
		/// <param name="variable">Provides details about the variable.</param>
		/// <param name="equationTemplate">Provides details about the equation.</param>
		/// <param name="parentModelKernel">It is the parent model kernel.</param>
		/// <returns>Returns the Array Element Name considering the model element name.</returns>
		private string GetSetNotationIndexName(ref int index, IReadOnlyList<string> elements, ref Variable variable, EquationTemplate equationTemplate, ModelKernel parentModelKernel)
		{
			if (equationTemplate.FunctionsUsedInSet != null)
			{
				// Function 0 reserves solver index 0 for the variable's first element, so the
				// remaining set indices shift down by one. Because index is passed by ref, the
				// caller also sees this shift.
				if (equationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
				{
					if (index == 0)
					{
						return variable.GetElementComponentNames().First().Name;
					}

					index--;
				}

				// Function 2 reserves the last element index, containerSize - 1, for the
				// variable's last element.
				if (equationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sLast) && index == this.containerSize - 1)
				{
					return variable.GetElementComponentNames().Last().Name;
				}
			}

			// elements[index] throws ArgumentOutOfRangeException when the shifted index lies
			// outside the set.
			return equationTemplate.ElementsInSet != null ? this.GetElementName(elements[index], parentModelKernel) : elements[index];
		}

		private string GetComplementarySetIndexName(int index, ref Variable variable, EquationTemplate equationTemplate, IList<string> elementNamesFromParameterValues)
		{
			// The range excludes the first element when function 0 is used and the last when
			// function 2 is used, matching GetSetNotationIndexName.
			var rangeStartIndex = 0;
			var rangeEndIndex = variable.ArraySize;

			if (equationTemplate.FunctionsUsedInSet != null)
			{
				if (equationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
				{
					rangeStartIndex++;
				}

				if (equationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sLast))
				{
					rangeEndIndex--;
				}
			}

			// This counts the elements that are in neither the set nor the parameter-value names.
			// The n-th such element, counted from 0, is the name for index n.
			var name = -1;
			for (int i = rangeStartIndex; i < rangeEndIndex; i++)
			{
				var item = variable.GetElementComponentName(i, false);

				if (!equationTemplate.ElementsInSet.Contains(item, StringComparer.OrdinalIgnoreCase)
					&& !elementNamesFromParameterValues.Contains(item, StringComparer.OrdinalIgnoreCase))
				{
					name++;
				}

				// Because name only changes when an element counts, a non-counting element that
				// follows the match does not return. The match is returned on the element that
				// made name equal index.
				if (name == index)
				{
					return item;
				}
			}

			// When fewer complementary elements exist than index + 1, the 1-based number is
			// returned.
			return (index + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Find all variables in the equation, rewrite this equation so that it
		/// doesn't reference any arrays, and create a new Equation to reference
		/// these variables as we.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="expansionTypes">The expansion types.</param>
		/// <param name="index">The index.</param>
		/// <param name="computedIndexes">The computed indexes.</param>
		/// <param name="fullComputedIndexes">if set to <c>true</c> [full computed indexes].</param>
		/// <param name="keyFor2DimensionExpansion">The key for2 dimension expansion.</param>
		/// <param name="valueFor2DimensionExpansion">The value for2 dimension expansion.</param>
		/// <returns> solution equation element</returns>
		private EquationElement AddSolnEquationElement(
			ISimulationInternal simulation,
			ExpansionType[] expansionTypes,
			int index,
			IList<(int index1, int index2)> computedIndexes = null,
			bool fullComputedIndexes = true,
			int? keyFor2DimensionExpansion = null,
			(long, int) valueFor2DimensionExpansion = default((long, int)))
		{
			// The primary index is the element's position in solnEquationElements.
			// Convert.ToUInt16 throws OverflowException once more than 65535 elements exist.
			var primaryIndex = Convert.ToUInt16(this.solnEquationElements.Count);
			var element = new EquationElement(this, primaryIndex) { VarIdsAndIndexes = new List<(long varId, int index)>(this.variableObjectIdMap.Count) };
			element.Residual = this.Residual;
			element.Derivative = this.Derivative;
			var tmpIndex = index;
			string commonIndexName = null;

			foreach (var kvp in this.variableObjectIdMap)
			{
				if (expansionTypes[kvp.Key] == ExpansionType.Common)
				{
					// A fixed element index applies only when the variable is mapped, meaning its
					// id is not -1; otherwise the element uses index 0.
					if (this.FixVariableIndex != null && this.FixVariableIndex.Exists(e => e.variableIndex == kvp.Key && kvp.Value != -1))
					{
						var index2 = this.FixVariableIndex.First(e => e.variableIndex == kvp.Key);
						element.VarIdsAndIndexes.Add((kvp.Value, index2.elementIndex));
					}
					else
					{
						element.VarIdsAndIndexes.Add((kvp.Value, 0));
					}
				}
				else
				{
					if (expansionTypes[kvp.Key] == ExpansionType.Vertical)
					{
						//copy vertically-expanded elements already in the nxt element
						if (kvp.Value < 0)
						{
							var priorIndex = element.VarIdsAndIndexes.Last().Item2;
							element.VarIdsAndIndexes.Add((kvp.Value, priorIndex));

							continue;
						}

						tmpIndex = this.AddVerticalSolnEquationElement(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, keyFor2DimensionExpansion, valueFor2DimensionExpansion, element, tmpIndex, kvp, ref commonIndexName);
						// A result of -1 means the vertical handler already appended the expanded
						// elements itself, so this partially filled element is returned without
						// being added to solnEquationElements.
						if (tmpIndex == -1)
						{
							return element;
						}
					}
					else
					{
						if (expansionTypes[kvp.Key] == ExpansionType.Horizontal && computedIndexes != null)
						{
							AddHorizontalSolnEquationElement(simulation, index, computedIndexes, fullComputedIndexes, element, kvp);
						}
					}
				}
			}

			this.solnEquationElements.Add(element);
			return element;
		}

		private int AddVerticalSolnEquationElement(ISimulationInternal simulation, ExpansionType[] expansionTypes, int index, IList<(int index1, int index2)> computedIndexes, bool fullComputedIndexes, int? keyFor2DimensionExpansion, (long, int) valueFor2DimensionExpansion, EquationElement element,
			int tmpIndex, KeyValuePair<int, long> kvp, ref string commonIndexName)
		{
			if (keyFor2DimensionExpansion.HasValue && keyFor2DimensionExpansion.Value == kvp.Key)
			{
				this.HandleAddVerticalSolnEquationElementFor2DimensionExpansion(simulation, element, kvp, valueFor2DimensionExpansion, ref commonIndexName);
			}
			else if (((ILmEquation)this.type).StartIteratorExpression.IsNullOrEmpty())
			{
				this.SetupVarIdsAndIndexesWithoutIterator(simulation, index, element, kvp, ref commonIndexName);
			}
			else
			{
				var varName = ((ILmEquation)this.type).SolnEquation.VariableMaps[kvp.Key];
				if (this.type.VariableIteratorExpressionCompiledCode.TryGetValue(varName, out var lmeArrayIndex))
				{
					// The iterator parameter is updated before the compiled index expression runs,
					// because that expression reads it through iteratorParamDictionary.
					this.iteratorParameter.RawUpdateInstanceValue(index);
					var iteratorIndexValue = lmeArrayIndex.Item2.Invoke(this.iteratorParamDictionary, index);
					if (simulation.PrimaryKeyVariableDictionary.TryGetValue(kvp.Value, out var aVarInfo))
					{
						return this.HandleAddVerticalSolnEquationElementForIteratorExpansionWithVariableFound(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, element, tmpIndex, kvp, varName, iteratorIndexValue, aVarInfo, ref commonIndexName);
					}

					return this.HandleAddVerticalSolnEquationElementForIteratorExpansionWithVariableNotFound(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, element, kvp, varName, iteratorIndexValue, tmpIndex);
				}

				return this.HandleAddVerticalSolnEquationElementForNoIteratorForVariable(simulation, tmpIndex, element, kvp, ref commonIndexName);
			}

			return tmpIndex;
		}

		/// <summary>
		/// Handles the add vertical soln equation element for2 dimension expansion.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="element">The element.</param>
		/// <param name="kvp">The KVP.</param>
		/// <param name="valueFor2DimensionExpansion">The value for2 dimension expansion.</param>
		/// <param name="commonIndexName">Name of the common index.</param>
		private void HandleAddVerticalSolnEquationElementFor2DimensionExpansion(ISimulationInternal simulation, EquationElement element, KeyValuePair<int, long> kvp, (long, int) valueFor2DimensionExpansion, ref string commonIndexName)
		{
			element.VarIdsAndIndexes.Add(valueFor2DimensionExpansion);
			if (this.type.HasVariablesBasedOnStreamList && simulation.PrimaryKeyVariableDictionary.TryGetValue(valueFor2DimensionExpansion.Item1, out var variableInfo))
			{
				ref var variable = ref ((ModelKernel)variableInfo.Item1).Variables.A[variableInfo.Item2];
				commonIndexName = variable.GetElementComponentName(valueFor2DimensionExpansion.Item2, false);

				// Entries added before this variable were built without the stream-list component
				// name. They are rewritten now that commonIndexName is known. Example: with
				// kvp.Key 2, entries 0 and 1 are updated.
				for (var i = 0; i < kvp.Key; i++)
				{
					var varId = element.VarIdsAndIndexes[i].Item1;
					UpdateIndexPartOfSolnElementVarIdsAndIndexes(simulation, element, commonIndexName, i, varId);
				}
			}
		}

		/// <summary>
		/// Handles the add vertical soln equation element for no iterator no moving header variable.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="tmpIndex">Index of the temporary.</param>
		/// <param name="element">The element.</param>
		/// <param name="kvp">The KVP.</param>
		/// <param name="commonIndexName">Name of the common index.</param>
		/// <returns>Returns the solution equation element index.</returns>
		private int HandleAddVerticalSolnEquationElementForNoIteratorForVariable(ISimulationInternal simulation, int tmpIndex, EquationElement element, KeyValuePair<int, long> kvp, ref string commonIndexName)
		{
			// A fixed element index for this variable overrides the running expansion index.
			if (this.FixVariableIndex != null && this.FixVariableIndex.Exists(e => e.variableIndex == kvp.Key))
			{
				var index = this.FixVariableIndex.First(e => e.variableIndex == kvp.Key);
				this.SetupVarIdsAndIndexesWithoutIterator(simulation, index.elementIndex, element, kvp, ref commonIndexName);
				return tmpIndex;
			}

			this.SetupVarIdsAndIndexesWithoutIterator(simulation, tmpIndex, element, kvp, ref commonIndexName);
			return tmpIndex;
		}

		/// <summary>
		/// Handles the add vertical soln equation element for iterator expansion with variable found.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="expansionTypes">The expansion types.</param>
		/// <param name="index">Index of the.</param>
		/// <param name="computedIndexes">The computed indexes.</param>
		/// <param name="fullComputedIndexes">if set to <c>true</c> [full computed indexes].</param>
		/// <param name="element">The element.</param>
		/// <param name="tmpIndex">Index of the temporary.</param>
		/// <param name="kvp">The KVP.</param>
		/// <param name="varName">Name of the variable.</param>
		/// <param name="iteratorIndexValue">The iterator index value.</param>
		/// <param name="aVarInfo">A variable information.</param>
		/// <param name="commonIndexName">Name of the common index.</param>
		/// <returns>Returns the solution equation element index.</returns>
		private int HandleAddVerticalSolnEquationElementForIteratorExpansionWithVariableFound(ISimulationInternal simulation, ExpansionType[] expansionTypes, int index, IList<(int index1, int index2)> computedIndexes, bool fullComputedIndexes, EquationElement element, int tmpIndex, KeyValuePair<int, long> kvp, string varName, int iteratorIndexValue, (ISimObject, int) aVarInfo, ref string commonIndexName)
		{
			var modelKernel = (ModelKernel)aVarInfo.Item1;
			if (modelKernel.Variables.A[aVarInfo.Item2].IsScalar)
			{
				switch (modelKernel.container)
				{
					case Submodel submodel:
						// The iterator value is 1-based, so element 3 of the submodel array is
						// Element[2]. A value of 0 or above the array size throws
						// IndexOutOfRangeException.
						modelKernel = submodel.Arr.Element[iteratorIndexValue - 1];
						break;
					default:
						// Any container that is not a Submodel is assumed to be a Port; any other
						// type throws InvalidCastException.
						modelKernel = ((Port)modelKernel.container).Arr.Element[iteratorIndexValue - 1];
						break;
				}

				element.VarIdsAndIndexes.Add((modelKernel.Variables.A[aVarInfo.Item2].ObjectId, 0));
			}
			else
			{
				if (IterateOverArrayOfSubmodels(varName, modelKernel.container))
				{
					return this.HandleAddVerticalSolnEquationElementForIteratorArrayOfSubmodels(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, element, kvp, varName, iteratorIndexValue, modelKernel, aVarInfo);
				}

				// The iterator value is 1-based and the stored element index is 0-based.
				element.VarIdsAndIndexes.Add((kvp.Value, iteratorIndexValue - 1));
			}

			return tmpIndex;
		}

		/// <summary>
		/// Handles the add vertical soln equation element for iterator array of submodels.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="expansionTypes">The expansion types.</param>
		/// <param name="index">The index.</param>
		/// <param name="computedIndexes">The computed indexes.</param>
		/// <param name="fullComputedIndexes">if set to <c>true</c> [full computed indexes].</param>
		/// <param name="element">The element.</param>
		/// <param name="kvp">The key value pair.</param>
		/// <param name="varName">Name of the variable.</param>
		/// <param name="iteratorIndexValue">The iterator index value.</param>
		/// <param name="parentModelKernel">It is the parent model kernel.</param>
		/// <param name="aVarInfo">A variable information.</param>
		/// <returns>Returns -1.</returns>
		private int HandleAddVerticalSolnEquationElementForIteratorArrayOfSubmodels(ISimulationInternal simulation, ExpansionType[] expansionTypes, int index, IList<(int index1, int index2)> computedIndexes, bool fullComputedIndexes, EquationElement element, KeyValuePair<int, long> kvp, string varName, int iteratorIndexValue, ModelKernel parentModelKernel, (ISimObject, int) aVarInfo)
		{
			var modelContainer = parentModelKernel.container;
			switch (modelContainer)
			{
				case Submodel submodel1:
					parentModelKernel = submodel1.Arr.Element[iteratorIndexValue - 1];
					// Each element of the indexed submodel or port contributes one element per
					// entry of the variable's array. With a fixed variable index, exactly one
					// element is added. Each recursive call appends its own element to
					// solnEquationElements.
					break;
				default:
					parentModelKernel = ((Port)modelContainer).Arr.Element[iteratorIndexValue - 1];
					break;
			}

			if (this.FixVariableIndex != null && this.FixVariableIndex.Exists(a => a.variableIndex == kvp.Key))
			{
				var indexTofix = this.FixVariableIndex.First(a => a.variableIndex == kvp.Key).elementIndex;
				this.AddSolnEquationElement(
					simulation,
					expansionTypes,
					index,
					computedIndexes,
					fullComputedIndexes,
					kvp.Key,
					(parentModelKernel.Variables.A[aVarInfo.Item2].ObjectId, (int)indexTofix));
			}
			else
			{
				var varSize = parentModelKernel.Variables.A[aVarInfo.Item2].ArraySize;
				for (var i = 0; i < varSize; i++)
				{
					this.AddSolnEquationElement(
						simulation,
						expansionTypes,
						index,
						computedIndexes,
						fullComputedIndexes,
						kvp.Key,
						(parentModelKernel.Variables.A[aVarInfo.Item2].ObjectId, i));
				}
			}

			// Returning -1 tells AddSolnEquationElement to abandon the element it was building.
			// The recursive calls above have already added the real elements, so the caller must
			// not add this one as well.
			return -1;
		}

		/// <summary>
		/// Handles the add vertical soln equation element for iterator expansion with variable not found.
		/// </summary>
		/// <param name="simulation">The simulation.</param>
		/// <param name="expansionTypes">The expansion types.</param>
		/// <param name="index">The index.</param>
		/// <param name="computedIndexes">The computed indexes.</param>
		/// <param name="fullComputedIndexes">if set to <c>true</c> [full computed indexes].</param>
		/// <param name="element">The element.</param>
		/// <param name="kvp">The key value pair.</param>
		/// <param name="varName">Name of the variable.</param>
		/// <param name="iteratorIndexValue">The iterator index value.</param>
		/// <param name="tmpIndex">Index of the temporary.</param>
		/// <returns>Returns the solution equation element index.</returns>
		private int HandleAddVerticalSolnEquationElementForIteratorExpansionWithVariableNotFound(ISimulationInternal simulation, ExpansionType[] expansionTypes, int index, IList<(int index1, int index2)> computedIndexes, bool fullComputedIndexes, EquationElement element, KeyValuePair<int, long> kvp, string varName, int iteratorIndexValue, int tmpIndex)
		{
			((ISimObject)simulation).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(kvp.Value, out var src);
			this.GetModelKernelsAndSize(src, out var modelKernels, out var modelArraySize);
			var variablesWithIterator = this.type.VariablesWithIterator[varName];
			var indexOfIterm = varName.LastIndexOf('.');
			var indexOfIter = varName.LastIndexOf("[" + variablesWithIterator + "]", StringComparison.CurrentCulture);
			// When the last '.' lies after the bracketed iterator, the iterator indexes the
			// submodel array rather than the variable. Example: "S[i].X" has '.' at 4 and "[i]" at
			// 1. If the iterator text is not found, indexOfIter is -1, so any dotted name takes
			// this branch.
			if (indexOfIterm > indexOfIter)
			{
				return this.HandleArrayOfSubmodelIndexed(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, element, kvp, varName, iteratorIndexValue, tmpIndex, modelKernels, modelArraySize, indexOfIterm);
			}

			return this.HandleModelArrayVariable(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, element, kvp, varName, tmpIndex, modelKernels, modelArraySize, indexOfIterm, indexOfIter);
		}

		/// <summary>
		/// Gets the model kernels and their size.
		/// </summary>
		/// <param name="submodel">The model.</param>
		/// <param name="modelKernels">The model kernels.</param>
		/// <param name="modelArraySize">The model array size.</param>
		private void GetModelKernelsAndSize(object submodel, out ModelKernel[] modelKernels, out int modelArraySize)
		{
			// Any other type leaves null kernels and size 0.
			modelKernels = null;
			modelArraySize = 0;
			switch (submodel)
			{
				case Submodel submodel1:
					modelKernels = submodel1.Arr.Element;
					modelArraySize = submodel1.ArraySize();
					break;
				case Port port:
					modelKernels = port.Arr.Element;
					modelArraySize = port.ArraySize();
					break;
			}
		}

		/// <summary>
		/// Resets the error attributes. Called when an equation is added or switched and
		/// equation related attributes gets changed.
		/// </summary>
		private void ClearErrors()
		{
			if (this.solnEquationElements != null)
			{
				if (this.HasSolverError)
				{
					// The counter is forced to 1, so a single "false" report clears the error and
					// notifies the owner once, whatever the count was.
					this.childrenWithSolverErrors = 1;
					ErrorHelper.ChildSolverErrorChanged(false, ref this.childrenWithSolverErrors, this.owner);
				}

				if (this.HasSpecificationError)
				{
					this.childrenWithSpecificationErrors = 1;
					ErrorHelper.ChildSpecificationErrorChanged(false, ref this.childrenWithSpecificationErrors, this.owner);
				}

				if (this.HasParserError)
				{
					this.childrenWithParserErrors = 1;
					ErrorHelper.ChildParserErrorChanged(false, ref this.childrenWithParserErrors, this.owner);
				}

				if (this.HasStaleError)
				{
					this.childrenWithStaleErrors = 1;
					ErrorHelper.ChildStaleErrorChanged(false, ref this.childrenWithStaleErrors, this.owner);
				}
				// ClearError can be called after disconnecting the desired variables, hence handling missing variables.
				this.ResetMissingVariables();
			}
			else if (this.EquationErrorType != ErrorType.None)
			{
				// An equation without expanded elements has no children to clear, so its own
				// solved state is reset directly.
				this.RaiseSolvedStateChangeEvent(ErrorType.None);
			}
		}

		private bool NoChangeInSolvedStatus(ErrorType solvedStatus, string message)
		{
			// The message is compared ordinally, so a change in case alone counts as a change.
			if (this.EquationErrorType == solvedStatus && string.Equals(message, this.ErrorMessage, StringComparison.Ordinal))
			{
				return true;
			}

			return false;
		}
	}
}
