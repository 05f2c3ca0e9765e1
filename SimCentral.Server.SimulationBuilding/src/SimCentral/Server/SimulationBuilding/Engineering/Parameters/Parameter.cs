/*
 * Holds one named model parameter as a list of per-element value states: the first element backs
 * every scalar property, and array-valued parameters carry one state per component, stream, phase
 * or control volume. Values reach the parameter through two routes. If the parameter's RelativeKey
 * is a vertex in the main flowsheet's RelativeKeyGraph, the graph propagates the value to every
 * connected parameter. Otherwise the value is written locally. After a local write, the owner
 * model may be recompiled, the value is pushed into the owner's externals and connector targets,
 * and the top simulation is flagged for analyze and solve. Child error flags roll up through a
 * NonLeafErrorState, which also drives the badge colour of array parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Ixvoto.Math.Graph;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Exceptions;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    /// <summary>
    /// Parameter that keeps its value and limits in IParameterState elements built by
    /// ParameterStateFactory. It takes part in graph propagation, external-model parameter mapping,
    /// condition-expression tests and error reporting for its owner model.
    /// </summary>
    [DebuggerDisplay("{Name}={InstanceValue} Parameter")]
    [Obsolete("Parameter design is deprecated in perf, replace with usage of NewCode.AbstractParameter")]
    public class Parameter : SimObject, IInternalParameterInstance, ISimObjectInConditionExpressions, IErrorReport
    {
        /* 
         * const name="MODE", enumerates available modes.
        */
        public const string ModeName = "MODE";
        /// <summary>
        /// Comma-separated mode names that go with ModeName; splitting on commas gives three
        /// entries.
        /// </summary>
        public const string ModeValues = "Process,FluidFlow,Dynamics";

        /// <summary>
        /// Library parameter this instance was built from. It is null for the owner-and-name
        /// constructor, so RealizeArrayElements then builds states from parameterDataType instead
        /// of from a template state.
        /// </summary>
        private IParameter template;
        /// <summary>
        /// Collects input and out-of-range error flags reported by children; BadgeColor reads it
        /// for non-scalar parameters.
        /// </summary>
        private readonly NonLeafErrorState errorState;
        /// <summary>
        /// Backing field for ParameterDataType. SyncParamType writes it directly so that the public
        /// setter's state rebuild is bypassed.
        /// </summary>
        private ParameterDataType parameterDataType;
        /// <summary>
        /// Lazily created from Owner and Name by the RelativeKey getter and cleared by
        /// ProcessRename, so a rename yields a fresh key on next access.
        /// </summary>
        [NonSerialized]
        private RelativeKey relativeKey;
        /// <summary>
        /// Holds the dimension, current fluid type, port and scalar flag that decide how many
        /// elements the parameter has.
        /// </summary>
        private readonly ArraySupport arraySupport = new ArraySupport();
        /// <summary>
        /// Element states in index order. State is always index 0, so the list must hold at least
        /// one element before any State access. A ParameterStateNull at index 0 marks an array that
        /// currently has no elements, and ArraySize reports 0 in that case.
        /// </summary>
        private readonly List<IParameterState> arrayElements = new List<IParameterState>();
        private string defaultUnit;
        private bool isUomSetByUser;
        /// <summary>
        /// True only while UpdateInstanceValueInternal runs for a Real parameter during a dynamics
        /// run. While set, the InstanceValue setter skips its own analyze/solve flagging; the field
        /// is reset at the end of that method.
        /// </summary>
        private bool isRealParameterUpdatedInDynamicRun;
        private bool isTrackingGlobal;
        private bool isTrackingGlobalOff;
        /// <summary>
        /// Last read-only result computed by IsParameterReadOnly, kept so Revision is bumped only
        /// when that result flips.
        /// </summary>
        private bool previousIsParameterReadOnly;

        /// <summary>
        /// Creates a new Real parameter with no template; the state factory fills the element list
        /// from the data type alone.
        /// </summary>
        public Parameter(ISimObject owner, string name) : base(owner, name, ItemTypes.Parameter)
        {
            StreamListMonitorSetup = false;
            errorState = new NonLeafErrorState(this);
            parameterDataType = ParameterDataType.Real;
            // The element list is created empty, so this factory call must come before the State
            // accesses that follow.
            ParameterStateFactory.StateFactory(this, parameterDataType, null);
            State.BadgeColor = "Transparent";
            // Badge updates are enabled before the final UpdateBadgeColor so that later
            // DefaultValue writes refresh the badge.
            CanUpdateBadgeColor = true;
            ParameterErrorMessage = "Invalid Parameter Type";
            // Only Real parameters with a non-empty parameter type inside a simulation get slate
            // or internal default units here.
            ApplyDisplayUnitsForFlowsheetParameters(owner, ParameterType, ParameterDataType);
            State.UpdateBadgeColor();
        }

        /// <summary>
        /// Copies another parameter instance: template, dimension, data type, favourites and states
        /// come from the source, and the error state is fresh.
        /// </summary>
        public Parameter(ISimObject owner, string name, IParameterInstance source)
            : base(owner, name, source, ItemTypes.Parameter)
        {
            StreamListMonitorSetup = false;

            errorState = new NonLeafErrorState(this);

            template = source.Template;
            arraySupport.Dimension = source.Dimension;
            parameterDataType = source.ParameterDataType;
            IsChangeRequired = source.IsChangeRequired;

            // States are cloned from the source's first state with the source's dimension, so
            // array sizing follows the source.
            ParameterStateFactory.StateFactory(this, source.State, source.Dimension);
            State.BadgeColor = "Transparent";

            // Badge updates are held off while favourite flags are copied and re-enabled before
            // the single explicit refresh at the end.
            CanUpdateBadgeColor = false;
            ApplyDisplayUnitsForFlowsheetParameters(owner, ParameterType, ParameterDataType);
            IsFavorite = source.IsFavorite;
            IsFavoriteOverridden = source.IsFavoriteOverridden;
            CanUpdateBadgeColor = true;
            ParameterErrorMessage = source.ParameterErrorMessage;
            State.UpdateBadgeColor();
        }

        /// <summary>
        /// Builds an instance from a library parameter, which becomes the template for later
        /// recompiles and for RealizeArrayElements.
        /// </summary>
        public Parameter(ISimObject owner, string name, IParameter source)
            : base(owner, name, source, ItemTypes.Parameter)
        {
            StreamListMonitorSetup = false;

            errorState = new NonLeafErrorState(this);

            template = source;
            arraySupport.Dimension = source.Dimension;
            IsChangeRequired = source.IsChangeRequired;

            ParameterStateFactory.StateFactory(this, source.State, source.Dimension);

            State.BadgeColor = "Transparent";
            CanUpdateBadgeColor = false;

            // The data type is taken from the state the factory produced, not from the library
            // parameter, so both always agree after construction.
            parameterDataType = State.ParameterDataType;

            ApplyDisplayUnitsForFlowsheetParameters(owner, ParameterType, ParameterDataType);
            IsFavorite = source.IsFavorite;
            InvariantType = source.InvariantType;
            IsFavoriteOverridden = source.IsFavoriteOverridden;
            CanUpdateBadgeColor = true;
            ParameterErrorMessage = source.ParameterErrorMessage;
            State.UpdateBadgeColor();
            // The source is cast to IAnalyzeStatus, so a library parameter that does not implement
            // it throws InvalidCastException when a solver variable exists.
            if (SolverParameter != null)
            {
                SolverParameter.NotifyStatus = (IAnalyzeStatus)source;
            }
        }

        public bool StreamListMonitorSetup { get; set; }

        /// <summary>
        /// Returns underlying parameter State.Perf has two types of parameter: 
        /// While Simulation types base class is PARAMETER which has ptype field and new paramater types that derives 
        /// from CONVERISION ATTRIBUTE e.g FILETRATE. FILTRATE is of type real but each CONVERSION ATTRIBUTE can
        /// have uom that are different from listed on the base CONVERSION ATTRIBUTE CLASS. So simulation types may have
        /// different parameter ptype and uom from actual state uom and ptype.
        /// In such a case instance value and min, max values contration and dimensions.
        /// </summary>
        public IParameterState State => arrayElements[0];

        /// <summary>
        /// Stored in arraySupport; setting Dimension resets it to null.
        /// </summary>
        public SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType CurrentFluidType
        {
            get { return arraySupport.CurrentFluidType; }
            set { arraySupport.CurrentFluidType = value; }
        }

        /// <summary>The fluid type the parameter's elements follow, as the parameter's interface hands it out.</summary>
        IFluidType IParameterInstance.CurrentFluidType
        {
            // The setter casts to the concrete library FluidType, so any other IFluidType
            // implementation throws InvalidCastException; null passes through.
            get => CurrentFluidType;
            set => CurrentFluidType = (SimCentral.Server.LibraryManagement.Engineering.Fluids.FluidType)value;
        }

        /// <summary>
        /// False whenever there is no template.
        /// </summary>
        public bool IsGlobal => template?.IsGlobal == true;

        /// <summary>
        /// Each write bumps Revision so observers see the change, even when the value is unchanged.
        /// </summary>
        public bool IsTrackingGlobal
        {
            get { return isTrackingGlobal; }
            set
            {
                isTrackingGlobal = value;
                Revision++;
            }
        }

        /// <summary>
        /// When on, both UpdateValueLocally overloads return without copying, and
        /// UpdateInstanceValueInternal always runs UpdateSimulationSolution. The badge is refreshed
        /// before Revision is bumped.
        /// </summary>
        public bool IsTrackingGlobalOff
        {
            get { return isTrackingGlobalOff; }
            set
            {
                isTrackingGlobalOff = value;
                UpdateBadgeColor();
                Revision++;
            }
        }

        public bool IsScalar => arraySupport.IsScalar;

        public bool IsCompositional => VectorType == ArraySupportVectorType.Phase;

        public bool Specified => true;

        /// <summary>
        /// True only when the first state has a solver variable and the data type is Real, Integer
        /// or Enumeration; String, FluidType, CurveType and ModelType never count.
        /// </summary>
        public bool IsParameterSolver()
        {
            return State.SolverParameter != null &&
                   (ParameterDataType == ParameterDataType.Real || ParameterDataType == ParameterDataType.Integer ||
                    ParameterDataType == ParameterDataType.Enumeration);
        }

        /// <summary>
        /// Decides whether this parameter and another can be matched element for element. Two
        /// scalars match; two Phase vectors match on the same fluid type; two ControlVolume vectors
        /// match on size alone. Any other pair must have equal sizes and identical component names
        /// in the same order (ordinal compare). A scalar's ArraySize is -1, which never equals a
        /// vector size of 0 or more, so a scalar and a vector do not match in that size check.
        /// Example: components [A,B] against [A,B] gives true, [A,B] against [B,A] gives false.
        /// </summary>
        public bool CheckDimensionsForVectors(ITrackable vector)
        {
            if (!(vector is IParameterInstance right))
            {
                return false;
            }

            if (IsScalar && vector.IsScalar)
            {
                return true;
            }

            if (right.VectorType == ArraySupportVectorType.Phase && VectorType == ArraySupportVectorType.Phase &&
                right.CurrentFluidType == CurrentFluidType)
            {
                return true;
            }

            int num = ArraySize;
            int arraySize = right.ArraySize;
            if (right.VectorType == ArraySupportVectorType.ControlVolume && VectorType == ArraySupportVectorType.ControlVolume)
            {
                return num == arraySize;
            }

            if (num == arraySize)
            {
                for (int index = 0; index < num; index++)
                {
                    if (!ArrayElements[index].ComponentName.Equals(right.ArrayElements[index].ComponentName, StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// For arrays, arrayIndex must name an existing element, because GetArrayElement returns
        /// null for an unknown name and its InstanceValue is then read.
        /// </summary>
        public object GetValue(string arrayIndex)
        {
            return IsScalar == false ? GetArrayElement(arrayIndex).InstanceValue : InstanceValue;
        }

        public void UpdateValueLocally(ITrackable trackable, bool isSetByUser, string arrayIndexName)
        {
            UpdateValueLocally(trackable, isSetByUser, arrayIndexName, null);
        }

        /// <summary>
        /// Copies the value of one element or the scalar value of another parameter into this one,
        /// but only when both data types are equal. The trackable is cast to IParameterInstance, so
        /// other types throw InvalidCastException. The write is made when the value differs from
        /// this parameter's first state or when the set-by-user flag differs, and it always
        /// requests analyze and solve.
        /// </summary>
        public void UpdateValueLocally(ITrackable trackable, bool isSetByUser, string arrayIndexName,
            SimObjectCollection changedModels)
        {
            if (isTrackingGlobalOff)
            {
                return;
            }

            var param = (IParameterInstance)trackable;
            if (param.ParameterDataType == ParameterDataType)
            {
                // The comparison below uses this parameter's scalar InstanceValue even when an
                // element name is given.
                object itemObj = trackable.GetValue(arrayIndexName);
                // We need to update the value and IsSetBy user for first simulation creation
                if (IsChangeInValue(InstanceValue, itemObj) || isSetByUser != IsSetByUser)
                {
                    UpdateInstanceValueInternal(itemObj, true, isSetByUser, arrayIndexName, changedModels);
                }
            }
        }

        /// <summary>
        /// Copies an array parameter element by element, matching by position rather than by name.
        /// The source's ArraySize drives the loop, so this parameter needs at least as many
        /// elements. The given set-by-user flag is also written onto each source element. A scalar
        /// source reports size -1, so nothing is copied; CopyValue sends scalars to the other
        /// overload.
        /// </summary>
        public void UpdateValueLocally(ITrackable trackable, bool isSetByUser)
        {
            if (isTrackingGlobalOff)
            {
                return;
            }

            var param = (IParameterInstance)trackable;
            int arraySize = param.ArraySize;
            for (int i = 0; i < arraySize; i++)
            {
                IParameterState instanceParamElement = param.ArrayElements[i];
                instanceParamElement.IsSetByUser = isSetByUser;
                object itemObj = instanceParamElement.InstanceValue;

                var matchedParamElement = ArrayElements[i];
                if (IsChangeInValue(matchedParamElement.InstanceValue, itemObj))
                {
                    string compName = instanceParamElement.ComponentName;
                    UpdateInstanceValueInternal(itemObj, true, instanceParamElement.IsSetByUser, compName);
                }
            }
        }

        /// <summary>
        /// Treats every data type other than Real and String as changed. Real compares the absolute
        /// difference against double.Epsilon, so any nonzero difference counts: 1.0 against 1.0 is
        /// unchanged, while 1.0 against 1.0000001 is changed. String compares case-insensitively,
        /// so "abc" against "ABC" is unchanged. For Real both values must be boxed doubles, or the
        /// unboxing casts throw InvalidCastException.
        /// </summary>
        private bool IsChangeInValue(object targetValue, object value)
        {
            var isChanged = true;
            if (ParameterDataType == ParameterDataType.Real)
            {
                isChanged = Math.Abs((double)targetValue - (double)value) > double.Epsilon;
            }
            if (ParameterDataType == ParameterDataType.String)
            {
                var itemAsStr = targetValue.ToString();
                var valueAsStr = value.ToString();
                isChanged = !string.Equals(itemAsStr, valueAsStr, StringComparison.OrdinalIgnoreCase);
            }
            return isChanged;
        }

        /// <summary>
        /// Despite the parameter name, the value flows from the argument into this parameter.
        /// Nothing is copied when the data types differ; scalars go through the element-name
        /// overload with an empty name, and arrays are copied by position.
        /// </summary>
        public void CopyValue(ITrackable target)
        {
            var parameter = (IParameterInstance)target;
            if (ParameterDataType == parameter.ParameterDataType)
            {
                if (IsScalar)
                {
                    UpdateValueLocally(parameter, parameter.IsSetByUser, string.Empty);
                }
                else
                {
                    UpdateValueLocally(parameter, parameter.IsSetByUser);
                }
            }
        }

        public IParameter Template => template;

        /// <summary>
        /// Writing the current dimension is a no-op. Any other value clears the fluid type, cleans
        /// up the stream-list port and rebuilds every element state.
        /// </summary>
        public string Dimension
        {
            get { return arraySupport.Dimension; }
            set
            {
                if (arraySupport.Dimension == value)
                {
                    return;
                }

                arraySupport.Dimension = value;
                CurrentFluidType = null;
                arraySupport.CleanupPort(this);
                RealizeArrayElements();
            }
        }

        public List<IParameterState> ArrayElements => arrayElements;

        public static string ParameterDataTypes => CommonUtilities.GetEnumSourceStrings<ParameterDataSource>();

        /// <summary>
        /// The getter reads the first state only, while the setter writes every element except
        /// ParameterStateNull placeholders. The default, minimum and maximum properties below
        /// follow the same pattern.
        /// </summary>
        public bool AllowMinMaxEdit
        {
            get { return State.AllowMinMaxEdit; }
            set
            {
                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    element.AllowMinMaxEdit = value;
                }
            }
        }

        public bool AllowUomEdit
        {
            get { return State.AllowUomEdit; }
            set
            {
                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    element.AllowUomEdit = value;
                }
            }
        }

        public bool IsFavorite { get; set; }

        public bool IsFavoriteOverridden { get; set; }

        /// <summary>
        /// Arrays derive their colour from the rolled-up error state: an input error gives "Red",
        /// otherwise an out-of-range error gives "Yellow", otherwise "Transparent". Scalars use the
        /// first state's colour. The setter writes only the first state.
        /// </summary>
        public string BadgeColor
        {
            get
            {
                if (IsScalar == false)
                {
                    return errorState.HasInputError ? "Red" :
                           errorState.HasInputOutOfRangeError ? "Yellow" : "Transparent";
                }
                return State.BadgeColor;
            }
            set { State.BadgeColor = value; }
        }

        public bool CanUpdateBadgeColor { get; set; }

        public object DefaultMaxValue
        {
            get { return State.DefaultMaxValue; }
            set
            {
                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    element.DefaultMaxValue = value;
                }
            }
        }

        public object DefaultMinValue
        {
            get { return State.DefaultMinValue; }
            set
            {
                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    element.DefaultMinValue = value;
                }
            }
        }

        /// <summary>
        /// After writing every non-placeholder element, the badge is refreshed unless
        /// CanUpdateBadgeColor is off. CompileParameterUpdates turns it off while it sets defaults.
        /// </summary>
        public object DefaultValue
        {
            get { return State.DefaultValue; }
            set
            {
                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    element.DefaultValue = value;
                }

                if (CanUpdateBadgeColor)
                {
                    UpdateBadgeColor();
                }
            }
        }

        public long UniqueId => ObjectId;

        public string ObjectName => this.FlattenName();

        /// <summary>
        /// The setter changes the units only when both the new and the current value are non-null
        /// and they differ ordinally. A null current value therefore blocks this setter;
        /// UpdateDisplayUnits resets through UnitsOfMeasure.Reset instead.
        /// </summary>
        public string DisplayUnits
        {
            get { return State.UnitsOfMeasure.Value; }
            set
            {
                if (value != null && State.UnitsOfMeasure.Value != null &&
                    !State.UnitsOfMeasure.Value.Equals(value, StringComparison.Ordinal))
                {
                    State.UnitsOfMeasure.Value = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the value that identifies the default units of measure.
        /// defaultUnit is used to specify default value either from slate's or user's preference. 
        /// </summary>
        public string DefaultUnit
        {
            // Set by ApplyDisplayUnitsForFlowsheetParameters from the slate or the internal unit,
            // and used by UpdateDisplayUnits when units are reset to non-user values.
            get { return defaultUnit; }
            set { defaultUnit = value; }
        }

        /// <summary>
        /// Gets or sets the value indicating whether unit edited by the user
        /// </summary>
        public bool IsUomSetByUser
        {
            get { return isUomSetByUser; }
            set { isUomSetByUser = value; }
        }

        public string FluidClass => State.FluidClass;

        public IFluidType GetFluidType => State.GetFluidType;

        /// <summary>
        /// Setting true also sets ParameterErrorMessage to a fixed text, and setting false clears
        /// it to null.
        /// </summary>
        public bool HasError
        {
            get { return State.HasError; }
            set
            {
                State.HasError = value;
                ParameterErrorMessage = value ? "Invalid Parameter Type" : null;
            }
        }

        /// <summary>
        /// Asserts that Owner is a non-null ModelBase before reading its implementation type.
        /// </summary>
        public ModelImplementationType Implementation
        {
            get
            {
                AssertUtilities.IsNotNull(Owner);
                AssertUtilities.IsKindOf(Owner, typeof(ModelBase));
                return ((ModelBase)Owner).Implementation;
            }
        }

        /// <summary>
        /// String and placeholder states always report None and ignore writes. Other states resolve
        /// through GetInvariantType, which may consult connected parameters.
        /// </summary>
        public InvariantType InvariantType
        {
            get
            {
                // Invariant should be none for string parameters
                if (State is ParameterStateString || State is ParameterStateNull)
                {
                    return InvariantType.None;
                }

                return GetInvariantType();
            }
            set
            {
                if (State is ParameterStateString || State is ParameterStateNull)
                {
                    return;
                }

                State.InvariantType = value;
            }
        }

        /// <summary>
        /// Full value-setting path used for local, non-graph writes. It stores the value,
        /// recompiles the owner if needed, pushes the value to externals and flowsheet connections,
        /// and flags the simulation for analyze and solve.
        /// </summary>
        public object InstanceValue
        {
            get { return State.InstanceValue; }
            set
            {
                // See comments are in Property SetValueByUserPropagate in SimulationObjectTree.cs
                // The same mechanism applies here.
                if (object.Equals(State.InstanceValue, value) && IsParameterStringNotEmptyAsDefault(value))
                {
                    return;
                }

                State.InstanceValue = value;
                var sim = TopObject as Simulation;
                // A false result means the owner is not a model with a model type key. The write
                // then stops after the historian refresh, and no external push, connection update
                // or solve flag happens.
                if (!ReCompileOwnerIfNecessary(sim))
                {
                    return;
                }
                UpdateParameterValueOnExternal(value);
                UpdateParameterValueFromExternal();

                ProcessConnections(value);

                // Skipped during a dynamics-run Real update, because UpdateInstanceValueInternal
                // decides flagging itself in that case.
                if (!isRealParameterUpdatedInDynamicRun)
                {
                    SetNeedsSolveAnalyzeForTopObject(true, true, false);
                }
            }
        }

        /// <summary>
        /// An explicit Variable or Invariant on this parameter's own state wins. Otherwise the
        /// whole connected set, including this parameter, is searched, and any Variable beats any
        /// Invariant. Example: own state None, one neighbour Invariant and another Variable gives
        /// Variable.
        /// </summary>
        private InvariantType GetInvariantType()
        {
            if (State.InvariantType == InvariantType.Variable)
            {
                return InvariantType.Variable;
            }

            if (State.InvariantType == InvariantType.Invariant)
            {
                return InvariantType.Invariant;
            }

            var connectedParameters = GetSelfAndAllConnections();

            if (connectedParameters.Any(a => a.State.InvariantType == InvariantType.Variable))
            {
                return InvariantType.Variable;
            }

            if (connectedParameters.Any(a => a.State.InvariantType == InvariantType.Invariant))
            {
                return InvariantType.Invariant;
            }

            return InvariantType.None;
        }

        /// <summary>
        /// Returns true for every non-string type. For strings it returns false only when both the
        /// stored and the incoming text are null-or-empty; both values must be non-null because
        /// ToString is called on them.
        /// </summary>
        private bool IsParameterStringNotEmptyAsDefault(object value)
        {
            if (ParameterDataType != ParameterDataType.String)
            {
                return true;
            }

            return !string.IsNullOrEmpty(State.InstanceValue.ToString()) || !string.IsNullOrEmpty(value.ToString());
        }

        /// <summary>
        /// Returns false, with only a historian refresh, when the owner is not a ModelBase or has
        /// no model type key; the object cast makes that a reference null check, bypassing any
        /// overloaded operator. FluidType, ModelType and CurveType values always recompile the
        /// owner. Other types recompile only when the library model type flags this parameter name,
        /// or when an owner external maps this name in its parameter dictionary.
        /// </summary>
        private bool ReCompileOwnerIfNecessary(Simulation simulation)
        {
            if (!(Owner is ModelBase model) || (object)model.ModelTypePrimaryKey == null)
            {
                RefreshHistorian(simulation);
                return false;
            }

            if ((ParameterDataType == ParameterDataType.FluidType) ||
                (parameterDataType == ParameterDataType.ModelType) ||
                (ParameterDataType == ParameterDataType.CurveType))
            {
                RecompileOwner(model);
            }
            else
            {
                var modelType = (SimCentral.Server.LibraryManagement.Engineering.Models.LmModelBase)
                    ModelCompileMethods.GetModelType(model, model.ModelTypePrimaryKey);
                if (modelType != null && modelType.DoesParameterRequiresRecompile(Name))
                {
                    RecompileOwner(model);
                }
                else if (model.Externals.FirstOrDefault(x => x.ExternalDllInterfaceInfo.ParameterDictionary.ContainsValue(Name)) != null)
                {
                    RecompileOwner(model);
                }
            }

            RefreshHistorian(simulation);
            return true;
        }

        /// <summary>
        /// The name is compared ordinally, so only the exact lowercase "dt" triggers the default
        /// history configuration.
        /// </summary>
        private void RefreshHistorian(Simulation simulation)
        {
            if (Name.Equals("dt", StringComparison.Ordinal))
            {
                HistoryLoader.AddDefaultHistoryConfiguration(simulation);
            }
        }

        public string DebugName => OriginalFullName;

        // the ISimObject whose [redundant] ErrorState.HasError property contains the combined value of 
        // this object's .HasError property and the ORs of the ErrorStates [.HasError] of all this object's parents.
        public IErrorState ErrorState => errorState;

        // the ISimObject that has to be informed when this ISimObject's .ErrorState.HasError property changes.
        public IErrorReport ErrorStateOwner => Owner as IErrorReport;

        /// <summary>
        /// Forwarded to the error state, which rolls the flag up to its own owner.
        /// </summary>
        public void ChildInputErrorChanged(bool hasError)
        {
            errorState.ChildInputErrorChanged(hasError);
        }

        public void ChildParserErrorChanged(bool hasError)
        {
            // Unused but will not remove this empty function as it is the part of IErrorReport interface
        }

        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildInputOutOfRangeErrorChanged(hasError);
        }

        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            // Unused but will not remove this empty function as it is the part of IErrorReport interface
        }

        public void ChildSpecificationErrorChanged(bool hasError)
        {
            // Unused but will not remove this empty function as it is the part of IErrorReport interface
        }

        public void ChildStaleErrorChanged(bool hasError)
        {
            // Unused but will not remove this empty function as it is the part of IErrorReport interface
        }

        public void ChildSolverErrorChanged(bool hasError)
        {
            // Not implemented as we never set Parameter.Errorstate.SolverError property
        }

        /// <summary>
        /// Lighter value path than InstanceValue: no owner recompile, historian refresh or
        /// connection push, and analyze/solve is always flagged after a write. It is used by the
        /// out-parameter SetValueByUserPropagate overload.
        /// </summary>
        public object InstanceValueSimple
        {
            get { return State.InstanceValue; }
            set
            {
                if (IsValueEqual(value))
                {
                    return;
                }

                State.InstanceValue = value;
                UpdateParameterValueOnExternal(value);
                UpdateParameterValueFromExternal();
                SetNeedsSolveAnalyzeForTopObject(true, true, false);
            }
        }

        /// <summary>
        /// True only when the value equals the stored one and the state is still at its default. An
        /// equal value on a user-set state therefore still counts as a change.
        /// </summary>
        public bool IsValueEqual(object newValue)
        {
            return object.Equals(State.InstanceValue, newValue) && State.IsValueInDefault();
        }

        /// <summary>
        /// Owner must be an IModelBase, because it is cast directly. For each external, the first
        /// position where this parameter's name appears in ExternalParameterNames is used as the
        /// index. Example: names [a, b, Flow] for a parameter named Flow gives index 2. Externals
        /// without a direct name entry fall back to the dictionary mapping.
        /// </summary>
        private void UpdateParameterValueOnExternal(object value)
        {
            foreach (var external in ((IModelBase)Owner).Externals)
            {
                var externalParameterNames = external.ExternalParameterNames;

                if (externalParameterNames == null)
                {
                    continue;
                }

                var index = -1;
                var currentIndex = 0;
                foreach (var externalParam in externalParameterNames)
                {
                    if (externalParam == Name)
                    {
                        index = currentIndex;
                        break;
                    }
                    currentIndex++;
                }

                if (index != -1)
                {
                    external.SetParameterValue(index, value);
                    continue;
                }
                
                TrySetExternalParameterValueFromMappedParameters(value, external);
            }
        }

        private void UpdateParameterValueFromExternal()
        {
        }

        /// <summary>
        /// The interface dictionary maps external keys to parameter names, so it is searched by
        /// value. With no match the default pair has a null key and nothing is set. A match is
        /// written through ExternalEquationSet rather than through the external itself.
        /// </summary>
        private void TrySetExternalParameterValueFromMappedParameters(object value, IExternal external)
        {
            var kvp = external.ExternalDllInterfaceInfo.ParameterDictionary.FirstOrDefault(e => e.Value == Name);
            if (kvp.Key != null && external.ExternalParameterNameToIndex.TryGetValue(kvp.Key, out var externalIndex))
            {
                external.ExternalEquationSet.SetParameterValue(externalIndex, value);
            }
        }

        /// <summary>
        /// Group members always send the raw value. Others send the trimmed fluid or curve
        /// reference, and fall back to the raw value when the trimmed text is empty, which includes
        /// every type other than FluidType and CurveType.
        /// </summary>
        public object InstanceValueForXmlMessage
        {
            get
            {
                if (KeyNamespace == NamespaceKey.KeyNamespace.GroupMember)
                {
                    return InstanceValue;
                }

                var val = BuildInstanceValueForXmlMessage();
                return (!string.IsNullOrEmpty(val.ToString())) ? val : InstanceValue;
            }
        }

        public string InternalUnit => State.InternalUnit;

        public string InvalidMinMaxTooltip
        {
            get { return State.InvalidMinMaxTooltip; }
            set { State.InvalidMinMaxTooltip = value; }
        }

        public bool IsChangeRequired { get; set; }

        public bool IsMaxSetByUser
        {
            get { return State.IsMaxSetByUser; }
            set
            {
                State.IsMaxSetByUser = value;
                SetNeedsSolveAnalyzeForTopObject(true, false, false);
            }
        }

        public bool IsMinMaxInvalid
        {
            get { return State.IsMinMaxInvalid; }
            set { State.IsMinMaxInvalid = value; }
        }

        public bool IsMinSetByUser
        {
            get { return State.IsMinSetByUser; }
            set
            {
                State.IsMinSetByUser = value;
                SetNeedsSolveAnalyzeForTopObject(true, false, false);
            }
        }

        public bool IsEnumerationTypeParameter => ParameterDataType == ParameterDataType.Enumeration;

        public bool IsFluidTypeParameter => ParameterDataType == ParameterDataType.FluidType;

        /// <summary>
        /// Read-only means the parameter's vertex in the flowsheet graph is not a source vertex; a
        /// parameter absent from the graph is never read-only. Reading has a side effect: Revision
        /// is bumped when the result differs from the last one read.
        /// </summary>
        public bool IsParameterReadOnly
        {
            get
            {
                var isReadOnly = false;
                var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
                var vertex = flowsheetGraph.Find(RelativeKey);
                if (vertex != null)
                {
                    isReadOnly = vertex.IsSource == false;
                }

                if (previousIsParameterReadOnly != isReadOnly)
                {
                    previousIsParameterReadOnly = isReadOnly;
                    Revision++;
                }

                return isReadOnly;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value has been set by the user.
        /// </summary>
        public bool IsSetByUser
        {
            get { return State.IsSetByUser; }
            // The solve flag is raised before the first state's flag is written, and it is raised
            // even when the flag does not change.
            set
            {
                SetNeedsSolveAnalyzeForTopObject(true, false, false);
                State.IsSetByUser = value;
            }
        }

        /// <summary>
        /// Elements are skipped only when they already hold the very same object, since
        /// ReferenceEquals on two separately boxed equal numbers is false. Such values are still
        /// assigned.
        /// </summary>
        public object MaxValue
        {
            get { return State.MaxValue; }
            set
            {

                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    if (ReferenceEquals(element.MaxValue, value))
                    {
                        continue;
                    }

                    element.MaxValue = value;
                }
            }
        }

        public object MinValue
        {
            get { return State.MinValue; }
            set
            {
                foreach (var element in ArrayElements)
                {
                    if (element is ParameterStateNull)
                    {
                        continue;
                    }

                    if (ReferenceEquals(element.MinValue, value))
                    {
                        continue;
                    }

                    element.MinValue = value;
                }
            }
        }

        /// <summary>
        /// Any change rebuilds the element states through the factory with the current dimension.
        /// </summary>
        public ParameterDataType ParameterDataType
        {
            get { return parameterDataType; }
            set
            {
                if (parameterDataType == value)
                {
                    return;
                }
                parameterDataType = value;
                ParameterStateFactory.StateFactory(this, value, Dimension);
            }
        }

        public IParameter LmParameterType => template;

        public string ParameterEnumValues
        {
            get { return State.ParameterEnumValues; }
            set { State.ParameterEnumValues = value; }
        }

        public string ParameterErrorMessage { get; set; }

        /// <summary>
        /// Maps the type name to a data type, accepting both spaced and unspaced spellings such as
        /// "Curve Type" and "CurveType"; any unknown name becomes Real. Null throws
        /// ArgumentException. The raw text is then stored on the state left by the data-type
        /// switch. An empty string maps to Real and sets HasError.
        /// </summary>
        public string ParameterType
        {
            get
            {
                return State.ParameterType;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentException("ParameterType shall not be null.");
                }

                switch (value)
                {
                    case "Enumeration":
                        ParameterDataType = ParameterDataType.Enumeration;
                        break;
                    case "FluidType":
                    case "Fluid Type":
                        ParameterDataType = ParameterDataType.FluidType;
                        break;
                    case "Integer":
                        ParameterDataType = ParameterDataType.Integer;
                        break;
                    case "Real":
                        ParameterDataType = ParameterDataType.Real;
                        break;
                    case "String":
                        ParameterDataType = ParameterDataType.String;
                        break;
                    case "CurveType":
                    case "Curve Type":
                        ParameterDataType = ParameterDataType.CurveType;
                        break;
                    case "ModelType":
                    case "Model Type":
                        ParameterDataType = ParameterDataType.ModelType;
                        break;
                    default:
                        ParameterDataType = ParameterDataType.Real;
                        break;
                }

                State.ParameterType = value;

                HasError = string.IsNullOrEmpty(State.ParameterType);
                AssignParameterTypeDefaults();
            }
        }

        /// <summary>
        /// Created on first read and reused until ProcessRename clears it.
        /// </summary>
        public RelativeKey RelativeKey => relativeKey ?? (relativeKey = new RelativeKey(Owner, Name));

        public ISwitchableValue<string> UnitsOfMeasure => State.UnitsOfMeasure;

        /// <summary>
        /// Group comes from the template and is null without one; any attempt to set it throws.
        /// </summary>
        public string Group
        {
            get { return template?.Group; }
            set { throw new InvalidOperationException("Group cannot be changed for a Parameter in a Simulation"); }
        }

        public int ModelGroupSequenceId => template?.ModelGroupSequenceId ?? 0;

        public string ModelGroupDescription => template?.ModelGroupDescription;

        public bool GroupIsExpandedByDefault => template?.GroupIsExpandedByDefault ?? false;

        /// <summary>
        /// Solver parameter corresponding to the underlying parameter state.
        /// All boolean parameters will not have a solver parameter.
        /// </summary>
        public ISolnVariable SolverParameter => State.SolverParameter;

        public bool IsUserSpecifiedValueInRange(int index = 0)
        {
            throw new NotImplementedException("New code would not use this Parameter class");
        }
        public bool SetValueWithoutBoundChecks
        {
            get { throw new NotImplementedException("New code would not use this Parameter class"); }
            set { throw new NotImplementedException("New code would not use this Parameter class"); }
        }

        /// <summary>
        /// The index must be within the element list, or the list indexer throws.
        /// </summary>
        public string GetElementComponentName(int index)
        {
            return arrayElements[index].ComponentName;
        }


        /// <summary>
        /// Casts Owner to ModelBase, so a non-model owner throws InvalidCastException.
        /// </summary>
        public bool SetupCurrentFluidType()
        {
            return arraySupport.SetupCurrentFluidType((ModelBase)Owner);
        }
        /// <summary>
        /// The visitor must also be an ISimObjectVisitor, because the as-cast passes null to
        /// VisitParameter otherwise.
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitParameter(visitor as ISimObjectVisitor);
        }

        public void VisitParameter(ISimObjectVisitor visitor)
        {
            visitor.VisitParameter(this);
        }

        public void AssignParameterTypeDefaults()
        {
            State.AssignParameterTypeDefaults();
        }

        /// <summary>
        /// Re-applies a changed library parameter. If the data type name differs, states are
        /// rebuilt for the new type and dimension before the common update. If it matches and the
        /// parameter is read-only, Integer and Real only re-copy state settings, Enumeration only
        /// resets when its value list changed, and other types stop. Otherwise the library
        /// dimension is adopted. The common update copies settings into every element, re-applies
        /// units, change-required and favourite flags, and propagates the library default with
        /// badge updates held off. Badges are refreshed per element at the end.
        /// </summary>
        public void CompileParameterUpdates(IParameter sourceParameter)
        {
            template = sourceParameter;
            // Enum names are compared as text because the library and instance use different enum
            // types. Enum.Parse on the library type followed by the cast maps by underlying
            // numeric value.
            if (ParameterDataType.ToString() != sourceParameter.ParameterDataType.ToString())
            {
                // Transform current parameter to the new LM parameter type
                var sourceParameterDataType =
                    (ParameterDataType)Enum.Parse(typeof(LmParameterDataType), sourceParameter.ParameterDataType.ToString());
                arraySupport.Dimension = sourceParameter.Dimension;
                arrayElements.Clear();
                ParameterStateFactory.StateFactory(this, sourceParameterDataType, Dimension);
                ParameterDataType = sourceParameterDataType;
            }
            else if (IsParameterReadOnly)
            {
                switch (parameterDataType)
                {
                    case ParameterDataType.Integer:
                    case ParameterDataType.Real:
                        State.CompileUpdates(sourceParameter.State);
                        State.UpdateBadgeColor();
                        Revision++;
                        return;
                    case ParameterDataType.Enumeration:
                        break;
                    default:
                        return;
                }

                // An enumeration is reset to the library default only when its comma-separated
                // value list differs ordinally, so an unchanged list keeps the current selection.
                if (!ParameterEnumValues.Equals(sourceParameter.ParameterEnumValues, StringComparison.Ordinal))
                {
                    State.CompileUpdates(sourceParameter.State);
                    State.SetInstanceValue(sourceParameter.DefaultValue);
                }
                return;
            }
            else
            {
                // The Dimension setter rebuilds the elements only when the dimension actually
                // changed.
                Dimension = sourceParameter.Dimension;
            }

            foreach (var pElement in ArrayElements)
            {
                pElement.CompileUpdates(sourceParameter.State);
            }

            ApplyDisplayUnitsForFlowsheetParameters(Owner, ParameterType, ParameterDataType);
            IsChangeRequired = sourceParameter.IsChangeRequired;
            // A user override of the favourite flag survives recompiles.
            if (IsFavoriteOverridden == false)
            {
                IsFavorite = sourceParameter.IsFavorite;
            }

            CanUpdateBadgeColor = false;
            SetDefaultValuePropagate(sourceParameter.InstanceValue);
            // Only values not set by the user are recorded as changed while solve-on-sufficiency
            // is off.
            if (!IsSetByUser)
            {
                SetIsModifiedWhenSolveSufficiencyModeOff();
            }
            CanUpdateBadgeColor = true;
            foreach (var element in ArrayElements)
            {
                element.UpdateBadgeColor();
            }

            Revision++;
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new Parameter(parent, newName, this);
        }

        /// <summary>
        /// Returns a new list on each call, so callers may modify it freely.
        /// </summary>
        public List<Parameter> GetSelfAndAllConnections()
        {
            var parameters = new List<Parameter>();
            var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
            var myKey = RelativeKey;
            AddParameters(flowsheetGraph, myKey, parameters);

            return parameters.ToList();
        }

        /// <summary>
        /// If the key is in the graph, every vertex reached depth-first from it is scanned and only
        /// Parameter objects are kept. Otherwise the list holds just this parameter.
        /// </summary>
        private void AddParameters(RelativeKeyGraph relativeKeyGraph, RelativeKey myKey, List<Parameter> parameters)
        {
            if (relativeKeyGraph.ContainsValue(myKey))
            {
                var vertices = relativeKeyGraph.DepthFirstTraversal(myKey);
                parameters.AddRange(vertices.Select(vertex => vertex.Value.SimObject).OfType<Parameter>());
            }
            else
            {
                parameters.Add(this);
            }
        }

        public bool IsValueInDefault()
        {
            return State.IsValueInDefault();
        }

        public bool IsInstanceValueAtDefault()
        {
            return State.IsInstanceValueAtDefault();
        }

        /// <summary>
        /// A null value is stored as an empty string and leaves the parameter not user-set. The
        /// enumeration list replaces ParameterEnumValues only when it is non-empty, joined with
        /// commas. A null sequence throws in ToList.
        /// </summary>
        public void LoadEnumValues(IParameterState pState, string value, IEnumerable<string> enums)
        {
            pState.SetInstanceValue(value ?? string.Empty);
            var enumList = enums.ToList();
            if (!CollectionUtilities.IsNullOrEmpty(enumList))
            {
                ParameterEnumValues = string.Join(",", enumList);
            }

            IsSetByUser = value != null;
        }

        public void LoadFluidType(IParameterState pState, string value)
        {
            LoadFluidOrCurveOrModelType(pState, value);
        }

        public void LoadCurveType(IParameterState pState, string value)
        {
            LoadFluidOrCurveOrModelType(pState, value);
        }

        /// <summary>
        /// A non-empty name without a dot is qualified with the simulation name: "Boiler" in
        /// simulation "Sim1" becomes "Sim1.Models.Boiler". Names that already contain a dot, and
        /// empty or null names, are stored as given.
        /// </summary>
        public void LoadFluidOrCurveOrModelType(IParameterState pState, string value)
        {
            if (!string.IsNullOrEmpty(value) &&
                value.Contains(".") == false)
            {
                value = $@"{TopObject.Name}.Models.{value}";
            }
            pState.SetInstanceValue(value);
        }

        /// <summary>
        /// The state parses the XML; a null result is propagated as an empty string through the
        /// graph or set locally.
        /// </summary>
        public void LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue,
            XElement xmlMinValue, bool isSimulation)
        {
            var value = State.LoadFromXmlParameterDataType(element, xmlValue, ns, xmlMaxValue, xmlMinValue, isSimulation);
            SetValueByUserPropagate(value ?? string.Empty);
        }

        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
            State.LoadIntegerMinMaxValue(xmlValue, xmlMaxValue, xmlMinValue);
        }

        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
            State.LoadRealMinMaxValue(value, max, min);
        }

        /// <summary>
        /// A null value is stored as an empty string and marks the parameter not user-set; any
        /// non-null value marks it user-set.
        /// </summary>
        public void LoadValue(IParameterState pState, string value)
        {
            pState.SetInstanceValue(value ?? string.Empty);
            IsSetByUser = value != null;
        }

        // Used in Menu and legacy engine API.
        public string GetInternalUnits()
        {
            return InternalUnit;
        }

        public string GetParamType()
        {
            return ParameterType;
        }

        // Used in Menu and legacy engine API.
        public ushort GetParameterDataType()
        {
            // Returns the enum's numeric value narrowed to ushort.
            return (ushort)ParameterDataType;
        }

        // Used in Menu and legacy engine API.
        public string[] GetParameterEnumValues()
        {
            // Non-enumeration parameters return an empty array. Enumerations split on commas with
            // no trimming, so "A, B" yields "A" and " B".
            return ParameterDataType == ParameterDataType.Enumeration
                ? ParameterEnumValues.Split(',')
                : Array.Empty<string>();
        }

        // Used in Menu and legacy engine API.
        public bool GetIsScalar()
        {
            return IsScalar;
        }

        /// <summary>
        /// The state is cleaned up before the stream-list port is released.
        /// </summary>
        public override void PreDelete()
        {
            State.PreDelete();
            arraySupport.CleanupPort(this);
        }

        /// <summary>
        /// After the base rename, a rename started by the simulation itself stops here. Otherwise
        /// the state is told, the cached key is dropped so the next RelativeKey read uses the new
        /// name, and the solver variable's name is set to the new flattened name.
        /// </summary>
        public override void ProcessRename(ISimObject originator)
        {
            base.ProcessRename(originator);

            if (originator is ISimulation)
            {
                return;
            }

            State.ProcessRename(originator);
            relativeKey = null;

            if (SolverParameter != null)
            {
                SolverParameter.Name = this.FlattenName();
            }
        }

        /// <summary>
        /// A null model is ignored. Only Flowsheet, External_Solver and External_Model owners are
        /// compiled, each with a fresh WorkInProgress; every other implementation type is left
        /// alone.
        /// </summary>
        public static void RecompileOwner(ModelBase model)
        {
            if (model != null)
            {
                switch (model.Implementation)
                {
                    case ModelImplementationType.Unknown:                        
                        break;
                    case ModelImplementationType.Connector:                        
                        break;
                    case ModelImplementationType.Flowsheet:
                    case ModelImplementationType.External_Solver:
                    case ModelImplementationType.External_Model:
                        var work = new WorkInProgress();
                        Models.ModelCompileMethods.Compile(model, work);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Owners that are not models, or that have Unknown implementation, get the default written
        /// directly. Read-only parameters are left unchanged. Others propagate through the graph
        /// with the default flag set when their freshly built key is a vertex, and otherwise set
        /// the default locally.
        /// </summary>
        public void SetDefaultValuePropagate(object value)
        {
            var owner = Owner;
            var modelBase = owner as ModelBase;
            if (modelBase == null || modelBase.Implementation == ModelImplementationType.Unknown)
            {
                //FlowPhaseParameter or Model parameter, no need to propagate
                DefaultValue = value;
                return;
            }

            if (IsParameterReadOnly == false)
            {
                var myKey = new RelativeKey(owner, Name);
                var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
                if (flowsheetGraph.ContainsValue(myKey))
                {
                    flowsheetGraph.SetValuePropagate(myKey, value, true, modelBase);
                }
                else
                {
                    DefaultValue = value;
                }
            }
        }

        /// <summary>
        /// Writes the first state only; none of the recompile, external or solve side effects of
        /// InstanceValue run here.
        /// </summary>
        public void SetInstanceValue(object value)
        {
            State.SetInstanceValue(value);
        }

        public void SetValueAndUpdate(object value)
        {
            SetValueAndUpdate(value, null);
        }

        /// <summary>
        /// Graph members hand the value to the graph: SetValueAndUpdate for a single change, or
        /// UpdateGraphAndIsSetByUser when changed models are being collected. Off the graph, the
        /// restore marker becomes an empty string and clears the user flag, while any other value
        /// sets it. Scalars then take the value through InstanceValue with all side effects, or as
        /// a raw state write that records the owner in changedModels. Array elements are only
        /// marked user-set and their values are not written here. Externals receive the value in
        /// both local cases.
        /// </summary>
        public void SetValueAndUpdate(object value, SimObjectCollection changedModels)
        {
            var myKey = RelativeKey;
            var flowsheetBase = this.MainFlowsheet();
            var flowsheetGraph = flowsheetBase.RelativeKeyGraph;
            if (flowsheetGraph.ContainsValue(myKey))
            {
                if (changedModels == null)
                {
                    flowsheetGraph.SetValueAndUpdate(myKey, value, flowsheetBase as ModelBase);
                }
                else
                {
                    flowsheetGraph.UpdateGraphAndIsSetByUser(myKey, value, changedModels);
                }
            }
            else
            {
                if (IsRestoringDefaultValue(value))
                {
                    value = string.Empty;
                    IsSetByUser = false;
                }
                else
                {
                    IsSetByUser = true;
                }

                if (IsScalar)
                {
                    //default is non-propagating.
                    if (changedModels == null)
                    {
                        InstanceValue = value;
                    }
                    else
                    {
                        State.InstanceValue = value;
                        changedModels.Add(Owner as ModelBase);
                    }
                }
                else
                {
                    ArrayElements.ForEach(pe => pe.IsSetByUser = true);
                }

                UpdateParameterValueOnExternal(value);
                UpdateParameterValueFromExternal();
            }
        }

        /// <summary>
        /// Acts only when the parameter is a graph vertex; otherwise the call does nothing.
        /// </summary>
        public void SetValueAndPropagate(object value)
        {
            var flowsheetBase = this.MainFlowsheet();
            var flowsheetGraph = flowsheetBase.RelativeKeyGraph;
            if (flowsheetGraph.ContainsValue(RelativeKey))
            {
                //set propagating.
                flowsheetGraph.SetValueAndUpdate(RelativeKey, value, flowsheetBase as ModelBase);
            }
            //No need for else here, we're just confirming that this Port is linked.
        }

        /// <summary>
        /// The out value tells the caller which model changed locally. It is the owner only when
        /// the value was set through InstanceValueSimple, and null when the owner is not a
        /// ModelBase or the graph handled propagation. Unlike the overload without out,
        /// Unknown-implementation owners still go through the graph check.
        /// </summary>
        public void SetValueByUserPropagate(object value, out IModelInstance modelBase)
        {
            modelBase = null;

            if (Owner is ModelBase owner)
            {
                var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
                if (flowsheetGraph.ContainsValue(RelativeKey))
                {
                    // 2017R1: The propagation scheme for parameters.
                    // This is known as one-way propagation, information from parameters flows from partial to complete forms.
                    //  if RandomValue (an empty string) is replaced with a boolean or a number this then propagates that value 
                    //  back to empty string is the only way to do that. This is an optimization of performance of the event while 
                    //  preserving the propagating intent of the methodology.
                    flowsheetGraph.SetValuePropagate(RelativeKey, value, false, owner);
                }
                else
                {
                    InstanceValueSimple = value;
                    modelBase = owner;
                }
            }
        }

        /// <summary>
        /// Owners that are not models, or that have Unknown implementation, take the value directly
        /// through InstanceValue. Otherwise graph members propagate through the graph and others
        /// set the value locally.
        /// </summary>
        public void SetValueByUserPropagate(object value)
        {
            var owner = Owner as ModelBase;
            if (owner == null || owner.Implementation == ModelImplementationType.Unknown)
            {
                //FlowPhaseParameter or Model parameter, no need to propagate
                InstanceValue = value;
                return;
            }

            var myKey = RelativeKey;
            var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
            if (flowsheetGraph.ContainsValue(myKey))
            {
                // 2017R1: The propagation scheme for parameters.
                // This is known as one-way propagation, information from parameters flows from partial to complete forms.
                //  if RandomValue (an empty string) is replaced with a boolean or a number this then propagates that value 
                //  back to empty string is the only way to do that. This is an optimization of performance of the event while 
                //  preserving the propagating intent of the methodology.
                flowsheetGraph.SetValuePropagate(myKey, value, false, owner);
            }
            else
            {
                InstanceValue = value;
            }

        }

        /// <summary>
        /// Same routing as SetValueByUserPropagate, applied to the set-by-user flag only.
        /// </summary>
        public void SetByUserPropagate(bool value)
        {
            var owner = Owner as ModelBase;
            if (owner == null || owner.Implementation == ModelImplementationType.Unknown)
            {
                IsSetByUser = value;
                return;
            }

            var myKey = RelativeKey;
            var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
            if (flowsheetGraph.ContainsValue(myKey))
            {
                flowsheetGraph.SetByUserPropagate(myKey, value);
            }
            else
            {
                IsSetByUser = value;
            }
        }

        /// <summary>
        /// True when instanceValue has exactly three dot-separated parts with "models" in the
        /// middle and the comparand matches the last part or "models.last" (case-insensitive), or
        /// when the whole strings match case-insensitively. Example: "Sim.Models.Boiler" matches
        /// both "Boiler" and "Models.Boiler". instanceValue must be non-null.
        /// </summary>
        public bool TestSimObjectTypeEquivalence([NotNull] string instanceValue, string comparand)
        {
            return TestSimObjectTypeEquivalenceForSimulationLibrary(instanceValue, comparand) ||
                   instanceValue.Equals(comparand, StringComparison.OrdinalIgnoreCase);
        }

        // TEST: 025_CreateEngineRuleEventParameterSetWhenElse 
        public bool TestEqual(string expression, string obj)
        {
            return State.TestEqual(expression, obj);
        }

        public bool TestEqual(string expression, double obj)
        {
            return State.TestEqual(expression, obj);
        }

        public bool TestEqual(string expression, int obj)
        {
            return State.TestEqual(expression, obj);
        }

        public bool TestEqual(string expression, bool obj)
        {
            return State.TestEqual(expression, obj);
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            return State.TestGreaterThan(expression, obj);
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            return State.TestGreaterThan(expression, obj);
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            return State.TestGreaterThanOrEqual(expression, obj);
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return State.TestGreaterThanOrEqual(expression, obj);
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThan(string expression, double obj)
        {
            return State.TestLessThan(expression, obj);
        }

        public bool TestLessThan(string expression, int obj)
        {
            return State.TestLessThan(expression, obj);
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            return State.TestLessThanOrEqual(expression, obj);
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return State.TestLessThanOrEqual(expression, obj);
        }

        public bool TestNotEqual(string expression, string obj)
        {
            return State.TestNotEqual(expression, obj);
        }

        public bool TestNotEqual(string expression, double obj)
        {
            return State.TestNotEqual(expression, obj);
        }

        public bool TestNotEqual(string expression, int obj)
        {
            return State.TestNotEqual(expression, obj);
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            return State.TestNotEqual(expression, obj);
        }

        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        public int GetIntValue()
        {
            return State.GetIntValue();
        }

        /// <summary>
        /// ObjectId is rendered as uppercase hexadecimal with at least four digits after "0x", so
        /// 255 shows as 0x00FF.
        /// </summary>
        public override string ToString()
        {
            var objectId = ObjectId.ToString("X4", CultureInfo.InvariantCulture);
            return "{0,8} {1}{2} {3} {4} {5} {6}".FormatWith(
                Name, "0x", objectId, ItemType, InstanceValue, State.BadgeColor, DisplayUnits);
        }

        /// <summary>
        /// Every element is refreshed only for array parameters that track a global. The first
        /// state is refreshed in all cases, so it may be refreshed twice.
        /// </summary>
        public void UpdateBadgeColor()
        {
            // We need the below code to update the badge color of all the elements in a parameter in nextGenHost
            if (IsTrackingGlobal && !IsScalar)
            {
                for (var index = 0; index < ArraySize; index++)
                {
                    ArrayElements[index].UpdateBadgeColor();
                }
            }

            State.UpdateBadgeColor();
        }

        /// <summary>
        /// TopObject must be an ISimulationInternal, or the cast throws.
        /// </summary>
        public IGlobalsContainer GetGlobalContainer()
        {
            return ((ISimulationInternal)TopObject).GlobalsContainer;
        }

        /// <summary>
        /// Copies this parameter's tracking-off flag to every connected object with the same name
        /// (case-insensitive), except itself. The walk stops entirely at the first null vertex.
        /// Matching objects must be ITrackable, or the cast throws.
        /// </summary>
        public void UpdateIsTrackingGlobalOverridden()
        {
            foreach (var connection in this.MainFlowsheet().RelativeKeyGraph.GetConnectedVerticesTraversable(RelativeKey))
            {
                if (connection == null)
                {
                    return;
                }

                RelativeKey key = connection.Value;
                if (key.SimObject != null && key.SimObject != this &&
                    key.SimObject.Name.Equals(Name, StringComparison.OrdinalIgnoreCase))
                {
                    ((ITrackable)key.SimObject).IsTrackingGlobalOff = IsTrackingGlobalOff;
                }
            }
        }

        /// <summary>
        /// String parameters request no analyze/solve here; the bool overload then decides for
        /// strings from external usage.
        /// </summary>
        public virtual void UpdateInstanceValue(object value, ISimulationInternal sim = null,
            IModelInstance model = null)
        {
            var analyzeAndSolve = !ParameterDataType.Equals(ParameterDataType.String);
            UpdateInstanceValue(value, analyzeAndSolve);
        }

        public void UpdateInstanceValueFromExternal(object paramValue, ISimulationInternal simulation)
        {
            throw new InvalidOperationException("Parameter class object should not be used in NEW CODE (PERF)");
        }

        /// <summary>
        /// For String parameters the caller's analyzeAndSolve is discarded. Analysis is requested
        /// only when this parameter's name is mapped by an external on the owner, or, for graph
        /// members, on the owner of any parameter reached from its key. Other types keep the
        /// caller's flag.
        /// </summary>
        public void UpdateInstanceValue(object paramValue, bool analyzeAndSolve, bool isSetByUser = false,
            string arrayIndexName = null, ISimulationInternal sim = null, IModelInstance model = null)
        {
            if (ParameterDataType.Equals(ParameterDataType.String))
            {
                analyzeAndSolve = false;
                var myKey = RelativeKey;
                var flowsheetGraph = this.MainFlowsheet().RelativeKeyGraph;
                if (flowsheetGraph.ContainsValue(myKey))
                {
                    analyzeAndSolve = AnyConnectedParamIsUsedAsAnExternalParam(analyzeAndSolve, myKey, flowsheetGraph);
                }
                else
                {
                    IModelBase ownerModel = (IModelBase)Owner;
                    analyzeAndSolve = IsUsedAsAnExternalParam(analyzeAndSolve, ownerModel);
                }
            }
            UpdateInstanceValueInternal(paramValue, analyzeAndSolve, isSetByUser, arrayIndexName);
        }

        /// <summary>
        /// Checks this parameter's own name against the externals of each connected parameter's
        /// owner, stopping at the first hit.
        /// </summary>
        private bool AnyConnectedParamIsUsedAsAnExternalParam(bool analyzeAndSolve, RelativeKey myKey,
            RelativeKeyGraph flowsheetGraph)
        {
            foreach (var vertex in flowsheetGraph.DepthFirstTraversal(myKey))
            {
                if (vertex.Value.SimObject is IParameterInstance parameterInstance)
                {
                    var modelBase = (IModelBase)parameterInstance.Owner;
                    analyzeAndSolve = IsUsedAsAnExternalParam(analyzeAndSolve, modelBase);
                    if (analyzeAndSolve)
                    {
                        break;
                    }
                }
            }

            return analyzeAndSolve;
        }

        /// <summary>
        /// Returns true on the first external whose dictionary maps this name; otherwise returns
        /// the incoming flag unchanged.
        /// </summary>
        private bool IsUsedAsAnExternalParam(bool analyzeAndSolve, IModelBase ownerModel)
        {
            foreach (var external in ownerModel.Externals)
            {
                if (external.ExternalDllInterfaceInfo.ParameterDictionary.ContainsValue(Name))
                {
                    analyzeAndSolve = true;
                    break;
                }
            }

            return analyzeAndSolve;
        }

        /// <summary>
        /// Returns false with a null value when no element has that component name.
        /// </summary>
        public bool TryGetArrayElementValue(string componentName, out object value)
        {
            var element = GetArrayElement(componentName);

            if (element == null)
            {
                value = null;
                return false;
            }

            value = element.InstanceValue;
            return true;
        }

        /// <summary>
        /// Matches component names case-insensitively, skips elements without a name and returns
        /// the first match, or null when none matches.
        /// </summary>
        public IParameterState GetArrayElement(string componentName)
        {
            return ArrayElements.Where(element =>
                    element.ComponentName != null && element.ComponentName.Equals(componentName, StringComparison.OrdinalIgnoreCase))
                        .FirstOrDefault();
        }

        /// <summary>
        /// Core update used by UpdateInstanceValue and UpdateValueLocally. It does nothing outside
        /// a simulation. Scalars are marked user-set unless the restore marker is given, then
        /// routed through SetValueAndUpdate. Named elements are updated in place. Afterwards solve
        /// flags and simulation solution updates are applied according to the dynamics and global
        /// rules below.
        /// </summary>
        private void UpdateInstanceValueInternal(object paramValue, bool analyzeAndSolve, bool isSetByUser = false,
            string arrayIndexName = null, SimObjectCollection changedModels = null)
        {
            if (!(TopObject is ISimulation sim))
            {
                return;
            }

            // Non-Real changes stop integration immediately. Real changes stop it only if they
            // reach the flagging block below.
            isRealParameterUpdatedInDynamicRun = sim.IsDynamicsRunning && ParameterDataType == ParameterDataType.Real;
            if (ParameterDataType != ParameterDataType.Real)
            {
                StopIntegratingTopObject();
            }

            if (string.IsNullOrEmpty(arrayIndexName))
            {
                if (!IsRestoringDefaultValue(paramValue))
                {
                    IsSetByUser = true;
                }
                SetValueAndUpdate(paramValue, changedModels);
            }
            else
            {
                UpdateInstanceValueForArrayElement(paramValue, isSetByUser, arrayIndexName);
            }

            CheckGVarsBasedOnDimensions();

            // Skipped only for a Real update during a dynamics run while the solver needs no
            // analysis. Any other case stops integration for Real values and flags analyze and
            // solve as requested.
            if (!(isRealParameterUpdatedInDynamicRun && sim.SolnSimulation.NeedsAnalyzing == false))
            {
                if (ParameterDataType == ParameterDataType.Real)
                {
                    StopIntegratingTopObject();
                }

                var solve = analyzeAndSolve;
                SetNeedsSolveAnalyzeForTopObject(analyzeAndSolve, solve, false);
            }

            // Check for weak/multiple globals and update simulation as required
            if (IsTrackingGlobal == false && IsGlobal == false || IsTrackingGlobalOff)
            {
                UpdateSimulationSolution(analyzeAndSolve);
            }
            isRealParameterUpdatedInDynamicRun = false;
        }

        private void CheckGVarsBasedOnDimensions() {
        }

        /// <summary>
        /// The restore marker clears the element back to not user-set. A user-set, non-null value
        /// is parsed with invariant culture for Integer and Real elements, so "1.5" is accepted and
        /// "1,5" throws FormatException; other element types store the value as given. A null
        /// value, or one not set by the user, clears the user flag. The recompile check is read
        /// first because it depends on the flag still being set.
        /// </summary>
        private void UpdateInstanceValueForArrayElement(object paramValue, bool isSetByUser, string arrayIndexName)
        {
            var matchedParamElement = GetArrayElement(arrayIndexName);
            if (matchedParamElement != null)
            {
                if (paramValue != null && paramValue.Equals("Track_Default"))
                {
                    paramValue = string.Empty;
                    isSetByUser = false;
                }

                if (paramValue != null && isSetByUser)
                {
                    matchedParamElement.IsSetByUser = true;
                    if (matchedParamElement is ParameterStateInteger)
                    {
                        matchedParamElement.InstanceValue = int.Parse(paramValue.ToString(), CultureInfo.InvariantCulture);
                    }
                    else if (matchedParamElement is ParameterStateReal)
                    {
                        matchedParamElement.InstanceValue = double.Parse(paramValue.ToString(), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        matchedParamElement.InstanceValue = paramValue;
                    }
                }
                else
                {
                    var recompilationRequired = IsRecompilationRequiredWhenValueGoesBackToDefault(matchedParamElement);
                    matchedParamElement.IsSetByUser = false;
                    if (recompilationRequired)
                    {
                        RecompileOwner((ModelBase)Owner);
                    }
                }
            }
        }

        /// <summary>
        /// True only for an Integer element that was user-set and now holds a value different from
        /// its default.
        /// </summary>
        private static bool IsRecompilationRequiredWhenValueGoesBackToDefault(IParameterState matchedParamElement)
        {
            return matchedParamElement.IsSetByUser && matchedParamElement is ParameterStateInteger &&
                !Equals(matchedParamElement.DefaultValue, matchedParamElement.InstanceValue);
        }

        public void UpdateIsSetByUser(bool isSetByUser)
        {
            IsSetByUser = isSetByUser;
        }

        /// <summary>
        /// The user flag is set before SetValueAndUpdate, which then sets it again unless the value
        /// is the restore marker.
        /// </summary>
        public void UpdateInstanceValueForUndoRedo(object value)
        {
            IsSetByUser = true;
            SetValueAndUpdate(value);
        }

        /// <summary>
        /// User units go through DisplayUnits, which ignores null and unchanged values; non-user
        /// units reset to DefaultUnit. The user flag and Revision are updated in both cases.
        /// </summary>
        public void UpdateDisplayUnits(string displayUnits, bool isSetByUser)
        {
            if (isSetByUser)
            {
                DisplayUnits = displayUnits;
            }
            else
            {
                UnitsOfMeasure.Reset(DefaultUnit);
            }

            IsUomSetByUser = isSetByUser;
            Revision++;
        }

        /// <summary>
        /// Invalid ports are disconnected before either a full analyze and solve or, when no solve
        /// is wanted, a step of the undo/redo run mediator if one exists.
        /// </summary>
        private void UpdateSimulationSolution(bool analyzeAndSolve = true)
        {
            ((ISimulation)TopObject).MainIFlowsheet.DisconnectInvalidPorts();

            if (analyzeAndSolve)
            {
                ((ISimulation)TopObject).AnalyzeAndSolveSimulation();
            }
            else
            {
                ((ISimulation)TopObject).SimulationUndoRedo?.RunEngineMediator?.Next();
            }

            Revision++;
        }

        /// <summary>
        /// The marker "Track_DefaultMin" is replaced by the default minimum as text, so the stored
        /// value becomes a string. A full analyze and solve always follows. A null argument throws.
        /// </summary>
        public void UpdateInstanceMinValue(object value)
        {
            if (value.Equals("Track_DefaultMin"))
            {
                value = DefaultMinValue.ToString();
            }
            MinValue = value;
            Revision++;
            UpdateSimulationSolution();
        }

        /// <summary>
        /// Same as the minimum update, using "Track_DefaultMax" and the default maximum.
        /// </summary>
        public void UpdateInstanceMaxValue(object value)
        {
            if (value.Equals("Track_DefaultMax"))
            {
                value = DefaultMaxValue.ToString();
            }
            MaxValue = value;
            Revision++;
            UpdateSimulationSolution();
        }

        /// <summary>
        /// If any parameter updates with value have occurred when we are in
        /// Solve-Sufficient mode, mark the sim dirty so we'll analyze and solve
        /// on the next Solve.
        /// </summary>
        internal void SetIsModifiedWhenSolveSufficiencyModeOff()
        {
            // Does nothing in Dynamics mode or when solve-on-sufficiency is enabled.
            var sim = TopObject as ISimulation;
            if (sim != null &&
                sim.CurrentSimulationMode != NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics &&
                sim.IsSolveOnSufficiencyDisabled)
            {
                sim.ParametersThatChangedWhileSolveOnSufficiencyOff.Add(this);
                //Run analysis only, check to see if solve is required
                SetNeedsSolveAnalyzeForTopObject(false, true, false);
            }
        }

        /// <summary>
        /// Validates if Min is not greater than Max.
        /// Only process this in flowsheet.
        /// </summary>
        internal void ValidateParameterMinMax()
        {
            // Only Real parameters with a parameter type are checked, and earlier invalid-range
            // flags and the error message are cleared first. A NaN bound makes min > max false, so
            // NaN never marks the range invalid. Example: min 10 and max 5 on a Flowsheet or
            // External_Model owner sets the flag and tooltip; other implementations only get the
            // cleared state.
            if (string.IsNullOrWhiteSpace(ParameterType) || ParameterDataType != ParameterDataType.Real)
            {
                return;
            }

            ParameterErrorMessage = string.Empty;
            IsMinMaxInvalid = false;
            InvalidMinMaxTooltip = null;

            var min = CommonUtilities.ConvertType<double>(MinValue);
            var max = CommonUtilities.ConvertType<double>(MaxValue);
            if (!(min > max))
            {
                return;
            }

            switch (Implementation)
            {
                case ModelImplementationType.Flowsheet:
                case ModelImplementationType.External_Model:
                    IsMinMaxInvalid = true;
                    InvalidMinMaxTooltip = "Min > Max: no range limits will be applied";
                    break;
            }
        }

        /// <summary>
        /// Applies Default value of display units based on specified display unit for nearest variable type from slate's
        /// Supported only in simulation and only if fluidType contains some value
        /// </summary>
        /// <param name="owner">Parameter owner</param>
        /// <param name="varType">Variable or Parameter type</param>
        /// <param name="dataType">Parameter data type</param>
        private void ApplyDisplayUnitsForFlowsheetParameters(ISimObject owner, string varType,
                                                                ParameterDataType dataType)
        {
            // Works only for Real parameters with a type, inside a simulation. With the literal
            // "No Slate" slate name, the internal unit becomes the default. Otherwise the slate's
            // unit for the parameter type is used, and the current defaults stay when the slate
            // has none.
            if (owner == null || string.IsNullOrEmpty(varType) || dataType != ParameterDataType.Real)
            {
                return;
            }

            var sim = owner.TopObject as ISimulation;
            if (sim == null)
            {
                return;
            }

            if (sim.CurrentSlateName == "No Slate")
            {
                UnitsOfMeasure.TheDefault = InternalUnit;
                DefaultUnit = InternalUnit;
            }
            else
            {
                var uom = sim.GetDisplayUnitsFromSlate(varType);
                if (uom != null)
                {
                    UnitsOfMeasure.TheDefault = uom;
                    defaultUnit = uom;
                }
            }
        }

        /// <summary>
        /// Only flowsheet owners are scanned. Each connection whose source object handle equals
        /// this parameter's ObjectId pushes the value to its target through a connector compile.
        /// </summary>
        private void ProcessConnections(object value)
        {
            var model = Owner as ModelBase;
            if (model?.Implementation != ModelImplementationType.Flowsheet)
            {
                return;
            }

            foreach (var connection in (IEnumerable<Connection>)model.ConnectionDictionary)
            {
                if (connection.ConnectionFrom?.SimObject == null)
                {
                    continue;
                }

                var fromKey = connection.ConnectionFrom.SimObject;
                if (fromKey.HandleKey().Handle != ObjectId)
                {
                    continue;
                }

                if (connection.ConnectionTo != null)
                {
                    AddConnectionDirtyItemAndCompileConnector(connection.ConnectionTo, value);
                }
            }
        }

        /// <summary>
        /// Main purpose of this is to allow for 'historical' recompiles of models whose types allow
        /// slot links away from connections/connectors.
        /// Create work and add it to the parameter.
        /// Then, compiles the connector and puts work on the parameter,
        /// this is used to proceed with any ITrackables that conform to the
        /// AddDirtyItem call and as it sits, only parameters use that call.
        /// The WIP is removed at the end of the SimulationObjectTree.SetParameterValue
        /// call.
        /// </summary>
        /// <param name="key"> A RelativeKey containing a Connection port </param>
        /// <param name="value">Value for target port.</param>
        private void AddConnectionDirtyItemAndCompileConnector(RelativeKey key, object value)
        {
            if (!(key.SimObject is IParameterInstance parameter))
            {
                return;
            }
            var wip = new WorkInProgress();
            parameter.InstanceValue = value;                      // set to target (no side effects)
            wip.AddDirtyItem(parameter);                          // add to work
            CompileConnectorUpdates(wip, parameter.Owner.PrimaryKey);    // compile these connectors and this will cause work to be done
        }

        internal void CompileConnectorUpdates(WorkInProgress work, PrimaryKey fromPortKey)
        {
            var parentModel = GetConnectedConnector(fromPortKey.OriginalKey);
            if (parentModel != null)
            {
                Models.ModelCompileMethods.Compile(parentModel, work);
            }
        }

        internal ModelBase GetConnectedConnector(string fromPortKey)
        {
            return GetConnectorsOnMainFlowsheet().FirstOrDefault(ConnectedConnectorPredicate(fromPortKey));
        }

        internal IEnumerable<PortConnector> GetConnectorsOnMainFlowsheet()
        {
            var sim = (Simulation)TopObject;
            return null;
        }

        /// <summary>
        /// A connector matches only when both ports and both port objects exist and the source
        /// port's full name equals the key case-insensitively.
        /// </summary>
        public static Func<PortConnector, bool> ConnectedConnectorPredicate(string fromPortKey)
        {
            return connector => connector.ToPort != null &&
                                connector.FromPort != null &&
                                connector.ToPort.SimObject != null &&
                                connector.FromPort.SimObject != null &&
                                connector.FromPort.OriginalFullName.Equals(fromPortKey, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Only FluidType parameters whose owner model has Unknown implementation are validated. A
        /// null or non-model owner yields a null implementation, so nothing is validated.
        /// </summary>
        public void ValidateParameterFluidTypeValue()
        {
            if (ParameterDataType != ParameterDataType.FluidType)
            {
                return;
            }

            var modelBase = Owner as IModelBase;
            if (modelBase?.Implementation == ModelImplementationType.Unknown)
            {
                ModelParameterMethods.ValidateFluidTypeParameters(this);            
            }
        }

        /// <summary>
        /// Will rename a default value if that default was formated in the from foo.bar.xyz
        /// where foo equals oldSimName.  The new value will be that of newSimName.bar.xyz
        /// </summary>
        public void RenameDefaultValue(string oldSimName, string newSimName)
        {
            // Only the text before the first dot is compared, case-insensitively. Example: default
            // "OldSim.Models.Boiler" with oldSimName "oldsim" and newSimName "NewSim" becomes
            // "NewSim.Models.Boiler". Defaults without a dot are untouched.
            var val =  DefaultValue.ToString();
            if (!string.IsNullOrEmpty(val) && val.IndexOf('.') >= 0)
            {
                var compareString = val.Substring(0, val.IndexOf('.'));
                if (oldSimName.Equals(compareString, StringComparison.OrdinalIgnoreCase))
                {
                    DefaultValue = newSimName + val.Substring(val.IndexOf('.'));
                }
            }
        }

        /// <summary>
        /// Remove the first element of the string before sending this to XmlProcessor for creation.
        /// Since it is easier to create content on this end than the other,
        /// It is easier to pare down if it needs to vs. the other. We should
        /// keep the core of that. For example:
        /// original:"MyFlowsheet.CombustionComposition.CombComp" becomes "CombComp".
        /// </summary>
        /// <returns>OriginalValue is not a FluidType or Curve</returns>
        private object BuildInstanceValueForXmlMessage()
        {
            // The leading segment is removed only when it equals the first level of this
            // parameter's primary key, case-insensitively. Example: "FS1.Comp" with first level
            // "FS1" becomes "Comp". A value starting with a dot, or whose segment does not match,
            // is kept whole. Types other than FluidType and CurveType return an empty string.
            var instanceValue = string.Empty;
            if (this.ParameterDataType == ParameterDataType.FluidType || this.ParameterDataType == ParameterDataType.CurveType)
            {
                if (!string.IsNullOrEmpty(InstanceValue.ToString()))
                {
                    instanceValue = this.InstanceValue.ToString();
                    // FlowSheet has been removed from flowsheet parameter.
                    var item = instanceValue.IndexOf('.');
                    if (item > 0)
                    {
                        // The removed item here should match the owner of this model.
                        var missingFlowSheet = instanceValue.Substring(0, item);
                        var flowsheetName = PrimaryKey.OriginalLevels[0];
                        // if it is not a match, then we don't have the right ownership so we remove
                        // this property from the message, sending the minimal parameter to the server
                        if (missingFlowSheet.Equals(flowsheetName, StringComparison.OrdinalIgnoreCase))
                        {
                            // the item is the flowsheet and needs to be removed.
                            // if 'item' is zero, then this is to be keeped as is
                            instanceValue = instanceValue.Substring(item + 1);
                        }
                    }
                }
            }
            else
            {
                instanceValue = string.Empty;
            }
            return instanceValue;
        }

        /// <summary>
        /// Integer values must be boxed ints and every other type a boxed double, because these are
        /// unboxing casts. Example: Integer 3 returns 3.0.
        /// </summary>
        public double Value
        {
            get
            {
                return ParameterDataType == ParameterDataType.Integer ? (int)InstanceValue : (double)InstanceValue;
            }
        }

        public double GetValue(int index1, int index2)
        {
            return 0.0;
        }

        public string CompListParameterName
        {
            get { return arraySupport.CompListParameterName; }
        }

        /// <summary>
        /// Returns -1 for scalars, 0 for an array whose only element is the ParameterStateNull
        /// placeholder, and the element count otherwise.
        /// </summary>
        public int ArraySize
        {
            get
            {
                if (IsScalar)
                {
                    return -1;
                }

                return arrayElements[0] is ParameterStateNull ? 0 : arrayElements.Count;
            }
        }

        public ArraySupportVectorType VectorType { get; set; }

        /// <summary>
        /// Without a template, states are built from the stored data type. With one, they come from
        /// the template's state, and the data type is then re-read from the resulting first state.
        /// </summary>
        public void RealizeArrayElements()
        {
            if (template == null)
            {
                ParameterStateFactory.StateFactory(this, parameterDataType, Dimension);
            }
            else
            {
                ParameterStateFactory.StateFactory(this, template.State, Dimension);
                SyncParamType();
            }
        }


        public void ProcessOnFluidTypeChange()
        {
            foreach (var element in arrayElements)
            {
                element.ProcessOnFluidTypeChange();
            }
        }

        public PortInstance Port
        {
            get { return arraySupport.Port; }
            set { arraySupport.Port = value; }
        }

        internal void SetupDimensionStreamListSupport(ParameterDataType paramDataType,
            IParameterState parameterState, ILmParameterState parameterStateTemplate)
        {
            ArraySupport.SetupDimensionStreamListSupport(this, paramDataType, parameterState, parameterStateTemplate);
        }

        internal void StreamListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ArraySupport.StreamListChanged(this, e, parameterDataType, null, template?.State);
        }

        /// <summary>
        /// Writes the field directly, so the ParameterDataType setter's state rebuild does not run.
        /// </summary>
        internal void SyncParamType()
        {
            parameterDataType = State.ParameterDataType;
        }

        /// <summary>
        /// True for Stream, Phase or ControlVolume vectors whose first element is the
        /// ParameterStateNull placeholder.
        /// </summary>
        public bool IsArrayParameterWithNoElements
        {
            get
            {
                return (VectorType == ArraySupportVectorType.Stream ||
                        VectorType == ArraySupportVectorType.Phase ||
                        VectorType == ArraySupportVectorType.ControlVolume) &&
                        ArrayElements[0] is ParameterStateNull;
            }
        }

        /// <summary>
        /// Scalars accept any name. Arrays compare component names ordinally, unlike
        /// GetArrayElement, which ignores case.
        /// </summary>
        public bool IsElementAvailable(string elementName)
        {
            return IsScalar || arrayElements.Exists(p => p.ComponentName == elementName);
        }

        private static bool TestSimObjectTypeEquivalenceForSimulationLibrary(string instanceValue, string comparand)
        {
            // TEST: 011
            // comparand is just 'Boiler and require flattening
            var fields = instanceValue.Split('.');

            // Unpack the value, looking for the expected group related to custom Models and model subitems.
            return fields.Length == 3 &&
                   fields[1].Equals("models", StringComparison.OrdinalIgnoreCase) &&
                   (fields[2].Equals(comparand, StringComparison.OrdinalIgnoreCase) ||
                    (fields[1] + '.' + fields[2])
                        .Equals(comparand, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The default goes straight into the first state without side effects, then the cleared
        /// user flag raises the solve flag.
        /// </summary>
        public void RestoreDefaultValue()
        {
            SetInstanceValue(DefaultValue);
            UpdateIsSetByUser(false);
        }

        /// <summary>
        /// True only for a string equal to "Track_Default"; null and non-string values give false.
        /// </summary>
        public static bool IsRestoringDefaultValue(object value)
        {
            return "Track_Default".Equals(value);
        }

        public bool IsInvariant { get; }

        /// <summary>
        /// The index must be in range, and the element's value must be non-null for ToString.
        /// </summary>
        public string GetElementValue(int index)
        {
            return arrayElements[index].InstanceValue.ToString();
        }

        public string GetElementValueForPersistence(int index)
        {
            return arrayElements[index].InstanceValue.ToString();
        }

        public bool GetElementIsSetByUser(int index)
        {
            return arrayElements[index].IsSetByUser;
        }

        /// <summary>
        /// Reads the template directly, so it requires a parameter created from a library parameter
        /// or instance with a template.
        /// </summary>
        public LmParameterDataType LmParameterDataType => template.ParameterDataType;

        public string DescriptionSetByUser
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public IParameterErrorState ParameterErrorState => throw new NotImplementedException();
    
        public string GetBadgeColor(string indexName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both flags are replaced together and Revision is bumped even if nothing changed.
        /// </summary>
        public void UpdateFavorite(bool isFavorite, bool isFavoriteOverridden)
        {
            IsFavorite = isFavorite;
            IsFavoriteOverridden = isFavoriteOverridden;
            Revision++;
        }

        public T GetValue<T>(int index)
        {
            throw new NotImplementedException();
        }

        public bool IsInputChangeRequired(int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public bool UpdateInstanceValueBeforeSolve(object paramValue, ISimulationInternal sim, IModelInstance model, string arrayIndexName = null)
        {
            throw new NotImplementedException();
        }

        public bool GetElementIsSetByUser(string componentName)
        {
            throw new NotImplementedException();
        }

        public int GetArrayIndexBasedOnDisplayIndexName(string arrayIndexName)
        {
            throw new NotImplementedException();
        }
    }
}
