/*
 * Static helpers that keep a Variable's shared state consistent when it is connected, resized,
 * retyped or re-solved. A connection runs MergeState, which picks the VariableState object that
 * survives and points the other variables at it. It then calls CalculatedMergeVariableState to
 * fill that state with the chosen value, default, bounds, specification flags, revision, global
 * flag and invariant flag. Wherever a variable has a non-null State, its State.Arr is read and
 * written in place of its own Arr, so every connected variable sees the same elements. Setting a
 * type runs SetupArrayInfo, then Resize, then the fluid-type-link default, then the min and max
 * bounds, and finally the Handlers.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Engineering.Parser;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using static SimCentral.Server.SimulationBuilding.Engineering.FluidComponentsHelper;
    using SimCentral.Server.Shared;

    public static partial class VariableSvc
    {
        /// <summary>
        /// Run in array order by InvokeVariableEventHandlersOnSetType, which SetType calls unless
        /// told not to and SetDefaultMinMaxValuesFromFluidTypeLink calls when it gets a simulation;
        /// the internal setter lets code in the same assembly swap in another handler set.
        /// </summary>
        public static IVariableEventHandler[] Handlers { get; internal set; } =
            new IVariableEventHandler[] { new OutOfRangeVarHandler(), new InputRequiredVarHandler(), new SpecSolveErrorsVarHandler() };
        /// <summary>
        /// Half-width of the band around 1 that IsNormalized treats as already normalised: a
        /// component sum of 0.9999995 lies inside it and is left alone, while 0.98 lies outside it.
        /// </summary>
        private static readonly double normalizeTolerance = 1E-06;
        /// <summary>
        /// Min and max both within 1E-10 of zero mark a variable as having no range: min 0 with max
        /// 0 counts as unbounded, but min 0 with max 100 does not.
        /// </summary>
        private const double UnboundedTolerance = 1E-10;
        /// <summary>
        /// Puts every element back to NotSolved with an empty message; a scalar is treated as a
        /// single element at index 0, so ArraySize is not read for it.
        /// </summary>
        internal static void ClearSpecSolverErrors(in Variable variable, ISimulation sim)
        {
            int arraySize = variable.IsScalar ? 1 : variable.ArraySize;
            for (int idx = 0; idx < arraySize; idx++)
            {
                variable.SetSolvedStatus(SolvedStatusReason.NotSolved, string.Empty, sim, idx);
            }
        }
        /// <summary>
        /// There are four cases, chosen by which of the two variables already belongs to a
        /// connected group. If neither does, a new state is built. If only one does, that
        /// variable's existing state object is reused and mutated in place. If both do, the larger
        /// group's state wins and each id in the smaller group is re-pointed at it.
        /// </summary>
        internal static void MergeState(Simulation sim, HashSet<long> fromVariableGroup, HashSet<long> toVariableGroup, ref Variable fromVariable, ref Variable toVariable, bool swappedFromAndTo)
        {
            // Solved status on both sides is reset before anything is merged, so no element keeps
            // a solver message that was computed for the unconnected variables.
            ClearSpecSolverErrors(fromVariable, sim);
            ClearSpecSolverErrors(toVariable, sim);

            // Neither variable has a group yet. A fresh VariableState is created, and both
            // variables are made to share that one instance, so a write through either variable is
            // seen by the other.
            if (fromVariableGroup == null && toVariableGroup == null)
            {
                // The from side seeds the new state: its State.Arr if it has one, otherwise its
                // own Arr, plus its cache index mapping or an empty list.
                VariableState mergedVariableState = new VariableState()
                {
                    Arr = fromVariable.State?.Arr ?? fromVariable.Arr,
                    CacheIndexMapping = fromVariable.State != null ? fromVariable.State.CacheIndexMapping :
                    new List<(int, int)>()
                };

                // When the from side has no index type (for example a scalar), the to side's array
                // layout is used instead. Example: from is a scalar and to has 3 integer-indexed
                // elements, so the merged state takes to's 3-element array.
                if (mergedVariableState.Arr.IndexType == ArrayIndexType.None)
                {
                    mergedVariableState.Arr = toVariable.State?.Arr ?? toVariable.Arr;
                }

                CalculatedMergeVariableState(ref fromVariable, ref toVariable, mergedVariableState, sim, swappedFromAndTo);

                // Both variables are assigned only after the calculation, so the merge reads the
                // pre-connection values of both sides.
                fromVariable.State = mergedVariableState;
                toVariable.State = mergedVariableState;
            }
            else if (fromVariableGroup != null && toVariableGroup == null)
            {
                // The from variable's group already shares this state object, so mutating it
                // updates all of its members; only the to variable has to be pointed at it.
                VariableState mergedVariableState = fromVariable.State;

                if (mergedVariableState.Arr.IndexType == ArrayIndexType.None)
                {
                    mergedVariableState.Arr = toVariable.State?.Arr ?? toVariable.Arr;
                }

                CalculatedMergeVariableState(ref fromVariable, ref toVariable, mergedVariableState, sim, swappedFromAndTo);

                toVariable.State = mergedVariableState;
            }
            else if (fromVariableGroup == null)
            {
                // Mirror of the case above: only the to variable belongs to a group, so its state
                // is reused and the from variable joins it.
                VariableState mergedVariableState = toVariable.State;

                if (mergedVariableState.Arr.IndexType == ArrayIndexType.None)
                {
                    mergedVariableState.Arr = fromVariable.State?.Arr ?? fromVariable.Arr;
                }

                CalculatedMergeVariableState(ref fromVariable, ref toVariable, mergedVariableState, sim, swappedFromAndTo);

                fromVariable.State = mergedVariableState;
            }
            else
            {
                // Keeping the larger group's state means fewer variables need re-pointing. A tie
                // goes to the else branch and keeps to's state. Example: a from group of 3 and a
                // to group of 5 keep to's state and re-point the 3 from-group variables.
                if (fromVariableGroup.Count > toVariableGroup.Count)
                {
                    VariableState mergedVariableState = fromVariable.State;

                    if (mergedVariableState.Arr.IndexType == ArrayIndexType.None)
                    {
                        mergedVariableState.Arr = toVariable.State?.Arr ?? toVariable.Arr;
                    }

                    CalculatedMergeVariableState(ref fromVariable, ref toVariable, mergedVariableState, sim, swappedFromAndTo);

                    foreach (var varObjectId in toVariableGroup)
                    {
                        // Ids that are missing from PrimaryKeyVariableDictionary are skipped
                        // without error.
                        if (sim.PrimaryKeyVariableDictionary.TryGetValue(varObjectId, out var retVal))
                        {
                            // A ref local is used so the State assignment lands on the stored
                            // Variable struct rather than on a copy.
                            ref var variableRef = ref ((ModelKernel)retVal.simObject).Variables.A[retVal.index];
                            variableRef.State = mergedVariableState;
                        }
                    }
                }
                else
                {
                    VariableState mergedVariableState = toVariable.State;

                    if (mergedVariableState.Arr.IndexType == ArrayIndexType.None)
                    {
                        mergedVariableState.Arr = fromVariable.State?.Arr ?? fromVariable.Arr;
                    }

                    CalculatedMergeVariableState(ref fromVariable, ref toVariable, mergedVariableState, sim, swappedFromAndTo);

                    foreach (var varObjectId in fromVariableGroup)
                    {
                        if (sim.PrimaryKeyVariableDictionary.TryGetValue(varObjectId, out var retVal))
                        {
                            ref var variableRef = ref ((ModelKernel)retVal.simObject).Variables.A[retVal.index];
                            variableRef.State = mergedVariableState;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills mergedVariableState in a fixed order: element values and set-by-user flags, then
        /// the merged declaration (defaults, bounds, per-element spec matrices), revision, merged
        /// specification, per-element override flags and defaults, min/max, and last the global and
        /// invariant flags. The disconnect flag and toVarModelKernel are forwarded so the to side's
        /// declared values and fluid-type links can be re-read.
        /// </summary>
        internal static void CalculatedMergeVariableState(ref Variable fromVariable, ref Variable toVariable, VariableState mergedVariableState, ISimulation sim,
             bool swappedFromAndTo, bool isDisconnect = false, ModelKernel toVarModelKernel = null)
        {
            int fromVarSize = fromVariable.ArraySize;
            int toVarSize = toVariable.ArraySize;
            // exit early if both array sizes are larger than 0 and they
            // aren't equal in size
            if (fromVarSize > 0 && toVarSize > 0 && fromVarSize != toVarSize)
            {
                // A zero size on either side (for example 0 and 4) still merges, but sizes 3 and 4
                // return here and leave the revision, bounds, flags and defaults untouched.
                return;
            }

            // Runs before the declaration merge and writes Value, IsSetByUser and
            // IsTrackingDefault into the merged state's elements; it does nothing when the merged
            // array has no elements.
            SetMergedSetByUserAndValue(ref fromVariable, ref toVariable, mergedVariableState, sim, swappedFromAndTo);

            var (defaultValue, minVal, maxVal, mergedSpec) =
                GetMergedDeclaration(ref fromVariable, ref toVariable, isDisconnect, toVarModelKernel, sim, swappedFromAndTo);

            // exit early if we didn't compute a valid merged specification
            if (!mergedSpec.Any())
            {
                // GetMergedSpecification always adds one entry in its final branch, so the list is
                // empty only when the side whose elements were read is a non-scalar of size 0.
                return;
            }

            // The new revision is one more than the larger revision of the two sides, for example
            // 4 and 7 give 8. The merged specification built next takes its flags from the first
            // element's matrix, flipping each mode's specified flag when that mode is overridden:
            // specified true with overridden true gives false.
            mergedVariableState.Revision = Math.Max(toVariable.Revision, fromVariable.Revision) + 1;

            // build merged specification
            mergedVariableState.MergedSpecification = new Specifications
            {
                Process = mergedSpec[0][1, 0] ? !mergedSpec[0][0, 0] : mergedSpec[0][0, 0],
                FluidFlow = mergedSpec[0][1, 1] ? !mergedSpec[0][0, 1] : mergedSpec[0][0, 1],
                Dynamic = mergedSpec[0][1, 2] ? !mergedSpec[0][0, 2] : mergedSpec[0][0, 2]
            };

            // The override flags for each element are copied only when the element count equals
            // the number of spec matrices. Each element's default is written only when
            // defaultValue has the same length as the element array. Example: 3 elements with a
            // one-entry defaultValue from the scalar path leave the element defaults alone.
            var arr = mergedVariableState.Arr;
            if (arr.Element != null)
            {
                var size = arr.Element.Length;
                for (var i = 0; i < size; i++)
                {
                    if (size == mergedSpec.Count)
                    {
                        arr.Element[i].SpecifiedOverridden.Process = mergedSpec[i][1, 0];
                        arr.Element[i].SpecifiedOverridden.FluidFlow = mergedSpec[i][1, 1];
                        arr.Element[i].SpecifiedOverridden.Dynamic = mergedSpec[i][1, 2];
                    }

                    if (defaultValue != null && defaultValue.Length == size)
                    {
                        arr.Element[i].DefaultValue = defaultValue[i];
                    }
                }
            }
            else if (fromVariable.Arr.Element != null)
            {
                // The merged array has no elements, so it adopts whichever variable's own Arr has
                // elements, preferring the from side.
                mergedVariableState.Arr = fromVariable.Arr;
            }
            else if (toVariable.Arr.Element != null)
            {
                mergedVariableState.Arr = toVariable.Arr;
            }

            // Bounds are always replaced. The state-level default is the first merged default, and
            // it is skipped when the array path returned an empty array.
            mergedVariableState.MinValue = minVal;
            mergedVariableState.MaxValue = maxVal;

            if (defaultValue != null && defaultValue.Length > 0)
            {
                mergedVariableState.DefaultValue = defaultValue[0];
            }

            // These two calls only ever turn the global, tracking-global-off and invariant flags
            // on; clearing them happens in the disconnect helpers.
            SetGlobalStateOnVarConnectionConnect(ref fromVariable, ref toVariable, mergedVariableState, sim);
            SetInvariantStateOnVarConnectionConnect(ref fromVariable, ref toVariable, mergedVariableState);
        }

        /// <summary>
        /// Returns one 2x3 bool matrix per element. Row 0 is "specified" and row 1 is "specified
        /// overridden"; columns 0, 1 and 2 are Process, FluidFlow and Dynamic. The merge is written
        /// into the from side's matrix, which is then added to the result.
        /// </summary>
        private static List<bool[,]> GetMergedSpecification(ref Variable fromVariable, ref Variable toVariable, bool isDisconnect = false)
        {
            var mergedSpec = new List<bool[,]>();
            // Both sides have elements. The size comes from the from side, because
            // CalculatedMergeVariableState has already returned for unequal non-zero sizes.
            if (fromVariable.ContainsElement() && toVariable.ContainsElement())
            {
                int size = fromVariable.IsScalar ? 1 : fromVariable.ArraySize;
                for (var index = 0; index < size; index++)
                {
                    bool[,] fromVar;
                    bool[,] toVar;
                    // On disconnect, the from row comes from the from state's merged specification
                    // and is the same at every index, while the to row comes from the declaration.
                    // Row 1 stays false on both sides, so the rules below reduce to an OR of the
                    // specified flags.
                    if (isDisconnect)
                    {
                        fromVar = new bool[2, 3];
                        fromVar[0, 0] = fromVariable.State.MergedSpecification.Process;
                        fromVar[0, 1] = fromVariable.State.MergedSpecification.FluidFlow;
                        fromVar[0, 2] = fromVariable.State.MergedSpecification.Dynamic;

                        toVar = new bool[2, 3];
                        toVar[0, 0] = toVariable.Declaration.Process;
                        toVar[0, 1] = toVariable.Declaration.FluidFlow;
                        toVar[0, 2] = toVariable.Declaration.Dynamics;
                    }
                    else
                    {
                        fromVar = fromVariable.GetArrayElement(index).GetSpecifiedAndOverriddenAllModes(ref fromVariable);
                        toVar = toVariable.GetArrayElement(index).GetSpecifiedAndOverriddenAllModes(ref toVariable);
                    }

                    // Each mode column is merged on its own, so, for example, an override in
                    // Process has no effect on FluidFlow.
                    GetMergedSpecsWithOverriddenRules(ref fromVar, ref toVar, 0);
                    GetMergedSpecsWithOverriddenRules(ref fromVar, ref toVar, 1);
                    GetMergedSpecsWithOverriddenRules(ref fromVar, ref toVar, 2);

                    mergedSpec.Add(fromVar);
                }
            }
            else if (fromVariable.ContainsElement())
            {
                int size = fromVariable.IsScalar ? 1 : fromVariable.ArraySize;
                for (var index = 0; index < size; index++)
                {
                    var specsFromVar = fromVariable.GetArrayElement(index).GetSpecifiedAndOverriddenAllModes(ref fromVariable);
                    mergedSpec.Add(specsFromVar);
                }
            }
            else if (toVariable.ContainsElement())
            {
                int size = toVariable.IsScalar ? 1 : toVariable.ArraySize;
                for (var index = 0; index < size; index++)
                {
                    var specsToVar = toVariable.GetArrayElement(index).GetSpecifiedAndOverriddenAllModes(ref toVariable);
                    mergedSpec.Add(specsToVar);
                }
            }
            else
            {
                // Neither side has elements. This is a plain OR of the three mode flags with the
                // overridden row left false; for example from [T,F,F] and to [F,T,F] give [T,T,F]
                // in a single matrix.
                var specsFromVar = fromVariable.IsSpecifiedAllModes();
                var specsToVar = toVariable.IsSpecifiedAllModes();

                if (specsToVar[0])
                {
                    specsFromVar[0] = specsToVar[0];
                }
                if (specsToVar[1])
                {
                    specsFromVar[1] = specsToVar[1];
                }
                if (specsToVar[2])
                {
                    specsFromVar[2] = specsToVar[2];
                }

                bool[,] specsFromToVariables = new bool[2, 3];
                specsFromToVariables[0, 0] = specsFromVar[0];
                specsFromToVariables[0, 1] = specsFromVar[1];
                specsFromToVariables[0, 2] = specsFromVar[2];

                mergedSpec.Add(specsFromToVariables);
            }
            return mergedSpec;
        }

        /// <summary>
        /// GetMergedSpecsWithOverriddenRules
        /// </summary>
        /// <param name="specsFromVariable"> Specs from Variable array in ModelKernel object</param>
        /// <param name="specsToVariable"> Specs to Variable array in ModelKernel object</param>
        /// <param name="modeIndex"> Simulation Mode Index</param>

        private static void GetMergedSpecsWithOverriddenRules(ref bool[,] specsFromVariable, ref bool[,] specsToVariable, int modeIndex)
        {
            // Is Specified Overridden In Mode
            if (specsFromVariable[1, modeIndex] || specsToVariable[1, modeIndex])
            {
                // Both sides are overridden in this mode: the result stays overridden and is
                // specified if either side is. Example: from (specified false, overridden true)
                // and to (true, true) give (true, true).
                if (specsFromVariable[1, modeIndex] && specsToVariable[1, modeIndex])
                {
                    if (specsFromVariable[0, modeIndex] || specsToVariable[0, modeIndex])
                    {
                        specsFromVariable[0, modeIndex] = true;
                        specsFromVariable[1, modeIndex] = true;
                    } // Is Specified In Mode
                    else
                    {
                        specsFromVariable[0, modeIndex] = false;
                        specsFromVariable[1, modeIndex] = true;
                    }
                }
                else if (specsToVariable[1, modeIndex]) // Is Specified Overridden In Mode To Variable
                {
                    // Only the to side is overridden, so its specified flag is copied. When only
                    // the from side is overridden, no branch runs and the from values are kept as
                    // they are.
                    specsFromVariable[0, modeIndex] = specsToVariable[0, modeIndex];
                    specsFromVariable[1, modeIndex] = true;
                }
            }
            else if (specsToVariable[0, modeIndex]) // Is Specified In Mode
            {
                // Neither side is overridden. The to side can turn the specified flag on but never
                // off; false on both sides stays false.
                specsFromVariable[0, modeIndex] = true;
            }
        }

        /// <summary>
        /// GetMergedDefaultValueMinMaxAndMergedSpecification
        /// </summary>
        /// <param name="fromVariable"> From Variable </param>
        /// <param name="toVariable"> To Variable </param>
        /// <param name="isDisconnect"> bool isDisconnect </param>
        /// <param name="toVarModelKernel"></param>
        /// <returns>Returns Out Mergeed DefaultValue, MinValue, MaxValue</returns>

        private static (double[], double, double, List<bool[,]>) GetMergedDeclaration(ref Variable fromVariable, ref Variable toVariable,
             bool isDisconnect, ModelKernel toVarModelKernel, ISimulation sim, bool swappedFromAndTo)
        {
            // Get Specs
            var mergedSpec = GetMergedSpecification(ref fromVariable, ref toVariable, isDisconnect);

            // When the pair was swapped, the defaults are computed with to in the from position,
            // so its specifications win ties. The kernel passed in is the one that owns
            // fromVariable, because that variable now plays the to role.
            double[] defaultValue;
            // Get DefaultValue
            if (swappedFromAndTo)
            {
                sim.PrimaryKeyVariableDictionary.TryGetValue(fromVariable.ObjectId, out var fromVar);
                defaultValue = GetMergedDefaultValue(ref toVariable, ref fromVariable, isDisconnect, (ModelKernel)fromVar.simObject);
            }
            else
            {
                defaultValue = GetMergedDefaultValue(ref fromVariable, ref toVariable, isDisconnect, toVarModelKernel);
            }

            // Get MinValue
            var (minVal, unBoundedVariable) = GetMergedMinValue(fromVariable, toVariable, isDisconnect, toVarModelKernel);
            // Get MaxValue
            var maxVal = GetMergedMaxValue(fromVariable, toVariable, isDisconnect, toVarModelKernel, unBoundedVariable);

            // Bounds ignore swappedFromAndTo. The min is computed first because its
            // UnBoundedVariable result tells GetMergedMaxValue which side to ignore, so both
            // bounds are taken from the same reasoning.
            return (defaultValue, minVal, maxVal, mergedSpec);
        }

        /// <summary>
        /// Precedence: a from-side fluid-type link for the max, then a to-side link (on disconnect
        /// it is re-read from the fluid type parameter, otherwise to's current MaxValue), then the
        /// unbounded marker produced by GetMergedMinValue.
        /// </summary>
        private static double GetMergedMaxValue(in Variable fromVariable, in Variable toVariable, bool isDisconnect, ModelKernel modelKernel,
            UnBoundedVariable unBoundedVariable)
        {
            double maxVal;
            if (!string.IsNullOrEmpty(fromVariable.Declaration?.FluidTypeLinkVariableMax))
            {
                maxVal = fromVariable.MaxValue;
            }
            else if (!string.IsNullOrEmpty(toVariable.Declaration?.FluidTypeLinkVariableMax))
            {
                maxVal = isDisconnect
                    ? GetMinOrMaxValueFromFluidTypeLink(modelKernel, toVariable.Declaration?.FluidTypeLinkVariableMax)
                    : toVariable.MaxValue;
            }
            else
            {
                // Example: a from side with min and max both 0 (From) and a to side of [0, 500]
                // give 500. Two bounded sides with maxes 1000 and 500 (None) give the tighter 500.
                switch (unBoundedVariable)
                {
                    case UnBoundedVariable.From:
                        maxVal = isDisconnect && toVariable.Declaration != null ? toVariable.Declaration.MaxValue : toVariable.MaxValue;
                        break;
                    case UnBoundedVariable.To:
                        maxVal = fromVariable.MaxValue;
                        break;
                    case UnBoundedVariable.Unknown:
                        // Unknown means the min came from a fluid-type link, so which side is
                        // unbounded is checked again here. Only when both sides are bounded is the
                        // smaller max taken.
                        maxVal = IsFromVariableUnbounded(fromVariable)
                            ? isDisconnect && toVariable.Declaration != null ? toVariable.Declaration.MaxValue : toVariable.MaxValue
                            : IsToVariableUnbounded(toVariable, isDisconnect)
                                ? fromVariable.MaxValue
                                : Math.Min(fromVariable.MaxValue, isDisconnect && toVariable.Declaration != null ? toVariable.Declaration.MaxValue :
                                    toVariable.MaxValue);
                        break;
                    default: // UnBoundedVariable.None, we dont have to worry about both variables being unbounded here
                        maxVal = Math.Min(fromVariable.MaxValue,
                            isDisconnect && toVariable.Declaration != null ? toVariable.Declaration.MaxValue : toVariable.MaxValue);
                        break;
                }
            }

            return maxVal;
        }

        /// <summary>
        /// With no state, the declaration bounds are written into MinDefault and MaxDefault unless
        /// the caller has already set them. With a state, an override counts as set. A bound from a
        /// fluid-type link on any connected variable wins, with later group members overwriting
        /// earlier ones. Otherwise the tightest range among the bounded connected declarations is
        /// used. Example: declarations [0,100], [10,200] and [0,0] skip the unbounded [0,0] and
        /// give min 10 and max 100.
        /// </summary>
        internal static void CalculateMinMaxValueAfterReplacingVariableType(ref Variable fromVariable, ISimulation simulation,
            bool minValIsSet, bool maxValIsSet)
        {
            if (fromVariable.State == null)
            {
                if (!minValIsSet)
                {
                    fromVariable.MinDefault = fromVariable.Declaration.MinValue;
                }
                if (!maxValIsSet)
                {
                    fromVariable.MaxDefault = fromVariable.Declaration.MaxValue;
                }
                return;
            }

            minValIsSet = minValIsSet || fromVariable.State.IsMinOverridden;
            maxValIsSet = maxValIsSet || fromVariable.State.IsMaxOverridden;

            var size = fromVariable.State.ConnectedVariableGroup.Count;
            var minValToCompareFrom = new List<double>(size);
            var maxValToCompareFrom = new List<double>(size);

            foreach (var varObjectId in fromVariable.State.ConnectedVariableGroup)
            {
                if (simulation.PrimaryKeyVariableDictionary.ContainsKey(varObjectId))
                {
                    var (connectedSimObject, index) = simulation.PrimaryKeyVariableDictionary[varObjectId];
                    ref var connectedVariable = ref ((ModelKernel)connectedSimObject).GetVariable(index);
                    if (connectedVariable.Declaration != null)
                    {
                        // The check sits inside the loop, so once both bounds are settled the
                        // remaining group members are not scanned.
                        if (minValIsSet && maxValIsSet)
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(connectedVariable.Declaration.FluidTypeLinkVariableMin))
                        {
                            fromVariable.State.MinValue = connectedVariable.MinValue;
                            minValIsSet = true;
                        }
                        if (!string.IsNullOrEmpty(connectedVariable.Declaration.FluidTypeLinkVariableMax))
                        {
                            fromVariable.State.MaxValue = connectedVariable.MaxValue;
                            maxValIsSet = true;
                        }
                        // Declarations whose min and max are both zero are left out so they cannot
                        // pull the max down to 0.
                        if (!IsUnbounded(connectedVariable.Declaration.MinValue, connectedVariable.Declaration.MaxValue))
                        {
                            minValToCompareFrom.Add(connectedVariable.Declaration.MinValue);
                            maxValToCompareFrom.Add(connectedVariable.Declaration.MaxValue);
                        }
                    }
                }
            }

            // Max of the mins and min of the maxes gives the narrowest range that every bounded
            // declaration allows.
            if (!minValIsSet && minValToCompareFrom.Count > 0)
            {
                fromVariable.State.MinValue = minValToCompareFrom.Max();
            }
            if (!maxValIsSet && maxValToCompareFrom.Count > 0)
            {
                fromVariable.State.MaxValue = maxValToCompareFrom.Min();
            }
        }

        /// <summary>
        /// The second value returned tells GetMergedMaxValue how the min was reached: Unknown for a
        /// fluid-type link, From or To when that side is unbounded, and None when both sides are
        /// bounded.
        /// </summary>
        private static (double, UnBoundedVariable) GetMergedMinValue(in Variable fromVariable, in Variable toVariable,
            bool isDisconnect, ModelKernel toVarModelKernel)
        {
            if (!string.IsNullOrEmpty(fromVariable.Declaration?.FluidTypeLinkVariableMin))
            {
                return (fromVariable.MinValue, UnBoundedVariable.Unknown);
            }
            // On disconnect the to side's linked min is re-read from the fluid type parameter on
            // toVarModelKernel, and an unresolved link yields 0.
            if (!string.IsNullOrEmpty(toVariable.Declaration?.FluidTypeLinkVariableMin))
            {
                return (isDisconnect
                    ? GetMinOrMaxValueFromFluidTypeLink(toVarModelKernel, toVariable.Declaration?.FluidTypeLinkVariableMin) :
                    toVariable.MinValue, UnBoundedVariable.Unknown);
            }

            // An unbounded side is ignored: the other side's min is used, and on disconnect it is
            // the declared min whenever a declaration exists.
            if (IsFromVariableUnbounded(fromVariable))
            {
                return (
                    isDisconnect && toVariable.Declaration != null
                        ? toVariable.Declaration.MinValue
                        : toVariable.MinValue, UnBoundedVariable.From);
            }

            if (IsToVariableUnbounded(toVariable, isDisconnect))
            {
                return (fromVariable.MinValue, UnBoundedVariable.To);
            }

            // Both sides are bounded, so the larger min is the tighter one: 5 and 10 give 10.
            return (Math.Max(fromVariable.MinValue,
                isDisconnect && toVariable.Declaration != null ? toVariable.Declaration.MinValue : toVariable.MinValue),
                UnBoundedVariable.None);
        }

        private static bool IsFromVariableUnbounded(in Variable fromVariable)
        {
            return IsUnbounded(fromVariable.MinValue, fromVariable.MaxValue);
        }

        /// <summary>
        /// On disconnect with a declaration, the declared range is tested instead of the current
        /// MinValue and MaxValue.
        /// </summary>
        private static bool IsToVariableUnbounded(in Variable toVariable, bool isDisconnect)
        {
            return isDisconnect && toVariable.Declaration != null
                ? IsUnbounded(toVariable.Declaration.MinValue, toVariable.Declaration.MaxValue)
                : IsUnbounded(toVariable.MinValue, toVariable.MaxValue);
        }

        private static bool IsUnbounded(double minVal, double maxVal)
        {
            return Math.Abs(minVal) < UnboundedTolerance && Math.Abs(maxVal) < UnboundedTolerance;
        }

        /// <summary>
        /// Records which side of a pair was found to be unbounded while the min was merged, so that
        /// the max merge can make the same choice.
        /// </summary>
        private enum UnBoundedVariable
        {
            From,
            To,
            Unknown,
            None
        }
        /// <summary>
        /// Ranks one element of a variable for the value merge. Specified elements outrank
        /// calculated ones, and within them set-by-user ranks above not-tracking-default, which
        /// ranks above tracking-default. A calculated element that tracks its default gets None and
        /// can never supply the merged value.
        /// </summary>
        private static MergeValuePriority ComputeVardataPriority(in Variable variable, ISimulation simulation, int arrayIndex)
        {
            if (((Variable)variable).IsSpecifiedInMode(simulation.CurrentSimulationMode, arrayIndex))
            {
                if (variable.GetIsSetByUser(arrayIndex))
                {
                    return MergeValuePriority.SpecifiedAndSetByUser;
                }
                if (variable.GetIsTrackingDefault(arrayIndex))
                {
                    return MergeValuePriority.SpecifiedAndTrackingDefault;
                }
                return MergeValuePriority.SpecifiedAndNotTrackingDefault;
            }

            if (variable.GetIsTrackingDefault(arrayIndex))
            {
                return MergeValuePriority.None;
            }

            return MergeValuePriority.CalculatedAndNotTrackingDefault;
        }

        /// <summary>
        /// The numeric values are compared with &gt; and &gt;=, so their order sets the merge
        /// precedence; the values 1 and 0 leave None below every real candidate.
        /// </summary>
        private enum MergeValuePriority
        {
            SpecifiedAndSetByUser = 5,
            SpecifiedAndNotTrackingDefault = 4,
            SpecifiedAndTrackingDefault = 3,
            CalculatedAndNotTrackingDefault = 2,
            None = 0,
        }
        /// <summary>
        /// Scalars are merged at index 0. Arrays are merged element by element only when both have
        /// the same positive size; otherwise the merged values are left as they were.
        /// </summary>
        private static void SetMergedSetByUserAndValue(ref Variable fromVariable, ref Variable toVariable, VariableState mergedVariableState,
            ISimulation simulation, bool swappedFromAndTo)
        {
            var mergedVariableStateArrayElement = mergedVariableState.Arr.Element;

            if (mergedVariableStateArrayElement == null)
            {
                return;
            }

            if (fromVariable.IsScalar && toVariable.IsScalar)
            {
                SelectAndUpdateMergedStateValueProperties(fromVariable, toVariable, mergedVariableState, simulation, 0, swappedFromAndTo);
            }
            else
            {
                int size = fromVariable.ArraySize;
                if (size > 0 && toVariable.ArraySize == size)
                {
                    for (var index = 0; index < size; index++)
                    {
                        SelectAndUpdateMergedStateValueProperties(fromVariable, toVariable, mergedVariableState, simulation, index, swappedFromAndTo);
                    }
                }
            }
        }
        /// <summary>
        /// Example: from SpecifiedAndTrackingDefault (3) against to CalculatedAndNotTrackingDefault
        /// (2) copies from. An equal priority copies from unless the pair was swapped, in which
        /// case to is copied. When both sides are None nothing is written and the merged element
        /// keeps its current value.
        /// </summary>
        private static void SelectAndUpdateMergedStateValueProperties(in Variable fromVariable, in Variable toVariable, VariableState mergedVariableState,
            ISimulation simulation, int arrayIndex, bool swappedFromAndTo)
        {
            var fromVarPriority = ComputeVardataPriority(fromVariable, simulation, arrayIndex);
            // A from element that is user-set and specified wins outright, even when the to
            // element is also user-set.
            if (fromVarPriority == MergeValuePriority.SpecifiedAndSetByUser)
            {
                UpdateMergedStateValueProperties(fromVariable, mergedVariableState, arrayIndex);
                return;
            }
            var toVarPriority = ComputeVardataPriority(toVariable, simulation, arrayIndex);
            if (fromVarPriority > MergeValuePriority.None &&
                (fromVarPriority > toVarPriority || (fromVarPriority == toVarPriority && !swappedFromAndTo)))
            {
                UpdateMergedStateValueProperties(fromVariable, mergedVariableState, arrayIndex);
            }
            else if (toVarPriority > MergeValuePriority.None && toVarPriority >= fromVarPriority)
            {
                UpdateMergedStateValueProperties(toVariable, mergedVariableState, arrayIndex);
            }
        }

        /// <summary>
        /// Copies only the value and its two flags; the element's DefaultValue is set separately by
        /// CalculatedMergeVariableState.
        /// </summary>
        private static void UpdateMergedStateValueProperties(in Variable chosenVariable, VariableState mergedVariableState, int arrayIndex)
        {
            mergedVariableState.Arr.Element[arrayIndex].Value = ((Variable)chosenVariable).GetValue(arrayIndex);
            mergedVariableState.Arr.Element[arrayIndex].IsSetByUser = chosenVariable.GetIsSetByUser(arrayIndex);
            mergedVariableState.Arr.Element[arrayIndex].IsTrackingDefault = chosenVariable.GetIsTrackingDefault(arrayIndex);
        }
        /// <summary>
        /// The scalar result is wrapped in a one-element array so that both paths return the same
        /// shape to GetMergedDeclaration.
        /// </summary>
        private static double[] GetMergedDefaultValue(ref Variable fromVariable, ref Variable toVariable, bool isDisconnect,
            ModelKernel toVarModelKernel)
        {
            if (fromVariable.IsScalar && toVariable.IsScalar)
            {
                return new double[] { GetMergedDefaultValueForScalars(ref fromVariable, ref toVariable, isDisconnect, toVarModelKernel) };
            }

            return GetMergedDefaultValueForArrays(ref fromVariable, ref toVariable, isDisconnect, toVarModelKernel);
        }
        /// <summary>
        /// The array default comes from the first rule that applies: from specified in any mode, to
        /// specified (connect only), a fluid-type link on from, a link on to (connect), a link on
        /// to computed from the fluid type (disconnect), declared specs on to (disconnect), and
        /// otherwise the element-wise maximum.
        /// </summary>
        private static double[] GetMergedDefaultValueForArrays(ref Variable fromVariable, ref Variable toVariable, bool isDisconnect,
            ModelKernel toVarModelKernel)
        {
            if (IsSpecifiedInAnyMode(fromVariable))
            {
                return GetMergedDefaultValueForArrays(ref fromVariable);
            }

            // On disconnect the to side's current specifications are ignored, because its element
            // data may still be the merged data.
            if (!isDisconnect && IsSpecifiedInAnyMode(toVariable))
            {
                return GetMergedDefaultValueForArrays(ref toVariable);
            }

            if (fromVariable.Declaration?.FluidTypeLinkVariable != null)
            {
                return GetMergedDefaultValueForArrays(ref fromVariable);
            }

            if (toVariable.Declaration?.FluidTypeLinkVariable != null && !isDisconnect)
            {
                return GetMergedDefaultValueForArrays(ref toVariable);
            }

            if (toVariable.Declaration?.FluidTypeLinkVariable != null && isDisconnect)
            {
                // Uses size 1, so this returns a one-element array computed from the fluid type.
                return GetDefaultValueFromFluidTypeLink(ref toVariable, 1, toVarModelKernel);
            }

            if (isDisconnect && toVariable.Declaration != null)
            {
                // When the Variable has any spec on the declaration, we need to retain the declaration default value on merge.
                // Otherwise we need to retain the maximum default values. [REQ607686]
                // This calculation is irrelevant in Sim, but will be validated in SimExec reflow.
                if (toVariable.Declaration.Process || toVariable.Declaration.FluidFlow || toVariable.Declaration.Dynamics)
                {
                    return GetDefaultValueForArrayVariable(ref toVariable);
                }
            }

            // Fallback for when no side is specified and no link applies: each element takes the
            // larger of the two defaults.
            return GetMergedMaxDefaultValueForArrays(ref fromVariable, ref toVariable, isDisconnect);
        }

        /// <summary>
        /// Example: from defaults [1,5] and to defaults [3,2] give [3,5]. On disconnect the to side
        /// uses the declaration value for each element. Null, empty or unequal element arrays give
        /// an empty result, which CalculatedMergeVariableState then ignores.
        /// </summary>
        private static double[] GetMergedMaxDefaultValueForArrays(ref Variable fromVariable, ref Variable toVariable, bool isDisconnect)
        {
            var fromEle = fromVariable.State != null ? fromVariable.State.Arr.Element : fromVariable.Arr.Element;
            var toEle = toVariable.State != null ? toVariable.State.Arr.Element : toVariable.Arr.Element;
            double[] mergedDefaultValue = Array.Empty<double>();
            double[] toDefaultValue = Array.Empty<double>();
            if (isDisconnect)
            {
                toDefaultValue = GetDefaultValueForArrayVariable(ref toVariable);
            }
            if (fromEle != null && toEle != null && fromEle.Length != 0 && toEle.Length != 0 && fromEle.Length == toEle.Length)
            {
                mergedDefaultValue = new double[fromEle.Length];
                for (var i = 0; i < fromEle.Length; i++)
                {
                    var fromVal = fromEle[i].DefaultValue;
                    var toVal = isDisconnect ? i < toDefaultValue.Length ? toDefaultValue[i] : toEle[i].DefaultValue : toEle[i].DefaultValue;
                    mergedDefaultValue[i] = Math.Max(fromVal, toVal);
                }
            }

            return mergedDefaultValue;
        }
        private static bool HasSolidOrIonComponent(IFluidType fluidTypeLink)
        {
            // True if any component is marked solid or has a non-null charge. Such fluids keep
            // their raw compositions instead of being rescaled.
            return fluidTypeLink.FluidComponentDictionary.Any(c => c.Solid || c.Charge != null);
        }
        private static bool IsNormalized(IFluidType fluidTypeLink, double normalizeTolerance)
        {
            // Returns true when the component sum is positive and lies outside the tolerance band
            // around 1: 0.8 gives true, 1.0000005 gives false and 0 gives false. A true result
            // lets callers divide each composition by the sum.
            return fluidTypeLink.ComponentSum > 0 &&
                   (fluidTypeLink.ComponentSum < 1 - normalizeTolerance || fluidTypeLink.ComponentSum > 1 + normalizeTolerance);
        }
        /// <summary>
        /// Same precedence as the array path, with one difference: a fluid-type link on the to side
        /// applies on both connect and disconnect, and on disconnect its value is read from the
        /// fluid type.
        /// </summary>
        private static double GetMergedDefaultValueForScalars(ref Variable fromVariable, ref Variable toVariable, bool isDisconnect,
            ModelKernel toVarModelKernel)
        {
            double defaultVal;
            if (IsSpecifiedInAnyMode(fromVariable))
            {
                defaultVal = fromVariable.DefaultValue;
            }
            else if (!isDisconnect && IsSpecifiedInAnyMode(toVariable))
            {
                defaultVal = toVariable.DefaultValue;
            }
            else if (fromVariable.Declaration?.FluidTypeLinkVariable != null)
            {
                defaultVal = fromVariable.DefaultValue;
            }
            else if (toVariable.Declaration?.FluidTypeLinkVariable != null)
            {
                defaultVal = isDisconnect
                    ? GetDefaultValueFromFluidTypeLink(ref toVariable, 1, toVarModelKernel)[0]
                    : toVariable.DefaultValue;
            }
            // When the Variable has any spec on the declaration, we need to retain the declaration default value on merge.
            // Otherwise we need to retain the maximum default values. [REQ607686]
            // This calculation is irrelevant in Sim, but will be validated in SimExec reflow.
            else if (isDisconnect && toVariable.Declaration != null &&
                     (toVariable.Declaration.Process || toVariable.Declaration.FluidFlow || toVariable.Declaration.Dynamics))
            {
                // On disconnect, declared specs on the to side keep its declaration value instead
                // of the maximum.
                defaultVal = toVariable.Declaration.Value;
            }
            else
            {
                // The larger default is kept, for example 2 and 7 give 7. On disconnect the to
                // side contributes its declaration value.
                defaultVal = isDisconnect && toVariable.Declaration != null
                    ? Math.Max(fromVariable.DefaultValue, toVariable.Declaration.Value)
                    : Math.Max(fromVariable.DefaultValue, toVariable.DefaultValue);
            }
            return defaultVal;
        }

        /// <summary>
        /// Reads from State.Arr when a state exists, so connected variables return the same value.
        /// No elements gives 0, and an index outside the elements throws.
        /// </summary>
        private static double GetValueFromState(in Variable variable, int index)
        {
            var variableData = variable.Arr.Element;
            if (variable.State != null)
            {
                variableData = variable.State.Arr.Element;
            }

            if (variableData == null) return 0;

            if (index < 0 || index >= variableData.Length)
            {
                throw new IndexOutOfRangeException("variable index is invalid");
            }
            return variableData[index].GetValue();
        }

        /// <summary>
        /// With no elements, the scalar default comes from the state if there is one, otherwise
        /// from the declaration. With elements, the index is checked before the element's
        /// DefaultValue is read.
        /// </summary>
        public static double GetDefaultValue(in Variable variable, int index = 0)
        {
            var variableData = variable.Arr.Element;
            if (variable.State != null)
            {
                variableData = variable.State.Arr.Element;
            }

            if (variableData == null)
            {
                return variable.State == null ? variable.Declaration.Value : variable.State.DefaultValue;
            }

            if (index < 0 || index >= variableData.Length)
            {
                throw new IndexOutOfRangeException("variable index is invalid");
            }

            return variableData[index].DefaultValue;
        }

        public static string GetName(ref Variable d, ModelKernel m)
        {
            var arrayIndex = -1;
            return GetElementName(ref d, m, arrayIndex);
        }

        public static double GetValue(in Variable d)
        {
            var variableIndex = 0;
            return GetValueFromState(d, variableIndex);
        }
        public static double GetValue(in Variable d, int index)
        {
            return GetValueFromState(d, index);
        }

        /// <summary>
        /// Writes into the state's elements when there is a state, so the new value reaches every
        /// connected variable. A null or empty element array makes this a no-op, and the index is
        /// not range-checked here.
        /// </summary>
        public static void SetValue(ref Variable variable, double val, bool isSetByUser, SimulationMode simulationMode, int index = 0, bool isSetBySolver = false)
        {
            var vardata = variable.Arr.Element;
            if (variable.State != null)
            {
                vardata = variable.State.Arr.Element;
            }
            if (vardata != null && vardata.Length != 0)
            {
                vardata[index].SetValue(val, ref variable, simulationMode, isSetByUser, isSetBySolver);
            }
        }

        /// <summary>
        /// An index of -1 applies the flag to every element. The overridden-directly flag is
        /// recalculated afterwards, so it matches the new specification.
        /// </summary>
        public static void SetSpecification(ref Variable variable, bool isFixed, SimulationMode simulationMode, int index, ISimulationInternal sim)
        {
            var vardata = variable.Arr.Element;
            if (variable.State != null)
            {
                vardata = variable.State.Arr.Element;
            }
            if (index != -1)
            {
                vardata[index].SetIsSpecifiedInMode(simulationMode, isFixed, ref variable, (ISimulation)sim);
            }
            else if (vardata != null)
            {
                for (var i = 0; i < vardata.Length; i++)
                {
                    vardata[i].SetIsSpecifiedInMode(simulationMode, isFixed, ref variable, (ISimulation)sim);
                }
            }
            SetIsSpecifiedOverriddenDirectly(ref variable, simulationMode, sim, index);
        }

        /// <summary>
        /// The flag is always cleared first and then set only if the variable is overridden in the
        /// mode. For index -1, element 0 decides.
        /// </summary>
        private static void SetIsSpecifiedOverriddenDirectly(ref Variable variable, SimulationMode simulationMode, ISimulationInternal sim, int index)
        {
            ResetIsSpecifiedOverriddenDirectlyFlag(ref variable, simulationMode, sim, index);
            if (variable.IsSpecifiedOverriddenInMode(simulationMode, index == -1 ? 0 : index))
            {
                variable.SetIsSpecifiedOvDir(index, simulationMode, true);
            }
        }

        private static void ResetIsSpecifiedOverriddenDirectlyFlag(ref Variable variable, SimulationMode simulationMode, ISimulationInternal sim, int index)
        {
            variable.SetIsSpecifiedOvDir(index, simulationMode, false);
        }

        /// <summary>
        /// Returns false for null or empty elements or an index past the end, rather than throwing.
        /// </summary>
        public static bool IsSpecifiedInMode(ref Variable variable, SimulationMode simulationMode, int index)
        {
            var vardata = variable.Arr.Element;
            if (variable.State != null)
            {
                vardata = variable.State.Arr.Element;
            }
            return vardata != null && vardata.Length != 0 && index < vardata.Length && vardata[index].IsSpecifiedInMode(simulationMode, variable);
        }

        /// <summary>
        /// With no elements but a type, the answer comes from the state's merged specification when
        /// there is a state, otherwise from the type's mode flags; modes outside the three fall
        /// through to false. With elements, one specified element is enough: 3 elements with only
        /// element 1 specified give true.
        /// </summary>
        public static bool IsSpecifiedInMode(in Variable variable, SimulationMode simulationMode)
        {
            var variableData = variable.Arr.Element;
            if (variable.State != null)
            {
                variableData = variable.State.Arr.Element;
            }
            if (variableData == null && variable.LmVariableType != null)
            {
                if (variable.State != null)
                {
                    switch (simulationMode)
                    {
                        case SimulationMode.Process:
                            return variable.State.MergedSpecification.Process;
                        case SimulationMode.FluidFlow:
                            return variable.State.MergedSpecification.FluidFlow;
                        case SimulationMode.Dynamics:
                            return variable.State.MergedSpecification.Dynamic;
                    }
                }
                else
                {
                    switch (simulationMode)
                    {
                        case SimulationMode.Process:
                            return variable.LmVariableType.Process;
                        case SimulationMode.FluidFlow:
                            return variable.LmVariableType.FluidFlow;
                        case SimulationMode.Dynamics:
                            return variable.LmVariableType.Dynamics;
                    }
                }
            }
            else
            {
                if (variableData != null)
                {
                    for (var i = 0; i < variableData.Length; i++)
                    {
                        if (variableData[i].IsSpecifiedInMode(simulationMode, variable))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static bool IsSpecifiedOverridden(in Variable variable, SimulationMode simulationMode, int index = 0)
        {
            // Falls back to the variable's own elements when the state holds none, so the answer
            // still works before a state has elements.
            if (variable.State?.Arr.Element == null || variable.State.Arr.Element.Length == 0)
            {
                return variable.Arr.Element != null && variable.Arr.Element[index].IsSpecifiedOverridden(simulationMode);
            }

            return variable.State.Arr.Element != null && variable.State.Arr.Element[index].IsSpecifiedOverridden(simulationMode);
        }

        public static bool IsSpecifiedOverridden(in Variable variable, SimulationMode simulationMode)
        {
            // True if any element is overridden in the mode, checking the state's elements first
            // and then the variable's own.
            if (variable.State?.Arr.Element != null && variable.State.Arr.Element.Length != 0)
            {
                return variable.State.Arr.Element.Any(a => a.IsSpecifiedOverridden(simulationMode));
            }
            return variable.Arr.Element != null && variable.Arr.Element.Length != 0 &&
             variable.Arr.Element.Any(a => a.IsSpecifiedOverridden(simulationMode));
        }

        /// <summary>
        /// The dimension string picks the array kind. An empty string makes a scalar. A string with
        /// no dot is an integer literal or a compiled dimension expression. A dotted string is a
        /// fluid-type index or a port ".StreamList" reference.
        /// </summary>
        public static void SetupArrayInfo(ref Variable variable, string dimension, ModelKernel modelKernel, ISimulation simulation)
        {
            if (!string.IsNullOrEmpty(dimension))
            {
                var pos = dimension.IndexOf('.');
                if (pos == -1)
                {
                    SetupArrayWithIntegerIndexInfo(ref variable, dimension, modelKernel, simulation);
                }
                else
                {
                    SetupArrayWithFluidTypeOrStreamIndexInfo(ref variable, dimension, modelKernel, simulation, pos);
                }
            }
            else
            {
                SetupArrayWithScalarInfo(ref variable, modelKernel, simulation);
            }
        }
        private static void SetupArrayWithScalarInfo(ref Variable variable, ModelKernel modelKernel, ISimulation simulation)
        {
            // Resize runs first. For a variable with a state it moves the elements into State.Arr,
            // so the index type is written afterwards on whichever Arr now holds the data.
            Resize(ref variable, simulation, modelKernel, newSize: 1, ft: null, null, null, null);
            if (variable.State != null)
            {
                variable.State.Arr.IndexType = ArrayIndexType.None;
                variable.State.Arr.IndexInfo.E1 = 1;
            }
            else
            {
                variable.Arr.IndexType = ArrayIndexType.None;
                variable.Arr.IndexInfo.E1 = 1;
            }
        }

        public static IFluidType GetFluidTypeInfoBasedOnDim(in Variable variable, ModelKernel modelKernel)
        {
            // Returns null when the dimension is not a fluid index, when no parameter matches, or
            // when the first match is not a FluidTypeParameter.
            if (FluidComponentsHelper.ParseArrayIndexType(variable.LmVariableType.Dimension, out var dimName) != ArrayIndexType.None)
            {
                var parameterHandles = modelKernel.FindParameters(dimName, null, null, null);
                var fluidTypeParam = parameterHandles != null && parameterHandles.Count > 0 ? parameterHandles[0].Param as FluidTypeParameter : null;
                if (fluidTypeParam == null) { return null; }

                return fluidTypeParam.FluidType;
            }
            return null;
        }

        private static void SetupArrayWithFluidTypeOrStreamIndexInfo(ref Variable variable, string dimension, ModelKernel modelKernel, ISimulation simulation, int pos)
        {
            // Only the first matching parameter is used. The array size is the number of fluid
            // components of the parsed index type, and the index type is written before Resize
            // reads it.
            var indexType = FluidComponentsHelper.ParseArrayIndexType(dimension, out var parameterName);
            if (indexType != ArrayIndexType.None)
            {
                var parameterHandles = modelKernel.FindParameters(parameterName, null, null, null);
                var fluidTypeParam = parameterHandles != null && parameterHandles.Count > 0 ? parameterHandles[0].Param as FluidTypeParameter : null;
                var fluidType = fluidTypeParam?.FluidType;
                if (fluidType != null)
                {
                    var newSize = fluidType.GetFluidComponents(indexType).Count;
                    if (variable.State != null)
                    {
                        variable.State.Arr.IndexType = indexType;
                        variable.State.Arr.IndexInfo.E2 = fluidType;
                    }
                    else
                    {
                        variable.Arr.IndexType = indexType;
                        variable.Arr.IndexInfo.E2 = fluidType;
                    }

                    Resize(ref variable, simulation, modelKernel, newSize, fluidType, null, null, fluidTypeParam.Name);
                }
                else
                {
                    // No fluid type is resolved, so the array is not resized and only the bounds
                    // are refreshed from the declaration or link.
                    SetDefaultMinValue(ref variable, modelKernel);
                    SetDefaultMaxValue(ref variable, modelKernel);
                }
            }
            else
            {
                // The search starts at the first dot. A dimension of ".StreamList" finds position
                // 0, fails the > 0 test and throws; "In.StreamList" gives the port name "In".
                var specialVarPos = dimension.IndexOf(".StreamList", pos, StringComparison.OrdinalIgnoreCase);
                if (specialVarPos > 0)
                {
                    if (variable.State != null)
                    {
                        variable.State.Arr.IndexType = ArrayIndexType.Port;
                    }
                    else
                    {
                        variable.Arr.IndexType = ArrayIndexType.Port;
                    }

                    var portName = dimension.Substring(0, specialVarPos);
                    var portHandles = modelKernel.FindPorts(portName, null, null, null);
                    var port = portHandles != null && portHandles.Count > 0 ? portHandles[0].Port : null;
                    if (port != null)
                    {
                        // The size comes from the port's array. If no port is found, the index
                        // type is still Port but the array is left unresized.
                        Resize(ref variable, simulation, modelKernel, ArraySupportSvc<ModelKernel>.Size(ref port.Arr), null, null, null);
                        variable.Arr.IndexInfo.E3 = port.Arr.IndexInfo.E3 == null ? null : port.Arr.IndexInfo.E3.ToList();
                    }
                }
                else
                {
                    throw new ArgumentException("invalid dimension");
                }
            }
        }

        /// <summary>
        /// An integer literal sets the size directly. When a variable that has a state changes
        /// size, ModelKernel.UpdateConnectionsOnRemovalOfVariable runs before the resize.
        /// </summary>
        private static void SetupArrayWithIntegerIndexInfo(ref Variable variable, string dimension, ModelKernel modelKernel, ISimulation simulation)
        {
            var size = 0;
            if (Common.IsInteger(dimension, ref size))
            {
                if (variable.State != null)
                {
                    if (variable.ArraySize != size)
                    {
                        ModelKernel.UpdateConnectionsOnRemovalOfVariable(simulation, ref variable, modelKernel);
                    }
                }
                // The index type is written on the variable's own Arr; Resize then copies the
                // whole Arr into State.Arr when there is a state, so the shared state gets the
                // type too.
                variable.Arr.IndexType = ArrayIndexType.Integer;

                Resize(ref variable, simulation, modelKernel, size, null, null, null);
                if (variable.State != null)
                {
                    variable.State.Arr.IndexInfo.E1 = size;
                }
                else
                {
                    variable.Arr.IndexInfo.E1 = size;
                }
            }
            else
            {
                // When the dimension is not an integer, the compiled dimension expression is
                // evaluated against the parameters it names. A negative result is clamped to 0,
                // and with no compiled code the variable is left unchanged.
                var varType = variable.Declaration;
                var dimExprCompiledCode = varType.DimensionExpressionCompiledCode;
                var paramNames = varType.ParameterNames;
                if (dimExprCompiledCode != null)
                {
                    ParameterDictionary ph = SubmodelSvc.BuildParameterDictionaryForDimExpression(modelKernel, simulation, paramNames, true);

                    variable.Arr.IndexType = ArrayIndexType.Integer;

                    size = Math.Max(0, dimExprCompiledCode(ph));
                    if (variable.State != null)
                    {
                        if (variable.ArraySize != size)
                        {
                            ModelKernel.UpdateConnectionsOnRemovalOfVariable(simulation, ref variable, modelKernel);
                        }
                    }
                    Resize(ref variable, simulation, modelKernel, size, null, null, null);
                    if (variable.State != null)
                    {
                        variable.State.Arr.IndexInfo.E1 = size;
                    }
                    else
                    {
                        variable.Arr.IndexInfo.E1 = size;
                    }
                }
            }
        }

        /// <summary>
        /// The type is assigned before SetupArrayInfo because the array setup and default lookups
        /// read the declaration. Handlers run last so they see the final size, defaults and bounds.
        /// </summary>
        public static void SetType(ref Variable varInstance, IVariable varType, ModelKernel model, Simulation sim, bool invokeHandlers = true)
        {
            varInstance.LmVariableType = varType;
            SetupArrayInfo(ref varInstance, varType.Dimension, model, sim);
            varInstance.ApplyDefaultDisplayUnits(sim);
            SystemVariableRecorder.RecordTotalizedVariable(sim, model, varType);

            if (invokeHandlers)
            {
                InvokeVariableEventHandlersOnSetType(ref varInstance, model, sim);
            }
        }

        internal static void InvokeVariableEventHandlersOnSetType(ref Variable varInstance, ModelKernel model, ISimulation sim)
        {
            foreach (var handler in Handlers)
            {
                handler.OnVariableTypeChanged(sim, model, ref varInstance, TypeChangeScope.Full);
            }
        }

        /// <summary>
        /// The state's elements are moved into the variable's own Arr so ArraySupportSvc can resize
        /// them in place, and afterwards they are moved back into State.Arr with the variable's own
        /// element reference cleared. Defaults and min/max are refreshed whether or not the size
        /// changed.
        /// </summary>
        public static void Resize(ref Variable variable, ISimulation simulation, ModelKernel modelKernel, int newSize,
            IFluidType ft, IReadOnlyList<(int, int)> indexesToUpdate = null,
            IReadOnlyList<(string, int)> newlyIncludedComponentNames = null, string fluidTypeParameterName = null)
        {
            var arrElements = variable.Arr.Element;
            var allowInputRequestOnResize = false;
            if (variable.State != null)
            {
                arrElements = variable.State.Arr.Element;
            }
            var oldSize = 0;
            variable.Arr.Element = arrElements;
            var indexesToUpdateAvailable = indexesToUpdate != null ? indexesToUpdate.Count > 0 : false;
            // Runs only when ResizeElement returns true. TotalVariableCount moves by the
            // difference: 3 to 5 adds 2, and 5 to 3 subtracts 2.
            if (ArraySupportSvc<VariableData>.ResizeElement(ref variable.Arr, newSize, ref oldSize, indexesToUpdate))
            {
                modelKernel.TotalVariableCount += ((newSize - oldSize));
                variable.UpdateIsSpecifiedOverriddenDirectlyDictionaryOnResize(indexesToUpdate);

                var varIsSpecifiedInCurrentMode = variable.IsSpecifiedInMode(simulation.CurrentSimulationMode);
                // When the index map covers every old element and component names are supplied,
                // each named element is restored from ExcludedArrayElement or created new at its
                // given index. Restored names are removed only after the loop finishes.
                if (indexesToUpdate != null && indexesToUpdate.Count == oldSize && newlyIncludedComponentNames != null
                    && newlyIncludedComponentNames.Count > 0) // Restore the variable data if it exists in ExcludedArrayElement dictionary.
                {
                    var restoredArrayComponents = new List<string>(newlyIncludedComponentNames.Count);
                    for (var i = 0; i < newlyIncludedComponentNames.Count; i++)
                    {
                        if (variable.ExcludedArrayElement != null &&
                            variable.ExcludedArrayElement.TryGetValue(newlyIncludedComponentNames[i].Item1, out var excludedVarData))
                        {
                            variable.Arr.Element[newlyIncludedComponentNames[i].Item2] = excludedVarData;
                            restoredArrayComponents.Add(newlyIncludedComponentNames[i].Item1);
                        }
                        else
                        {
                            AddNewArrayElement(ref variable, newlyIncludedComponentNames[i].Item2, varIsSpecifiedInCurrentMode);
                        }
                    }

                    foreach (var restoredArrayComponent in restoredArrayComponents)
                    {
                        variable.ExcludedArrayElement.Remove(restoredArrayComponent);
                    }
                }
                else
                {
                    // Only slots from oldSize upward get new elements, so shrinking adds none and
                    // growing from 2 to 4 fills indexes 2 and 3.
                    for (var i = oldSize; i < newSize; i++)
                    {
                        AddNewArrayElement(ref variable, i, varIsSpecifiedInCurrentMode);
                    }
                }
            }

            // Taken when the user is applying this fluid type as a new fluid type parameter, the
            // variable is compositional and there is no index remap. Every element's default is
            // reset to the declaration value with tracking, and forceTrackingDefault is then
            // passed on to the link update.
            if (simulation.ParameterThatIsBeingChangedByUser?.LmParameterDataType == LmParameterDataType.FluidType && ft != null
                && ft.Equals(simulation.NewFluidTypeBeingApplied.Item1) && !simulation.NewFluidTypeBeingApplied.Item2
                && variable.IsCompositional && !indexesToUpdateAvailable)
            {
                for (var i = 0; i < newSize; i++)
                {
                    variable.Arr.Element[i].SetDefaultValue(variable.Declaration.Value, true);
                }
                allowInputRequestOnResize = true;
            }

            if (variable.State != null)
            {
                variable.State.Arr = variable.Arr;
                variable.Arr.Element = null;
            }

            SetDefaultValueFromFluidTypeLink(ref variable, newSize, ft, fluidTypeParameterName, modelKernel, null, 0,
                 allowInputRequestOnResize, variable.IsSetByUser, simulation);
            SetDefaultMinValue(ref variable, modelKernel);
            SetDefaultMaxValue(ref variable, modelKernel);
        }

        /// <summary>
        /// A new element starts from the state's shared default when one exists, otherwise from the
        /// declaration value. It tracks its default, and its specified flag follows the variable's
        /// current mode.
        /// </summary>
        private static void AddNewArrayElement(ref Variable variable, int arrayIndex, bool varIsSpecified)
        {
            var newVarDataObj = new VariableData(varIsSpecified);
            newVarDataObj.SetDefaultValue(variable.State != null ? variable.State.DefaultValue : variable.Declaration.Value, true);
            variable.Arr.Element[arrayIndex] = newVarDataObj;
        }

        /// <summary>
        /// A display name that doesn't resolve returns with no change. Without a fluid-type link,
        /// each element gets the declaration value and keeps tracking unless forced. On disconnect
        /// each element keeps its own IsSetByUser flag. With a link, no simulation is passed, so
        /// the connected-group check is skipped.
        /// </summary>
        public static void ResetDefaultValue(ref Variable variable, ModelKernel modelKernel, string arrayIndexName = null,
            bool forceTrackingDefault = true, bool isSetByUser = true, bool isDisconnectVariable = false)
        {
            var index = 0;
            if (!string.IsNullOrEmpty(arrayIndexName))
            {
                index = variable.GetArrayIndexBasedOnDisplayIndexName(arrayIndexName);
                if (index == -1)
                {
                    return;
                }
            }

            var size = Size(ref variable);
            if (string.IsNullOrEmpty(variable.Declaration.FluidTypeLinkVariable))
            {
                if (!string.IsNullOrEmpty(arrayIndexName))
                {
                    variable.SetDefaultValue(index, variable.Declaration.Value, forceTrackingDefault || variable.GetIsTrackingDefault(index), isSetByUser);
                    return;
                }

                for (var i = 0; i < size; i++)
                {
                    variable.SetDefaultValue(i, variable.Declaration.Value, forceTrackingDefault || variable.GetIsTrackingDefault(i),
                        isDisconnectVariable ? variable.GetIsSetByUser(i) : isSetByUser);
                }
            }
            else
            {
                SetDefaultValueFromFluidTypeLink(ref variable, size, null, null, modelKernel, arrayIndexName, index, forceTrackingDefault,
                    isSetByUser);
            }
        }

        /// <summary>
        /// Returns false only when the variable is in a non-empty group, declares no mode spec, and
        /// some group member found in the dictionary is specified at this index in the current
        /// mode.
        /// </summary>
        private static bool CanUseFluidTypeLinkBasedDefault(ref Variable variable, int index, ISimulation simulation)
        {
            if (variable.ConnectedVariableGroup == null || variable.ConnectedVariableGroup.Count == 0)
            {
                return true;
            }

            if (variable.Declaration.Process || variable.Declaration.FluidFlow || variable.Declaration.Dynamics)
            {
                return true;
            }

            foreach (var varObjectId in variable.ConnectedVariableGroup)
            {
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(varObjectId, out var retVal))
                {
                    ref var variableRef = ref ((ModelKernel)retVal.simObject).Variables.A[retVal.index];
                    if (variableRef.IsSpecifiedInMode(simulation.CurrentSimulationMode, index))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The link is "Parameter.Property", split on dots, and must have exactly two parts. The
        /// first part must match the fluid type parameter name, ignoring case. For Composition, the
        /// component compositions are ordered by SequenceId; otherwise the property's value, or 0,
        /// is copied to every element. Example: compositions 2, 3 and 5 sum to 10 and become 0.2,
        /// 0.3 and 0.5 for a Mass_Composition variable with no solids or ions.
        /// </summary>
        internal static void SetDefaultValueFromFluidTypeLink(ref Variable variable, int newSize, IFluidType ft,
            string fluidTypeParameterName, ModelKernel modelKernel = null, string arrayIndexName = null, int index = 0,
             bool forceTrackingDefault = true, bool isSetByUser = true, ISimulation simulation = null)
        {
            if (newSize > 0 && !string.IsNullOrEmpty(variable.Declaration.FluidTypeLinkVariable))
            {
                if (simulation != null && !CanUseFluidTypeLinkBasedDefault(ref variable, index, simulation))
                {
                    return;
                }
                var fluidVarInfo = variable.Declaration.FluidTypeLinkVariable.Split('.');
                var fluidTypeLink = ft;
                var fluidTypeName = fluidTypeParameterName;
                // With no fluid type passed in, the parameter named in the link is looked up on
                // the model, and its name is used for the check below.
                if (fluidTypeLink == null && modelKernel != null)
                {
                    var fluidTypeParam = modelKernel.GetFluidTypeParameter(fluidVarInfo[0]);
                    if (fluidTypeParam != null)
                    {
                        fluidTypeLink = fluidTypeParam.FluidType;
                        fluidTypeName = fluidTypeParam.Name;
                    }
                }
                if (fluidVarInfo.Length == 2 && string.Compare(fluidVarInfo[0], fluidTypeName, StringComparison.OrdinalIgnoreCase) == 0 &&
                    fluidTypeLink != null) //We only support link to current fluidtype
                {
                    if (string.Compare(fluidVarInfo[1], "Composition", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        List<double> compositions;
                        if (fluidTypeLink.FluidComponentDictionary.Count == newSize)
                        {
                            var isNormalized = IsNormalized(fluidTypeLink, normalizeTolerance);
                            var containsIonOrSolid = HasSolidOrIonComponent(fluidTypeLink);
                            if ((variable.VarType == "Mass_Composition" || variable.VarType == "Mole_Composition") && isNormalized && !containsIonOrSolid)
                            {
                                compositions = fluidTypeLink.FluidComponentDictionary.OrderBy(a => a.SequenceId)
                                    .Select(a => a.Composition / fluidTypeLink.ComponentSum).ToList();
                            }
                            else
                            {
                                compositions = fluidTypeLink.FluidComponentDictionary.LmSimObjectList.OrderBy(a => a.SequenceId).
                                    Select(a => a.Composition).ToList();
                            }


                            if (!string.IsNullOrEmpty(arrayIndexName))
                            {
                                variable.SetDefaultValue(index, compositions[index], forceTrackingDefault || variable.GetIsTrackingDefault(index), isSetByUser);
                                return;
                            }

                            // In the loop each element keeps its own IsSetByUser flag, whereas the
                            // single-element path above uses the isSetByUser argument.
                            for (var i = 0; i < newSize; i++)
                            {
                                variable.SetDefaultValue(i, compositions[i], forceTrackingDefault || variable.GetIsTrackingDefault(i),
                                    variable.GetIsSetByUser(i));
                            }
                        }
                        else
                        {
                            // The component count doesn't match newSize, so only the components of
                            // the variable's index type are used, with raw compositions and no
                            // rescaling, and only when their count equals the array size.
                            var fluidComponentsToLink =
                                fluidTypeLink.GetFluidComponents(GetArrayIndexType(ref variable));

                            if (fluidComponentsToLink.Count == variable.ArraySize)
                            {
                                for (var i = 0; i < fluidComponentsToLink.Count; i++)
                                {
                                    variable.SetDefaultValue(i, fluidComponentsToLink[i].Composition, forceTrackingDefault || variable.GetIsTrackingDefault(i), isSetByUser);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(arrayIndexName))
                        {
                            variable.SetDefaultValue(index, fluidTypeLink.GetParameterValue(fluidVarInfo[1]) ?? 0, forceTrackingDefault || variable.GetIsTrackingDefault(index), isSetByUser);
                            return;
                        }

                        var val = fluidTypeLink.GetParameterValue(fluidVarInfo[1]) ?? 0;
                        for (var i = 0; i < newSize; i++)
                        {
                            variable.SetDefaultValue(i, val, forceTrackingDefault || variable.GetIsTrackingDefault(i), isSetByUser);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes link-based defaults without writing them to the variable. Any slot the link
        /// cannot fill stays 0. The rescale rule matches SetDefaultValueFromFluidTypeLink, and only
        /// the first parameter found is used.
        /// </summary>
        private static double[] GetDefaultValueFromFluidTypeLink(ref Variable variable, int newSize, ModelKernel modelKernel)
        {
            var defaultValue = new double[newSize];
            if (newSize > 0 && !string.IsNullOrEmpty(variable.Declaration.FluidTypeLinkVariable))
            {
                var fluidVarInfo = variable.Declaration.FluidTypeLinkVariable.Split('.');
                if (fluidVarInfo.Length == 2)
                {
                    //We only support link to current fluidtype
                    var fluidTypeParam = modelKernel.FindParameters(fluidVarInfo[0], null, null, null)[0].Param as FluidTypeParameter;
                    var fluidTypeLink = fluidTypeParam?.FluidType;
                    if (string.Compare(fluidVarInfo[1], "Composition", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        if (fluidTypeLink != null && fluidTypeLink.FluidComponentDictionary.Count == newSize)
                        {
                            var containsSolidComponent = fluidTypeLink.FluidComponentDictionary.Any(a => a.Solid);
                            var containsIonComponent = fluidTypeLink.FluidComponentDictionary.Any(a => a.Charge != null);
                            var isNormalized = fluidTypeLink.ComponentSum > 0 &&
                                               (fluidTypeLink.ComponentSum < 1 - normalizeTolerance ||
                                                fluidTypeLink.ComponentSum > 1 + normalizeTolerance);
                            var compositions =
                                (variable.VarType != null &&
                                 (variable.VarType.Equals("Mass_Composition", StringComparison.Ordinal) ||
                                 variable.VarType.Equals("Mole_Composition", StringComparison.Ordinal))) &&
                                isNormalized && !containsSolidComponent && !containsIonComponent
                                    ? fluidTypeLink.FluidComponentDictionary.OrderBy(a => a.SequenceId).Select(
                                        a => a.Composition / fluidTypeLink.ComponentSum).ToList()
                                    : fluidTypeLink.FluidComponentDictionary.OrderBy(a => a.SequenceId)
                                        .Select(a => a.Composition).ToList();

                            for (var i = 0; i < newSize; i++)
                            {
                                defaultValue[i] = compositions[i];
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < newSize; i++)
                        {
                            defaultValue[i] = fluidTypeLink?.GetParameterValue(fluidVarInfo[1]) ?? 0;
                        }
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// A link wins. With a state, a disconnect or a variable with no connections resets the min
        /// to the declaration, while a connected variable keeps the larger of the state min and the
        /// declaration min: state 5 and declared 0 give 5.
        /// </summary>
        public static void SetDefaultMinValue(ref Variable variable, ModelKernel modelKernel, bool isDisconnect = false)
        {
            if (!string.IsNullOrEmpty(variable.Declaration.FluidTypeLinkVariableMin))
            {
                SetMinValueFromFluidTypeLink(ref variable, modelKernel);
            }
            else if (variable.State != null)
            {
                variable.State.MinValue = isDisconnect || !variable.HasConnectedVariables ? variable.Declaration.MinValue :
                    Math.Max(variable.State.MinValue, variable.Declaration.MinValue); //Get Max of all connected vars
            }
            else
            {
                variable.MinDefault = variable.Declaration.MinValue;
            }
        }

        /// <summary>
        /// Mirror of SetDefaultMinValue: with connections, the smaller of the state max and the
        /// declaration max is kept.
        /// </summary>
        public static void SetDefaultMaxValue(ref Variable variable, ModelKernel modelKernel, bool isDisconnect = false)
        {
            if (!string.IsNullOrEmpty(variable.Declaration.FluidTypeLinkVariableMax))
            {
                SetMaxValueFromFluidTypeLink(ref variable, modelKernel);
            }
            else if (variable.State != null)
            {
                variable.State.MaxValue = isDisconnect || !variable.HasConnectedVariables ? variable.Declaration.MaxValue : Math.Min(variable.State.MaxValue, variable.Declaration.MaxValue);
            }
            else
            {
                variable.MaxDefault = variable.Declaration.MaxValue;
            }
        }

        /// <summary>
        /// Needs a two-part link and a model. An unknown parameter leaves the bound unchanged, and
        /// a missing property value gives 0.
        /// </summary>
        internal static void SetMinValueFromFluidTypeLink(ref Variable variable, ModelKernel modelKernel)
        {
            var fluidVarInfo = variable.Declaration.FluidTypeLinkVariableMin.Split('.');
            if (fluidVarInfo.Length == 2 && modelKernel != null)
            {
                var fluidTypeParam = modelKernel.GetFluidTypeParameter(fluidVarInfo[0]);
                if (fluidTypeParam != null)
                {
                    var fluidTypeLink = fluidTypeParam.FluidType;
                    if (fluidTypeLink != null)
                    {
                        if (variable.State != null)
                        {
                            variable.State.MinValue = fluidTypeLink.GetParameterValue(fluidVarInfo[1]) ?? 0;
                        }
                        else { variable.MinDefault = fluidTypeLink.GetParameterValue(fluidVarInfo[1]) ?? 0; }
                    }
                    else
                    {
                        variable.MinDefault = variable.Declaration.MinValue;
                    }
                }
            }
        }

        /// <summary>
        /// Same resolution as SetMinValueFromFluidTypeLink, applied to the max bound.
        /// </summary>
        internal static void SetMaxValueFromFluidTypeLink(ref Variable variable, ModelKernel modelKernel)
        {
            var fluidVarInfo = variable.Declaration.FluidTypeLinkVariableMax.Split('.');
            if (fluidVarInfo.Length == 2 && modelKernel != null)
            {
                var fluidTypeParam = modelKernel.GetFluidTypeParameter(fluidVarInfo[0]);
                if (fluidTypeParam != null)
                {
                    var fluidTypeLink = fluidTypeParam.FluidType;
                    if (fluidTypeLink != null)
                    {
                        if (variable.State != null)
                        {
                            variable.State.MaxValue = fluidTypeLink.GetParameterValue(fluidVarInfo[1]) ?? 0;
                        }
                        else { variable.MaxDefault = fluidTypeLink.GetParameterValue(fluidVarInfo[1]) ?? 0; }
                    }
                    else
                    {
                        variable.MaxDefault = variable.Declaration.MaxValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 whenever the link cannot be resolved, which GetMergedMinValue and
        /// GetMergedMaxValue then use as the bound.
        /// </summary>
        private static double GetMinOrMaxValueFromFluidTypeLink(ModelKernel modelKernel, string fluidTypeLinkVariableMinOrMax)
        {
            var fluidVarInfo = fluidTypeLinkVariableMinOrMax.Split('.');
            if (fluidVarInfo.Length == 2 && modelKernel != null)
            {
                var fluidTypeParam = modelKernel.GetFluidTypeParameter(fluidVarInfo[0]);
                if (fluidTypeParam != null)
                {
                    var fluidTypeLink = fluidTypeParam.FluidType;
                    return fluidTypeLink?.GetParameterValue(fluidVarInfo[1]) ?? 0;
                }
            }
            return 0;
        }

        public static void AddReference(ref Variable d, (long varObjectId, bool isInputVariable) variableTarget)
        {
            d.AddVariableIntoConnectionRef(variableTarget);
        }

        public static void RemoveReference(ref Variable d, long varObjectId)
        {
            d.RemoveVariableFromConnectionRef(varObjectId);
        }

        /// <summary>
        /// The state's array is measured when there is one, so connected variables report the same
        /// size.
        /// </summary>
        public static int Size(ref Variable d)
        {
            var arr = d.State?.Arr ?? d.Arr;
            return ArraySupportSvc<VariableData>.Size(ref arr);
        }

        /// <summary>
        /// The variable's display name for one element (e.g. "T[2]", "x[H2O]"); -1 gives the plain name.
        /// </summary>
        public static string GetElementName(this ref Variable d, ModelKernel m, int index = -1)
        {
            var arr = d.State?.Arr ?? d.Arr;
            return ArraySupportSvc<VariableData>.GetElementNameOfArrSupp(ref arr, d.Name, index);
        }

        public static int GetElementIndexBasedOnDisplayName(ref Variable d, string displayIndexName)
        {
            return d.GetArrayIndexBasedOnDisplayIndexName(displayIndexName);
        }

        public static ArrayIndexType GetArrayIndexType(ref Variable d)
        {
            return d.State == null ? d.Arr.IndexType : d.State.Arr.IndexType;
        }

        public static ArrayIndexInfo GetArrayIndexInfo(ref Variable d)
        {
            return d.State == null ? d.Arr.IndexInfo : d.State.Arr.IndexInfo;
        }

        /// <summary>
        /// True if the variable is specified in Process, FluidFlow or Dynamics.
        /// </summary>
        private static bool IsSpecifiedInAnyMode(in Variable fromVariable)
        {
            return fromVariable.IsSpecifiedInMode(SimulationMode.Process)
                   || fromVariable.IsSpecifiedInMode(SimulationMode.FluidFlow)
                   || fromVariable.IsSpecifiedInMode(SimulationMode.Dynamics);
        }
        /// <summary>
        /// Repeats the declaration value once per element: size 3 with value 1.5 gives [1.5, 1.5,
        /// 1.5].
        /// </summary>
        private static double[] GetDefaultValueForArrayVariable(ref Variable variable)
        {
            var arraySize = Size(ref variable);
            var variableDefaultValues = new double[arraySize];
            for (var i = 0; i < arraySize; i++)
            {
                variableDefaultValues[i] = variable.Declaration.Value;
            }
            return variableDefaultValues;

        }

        /// <summary>
        /// Copies each element's current default, preferring the state's elements; no elements
        /// gives an empty array.
        /// </summary>
        private static double[] GetMergedDefaultValueForArrays(ref Variable variable)
        {
            var eleArr = variable.State != null ? variable.State.Arr.Element : variable.Arr.Element;
            double[] defaultValue = Array.Empty<double>();
            if (eleArr != null && eleArr.Length != 0)
            {
                defaultValue = new double[eleArr.Length];
                for (var i = 0; i < eleArr.Length; i++)
                {
                    defaultValue[i] = eleArr[i].DefaultValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// This is the one time generated string that is used to display array index
        /// "element[2.0].ar2[7]" => 7
        /// </summary>
        /// <param name="variableElementFullName"></param>
        /// <returns></returns>
        public static string GetArrayElementIndexNameFromFullName(string variableElementFullName)
        {
            // "x[H2O]" gives "H2O". "T" gives null, and "a[1]b" also gives null because the last
            // character must be ']'.
            var index = variableElementFullName.LastIndexOf('[');
            if (index > -1 && variableElementFullName[variableElementFullName.Length - 1] == ']')
            {
                return variableElementFullName.Substring(index + 1, variableElementFullName.LastIndexOf(']') - index - 1);
            }
            return null;
        }

        public static ref Variable GetVariableRef(IVariableInstance variableInstance)
        {
            // The cast throws InvalidCastException for any IVariableInstance that is not a
            // VariableWrapper.
            return ref ((VariableWrapper)variableInstance).VariableRef;
        }

        public static ArraySupportVectorType GetVariableVectorType(ref Variable variable)
        {
            // All five fluid index types map to FluidType; None and any unlisted type stay Scalar.
            var vectorType = ArraySupportVectorType.Scalar;
            switch (GetArrayIndexType(ref variable))
            {
                case ArrayIndexType.Integer:
                    vectorType = ArraySupportVectorType.Integer;
                    break;
                case ArrayIndexType.Fluid:
                case ArrayIndexType.FluidSolids:
                case ArrayIndexType.FluidHenry:
                case ArrayIndexType.FluidIons:
                case ArrayIndexType.FluidSolvents:
                    vectorType = ArraySupportVectorType.FluidType;
                    break;
                case ArrayIndexType.Port:
                    vectorType = ArraySupportVectorType.PortArray;
                    break;
            }

            return vectorType;
        }

        public static void SetDefaultMinMaxValuesFromFluidTypeLink<TV>(ref Variable variable, BaseParameter<TV> baseParameter,
            ModelKernel modelKernel, bool forceTrackingDefault, ISimulation simulation = null)
        {
            // A parameter that is not a fluid type gives a null fluid type, so the link lookup
            // falls back to the model's parameters. The revision is bumped last, after defaults,
            // bounds and handlers.
            var fluid = (object)baseParameter as FluidTypeParameter;
            SetDefaultValueFromFluidTypeLink(ref variable, Size(ref variable), fluid?.FluidType, baseParameter.Name,
                modelKernel, null, 0, forceTrackingDefault, variable.IsSetByUser, simulation);
            SetDefaultMinValue(ref variable, modelKernel);
            SetDefaultMaxValue(ref variable, modelKernel);
            if (simulation != null)
            {
                InvokeVariableEventHandlersOnSetType(ref variable, modelKernel, simulation);
            }
            variable.Revision += 1;
        }

        public static void UpdateVarType(ref Variable variable, string VarType, ModelKernel modelKernel, ISimulation simulation = null)
        {
            // VarType is set first because the composition rescale in the default reset checks for
            // Mass_Composition or Mole_Composition.
            variable.VarType = VarType;
            variable.ApplyDefaultDisplayUnits(simulation);
            ResetDefaultValue(ref variable, modelKernel, isSetByUser: variable.IsSetByUser);
            SetDefaultMinValue(ref variable, modelKernel);
            SetDefaultMaxValue(ref variable, modelKernel);
            variable.Revision += 1;
        }


        public static int UpdateStaleStatusForDependentVars(ref Variable variableRef, Simulation sim)
        {
            // No analyzer results, or no solvable blocks, returns 0 without changing anything.
            if (sim.SolnSimulation.AnalyzerResults == null || sim.SolnSimulation.AnalyzerResults.Solvable.Count == 0)
            {
                return 0;
            }
            var staleVarsSetCount = 0;
            var modifiedVarsList = new List<int>()
            { sim.SolnSimulation.Analyzable.VariableIdIndexMap[variableRef.ObjectId] };
            // The changed variable's analyzer index finds the blocks that depend on it. Those
            // blocks are reset, and every variable they assign is marked stale.
            var dependentBlocks = sim.SolnSimulation.AnalyzerResults.Solvable.GetDependentBlocksFromVariables(modifiedVarsList);

            foreach (var blockIndex in dependentBlocks)
            {
                sim.SolnSimulation.AnalyzerResults.Solvable[blockIndex].ResetStatus(false);
            }

            var assignedVariables = sim.SolnSimulation.AnalyzerResults.Solvable.GetAssignedVariablesFromBlocks(dependentBlocks);
            foreach (var varIndex in assignedVariables)
            {
                var indexPair = sim.SolnSimulation.Analyzable.VariableIndexIdMap[varIndex];
                var variableBlob = sim.PrimaryKeyVariableDictionary[indexPair.VariableId];
                ref var varRef = ref ((ModelKernel)variableBlob.simObject).Variables.A[variableBlob.index];
                // Variables that are already stale are not counted, so 3 assigned variables with 1
                // already stale return 2.
                if (varRef.SolvedStatus != SolvedStatusReason.OverspecifiedOrStale)
                {
                    staleVarsSetCount++;
                    varRef.SetSolvedStatus(SolvedStatusReason.OverspecifiedOrStale, "This variable is not solved.", sim, indexPair.VariableFlatIndex);
                }
            }
            return staleVarsSetCount;
        }

        /// <summary>
        /// Walks every variable in the simulation and marks each element stale unless it is
        /// specified in the current mode or already has the OverspecifiedOrStale or OverUnderSolved
        /// status.
        /// </summary>
        public static void SetAllCalculatedVariablesStaleInSim(ISimulation sim)
        {
            foreach (var primaryKeyVariableKvp in sim.PrimaryKeyVariableDictionary)
            {
                ref var variableRef = ref ((ModelKernel)primaryKeyVariableKvp.Value.simObject).Variables.A[primaryKeyVariableKvp.Value.index];
                if (variableRef.IsArrayVariableWithNoElements)
                {
                    continue;
                }
                var variableDataArray = variableRef.GetVariableDataArray();
                if (variableDataArray != null)
                {
                    for (var i = 0; i < variableDataArray.Length; i++)
                    {
                        if (variableDataArray[i].IsSpecifiedInMode(sim.CurrentSimulationMode, variableRef))
                        {
                            continue;
                        }
                        if (variableDataArray[i].SolvedStatus.Equals(SolvedStatusReason.OverspecifiedOrStale) ||
                            variableDataArray[i].SolvedStatus.Equals(SolvedStatusReason.OverUnderSolved))
                        {
                            continue;
                        }
                        variableDataArray[i].SetSolvedStatus(SolvedStatusReason.OverspecifiedOrStale, "Stale", sim, variableRef);
                    }
                }
            }
        }
        /// <summary>
        /// This is a safe-guard method to ensure the cache index is always valid
        /// The check will fail in any of the following cases:
        /// 1. The variable at the cache index is destroyed
        /// 2. The variable at the cached index belongs to a different submodel / model
        /// </summary>
        /// <param name="modelKernel"></param>
        /// <param name="varIndex"></param>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public static int CheckIdAndGetVarIndex(ModelKernel modelKernel, int varIndex, long objectId)
        {
            // The cached index is kept when it is in range and its ObjectId matches. Otherwise a
            // linear scan looks for the id, and if the id is not found the cached index is
            // returned unchanged.
            if (varIndex >= modelKernel.Variables.Count || objectId != modelKernel.Variables.A[varIndex].ObjectId)
            {
                var foundIndex = -1;
                for (var i = 0; i < modelKernel.VariableCount; i++)
                {
                    if (modelKernel.Variables.A[i].ObjectId == objectId)
                    {
                        foundIndex = i;
                        break;
                    }
                }
                if (foundIndex != -1)
                {
                    varIndex = foundIndex;
                }
            }
            return varIndex;
        }

        public static string GetVariableFullName(ref Variable varInstance, ModelKernel m, int elementIndex)
        {
            // Variables on a flowsheet-level model use just the element name; deeper models are
            // prefixed with the submodel's full name and a dot.
            var fullName = m.container is Flowsheet
                ? $"{GetElementName(ref varInstance, m, elementIndex)}"
                : $"{m.GetSubmodelFullName()}.{GetElementName(ref varInstance, m, elementIndex)}";

            return fullName;
        }

        /// <summary>
        /// Does anything only if the pre-disconnect state was global. An undeclared variable has
        /// its flag recalculated from its group, a declared-global variable gets the flag back on
        /// its state, and tracking-global-off carries over while the variable stays global.
        /// </summary>
        internal static void SetGlobalStateOnVarConnectionDisconnect(ref Variable variable, ISimulation sim,
            VariableState oldVariableState)
        {
            if (oldVariableState.IsGlobal)
            {
                if (!variable.Declaration.IsGlobal)
                {
                    ResetGlobalStateBasedOnTheConnGroup(ref variable, sim);
                }
                else if (!variable.IsGlobal && variable.State != null)
                {
                    variable.State.IsGlobal = true;
                }

                if (oldVariableState.IsTrackingGlobalOff && variable.IsGlobal)
                {
                    variable.IsTrackingGlobalOff = true;
                }
            }
        }

        private static void SetGlobalStateOnVarConnectionConnect(ref Variable fromVariable, ref Variable toVariable,
           VariableState mergedVariableState, ISimulation simulation)
        {
            // Either side being global makes the merged state global, and either side
            // tracking-global-off carries that flag into the merged state too.
            if (fromVariable.IsGlobal || toVariable.IsGlobal)
            {
                if (!mergedVariableState.IsGlobal)
                {
                    mergedVariableState.IsGlobal = true;
                }
                if (fromVariable.IsTrackingGlobalOff || toVariable.IsTrackingGlobalOff)
                {
                    if (!mergedVariableState.IsTrackingGlobalOff)
                    {
                        mergedVariableState.IsTrackingGlobalOff = true;
                    }
                }
            }
        }

        private static void ResetGlobalStateBasedOnTheConnGroup(ref Variable variable, ISimulation sim)
        {
            // True if any group member found in the dictionary is declared global. A null group
            // leaves anyVarISGlobal null, so no reset happens.
            var anyVarISGlobal = variable.State?.ConnectedVariableGroup?.Any(varObjectId =>
            {
                if (sim.PrimaryKeyVariableDictionary.TryGetValue(varObjectId, out var retVal))
                {
                    ref var mergedVariableRef = ref ((ModelKernel)retVal.simObject).Variables.A[retVal.index];
                    if (mergedVariableRef.Declaration.IsGlobal)
                    {
                        return true;
                    }
                }
                return false;
            });

            // With no declared-global member left, both flags are cleared and the variable is
            // removed from the globals container.
            if (anyVarISGlobal != null && !(bool)anyVarISGlobal)
            {
                variable.State.IsGlobal = false;
                variable.State.IsTrackingGlobalOff = false;
                sim.GlobalsContainer.RemoveGlobalVariable(variable.ObjectId);
            }
        }

        internal static void SetInvariantStateOnVarConnectionConnect(ref Variable fromVariable, ref Variable toVariable,
           VariableState variableState)
        {
            // Either side being invariant makes the merged state invariant; it is never cleared
            // here.
            if ((fromVariable.IsInvariant || toVariable.IsInvariant) && !variableState.IsInvariant)
            {
                variableState.IsInvariant = true;
            }
        }

        internal static void SetInvariantStateOnVarConnectionDisconnect(ref Variable variable, ISimulation sim, VariableState variableState)
        {
            if (variableState.IsInvariant)
            {
                SetInvariantStateBasedOnTheConnGroup(ref variable, sim);
            }
        }

        /// <summary>
        /// The invariant flag is recalculated from the group's declarations. A missing state or
        /// group leaves it unchanged.
        /// </summary>
        internal static void SetInvariantStateBasedOnTheConnGroup(ref Variable variable, ISimulation sim)
        {
            var anyVarISInvariant = variable.State?.ConnectedVariableGroup?.Any(varObjectId =>
            {
                if (sim.PrimaryKeyVariableDictionary.TryGetValue(varObjectId, out var retVal))
                {
                    ref var mergedVariableRef = ref ((ModelKernel)retVal.simObject).Variables.A[retVal.index];
                    if (mergedVariableRef.Declaration.IsInvariant)
                    {
                        return true;
                    }
                }
                return false;
            });

            if (anyVarISInvariant != null)
            {
                if ((bool)anyVarISInvariant)
                {
                    variable.State.IsInvariant = true;
                }
                else
                {
                    variable.State.IsInvariant = false;
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public static string GetConnectedVariableGroupReport(this ref Variable variable, ISimulation sim, ModelKernel ownerModel = null)
        {
            // The pooled builder is freed in the finally block, so after a logged exception the
            // caller gets whatever text was appended up to that point.
            var builder = PooledStringBuilder.GetInstance();
            var result = string.Empty;

            try
            {
                if (ownerModel == null)
                {
                    sim.PrimaryKeyVariableDictionary.TryGetValue(variable.ObjectId, out var ownerModelVariableData);
                    ownerModel = (ModelKernel)ownerModelVariableData.simObject;
                }

                builder.Builder.AppendLine($"Connected variables group in variable: " +
                    $"{ownerModel.GetSubmodelFullName()}.{variable.Name}:");

                foreach (var variableObjectId in variable.State.ConnectedVariableGroup)
                {
                    if (sim.PrimaryKeyVariableDictionary.TryGetValue(variableObjectId, out var variableData))
                    {
                        var model = (ModelKernel)variableData.simObject;
                        ref var varFromConnectedGroup = ref model.Variables.A[variableData.index];
                        builder.Builder.AppendLine($"{model.GetSubmodelFullName()}.{varFromConnectedGroup.Name}");
                    }
                    else
                    {
                        builder.Builder.AppendLine($"Variable ObjectId {variableObjectId} doesn't exist in the Sim.PKVariableDict.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtilities.LogDebug(ex.ToString());
            }
            finally { result = builder.ToStringAndFree(); }

            return result;
        }

        [ExcludeFromCodeCoverage]
        public static string GetVariableFullName(this ref Variable variable, ISimulation sim)
        {
            // The lookup result is not checked, so the variable must be registered in
            // PrimaryKeyVariableDictionary for its owning model to be found.
            sim.PrimaryKeyVariableDictionary.TryGetValue(variable.ObjectId, out var retVal);
            return $"{((ModelKernel)retVal.simObject).GetSubmodelFullName()}.{variable.Name}";
        }
    }
}
