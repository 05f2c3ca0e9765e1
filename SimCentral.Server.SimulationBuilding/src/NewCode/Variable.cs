/*
 * Holds one simulation variable as a mutable struct whose element data lives in its own Arr until
 * a shared VariableState is attached, after which most members read the state instead. Model
 * kernels keep these structs in arrays, and callers work on them by ref. Initialize registers each
 * one under a fresh object id in the simulation's PrimaryKeyVariableDictionary, which the
 * connected-group code uses to reach other variables. Value, specification, default and resize
 * work is delegated to VariableSvc. Type and dimension changes finish by updating dependents such
 * as the merged specification, referencing equations and event handlers, then bump Revision.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;

using Ixvoto.Utilities;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Interfaces;
using Declaration = SimCentral.Server.LibraryManagement.Interfaces.IVariable;
using PropagationReason = SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport.PropagationReason;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Groups;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;

using SolvedStatusReason = SimCentral.Server.Solver.Interfaces.SolvedStatusReason;

namespace NewCode
{
	[System.Serializable]
	[DebuggerDisplay("{Name} Variable")]
	public partial struct Variable
	{
		/// <summary>
		/// Element data and index information used while no VariableState is attached. The State
		/// setter nulls Element, and from then on element reads go to State.Arr instead.
		/// </summary>
		public ArraySupport<VariableData> Arr;
		
		/// <summary>
		/// Element data for fluid components that are no longer in the current fluid type, keyed by
		/// component name with ordinal comparison. UpdateExcludedComponentCache fills it, and
		/// RefreshExcludedComponentCache drops names that have left the fluid type.
		/// </summary>
		public Dictionary<string, VariableData> ExcludedArrayElement;
		
		/// <summary>
		/// ArraySize returns this for scalar variables, so callers can tell a scalar apart from an
		/// array with zero elements.
		/// </summary>
		public const Int32 ArraySizeValueForScalar = -1;
		
		/// <summary>
		/// Shared state. When non-null it takes precedence for element data, min/max bounds,
		/// override flags, revision and the connected group.
		/// </summary>
		private VariableState state;
		
		/// <summary>
		/// Local revision, used only while state is null. Revision adds the type's revision on top
		/// of it.
		/// </summary>
		private int revision;
		
		private long objectId;
		
		/// <summary>
		/// Set of (object id, type-link flag) pairs, created on first read.
		/// RemoveVariableFromConnectionRef drops every pair for an id, whatever its flag.
		/// </summary>
		private HashSet<(long varObjId, bool isTypeLink)> connectedVariablesRef;
		
		/// <summary>
		/// Bit flags packed into one byte. Each property below sets its bit with OR and clears it
		/// with AND-NOT, so the other bits are untouched.
		/// </summary>
		[Flags]
		public enum VariableEnumFlags : byte
		{
			IsMinSetByUser = 1 << 0,
			IsMaxSetByUser = 1 << 1,
			IsFavoriteOverridden = 1 << 2,
			IsUomSetByUser = 1 << 3,
			IsTrackingGlobal = 1 << 4,
			IsTrackingGlobalOff = 1 << 5,
			SkipTrackDefault = 1 << 6,
		}
		
		/// <summary>
		/// Backing bits for the flag properties. The min, max and tracking-global-off bits are only
		/// consulted while state is null.
		/// </summary>
		private VariableEnumFlags variableEnumFlags;
		
		/// <summary>
		/// User minimum. MinValue returns it only while state is null and the IsMinSetByUser bit is
		/// on; otherwise it returns MinDefault.
		/// </summary>
		private double minValue;
		
		private double maxValue;
		
		private IVariable lmVariableType;
		
		private Dictionary<string, HashSet<long>> referencedByEquation;
		
		/// <summary>
		/// Direct specification overrides per array index, with 0 for scalars. An entry whose three
		/// modes are all false is removed, so a null or empty dictionary means there is no direct
		/// override anywhere.
		/// </summary>
		private Dictionary<int, Specifications> isSpecifiedOverriddenDirectly;
		
		private double minDefault;
		
		private double maxDefault;
		
		private string displayUnits;
		
		private string defaultUnit;
		
		private int variableIndex;
		
		#region Necessary Methods

		/// <summary>
		/// Declaration is an alias for this property, and most type-derived getters below read
		/// through it.
		/// </summary>
		public IVariable LmVariableType
		{
			readonly get
			{
				return this.lmVariableType;
			}
			set
			{
				this.lmVariableType = value;
			}
		}

		public Dictionary<string, HashSet<long>> ReferencedByEquation
		{
			readonly get
			{
				return this.referencedByEquation;
			}

			private set
			{
				this.referencedByEquation = value;
			}
		}

		/// <summary>
		/// Records that an equation references this variable under the given name. The map is
		/// created on first use, and the set ignores a repeated id for the same name.
		/// UpdateRelatedEquation walks this map.
		/// </summary>
		public void AddReferencedByEquation(string varName, long equationObjectId)
		{
			if (ReferencedByEquation == null)
			{
				ReferencedByEquation = new Dictionary<string, HashSet<long>>();
			}
			if (ReferencedByEquation.TryGetValue(varName, out var varNameDictionary))
			{
				varNameDictionary.Add(equationObjectId);
				return;
			}
			ReferencedByEquation.Add(varName, new HashSet<long> { equationObjectId });
		}
		
		/// <summary>
		/// Removes the equation id under that name. An unknown name is ignored, and the name key
		/// stays even when its set becomes empty.
		/// </summary>
		public readonly void RemoveReferencedByEquation(string varName, long equationObjectId)
		{
			if (ReferencedByEquation != null && ReferencedByEquation.TryGetValue(varName, out var varNameDictionary))
			{
				varNameDictionary.Remove(equationObjectId);
			}
		}
		
		/// <summary>
		/// Must run before the variable is looked up by object id. It takes the next id from the
		/// simulation's counter and registers (parentModelKernel, index), so connected-group code
		/// can reach this struct by ref through the model's Variables array.
		/// </summary>
		public static void Initialize(ref Variable v, ISimulation sim, short index, ModelKernel parentModelKernel)
		{
			if (Common.FlagCountInstances)
			{
				Common.GVariableCount++;
			}
			v.objectId = sim.GetNextObjectCount();
			v.Index = index;
			((ISimulationInternal)sim).PrimaryKeyVariableDictionary[v.ObjectId] = (parentModelKernel, index);
		}

		/// <summary>
		/// This and the element-level properties after it read State.Arr.Element when that exists
		/// and Arr.Element otherwise. The result is true if any element is freeable, and false for
		/// a null or empty array.
		/// </summary>
		public readonly bool Freeable
		{
			get
			{
				var dataArray = Arr.Element;
				if (State?.Arr.Element != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray != null && dataArray.Any())
				{
					return dataArray.Any(a => a.Freeable);
				}
				return false;
			}
		}
		
		public readonly bool Fixable
		{
			get
			{
				var dataArray = Arr.Element;
				if (State?.Arr.Element != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray != null && dataArray.Any())
				{
					return dataArray.Any(a => a.Fixable);
				}
				return false;
			}
		}

		/// <summary>
		/// Unlike its neighbours, this switches to State's array whenever State exists, even when
		/// that array is null; in that case the result is false.
		/// </summary>
		public readonly bool IsSpecificationWrong
		{
			get
			{
				var dataArray = Arr.Element;
				if (State != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray != null && dataArray.Any())
				{
					return dataArray.Any(a => a.IsSpecificationWrong);
				}
				return false;
			}
		}

		/// <summary>
		/// Only the first element's error message is returned. With no elements the result is an
		/// empty string.
		/// </summary>
		public readonly string ToolTip
		{
			get
			{
				var dataArray = Arr.Element;
				if (State?.Arr.Element != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray == null || dataArray.Length == 0)
				{
					return String.Empty;
				}
				return dataArray[0].ErrorMessage;
			}
		}

		/// <summary>
		/// For each element, it handles each of the three modes in turn. It clears the
		/// specified-overridden flag, here and in connected variables, only where the type's
		/// specification for that mode changed between its previous and current value. It then
		/// applies the type through the shared replacement steps.
		/// </summary>
		public void UpdateAfterTypeIsChanged(IVariable changedVariableType, ISimulation sim, ModelKernel modelKernel)
		{
			VariableData[] varDataArray = State?.Arr.Element ?? Arr.Element;
			for (int i = 0; i < varDataArray?.Length; ++i)
			{
				ResetSpecOverriddenFlagWhenTypeIsChanged(sim, varDataArray, i, SimulationMode.Process,
					changedVariableType.PreviousProcess, changedVariableType.Process);
				ResetSpecOverriddenFlagWhenTypeIsChanged(sim, varDataArray, i, SimulationMode.FluidFlow,
					changedVariableType.PreviousFluidFlow, changedVariableType.FluidFlow);
				ResetSpecOverriddenFlagWhenTypeIsChanged(sim, varDataArray, i, SimulationMode.Dynamics,
					changedVariableType.PreviousDynamics, changedVariableType.Dynamics);
			}
			ReplaceTypeInternal(changedVariableType, sim, modelKernel);
		}
		
		/// <summary>
		/// Clears an element's override only when the override was set directly and the element's
		/// current specified state already equals what the new type declares, because the override
		/// would then change nothing. Example: an element overridden to specified in Process meets
		/// a new type whose Process is true, so the override is dropped.
		/// </summary>
		public void ReplaceType(IVariable newVariableType, ISimulation sim, ModelKernel modelKernel)
		{
			VariableData[] varDataArray = State?.Arr.Element ?? Arr.Element;
			for (int i = 0; i < varDataArray?.Length; ++i)
			{
				ResetSpecOverriddenFlagWhenTypeIsReplaced(sim, varDataArray, i, SimulationMode.Process, newVariableType.Process);
				ResetSpecOverriddenFlagWhenTypeIsReplaced(sim, varDataArray, i, SimulationMode.FluidFlow, newVariableType.FluidFlow);
				ResetSpecOverriddenFlagWhenTypeIsReplaced(sim, varDataArray, i, SimulationMode.Dynamics, newVariableType.Dynamics);
			}
			ReplaceTypeInternal(newVariableType, sim, modelKernel);
		}
		
		/// <summary>
		/// The old type is captured before SetType replaces it, because the later min/max
		/// comparison and the event call need both the old and the new type.
		/// </summary>
		private void ReplaceTypeInternal(IVariable newVariableType, ISimulation sim, ModelKernel modelKernel)
		{
			var oldVariableType = LmVariableType;
			VariableSvc.SetType(ref this, newVariableType, modelKernel, (Simulation)sim, false);
			ElevatedReferencesContainerManager.UpdateElevatedReferencesForVariableTypeChanged(modelKernel, in this);
			// With shared state, the merged specification is the OR, per mode, of this declaration
			// and every connected variable's declaration. The group therefore counts as specified
			// in a mode if any member's type is.
			if (State != null)
			{
				var specification = new Specifications
				{
					Process = Declaration.Process,
					FluidFlow = Declaration.FluidFlow,
					Dynamic = Declaration.Dynamics
				};
				foreach (var varObjectId in ConnectedVariableGroup)
				{
					if (!((ISimulationInternal)sim).PrimaryKeyVariableDictionary.TryGetValue(varObjectId,
						out var variableDictionaryValue))
					{
						// Ids that are no longer registered are skipped.
						continue;
					}
					var mk = (ModelKernel)variableDictionaryValue.simObject;
					if (mk.VariableCount <= variableDictionaryValue.index)
					{
						// A stale index returns from the whole method, so the default reset,
						// min/max recalculation and revision increments are skipped as well.
						return; // model is being deleted
					}
					ref var connectedVariable = ref mk.Variables.A[variableDictionaryValue.index];
					specification.Process = specification.Process || connectedVariable.Declaration.Process;
					specification.FluidFlow = specification.FluidFlow || connectedVariable.Declaration.FluidFlow;
					specification.Dynamic = specification.Dynamic || connectedVariable.Declaration.Dynamics;
				}
				State.MergedSpecification = specification;
			}
			// Defaults are reset unless NeedResetDefaults finds that the value is governed by the
			// connected group or by a partner with a fluid type link.
			if (NeedResetDefaults(sim))
			{
				VariableSvc.ResetDefaultValue(ref this, modelKernel, null, false, IsSetByUser, false);
			}
			if (newVariableType != null && oldVariableType != null)
			{
				var isMinValueSetFromFluidTypeLink = false;
				if (!string.IsNullOrEmpty(newVariableType.FluidTypeLinkVariableMin))
				{
					VariableSvc.SetMinValueFromFluidTypeLink(ref this, modelKernel);
					isMinValueSetFromFluidTypeLink = true;
				}
				var isMaxValueSetFromFluidTypeLink = false;
				if (!string.IsNullOrEmpty(newVariableType.FluidTypeLinkVariableMax))
				{
					VariableSvc.SetMaxValueFromFluidTypeLink(ref this, modelKernel);
					isMaxValueSetFromFluidTypeLink = true;
				}
				// Bounds taken from a fluid type link are already set. The recalculation runs only
				// when a bound that did not come from a link differs between the old and new type.
				if ((!isMinValueSetFromFluidTypeLink && oldVariableType.MinValue != newVariableType.MinValue) ||
					(!isMaxValueSetFromFluidTypeLink && oldVariableType.MaxValue != newVariableType.MaxValue))
				{
					VariableSvc.CalculateMinMaxValueAfterReplacingVariableType(ref this, sim, isMinValueSetFromFluidTypeLink, isMaxValueSetFromFluidTypeLink);
				}
				VariableSvc.InvokeVariableEventHandlersOnSetType(ref this, modelKernel, sim);
			}
			// Both this variable's revision and the simulation's revision are bumped so the change
			// is visible to readers of either.
			Revision++;
			sim.Revision++;
		}
		
		/// <summary>
		/// Returns false when the variable isn't set by user and, in the current mode, the merged
		/// group specification says specified while this declaration does not. In that case the
		/// specification comes from a connected variable. It also returns false when another group
		/// member carries a fluid type link.
		/// </summary>
		private readonly bool NeedResetDefaults(ISimulation sim)
		{
			var needResetDefault = true;
			if (State?.Arr.Element != null && !IsSetByUser)
			{
				if ((((ISimulationInternal)sim).CurrentSimulationMode == SimulationMode.Process &&
						State.MergedSpecification.Process && !Declaration.Process)
					|| (((ISimulationInternal)sim).CurrentSimulationMode == SimulationMode.FluidFlow &&
						State.MergedSpecification.FluidFlow && !Declaration.FluidFlow)
					|| (((ISimulationInternal)sim).CurrentSimulationMode == SimulationMode.Dynamics &&
						State.MergedSpecification.Dynamic && !Declaration.Dynamics))
				{
					needResetDefault = false;
				}
			}
			if (needResetDefault && !CheckDefaultValueNotFromFluidTypeLinkVariable(sim))
			{
				needResetDefault = false;
			}
			return needResetDefault;
		}
		
		/// <summary>
		/// Applies only when this variable has no fluid type link of its own. It searches the
		/// group, skipping its own id, for a member whose declaration has one. FirstOrDefault
		/// yields 0 when nothing matches, so a result of 0 or less means no linked partner and the
		/// check passes.
		/// </summary>
		private readonly bool CheckDefaultValueNotFromFluidTypeLinkVariable(ISimulation sim)
		{
			if (ConnectedVariableGroup != null && string.IsNullOrEmpty(Declaration.FluidTypeLinkVariable))
			{
				var objectIdOfThisVar = ObjectId;
				var fluidTypeLinkVariableWithTypeLink = ConnectedVariableGroup.FirstOrDefault(a =>
				{
					if ((a != objectIdOfThisVar) && ((ISimulationInternal)sim).PrimaryKeyVariableDictionary.TryGetValue(a,
						out var variableDictionaryValue))
					{
						//item1: simObject, item2: index
						ref var connectedVar = ref ((ModelKernel)variableDictionaryValue.simObject).Variables.A[variableDictionaryValue.index];
						if (!string.IsNullOrEmpty(connectedVar.Declaration.FluidTypeLinkVariable))
						{
							return true;
						}
					}
					return false;
				});
				return fluidTypeLinkVariableWithTypeLink <= 0;
			}
			return true;
		}
		
		/// <summary>
		/// Example: the old type had Process specified and the new type does not. An element
		/// overridden in Process gets its override cleared, and every connected variable's
		/// direct-override record for that index is cleared as well.
		/// </summary>
		private readonly void ResetSpecOverriddenFlagWhenTypeIsChanged(ISimulation sim,
			VariableData[] varDataArray, int index, SimulationMode simMode,
			bool oldTypeSpecified, bool newTypeSpecified)
		{
			if (varDataArray[index].IsSpecifiedOverridden(simMode) &&
				(oldTypeSpecified != newTypeSpecified))
			{
				varDataArray[index].ClearIsSpecifiedOverridden(simMode);
				ClearSpecOverriddenFlagForConnectedVariables(sim, index, simMode);
			}
		}

		/// <summary>
		/// Both the element's flag and this variable's directly-overridden record are cleared
		/// together, so the two stay consistent.
		/// </summary>
		private readonly void ResetSpecOverriddenFlagWhenTypeIsReplaced(
			ISimulation sim, VariableData[] varDataArray, int index, SimulationMode simMode, bool newVarTypeSpec)
		{
			if (IsSpecifiedOvDirOnArrayElement(simMode, index) &&
				(varDataArray[index].IsSpecifiedInMode(simMode, this) == newVarTypeSpec))
			{
				varDataArray[index].ClearIsSpecifiedOverridden(simMode);
				SetIsSpecifiedOverriddenDirectly(index, simMode, false);
			}
		}

		/// <summary>
		/// Clears the direct-override record at the given index in each registered group member,
		/// including this variable if its own id is in the group.
		/// </summary>
		private readonly void ClearSpecOverriddenFlagForConnectedVariables(ISimulation sim, int index, SimulationMode simMode)
		{
			if (ConnectedVariableGroup != null)
			{
				foreach (long connectedVariableObjId in ConnectedVariableGroup)
				{
					if (((ISimulationInternal)sim).PrimaryKeyVariableDictionary.TryGetValue(connectedVariableObjId,
						out var variableDictionaryValue))
					{
						//item1: ownerSimObject, item2:propertyIndex
						ref var connectedVariable = ref ((ModelKernel)variableDictionaryValue.simObject).Variables.A[variableDictionaryValue.index];
						connectedVariable.SetIsSpecifiedOvDir(index, simMode, false);
					}
				}
			}
		}

		/// <summary>
		/// Highest solved status across all elements. An empty or null array gives the enum's zero
		/// value. Like IsSpecificationWrong, it switches to State's array whenever State exists.
		/// </summary>
		public readonly SolvedStatusReason SolvedStatus
		{
			get
			{
				var dataArray = Arr.Element;
				if (State != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray == null || dataArray.Length == 0)
				{
					return 0;
				}
				return dataArray.Max(x => x.SolvedStatus);
			}
		}
		
		/// <summary>
		/// With state, this reads and writes the state's override flag; otherwise it uses the
		/// IsMaxSetByUser bit. MaxValue consults it to choose between maxValue and MaxDefault.
		/// </summary>
		public bool MaxUseTheValue
		{
			readonly get
			{
				return state != null ? state.IsMaxOverridden : (this.variableEnumFlags & VariableEnumFlags.IsMaxSetByUser) == VariableEnumFlags.IsMaxSetByUser;
			}
			set
			{
				if (state != null)
				{
					state.IsMaxOverridden = value;
				}
				else if (value)
				{
					this.variableEnumFlags |= VariableEnumFlags.IsMaxSetByUser;
				}
				else
				{
					this.variableEnumFlags &= ~VariableEnumFlags.IsMaxSetByUser;
				}
			}
		}
		
		public bool MinUseTheValue
		{
			readonly get
			{
				return state != null ? state.IsMinOverridden : (this.variableEnumFlags & VariableEnumFlags.IsMinSetByUser) == VariableEnumFlags.IsMinSetByUser;
			}
			set
			{
				if (state != null)
				{
					state.IsMinOverridden = value;
				}
				else if (value)
				{
					this.variableEnumFlags |= VariableEnumFlags.IsMinSetByUser;
				}
				else
				{
					this.variableEnumFlags &= ~VariableEnumFlags.IsMinSetByUser;
				}
			}
		}
		
		public double MinDefault
		{
			readonly get
			{
				return this.minDefault;
			}
			set
			{
				this.minDefault = value;
			}
		}
		
		public double MaxDefault
		{
			readonly get
			{
				return this.maxDefault;
			}
			set
			{
				this.maxDefault = value;
			}
		}

		public bool SkipTrackDefault
		{
			readonly get
			{
				return (this.variableEnumFlags & VariableEnumFlags.SkipTrackDefault) == VariableEnumFlags.SkipTrackDefault;
			}
			set
			{
				if (value)
				{
					this.variableEnumFlags |= VariableEnumFlags.SkipTrackDefault;
				}
				else
				{
					this.variableEnumFlags &= ~VariableEnumFlags.SkipTrackDefault;
				}
			}
		}

		/// <summary>
		/// Same split as MaxUseTheValue: the state's flag when state is attached, the local bit
		/// otherwise.
		/// </summary>
		public bool IsTrackingGlobalOff
		{
			readonly get
			{
				return state != null ? state.IsTrackingGlobalOff : (this.variableEnumFlags & VariableEnumFlags.IsTrackingGlobalOff) == VariableEnumFlags.IsTrackingGlobalOff;
			}
			set
			{
				if (state != null)
				{
					state.IsTrackingGlobalOff = value;
				}
				else if (value)
				{
					this.variableEnumFlags |= VariableEnumFlags.IsTrackingGlobalOff;
				}
				else
				{
					this.variableEnumFlags &= ~VariableEnumFlags.IsTrackingGlobalOff;
				}
			}
		}
		
		public bool IsUomSetByUser
		{
			readonly get
			{
				return (this.variableEnumFlags & VariableEnumFlags.IsUomSetByUser) == VariableEnumFlags.IsUomSetByUser;
			}
			set
			{
				if (value)
				{
					this.variableEnumFlags |= VariableEnumFlags.IsUomSetByUser;
				}
				else
				{
					this.variableEnumFlags &= ~VariableEnumFlags.IsUomSetByUser;
				}
			}
		}

		public bool IsFavoriteOverridden
		{
			readonly get
			{
				return (this.variableEnumFlags & VariableEnumFlags.IsFavoriteOverridden) == VariableEnumFlags.IsFavoriteOverridden;
			}
			set
			{
				if (value)
				{
					this.variableEnumFlags |= VariableEnumFlags.IsFavoriteOverridden;
				}
				else
				{
					this.variableEnumFlags &= ~VariableEnumFlags.IsFavoriteOverridden;
				}
			}
		}
		public readonly SimCentral.Server.Solver.Interfaces.SolverVariableType VarTypeAttribute
		{
			get
			{
				return LmVariableType.VarTypeAttribute;
			}
		}
		/// <summary>
		/// The fluid type is the second item of the index info, taken from the state when one is
		/// attached.
		/// </summary>
		public readonly IFluidType CurrentFluidType
		{
			get
			{
				return state != null ? state.Arr.IndexInfo.E2 : Arr.IndexInfo.E2;
			}
		}
		/// <summary>
		/// Attaching state nulls Arr.Element, so element reads move to the state's array. Setting
		/// null also leaves Arr.Element null.
		/// </summary>
		public VariableState State
		{
			readonly get
			{
				return this.state;
			}
			set
			{
				state = value;
				Arr.Element = null;
			}
		}

		/// <summary>
		/// The getter is true if any element is set by user. The setter writes element 0 only and
		/// does nothing for an empty array. Because it writes through the array reference, it works
		/// from a readonly member.
		/// </summary>
		public readonly bool IsSetByUser
		{
			get
			{
				var dataArray = Arr.Element;
				if (State?.Arr.Element != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray != null && dataArray.Any())
				{
					return dataArray.Any(a => a.IsSetByUser);
				}
				return false;
			}
			set
			{
				var dataArray = Arr.Element;
				if (State?.Arr.Element != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray != null && dataArray.Any())
				{
					dataArray[0].IsSetByUser = value;
				}
			}
		}

		/// <summary>
		/// All returns true on an empty array, while a null array gives false.
		/// </summary>
		public readonly bool IsTrackingDefault
		{
			get
			{
				var dataArray = Arr.Element;
				if (State?.Arr.Element != null)
				{
					dataArray = State.Arr.Element;
				}
				if (dataArray != null)
				{
					return dataArray.All(a => a.IsTrackingDefault);
				}

				return false;
			}
		}

		/// <summary>
		/// Without state elements, a null Arr.Element returns true, because null != false is true.
		/// An index outside the array throws.
		/// </summary>
		public readonly bool GetIsTrackingDefault(int arrayIndex)
		{
			return State?.Arr.Element != null ? State.Arr.Element[arrayIndex].IsTrackingDefault : Arr.Element?[arrayIndex].IsTrackingDefault != false;
		}
		
		/// <summary>
		/// True only for array variables whose elements mix specified and unspecified in the mode.
		/// For example, [specified, unspecified] returns true as soon as the second element is
		/// seen. Scalars and uniform arrays give false.
		/// </summary>
		public readonly bool GetIsFixedIndeterministic(SimulationMode simulationMode)
		{
			if (!IsScalar)
			{
				var dataArray = State?.Arr.Element != null ? State.Arr.Element : Arr.Element;
				if (dataArray != null)
				{
					var hasFixed = false;
					var hasNotFixed = false;
					foreach (var a in dataArray)
					{
						if (a.IsSpecifiedInMode(simulationMode, this))
						{
							hasFixed = true;
						}
						else
						{
							hasNotFixed = true;
						}
						if (hasFixed && hasNotFixed)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns a reference into the live element array, so writes through it change the
		/// variable. When an array exists, a negative or past-the-end index throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public readonly ref VariableData GetArrayElement(int index)
		{
			return ref InternalGetArrayElement(index);
		}

		private readonly ref VariableData InternalGetArrayElement(int index)
		{
			var arr = Arr.Element;
			if (State?.Arr.Element != null)
			{
				arr = State.Arr.Element;
			}
			if ((index < 0) || (index >= arr?.Length))
			{
				throw new ArgumentOutOfRangeException("Invalid Array Index: " + index.ToString());
			}
			return ref arr[index];
		}

		public readonly string GetElementComponentName(int index, bool getOrderedComponentName = false)
		{
			var subtype = state?.Arr ?? Arr;
			return ArraySupportSvc<VariableData>.GetElementComponentNameOfArrSupp(subtype, index, getOrderedComponentName);
		}

		/// <summary>
		/// Returns -1 for an unknown display name. The callers below treat -1 as not found.
		/// </summary>
		public readonly int GetArrayIndexBasedOnDisplayIndexName(string displayIndexName)
		{
			var subtype = state?.Arr ?? Arr;
			return ArraySupportSvc<VariableData>.GetArrayIndexBasedOnDisplayIndexName(ref subtype, displayIndexName);
		}

		/// <summary>
		/// Only compositional variables have component names; all others get null.
		/// </summary>
		public readonly ILmReadOnlySimObjectDictionary<IFluidComponent> GetElementComponentNames()
		{
			var subtype = state?.Arr ?? Arr;
			if (IsCompositional)
			{
				return FluidComponentsHelper.GetFluidComponents(subtype.IndexInfo.E2, subtype.IndexType);
			}
			return null;
		}

		/// <summary>
		/// Element count from VariableSvc for arrays, or -1 for scalars.
		/// </summary>
		public int ArraySize
		{
			get
			{
				if (!IsScalar)
				{
					return VariableSvc.Size(ref this);
				}
				return ArraySizeValueForScalar;
			}
		}

		/// <summary>
		/// Uses the raw size even for scalars, so what a scalar reports here depends on
		/// VariableSvc.Size.
		/// </summary>
		public bool IsArrayVariableWithNoElements
		{
			get
			{
				return VariableSvc.Size(ref this) <= 0;
			}
		}

		public readonly VariableData[] GetVariableDataArray()
		{
			return state != null ? state.Arr.Element : Arr.Element;
		}

		public IVariable Declaration
		{
			readonly get
			{
				return LmVariableType;
			}
			set
			{
				LmVariableType = value;
			}
		}
		public readonly double Value
		{
			get
			{
				return VariableSvc.GetValue(in this);
			}
		}

		public readonly double GetValue(int i = 0)
		{
			return VariableSvc.GetValue(in this, i);
		}
		
		/// <summary>
		/// Without state, the getter returns the stored minimum only if the user-set bit is on, and
		/// MinDefault otherwise. With state, it returns the state's value. Setting the minimum
		/// always marks it as user-set.
		/// </summary>
		public double MinValue
		{
			readonly get
			{
				var s = state;
				if (s == null)
				{
					return MinUseTheValue ? minValue : MinDefault;
				}
				return s.MinValue;
			}
			set
			{
				if (state != null)
				{
					state.MinValue = value;
					state.IsMinOverridden = true;
				}
				else
				{
					minValue = value;
				}
				MinUseTheValue = true;
			}
		}

		public double MaxValue
		{
			readonly get
			{
				var s = state;
				if (s == null)
				{
					return MaxUseTheValue ? maxValue : MaxDefault;
				}
				return s.MaxValue;
			}
			set
			{
				if (state != null)
				{
					state.MaxValue = value;
					state.IsMaxOverridden = true;
				}
				else
				{
					maxValue = value;
				}
				MaxUseTheValue = true;
			}
		}
		public readonly string VarType
		{
			get
			{
				return LmVariableType?.VarType;
			}
			set
			{
				if (LmVariableType != null)
				{
					LmVariableType.VarType = value;
				}
			}
		}
		public readonly bool HasFluidTypeLinkMinInConnectedGroup
		{
			get
			{
				return false;
			}
		}

		public readonly bool HasFluidTypeLinkMaxInConnectedGroup
		{
			get
			{
				return false;
			}
		}

		public readonly string InternalUnit
		{
			get { return SystemVariableTypes.GetVariableTypeObject(VarType)?.InternalUnit; }
		}

		public string DisplayUnits
		{
			readonly get
			{
				return this.displayUnits;
			}
			set
			{
				this.displayUnits = value;
			}
		}
		
		public string DefaultUnit
		{
			readonly get
			{
				return this.defaultUnit;
			}
			set
			{
				this.defaultUnit = value;
			}
		}
		
		public readonly bool IsGlobal
		{
			get
			{
				return state != null ? state.IsGlobal : LmVariableType.IsGlobal;
			}
		}
		
		public readonly bool IsScalar
		{
			get
			{
				if (state != null)
				{
					return state.Arr.IndexType == ArrayIndexType.None || state.Arr.IndexType == ArrayIndexType.Undefined;
				}
				return Arr.IndexType == ArrayIndexType.None || Arr.IndexType == ArrayIndexType.Undefined;
			}
		}
		
		public readonly bool IsCompositional
		{
			get
			{
				switch (Arr.IndexType)
				{
					case ArrayIndexType.Fluid:
					case ArrayIndexType.FluidComponent:
					case ArrayIndexType.FluidFluid:
					case ArrayIndexType.FluidFluidComponent:
					case ArrayIndexType.FluidPress:
						return true;
					default:
						return false;
				}
			}
		}
		
		public readonly long ObjectId
		{
			get
			{
				return this.objectId;
			}
		}
		
		public readonly string Group
		{
			get
			{
				return LmVariableType.Group;
			}
		}
		
		public readonly int ModelGroupSequenceId
		{
			get
			{
				return LmVariableType.ModelGroupSequenceId;
			}
		}

		public readonly string ModelGroupDescription
		{
			get
			{
				return LmVariableType.ModelGroupDescription;
			}
		}

		public readonly bool GroupIsExpandedByDefault
		{
			get
			{
				return LmVariableType.GroupIsExpandedByDefault;
			}
		}

		public string Name
		{
			readonly get
			{
				return LmVariableType?.Name;
			}
			set
			{
				LmVariableType.Name = value;
				Revision++;
			}
		}
		
		public int Index
		{
			readonly get
			{
				return this.variableIndex;
			}
			set
			{
				this.variableIndex = value;
			}
		}
		
		/// <summary>
		/// The getter adds the type's revision to the local one, or to the state's when attached,
		/// but the setter stores the given value locally as is. Example: local 3 and type 5 read as
		/// 8; Revision++ then stores 9 locally, which reads as 14.
		/// </summary>
		public int Revision
		{
			readonly get
			{
				var rev = revision;
				if (State != null)
				{
					rev = State.Revision;
				}
				return (LmVariableType != null) ? rev + LmVariableType.Revision : rev;
			}
			set
			{
				if (State != null)
				{
					State.Revision = value;
				}
				else
				{
					revision = value;
				}
			}
		}
		
		public readonly SimObject.ItemTypes ItemType
		{
			get
			{
				return SimObject.ItemTypes.Variable;
			}
		}
		
		public readonly string Description
		{
			get
			{
				return LmVariableType.Description;
			}
		}
		public readonly string ItemTypeString
		{
			get
			{
				return "Variable";
			}
		}
		/// <summary>
		/// Stored as a difference from the declaration's default. Example: the declaration is
		/// favorite and IsFavorite is set to false, so overridden becomes true; the getter then
		/// computes true != true, which is false. A missing declaration counts as not favorite.
		/// </summary>
		public bool IsFavorite
		{
			readonly get
			{
				return (Declaration?.IsFavorite ?? false) != IsFavoriteOverridden;
			}
			set
			{
				IsFavoriteOverridden = value != (Declaration?.IsFavorite ?? false);
			}
		}
		/// <summary>
		/// Exact double comparison against the default value of element 0.
		/// </summary>
		public readonly bool IsValueInDefault()
		{
			return this.Value.Equals(this.DefaultValue);
		}

		/// <summary>
		/// For an array without an index name, the value argument is ignored: each element
		/// specified in the mode is re-applied with its own current value. With a name, an unknown
		/// name makes the call a no-op. Scalars use index 0.
		/// </summary>
		public void UpdateValue(double value, bool isSetByUser, SimulationMode simulationMode, string arrayIndexName = null, bool isSetBySolver = false)
		{
			var arrayIndex = 0;
			if (!IsScalar && arrayIndexName == null)
			{
				var vData = State == null ? Arr.Element : State.Arr.Element;
				for (int i = 0; i < vData?.Length; ++i)
				{
					if (vData[i].IsSpecifiedInMode(simulationMode, this))
					{
						VariableSvc.SetValue(ref this, vData[i].Value, isSetByUser, simulationMode, i, isSetBySolver);
					}
				}
				return;
			}
			if (arrayIndexName != null)
			{
				arrayIndex = GetArrayIndexBasedOnDisplayIndexName(arrayIndexName);
				if (arrayIndex == -1)
				{
					return;
				}
			}
			VariableSvc.SetValue(ref this, value, isSetByUser, simulationMode, arrayIndex, isSetBySolver);
		}
		
		/// <summary>
		/// Returns -1 in two cases. With no name given, the service applies the change to all
		/// elements. With an unknown name, nothing is changed.
		/// </summary>
		public int UpdateIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode, string arrayIndexName = null, ISimulationInternal sim = null)
		{
			var arrIndex = -1;
			if (arrayIndexName != null)
			{
				arrIndex = GetArrayIndexBasedOnDisplayIndexName(arrayIndexName);
				if (arrIndex == -1)
				{
					return -1;
				}
			}
			VariableSvc.SetSpecification(ref this, isSpecifiedInMode, simulationMode, arrIndex, sim);
			return arrIndex;
		}
		
		public readonly bool IsSpecifiedInMode(SimulationMode simulationMode)
		{
			return VariableSvc.IsSpecifiedInMode(in this, simulationMode);
		}
		
		public bool IsSpecifiedInMode(SimulationMode simulationMode, int arrayIndex)
		{
			return VariableSvc.IsSpecifiedInMode(ref this, simulationMode, arrayIndex);
		}
		
		/// <summary>
		/// Results are ordered Process, FluidFlow, Dynamics.
		/// </summary>
		public readonly bool[] IsSpecifiedAllModes()
		{
			return new[]
			{
				VariableSvc.IsSpecifiedInMode(in this, SimulationMode.Process),
				VariableSvc.IsSpecifiedInMode(in this, SimulationMode.FluidFlow),
				VariableSvc.IsSpecifiedInMode(in this, SimulationMode.Dynamics),
			};
		}
		
		/// <summary>
		/// A null array makes this a no-op. An out-of-range index throws.
		/// </summary>
		public readonly void SetSolvedStatus(SolvedStatusReason solvedStatusReason, string tooltip, ISimulation simulation, int arrayIndex)
		{
			var varDataArray = GetVariableDataArray();
			varDataArray?[arrayIndex].SetSolvedStatus(solvedStatusReason, tooltip, simulation, this);
		}
		
		public readonly void ClearSolveError(ISimulation simulation)
		{
			var varDataArray = GetVariableDataArray();
			if (varDataArray != null)
			{
				for (int i = 0; i < varDataArray.Length; ++i)
				{
					varDataArray[i].ClearSolveError(simulation, this);
				}
			}
		}
		
		public readonly bool IsSpecifiedOverriddenInMode(SimulationMode simulationMode, int arrayIndex)
		{
			return VariableSvc.IsSpecifiedOverridden(in this, simulationMode, arrayIndex);
		}
		
		public readonly bool IsSpecifiedOverriddenInMode(SimulationMode simulationMode)
		{
			return VariableSvc.IsSpecifiedOverridden(in this, simulationMode);
		}
		
		/// <summary>
		/// Requires state to be attached, since it writes the merged specification without a null
		/// check. It resets the merged specification to this declaration alone and, for scalars,
		/// clears the first element's override. It then resets the default value and clears the
		/// user min/max before reapplying the default bounds.
		/// </summary>
		public void UpdateMergedDeclaration(ModelKernel modelKernel)
		{
			state.MergedSpecification = new Specifications
			{
				Process = Declaration.Process,
				FluidFlow = Declaration.FluidFlow,
				Dynamic = Declaration.Dynamics
			};
			if (IsScalar)
			{
				if (state?.Arr.Element != null && state.Arr.Element.Length > 0)
				{
					state.Arr.Element[0].ClearIsSpecifiedOverridden();
				}
				else
				{
					if (Arr.Element != null && Arr.Element.Length > 0)
					{
						Arr.Element[0].ClearIsSpecifiedOverridden();
					}
				}
			}
			VariableSvc.ResetDefaultValue(ref this, modelKernel, null, false, false, true);
			// Cleared first so that MinValue and MaxValue stop treating the stored bounds as
			// user-set.
			MinUseTheValue = MaxUseTheValue = false;
			VariableSvc.SetDefaultMinValue(ref this, modelKernel, true);
			VariableSvc.SetDefaultMaxValue(ref this, modelKernel, true);
		}
		
		public readonly bool IsInvariant
		{
			get
			{
				return state != null ? state.IsInvariant : LmVariableType.IsInvariant;
			}
		}
		public readonly bool IsChangeRequired
		{
			get
			{
				return LmVariableType.IsChangeRequired;
			}
		}
		
		/// <summary>
		/// Connected means the group holds more than one id; a group of one counts as not
		/// connected.
		/// </summary>
		public readonly bool HasConnectedVariables
		{
			get
			{
				return State != null && State.ConnectedVariableGroup.Count > 1;
			}
		}
		
		public readonly double DefaultValue
		{
			get
			{
				return VariableSvc.GetDefaultValue(in this, 0);
			}
		}
		
		/// <summary>
		/// For an unknown element name it returns false and leaves value untouched.
		/// </summary>
		public bool TryGetArrayElementValue(string elementName, ref double value)
		{
			var arrayIndex = GetArrayIndexBasedOnDisplayIndexName(elementName);
			if (arrayIndex == -1)
			{
				return false;
			}
			value = VariableSvc.GetValue(in this, arrayIndex);
			return true;
		}
		
		public bool TryGetArrayElementIsSpecifiedInMode(SimulationMode simulationMode, string elementName, ref bool isSpecified)
		{
			var arrayIndex = GetArrayIndexBasedOnDisplayIndexName(elementName);
			if (arrayIndex == -1)
			{
				return false;
			}
			isSpecified = VariableSvc.IsSpecifiedInMode(ref this, simulationMode, arrayIndex);
			return true;
		}
		
		/// <summary>
		/// Owners that provide a model kernel are unwrapped. Any other non-null owner is cast
		/// straight to ModelKernel, which throws if it is some other type.
		/// </summary>
		public string GetName(ISimObject optionalOwner)
		{
			if (optionalOwner is IModelKernelProvider mkp)
			{
				return VariableSvc.GetName(ref this, mkp.GetModelKernel());
			}
			return VariableSvc.GetName(ref this, (ModelKernel)optionalOwner);
		}
		
		/// <summary>
		/// Only bumps the revision; the mode argument is not read.
		/// </summary>
		public void UpdateMode(SimulationMode mode)
		{
			Revision++;
		}
		
		public readonly void UpdateSolvedStatus() { }
		
		/// <summary>
		/// Created on first read, so the getter writes the field of this mutable struct.
		/// </summary>
		public HashSet<(long varObjId, bool isTypeLink)> ConnectedVariablesRef
		{
			get
			{
				return connectedVariablesRef ?? (connectedVariablesRef = new HashSet<(long varObjId, bool isTypeLink)>());
			}
			set
			{
				connectedVariablesRef = value;
			}
		}
		
		/// <summary>
		/// The group lives in the state. Without state, the getter returns null and the setter does
		/// nothing.
		/// </summary>
		public readonly HashSet<long> ConnectedVariableGroup
		{
			get
			{
				return state?.ConnectedVariableGroup;
			}
			set
			{
				if (state != null)
				{
					state.ConnectedVariableGroup = value;
				}
			}
		}
		
		public void AddVariableIntoConnectionRef((long varObjId, bool isTypeLink) variableRef)
		{
			ConnectedVariablesRef.Add(variableRef);
		}
		
		public void RemoveVariableFromConnectionRef(long varObjectId)
		{
			ConnectedVariablesRef.RemoveWhere(v => v.varObjId == varObjectId);
		}

		/// <summary>
		/// Copies user choices from source to target, matching variables by name and elements by
		/// position, and stops at the shorter array. Overridden specifications for the current mode
		/// are copied first, because the next check reads the target's resulting specification.
		/// </summary>
		public static void RestoreUserOverrideVariables(Simulation simulation, ModelKernel target, ModelKernel source)
		{
			for (var sourceVariableIndex = 0; sourceVariableIndex < source.VariableCount; ++sourceVariableIndex)
			{
				ref var sourceVariable = ref source.Variables.A[sourceVariableIndex];

				var targetVariableIndex = (short)-1;
				if (targetVariableIndex == -1)
				{
					targetVariableIndex = target.GetVariableIndex(sourceVariable.Name);
				}
				if ((targetVariableIndex != -1) && sourceVariable.GetVariableDataArray() != null)
				{
					for (var elementIndex = 0; elementIndex < sourceVariable.GetVariableDataArray().Length; elementIndex++)
					{
						ref var targetVariable = ref target.GetVariable(targetVariableIndex);
						if ((targetVariable.GetVariableDataArray() == null) || (elementIndex >= targetVariable.GetVariableDataArray().Length))
						{
							break;
						}
						ref var vd_target = ref targetVariable.GetVariableDataArray()[elementIndex];
						ref var vd_source = ref sourceVariable.GetVariableDataArray()[elementIndex];
						if (vd_source.IsSpecifiedOverridden(simulation.CurrentSimulationMode))
						{
							var isSpecified = vd_source.IsSpecifiedInMode(simulation.CurrentSimulationMode, sourceVariable);
							vd_target.SetIsSpecifiedInMode(simulation.CurrentSimulationMode, isSpecified, ref targetVariable, simulation);
						}
						// A non-default source value is also carried over when the target element
						// is not specified and no parameter is being changed by the user.
						var restoreTrackedValue = !vd_source.IsTrackingDefault &&
												  !vd_target.IsSpecifiedInMode(simulation.CurrentSimulationMode, targetVariable) &&
												  simulation.ParameterThatIsBeingChangedByUser == null;
						if (vd_source.IsSetByUser || restoreTrackedValue)
						{
							vd_target.IsTrackingDefault = vd_source.IsTrackingDefault;
							vd_target.IsSetByUser = vd_source.IsSetByUser;
							vd_target.Value = vd_source.Value;
							// Every handler is told about the new value of this element.
							foreach (var handler in VariableSvc.Handlers)
							{
								ISimulation sim = simulation;
								handler.OnVariableValueChanged(in sim, in target, ref targetVariable, targetVariableIndex, null, elementIndex, simulation.CurrentSimulationMode);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces one name in the index-name list in place. An index beyond the list, or a
		/// missing list, is ignored.
		/// </summary>
		internal readonly void UpdateDimensionStreamName(short index, string cName)
		{
			if (Arr.IndexInfo.E3?.Count > index)
			{
				Arr.IndexInfo.E3[index] = cName;
			}
		}

		/// <summary>
		/// Handlers are called before the resize, and again after the related equations are
		/// updated. A non-negative index means one element was removed at that position.
		/// </summary>
		public void UpdateDimension(Simulation sim, ModelKernel m, List<string> newArrayIndexes, int index = -1)
		{
			InvokeVariableEventHandlersBeforeResize(sim, m);
			if (index < 0)
			{
				VariableSvc.Resize(ref this, sim, m, newArrayIndexes.Count, null);
			}
			else
			{
				// The old array is kept so the elements after the removed index can be shifted
				// down. Example: old [a,b,c,d], index 1 and three new names give positions 1 and 2
				// the values c and d.
				var oldArray = Arr.Element;
				VariableSvc.Resize(ref this, sim, m, newArrayIndexes.Count, null);
				if (oldArray != null)
				{
					for (int i = index; i < newArrayIndexes.Count; ++i)
					{
						Arr.Element[i] = oldArray[i + 1];
					}
				}
			}
			// The new index names go to the state when one is attached.
			if (state != null)
			{
				state.Arr.IndexInfo.E3 = newArrayIndexes;
			}
			else
			{
				Arr.IndexInfo.E3 = newArrayIndexes;
			}
			UpdateRelatedEquation(sim, m);
			InvokeVariableEventHandlersAfterResize(sim, m);
			Revision++;
		}

		/// <summary>
		/// Integer-indexed arrays are sized from the dimension expression. When the source is a
		/// fluid type parameter, the size is the new fluid type's component count. Any other
		/// combination leaves the size at 0.
		/// </summary>
		public void UpdateDimension(Simulation sim, ModelKernel m, AbstractParameter sourceParam, PropagationReason? reason)
		{
			InvokeVariableEventHandlersBeforeResize(sim, m);
			var latestUpdatedSize = 0;
			IFluidType fluidType = null;
			var mappingOfIndexInSourceVarToTargetVar = new List<(int oldIndex, int newIndex)>();
			var excludedComponentIndexes = new List<(string componentName, int index)>();
			bool useVariableEvent = false;
			if (Arr.IndexType == ArrayIndexType.Integer)
			{
				latestUpdatedSize = LatestUpdatedSize(sim, m);
			}
			else if (sourceParam is FluidTypeParameter fp)
			{
				Arr.IndexType = FluidComponentsHelper.ParseArrayIndexType(LmVariableType.Dimension, out var dimName);
				fluidType = fp.FluidType;
				latestUpdatedSize = fluidType == null ? 0 : FluidComponentsHelper.GetFluidComponents(fluidType, Arr.IndexType)?.Count ?? 0;
				// A mapping is needed only when there is data to carry over (elements or excluded
				// components). It is also needed only when the fluid type object is the current
				// one or the user set the value.
				if (fluidType != null && CurrentFluidType != null)
				{
					bool hasValue = (state != null ? state.Arr.Element : Arr.Element) != null ||
						!CollectionUtilities.IsNullOrEmpty(ExcludedArrayElement);
					bool doComparison = ReferenceEquals(fluidType, CurrentFluidType) || IsSetByUser;
					if (hasValue && doComparison)
					{
						FluidComponentsHelper.GetVariableIndexMapping(fluidType, CurrentFluidType, Arr.IndexType, out mappingOfIndexInSourceVarToTargetVar, out var mappingOfIndexInTargetVarToSourceVar, out excludedComponentIndexes);
						if (state != null)
						{
							// An unchanged mapping with no excluded components means the layout
							// did not move, so the resize is replaced by recomputing defaults from
							// the fluid type link. The new mapping is cached either way.
							if (mappingOfIndexInSourceVarToTargetVar.SequenceEqual(state.CacheIndexMapping))
							{
								if ((excludedComponentIndexes == null) || (excludedComponentIndexes.Count == 0))
								{
									useVariableEvent = true;
								}
							}
							state.CacheIndexMapping = mappingOfIndexInSourceVarToTargetVar;
						}
						UpdateExcludedComponentCache(fluidType, mappingOfIndexInTargetVarToSourceVar);
					}
				}
			}
			if (!useVariableEvent)
			{
				VariableSvc.Resize(ref this, sim, m, latestUpdatedSize, fluidType, mappingOfIndexInSourceVarToTargetVar, excludedComponentIndexes, sourceParam.Name);
			}
			else
			{
				VariableSvc.SetDefaultValueFromFluidTypeLink(ref this, latestUpdatedSize, fluidType, sourceParam.Name, m, null, 0, false, IsSetByUser, sim);
			}
			// Integer arrays record their size in E1 and compositional ones record their fluid
			// type in E2. The index info is then copied into the state.
			if (Arr.IndexType == ArrayIndexType.Integer)
			{
				Arr.IndexInfo.E1 = latestUpdatedSize;
			}
			else if (IsCompositional)
			{
				Arr.IndexInfo.E2 = fluidType;
			}
			if (state != null)
			{
				state.Arr.IndexInfo = Arr.IndexInfo;
			}
			// When a fluid type is removed, an unspecified fluid-indexed variable gets its last
			// element set to 0.
			if (reason == PropagationReason.FluidTypeRemove)
			{
				if (!IsSpecifiedInMode(sim.CurrentSimulationMode) && Arr.IndexType == ArrayIndexType.Fluid)
				{
					// Reset H to 0
					GetArrayElement(latestUpdatedSize - 1).SetValue(0, ref this, sim.CurrentSimulationMode, false);
				}
			}
			UpdateRelatedEquation(sim, m);
			InvokeVariableEventHandlersAfterResize(sim, m);
			Revision++;
		}

		/// <summary>
		/// Skips when state exists and its element count already equals the fluid type's component
		/// count. Otherwise it drops cached names that are no longer in the fluid type. It then
		/// stores element data for each excluded component that has a source index; -1 means there
		/// is no source element.
		/// </summary>
		private void UpdateExcludedComponentCache(IFluidType ft, IReadOnlyList<(string componentName, int sourceVarIndex)> excludedComponentNames)
		{
			var varDataArray = GetVariableDataArray();
			if ((state != null) &&
				(ft.FluidComponentDictionary.Count == varDataArray.Length))
			{
				return;
			}
			RefreshExcludedComponentCache(ft);
			if (excludedComponentNames.Count > 0)
			{
				ExcludedArrayElement ??= new Dictionary<string, VariableData>(excludedComponentNames.Count, StringComparer.Ordinal);
				foreach (var excludedComponentName in excludedComponentNames)
				{
					if (excludedComponentName.sourceVarIndex > -1)
					{
						ExcludedArrayElement[excludedComponentName.componentName] = varDataArray[excludedComponentName.sourceVarIndex];
					}
				}
			}
		}
		
		private readonly void RefreshExcludedComponentCache(IFluidType ft)
		{
			if (!CollectionUtilities.IsNullOrEmpty(ExcludedArrayElement))
			{
				foreach (var name in ExcludedArrayElement.Keys.Except(ft.AllFluidComponentDictionary.Names, StringComparer.Ordinal).ToList())
				{
					ExcludedArrayElement.Remove(name);
				}
			}
		}

		/// <summary>
		/// Starts from the current ArraySize. When the declaration has a compiled dimension
		/// expression, it evaluates it with parameters built from the model. Negative results clamp
		/// to 0, so -3 gives 0.
		/// </summary>
		public int LatestUpdatedSize(ISimulation sim, ModelKernel m)
		{
			var updatedSize = ArraySize;
			var dimCompiledCode = Declaration.DimensionExpressionCompiledCode;
			var parameterNames = Declaration.ParameterNames;
			if (dimCompiledCode != null)
			{
				ParameterDictionary parmDict = SubmodelSvc.BuildParameterDictionaryForDimExpression(m, (Simulation)sim, parameterNames);
				updatedSize = Math.Max(0, dimCompiledCode(parmDict));
			}
			return updatedSize;
		}

		/// <summary>
		/// Each referencing equation is told that this name's dimension changed. When a different
		/// name is passed, the equation is also asked to add that variable. Variables with no
		/// references defer to their submodel or port container.
		/// </summary>
		public readonly void UpdateRelatedEquation(Simulation sim, ModelKernel m, string name = null)
		{
			if (ReferencedByEquation != null)
			{
				foreach (var equationDict in ReferencedByEquation)
				{
					foreach (var eqObjId in equationDict.Value)
					{
						if (sim.PrimaryKeyEquationDictionary.TryGetValue(eqObjId,
							out IEquation eqn))
						{
							var cEq = (Equation)eqn;
							cEq.UpdateVariableDimension(equationDict.Key, m);
							if (!string.IsNullOrEmpty(name) && !name.Equals(equationDict.Key, StringComparison.Ordinal))
							{
								cEq.AddMissingVariableAndPropagate(equationDict.Key);
							}
						}
					}
				}
			}
			else if (m.container is Submodel sub)
			{
				sub.UpdateRelatedEquation(sim, m);
			}
			else if (m.container is Port port)
			{
				PortSvc.UpdateRelatedEquation(port, sim, m);
			}
		}

		/// <summary>
		/// The "No Slate" case uses the internal unit. Otherwise the slate's unit for this type is
		/// used when it has one, and the current units stay when it returns null. Both applied
		/// cases clear the user-set unit flag. Without a variable type nothing changes.
		/// </summary>
		public void ApplyDefaultDisplayUnits(ISimulationInternal simulation)
		{
			if (string.IsNullOrEmpty(VarType))
			{
				return;
			}
			if (simulation.CurrentSlateName == "No Slate")
			{
				DisplayUnits = InternalUnit;
				DefaultUnit = InternalUnit;
				IsUomSetByUser = false;
				return;
			}
			string defaultUom = simulation.GetDisplayUnitsFromSlate(VarType);
			if (defaultUom != null)
			{
				DisplayUnits = defaultUom;
				DefaultUnit = defaultUom;
				IsUomSetByUser = false;
			}
		}

		public readonly bool GetIsSetByUser(int arrayIndex)
		{
			return GetArrayElement(arrayIndex).IsSetByUser;
		}

		/// <summary>
		/// Writes through the element array reference, so it works from a readonly member. An index
		/// out of range throws.
		/// </summary>
		public readonly void SetDefaultValue(int arrayIndex, double defaultValue, bool isTrackingDefault, bool isSetByUser)
		{
			if ((state != null) && (state.Arr.Element != null))
			{
				state.Arr.Element[arrayIndex].SetDefaultValue(defaultValue, isTrackingDefault, isSetByUser);
			}
			else
			{
				Arr.Element[arrayIndex].SetDefaultValue(defaultValue, isTrackingDefault, isSetByUser);
			}
		}
		
		public readonly bool ContainsElement()
		{
			if ((state?.Arr.Element != null) && (state.Arr.Element.Length > 0))
			{
				return true;
			}
			if ((Arr.Element != null) && (Arr.Element.Length > 0))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scalars read entry 0 for the mode. Arrays return true if any element has a direct
		/// override in that mode.
		/// </summary>
		public readonly bool IsSpecifiedOvDir(SimulationMode simulationMode)
		{
			if (isSpecifiedOverriddenDirectly == null || isSpecifiedOverriddenDirectly.Count == 0)
			{
				return false;
			}
			if (IsScalar)
			{
				switch (simulationMode)
				{
					case SimulationMode.Process:
						return isSpecifiedOverriddenDirectly[0].Process;
					case SimulationMode.Dynamics:
						return isSpecifiedOverriddenDirectly[0].Dynamic;
					case SimulationMode.FluidFlow:
						return isSpecifiedOverriddenDirectly[0].FluidFlow;
				}
				return false;
			}
			return IsSpecifiedOvDirAnyArrayElements(simulationMode);
		}

		/// <summary>
		/// True only when every element has an entry and each entry is overridden in the mode.
		/// Because ArraySize is -1 for scalars, a scalar always gets false.
		/// </summary>
		public bool IsSpecifiedOvDirAllArrayElements(SimulationMode simulationMode)
		{
			if (isSpecifiedOverriddenDirectly == null || isSpecifiedOverriddenDirectly.Count == 0)
			{
				return false;
			}
			if (isSpecifiedOverriddenDirectly.Count == ArraySize)
			{
				foreach (var ispecOvDir in isSpecifiedOverriddenDirectly)
				{
					switch (simulationMode)
					{
						case SimulationMode.Process:
							if (!ispecOvDir.Value.Process)
							{
								return false;
							}
							break;
						case SimulationMode.FluidFlow:
							if (!ispecOvDir.Value.FluidFlow)
							{
								return false;
							}
							break;
						case SimulationMode.Dynamics:
							if (!ispecOvDir.Value.Dynamic)
							{
								return false;
							}
							break;
					}
				}
				return true;
			}
			return false;
		}

		private readonly bool IsSpecifiedOvDirAnyArrayElements(SimulationMode simulationMode)
		{
			foreach (var ispecOvDir in isSpecifiedOverriddenDirectly)
			{
				switch (simulationMode)
				{
					case SimulationMode.Process:
						if (ispecOvDir.Value.Process)
						{
							return true;
						}
						break;
					case SimulationMode.FluidFlow:
						if (ispecOvDir.Value.FluidFlow)
						{
							return true;
						}
						break;
					case SimulationMode.Dynamics:
						if (ispecOvDir.Value.Dynamic)
						{
							return true;
						}
						break;
				}
			}
			return false;
		}

		public readonly bool IsSpecifiedOvDirOnArrayElement(SimulationMode simulationMode, int arrayIndex)
		{
			if (isSpecifiedOverriddenDirectly != null && isSpecifiedOverriddenDirectly.TryGetValue(arrayIndex, out var ispecOvDir))
			{
				switch (simulationMode)
				{
					case SimulationMode.Process:
						return ispecOvDir.Process;
					case SimulationMode.Dynamics:
						return ispecOvDir.Dynamic;
					case SimulationMode.FluidFlow:
						return ispecOvDir.FluidFlow;
				}
			}
			return false;
		}

		/// <summary>
		/// Relies on the group's enumeration order. Without state, the variable counts as first.
		/// </summary>
		public readonly bool IsFirstInConnectedGroup()
		{
			if (state != null)
			{
				var thisObjId = objectId;
				return thisObjId.Equals(state.ConnectedVariableGroup.First());
			}
			return true;
		}

		/// <summary>
		/// Copies direct overrides back into the state's element flags. It only sets flags and
		/// never clears them, and it writes to state, so state must be attached.
		/// </summary>
		public void RestoreIsSpecifiedOverridden()
		{
			if (IsArrayVariableWithNoElements)
			{
				return;
			}
			if (IsScalar)
			{
				RestoreIsSpecifiedOverriddenFromOvDir(0);
			}
			else
			{
				var arrSize = ArraySize;
				for (int i = 0; i < arrSize; ++i)
				{
					RestoreIsSpecifiedOverriddenFromOvDir(i);
				}
			}
		}

		private readonly void RestoreIsSpecifiedOverriddenFromOvDir(int arrayIndex)
		{
			if (isSpecifiedOverriddenDirectly == null || !isSpecifiedOverriddenDirectly.TryGetValue(arrayIndex, out var ispecOvDir))
			{
				return;
			}
			if (ispecOvDir.Process)
			{
				state.Arr.Element[arrayIndex].SpecifiedOverridden.Process = true;
			}
			if (ispecOvDir.FluidFlow)
			{
				state.Arr.Element[arrayIndex].SpecifiedOverridden.FluidFlow = true;
			}
			if (ispecOvDir.Dynamic)
			{
				state.Arr.Element[arrayIndex].SpecifiedOverridden.Dynamic = true;
			}
		}

		/// <summary>
		/// Clearing when there are no records is a no-op. Otherwise the dictionary is created sized
		/// to the element count. Index -1 means every element, or element 0 for a scalar.
		/// </summary>
		public void SetIsSpecifiedOvDir(int arrayIndex, SimulationMode simulationMode, bool isSpecOvDir)
		{
			if (isSpecifiedOverriddenDirectly == null || isSpecifiedOverriddenDirectly.Count == 0)
			{
				if(isSpecOvDir == false)
				{
					return;
				}
			}
			if (isSpecifiedOverriddenDirectly == null)
			{
				int capacity = IsScalar ? 1 : ArraySize;
				isSpecifiedOverriddenDirectly = new Dictionary<int, Specifications>(capacity);
			}

			if (arrayIndex == -1)
			{
				if (IsScalar)
				{
					SetIsSpecifiedOverriddenDirectly(0, simulationMode, isSpecOvDir);
					return;
				}
				int arraySize = ArraySize;
				for (int i = 0; i < arraySize; ++i)
				{
					SetIsSpecifiedOverriddenDirectly(i, simulationMode, isSpecOvDir);
				}
			}
			else
			{
				SetIsSpecifiedOverriddenDirectly(arrayIndex, simulationMode, isSpecOvDir);
			}
		}
		
		/// <summary>
		/// Read-modify-store: the entry for one mode is updated and stored back, or removed if all
		/// three modes end up false. A missing entry is added only when setting true.
		/// </summary>
		public readonly void SetIsSpecifiedOverriddenDirectly(int arrayIndex, SimulationMode simulationMode, bool isSpecOvDir)
		{
			if (isSpecifiedOverriddenDirectly.TryGetValue(arrayIndex, out var ispecOvDir))
			{
				switch (simulationMode)
				{
					case SimulationMode.Process:
						ispecOvDir.Process = isSpecOvDir;
						break;
					case SimulationMode.Dynamics:
						ispecOvDir.Dynamic = isSpecOvDir;
						break;
					case SimulationMode.FluidFlow:
						ispecOvDir.FluidFlow = isSpecOvDir;
						break;
				}
				if (ispecOvDir.Dynamic || ispecOvDir.Process || ispecOvDir.FluidFlow)
				{
					isSpecifiedOverriddenDirectly[arrayIndex] = ispecOvDir;
				}
				else
				{
					// Means all modes are false - so no entry needed in dictionary for this array index
					isSpecifiedOverriddenDirectly.Remove(arrayIndex);
				}
			}
			else if (isSpecOvDir)
			{
				isSpecifiedOverriddenDirectly.Add(arrayIndex, new Specifications(simulationMode));
			}
		}
		
		/// <summary>
		/// Re-keys entries after a resize using (old, new) index pairs. Entries whose new index is
		/// negative are dropped.
		/// </summary>
		public readonly void UpdateIsSpecifiedOverriddenDirectlyDictionaryOnResize(IReadOnlyList<(int oldIndex, int newIndex)> indexesToUpdate)
		{
			if (isSpecifiedOverriddenDirectly == null || indexesToUpdate == null)
			{
				return;
			}
			var oldList = isSpecifiedOverriddenDirectly.ToList();
			isSpecifiedOverriddenDirectly.Clear();
			foreach (var ovdirPair in oldList)
			{
				var newIdx = indexesToUpdate.FirstOrDefault(a => a.oldIndex == ovdirPair.Key).newIndex;
				if (newIdx > -1)
				{
					isSpecifiedOverriddenDirectly[newIdx] = ovdirPair.Value;
				}
			}
		}

		private void InvokeVariableEventHandlersBeforeResize(ISimulation sim, ModelKernel modelKernel)
		{
			foreach (var handler in VariableSvc.Handlers)
			{
				handler.BeforeResizeOfArrayVariable(in sim, in modelKernel, ref this);
			}
		}

		private void InvokeVariableEventHandlersAfterResize(ISimulation sim, ModelKernel modelKernel)
		{
			foreach (var handler in VariableSvc.Handlers)
			{
				handler.AfterResizeOfArrayVariable(in sim, in modelKernel, ref this);
			}
		}
		#endregion Necessary Methods
	}
}
