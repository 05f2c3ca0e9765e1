/*
 * Holds the state shared by variable instances that act as one solver variable: switchable minimum
 * and maximum bounds, a list of per-element IVariableData entries, a merged declaration, an
 * aggregate error state and an optional graph of connected variable instances. One of the
 * Initialize methods must run before most members are used, because they set up the merged
 * declaration, the NonLeafErrorState and VarInstanceInternalState. Scalar-facing properties read
 * or write the first element, while aggregate ones fold over the whole list. Bound changes run a
 * fixed chain: push the bound to each solver variable, revalidate min/max, update solved status,
 * then flag the top object for solve analysis. Merge methods reconcile specification, value,
 * change-required and bounds across the graph's vertices, and element error changes are recorded
 * here and forwarded to the owner models of connected variables that share this state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixvoto.Math.Graph;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary> This is a helper class that reside between VariableData and VariableInstance.
    /// The main reason to have this class is to avoid duplicated state (e.g., min/max attributes) in 
    /// VariableData.
    /// </summary>
    [Obsolete("VariableState design has been remove from Performance code base and should not be used anymore")]
    public class VariableState : IVariableState, IErrorReport, IVariableStateInternal
    {
        #region Fields
        /// <summary>
        /// The instance this state serves. It is set once in the constructor and supplies the
        /// declaration, top object, default value storage and revision counter.
        /// </summary>
        private readonly IVariableInstance variableStateOwner;
        /// <summary>
        /// Created by each Initialize method. Every Child...ErrorChanged and Reset... method
        /// dereferences it, so one of those initializers must run first.
        /// </summary>
        private NonLeafErrorState errorState;
        /// <summary>
        /// The explicit bound values. MinValue and MaxValue report them only while the matching
        /// UseTheValue flag is true, and otherwise report the defaults.
        /// </summary>
        private double minimumValue;
        private double maximumValue;
        /// <summary>
        /// Built by each Initialize method as a copy of a declaration, then rewritten by
        /// UpdateVarsDeclarationsForConnectedVars when connected specifications are merged.
        /// </summary>
        private IVariableDeclaration mergedDeclaration;
        private SolverVariableType varTypeAttribute;
        /// <summary>
        /// Null means this variable has no connections. In that case GetSelfAndAllConnections
        /// returns only the owner and UpdateRevision bumps only the owner's revision.
        /// </summary>
        private IConnectedVariablesGraph connectedVariableInstancesGraph;
        /// <summary>
        /// Tolerance used to treat a bound as zero in the min/max merges and to decide whether a
        /// vertex's default differs from a merged bound.
        /// </summary>
        private const double Epsilon = 1e-10;
        /// <summary>
        /// Returned by ReadSpecSet when there are no elements, and written per mode by
        /// ApplySpecOverriddenFromCache when a mode has no cached override.
        /// </summary>
        private const int DefaultNonOverridenSpecName = -1;
        /// <summary>
        /// Plain flags whose setters only bump the owner's revision. Nothing else in this class
        /// reads them.
        /// </summary>
        private bool isTrackingGlobal;
        private bool isTrackingGlobalOff;
        /// <summary>
        /// Each bound has a default and an override switch. With the switch off, the default is the
        /// effective bound. With it on, minimumValue or maximumValue is.
        /// </summary>
        private bool minUseTheValue;
        private double maxDefault;
        private double minDefault;
        private bool maxUseTheValue;
        /// <summary>
        /// The element list: one entry for a scalar, one per array element otherwise. Index 0 backs
        /// VarData, Value, SolverVariable, IsSetByUser's setter and IsTrackingDefault's setter. The
        /// list is handed out directly by VariableDataList and GetVariableDataCollection, so
        /// callers can change it without a revision bump.
        /// </summary>
        private readonly List<IVariableData> varData = new List<IVariableData>();
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the owner. Declarations, error state, bounds and elements are set up later
        /// by one of the Initialize methods.
        /// </summary>
        public VariableState(IVariableInstance variableStateOwner)
        {
            this.variableStateOwner = variableStateOwner;
        }
        #endregion

        #region public VariableState members

        /// <summary>
        /// Idempotent: the graph, rooted at the owner, is created only on the first call and later
        /// calls keep the existing one.
        /// </summary>
        public void CheckAndInitializeConnectedVariableInstanceGraph()
        {
            if (connectedVariableInstancesGraph == null)
            {
                connectedVariableInstancesGraph = new ConnectedVariablesGraph(variableStateOwner);
            }
        }

        /// <summary>
        /// Initializes this state for a flowsheet variable.
        /// </summary>
        /// <param name="variableType">string with the variable type associated with this FlowsheetVariable</param>
        public void InitializeFlowsheetVariable(string variableType)
        {
            // Declared bounds are not copied here. They come from the variable type through
            // SetupInitialMinMaxDefaultValues below.
            mergedDeclaration = new VariableDeclaration(VariableStateOwner);
            mergedDeclaration.CopyDeclaration(VariableStateOwner.Declaration);
            // The default is set to 0 first so the variable has one even when the variable type
            // supplies none. SetupInitialMinMaxDefaultValues may then replace it.
            DefaultValue = 0;
            SetupInitialMinMaxDefaultValues();
            UpdateSolvedStatus();
            // The error state is created after the bound setters run. That chain does not touch
            // errorState, so the order is safe to keep as written.
            errorState = new NonLeafErrorState(this);
            // A flowsheet variable gets an instance state with an empty dimension and retainValues
            // false.
            VarInstanceInternalState = VariableInstanceState.Factory(VariableStateOwner, String.Empty, false);
            IsTrackingDefault = true;
        }

        /// <summary>
        /// The explicit interface form casts to the concrete VariableTemplate, so callers must pass
        /// that type or the cast throws InvalidCastException.
        /// </summary>
        void IVariableState.InitializeFromVariableTemplate(IVariableTemplate source) => InitializeFromVariableTemplate((VariableTemplate)source);

        public void InitializeFromVariableTemplate(VariableTemplate source)
        {
            // Copies the var type attribute, the invalid min/max tooltip and both switchable
            // bounds from the template into the raw fields, without firing any change chain.
            CopyFromSourceVariable(source);
            mergedDeclaration = new VariableDeclaration(VariableStateOwner);
            mergedDeclaration.CopyDeclaration(VariableStateOwner.Declaration);
            errorState = new NonLeafErrorState(this);
            // The template's value becomes the owner's default, which is also pushed into the
            // solver variables of elements not using their own value.
            DefaultValue = source.Value;
            VarInstanceInternalState = VariableInstanceState.Factory(VariableStateOwner, source.Dimension, false);
            // The first element's solver variable is told to report status to the template, and
            // the variable tracks its default. Both happen only when an element exists.
            var sv = SolverVariable;
            if (sv != null)
            {
                sv.NotifyStatus = source;
                IsTrackingDefault = true;
            }

            // The override switches are turned off before the defaults are assigned. That way the
            // MaxDefault and MinDefault setters also make the template bounds effective and push
            // them to the solver variables. With a switch still on, only the stored default would
            // change.
            MaxUseTheValue = false;
            MinUseTheValue = false;
            MaxDefault = source.MaximumValue.Value;
            MinDefault = source.MinValue;
            UpdateSolvedStatus();
            // Every element is rechecked against the bounds and default just applied.
            foreach (IVariableData variableData in VariableDataList)
            {
                variableData.CheckValueRange();
            }
        }

        /// <summary>
        /// Builds this state as a duplicate of another instance's state. Raw bound fields come
        /// through IVariableStateInternal, the merged declaration comes from the source's merged
        /// declaration rather than its plain declaration, and each source element is cloned onto
        /// this owner. retainValues is passed on to the instance-state factory.
        /// </summary>
        public void InitializeFromCopy(IVariableInstance source, bool retainValues = false, bool reuseSolverName = false)
        {
            CopyFromSourceVariable(source);
            mergedDeclaration = new VariableDeclaration(VariableStateOwner);
            mergedDeclaration.CopyDeclaration(source.VariableState.MergedDeclaration);
            errorState = new NonLeafErrorState(this);
            VarInstanceInternalState = VariableInstanceState.Factory(VariableStateOwner, source.Dimension, retainValues);
            // Set before ClearVarData, so the pushed default reaches only the elements about to be
            // dropped. The cloned elements take their values from the source elements.
            DefaultValue = source.DefaultValue;
            // Clears the leaf error state of each existing element before discarding it, so stale
            // errors are not left behind.
            ClearVarData();
            foreach (var variableData in source.VariableDataList)
            {
                var newVarData = new VariableData(VariableStateOwner, variableData);

                // Note: This is for sharing variable names
                if (reuseSolverName && variableData.Owner.ConnectedVariableInstancesGraph.Vertices.FirstOrDefault(v => v.Value.FlattenName() == variableData.SolverVariable.Name) != null)
                {
                    // The shared name is copied only when reuseSolverName is set and the source
                    // element's owner graph has a vertex whose flattened name equals that solver
                    // name. Otherwise the clone keeps its own solver name.
                    newVarData.SolverVariable.Name = variableData.SolverVariable.Name;
                }
                // AddVarData bumps the revision once per cloned element.
                AddVarData(newVarData);
            }

            UpdateSolvedStatus();
        }
        #endregion

        #region IVariableState Members
        /// <summary>
        /// These explicit members expose the raw bound fields rather than the effective MinValue
        /// and MaxValue. CopyMaxFromSource and CopyMinFromSource use them to copy another state's
        /// full switchable bound.
        /// </summary>
        double IVariableStateInternal.MinimumValueInternal
        {
            get { return minimumValue; }
        }

        double IVariableStateInternal.MaximumValueInternal
        {
            get { return maximumValue; }
        }

        bool IVariableStateInternal.MinUseTheValueInternal
        {
            get { return minUseTheValue; }
        }

        double IVariableStateInternal.MaxDefaultInternal
        {
            get { return maxDefault; }
        }

        double IVariableStateInternal.MinDefaultInternal
        {
            get { return minDefault; }
        }

        /// <summary>
        /// The setter always stores the default, but it only becomes effective, and is only pushed
        /// and revalidated, when the override switch is off. Example: with maxUseTheValue true and
        /// maximumValue 50, setting MaxDefault to 100 leaves MaxValue at 50.
        /// </summary>
        public double MaxDefault
        {
            get { return maxDefault; }
            set
            {
                maxDefault = value;
                if (!maxUseTheValue)
                {
                    maximumValue = value;
                    MaximumValueValueChanged();
                }
            }
        }

        /// <summary>
        /// helper function to set min and max
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        public void UpdateMinMaxDefaults(double minValue, double maxValue)
        {
            // Both defaults and both explicit values get the same numbers, so MinValue and
            // MaxValue report them whichever way the override switches stand. The switches
            // themselves are not changed.
            minDefault = minValue;
            maxDefault = maxValue;
            minimumValue = minValue;
            maximumValue = maxValue;
            // Pushes both bounds, then validates and updates status once, instead of running the
            // two separate change chains the property setters would trigger.
            SetMinValueOnVarData();
            SetMaxValueOnVarData();
            ValidateVariableMinMax();
            UpdateSolvedStatus();
            // Flags the top object for solve analysis, with the same arguments the single-bound
            // change chains use.
            VariableStateOwner.SetNeedsSolveAnalyzeForTopObject(true, false, false);
        }

        /// <summary>
        /// Mirror of MaxDefault: the new default becomes the effective minimum only while
        /// minUseTheValue is false.
        /// </summary>
        public double MinDefault
        {
            get { return minDefault; }
            set
            {
                minDefault = value;
                if (!minUseTheValue)
                {
                    minimumValue = value;
                    MinimumValueValueChanged();
                }
            }
        }

        /// <summary>
        /// Setting the same value does nothing. Turning the override on keeps whatever explicit
        /// maximum was last stored. Turning it off copies maxDefault into maximumValue and runs the
        /// change chain. Example: default 100, explicit 50, switched off, so the effective maximum
        /// becomes 100.
        /// </summary>
        public bool MaxUseTheValue
        {
            get { return maxUseTheValue; }
            set
            {
                if (maxUseTheValue != value)
                {
                    maxUseTheValue = value;
                    if (!maxUseTheValue)
                    {
                        maximumValue = maxDefault;
                        MaximumValueValueChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of MaxUseTheValue for the minimum bound.
        /// </summary>
        public bool MinUseTheValue
        {
            get { return minUseTheValue; }
            set
            {
                if (minUseTheValue != value)
                {
                    minUseTheValue = value;
                    if (!minUseTheValue)
                    {
                        minimumValue = minDefault;
                        MinimumValueValueChanged();
                    }
                }
            }
        }

        public IVariableInstance VariableStateOwner
        {
            get
            {
                return variableStateOwner;
            }
        }

        /// <summary>
        /// Null when there is no owner or the owner's top object is not a Simulation.
        /// UpdateRevision does nothing in that case.
        /// </summary>
        public Simulation Simulation
        {
            get
            {
                if (VariableStateOwner == null)
                {
                    return null;
                }

                return VariableStateOwner.TopObject as Simulation;
            }
        }

        /// <summary>
        /// Comes from VarInstanceInternalState, which stays unset until an Initialize method runs.
        /// </summary>
        public int ArraySize
        {
            get { return VarInstanceInternalState.ArraySize; }
        }

        /// <summary>
        /// A variable counts as scalar only when its instance state is a VariableInstanceScalar.
        /// Every other instance-state kind is treated as an array.
        /// </summary>
        public bool IsScalar
        {
            get { return VarInstanceInternalState is VariableInstanceScalar; }
        }

        public ArraySupportVectorType VariableVectorType
        {
            get { return VarInstanceInternalState.VariableVectorType; }
        }

        /// <summary>
        /// True when at least one element may be fixed. An empty list gives false.
        /// </summary>
        public bool Fixable
        {
            get
            {
                if (VariableDataList.Count > 0)
                {
                    return VariableDataList.Any(vd => vd.Fixable);
                }

                return false;
            }
        }

        /// <summary>
        /// True when at least one element may be freed, and false for an empty list. ToolTip checks
        /// this before Fixable.
        /// </summary>
        public bool Freeable
        {
            get
            {
                if (VariableDataList.Count > 0)
                {
                    return VariableDataList.Any(vd => vd.Freeable);
                }

                return false;
            }
        }

        public string DebugName
        {
            get { return VariableStateOwner.OriginalFullName; }
        }  

        public IErrorState ErrorState
        {
            get { return errorState; }
        }

        /// <summary>
        /// The parent used for error reporting is the owner's own Owner. It is null when that
        /// object does not implement IErrorReport.
        /// </summary>
        public IErrorReport ErrorStateOwner
        {
            get
            {
                return VariableStateOwner.Owner as IErrorReport;
            }
        }

        /// <summary>
        /// Determines if an array variable has both specified and unspecified elements.
        /// </summary>
        public bool IsFixedIndeterministic
        {
            get
            {
                // Scalars always give false. For arrays the result is true only for a mix.
                // Example: elements specified, unspecified, specified give true. All specified, or
                // an empty list, give false.
                if (IsScalar == false)
                {
                    var hasSpecifiedVariable = VariableDataList.Any(v => v.IsSpecified == true);
                    var hasUnSpecifiedVariable = VariableDataList.Any(v => v.IsSpecified == false);
                    return hasSpecifiedVariable && hasUnSpecifiedVariable;
                }

                return false;
            }
        }

        /// <summary>
        /// Return a ToolTip for Max or Min value of the form
        /// 'Value must be between 3 psig and 120 deg F'
        /// If there is no input out of range error, the Tooltip returns zero length string
        /// </summary>
        public string TooltipValueOutOfRange
        {
            get
            {
                // Without an input out-of-range error the tooltip is empty. Otherwise it quotes
                // the effective MinValue and MaxValue, adding the owner's internal unit after each
                // when one is set.
                if (!ErrorState.HasInputOutOfRangeError)
                {
                    return String.Empty;
                }

                if (String.IsNullOrEmpty(VariableStateOwner.InternalUnit))
                {
                    return StringUtilities.FormatWith("Value must be between {0} and {1}.", MinValue, MaxValue);
                }

                return StringUtilities.FormatWith("Value must be between {0} {1} and {2} {3}.", MinValue, VariableStateOwner.InternalUnit, MaxValue, VariableStateOwner.InternalUnit);
            }
        }

        /// <summary>
        /// Getter: true when any element is specified, false when there are none.
        /// </summary>
        public bool IsSpecified
        {
            get
            {
                if (varData.Count == 0)
                {
                    return false;
                }

                return varData.Any(vd => vd.IsSpecified);
            }

            set
            {
                // Only elements whose flag differs are touched. ManageVariablesWithSpecChange runs
                // while the element still holds its old flag, then the flag is written. The filter
                // is materialized first, so the updates cannot change which elements are visited.
                var containerVarData = varData.Where(vd => vd.IsSpecified != value).ToArray();
                foreach (var vd in containerVarData)
                {
                    vd.ManageVariablesWithSpecChange(value);
                    vd.IsSpecified = value;
                }

                // These follow-up steps run even when no element changed: integration of the top
                // object stops, solved status is refreshed, solve analysis is flagged and
                // revisions are bumped.
                VariableStateOwner.StopIntegratingTopObject();
                UpdateSolvedStatus();
                VariableStateOwner.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                UpdateRevision();
            }
        }

        public int SpecSet
        {
            get { return ReadSpecSet(); }
            set { SetSpecSet(value); }
        }

        private void SetSpecSet(int value)
        {
            // Only elements whose spec set differs are updated, and the revision is bumped even
            // when none did.
            var containerVarData = varData.Where(vd => vd.SpecSet != value).ToArray();
            foreach (var vd in containerVarData)
            {
                vd.UpdateSpecSet(value);
            }
            UpdateRevision();
        }

        private int ReadSpecSet()
        {
            if (varData.Count == 0)
            {
                return DefaultNonOverridenSpecName;
            }

            // Prefers the first element whose specification is overridden, and otherwise falls
            // back to the first element. Example: elements with spec sets 2 (not overridden) and 5
            // (overridden) give 5. With neither overridden the result is 2.
            return varData.FirstOrDefault(t => t.IsSpecifiedOverridden)?.SpecSet ?? varData.First().SpecSet;
        }

        /// <summary>
        /// True when any element is overridden, and false for an empty list.
        /// </summary>
        public bool IsSpecifiedOverridden
        {
            get
            {
                if (varData.Count == 0)
                {
                    return false;
                }

                return varData.Any(vd => vd.IsSpecifiedOverridden);
            }
        }

        /// <summary>
        /// The default is stored on the owner, not in this class. The setter pushes it into the
        /// solver variables of elements not using their own value, then range-checks every element.
        /// </summary>
        public double DefaultValue
        {
            get { return variableStateOwner.DefaultDouble; }
            set { variableStateOwner.DefaultDouble = value; SetValueOnVarData();
                foreach (var variableData in VariableDataList)
                {
                    variableData.CheckValueRange();
                }
            }
        }

        /// <summary>
        /// Returns the same list object as VariableDataList.
        /// </summary>
        public List<IVariableData> GetVariableDataCollection
        {
            get { return varData; }
        }

        /// <summary>
        /// The getter is true if any element was set by the user. The setter writes only the first
        /// element, so it needs at least one element.
        /// </summary>
        public bool IsSetByUser
        {
            get
            {
                if (varData.Count == 0)
                {
                    return false;
                }

                return varData.Any(vd => vd.IsSetByUser);
            }

            set { VarData.IsSetByUser = value; }
        }

        public bool IsTrackingGlobal
        {
            get { return this.isTrackingGlobal; }
            set
            {
                this.isTrackingGlobal = value;
                this.VariableStateOwner.UpdateRevision();
            }
        }

        public bool IsTrackingGlobalOff
        {
            get { return this.isTrackingGlobalOff; }
            set
            {
                this.isTrackingGlobalOff = value;
                this.VariableStateOwner.UpdateRevision();
            }
        }

        /// <summary>
        /// Empty lists give Unknown. Arrays fold their element statuses by precedence. Scalars
        /// report the first element's solver variable status, or Unknown when it has none. The
        /// setter writes the status to every element.
        /// </summary>
        public SolvedStatusReason SolvedStatus
        {
            get
            {
                if (varData.Count > 0)
                {
                    if (!IsScalar)
                    {
                        var variableDataList = VariableDataList;
                        if (variableDataList != null)
                        {
                            return GetArrayVariableSolvedStatus(variableDataList);
                        }
                    }
                    else
                    {
                        if (VarData != null)
                        {
                            if (VarData.SolverVariable == null)
                            {
                                return SolvedStatusReason.Unknown;
                            }

                            return VarData.SolverVariable.SolvedStatus;
                        }
                    }
                }

                return SolvedStatusReason.Unknown;
            }

            set { if (varData.Count > 0) { varData.ForEach(vd => vd.SolvedStatus = value); } }
        }

        /// <summary>
        /// Returns the solved status for vector variable from elements solved status.
        /// If any of the elements returns as failed, 
        /// then the vector variable solved status must show with highest precedence error reason.
        /// If any one of those elements is not solved we need to show the 'not solved' at vector level. 
        /// </summary>
        /// <param name="variableDataList"></param>
        /// <returns></returns>
        private static SolvedStatusReason GetArrayVariableSolvedStatus(List<IVariableData> variableDataList)
        {
            return GetArrayVariableSolvedStatusByPrecedence(variableDataList.Select(vv => vv.SolvedStatus).ToList());
        }

        /// <summary>
        /// Returns the solved status assuming there are no null variables in the list. 
        /// </summary>
        /// <param name="nonNullVariablesSolvedStatus"></param>
        /// <returns></returns>
        private static SolvedStatusReason GetArrayVariableSolvedStatusByPrecedence(List<SolvedStatusReason> nonNullVariablesSolvedStatus)
        {
            // Precedence: NotAnalyzed only if every element is NotAnalyzed, then any Unknown, then
            // any InActive, then any Failed, else Successful. Example: Successful, Failed,
            // NotAnalyzed gives Failed. NotAnalyzed, Successful gives Successful, because
            // NotAnalyzed only wins when it is unanimous.
            if (nonNullVariablesSolvedStatus.All(v => v == SolvedStatusReason.NotAnalyzed))
            {
                return SolvedStatusReason.NotAnalyzed;
            }

            if (nonNullVariablesSolvedStatus.Any(v => v == SolvedStatusReason.Unknown))
            {
                return SolvedStatusReason.Unknown;
            }

            if (nonNullVariablesSolvedStatus.Any(v => v == SolvedStatusReason.InActive))
            {
                return SolvedStatusReason.InActive;
            }

            if (nonNullVariablesSolvedStatus.Any(v => v == SolvedStatusReason.Failed))
            {
                return SolvedStatusReason.Failed;
            }

            return SolvedStatusReason.Successful;
        }

        /// <summary>
        /// Reads the effective maximum. Assigning stores an explicit value and switches the
        /// override on, so later MaxDefault changes no longer affect it until MaxUseTheValue is set
        /// false.
        /// </summary>
        public double MaxValue
        {
            get
            {
                if (!maxUseTheValue)
                {
                    return maxDefault;
                }

                return maximumValue;
            }
            // After the change chain, each element's range is checked again against the new bound.
            set
            {
                maximumValue = value;
                maxUseTheValue = true;
                MaximumValueValueChanged();
                foreach (var variableData in VariableDataList)
                {
                    variableData.CheckValueRange();
                }
            }
        }

        /// <summary>
        /// Mirror of MaxValue: assigning stores an explicit minimum and turns minUseTheValue on.
        /// </summary>
        public double MinValue
        {
            get
            {
                if (!minUseTheValue)
                {
                    return minDefault;
                }

                return minimumValue;
            }
            set
            {
                minimumValue = value;
                 minUseTheValue = true;
                MinimumValueValueChanged();
                foreach (var variableData in VariableDataList)
                {
                    variableData.CheckValueRange();
                }
            }
        }

        /// <summary>
        /// Precision lives on the first element's solver variable. The getter returns null without
        /// one, and the setter is ignored when there are no elements.
        /// </summary>
        public string Precision
        {
            get
            {
                if (SolverVariable == null)
                {
                    return null;
                }

                return SolverVariable.Precision;
            }

            set
            {
                if (varData.Count == 0)
                {
                    return;
                }

                SolverVariable.Precision = value;
            }
        }

        /// <summary>
        /// The exact inverse of IsTrackingDefault, in both directions.
        /// </summary>
        public bool UsingValue
        {
            get { return !IsTrackingDefault; }
            set { IsTrackingDefault = !value; }
        }

        /// <summary>
        /// Unlike IsSpecified and IsSetByUser, the getter requires every element to track its
        /// default. The setter changes only the first element.
        /// </summary>
        public bool IsTrackingDefault
        {
            get
            {
                if (varData.Count == 0)
                {
                    return false;
                }

                return varData.All(vd => vd.IsTrackingDefault);
            }

            set { VarData.IsTrackingDefault = value; }
        }

        /// <summary>
        /// Reads and writes only the first element, so at least one element must exist.
        /// </summary>
        public double Value
        {
            get { return VarData.Value; }
            set { VarData.Value = value; }
        }

        public List<IVariableData> VariableDataList
        {
            get { return varData; }
        }

        public IVariableData VarData
        {
            get
            {
                if (varData.Count <= 0)
                {
                    return null;
                }

                return varData[0];
            }
        }

        /// <summary>
        /// Checks run in order. A differential variable is reported as a state variable only in
        /// Dynamics mode, while a derivative variable is reported in every mode. Freeable then
        /// outranks Fixable, and only after that is the plain Specified or Calculated label used.
        /// </summary>
        public string ToolTip
        {
            get
            {
                if (IsDynamicState() && VarTypeAttribute == SolverVariableType.Differential)
                {
                    return StringUtilities.FormatWith("Variable '{0}' is a state variable and cannot be specified.", variableStateOwner.Name);
                }

                if (VarTypeAttribute == SolverVariableType.Derivative)
                {
                    return StringUtilities.FormatWith("Variable '{0}' is a derivative variable and cannot be specified.", variableStateOwner.Name);
                }

                if (Freeable)
                {
                    return "May be calculated";
                }

                if (Fixable)
                {
                    return "May be specified";
                }

                return IsSpecified ? "Specified" : "Calculated";
            }
        }

        public string InvalidMinMaxTooltip { get; set; }

        /// <summary>
        /// True when any element could be fixed or freed.
        /// </summary>
        public bool IsSpecificationWrong
        {
            get { return Fixable || Freeable; }

        }

        /// <summary>
        /// True only when InvalidMinMaxTooltip has text. ValidateVariableMinMax sets that text when
        /// the minimum exceeds the maximum.
        /// </summary>
        public bool IsMinMaxInvalid
        {
            get { return !String.IsNullOrEmpty(InvalidMinMaxTooltip); }
        }

        /// <summary>
        /// The setter pushes the attribute to each current element. Elements added later do not
        /// receive it from this setter.
        /// </summary>
        public SolverVariableType VarTypeAttribute
        {
            get { return varTypeAttribute; }
            set
            {
                varTypeAttribute = value;
                if (varData.Count > 0)
                {
                    varData.ForEach(vd => vd.VarTypeAttribute = value);
                }
            }
        }

        public ISolnVariable SolverVariable
        {
            get
            {
                if (varData.Count <= 0)
                {
                    return null;
                }

                return varData[0].SolverVariable;
            }
        }

        /// <summary>
        /// Out-of-range indexes return null instead of throwing.
        /// </summary>
        public IVariableData this[int index]
        {
            get
            {
                if (index >= 0 && index < varData.Count)
                {
                    return varData[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Lookup by element name is delegated to the instance state. IsElementAvailable and
        /// MergeVectorValues rely on it.
        /// </summary>
        public IVariableData this[string elementName]
        {
            get
            {
                return VarInstanceInternalState[elementName];
            }
        }

        public IVariableDeclaration MergedDeclaration
        {
            get { return mergedDeclaration; }
        }

        public IVariableInstanceState VarInstanceInternalState { get; set; }

        public IConnectedVariablesGraph ConnectedVariableInstancesGraph
        {
            get { return connectedVariableInstancesGraph; }
            set { connectedVariableInstancesGraph = value; }
        }

        /// <summary>
        /// False both when there is no graph and when the graph reports no connections. The
        /// error-forwarding methods check it before walking vertices.
        /// </summary>
        public bool HasConnectedVariables
        {
            get { return connectedVariableInstancesGraph != null && connectedVariableInstancesGraph.HasConnectedVariables; }
        }

        bool IVariableStateInternal.MaxUseTheValueInternal
        {
            get { return maxUseTheValue; }
        }

        /// <summary>
        /// Helper function to check if an element(component) exists in the variable
        /// </summary>
        /// <param name="elementName"></param>
        /// <returns> true if element exist, false otherwise</returns>
        public bool IsElementAvailable(string elementName)
        {
            return this[elementName] != null;
        }

        /// <summary>
        /// Returns the scalar Value unless a component name is given and the first element carries
        /// a component name. Then it returns that element's value, or NaN if the name is not found.
        /// Example: asking for "water" on a list without it gives NaN. Value is read first, so an
        /// element must exist.
        /// </summary>
        public double GetValue(string componentName)
        {
            var value = Value;
            if (!string.IsNullOrEmpty(componentName) && VariableDataList != null && VariableDataList.Count > 0 && VariableDataList[0].ComponentName != null)
            {
                value = Double.NaN;
                var component = GetArrayElement(componentName);
                if (component != null)
                {
                    value = component.Value;
                }
            }

            return value;
        }

        /// <summary>  
        /// Get the specific array element within a variable that matches the passed in indexName. 
        /// lookup is case-insensitive.
        /// If no such element exists, return null.  
        /// </summary>
        /// <param name="componentName"> index associated with the array element to retrieve </param>
        /// <returns> null or the array element with the valid index specified by indexName </returns>    
        public IVariableData GetArrayElement(string componentName)
        {
            // The first element whose component name matches, ignoring case under ordinal rules.
            // Elements with a null component name never match.
            return VariableDataList.Where(
                element => element.ComponentName != null && element.ComponentName.Equals(componentName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Checks if VariableDataList contains the element for the given component name
        /// </summary>
        /// <param name="componentName"></param>
        /// <returns> true if it finds the passed component in the list. Else retunrs false. </returns>
        public bool ContainsElement(string componentName)
        {
            // Uses the same case-insensitive match as GetArrayElement.
            return VariableDataList.Where(
                element => element.ComponentName != null && element.ComponentName.Equals(componentName, StringComparison.OrdinalIgnoreCase)).Any();
        }

        public void UpdateSolverVariableNames()
        {
            foreach (var vd in VariableDataList)
            {
                vd.UpdateSolverVariableName();
            }
        }

        /// <summary>
        /// Only component-list instance states can be realized for a fluid type. The return value
        /// says whether that happened.
        /// </summary>
        public bool RealizeVariableArrayElements(IFluidType fluidTypeInstance)
        {
            if (VarInstanceInternalState is VariableInstanceCompList varInstanceCompList)
            {
                varInstanceCompList.RealizeVariableArrayElements(fluidTypeInstance);
                return true;
            }

            return false;
        }

        public void SetSolvedStatusOnAllElements(SolvedStatusReason status)
        {
            foreach (var vd in VariableDataList)
            {
                vd.SolvedStatus = status;
            }
        }

        /// <summary>    
        /// Retrieves the variable whose name attribute has the value of indexName.  
        /// If there is no index by this name, null is returned.  
        /// Used by ValueArray control to find the Variable associated with  
        /// a particular name attribute value. 
        /// </summary>  
        /// <param name="indexName"> index associated with the solver variable to retrieve </param>
        /// <returns> null or the solver variable with the valid index specified by indexName </returns>
        public ISolnVariable SolverVariableByIndexName(string indexName)
        {
            // Unlike GetArrayElement, this match is exact and case-sensitive. It returns null when
            // no element matches.
            return VariableDataList.Where(variableData => variableData.ComponentName == indexName).
                                    Select(variableData => variableData.SolverVariable).FirstOrDefault();
        }
        /// <summary>
        /// Register variable data with variable state
        /// </summary>
        /// <param name="component"></param>
        public void AddVarData(IVariableData component)
        {
            // Both AddVarData and InsertVarData bump the revision after changing the list.
            varData.Add(component);
            UpdateRevision();
        }

        public void InsertVarData(IVariableData component, int index)
        {
            // The index must lie between 0 and Count inclusive, or List.Insert throws
            // ArgumentOutOfRangeException.
            varData.Insert(index, component);
            UpdateRevision();
        }

        /// <summary>
        /// Remove the specific variable data from the variable
        /// </summary>
        /// <param name="component"></param>
        public void RemoveVarData(IVariableData component)
        {
            // The element's leaf error state is cleared even if the element is not in the list,
            // and the revision is bumped either way.
            ClearVarDataErrorState(component);
            varData.Remove(component);
            UpdateRevision();
        }

        public void RemoveVarDataRange(int index, int count)
        {
            // GetRange throws before any error state is cleared if the range is out of bounds.
            // Unlike RemoveVarData, this path does not bump the revision.
            foreach (var variableData in varData.GetRange(index, count))
            {
                ClearVarDataErrorState(variableData);
            }

            varData.RemoveRange(index, count);
        }

        /// <summary>
        /// Clear all the cached <see cref="IVariableData"/> object.  It also need to clear the <see cref="LeafErrorState"/> associated with the VariableData
        /// through <see cref="ClearVarDataErrorState"/> API. 
        /// </summary>
        public void ClearVarData()
        {
            // Error states are cleared before the list is emptied. No revision bump happens here.
            foreach (var variableData in varData)
            {
                ClearVarDataErrorState(variableData);
            }
            varData.Clear();
        }

        public void UpdateMode(SimulationMode mode)
        {
            // For component-list variables, the dummy element is marked specified before each
            // element switches mode.
            if (VarInstanceInternalState is VariableInstanceCompList varInstanceCompList)
            {
                varInstanceCompList.SetDummyVarDataIsSpecified(true);
            }

            VariableDataList.ForEach(vd => vd.UpdateMode(mode));
        }

        public void UpdateSolvedStatus()
        {
            // A specified variable whose status is still Unknown is treated as solved. For arrays
            // the SolvedStatus setter writes every element. Example: one specified element plus
            // one Unknown element makes all elements Successful.
            if ((IsSpecified == true) && (SolvedStatus == SolvedStatusReason.Unknown))
            {
                SolvedStatus = SolvedStatusReason.Successful;
            }
        }

        public bool IsDynamicState()
        {
            // True only in Dynamics mode. Outside a Simulation, GetCurrentSimulationMode reports
            // Process.
            return GetCurrentSimulationMode() == SimulationMode.Dynamics;
        }

        public bool IsValueInDefault()
        {
            // Exact equality between the first element's value and the owner's default, with no
            // tolerance.
            return Value.Equals(DefaultValue);
        }

        public void SetInternalDefaultValue()
        {
            // Uses the variable type's default, or 0.0 when the type is unknown or defines no
            // default. The value is then pushed through the DefaultValue setter.
            var variableTypeObject = SystemVariableTypes.GetVariableTypeObject(variableStateOwner.VarType);
            DefaultValue = variableTypeObject?.Default ?? 0.0;
        }

        public void SetInternalValue()
        {
            // Copies the default into the first element, then marks it as tracking the default
            // again.
            Value = DefaultValue;
            IsTrackingDefault = true;
        }

        public void ProcessRename()
        {
            foreach (var vd in varData)
            {
                vd.ProcessRename();
            }
        }

        #endregion

        #region Internal API's

        /// <summary>
        /// Returns this object and all objects that share this model.
        /// Note that this excludes the diagram block and the diagram connection
        /// </summary>
        /// <returns>All linked ports</returns>
        public IEnumerable<IVariableInstance> GetSelfAndAllConnections()
        {
            // Without a graph, the result is a one-item list holding the owner. With a graph, it
            // is a lazy projection of the graph's vertices.
            if (connectedVariableInstancesGraph == null)
            {
                return new List<IVariableInstance>() { variableStateOwner }.ToList();
            }

            return connectedVariableInstancesGraph.Vertices.Select(v => v.Value);
        }

        public IVariableInstance GetVariableWithValidIndex()
        {
            // Needs a solver variable on the first element. A non-negative index means the owner
            // itself is usable.
            if (SolverVariable.Index >= 0)
            {
                return VariableStateOwner;
            }

            Ixvoto.Utilities.Logging.LogUtilities.WriteLine(
            StringUtilities.FormatWith("Warning: GetVariableWithValidIndex {0} has a negative index", variableStateOwner.OriginalFullName));

            // For a variable on a PortConnector, the fallback is the variable with the same name
            // on the connector's source port instance. Null is returned when there is none.
            if (variableStateOwner != null && variableStateOwner.Owner != null && variableStateOwner.Owner is PortConnector)
            {
                var oPort = (variableStateOwner.Owner as PortConnector).FromPort.SimObject as PortInstance;
                if (oPort != null)
                {
                    IVariableInstance variable;
                    if (oPort.TryGetVariable(variableStateOwner.Name, out variable))
                    {
                        return variable;
                    }
                }
            }

            return null;
        }

        public void PreDelete()
        {
            // The loop variable shadows the varData field, so inside the loop it refers to one
            // element.
            foreach (var varData in varData)
            {
                varData.PreDelete();
            }
        }

        public void ChildInputErrorChanged(bool hasError)
        {
            // The owner model's input-error flag is captured before this state changes, so a
            // transition to no error can be detected afterwards.
            var ownerModel = variableStateOwner.Owner as ModelBase;
            var prevState = false;
            if (ownerModel != null)
            {
                prevState = ownerModel.ErrorState.HasInputError;
            }

            // Records the element's change in the aggregate state. The returned flag gates
            // forwarding to connected variables below.
            var hasChanged = errorState.ChildInputErrorChanged(hasError);

            // Fixes a bug for a case when the input error is removed for expressions which are not chnage required.
            // Example is expression like H * 0.25, when H = 0.  As we do not update the change required flag in this case, we have 
            // to update the flag when input error is removed.
            if (prevState == true && hasError == false && ownerModel.ErrorState.HasInputError == false)
            {
                if (variableStateOwner.Declaration == null || variableStateOwner.Declaration.IsChangeRequired == false)
                {
                    ownerModel = (variableStateOwner.Owner as ModelBase);
                    // Expressions that are not change-required never refresh their change-required
                    // flag, so the model is told again that the error is gone. Example: H * 0.25
                    // with H = 0.
                    ownerModel.ChildInputErrorChanged(false);
                }
            }

            // Forwarding happens only when the aggregate flag changed and connections exist. It
            // skips the owner, vertices without a declaration, those that are not change-required
            // and any vertex whose state is not this object.
            if (hasChanged && HasConnectedVariables)
            {
                foreach (var vertex in connectedVariableInstancesGraph.Vertices)
                {
                    var variable = vertex.Value;
                    if (variable == variableStateOwner || variable.Declaration == null || variable.Declaration.IsChangeRequired == false)
                    {
                        continue;
                    }

                    ownerModel = variable.Owner as ModelBase;
                    if (ownerModel != null && variable.VariableState == this)
                    {
                        ownerModel.ChildInputErrorChanged(hasError);
                    }
                }

                // A new error is not kept on the owner's model when the owner is not
                // change-required. That model is told false so only change-required models carry
                // it.
                if (hasError)
                {
                    if (variableStateOwner.Declaration == null || variableStateOwner.Declaration.IsChangeRequired == false)
                    {
                        ownerModel = variableStateOwner.Owner as ModelBase;
                        if (ownerModel != null)
                        {
                            ownerModel.ChildInputErrorChanged(false);
                        }
                    }
                }
            }
        }

        public void ChildParserErrorChanged(bool hasError)
        {
            // The parser error is forwarded to the models of other vertices sharing this state
            // whenever the aggregate changes. Unlike input errors, there is no change-required
            // filter.
            if (errorState.ChildParserErrorChanged(hasError)
                && HasConnectedVariables)
            {
                foreach (var var in ConnectedVariableInstancesGraph.Vertices.Where(var => var.Value != variableStateOwner))
                {
                    var variable = var.Value;
                    var ownerModel = variable.Owner as ModelBase;
                    if (ownerModel != null && variable.VariableState == this)
                    {
                        ownerModel.ChildParserErrorChanged(hasError);
                    }
                }
            }
        }

        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            // Same forwarding pattern as parser errors, for input values outside the min/max
            // range.
            if (errorState.ChildInputOutOfRangeErrorChanged(hasError)
                && HasConnectedVariables)
            {
                foreach (var var in ConnectedVariableInstancesGraph.Vertices.Where(var => var.Value != variableStateOwner))
                {
                    var variable = var.Value;
                    var ownerModel = variable.Owner as ModelBase;
                    if (ownerModel != null && variable.VariableState == this)
                    {
                        ownerModel.ChildInputOutOfRangeErrorChanged(hasError);
                    }
                }
            }
        }

        /// <summary>
        /// Correlation out-of-range changes are neither recorded in errorState nor forwarded.
        /// </summary>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            //N/A
        }

        public void ChildSpecificationErrorChanged(bool hasError)
        {
            // Specification errors use the same forwarding pattern, reaching other vertices'
            // models only when the aggregate flag changes.
            if (errorState.ChildSpecificationErrorChanged(hasError)
                && HasConnectedVariables)
            {
                foreach (var var in ConnectedVariableInstancesGraph.Vertices.Where(var => var.Value != variableStateOwner))
                {
                    var variable = var.Value;
                    var ownerModel = variable.Owner as ModelBase;
                    if (ownerModel != null && variable.VariableState == this)
                    {
                        ownerModel.ChildSpecificationErrorChanged(hasError);
                    }
                }
            }
        }

        public void ChildStaleErrorChanged(bool hasError)
        {
            // Stale errors use the same forwarding pattern.
            if (errorState.ChildStaleErrorChanged(hasError)
               && HasConnectedVariables)
            {
                foreach (var var in ConnectedVariableInstancesGraph.Vertices.Where(var => var.Value != variableStateOwner))
                {
                    var variable = var.Value;
                    var ownerModel = variable.Owner as ModelBase;
                    if (ownerModel != null && variable.VariableState == this)
                    {
                        ownerModel.ChildStaleErrorChanged(hasError);
                    }
                }
            }
        }

        public void ChildSolverErrorChanged(bool hasError)
        {
            // Solver errors use the same forwarding pattern.
            if (errorState.ChildSolverErrorChanged(hasError)
               && HasConnectedVariables)
            {
                foreach (var var in ConnectedVariableInstancesGraph.Vertices.Where(var => var.Value != variableStateOwner))
                {
                    var variable = var.Value;
                    var ownerModel = variable.Owner as ModelBase;
                    if (ownerModel != null && variable.VariableState == this)
                    {
                        ownerModel.ChildSolverErrorChanged(hasError);
                    }
                }
            }
        }

        /// <summary> helper function to update the value (used by nested classes)</summary>
        /// <param name="value"></param>
        /// <param name="setByUser"> true to set user input, false to revert back to default.</param>
        public void UpdateValue(double value, bool setByUser, string arrayIndexName = null)
        {
            // Without an index name the whole variable is addressed. A scalar takes the value. An
            // array ignores the value argument and has each element accept its own current value.
            // Clearing goes through ClearValue, which resets the first element.
            if (string.IsNullOrEmpty(arrayIndexName))
            {
                if (setByUser)
                {
                    if (IsScalar)
                    {
                        Value = value;
                    }
                    else
                    {
                        varData.ForEach(vd => vd.AcceptCurrentValue());
                    }
                }
                else
                {
                    ClearValue();
                }
            }
            else
            {
                // The element is looked up ignoring case. An unknown name changes nothing, but the
                // derivative flag reset and revision bump below still run.
                var vd = GetArrayElement(arrayIndexName);
                if (vd != null)
                {
                    if (setByUser)
                    {
                        vd.Value = value;
                    }
                    else
                    {
                        vd.ClearValue();
                    }
                }
            }

            // Both UpdateValue and ResetToDefaultValue end by resetting the derivative flag and
            // bumping revisions, whichever branch ran.
            VariableLoadMethods.ResetDerivativeFlag(VariableStateOwner);
            UpdateRevision();
        }

        /// <summary> helper function to reset variable value to default </summary>
        /// <param name="arrayIndexName"> name for the index only for the array valued variable</param>
        public void ResetToDefaultValue(string arrayIndexName = null)
        {
            if (string.IsNullOrEmpty(arrayIndexName))
            {
                ClearValue();
            }
            else
            {
                // An unknown element name is ignored.
                GetArrayElement(arrayIndexName)?.ClearValue();
            }

            VariableLoadMethods.ResetDerivativeFlag(VariableStateOwner);
            UpdateRevision();
        }

        // variable indicates clearing value reset (to avoid recursive call caused by VarData's clear value set)
        private bool clearingValue = false;

        /// <summary> helper function to reset variable value to default </summary>
        public void ClearValue()
        {
            // While set, the guard makes a re-entrant ClearValue call a no-op.
            if (clearingValue)
            {
                return;
            }
            // The guard is set before the first element clears its value and lowered afterwards.
            clearingValue = true;
            //clear this value of state data
            //clear this value of the var instant..
            VarData.ClearValue();
            clearingValue = false;
        }

        /// <summary>
        /// verify if the Spec is overridden in certain mode on all elements
        /// </summary>
        /// <param name="simulationMode"></param>
        /// <returns></returns>
        public bool IsSpecifiedOverriddenInMode(SimulationMode simulationMode)
        {
            // Requires every element to be overridden in the mode. An empty list gives true,
            // unlike IsSpecifiedOverridden, which gives false.
            foreach (var vd in varData)
            {
                if (vd.IsSpecifiedOverriddenInMode(simulationMode) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// verify if the Spec in all elements are specified in certain mode
        /// </summary>
        /// <param name="simulationMode"></param>
        /// <returns></returns>
        public bool IsSpecifiedInMode(SimulationMode simulationMode)
        {
            // Also true only when all elements agree, and also true for an empty list.
            foreach (var vd in varData)
            {
                if (vd.IsSpecifiedInMode(simulationMode) == false)
                {
                    return false;
                }
            }
            return true;
        }

        public void SetIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode)
        {
            foreach (var vd in varData)
            {
                vd.SetIsSpecifiedInMode(simulationMode, isSpecifiedInMode);
            }
        }
        /// <summary>
        /// Clears the Spec flag in all elements in certain mode
        /// </summary>
        /// <param name="simulationMode"></param>
        public void ClearSpecifiedOverriddenFlag(SimulationMode simulationMode)
        {
            foreach (var vd in varData)
            {
                vd.ClearSpecifiedOverriddenFlag(simulationMode);
            }
        }
        /// <summary>
        /// returns the mode for the simulation to which this variable belong
        /// </summary>
        /// <returns></returns>
        public SimulationMode GetCurrentSimulationMode()
        {
            // Outside a Simulation the mode defaults to Process.
            var simulation = variableStateOwner.TopObject as Simulation;
            if (simulation == null)
            {
                return SimulationMode.Process;
            }

            return simulation.CurrentSimulationMode;
        }

        /// <summary>
        /// Merge the specification of all the variables that share this instance's state by rules: 
        /// If this variable is related to more than one variable instance then
        /// If any of them has declaration process is true, then creates state declaration with Process true.
        /// If any of them has declaration fluid process is true, then creates state declaration with Process Fluid Flow true.
        /// If any of them has declaration dynamics is true, then creates state declaration with Process Dynamics true.
        /// Else creates state declaration with all process, fluid process and dynamics are false.
        /// Then update's all connected variable state declaration to this instance's declaration.
        /// </summary>
        public void MergeSpecificationForConnectedVariables()
        {
            var isSpecOverriddenCache = new bool[3, 2];
            var specSetCache = new int[3, 2];
            // The merged declaration and the per-mode override caches are computed first.
            // Computing them may clear redundant override flags on vertices, and only then are the
            // results applied to every vertex.
            var mergedDeclarationOnDemand = GetMergedDeclarationForConnectedVariables(out isSpecOverriddenCache, out specSetCache);

            UpdateVarsDeclarationsForConnectedVars(mergedDeclarationOnDemand, isSpecOverriddenCache, specSetCache);
        }

        /// <summary>
        /// Merge the value of all the variables that share this instance's state by rule 
        /// Note: this method work on the two state that have same class type. 
        /// </summary>
        /// <param name="toState"></param>
        public void MergeValueForConnectedVariables(IVariableState toState)
        {
            // Scalars merge their first elements. Arrays merge element by element only when sizes
            // match and neither side is an empty array. Any other pairing, such as scalar with
            // array, leaves both unchanged.
            if (IsScalar && toState.IsScalar)
            {
                MergeVarDataValue(VarData, toState.VarData);
            }
            else if (ArraySize == toState.ArraySize && !variableStateOwner.IsArrayVariableWithNoElements && !toState.VariableStateOwner.IsArrayVariableWithNoElements)
            {
                MergeVectorValues(toState);
            }
        }

        private void MergeVectorValues(IVariableState toState)
        {
            // Each element is matched by component name through the target's string indexer.
            // Unmatched elements are skipped.
            foreach (var variableFromData in VariableDataList)
            {
                var variableToData = toState[variableFromData.ComponentName];
                if (variableToData != null)
                {
                    MergeVarDataValue(variableFromData, variableToData);
                }
            }
        }

        private void MergeVarDataValue(IVariableData fromVariableData, IVariableData toVariableData)
        {
            // Values flow from the side with higher priority, and ties go to the source. Example:
            // source specified and tracking default (3) against target calculated and not tracking
            // (2) copies source to target. Source None against target 2 copies target to source.
            // Both None falls through to the graph-wide scan.
            var variableFromPriority = ComputeVardataPriority(fromVariableData);

            // If from variable is has highest priority, copy from variable data into to variable data
            if (variableFromPriority == MergeValuePriority.SpecifiedAndSetByUser)
            {
                CopyVarData(fromVariableData, toVariableData);
                return;
            }

            var variableToPriority = ComputeVardataPriority(toVariableData);

            if (variableFromPriority > MergeValuePriority.None && variableFromPriority >= variableToPriority)
            {
                CopyVarData(fromVariableData, toVariableData);
                return;
            }

            if (variableToPriority > MergeValuePriority.None && variableToPriority > variableFromPriority)
            {
                CopyVarData(toVariableData, fromVariableData);
                return;
            }

            // This path walks connectedVariableInstancesGraph, so it needs the graph to exist.
            UpdateUserOverriddenValueForScalar();
        }

        private static void CopyVarData(IVariableData from, IVariableData to)
        {
            // Copies the value and the set-by-user and tracking flags, but not the specification.
            to.Value = from.Value;
            to.IsSetByUser = from.IsSetByUser;
            to.IsTrackingDefault = from.IsTrackingDefault;
        }
        private void UpdateUserOverriddenValueForScalar()
        {
            // The first vertex set by the user wins and ends the scan. Failing that, the last
            // vertex seen that does not track its default wins. Example: A tracking, B and C not
            // tracking gives C. If A was set by the user, A wins at once.
            IVariableInstance varInstanceWithUserOveriddenValue = null;
            foreach (var varInstance in connectedVariableInstancesGraph.Vertices)
            {
                if (varInstance.Value.IsSetByUser)
                {
                    varInstanceWithUserOveriddenValue = varInstance.Value;
                    break;
                }

                if (varInstance.Value.IsTrackingDefault == false)
                {
                    varInstanceWithUserOveriddenValue = varInstance.Value;
                }
            }

            if (varInstanceWithUserOveriddenValue == null)
            {
                return;
            }

            // The winner's value and flags are written to every vertex, the winner included.
            // Nothing is written when no vertex qualified.
            foreach (var varInstance in connectedVariableInstancesGraph.Vertices)
            {
                var variableState = varInstance.Value;
                variableState.Value = varInstanceWithUserOveriddenValue.Value;
                variableState.IsSetByUser = varInstanceWithUserOveriddenValue.IsSetByUser;
                variableState.IsTrackingDefault = varInstanceWithUserOveriddenValue.IsTrackingDefault;
            }
        }
        private static MergeValuePriority ComputeVardataPriority(IVariableData variableData)
        {
            // Specified beats calculated. Within specified: set by user (5), then an own value
            // (4), then tracking default (3). A calculated element not tracking its default scores
            // 2. Everything else scores None (0), meaning nothing worth copying.
            if (variableData.IsSpecified == true)
            {
                if (variableData.IsSetByUser == true)
                {
                    return MergeValuePriority.SpecifiedAndSetByUser;
                }
                else if (variableData.IsTrackingDefault == false)
                {
                    return MergeValuePriority.SpecifiedAndNotTrackingDefault;
                }

                return MergeValuePriority.SpecifiedAndTrackingDefault;
            }

            if (variableData.IsTrackingDefault == false)
            {
                return MergeValuePriority.CalculatedAndNotTrackingDefault;
            }

            return MergeValuePriority.None;
        }


        /// <summary>Updates the var container declarations for connected variables.</summary>
        /// <param name="mergedDeclarationOnDemand">The merged declaration on demand.</param>
        /// <param name="isSpecOverriddenCache">The is specification overridden cache.</param>
        /// <param name="specSetCache">The specification set cache.</param>
        private void UpdateVarsDeclarationsForConnectedVars(IVariableDeclaration mergedDeclarationOnDemand, bool[,] isSpecOverriddenCache, int[,] specSetCache)
        {
            // Does nothing without a graph. Otherwise each vertex's merged declaration is
            // rewritten, then the cached per-mode overrides are applied to that vertex.
            if (connectedVariableInstancesGraph == null)
            {
                return;
            }

            foreach (var vertex in connectedVariableInstancesGraph.Vertices)
            {
                var varInstance = vertex.Value;
                varInstance.VariableState.MergedDeclaration.UpdateMergedDeclaration(mergedDeclarationOnDemand);
                ApplySpecOverriddenFromCache(isSpecOverriddenCache, specSetCache, varInstance);
            }
        }

        /// <summary>Applies the cached specification overridden value.</summary>
        /// <param name="isSpecOverriddenCache">The is specification overridden cache.</param>
        /// <param name="specSetCache">The specification set cache.</param>
        /// <param name="varInstance">The variable instance.</param>
        private static void ApplySpecOverriddenFromCache(bool[,] isSpecOverriddenCache, int[,] specSetCache, IVariableInstance varInstance)
        {
            // If the winning instance overrode the Process spec, that override is copied to
            // this vertex; otherwise any stale per-vertex override is cleared so every connected
            // vertex ends up agreeing.
            if (isSpecOverriddenCache[(int)SimulationMode.Process, 0])
            {
                varInstance.UpdateIsSpecifiedInMode(SimulationMode.Process, isSpecOverriddenCache[(int)SimulationMode.Process, 1]);
            }
            else if (varInstance.IsSpecifiedOverriddenInMode(SimulationMode.Process))
            {
                varInstance.ClearSpecifiedOverriddenFlag(SimulationMode.Process);
            }

            if (isSpecOverriddenCache[(int)SimulationMode.FluidFlow, 0])
            {
                varInstance.UpdateIsSpecifiedInMode(SimulationMode.FluidFlow, isSpecOverriddenCache[(int)SimulationMode.FluidFlow, 1]);
            }
            else if (varInstance.IsSpecifiedOverriddenInMode(SimulationMode.FluidFlow))
            {
                varInstance.ClearSpecifiedOverriddenFlag(SimulationMode.FluidFlow);
            }

            if (isSpecOverriddenCache[(int)SimulationMode.Dynamics, 0])
            {
                varInstance.UpdateIsSpecifiedInMode(SimulationMode.Dynamics, isSpecOverriddenCache[(int)SimulationMode.Dynamics, 1]);
            }
            else if (varInstance.IsSpecifiedOverriddenInMode(SimulationMode.Dynamics))
            {
                varInstance.ClearSpecifiedOverriddenFlag(SimulationMode.Dynamics);
            }

            // Every mode gets a spec set: the cached one when that mode was overridden, otherwise
            // the non-overridden marker.
            foreach (var simulationMode in Enum.GetValues(typeof(SimulationMode)).Cast<SimulationMode>())
            {
                varInstance.SetSpecSetInMode(simulationMode, isSpecOverriddenCache[(int)simulationMode, 0] ? specSetCache[(int)simulationMode, 1] : DefaultNonOverridenSpecName);
            }
        }

        /// <summary>Gets the merged declaration for connected variables.</summary>
        /// <param name="isSpecOverriddenCache">The is specification overriden cache.</param>
        /// <param name="specSetCache">The specification set cache.</param>
        /// <returns></returns>
        private IVariableDeclaration GetMergedDeclarationForConnectedVariables(out bool[,] isSpecOverriddenCache, out int[,] specSetCache)
        {
            // The arrays are indexed by (int)SimulationMode, so this relies on Process, FluidFlow
            // and Dynamics being 0 to 2 and on there being no other mode values.
            isSpecOverriddenCache = new bool[3, 2];
            // Without a graph the result is a fresh declaration with no flags set by this method.
            // Modes are processed Process, FluidFlow, then Dynamics, and each step may clear
            // override flags on vertices.
            specSetCache = new int[3, 2];
            var newDeclaration = new VariableDeclaration(VariableStateOwner);
            if (connectedVariableInstancesGraph != null)
            {
                var mergedDeclarationFromType = GetMergedDeclarationFromType();
                GetMergedDeclarationAfterApplyOverriddenRules(ref isSpecOverriddenCache, ref specSetCache, mergedDeclarationFromType, SimulationMode.Process);
                GetMergedDeclarationAfterApplyOverriddenRules(ref isSpecOverriddenCache, ref specSetCache, mergedDeclarationFromType, SimulationMode.FluidFlow);
                GetMergedDeclarationAfterApplyOverriddenRules(ref isSpecOverriddenCache, ref specSetCache, mergedDeclarationFromType, SimulationMode.Dynamics);

                // The merged flags come from the declarations alone. Overrides are carried
                // separately in the caches.
                newDeclaration.SetIsSpecified((int)SimulationMode.Process, mergedDeclarationFromType[(int)SimulationMode.Process]);
                newDeclaration.SetIsSpecified((int)SimulationMode.Dynamics, mergedDeclarationFromType[(int)SimulationMode.Dynamics]);
                newDeclaration.SetIsSpecified((int)SimulationMode.FluidFlow, mergedDeclarationFromType[(int)SimulationMode.FluidFlow]);
            }

            return newDeclaration;
        }

        /// <summary>Gets the merged declaration after apply overridden rules.</summary>
        /// <param name="isSpecOverriddenCache">The is specification overridden cache.</param>
        /// <param name="specSetCache">The specification set cache.</param>
        /// <param name="mergedDeclarationFromType">Type of the merged declaration from.</param>
        /// <param name="simMode">The sim mode.</param>
        private void GetMergedDeclarationAfterApplyOverriddenRules(ref bool[,] isSpecOverriddenCache, ref int[,] specSetCache, bool[] mergedDeclarationFromType, SimulationMode simMode)
        {
            // For scalars, nothing is recorded unless some vertex set a direct override in this
            // mode, so the caches for the mode stay false.
            if (IsScalar && !ConnectedVariableInstancesGraph.Vertices.Any(varInst => varInst.Value.IsSpecifiedOverriddenDirectly[(int)simMode]))
            {
                return;
            }

            IVertex<IVariableInstance> varInst;
            // Candidates that are overridden and specified come first, then any overridden one.
            // Scalars also need a direct override, while arrays skip vertices that are arrays with
            // no elements.
            if (IsScalar)
            {
                varInst = ConnectedVariableInstancesGraph.Vertices.FirstOrDefault(varInstance => varInstance.Value.IsSpecifiedOverriddenInMode(simMode) && varInstance.Value.IsSpecifiedInMode(simMode) && varInstance.Value.IsSpecifiedOverriddenDirectly[(int)simMode]) ??
                          ConnectedVariableInstancesGraph.Vertices.FirstOrDefault(varInstance => varInstance.Value.IsSpecifiedOverriddenInMode(simMode) && varInstance.Value.IsSpecifiedOverriddenDirectly[(int)simMode]);
            }
            else
            {
                varInst = ConnectedVariableInstancesGraph.Vertices.FirstOrDefault(varInstance => varInstance.Value.IsSpecifiedOverriddenInMode(simMode) && varInstance.Value.IsSpecifiedInMode(simMode) && !varInstance.Value.IsArrayVariableWithNoElements) ??
                          ConnectedVariableInstancesGraph.Vertices.FirstOrDefault(varInstance => varInstance.Value.IsSpecifiedOverriddenInMode(simMode) && !varInstance.Value.IsArrayVariableWithNoElements);
            }

            var varInstanceIsSpecifiedOverriddenInMode = varInst?.Value;

            // If there is an overriden set in another variable, then clear the current overriden flags
            ClearSpecifiedOverriddenForInvalidOverriddenState(ref varInstanceIsSpecifiedOverriddenInMode, simMode, mergedDeclarationFromType);

            // Column 0 of the override cache says whether the mode is overridden, and column 1
            // holds the specified flag. The spec set goes in column 1 of its own cache. A
            // candidate cleared as redundant leaves both at their defaults.
            if (varInstanceIsSpecifiedOverriddenInMode != null)
            {
                isSpecOverriddenCache[(int)simMode, 0] = varInstanceIsSpecifiedOverriddenInMode.IsSpecifiedOverriddenInMode(simMode);
                if (isSpecOverriddenCache[(int)simMode, 0])
                {
                    isSpecOverriddenCache[(int)simMode, 1] = varInstanceIsSpecifiedOverriddenInMode.IsSpecifiedInMode(simMode);
                    specSetCache[(int)simMode, 1] = varInstanceIsSpecifiedOverriddenInMode.GetSpecSetInMode(simMode);
                }
            }
        }

        /// <summary>Clears the specified overridden for invalid overridden state.</summary>
        /// <param name="varInstanceIsSpecifiedOverriddenInMode">The variable instance is specified overridden in mode.</param>
        /// <param name="simMode">The sim mode.</param>
        /// <param name="mergedDeclarationFromType">Type of the merged declaration from.</param>
        private void ClearSpecifiedOverriddenForInvalidOverriddenState(ref IVariableInstance varInstanceIsSpecifiedOverriddenInMode, SimulationMode simMode, bool[] mergedDeclarationFromType)
        {
            var simModeValue = (int)simMode;
            if (varInstanceIsSpecifiedOverriddenInMode != null)
            {
                // With more than one direct override in this mode, only the chosen candidate keeps
                // its direct flag and the others lose theirs.
                if (ConnectedVariableInstancesGraph != null && ConnectedVariableInstancesGraph.Vertices.Count(varInst => varInst.Value.IsSpecifiedOverriddenDirectly[simModeValue]) > 1)
                {
                    // Use the first instance that has the overriden flag and clear the flags in other instances
                    foreach (var vertex in ConnectedVariableInstancesGraph.Vertices)
                    {
                        if (vertex.Value != varInstanceIsSpecifiedOverriddenInMode && vertex.Value.IsSpecifiedOverriddenDirectly[simModeValue])
                        {
                            vertex.Value.SetIsSpecifiedOverriddenDirectly(simModeValue, false);
                        }
                    }
                }

                //Reset the flag if the current override value is same as the actual value.
                if (varInstanceIsSpecifiedOverriddenInMode.IsSpecifiedInMode(simMode) == mergedDeclarationFromType[simModeValue])
                {
                    varInstanceIsSpecifiedOverriddenInMode.SetIsSpecifiedOverriddenDirectly(simModeValue, false);
                    varInstanceIsSpecifiedOverriddenInMode.ClearSpecifiedOverriddenFlag(simMode);
                    varInstanceIsSpecifiedOverriddenInMode = null;
                }
            }
            else if (varInstanceIsSpecifiedOverriddenInMode == null && IsSpecifiedOverriddenInMode(simMode))
            {
                ClearSpecifiedOverriddenFlag(simMode);
            }
        }

        /// <summary>Gets the merged declaration from type.</summary>
        /// <returns></returns>
        private bool[] GetMergedDeclarationFromType()
        {
            var mergedDeclarationFromType = new bool[3];
            if (connectedVariableInstancesGraph != null)
            {
                // Each mode maps to a different declaration flag: Process to Process, Dynamics
                // to Dynamics, FluidFlow to FluidFlow. A mode counts as specified if any connected
                // declaration sets its flag, and a null declaration never counts.
                mergedDeclarationFromType[(int)SimulationMode.Process] = connectedVariableInstancesGraph.Vertices.Any(v => v.Value.Declaration != null && v.Value.Declaration.Process);
                mergedDeclarationFromType[(int)SimulationMode.Dynamics] = connectedVariableInstancesGraph.Vertices.Any(v => v.Value.Declaration != null && v.Value.Declaration.Dynamics);
                mergedDeclarationFromType[(int)SimulationMode.FluidFlow] = connectedVariableInstancesGraph.Vertices.Any(v => v.Value.Declaration != null && v.Value.Declaration.FluidFlow);
            }

            return mergedDeclarationFromType;
        }

        /// <summary>Merges the variable is change required for connected variables.</summary>
        public void MergeIsChangeRequiredForConnectedVariables()
        {
            // Change-required is ORed over the connected declarations, with null declarations
            // counting as false, and the result is written to every vertex. Without a graph
            // nothing happens.
            if (connectedVariableInstancesGraph != null)
            {
                // Update var decl
                var isChangeRequired = connectedVariableInstancesGraph.Vertices.Any(varInstance => varInstance.Value.Declaration != null && varInstance.Value.Declaration.IsChangeRequired);
                foreach (var vertex in connectedVariableInstancesGraph.Vertices)
                {
                    vertex.Value.IsChangeRequired = isChangeRequired;
                }
            }
        }

        /// <summary>Merges the minimum maximum for connected variables.</summary>
        public void MergeMinMaxForConnectedVariables()
        {
            // Vertices whose minimum and maximum are both within Epsilon of zero count as having
            // no range and are left out of the merge. This method needs the graph to exist.
            var equivVars = ConnectedVariableInstancesGraph.Vertices.Where(varInst => Math.Abs(varInst.Value.MinValue) < Epsilon && Math.Abs(varInst.Value.MaxValue) < Epsilon).ToList();
            var allVars = ConnectedVariableInstancesGraph.Vertices.Except(equivVars).ToList();
            if (allVars.Count > 0)
            {
                var minrow = allVars.FirstOrDefault(a => !string.IsNullOrEmpty(a.Value.FluidTypeLinkVariableMin));
                // A vertex linked to a fluid-type minimum dictates the minimum. Otherwise the
                // largest minimum and the smallest maximum give the tightest common range.
                // Example: [10, 100] and [20, 80] merge to [20, 80].
                var min = minrow != null ? minrow.Value.MinValue : allVars.Max(varInst => varInst.Value.MinValue);

                var maxrow = allVars.FirstOrDefault(a => !string.IsNullOrEmpty(a.Value.FluidTypeLinkVariableMax));
                var max = maxrow != null ? maxrow.Value.MaxValue : allVars.Min(varInst => varInst.Value.MaxValue);

                // If the ranges do not overlap, the widest span is used instead. Example: [10, 20]
                // and [30, 40] first give min 30 above max 20, so the result becomes [10, 40].
                if (min > max)
                {
                    min = minrow != null ? minrow.Value.MinValue : allVars.Min(varInst => varInst.Value.MinValue);
                    max = maxrow != null ? maxrow.Value.MaxValue : allVars.Max(varInst => varInst.Value.MaxValue);
                }

                UpdateMinMaxInConnectedVariables(min, max);
            }
        }

        private void UpdateMinMaxInConnectedVariables(double mergedMin, double mergedMax)
        {
            foreach (var vertex in ConnectedVariableInstancesGraph.Vertices)
            {
                // Both overrides are switched off first, so the merged bounds set below become
                // effective. Switching them off may already restore and push the old defaults.
                vertex.Value.VariableState.MinUseTheValue = false;
                vertex.Value.VariableState.MaxUseTheValue = false;

                // Both bounds differing takes one combined update. Only one differing uses that
                // bound's setter. Neither differing just revalidates the out-of-range error.
                // Example: defaults [0, 50] merged to [0, 80] set only MaxDefault.
                if (Math.Abs(vertex.Value.VariableState.MinDefault - mergedMin) > Epsilon 
                    && Math.Abs(vertex.Value.VariableState.MaxDefault - mergedMax) > Epsilon )
                {
                    vertex.Value.VariableState.UpdateMinMaxDefaults(mergedMin, mergedMax);
                }
                else if (Math.Abs(vertex.Value.VariableState.MinDefault - mergedMin) > Epsilon)
                {
                    vertex.Value.VariableState.MinDefault = mergedMin;
                }
                else if (Math.Abs(vertex.Value.VariableState.MaxDefault - mergedMax) > Epsilon)
                {
                    vertex.Value.VariableState.MaxDefault = mergedMax;
                }
                else
                {
                    vertex.Value.ValidateInputOutOfRangeError();
                }
            }
        }
        /// <summary>
		/// Merges the minimum and maximum for connected variables from the VariableType module
		/// </summary>
        public void MergeMinMaxForConnectedVariablesFromVariableType()
        {
            // Works like MergeMinMaxForConnectedVariables but reads declared bounds, and vertices
            // without a declaration are left out. Vertices with a fluid-type link still contribute
            // their effective bound. The result is written only to this state.
            var equivVars = ConnectedVariableInstancesGraph.Vertices.Where(varInst => varInst.Value.Declaration == null || (Math.Abs(varInst.Value.Declaration.MinValue) < Epsilon && Math.Abs(varInst.Value.Declaration.MaxValue) < Epsilon));
            var allVars = ConnectedVariableInstancesGraph.Vertices.Except(equivVars).ToList();
            if (allVars.Count > 0)
            {
                var minrow = allVars.FirstOrDefault(a => !string.IsNullOrEmpty(a.Value.FluidTypeLinkVariableMin));
                var min = minrow != null ? minrow.Value.MinValue : allVars.Max(varInst => varInst.Value.Declaration.MinValue);

                var maxrow = allVars.FirstOrDefault(a => !string.IsNullOrEmpty(a.Value.FluidTypeLinkVariableMax));
                var max = maxrow != null ? maxrow.Value.MaxValue : allVars.Min(varInst => varInst.Value.Declaration.MaxValue);

                if (min > max)
                {
                    min = minrow != null ? minrow.Value.MinValue : allVars.Min(varInst => varInst.Value.Declaration.MinValue);
                    max = maxrow != null ? maxrow.Value.MaxValue : allVars.Max(varInst => varInst.Value.Declaration.MaxValue);
                }

                // Ensure that we indicate which Min and Max are overridden on the syntax page
                MinUseTheValue = false;
                MaxUseTheValue = false;
                // With both switches already off, these setters make the merged bounds effective
                // and run the change chains.
                MinDefault = min;
                MaxDefault = max;
                return;
            }

            //In case the merge is empty, use the min max values on the code
            if (VariableStateOwner.Declaration != null)
            {
                // When no vertex has a usable declared range, the owner's own declared switchable
                // bounds are copied straight into the fields and pushed to the solver variables.
                // This path skips min/max validation and the solve-analysis flag.
                CopyMaxFromSource(VariableStateOwner.Declaration.MaximumValue);
                CopyMinFromSource(VariableStateOwner.Declaration.MinimumValue);
                SetMinValueOnVarData();
                SetMaxValueOnVarData();
            }
        }

        public void UpdateRevision()
        {
            // Revisions change only inside a Simulation. With connections, every vertex's revision
            // is incremented, and otherwise only the owner's.
            if (Simulation != null)
            {
                if (HasConnectedVariables)
                {
                    foreach (var vertex in connectedVariableInstancesGraph.Vertices)
                    {
                        vertex.Value.Revision++;
                    }
                }
                else
                {
                    variableStateOwner.Revision++;
                }
            }
        }

        /// <summary>
        /// RESET: VarState reset -> merged input errors of VD to valid (if required) 
        /// </summary>
        public void ResetInputError()
        {
            // Throws InvalidOperationException when there are no elements. Elements are asked to
            // reset only if the aggregate currently reports an input error.
            ValidateInternalState();

            if (errorState.HasInputError)
            {
                VariableDataList.ForEach(vd => vd.ResetInputError());
            }
        }

        /// <summary>
        /// RESET: VarState reset -> merged solver (or spec) errors of VD to valid (if required) 
        /// </summary>
        public void ResetSolverError()
        {
            ValidateInternalState();

            // Any of specification, stale or solver errors makes each element reset its
            // specification error.
            if ((errorState.HasSpecificationError) || (errorState.HasStaleError) || (errorState.HasSolverError))
            {
                VariableDataList.ForEach(vd => vd.ResetSpecificationError());
            }
        }

        public void ResetInputOutOfRangeError()
        {
            ValidateInternalState();

            // Each element resets its out-of-range error only when the aggregate currently reports
            // one.
            if (errorState.HasInputOutOfRangeError)
            {
                VariableDataList.ForEach(vd => vd.ResetInputOutOfRangeError());
            }
        }

        public int GetSpecSetInMode(SimulationMode simulationMode)
        {
            // Reads only the first element, so at least one element must exist. SetSpecSetInMode
            // writes every element.
            return VarData.GetSpecSetInMode(simulationMode);
        }

        public void SetSpecSetInMode(SimulationMode simulationMode, int specSet)
        {
            foreach (var variableData in varData)
            {
                variableData.SetSpecSetInMode(simulationMode, specSet);
            }
        }
        #endregion

        #region private helpers

        /// <summary>
        /// Utility methods that copy source variable's min max values
        /// </summary>
        /// <param name="source"></param>
        private void CopyFromSourceVariable(IVariable source)
        {
            // Writes the raw fields only. No change chain runs and nothing is pushed to the
            // elements.
            varTypeAttribute = source.VarTypeAttribute;
            InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
            CopyMaxFromSource(source.MaximumValue);
            CopyMinFromSource(source.MinimumValue);
        }

        public void CopyMaxFromSource(ILmSwitchableValue<double> original)
        {
            // The switchable value's internal data, default and switch map onto maximumValue,
            // maxDefault and maxUseTheValue. Callers push the bound to the elements themselves
            // when needed.
            maximumValue = original.TheInternalDataValue;
            maxDefault = original.TheDefault;
            maxUseTheValue = original.UseTheValue;
        }
        public void CopyMinFromSource(ILmSwitchableValue<double> original)
        {
            minimumValue = original.TheInternalDataValue;
            minDefault = original.TheDefault;
            minUseTheValue = original.UseTheValue;
        }

        /// <summary>
        /// Same as the IVariable overload, but bounds are copied from the other instance's state.
        /// </summary>
        private void CopyFromSourceVariable(IVariableInstance source)
        {
            varTypeAttribute = source.VarTypeAttribute;
            InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
            CopyMaxFromSource(source);
            CopyMinFromSource(source);
        }

        public void CopyMaxFromSource(IVariableInstance original)
        {
            // The other instance's state must implement IVariableStateInternal, or the cast throws
            // InvalidCastException.
            var otherState = (IVariableStateInternal) original.VariableState;
            maximumValue = otherState.MaximumValueInternal;
            maxDefault = otherState.MaxDefaultInternal;
            maxUseTheValue = otherState.MaxUseTheValueInternal;
        }
        
        public void CopyMinFromSource(IVariableInstance original)
        {
            var otherState = (IVariableStateInternal)original.VariableState;
            minimumValue = otherState.MinimumValueInternal;
            minDefault = otherState.MinDefaultInternal;
            minUseTheValue = otherState.MinUseTheValueInternal;
        }

        private void SetMaxValueOnVarData()
        {
            foreach (var vd in varData)
            {
                // The effective bound, not the raw field, goes to each element's solver variable.
                vd.SolverVariable.MaxValue = MaxValue;
            }
        }

        private void SetMinValueOnVarData()
        {
            foreach (var vd in varData)
            {
                vd.SolverVariable.MinValue = MinValue;
            }
        }

        private void SetValueOnVarData()
        {
            // Only elements not using their own value receive the new default, which also restores
            // their default tracking.
            foreach (var vd in varData.Where(vd => vd.UsingValue == false))
            {
                vd.SolverVariable.SetValueAndRestoreDefaultTracking(DefaultValue);
            }
        }

        internal static void ClearVarDataErrorState(IVariableData component)
        {
            // Only leaf error states are cleared. Any other kind of error state is left as it is.
            var compErrorState = component.ErrorState as LeafErrorState;
            if (compErrorState != null)
            {
                compErrorState.Clear();
            }
        }

        // Special code:  FOr initial endering of flowsheeted variables into asset PECs
        // i.e., to read min/max values from the 'VarType'!
        public void SetupInitialMinMaxDefaultValues()
        {
            // An unknown variable type leaves everything unchanged. Bounds go through the default
            // setters, so they take effect only when the matching override is off. A type default
            // is written to the owner and to each existing element.
            VariableType variableTypeObject = SystemVariableTypes.GetVariableTypeObject(variableStateOwner.VarType);
            if (variableTypeObject == null)
            {
                return;
            }

            if (variableTypeObject.Max != null)
            {
                MaxDefault = variableTypeObject.Max.Value;
            }

            if (variableTypeObject.Min != null)
            {
                MinDefault = variableTypeObject.Min.Value;
            }

            if (variableTypeObject.Default != null)
            {
                DefaultValue = variableTypeObject.Default.Value;
                foreach (var vd in varData)
                {
                    vd.DefaultValue = variableTypeObject.Default.Value;
                }
            }
        }

        private void ValidateVariableMinMax()
        {
            // Tooltips are reset and rechecked only when a variable type is named. Example: min 50
            // and max 10 set the invalid range text. With a blank type the previous tooltip stays.
            // Every element's range is checked either way.
            if (!string.IsNullOrWhiteSpace(variableStateOwner.VarType))
            {
                SetErrorDefaults();

                if (MinValue > MaxValue)
                {
                    InvalidMinMaxTooltip = "Min > Max: no range limits will be applied";
                }
            }

            foreach (var variableData in VariableDataList)
            {
                variableData.CheckValueRange();
            }
        }

        private void SetErrorDefaults()
        {
            variableStateOwner.VarTypeStatusToolTip = String.Empty;
            InvalidMinMaxTooltip = String.Empty;
        }

        private void MaximumValueValueChanged()
        {
            // Order of the chain: push the bound, validate min and max, refresh solved status,
            // then flag the top object for solve analysis.
            SetMaxValueOnVarData();
            ValidateVariableMinMax();
            UpdateSolvedStatus();
            VariableStateOwner.SetNeedsSolveAnalyzeForTopObject(true, false, false);
        }

        private void MinimumValueValueChanged()
        {
            // Same chain as MaximumValueValueChanged, for the minimum.
            SetMinValueOnVarData();
            ValidateVariableMinMax();
            UpdateSolvedStatus();
            VariableStateOwner.SetNeedsSolveAnalyzeForTopObject(true, false, false);
        }

        /// <summary>
        /// Validate if the internal data is ok
        /// </summary>
        private void ValidateInternalState()
        {
            // Guards the Reset... methods, which need at least one element to act on.
            if ((VariableDataList == null) || (VariableDataList.Count == 0))
            {
                throw new InvalidOperationException("VariableDataList null in VariableState");
            }
        }

        /// <summary>
        /// MergeVarDataValue compares these numeric values directly, so their order decides which
        /// side's value wins. None (0) marks an element with nothing worth copying.
        /// </summary>
        private enum MergeValuePriority
        {
            SpecifiedAndSetByUser = 5,
            SpecifiedAndNotTrackingDefault = 4,
            SpecifiedAndTrackingDefault = 3,
            CalculatedAndNotTrackingDefault = 2,
            None = 0
        }
        #endregion
    }
}
