namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Ixvoto.Utilities;
	using NextGenServices.Contract.ISimSessionService.Messages;
	using SimCentral.Server.SimulationBuilding.Engineering.Models;
	using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
	using SimCentral.Server.SimulationBuilding.Interfaces;
	using SimCentral.Server.Shared;
	using SimCentral.Server.Solver.Interfaces;

	public static class VariableLoadMethods
	{
		/// <summary>
		/// this method loads the Min Value from RRtoSC for the variable instance.  
		/// It is set up this way so that strings applied to MinimumValue, MinValue, and ServerMinValue that are not double 
		///     will be handled.
		/// It currently applies to all variables.
		/// NOTE:  Even though each model ensures that Min < Max for each of its variables, a user can change the
		///     order of Min and Max.  The logic below does not check for or change an instance where the 
		///     conditions for max and min would be reversed.  This could be a problem.
		/// </summary>
		/// <param name="vi">variable instance</param>
		/// <param name="msg">new value coming in</param>
		public static void	LoadMinValue(					this IVariableInstance	vi, string msg)
		{
			// Two marker strings toggle default tracking. Any other text must parse as an
			// invariant-culture double, otherwise Double.Parse throws FormatException, or
			// ArgumentNullException for null.
			if(msg == "Track_Default")
			{
				// Tracking the default means the stored minimum is not used; stopping tracking
				// makes it used again.
				vi.VariableState.MinUseTheValue	= false;
			}
			else if (msg == "Stop_Tracking_Default")
			{
				vi.VariableState.MinUseTheValue	= true;
			}
			else
			{
				vi.MinValue	= Double.Parse(msg, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// this method loads the Max Value from RRtoSC for the variable instance.  
		/// It is set up this way so that strings applied to MaximumValue, MaxValue, and ServerMaxValue that are not double 
		///     will be handled.
		/// It currently applies to all variables.
		/// </summary>
		/// <param name="vi">variable instance</param>
		/// <param name="msg">new value coming in</param>
		public static void	LoadMaxValue(					this IVariableInstance	vi, string msg)
		{
			// Uses the same marker strings as LoadMinValue. Min and max are set separately, so
			// nothing here keeps min below max.
			if (msg == "Track_Default")
			{
				vi.VariableState.MaxUseTheValue = false;
			}
			else if (msg == "Stop_Tracking_Default")
			{
				vi.VariableState.MaxUseTheValue = true;
			}
			else
			{
				vi.MaxValue = Double.Parse(msg, CultureInfo.InvariantCulture);
			}
		}

		public static int LoadBooleans(IVariableInstance variable, Dictionary<string, bool> dictionary)
		{
			int	nLoadedCount	= 0;

			if (dictionary != null)
			{
				// Keys that are not recognized are ignored and not counted, so the return value
				// can be smaller than the dictionary's count.
				foreach (string item in dictionary.Keys)
				{
					bool valueToSet = dictionary[item];

					switch (item)
					{
						case "Fixed":
							LoadBooleanForFixed(variable, valueToSet);
							nLoadedCount++;
							break;
						case "IsSetByUser":
								variable.IsSetByUser = valueToSet;
							nLoadedCount++;
							break;
						case "IsChangeRequired":
							variable.IsChangeRequired = valueToSet;
							nLoadedCount++;
							break;
						case "IsFavorite":
							variable.IsFavorite = valueToSet;
							nLoadedCount++;
							break;
					}
				}
			}

			return nLoadedCount;
		}

		public static void LoadBooleanForFixed(IVariableInstance variable, bool value)
		{
			variable.IsSpecified = value;
			// Integration of the top object is stopped every time Fixed is loaded, whether the
			// value is true or false.
			variable.StopIntegratingTopObject();

			// Vectors and matrices also push the Fixed value to each subvariable. Scalars or a
			// null data list skip this step.
			if (variable.VariableDataList != null && !variable.IsScalar)
			{
				//Kindof a hack.  If variable is a vector or matrix and we're loading in value 
				//to "Fixed", the subvariables need to get loaded too.  See Jira [GR-5831].
				foreach (IVariableData data in variable.VariableDataList)
				{
					VariableData.LoadBooleanForFixed(data, value);
				}
			}
		}
		
		public static int LoadDoubles(IVariableInstance variable, Dictionary<string, double> dictionary)
		{
			int	nLoadedCount		= 0;

			if (dictionary != null)
			{
				foreach (string item in dictionary.Keys)
				{
					double	valueToSet	= dictionary[item];

					switch (item)
					{
						case "Value":
							LoadDoubleValue(variable, valueToSet);
							nLoadedCount++;
							break;
						case "DefaultValue":
							variable.DefaultValue	= valueToSet;
							nLoadedCount++;
							break;
						case "MinValue":
							variable.MinValue = valueToSet;
							nLoadedCount++;
							break;
						case "MaxValue":
							variable.MaxValue = valueToSet;
							nLoadedCount++;
							break;
					}
				}
			}

			return nLoadedCount;
		}

		public static void LoadDoubleValue(IVariableInstance variable, double value)
		{
			// always set the value first - it can be changed by special logic to follow
			variable.Value		= value;

			// If simulation is running in Liveconfige mode and variable is from solver and
			// variable is a derivative, hit the solver directly - it will not be checked otherwise.

			ResetDerivativeFlag(variable);

			// If model is still in library namespace, don't perform following logic.
			if (!variable.IsTopObjectLibraryNameSpace)
			{
				// subvariables only - if a running dynamic simulation has its solver insufficiency checks disabled,
				// this variable becomes a solver varible, even if it wasn't defined as such. 
				SetIsModifiedWhenSolveSufficiencyModeOff(variable[0]);

				// for Offline simulations, the value has changed - mark the variable.  
				if (!variable.UsingValue && Math.Abs(variable.Value - variable.DefaultValue) > 1e-30)
				{
					variable.UsingValue = true;
				}
			}
		}

		/// <summary>
		/// This method is for the specific case of a value w/ its initial condition varible.  Because the change to
		/// the IC is set up before the "real" variable gets the value, the derivative flag gets reset to false.
		/// Handling for this Boolean is set up here and not in ResetDerivative because that is a much used utility 
		/// method and the derivative flag should not generally be reset. It is set up to allow future extension.
		/// For more info, see Jira [GR-6789].
		/// </summary>
		public static void ResetDerivativeFlag(IVariableInstance variable)
		{
			// The cast assumes every VariableState also implements IVariableStateInternal; any
			// other implementation throws InvalidCastException here.
			var varState = ((IVariableStateInternal)variable.VariableState);
			Simulation sim = varState.Simulation;

			// the first test handles variables loaded when the simulation is not defined (-1), the second and third 
			// tests for simulation existence handle switchables (such as PresMech, which can be loaded without an explicit
			// simulation having been defined in RRtoSC).

            // second test is handling the case of the sim being null.
            // third is the case of the sim not being null, but sim.Time.SolverVariable isn't null,
            //  and we're not a switchable
            if (sim == null || variable.SolverVariable == sim.Time.SolverVariable)
			{
				return;
			}

			// Currently, this flag is always set to True, because a dynamic simulation's derivatives are never
			// solved on sufficiency.  In the event that this changes, this logic will produce something that
			// follows "common sense" in where this flag will be reset and some testing will have to be done to 
			// make sure the model is correct, particularly in the case of non-composition form simulations
			// (and therefore non-"integratable" equations) like tabulation.  
			if (sim.CurrentSimulationMode != SimulationMode.Dynamics)
			{
				return;
			}

			// Both the analyzer results and the system solver must exist, since each solvable
			// block's solver is looked up by block id.
			if (sim.SolnSimulation.AnalyzerResults != null && sim.SolnSimulation.SystemSolver != null)
			{
				foreach (var block in sim.SolnSimulation.AnalyzerResults.Solvable)

				{
					// Only EquationSolver and Solver1X1 expose ReuseJacobian; a solver of any
					// other type, or a null from GetSolver, is skipped.
					var solver = sim.SolnSimulation.SystemSolver.GetSolver(block.Id);
					// if the solver type was of the EquationSolver type, it uses the EquationSolver namespace
					// and has a ReuseJacobian flag
					var eqSolver = solver as SolutionEngine.Solvers.EquationSolver;
					if (eqSolver != null)
					{
						// Turning off reuse makes the next solve rebuild the Jacobian instead of
						// reusing one that may no longer match the new value.
						eqSolver.ReuseJacobian = false;
					}
					// if the solver type was of Solver1X1 type, it uses the Solvers namespace
					// and has a ReuseJacobian flag
					else
					{
						var soln1X1 = solver as SolutionEngine.Solvers.Solver1X1 ;
						if (soln1X1 != null)
						{
							soln1X1.ReuseJacobian = false;
						}
					}
				} 
			}

			
		}

		public static int LoadStrings(IVariableInstance variable, Dictionary<string, string> dictionary)
		{
			int					nLoadedCount	= 0;
			string				stringValue;

			if (dictionary == null)
			{
				return nLoadedCount;
			}

			if (dictionary.TryGetValue("Precision", out stringValue))
			{
				variable.Precision	= stringValue;
				nLoadedCount++;
			}

			if (dictionary.TryGetValue("Dimension", out stringValue))
			{
				variable.Dimension = stringValue;
				nLoadedCount++;
			}

			nLoadedCount += LoadStringsForViewProperties(variable, dictionary);
			nLoadedCount += LoadOverrideDefaultValuesStrings(variable, dictionary);
			nLoadedCount += LoadFluidTypeLinkVariableStrings(variable, dictionary);
			nLoadedCount += LoadOverrideValuesStrings(variable, dictionary);
			// Min, max and display units from the string dictionary go through marker handling, so
			// a text key that does not parse as a number throws here.
			nLoadedCount += LoadSwitchableValuesForMinMax(variable, dictionary);
			nLoadedCount += LoadSwitchableValuesForUnitsOfMeasure(variable, dictionary);

			return nLoadedCount;
		}


		public static int LoadSwitchableValuesForMinMax(    IVariableInstance   variable
		                                                  , Dictionary<string
		                                                  , string>             dictionary)
		{
			int tempLoadedCount = 0;
			if (dictionary == null || variable == null)
			{
				return tempLoadedCount;
			}
			foreach (KeyValuePair<string, string> pair in dictionary)
			{
				var name = pair.Key;
				var value = pair.Value;
				if (name == "MaximumValue")   
				{
					LoadMaxValue(variable, value);
					tempLoadedCount++;
				}
				else if (name == "MinimumValue")
				{
					LoadMinValue(variable, value);
					tempLoadedCount++;
				}
			}

			return tempLoadedCount;
		}

		/// <summary>
		/// Loads the switchable UnitOfMeasure of a variable.  UnitsOfMeasure is designated ServerDisplayUnits, because it is content 
		/// translated within RRtoSC and because it is the situation that occurs if a user is working offline.
		/// </summary>
		/// <param name="variable">the model's variable</param>
		/// <param name="dictionary">new values - coming in</param>
		/// <returns>the number of loaded values</returns>
		public static int LoadSwitchableValuesForUnitsOfMeasure(IVariableInstance variable, Dictionary<string, string> dictionary)
		{
			int tempLoadedCount = 0;
			if (dictionary == null || variable == null)
			{
				return tempLoadedCount;
			}
			foreach (KeyValuePair<string, string> pair in dictionary)
			{
				var msg = pair.Value;
				var name = pair.Key;
				if (name == "ServerDisplayUnits")
				{
					if (msg == "Track_Default")
					{
						variable.UnitsOfMeasure.UseTheValue = false;
					}
					else if (msg == "Stop_Tracking_Default")
					{
						variable.UnitsOfMeasure.UseTheValue = true;
					}
					else
					{
						// Marker strings only change tracking. Only a real unit string changes
						// DisplayUnits and the references on the diagram.
						variable.DisplayUnits = msg;
						UpdateVariableRefDisplayUnit(variable);
					}
					// The count goes up for marker strings as well as for unit strings.
					tempLoadedCount++;
				}
			}

			return tempLoadedCount;
		}
		internal static void UpdateVariableRefDisplayUnit(IVariableInstance variable)
		{
			// This assumes Owner is a ModelBase; a different owner type throws
			// InvalidCastException.
			var owner = (ModelBase)variable.Owner;
			string flattenedName = variable.FlattenName();

			foreach (var item in owner.GraphicalObjectsDictionary.Values)
			{
				if (item.ItemType ==  SimObject.ItemTypes.VariableReference)
				{
					// References are matched by flattened name, so every reference to this
					// variable on the owner's diagram gets the new unit.
					if (item.GetSValue("Name") == flattenedName)
						((Graphical.VariableReference)item).VarRefDisplayUnit = variable.DisplayUnits;

				}
			}
		}

		private static int LoadStringsForViewProperties(IVariableInstance instance, Dictionary<string, string> dictionary)
		{
			int					nLoadedCount			= 0;
			string				varTypeStatusToolTip;

			if (dictionary.TryGetValue("VarTypeStatusToolTip", out varTypeStatusToolTip))
			{
				instance.VarTypeStatusToolTip		= varTypeStatusToolTip;
				nLoadedCount++;
			}

			return nLoadedCount;
		}

		
		internal static int LoadOverrideDefaultValuesStrings(IVariableInstance variable, Dictionary<string, string> dictionary)
		{
			int nLoadedCount = 0;
			string stringValue;

			if (dictionary.TryGetValue("DefaultValue", out stringValue))
			{
				// An empty or whitespace DefaultValue resets to the internal default. A non-empty
				// string is counted but not applied here.
				if (String.IsNullOrWhiteSpace(stringValue))
				{
					// this call must remain directly after the value is set for legacy sites.
					variable.SetInternalDefaultValue();
				}

				nLoadedCount++;
			}

			return nLoadedCount;
		}

		private static int LoadFluidTypeLinkVariableStrings(IVariableInstance variable, Dictionary<string, string> dictionary)
		{
			int nLoadedCount = 0;
			string stringValue;

			if (dictionary.TryGetValue("FluidTypeLinkVariable", out stringValue))
			{
				// This is the reverse of the Value case: a non-empty link triggers
				// SetInternalValue.
				if (!String.IsNullOrWhiteSpace(stringValue))
				{
					variable.SetInternalValue();
				}

				nLoadedCount++;
			}
			return nLoadedCount;
		}

		internal static int LoadOverrideValuesStrings(IVariableInstance variable, Dictionary<string, string> dictionary)
		{
			int nLoadedCount = 0;
			string stringValue;

			if (dictionary.TryGetValue("Value", out stringValue))
			{
				// An empty Value string falls back to the internal value; a non-empty string is
				// counted only.
				if (String.IsNullOrWhiteSpace(stringValue))
				{
					// this call must remain directly after the value is set for legacy sites.
					variable.SetInternalValue();
				}

				nLoadedCount++;
			}

			return nLoadedCount;
		}

		/// <summary>
		/// sets the variable metadata modified flag when the solver is not resolving at startup.
		/// </summary>
		/// <param name="variable">The variable that was modified.</param>
		internal static void SetIsModifiedWhenSolveSufficiencyModeOff(IVariableData variable)
		{
			var sim = variable.Owner.TopObject as ISimulation;
			// The variable is flagged only in a non-Dynamics session with solve on sufficiency
			// disabled; in every other case this does nothing.
			if (sim != null
				&& sim.CurrentSimulationMode != NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics 
				&& sim.IsSolveOnSufficiencyDisabled)
			{
				variable.IsModifiedWhenSolveSufficiencyModeOff = true;
				if (sim.SolnSimulation.AnalyzerResults != null)
				{
					// The check on AnalyzerResults protects UpdateDependentVars, which
					// dereferences it without checking.
					UpdateDependentVars(new[] { variable.SolverVariable }, sim);
				}
			}
		}

		/// <summary>
		/// This method resets the solved status of all variables suspected of being out of date with their inputs.
		///
		/// This method identifies all of the blocks whose assigned variables are dependent on the inout variables
		/// Everything in those groupings is suspect.
		/// </summary>
		public static int UpdateDependentVars(IList<ISolnVariable>	theSolnVars, ISimulation sim)
		{
			if (CollectionUtilities.IsNullOrEmpty(theSolnVars))
				return 0;

			if (sim == null)
			{
				return 0;
			}

			// This reads AnalyzerResults without a null check;
			// SetIsModifiedWhenSolveSufficiencyModeOff checks it before calling, so other callers
			// must do the same.
			if (sim.SolnSimulation.AnalyzerResults.Solvable.Count == 0)
			{
				return 0;
			}

			int nUnsolvedVars = 0;

			List<int> varsIndex = theSolnVars.Select(v => v.Index).ToList();

			// Dependent blocks are found from the solver indices of the changed variables. For
			// example, one changed variable can mark several downstream blocks as unsolved.
			IReadOnlyList<int> blocksIndex = sim.SolnSimulation.AnalyzerResults.Solvable.GetDependentBlocksFromVariables(varsIndex);

			foreach (var index in blocksIndex)
			{
				// Each dependent block is reset before its assigned variables are collected, so
				// the block status and the variable status stay in step.
				sim.SolnSimulation.AnalyzerResults.Solvable[index].ResetStatus(false);
			}

			var assignedVars = sim.SolnSimulation.AnalyzerResults.Solvable.GetAssignedVariablesFromBlocks(blocksIndex);

			foreach (var j in assignedVars)
			{
				ISolnVariable solnVar = sim.SolnSimulation.SolutionVariables.GetVariableFromFlattenedIndex(j);
				if(solnVar != null)
				    if(solnVar.SolvedStatus != SolvedStatusReason.NotSolved)
				    {
				        nUnsolvedVars++;
				        solnVar.SetSolvedStatus(SolvedStatusReason.NotSolved, "This variable is not solved.");
					}
			}
			return nUnsolvedVars;
		}
	}
}
