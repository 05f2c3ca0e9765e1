/*
 * Holds one library variable's definition and spreads the per-element state over its data entries.
 * Shared settings live once on the variable: type, units, bounds, default value, per-mode
 * specification, dimension and grouping. Value, fixed state and the solver link live in each entry
 * of variableDataList. Getters of per-entry properties read the first entry, with a fallback when
 * there is none, and setters write every entry, so entries stay alike unless one is changed
 * directly. Setting VarType looks the type up in SystemVariableTypes and seeds the defaults for
 * unit, default value and bounds. Dimension work is handed to an LmArraySupport tied to the owner,
 * and references from other objects are kept by object id.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.Utilities.Errors;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// The base of the library's variables (<see cref="VariableTemplate"/>): a variable type from
    /// the system variable types with its units, default value and bounds, a specification
    /// (fixed or calculated) for each simulation mode, an optional dimension, and one data entry
    /// per element, each with its solver variable.
    /// </summary>
    public abstract class Variable : LmCommonForVariableParameter, IVariable, ILmArraySupport, IGroupable, IAnalyzeStatus
    {
        /// <summary>
        /// One entry per element of the variable; derived classes fill it, and it is empty for a
        /// variable with no entries yet.
        /// </summary>
        private readonly List<ILmVariableData> variableDataList = new List<ILmVariableData>();

        private readonly LmArraySupport arraySupport;

        /// <summary>
        /// The ids of the objects that refer to this variable, each with the kind of reference.
        /// </summary>
        private readonly Dictionary<long, ReferenceByType> referencedBy = new Dictionary<long, ReferenceByType>();

        /// <summary>
        /// A copy of referencedBy taken by ReservedOldReferencedBy; it is null outside a
        /// propagation.
        /// </summary>
        private Dictionary<long, ReferenceByType> oldReferencedBy;

        private readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);

        /// <summary>
        /// Bounds start at the full double range, so no limit applies until a type or the user sets
        /// one.
        /// </summary>
        private readonly LmSwitchableValue<double> minimumValue = new LmSwitchableValue<double>(double.MinValue);

        private readonly LmSwitchableValue<double> maximumValue = new LmSwitchableValue<double>(double.MaxValue);

        private string varType = string.Empty;

        private double defaultValue;

        private bool process;

        private bool fluidFlow;

        private bool dynamics;

        protected Variable(ILmModelBase owner, string name, string variableType)
            : base(owner, name, ItemTypes.Variable)
        {
            // arraySupport is created before VarType is assigned, so it exists for any later
            // dimension or fluid type link calls.
            arraySupport = new LmArraySupport(owner);
            Precision = string.Empty;
            Group = string.Empty;
            // Goes through the VarType setter, so construction already looks up the type and sets
            // VarTypeError, the internal unit and the defaults.
            VarType = variableType ?? string.Empty;
        }

        /// <summary>
        /// Copy constructor: the copy takes the source's type, units, values, bounds,
        /// specification and dimension; its data entries are added by the derived class.
        /// </summary>
        protected Variable(ILmModelBase owner, string name, Variable source)
            : base(owner, name, source, ItemTypes.Variable)
        {
            arraySupport = new LmArraySupport(owner);
            // Copies the field directly rather than using the setter, so no type lookup happens.
            // The error flag and internal unit are taken from the source instead. referencedBy is
            // not copied, so the copy starts with no references.
            varType = source.varType;
            VarTypeError = source.VarTypeError;
            InternalUnit = source.InternalUnit;
            unitsOfMeasure.CopyFromSource(source.unitsOfMeasure);
            minimumValue.CopyFromSource(source.minimumValue);
            maximumValue.CopyFromSource(source.maximumValue);
            defaultValue = source.defaultValue;
            Precision = source.Precision;
            VarTooltip = source.VarTooltip;
            VarTypeStatusToolTip = source.VarTypeStatusToolTip;
            process = source.process;
            fluidFlow = source.fluidFlow;
            dynamics = source.dynamics;
            ProcessSpecificationLocked = source.ProcessSpecificationLocked;
            FluidFlowSpecificationLocked = source.FluidFlowSpecificationLocked;
            DynamicsSpecificationLocked = source.DynamicsSpecificationLocked;
            arraySupport.Dimension = source.Dimension;
            // The fluid type links are registered under this new object's ObjectId, not the
            // source's.
            arraySupport.SetupFluidTypeLink(source.FluidTypeLinkVariable, ObjectId, LmArraySupport.FluidTypeLink.DefaultValue);
            arraySupport.SetupFluidTypeLink(source.FluidTypeLinkVariableMin, ObjectId, LmArraySupport.FluidTypeLink.MinValue);
            arraySupport.SetupFluidTypeLink(source.FluidTypeLinkVariableMax, ObjectId, LmArraySupport.FluidTypeLink.MaxValue);
            Group = source.Group;
            IsFavorite = source.IsFavorite;
            IsGlobal = source.IsGlobal;
            IsInvariant = source.IsInvariant;
            TotalizedVariable = source.TotalizedVariable;
            IsChangeRequired = source.IsChangeRequired;
        }

        public abstract VariableImplementationType Implementation { get; }

        #region Data entries

        public ILmVariableData this[int index] => variableDataList[index];

        public List<ILmVariableData> VariableDataList => variableDataList;

        private ILmVariableData First => variableDataList.Count > 0 ? variableDataList[0] : null;

        public double Value
        {
            // With no entries the variable reports its default value; otherwise it reports the
            // first entry's value.
            get => First?.Value ?? defaultValue;
            set
            {
                // Each entry receives the same value; with no entries the assignment has no
                // effect.
                foreach (var data in variableDataList)
                {
                    data.Value = value;
                }
            }
        }

        public bool UsingValue
        {
            get => First?.UsingValue ?? false;
            set
            {
                foreach (var data in variableDataList)
                {
                    data.UsingValue = value;
                }
            }
        }

        public bool IsSetByUser
        {
            get => First?.IsSetByUser ?? false;
            set
            {
                foreach (var data in variableDataList)
                {
                    data.IsSetByUser = value;
                }
            }
        }

        public bool Fixed
        {
            get => First?.Fixed ?? false;
            set
            {
                foreach (var data in variableDataList)
                {
                    data.Fixed = value;
                }
            }
        }

        public SolverVariableType VarTypeAttribute
        {
            get => First?.VarTypeAttribute ?? SolverVariableType.Algebraic;
            set
            {
                foreach (var data in variableDataList)
                {
                    data.VarTypeAttribute = value;
                }
            }
        }

        /// <summary>
        /// Reports Stale when there is no entry or the first entry has no solver variable.
        /// </summary>
        public SolvedStatusReason SolvedStatus => First?.SolverVariable?.SolvedStatus ?? SolvedStatusReason.Stale;

        /// <summary>
        /// Null when there are no entries.
        /// </summary>
        public Dictionary<string, bool> FixedFreeModeLookup => First?.FixedFreeModeLookup;

        /// <summary>
        /// The tolerance is tiny, so in practice only an exact match to DefaultValue counts as
        /// default.
        /// </summary>
        public bool IsValueInDefault() => Math.Abs(Value - DefaultValue) <= 1e-30;

        public void SetInternalValue()
        {
            foreach (var data in variableDataList)
            {
                // Assigns each entry its own current value, so the entry's Value setter runs
                // without changing the number.
                data.Value = data.Value;
            }
        }

        public void SetInternalDefaultValue()
        {
            // Clears UsingValue on every entry; the values themselves are left as they are.
            UsingValue = false;
        }

        public void UpdateSolverVariableNames()
        {
            foreach (var data in variableDataList)
            {
                // Entries not yet bound to a solver variable are skipped.
                if (data.SolverVariable != null)
                {
                    data.SolverVariable.Name = data.FlattenName;
                }
            }
        }

        #endregion

        #region Type, units and bounds

        /// <summary>
        /// The variable type's name ("Pressure"); an unknown type sets VarTypeError. Setting a
        /// type takes its internal unit, display unit, default value and bounds.
        /// </summary>
        public string VarType
        {
            get => varType;
            set
            {
                // A null type is stored as empty, which the lookup below treats as an unknown
                // type.
                varType = value ?? string.Empty;
                var variableType = ValidateVarTypeError();
                if (variableType == null)
                {
                    // An unknown type clears only the internal unit; the display unit, default and
                    // bound defaults keep their earlier values.
                    InternalUnit = string.Empty;
                    return;
                }

                InternalUnit = variableType.InternalUnit ?? string.Empty;
                // Only the defaults are set here. When the type has no display unit the internal
                // unit is shown, and missing default or bounds fall back to 0.0 and the full
                // double range.
                unitsOfMeasure.TheDefault = variableType.DisplayUnit ?? InternalUnit;
                defaultValue = variableType.Default ?? 0.0;
                minimumValue.TheDefault = variableType.Min ?? double.MinValue;
                maximumValue.TheDefault = variableType.Max ?? double.MaxValue;
            }
        }

        public bool VarTypeError { get; private set; }

        public string VarTypeStatusToolTip { get; set; }

        public string VarTooltip { get; set; }

        /// <summary>
        /// When the type is unknown, the status tooltip describing the error is shown in place of
        /// the variable's own tooltip.
        /// </summary>
        public string ToolTip => VarTypeError ? VarTypeStatusToolTip : VarTooltip;

        /// <summary>
        /// The system variable type this variable names, or null (then VarTypeError is set).
        /// </summary>
        public VariableType ValidateVarTypeError()
        {
            // Empty names are not looked up and count as errors.
            var variableType = string.IsNullOrEmpty(varType) ? null : SystemVariableTypes.GetVariableTypeObject(varType);
            VarTypeError = variableType == null;
            return variableType;
        }

        public string InternalUnit { get; private set; }

        public ILmSwitchableValue<string> UnitsOfMeasure => unitsOfMeasure;

        public string DisplayUnits
        {
            get => unitsOfMeasure.Value;
            set => unitsOfMeasure.Value = value;
        }

        public string Precision { get; set; }

        public double DefaultValue
        {
            get => defaultValue;
            set => defaultValue = value;
        }

        public ILmSwitchableValue<double> MinimumValue => minimumValue;

        public ILmSwitchableValue<double> MaximumValue => maximumValue;

        public double MinValue
        {
            get => minimumValue.Value;
            set => minimumValue.Value = value;
        }

        public double MaxValue
        {
            get => maximumValue.Value;
            set => maximumValue.Value = value;
        }

        public bool UsingMinValue => minimumValue.UseTheValue;

        public bool UsingMaxValue => maximumValue.UseTheValue;

        public bool IsMinMaxInvalid { get; private set; }

        public string InvalidMinMaxTooltip { get; set; }

        /// <summary>
        /// A minimum above the maximum makes the bounds invalid; no range applies then.
        /// </summary>
        public void ValidateVariableMinMax()
        {
            // Equal bounds are valid. For example, a minimum of 10 with a maximum of 5 sets the
            // flag, and its tooltip says no range limits apply.
            IsMinMaxInvalid = MinValue > MaxValue;
            InvalidMinMaxTooltip = IsMinMaxInvalid ? "Min > Max: no range limits will be applied" : string.Empty;
        }

        #endregion

        #region Specification

        public bool Process
        {
            get => process;
            set
            {
                // The previous value is recorded on every assignment, even when the new value is
                // the same.
                PreviousProcess = process;
                process = value;
            }
        }

        public bool PreviousProcess { get; private set; }

        public bool FluidFlow
        {
            get => fluidFlow;
            set
            {
                PreviousFluidFlow = fluidFlow;
                fluidFlow = value;
            }
        }

        public bool PreviousFluidFlow { get; private set; }

        public bool Dynamics
        {
            get => dynamics;
            set
            {
                PreviousDynamics = dynamics;
                dynamics = value;
            }
        }

        public bool PreviousDynamics { get; private set; }

        public VariableSpecificationLockOptions ProcessSpecificationLocked { get; set; }

        public VariableSpecificationLockOptions FluidFlowSpecificationLocked { get; set; }

        public VariableSpecificationLockOptions DynamicsSpecificationLocked { get; set; }

        /// <summary>
        /// Whether the variable is specified (fixed) in the given simulation mode.
        /// </summary>
        public void LoadSpec(SimulationMode mode, bool specified)
        {
            // Modes other than these three change no flag here, but the entries' lookup below is
            // still written.
            switch (mode)
            {
                case SimulationMode.Process:
                    Process = specified;
                    break;
                case SimulationMode.FluidFlow:
                    FluidFlow = specified;
                    break;
                case SimulationMode.Dynamics:
                    Dynamics = specified;
                    break;
            }

            foreach (var data in variableDataList)
            {
                // The lookup is keyed by the mode's enum name, for example "Process", and the
                // assignment adds or overwrites that key.
                data.FixedFreeModeLookup[mode.ToString()] = specified;
            }
        }

        public bool IsChangeRequired { get; set; }

        public bool SkipTrackDefault { get; set; }

        #endregion

        #region Dimension

        public string Dimension
        {
            get => arraySupport.Dimension;
            // Null becomes empty; arraySupport validates the value against this variable.
            set => arraySupport.SetAndValidateDimension(this, value ?? string.Empty);
        }

        /// <summary>
        /// Recomputes and revalidates on every read.
        /// </summary>
        public string DimensionChoices => ValidateAndGetDimensionChoices();

        public bool IsScalar => arraySupport.Scalar;

        public ArraySupportExpansionType ArrayExpansionType
        {
            get => arraySupport.ArrayExpansionType;
            set => arraySupport.ArrayExpansionType = value;
        }

        public string FluidTypeLinkVariable
        {
            get => arraySupport.FluidTypeLinkVariable;
            set => arraySupport.SetupFluidTypeLink(value, ObjectId, LmArraySupport.FluidTypeLink.DefaultValue);
        }

        public string FluidTypeLinkVariableMin
        {
            get => arraySupport.FluidTypeLinkVariableMin;
            set => arraySupport.SetupFluidTypeLink(value, ObjectId, LmArraySupport.FluidTypeLink.MinValue);
        }

        public string FluidTypeLinkVariableMax
        {
            get => arraySupport.FluidTypeLinkVariableMax;
            set => arraySupport.SetupFluidTypeLink(value, ObjectId, LmArraySupport.FluidTypeLink.MaxValue);
        }

        /// <summary>
        /// The owner must be an ILmModelBaseTransitional, or the cast throws.
        /// </summary>
        public string ValidateAndGetDimensionChoices() => arraySupport.ValidateAndGetDimensionChoices((ILmModelBaseTransitional)Owner, this);

        string ILmArraySupport.Dimension
        {
            get => Dimension;
            // Routes through the public property, so interface callers get the same null handling
            // and validation.
            set => Dimension = value;
        }

        void ILmArraySupport.InitOldReferencedBy(ISimObject paramOrVarOwner) => arraySupport.InitOldReferencedBy(paramOrVarOwner);

        void ILmArraySupport.SetAndValidateDimension(ISimObject paramOrVarOwner, string value) => arraySupport.SetAndValidateDimension(paramOrVarOwner, value);

        List<string> ILmArraySupport.ParameterNames
        {
            get => arraySupport.ParameterNames;
            set => arraySupport.ParameterNames = value;
        }

        public string DimensionError
        {
            get => arraySupport.DimensionError;
            set => arraySupport.DimensionError = value;
        }

        public string FluidTypeError
        {
            get => arraySupport.FluidTypeError;
            set => arraySupport.FluidTypeError = value;
        }

        bool ILmArraySupport.Scalar
        {
            get => arraySupport.Scalar;
            set => arraySupport.Scalar = value;
        }

        Func<IDictionary<string, ISimObjectInConditionExpressions>, int> ILmArraySupport.DimensionExpressionCompiledCode => arraySupport.DimensionExpressionCompiledCode;

        #endregion

        #region Display and grouping

        public string Group { get; set; }

        public bool IsFavorite { get; set; }

        public bool IsGlobal { get; set; }

        public bool IsInvariant { get; set; }

        public bool TotalizedVariable { get; set; }

        public bool IsMarkedForDeletion { get; set; }

        /// <summary>
        /// The variable this one stands for when it is a copy of a model type's variable.
        /// </summary>
        public NameKey ActualVariableKey => SourceNameKey;

        public BadgeColor BadgeColor { get; set; } = BadgeColor.Transparent;

        public bool CanUpdateBadgeColor { get; set; } = true;

        #endregion

        #region References

        public IReadOnlyDictionary<long, ReferenceByType> ReferencedByList => referencedBy;

        /// <summary>
        /// A second add for the same id replaces the stored reference kind.
        /// </summary>
        public void AddReferencedBy(long objectId, ReferenceByType type) => referencedBy[objectId] = type;

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public void RemoveReferencedBy(long objectId) => referencedBy.Remove(objectId);

        /// <summary>
        /// Keeps the references as they stand before a change, so that the objects that referred
        /// to this variable can be told once the change has propagated.
        /// </summary>
        public void ReservedOldReferencedBy()
        {
            // A separate copy, so references added or removed during the change do not alter the
            // snapshot.
            oldReferencedBy = new Dictionary<long, ReferenceByType>(referencedBy);
        }

        public void PropagationComplete()
        {
            oldReferencedBy = null;
        }

        /// <summary>
        /// The variables joined to this one by the connections of its model.
        /// </summary>
        public IReadOnlyList<IVariable> ConnectedVariablesList()
        {
            // A variable not owned by an LmModelBase has no connections to look through.
            var owner = Owner as LmModelBase;
            if (owner == null)
            {
                return Array.Empty<IVariable>();
            }

            // Keeps variable connections with this variable at either end, takes the other end,
            // drops ends that are missing or are not variables, and removes duplicates when
            // several connections join the same pair.
            return owner.ConnectionDictionary
                .Where(c => c.IsVariableConnection && (ReferenceEquals(c.ConnectionFrom?.SimObject, this) || ReferenceEquals(c.ConnectionTo?.SimObject, this)))
                .Select(c => ReferenceEquals(c.ConnectionFrom?.SimObject, this) ? c.ConnectionTo?.SimObject : c.ConnectionFrom?.SimObject)
                .OfType<IVariable>()
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Does nothing unless the owner is an LmModelBase.
        /// </summary>
        public void SetErrorStatusOnOwner()
        {
            (Owner as LmModelBase)?.SetNeedsSolveAnalyzeForTopObject();
        }

        public string GetObjectDescription() => Description;

        public string GetOwnerName() => Owner?.Name;

        #endregion

        #region Load

        public void LoadFrom(XElement element)
        {
            LoadFromXmlVisitor.LoadFrom(this, element);
        }

        #endregion

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The base visit runs first; only visitors that are ILmSimObjectVisitor also get the
            // variable-specific visit.
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitVariable(this);
        }

        #region Condition expressions

        /// <summary>
        /// A variable's value is not known to a library model, so conditions check only that it is
        /// named properly (VariableTemplate's tests); it has no integer value and no pseudo-attribute an
        /// equation may use.
        /// </summary>
        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

        /// <summary>
        /// An empty message means no validation error for condition use.
        /// </summary>
        public string GetValidationErrorMessage() => string.Empty;

        /// <summary>
        /// Using a variable where a condition expression needs an integer is reported as a syntax
        /// error.
        /// </summary>
        public int GetIntValue() => throw new ArgumentException(Ixvoto.Utilities.Resources.StringResources.SyntaxError);

        #endregion

        /// <summary>
        /// The place, description and expansion of the model group this one belongs to, as the
        /// client shows them (IGroupable).
        /// </summary>
        public int ModelGroupSequenceId { get; set; }

        public string ModelGroupDescription { get; set; }

        public bool GroupIsExpandedByDefault { get; set; }
    }
}
