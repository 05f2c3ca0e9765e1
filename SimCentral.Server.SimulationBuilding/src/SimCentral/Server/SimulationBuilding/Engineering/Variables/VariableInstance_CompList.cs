/*
 * Keeps one variable data entry per component of the current fluid type, in the order the fluid
 * type gives for the component set chosen by the dimension's suffix. RealizeVariableArrayElements
 * is the entry point. For a child rename on the same fluid type it renames one entry in place.
 * Otherwise it rebuilds the name-to-position map, moves matching entries into place, reuses or
 * creates the rest and removes orphans. Entries for components the fluid type excludes are held in
 * a set keyed by name, so their values return when the component is included again. With no fluid
 * type or no entries left, a single unnamed placeholder entry, marked specified and set by user,
 * stands in. Default values come from component compositions, rescaled for composition variables
 * whose sum is not 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// specialized class behavior for component list variables
    /// </summary>
    [Obsolete("ComponentNameComparer design is deprecated in perf, there is no replacement")]
    internal class ComponentNameComparer : IEqualityComparer<IVariableData>
    {
        /// <summary>
        /// Two null references are equal; a null on one side, or a null component name on x, makes
        /// them unequal. Otherwise names are compared ignoring case.
        /// </summary>
        public bool Equals(IVariableData x, IVariableData y)
        {
            if (x == null && y == null)
            {
                return true;
            }

            return y != null
                && x != null
                && x.ComponentName != null && x.ComponentName.Equals(y.ComponentName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null name hashes to -1; otherwise the invariant lowercase name is hashed, so "H2O" and
        /// "h2o" land in the same bucket.
        /// </summary>
        public int GetHashCode(IVariableData obj)
        {
            if (obj.ComponentName == null)
            {
                return -1;
            }

            return obj.ComponentName.ToLower(CultureInfo.InvariantCulture).GetHashCode();
        }
    }

    [Obsolete("VariableInstanceCompList design is deprecated in perf, there is no replacement")]
    public class VariableInstanceCompList : VariableInstanceState
    {
	    /// <summary>
	    /// Component name, ignoring case, to its position in the variable data list; cleared and
	    /// rebuilt on every add/update pass.
	    /// </summary>
	    private readonly Dictionary<string, int> components = new Dictionary<string, int>( StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Entries set aside for excluded components, unique by component name; adding a second
        /// entry with an equal name keeps the first.
        /// </summary>
        private readonly HashSet<IVariableData> excludedVariablesData = new HashSet<IVariableData>(new ComponentNameComparer());

        private string dimension;
        /// <summary>
        /// Derived from the dimension in the constructor; the Dimension setter does not recompute
        /// it.
        /// </summary>
        private ComponentSetType componentSetType = ComponentSetType.Components;
        /// <summary>
        /// Set on each add/update pass; when true, GetComponentValue never rescales compositions.
        /// </summary>
        private bool hasSolidOrIonComponent;

        public VariableInstanceCompList(IVariableInstance varInstanceParent, string dimension, bool retainValues) : base(varInstanceParent)
        {
            this.dimension = dimension;
            this.componentSetType = GetComponentsSetType(this.dimension);

            var createVariableData = true;

            // Existing entries are kept only when values are to be retained, the parent has a
            // fluid type whose component count equals the entry count, and no entry is an orphan
            // against the Components map.
            if (retainValues && VariableInstanceParent.CurrentFluidType != null
                && ((IFluidComponentBase)VariableInstanceParent.CurrentFluidType).FluidComponentDictionary.Count == VariableInstanceParent.VariableDataList.Count
                && !AreThereOrphanVariableElements(VariableInstanceParent.CurrentFluidType))
            {
                createVariableData = false;
            }

            if (createVariableData)
            {
                // Realizing also sets CurrentFluidType, and the top object is flagged for solve
                // and analyze only on this path.
                this.RealizeVariableArrayElements(VariableInstanceParent.CurrentFluidType);
                VariableInstanceParent.SetNeedsSolveAnalyzeForTopObject(true, true, true);
            }
        }

        /// <summary>
        /// Matches the suffix ignoring case, e.g. "Feed.Ions" gives Ions; a dimension with none of
        /// the four suffixes gives Components.
        /// </summary>
        internal static ComponentSetType GetComponentsSetType(string dimension)
        {
            var type = ComponentSetType.Components;

            if (dimension.EndsWith(".Solids", StringComparison.OrdinalIgnoreCase))
            {
                type = ComponentSetType.Solids;
            }
            else if (dimension.EndsWith(".Ions", StringComparison.OrdinalIgnoreCase))
            {
                type = ComponentSetType.Ions;
            }
            else if (dimension.EndsWith(".Henry", StringComparison.OrdinalIgnoreCase))
            {
                type = ComponentSetType.Henry;
            }
            else if (dimension.EndsWith(".Solvents", StringComparison.OrdinalIgnoreCase))
            {
                type = ComponentSetType.Solvent;
            }

            return type;
        }

        public Dictionary<string, int> Components
        {
            get
            {
                return this.components;
            }
        }

        public override ArraySupportVectorType VariableVectorType => ArraySupportVectorType.Vector;

        /// <summary>
        /// Includes the placeholder entry when it is present.
        /// </summary>
        public override int ArraySize => VariableInstanceParent.VariableDataList.Count;

        public override string Dimension
        {
            get
            {
                return dimension;
            }

            set
            {
                dimension = value;
            }
        }

        public override List<IVariableData> VariableDataList
        {
            get
            {
                return VariableInstanceParent.VariableDataList;
            }
        }

        /// <summary>
        /// Assigned at the end of RealizeVariableArrayElements; the rename path and the
        /// excluded-component step compare it with the incoming fluid type.
        /// </summary>
        public override IFluidType CurrentFluidType { get; set; }

        public HashSet<IVariableData> ExcludedVariablesData
        {
            get
            {
                return this.excludedVariablesData;
            }
        }

        public ComponentSetType ComponentSetType
        {
            get
            {
                return componentSetType;
            }
        }

        public override IVariableData this[int index]
        {
            get
            {
                // An out-of-range index returns null rather than throwing.
                if (index < 0 || index >= VariableInstanceParent.VariableDataList.Count)
                {
                    return null;
                }
                else
                {
                    return VariableInstanceParent.VariableDataList[index];
                }
            }
        }

        public override IVariableData this[string elementName]
        {
            get
            {
                // Returns null when the fluid type lacks the component; when it has it, some entry
                // must carry the name, or First throws.
                if (VariableInstanceParent.CurrentFluidType?.FluidComponentDictionary != null && VariableInstanceParent.CurrentFluidType.FluidComponentDictionary.Contains(elementName))
                {
                    return VariableDataList.First(v => v.ComponentName.Equals(elementName, StringComparison.OrdinalIgnoreCase));
                }

                return null;
            }
        }

        public override ComponentSetType ComponentSet => ComponentSetType;

        public override void Dispose()
        {
            // The excluded set is left untouched; only the entries and the name map are cleared.
            VariableInstancePrimaryParent.VariableState.ClearVarData();
            this.Components.Clear();
        }

        public void RealizeVariableArrayElements(IFluidType fluidTypeInstance)
        {
            // Takes the rename path only when the fluid type flags a child rename and is the same
            // instance already held; any other fluid type with components goes through add/update.
            if (fluidTypeInstance?.FluidComponentDictionary != null)
            {
                if (fluidTypeInstance.IsChildRename && this.CurrentFluidType == fluidTypeInstance)
                {
                    ProcessFluidTypeComponentRename(fluidTypeInstance);
                }
                else
                {
                    ProcessFluidTypeComponentAddOrUpdate(fluidTypeInstance);
                }
            }
            else if (this.ShouldClearVarData())
            {
                this.ClearVarData();
            }

            // Also runs after the add/update path, so a component set with no members still ends
            // with the placeholder.
            if (this.ShouldAddVarData())
            {
                var varData = this.CreateVariableData();
                this.AddVarData(varData);
            }

            // Assigned last because the steps above compare the previous fluid type with the
            // incoming one.
            this.CurrentFluidType = fluidTypeInstance;
        }

        private void ProcessFluidTypeComponentAddOrUpdate(IFluidType fluidTypeInstance)
        {
            int elementIndex = 0;
            // Computed before Components is cleared, since it compares the old map's count with
            // the new component count.
            bool addedNewComps = this.ShouldAddNewComps(fluidTypeInstance);

            this.Components.Clear();
            // True when any component is a solid or carries a charge.
            hasSolidOrIonComponent = fluidTypeInstance.FluidComponentDictionary.Any(a => a.Solid) ||
                                     fluidTypeInstance.FluidComponentDictionary.Any(a => a.Charge.HasValue);

            // elementIndex is each component's position in the ordered names for this set, and so
            // its target position in the list.
            foreach (var component in fluidTypeInstance.GetOrderedFluidComponentNames(componentSetType))
            {
                this.AddUpdateVariableDataForVariableElement(component, elementIndex, addedNewComps);
                elementIndex++;
            }

            // Runs after every matched entry has been moved to positions 0 to n-1, so whatever
            // remains unmapped is an orphan.
            this.RemoveOrphanVariableElements(fluidTypeInstance);

            AddExcludedComponentsWhenNewFluidTypeIsAvailable(fluidTypeInstance);
        }

        private void AddExcludedComponentsWhenNewFluidTypeIsAvailable(IFluidType fluidTypeInstance)
        {
            // Runs only for the first fluid type or a different instance, adding an entry for each
            // component not included, with its default taken from the composition.
            if ((CurrentFluidType == null) || (CurrentFluidType != fluidTypeInstance))
            {
                foreach (var excludedComponent in fluidTypeInstance.AllFluidComponentDictionary.Where(a => !a.Included))
                {
                    var variableData = new VariableData(VariableInstancePrimaryParent, excludedComponent.FullName, excludedComponent.Name)
                    {
                        DefaultValue = GetComponentValue(excludedComponent),
                    };

                    excludedVariablesData.Add(variableData);
                }

                ClearErrorStateDueToExcludedElements();
            }
        }

        private void ProcessFluidTypeComponentRename(IFluidType fluidTypeInstance)
        {
            int elementIndex;
            // When the old name is not in the map, nothing changes.
            if (Components.TryGetValue(fluidTypeInstance.OldChildName, out elementIndex))
            {
                this.Components.Remove(fluidTypeInstance.OldChildName);
                this.Components.Add(fluidTypeInstance.NewChildName, elementIndex);

                var variableData = this.VariableInstanceParent.VariableDataList[elementIndex];
                // Old and new positions are equal, so the entry stays where it is and its Index is
                // rewritten to match.
                MoveVariable(variableData, elementIndex, elementIndex);

                // Each name is replaced only when already set, then ProcessRename lets the entry
                // react to its new name.
                if (variableData.ComponentLibName != null)
                {
                    variableData.ComponentLibName = fluidTypeInstance.NewChildName;
                }

                if (variableData.ComponentName != null)
                {
                    variableData.ComponentName = fluidTypeInstance.NewChildName;
                }
                variableData.ProcessRename();
            }
        }

        private bool ShouldAddNewComps(IFluidType fluidTypeInstance)
        {
            // Example: the same fluid type held 3 mapped components and now has 4, giving true; a
            // different fluid type or an empty map gives false.
            return VariableInstanceParent.CurrentFluidType == fluidTypeInstance && Components.Count > 0 &&
                    Components.Count != fluidTypeInstance.FluidComponentDictionary.Count;
        }

        private bool ShouldAddVarData()
        {
            return VariableInstanceParent.VariableDataList != null && VariableInstanceParent.VariableDataList.Count == 0;
        }

        private void AddVarData(IVariableData varDataDummy)
        {
            VariableInstancePrimaryParent.VariableState.AddVarData(varDataDummy);
        }

        private void ClearVarData()
        {
            VariableInstancePrimaryParent.VariableState.ClearVarData();
        }

        private bool ShouldClearVarData()
        {
            // With a non-null list this is true unless the list is exactly one entry with an empty
            // component name, the placeholder.
            return (VariableInstanceParent.VariableDataList == null ||
                        VariableInstanceParent.VariableDataList.Count != 1 ||
                        !string.IsNullOrEmpty(VariableInstanceParent.VariableDataList[0].ComponentName)) &&
                        (VariableInstanceParent.VariableDataList != null);
        }

        private IVariableData CreateVariableData()
        {
            // The placeholder has no component name; being specified and set by user lets it pass
            // IsSpecified through to the solver.
            return new VariableData(VariableInstancePrimaryParent)
            {
                IsSpecified = true,
                IsSetByUser = true,
            };
        }

        public void SetDummyVarDataIsSpecified(bool isSpecified)
        {
            // Changes only the placeholder; when real component entries exist this does nothing.
            if (VariableInstanceParent.VariableDataList != null && VariableInstanceParent.VariableDataList.Count == 1 && string.IsNullOrEmpty(VariableInstanceParent.VariableDataList[0].ComponentName))
            {
                VariableInstanceParent.VariableDataList[0].IsSpecified = isSpecified;
            }
        }

        private bool AreThereOrphanVariableElements(IFluidType fluidType)
        {
            return this.GetOrphanVarElements(fluidType).Count > 0;
        }

        private void RemoveOrphanVariableElements(IFluidType fluidTypeInstance)
        {
            // An empty map here means the ordered component set was empty, so every entry is
            // dropped and excluded entries lose their error state.
            if (this.ShouldClearVarData(fluidTypeInstance))
            {
                this.VariableInstancePrimaryParent.VariableState.ClearVarData();
                this.ClearErrorStateDueToExcludedElements();
            }

            // Orphans are unnamed entries, such as the placeholder, and entries whose name is not
            // in the map; those naming a component that is not included move to the excluded set
            // with their values kept.
            foreach (IVariableData orphanVarElement in this.GetOrphanVarElements(fluidTypeInstance))
            {
                this.VariableInstancePrimaryParent.VariableState.RemoveVarData(orphanVarElement);

                // This name comparison is case-sensitive, unlike the map lookup that marked the
                // entry as an orphan.
                if (fluidTypeInstance.AllFluidComponentDictionary.Any(a => !a.Included && orphanVarElement.ComponentName == a.Name))
                {
                    excludedVariablesData.Add(orphanVarElement);
                }
            }
        }

        private void ClearErrorStateDueToExcludedElements()
        {
            foreach (IVariableData variableData in excludedVariablesData)
            {
                VariableState.ClearVarDataErrorState(variableData);
            }
        }

        private bool ShouldClearVarData(IFluidType fluidTypeInstance)
        {
            return this.Components.Count == 0 && this.VariableInstanceParent.VariableDataList.Count > 0;
        }

        private List<IVariableData> GetOrphanVarElements(IFluidType fluidTypeInstance)
        {
            return this.VariableInstanceParent.VariableDataList.FindAll(varElement =>
                string.IsNullOrEmpty(varElement.ComponentName) || !this.Components.ContainsKey(varElement.ComponentName));
        }

        private void AddUpdateVariableDataForVariableElement(IFluidComponent component, int index, bool addedNewComps)
        {
            // Finds an entry for the component by name ignoring case, skipping unnamed entries.
            var elementIndex = this.VariableInstanceParent.VariableDataList.FindIndex(varElement => !string.IsNullOrEmpty(varElement.ComponentName) && varElement.ComponentName.Equals(component.Name, StringComparison.OrdinalIgnoreCase));
            if (elementIndex < 0)
            {
                this.UpdateVariableData(component, index, addedNewComps);
            }
            else
            {
                var matchVarElement = this.VariableInstanceParent.VariableDataList[elementIndex];
                // Example: list [B, A] with ordered components A then B: A is found at 1 and moved
                // to 0, giving [A, B]; B is then already at 1.
                MoveVariable(matchVarElement, elementIndex, index);

                // The library name is corrected only when the entry already has one.
                if (matchVarElement.ComponentLibName != null && !matchVarElement.ComponentLibName.Equals(component.FullName, StringComparison.OrdinalIgnoreCase))
                {
                    matchVarElement.ComponentLibName = component.FullName;
                }

                // if the variable is not set by user then set the default value with the component composition
                if (!matchVarElement.IsSetByUser)
                {
                    matchVarElement.DefaultValue = GetComponentValue(component);
                }

                // check for component rename
                if (!matchVarElement.ComponentName.Equals(component.Name, StringComparison.Ordinal))
                {
                    matchVarElement.ComponentName = component.Name; // done to catch the capital split
                    matchVarElement.ProcessRename();
                }
            }

            // Records the position for every component, whether its entry was found, reused or
            // created.
            this.Components[component.Name] = index;
        }

        private void MoveVariable(IVariableData matchVarData, int matchIndex, int newIndex)
        {
            // newIndex is applied after the removal, so it must not exceed the shortened list's
            // count or Insert throws.
            this.VariableInstanceParent.VariableDataList.RemoveAt(matchIndex);
            matchVarData.Index = newIndex;
            this.VariableInstanceParent.VariableDataList.Insert(newIndex, matchVarData);
        }

        private void UpdateVariableData(IFluidComponent component, int index, bool addedNewComps)
        {
            // The entry comes from a positional match, then the excluded set, and otherwise is
            // newly created with a composition-based default.
            var matchVarData = FindMatchComponentFromVariableData(component, index);
            if (matchVarData != null)
            {
                matchVarData.ComponentName = component.Name;
                matchVarData.ProcessRename();
                // A positional match is already in the list, so it is renamed only and skips the
                // zero reset, the range check and the add below.
                return;
            }
            else
            {
                // Case-sensitive match; a restored entry gets its new position and leaves the
                // excluded set.
                matchVarData = excludedVariablesData.FirstOrDefault(a => a.ComponentName == component.Name);
                if (matchVarData != null)
                {
                    matchVarData.Index = index;
                    excludedVariablesData.Remove(matchVarData);
                }
                else
                {
                    matchVarData = new VariableData(
                        VariableInstancePrimaryParent,
                        component.FullName,
                        component.Name)
                    {
                        DefaultValue = GetComponentValue(component),
                        Index = index,
                    };
                }
            }

            // Only when the parent is neither specified nor validly dimensioned and the same fluid
            // type changed its component count is the value reset to 0 and marked not set by user.
            if ((VariableInstanceParent.IsSpecified == false &&
                    VariableInstanceParent.IsValidDimension == false) && (addedNewComps == true))
            {
                // this is new component, set the value to zero
                matchVarData.Value = 0;
                matchVarData.IsSetByUser = false;
            }

            matchVarData.CheckValueRange();

            this.VariableInstancePrimaryParent.VariableState.AddVarData(matchVarData);
        }

        private double GetComponentValue(IFluidComponent component)
        {
            // Compositions are rescaled only when their sum is positive and more than 1e-6 away
            // from 1; a zero sum is never divided by.
            var tolerance = 0.000001;

            var compSum = ((IFluidType)component.Owner).ComponentSum;
            var reCalcComp = compSum > 0 && ((compSum < 1 - tolerance) || (compSum > 1 + tolerance));
            // Example: a Mole_Composition variable with compositions 0.2 and 0.3 sums to 0.5, so
            // 0.2 becomes 0.2 / 0.5 = 0.4, unless any component is solid or charged.
            var factor = VariableInstanceParent.VarType != null &&
                         (VariableInstanceParent.VarType.Equals("Mass_Composition", StringComparison.Ordinal) ||
                         VariableInstanceParent.VarType.Equals("Mole_Composition", StringComparison.Ordinal)) &&
                         reCalcComp && !hasSolidOrIonComponent
                             ? component.Composition / compSum
                             : component.Composition;

            // An invalid dimension ignores the composition and uses the parent's default value.
            return VariableInstanceParent.IsValidDimension
                       ? factor
                       : VariableInstanceParent.DefaultValue;
        }

        private IVariableData FindMatchComponentFromVariableData(IFluidComponent component, int index)
        {
            IVariableData foundVariableData = null;

            // Checks the list position matching index and accepts that entry when its name equals
            // the component's ignoring case; otherwise it turns to the type-suppression rename
            // map, and returns null when the position is past the end.
            if (VariableInstanceParent.VariableDataList.Count > 0)
            {
                int matchCompIndex = index;

                if (string.IsNullOrEmpty(VariableInstanceParent.VariableDataList[0].ComponentName))
                {
                    // Example: for list [placeholder, X], index 0 checks position 1.
                    matchCompIndex = index + 1; // Skip dummy varData.
                }

                if (matchCompIndex < VariableInstanceParent.VariableDataList.Count)
                {
                    var oldCompName = VariableInstanceParent.VariableDataList[matchCompIndex].ComponentName;
                    if (!string.IsNullOrEmpty(oldCompName) && oldCompName.Equals(component.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        foundVariableData = VariableInstanceParent.VariableDataList[matchCompIndex];
                    }
                    else
                    {
                        foundVariableData = FindInRenamedFluidCompsInTypeSuppression(component);
                    }
                }
            }

            return foundVariableData;
        }

        private IVariableData FindInRenamedFluidCompsInTypeSuppression(IFluidComponent component)
        {

            // Applies only when the top object is a simulation in type suppression; the rename map
            // for the component's fluid type gives the old name, and the entry carrying that name
            // is returned.
            if (VariableInstanceParent.TopObject is ISimulation simulation && simulation.IsTypeSuppression)
            {
                if (component.Owner is IFluidType fluidType &&
                    simulation.FluidComponentRenames.TryGetValue(fluidType, out Dictionary<string, string> RenamedComps) &&
                    RenamedComps.TryGetValue(component.Name, out string OldCompName))
                {
                    return VariableInstanceParent.VariableDataList.FirstOrDefault(a =>
                        a.ComponentName.Equals(OldCompName, StringComparison.OrdinalIgnoreCase));
                }
            }

            return null;
        }
    }
}
