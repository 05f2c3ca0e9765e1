/*
 * Represents one simulation variable as an object that passes most of its data to an
 * IVariableState it holds: value, limits, specification flags, solved status, error reporting and
 * array elements. The instance keeps its own declaration, variable type, units of measure,
 * dimension, favorite flag and per-mode directly-overridden specification flags. The three
 * constructors build the state from a variable type alone, from a library variable template, or
 * from another instance. Connect makes every instance in a connected graph share this instance's
 * state after merging values, specifications, limits and array expansion, so a write through any
 * member is seen by the whole group. The Test* methods answer rule-engine comparisons against
 * numbers, other scalar variables of the owning model, "specified"/"calculated" predicates and
 * variable types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.Shared;
using Ixvoto.Math;
using Ixvoto.Math.Graph;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Model;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    [Obsolete("VariableInstance design has been remove from Performance code base and should not be used anymore. Use direct access to new variable or VariableWrapper if required")]
    public class VariableInstance : SimObject, IVariableInstance
    {
        #region Instance Variables

        /// <summary>
        /// Library declaration this instance is built from. It is null for instances created from a
        /// name and type only, and the getters that read it (Description, Group, IsGlobal,
        /// IsFavorite, the fluid-type link names) then fall back to empty, null, false or zero.
        /// </summary>
        private SimCentral.Server.LibraryManagement.Interfaces.IVariable declaration;

        /// <summary>
        /// Shared state holding the value, limits and flags. Connect replaces this reference on
        /// every connected instance with one common object, so setters that delegate here change
        /// the whole connected group, not just this instance.
        /// </summary>
        private IVariableState variableState;

        /// <summary>
        /// Invariant flag of this instance alone. The IsInvariant getter ORs it with the same
        /// per-instance flag of each connected instance, read through IsInvariantInternal, so the
        /// group lookup never recurses into the other instances' group lookups.
        /// </summary>
        private bool isInvariant;

        /// <summary>
        /// Error message regarding the fluid type for next run customization.
        /// </summary>
        private readonly string fluidTypeError;

        /// <summary>
        /// Error message regarding the Var Type Dimension mismatch
        /// </summary>
        private readonly string dimensionError;
        /// <summary>
        /// Dimension text, written through the Dimension setter, which rebuilds the internal state
        /// for it. CompListParameterName and IsValidDimension parse it, and MergeArrayExpansion
        /// compares it between two instances before sharing a fluid type.
        /// </summary>
        private string dimension;

        /// <summary>
        /// The constructors that copy from a template or another instance assign this field
        /// directly rather than through the VarType setter. Because of that, they do not rerun unit
        /// and min/max setup; they copy the source's units and tooltip instead.
        /// </summary>
        private string varType;

        /// <summary>
        /// Set into varTypeStatusToolTip by the type-only constructor before the type is applied,
        /// and by ValidateAndGetVarType when the type lookup fails. A successful lookup replaces it
        /// with an empty string.
        /// </summary>
        private const string InvalidVarTypeTooltip = "Invalid Variable Type";

        /// <summary>
        /// Starts as an empty string. DisplayUnits reads its Value, UpdateUnitOfMeasure either
        /// changes only its default or resets it to the type's internal unit, and
        /// UpdateDisplayUnits resets it to DefaultUnit when the change is not made by the user.
        /// </summary>
        private readonly SwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>( string.Empty );

        private bool isUomSetByUser;

        /// <summary>
        /// First of the three messages that VarTypeStatusToolTip joins. The other two,
        /// fluidTypeError and dimensionError, are fixed at construction, so only this one changes
        /// afterwards.
        /// </summary>
        private string varTypeStatusToolTip;

        /// <summary>
        /// used as default value when there's no variable declaration
        /// </summary>
        private readonly bool[] isSpecifiedOverriddenDirectly = new bool[3];

        /// <summary>
        /// Backing value behind both DefaultDouble and DefaultValue, which are two names for the
        /// same number. It lives on the instance, not in the shared state, so
        /// MergeDefaultValueForConnectedVariables writes it on each connected instance separately.
        /// </summary>
        private double defaultDouble;

        /// <summary>
        /// SpecSet value stored by UpdateSpecSet when the specification is not overridden.
        /// ClearSpecifiedOverriddenFlag writes the same -1 for a single mode.
        /// </summary>
        private const int DefaultNonOverridenSpecName = -1;
        #endregion

        public string FluidTypeError
        {
            get
            {
                return this.fluidTypeError;
            }
        }

        public string DimensionError
        {
            get
            {
                return this.dimensionError;
            }
        }

        #region Constructors
        /// <summary>
        /// Passes a null type. The VarType setter ignores null and whitespace, so varType stays
        /// null and varTypeStatusToolTip keeps the invalid-type text set in the main constructor.
        /// </summary>
        public VariableInstance( ISimObject owner, string name )
            : this( owner, name, ( string )null )
        {
        }

        /// <summary>
        /// Creates a new instance of VariableInstance with the specified Variable Type.
        /// </summary>
        /// <param name="owner">The Model, Function, or DynamicFunctionBlock that owns this Variable Instance.</param>
        /// <param name="name">The name for this Variable Instance.</param>
        /// <param name="variableType">The variable type of the variable.</param>
        public VariableInstance( ISimObject owner, string name, string variableType )
            : base( owner , name, ItemTypes.IsCopyable | ItemTypes.IsEnableable | ItemTypes.IsReplaceable | ItemTypes.IsValidatable )
        {
            // The invalid-type text must be in place before VarType is assigned.
            // SetupInternalUnitsAndMinMaxValues clears it only when the type is found, so an
            // unknown or null type leaves the error visible through VarTypeError.
            this.varTypeStatusToolTip = InvalidVarTypeTooltip;
            // variableState is still null at this point. The setup run by the VarType setter
            // therefore changes units but skips SetupInitialMinMaxDefaultValues behind its null
            // check, and the state gets its limits from InitializeFlowsheetVariable below instead.
            this.VarType = variableType;
            VariableUnitOfMeasureMethods.ApplyDisplayUnits( this, this.Owner, variableType );
            this.SkipTrackDefault = false;
            // The state is created only after type and units are settled, because the
            // VariableState constructor receives this instance while it is already partly
            // initialised.
            this.variableState = new VariableState( this );
            this.variableState.InitializeFlowsheetVariable( variableType );
        }

        /// <summary>
        /// Creates a new instance of VariableInstance using the given VariableTemplate as its source.
        /// </summary>
        /// <param name="owner">The Model, Function, or DynamicFunctionBlock that owns this Variable Instance.</param>
        /// <param name="name">The name for this Variable Instance.</param>
        /// <param name="source">The VariableTemplate to use as the source for this Variable Instance.</param>
        public VariableInstance( ISimObject owner, string name, SimCentral.Server.LibraryManagement.Engineering.Variables.VariableTemplate source )
            : base( owner, name, source, ItemTypes.IsCopyable | ItemTypes.IsEnableable | ItemTypes.IsReplaceable | ItemTypes.IsValidatable )
        {
            // Declaration must be assigned before IsFavorite is set below. The favorite setter
            // computes its override relative to the declaration, and here the declaration is the
            // template itself: IsFavorite = true gives IsFavoriteOverridden = true ^ true = false.
            this.declaration = source;
            this.varType = source.VarType;
            this.unitsOfMeasure.CopyFromSource( source.UnitsOfMeasure );
            // Display units are derived from owner and type only when the template's units left no
            // display unit.
            if ( string.IsNullOrEmpty( this.DisplayUnits ) )
            {
                VariableUnitOfMeasureMethods.ApplyDisplayUnits( this, this.Owner, this.varType );
            }
            this.IsFavorite = source.IsFavorite;
            // The setter stores only the local flag. The getter can still report true later
            // through connected instances.
            this.IsInvariant = source.IsInvariant;
            this.fluidTypeError = source.FluidTypeError;
            this.dimensionError = source.DimensionError;
            this.varTypeStatusToolTip = source.VarTypeStatusToolTip;
            this.dimension = source.Dimension;
            this.SkipTrackDefault = source.SkipTrackDefault;
            // The state is built last from the template, after dimension, SkipTrackDefault and the
            // other copied settings are in place on this instance.
            this.variableState = new VariableState( this );
            this.variableState.InitializeFromVariableTemplate( source );
        }

        /// <summary>
        /// Creates a new instance of VariableInstance using the specified source VariableInstance.
        /// </summary>
        /// <param name="owner">The Model, Function, or DynamicFunctionBlock that owns this Variable Instance.</param>
        /// <param name="name">The name for this Variable Instance.</param>
        /// <param name="source">The VariableInstance to use as the source for this Variable Instance.</param>
        public VariableInstance( ISimObject owner, string name, IVariableInstance source )
            : base( owner, name, source, ItemTypes.IsCopyable | ItemTypes.IsEnableable | ItemTypes.IsReplaceable | ItemTypes.IsValidatable )
        {
            // The declaration reference is shared with the source. Because of that, setting
            // IsFavorite from the source's effective value below makes IsFavoriteOverridden equal
            // the source's own override flag.
            this.declaration = source.Declaration;
            this.varType = source.VarType;
            this.unitsOfMeasure.CopyFromSource( source.UnitsOfMeasure );
            // Keeps any display unit already copied from the source, and in that case also copies
            // its DefaultUnit; only an empty display unit is recomputed.
            ApplyDisplayUnits( source );
            this.IsFavorite = source.IsFavorite;
            this.fluidTypeError = source.FluidTypeError;
            this.dimensionError = source.DimensionError;
            this.varTypeStatusToolTip = source.VarTypeStatusToolTip;
            this.dimension = source.Dimension;
            this.SkipTrackDefault = source.SkipTrackDefault;
            // The fluid type is copied before the state is initialised from the source, so the new
            // state starts on the same fluid type the source's array elements were realised for.
            this.CurrentFluidType = source.CurrentFluidType;
            this.variableState = new VariableState( this );
            // The copy gets a new state of its own, not the source's. The copy is therefore not
            // connected to the source, even when the source shares a state with a group.
            this.variableState.InitializeFromCopy( source );
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the description of the instance by returning the Description of its Declaration.
        /// </summary>
        public override string Description
        {
            get
            {
                // A null declaration yields an empty description. The setter below accepts and
                // discards any value, so the description always comes from the declaration.
                if ( this.declaration == null )
                {
                    return string.Empty;
                }
                return this.declaration.Description;
            }

            set { }
        }

        public override bool IsReplaceable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the number of elements used to represent this variable.
        /// </summary>
        public int ArraySize
        {
            get
            {
                return this.variableState.ArraySize;
            }
        }

        public string GetElementComponentName(int index, bool getOrderedComponentName = false)
        {
            // The valid indexes are 0 to ArraySize - 1. For example, with ArraySize 3, indexes 0,
            // 1 and 2 pass and 3 throws. With ArraySize 0 every index throws.
            if (index < 0 || index > this.ArraySize - 1)
            {
                throw new IndexOutOfRangeException("Invalid Array Element Index");
            }

            return (this.VariableDataList[index]).ComponentName;
        }

        public IVariableData GetArrayElement(int index)
        {
            if ( index < 0 || index > this.ArraySize - 1 )
            {
                throw new IndexOutOfRangeException( "Invalid Array Element Index" );
            }
            return this.VariableDataList[ index ];
        }

        /// <summary>
        /// Indicates whether the variable is a scalar Variable.
        /// </summary>
        public bool IsScalar
        {
            get
            {
                return variableState.IsScalar;
            }
        }

        /// <summary>
        /// Indicates whether the variable is a compositional vector.
        /// </summary>
        public bool IsCompositional
        {
            get
            {
                // True only for the CompositionVector kind. ScalarVector and VariantVector arrays
                // are not compositional.
                return this.VariableVectorType == ArraySupportVectorType.CompositionVector;
            }
        }

        public ArraySupportVectorType VariableVectorType
        {
            get
            {
                return this.variableState.VariableVectorType;
            }
        }

        public string Dimension
        {
            get
            {
                return this.dimension;
            }

            set
            {
                // An unchanged dimension returns early, so the internal state is neither disposed
                // nor rebuilt and the owner does not re-expand.
                if ( this.dimension == value )
                { 
                    return;
                }
                this.dimension = value;
                // The fluid type is cleared first, so no fluid type realised for the previous
                // dimension stays attached to the rebuilt state.
                this.CurrentFluidType = null;
                if ( this.variableState.VarInstanceInternalState != null )
                {
                    // The old internal state is disposed before the factory replaces it, so it is
                    // never left undisposed after being overwritten.
                    this.variableState.VarInstanceInternalState.Dispose();
                }
                this.variableState.VarInstanceInternalState = VariableInstanceState.Factory( this, value );

                // The array is re-expanded for the fluid type only when the owner is a ModelBase;
                // under any other owner the dimension changes without expansion.
                if ( this.Owner is ModelBase model )
                {
                    ModelCompileMethods.ExpandVariablesForFluidType( model, this );
                }
            }
        }

        public bool Fixable
        {
            get
            {
                return this.variableState.Fixable;
            }
        }

        public bool Freeable
        {
            get
            {
                return this.variableState.Freeable;
            }
        }
        public string DebugName
        {
            get
            {
                // This and the other error members cast the state to IErrorReport. A state that
                // does not implement it makes these calls throw InvalidCastException.
                return ( ( IErrorReport )variableState ).DebugName;
            }
        }

        public IErrorState ErrorState
        {
            get
            {
                return ((IErrorReport)variableState).ErrorState;
            }
        }

        public IErrorReport ErrorStateOwner
        {
            get
            {
                return ((IErrorReport)variableState).ErrorStateOwner;
            }
        }

        public bool IsFixedIndeterministic
        {
            get
            {
                return variableState.IsFixedIndeterministic;
            }
        }

        /// <summary>
        /// The state keeps whether the variable is fixed indeterministically for the simulation's
        /// current mode, the mode its callers give.
        /// </summary>
        public bool GetIsFixedIndeterministic(SimulationMode simulationMode) => this.IsFixedIndeterministic;

        /// <summary>
        /// The named element of an array variable; null for a scalar, a missing name or element.
        /// </summary>
        private IVariableData ElementOrNull(string elementName) =>
            this.IsScalar || string.IsNullOrEmpty(elementName) || !this.ContainsElement(elementName) ? null : this.GetArrayElement(elementName);

        /// <summary>
        /// The solved status of the named element (of the variable when there is no such element).
        /// </summary>
        public SolvedStatusReason GetSolvedStatus(string elementName) => this.ElementOrNull(elementName)?.SolvedStatus ?? this.SolvedStatus;

        /// <summary>
        /// Whether the named element's specification is wrong (the variable's when there is no such element).
        /// </summary>
        public bool GetIsSpecificationWrong(string elementName) => this.ElementOrNull(elementName)?.IsSpecificationWrong ?? this.IsSpecificationWrong;

        /// <summary>
        /// The errors of the named element (of the variable when there is no such element), from its
        /// error state, with the variable's tooltip as their message.
        /// </summary>
        public IReadOnlyList<ErrorInfo<ModelErrorType>> GetVariableErrors(string elementName)
        {
            // The error state is taken from the named element when one exists, otherwise from the
            // variable. The input-or-parser-error flag comes from that same error state, while the
            // message is always the variable-level ToolTip.
            var errorState = this.ElementOrNull(elementName)?.ErrorState ?? this.ErrorState;
            // A missing error state yields a new empty list rather than null, so callers can
            // enumerate the result without a check.
            return errorState == null
                ? new List<ErrorInfo<ModelErrorType>>()
                : Errors.ConvertErrorStateToErrorInfo.AddVariableErrors(errorState, this.ToolTip, errorState.HasInputError || errorState.HasParserError);
        }

        public string TooltipValueOutOfRange
        {
            get
            {
                return variableState.TooltipValueOutOfRange;
            }
        }
        #endregion


        public double DefaultDouble
        {
            get
            {
                return this.defaultDouble;
            }

            set
            {
                this.defaultDouble = value;
            }
        }

        public string FluidTypeLinkVariable
        {
            get
            {
                // These three getters return null when there is no declaration.
                // HasAnyFluidTypeLinkVariable treats null the same as empty.
                return this.declaration?.FluidTypeLinkVariable;
            }
        }

        public string FluidTypeLinkVariableMin
        {
            get
            {
                return this.declaration?.FluidTypeLinkVariableMin;
            }
        }

        public string FluidTypeLinkVariableMax
        {
            get
            {
                return this.declaration?.FluidTypeLinkVariableMax;
            }
        }

        public bool HasAnyFluidTypeLinkVariable
        {
            get
            {
                return !string.IsNullOrEmpty( this.FluidTypeLinkVariable ) ||
                    !string.IsNullOrEmpty( this.FluidTypeLinkVariableMin ) ||
                    !string.IsNullOrEmpty( this.FluidTypeLinkVariableMax );
            }
        }

        public bool HasFluidTypeLinkMinInConnectedGroup
        {
            get
            {
                // A link name on this instance answers true at once. Otherwise any instance in the
                // connected graph with a non-empty min link counts, and an unconnected instance
                // without one gives false.
                if ( string.IsNullOrEmpty( this.FluidTypeLinkVariableMin ) )
                {
                    if ( this.variableState.HasConnectedVariables )
                    {
                        return this.variableState.ConnectedVariableInstancesGraph.Vertices.Any( a => !string.IsNullOrEmpty( a.Value.FluidTypeLinkVariableMin ) );
                    }
                    return false;
                }
                return true;
            }
        }

        public bool HasFluidTypeLinkMaxInConnectedGroup
        {
            get
            {
                if ( string.IsNullOrEmpty( this.FluidTypeLinkVariableMax ) )
                {
                    if ( this.variableState.HasConnectedVariables )
                    {
                        return this.variableState.ConnectedVariableInstancesGraph.Vertices.Any( a => !( string.IsNullOrEmpty( a.Value.FluidTypeLinkVariableMax ) ) );
                    }
                    return false;
                }
                return true;
            }
        }

        public bool IsFavorite
        {
            get
            {
                // IsFavorite will inherits value from lower level declaration if IsFavoriteOverridden not set
                return ((this.declaration != null && this.declaration.IsFavorite) ^ this.IsFavoriteOverridden);
            }

            set
            {
                // Only the difference from the declaration is stored. If the declaration's
                // favorite later changes, every instance without an override follows it.
                this.IsFavoriteOverridden = (value ^ (this.declaration != null && this.declaration.IsFavorite));
            }
        }

        public bool IsFavoriteOverridden { get; private set; }

        public bool IsTrackingGlobal
        {
            get 
            { 
                // Uses a non-short-circuit &, so both operands are read. The result is true only
                // when the variable is specified and the state's tracking flag is on. The setter
                // writes the flag whatever IsSpecified is.
                return IsSpecified & variableState.IsTrackingGlobal; 
            }
            set 
            { 
                variableState.IsTrackingGlobal = value; 
            }
        }

        public bool IsTrackingGlobalOff
        {
            get { return variableState.IsTrackingGlobalOff; }
            set { variableState.IsTrackingGlobalOff = value; }
        }

        public bool IsGlobal
        {
            get { return this.declaration != null && this.declaration.IsGlobal; }
        }

        /// <summary>
        /// Gets and sets the invariant flag. 
        /// Warning: Mathematical variable and variable instance are temporarily sharing IsInvariant.  
        /// </summary>
        public bool IsInvariant
        {
            get
            {
                // return true if the variable is set as invariant internally or any other variables in the connected group are set as invariant internally.
                if ( !this.isInvariant )
                {
                    if (HasConnectedVariables)
                    {
                        // Reads IsInvariantInternal on each connected instance rather than
                        // IsInvariant, so the answer comes from the flags set directly on the
                        // group members.
                        return this.ConnectedVariableInstancesGraph.Vertices.Any( connectedVariable => connectedVariable.Value.IsInvariantInternal );
                    }
                    return false;
                }
                return true;
            }
            set
            {
                this.isInvariant = value;
            }
        }

        public bool IsInvariantInternal
        {
            get
            {
                return this.isInvariant;
            }
        }

        /// <summary>
        /// Gets the isSpecified flag.
        /// </summary>
        public bool IsSpecified
        {
            get
            {
                // A null state reads as not specified, while the setter below dereferences the
                // state without a guard.
                return this.variableState != null && this.variableState.IsSpecified;
            }

            set
            {
                this.variableState.IsSpecified = value;
            }
        }

        public bool IsSpecifiedOverridden
        {
            get { return this.variableState.IsSpecifiedOverridden; }
        }

        /// <summary>
        /// Three per-instance flags, one for each simulation mode cast to int, that are not part of
        /// the shared state. The array itself is returned, so callers see later changes, and an
        /// index outside 0 to 2 throws IndexOutOfRangeException in
        /// SetIsSpecifiedOverriddenDirectly.
        /// </summary>
        public IReadOnlyList<bool> IsSpecifiedOverriddenDirectly
        {
            get
            {
                return this.isSpecifiedOverriddenDirectly;
            }
        }

        public void SetIsSpecifiedOverriddenDirectly(int index, bool value)
        {
            this.isSpecifiedOverriddenDirectly[index] = value;
        }

        public double DefaultValue
        {
            get
            {
                return this.defaultDouble;
            }
            set
            {
                this.defaultDouble = value;
            }
        }

        public ISwitchableValue<string> UnitsOfMeasure
        {
            get
            {
                return this.unitsOfMeasure;
            }
        }

        public string DisplayUnits
        {
            get
            {
                return this.unitsOfMeasure.Value;
            }
            set
            {
                // The units are replaced only when the current value is non-null, the new value is
                // non-null, and the two differ by ordinal comparison. For example, "m" to "ft" is
                // stored, "m" to "m" is skipped, and a null assignment is ignored.
                if ( this.unitsOfMeasure.Value != null && !this.unitsOfMeasure.Value.Equals( value, StringComparison.Ordinal ) && ( value != null ) )
                {
                    this.unitsOfMeasure.Value = value;
                }
            }
        }

        public string InternalUnit
        {
            get
            {
                // Looked up on every read from the current VarType. It is null when the type is
                // unknown.
                return SystemVariableTypes.GetVariableTypeObject( this.VarType )?.InternalUnit;
            }
        }

        public List<IVariableData> GetVariableDataCollection
        {
            get
            {
                return this.variableState.GetVariableDataCollection;
            }
        }

        /// <summary>
        /// Indicates whether the variable checked to indicate an input is required.
        /// Corresponds to the MathematicalVariable's ChangeRequired flag.
        /// </summary>
        public bool IsChangeRequired
        {
            get
            {
                // Read and written on the state's merged declaration.
                // MergeIsChangeRequiredForConnectedVariables combines this flag across connected
                // instances.
                return variableState.MergedDeclaration.IsChangeRequired;
            }

            set
            {
                variableState.MergedDeclaration.IsChangeRequired = value;
            }
        }
        /// <summary>
        /// Gets or sets whether the variable is set by user or otherwise.
        /// </summary>
        public bool IsSetByUser
        {
            get
            {
                return this.variableState.IsSetByUser;
            }

            set
            {
                variableState.IsSetByUser = value;
            }
        }

        /// <summary>
        /// Gets the state of input value as user enters.
        /// </summary>
        public SolvedStatusReason SolvedStatus
        {
            get
            {
                return variableState.SolvedStatus;
            }

            set
            {
                variableState.SolvedStatus = value;
            }
        }

        /// <summary>
        /// Gets and sets the upperlimit for the variable value.
        /// </summary>
        public double MaxValue
        {
            get
            {
                return variableState.MaxValue;
            }
            set
            {
                variableState.MaxValue = value;
            }
        }

        /// <summary>
        /// Gets and sets the minimum limit for the variable value.
        /// </summary>
        public double MinValue
        {
            get
            {
                return variableState.MinValue;
            }
            set
            {
                variableState.MinValue = value;
            }
        }

        /// <summary>
        /// Gets the precision setting for HMI
        /// </summary>
        public string Precision
        {
            get
            {
                return variableState.Precision;
            }

            set
            {
                variableState.Precision = value;
            }
        }

        public bool UsingValue
        {
            get { return variableState.UsingValue; }
            set { variableState.UsingValue = value; }
        }

        public bool IsTrackingDefault
        {
            get { return variableState.IsTrackingDefault; }
            set { variableState.IsTrackingDefault = value; }
        }

        /// <summary>
        /// Consulted by UpdateUnitOfMeasure, and cleared on every assignment to VarType once unit
        /// setup has run.
        /// </summary>
        public bool SkipTrackDefault { get; set; }

        public double Value
        {
            get
            {
                return variableState.Value;
            }

            set
            {
                // Writes the shared state, so after Connect every instance in the group reports
                // the new value.
                variableState.Value = value;
            }
        }

        public List<IVariableData> VariableDataList
        {
            get
            {
                return variableState.VariableDataList;
            }
        }

        /// <summary>
        /// Gets the Scalar VariableData.
        /// </summary>
        public IVariableData VarData
        {
            get
            {
                return variableState.VarData;
            }
        }

        /// <summary>
        /// Gets or sets the variable's variable type so that it can be updated.
        /// </summary>
        public string VarType
        {
            get
            {
                return this.varType;
            }

            set
            {
                // A null or whitespace value, or the current value, skips setup. The type then
                // stays unchanged and the status tooltip is left as it was.
                if ( !String.IsNullOrWhiteSpace( value ) && varType != value )
                {
                    this.varType = value;
                    // Setup runs while SkipTrackDefault still has its old value, which
                    // UpdateUnitOfMeasure reads before the flag is cleared below.
                    SetupInternalUnitsAndMinMaxValues();
                }
                // SkipTrackDefault is cleared on any assignment, including one that was skipped
                // above, so it affects only the first type change after it is set.
                if ( this.SkipTrackDefault )
                {
                    this.SkipTrackDefault = false;
                }
            }
        }

        /// <summary>
        /// Gets the tool tip is used to provide information to the user about the <c>VariableInstance</c>.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return variableState.ToolTip;
            }
        }

        /// <summary>
        /// Indicates whether there are any issues with the VarType in <c>VariableInstance</c>.
        /// </summary>
        public bool VarTypeError
        {
            get
            {
                // True when any of the three joined messages (type status, fluid type, dimension)
                // is non-empty, not only the type-status text.
                return !string.IsNullOrEmpty(this.VarTypeStatusToolTip);
            }
        }

        /// <summary>
        /// Gets the satuts of varType(Invalid/Underconstrained) used in HMI.
        /// </summary>
        public string VarTypeStatusToolTip
        {
            get
            {
                // Joins the non-empty, distinct messages with newlines. For example, type status
                // "Invalid Variable Type", an empty fluid-type error and a dimension error equal
                // to the type status give just "Invalid Variable Type". The setter replaces only
                // the first of the three.
                var errors = new List<string>();
                AddVarTypeStatusToolTip( errors, this.varTypeStatusToolTip );
                AddVarTypeStatusToolTip( errors, this.fluidTypeError );
                AddVarTypeStatusToolTip( errors, this.dimensionError );

                return string.Join( "\n", errors );
            }

            set
            {
                this.varTypeStatusToolTip = value;
            }
        }

        private static void AddVarTypeStatusToolTip(List<string> errors, string error)
        {
            // Skips empty messages and exact duplicates, so the joined text has no blank lines and
            // no repeated line.
            if (!string.IsNullOrEmpty(error) && !errors.Contains(error))
            {
                errors.Add(error);
            }
        }

        /// <summary>
        /// Tooltip for minvalue and maxvalue used in HMI.
        /// </summary>
        public string InvalidMinMaxTooltip
        {
            get
            {
                return this.variableState.InvalidMinMaxTooltip;
            }
            set
            {
                this.variableState.InvalidMinMaxTooltip = value;
            }
        }

        public bool IsSpecificationWrong
        {
            get
            {
                return this.variableState.IsSpecificationWrong;
            }
        }

        public bool IsMinMaxInvalid
        {
            get
            {
                return variableState.IsMinMaxInvalid;
            }
        }

        public SolverVariableType VarTypeAttribute
        {
            get
            {
                return variableState.VarTypeAttribute;
            }
            set
            {
                variableState.VarTypeAttribute = value;
            }
        }

        public string CompListParameterName
        {
            get
            {
                // Scans DimensionConstants.ComponentSets in order and uses the first indicator
                // found anywhere in the dimension, case-insensitively. The result is the text
                // before that indicator, which is empty when the dimension starts with it; an
                // empty dimension or no match also gives an empty string.
                if (!string.IsNullOrEmpty(this.dimension))
                {
                    foreach (var compSetindicator in DimensionConstants.ComponentSets)
                    {
                        if (this.dimension.Contains(compSetindicator, StringComparison.OrdinalIgnoreCase))
                        {
                            return this.dimension.Substring(0, this.dimension.IndexOf(compSetindicator, StringComparison.OrdinalIgnoreCase));
                        }
                    }
                }

                return string.Empty;
            }
        }

        public IFluidType CurrentFluidType { get; set; }

        // delegated to variableState
        public ISolnVariable SolverVariable
        {
            get
            {
                return variableState.SolverVariable;
            }
        }

        /// <summary>
        /// Gets the variable wrapper for the variable instance identified by the specified numeric index. 
        /// </summary>
        /// <param name="index"> The row number of the component whose indexer is being created,
        /// where 0 indicates the first row, 1 the second, and so on.</param>
        public IVariableData this[ int index ]
        {
            get
            {
                // Both indexers delegate lookup and any failure for a bad index or name to the
                // state.
                return this.variableState[index];
            }
        }

        /// <summary>
        /// Gets the variable wrapper for the variable instance identified by the specified string index. 
        /// </summary>
        /// <param name="elementName"> The string index for the table.</param>
        public IVariableData this[ string elementName ]
        {
            get
            {
                return this.variableState[ elementName ];
            }
        }

        /// <summary>
        /// Gets a boolean determining whether the dimension entered is validated.
        /// </summary>
        public bool IsValidDimension
        {
            get
            {
                // Needs both the fluid-type link name and the dimension. It compares the link's
                // text before its first '.' with the same number of leading characters of the
                // dimension. For example, link "Pipe.Flow" with dimension "Pipe.Comp" compares
                // "Pipe" to "Pipe" and is valid; dimension "Pip" is not; a link with no dot is
                // never valid.
                if (string.IsNullOrEmpty(this.FluidTypeLinkVariable) || string.IsNullOrEmpty(this.dimension))
                {
                    return false;
                }

                int indexOfDot = this.FluidTypeLinkVariable.IndexOf('.');
                return indexOfDot > -1 && string.Compare(this.FluidTypeLinkVariable, 0, this.dimension, 0, indexOfDot, StringComparison.Ordinal) == 0;
            }
        }
        #region IVariableInstance Interface members

        /// <summary>
        /// Gets and sets the IVariable declaration.
        /// </summary>
        public IVariable Declaration
        {
            get
            {
                return this.declaration;
            }
            set
            {
                this.declaration = value;
            }
        }

        public IVariableState VariableState
        {
            get
            {
                return this.variableState;
            }
            set
            {
                // Replacing the state here is how Connect makes several instances share one
                // object. Any other caller that assigns it rebinds every delegated member as well.
                this.variableState = value;
            }
        }

        public string DefaultUnit { get; set; }

        public bool IsUomSetByUser
        {
            get
            {
                return this.isUomSetByUser;
            }
            set
            {
                this.isUomSetByUser = value;
            }
        }
        #endregion

        public long UniqueId
        {
            // Read through the current state's scalar data, so it follows whichever state this
            // instance holds at the moment.
            get { return this.VariableState.VarData.HistoryUniqueId; }
        }

        public string ObjectName
        {
            get
            {
                return this.FlattenName();
            }
        }
        #region Connection

        public bool HasConnectedVariables
        {
            get
            {
                return variableState.HasConnectedVariables;
            }
        }

        public IConnectedVariablesGraph ConnectedVariableInstancesGraph
        {
            get { return this.VariableState.ConnectedVariableInstancesGraph; }
        }

        #endregion

        /// <summary>
        /// Whether it is an array variable without any elements.
        /// </summary>
        public bool IsArrayVariableWithNoElements
        {
            get
            {
                // Only the three vector kinds can count as empty arrays. A list whose first
                // element has no component name counts as having no elements, while an empty list,
                // or any other vector kind, gives false.
                if ( this.VariableVectorType == ArraySupportVectorType.CompositionVector ||
                     this.VariableVectorType == ArraySupportVectorType.ScalarVector ||
                     this.VariableVectorType == ArraySupportVectorType.VariantVector )
                {
                    if ( this.variableState != null && this.VariableDataList.Count > 0 )
                    {
                        return string.IsNullOrEmpty( this.VariableDataList[ 0 ].ComponentName);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// IsFixed and Specified below are both the same as IsSpecified.
        /// </summary>
        public bool IsFixed => IsSpecified;

        public string Group
        {
            get { return this.declaration?.Group; }
            set
            {
                // The group comes only from the declaration, so every assignment throws.
                throw new InvalidOperationException( "Group cannot be changed for a Variable in a Simulation" );
            }
        }

        public int ModelGroupSequenceId
        {
            // A missing declaration gives sequence 0 and, for GroupIsExpandedByDefault, false.
            get { return this.declaration?.ModelGroupSequenceId ?? 0; }
        }

        public string ModelGroupDescription
        {
            get { return this.declaration?.ModelGroupDescription; }
        }

        public bool GroupIsExpandedByDefault
        {
            get { return this.declaration?.GroupIsExpandedByDefault ?? false; }
        }

        public int SpecSet
        {
            get
            {
                return variableState.SpecSet;
            }
        }

        public void UpdateSpecSet(int specSetName)
        {
            // While the solved status is ChildError the stored spec set is left untouched.
            if (this.SolvedStatus != SolvedStatusReason.ChildError )
            {
                // Specset name only changes if variable overridden at each level
                if (IsSpecifiedOverridden)
                {
                    variableState.SpecSet = specSetName;
                }
                else
                {
                    // A variable that is not overridden gets -1 whatever spec set is passed, so
                    // only overridden variables carry a spec-set name.
                    variableState.SpecSet = DefaultNonOverridenSpecName;
                }
            }
        }

        #region Methods

        private void SetupInternalUnitsAndMinMaxValues()
        {
            // Guards, in order: an empty type, an unknown type, and a missing state. The first two
            // stop before units change, while a null state still allows units to change and only
            // skips the min/max defaults.
            if (string.IsNullOrEmpty(this.varType))
            {
                return;
            }

            // This lookup sets varTypeStatusToolTip itself, to empty or to the invalid-type text,
            // before the early return on failure.
            var objVarType = this.ValidateAndGetVarType();
            if (objVarType == null)
            {
                return;
            }

            this.UpdateUnitOfMeasure(objVarType);
            if (this.variableState != null)
            {
                // Setup default min max values.
                this.variableState.SetupInitialMinMaxDefaultValues();
            }

            // Reached only after a successful lookup, which has already emptied the tooltip, so
            // this line confirms the cleared state.
            this.varTypeStatusToolTip = string.Empty;
        }

        private void UpdateUnitOfMeasure(VariableType objVarType)
        {
            // The VarType for the child may be changing but we don't want to reset the unit if it is set differently than our declaration.
            // And we only need to do this for tracked variables.
            if (this.SkipTrackDefault && this.unitsOfMeasure.UseTheValue)
            {
                this.unitsOfMeasure.TheDefault = objVarType.InternalUnit;
            }
            else
            {
                // Otherwise the units are reset outright to the new type's internal unit,
                // discarding any unit the user chose.
                this.unitsOfMeasure.Reset(objVarType.InternalUnit);
            }
        }

        private void ApplyDisplayUnits( IVariableInstance source )
        {
            // If the DisplayUnit is already set, keep it, otherwise...
            if ( string.IsNullOrEmpty( this.DisplayUnits ) )
            {
                VariableUnitOfMeasureMethods.ApplyDisplayUnits( this, this.Owner, this.varType );
            }
            else
            {
                // DefaultUnit is copied only when display units were kept from the source. In the
                // other branch it stays as ApplyDisplayUnits left it.
                this.DefaultUnit = source.DefaultUnit;
            }
        }

        /// <summary>
        /// Handle child input error changed in the graph
        /// </summary>
        /// <param name="hasError"></param>
        public void ChildInputErrorChanged( bool hasError )
        {
            ( ( IErrorReport )variableState ).ChildInputErrorChanged( hasError );
        }

        public void ChildParserErrorChanged(bool hasError)
        {
            ((IErrorReport)variableState).ChildParserErrorChanged( hasError);
        }

        /// <summary>
        /// Handle child input out of range error changed in the graph
        /// </summary>
        /// <param name="hasError"></param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            ( ( IErrorReport ) variableState ).ChildInputOutOfRangeErrorChanged( hasError );
        }

        public void ChildCorrOutOfRangeErrorChanged( bool hasError )
        {
        }

        /// <summary>
        /// Handle child specification error changed in the graph
        /// </summary>
        /// <param name="hasError"></param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
            ( ( IErrorReport )variableState ).ChildSpecificationErrorChanged( hasError );
        }

        /// <summary>
        /// Handle child stale error changed in the graph
        /// </summary>
        /// <param name="hasError"></param>
        public void ChildStaleErrorChanged( bool hasError )
        {
            ( ( IErrorReport )variableState ).ChildStaleErrorChanged( hasError );
        }

        /// <summary>
        /// Handle child solver error changed in the graph
        /// </summary>
        /// <param name="hasError"></param>
        public void ChildSolverErrorChanged( bool hasError )
        {
            ( ( IErrorReport )variableState ).ChildSolverErrorChanged( hasError );
        }

        /// <summary>
        /// Checks whether the given elementName exists.
        /// </summary>
        /// <param name="elementName">Name of the component.</param>
        /// <returns>A boolean indicating whether a Table contains a variable wrapper for the element with the specified name. </returns>
        public bool IsElementAvailable( string elementName )
        {
            // Delegates to the state. IsVariableAvailable combines this with a check that the
            // owner still holds the variable.
            return this.variableState.IsElementAvailable( elementName );
        }

        #region ICopyable Interface members

        /// <summary>
        /// Copies the IReplaceable instance and returns the copy.
        /// </summary>
        /// <param name="parent">The parent of the new copy of this IReplaceable instance.</param>
        /// <param name="newName">The new name for the copy of this IReplaceable instance.</param>
        /// <returns>The copy of this IReplaceable instance.</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The cast selects the constructor that copies from an instance rather than from a
            // template, so the copy gets its own new state and the same declaration.
            return new VariableInstance( parent, newName, ( IVariableInstance )this );
        }
        #endregion

        // VistorPattern
        public override void Accept( ISimObjectBaseVisitor visitor )
        {
            // The base visit runs first. The visitor must also implement ISimObjectVisitor,
            // because the as-cast otherwise passes null and the visit below dereferences it.
            base.Accept( visitor );
            this.VisitVariableInstance( visitor as ISimObjectVisitor );
        }

        private void VisitVariableInstance( ISimObjectVisitor visitor )
        {
            visitor.VisitVariableInstance( this );
        }

        /// <summary>
        /// Gets the variable wrapper for the variable instance identified by an component name. 
        /// </summary>
        /// <param name="componentName"> The component name for the indexing</param>
        public IVariableData GetArrayElement( string componentName )
        {
            return this.variableState.GetArrayElement( componentName );
        }

        public bool ContainsElement( string componentName )
        {
            return this.variableState.ContainsElement( componentName );
        }

        /// <summary>
        /// Updates the SolverVariableNames variable for all the elements
        /// </summary>
        public void UpdateSolverVariableNames()
        {
            this.variableState.UpdateSolverVariableNames();
        }

        /// <summary>
        /// Add remove array elements according to fluid type.
        /// </summary>
        /// <param name="fluidTypeInstance">The fluid type selected.</param>
        public void RealizeVariableArrayElements( IFluidType fluidTypeInstance )
        {
            // CurrentFluidType is updated only when the state reports that the elements were
            // realised. Otherwise it keeps its previous value.
            if ( this.variableState.RealizeVariableArrayElements( fluidTypeInstance ) )
            {
                this.CurrentFluidType = fluidTypeInstance;
            }
        }

        /// <summary>
        /// Sets the solved status of each variable data in the internal VariableDataList.
        /// </summary>
        /// <param name="status">the SolvedStatusReason value for each variable data in the internal VariableDataList.</param>
        public void SetSolvedStatusOnAllElements( SolvedStatusReason status )
        {
            this.variableState.SetSolvedStatusOnAllElements( status );
        }

        /// <summary>
        /// Returns ISolnVariable for the variable that has the component name which matches the index name passed in.
        /// </summary>
        /// <param name="indexName">The name of the index that we are looking for the solver variable.</param>
        /// <returns>The found solver variable or null if no match found.</returns>
        public ISolnVariable SolverVariableByIndexName( string indexName )
        {
            return this.variableState.SolverVariableByIndexName( indexName );
        }

        public void UpdateMode(SimulationMode mode)
        {
            variableState.UpdateMode( mode );
        }

        /// <summary>
        /// Updates the SolvedStatus of all the variable datas in the the internal VariableDataList.
        /// </summary>
        public void UpdateSolvedStatus()
        {
            this.variableState.UpdateSolvedStatus();
        }

        /// <summary>
        /// Checks value is equal to DefaultDouble.
        /// </summary>
        /// <returns>returns true if value equals to DefaultDouble else false.</returns>
        public bool IsValueInDefault()
        {
            return variableState.IsValueInDefault();
        }

        /// <summary>
        /// Assigns the Value to DefaultDouble.
        /// </summary>
        public void SetInternalDefaultValue()
        {
            variableState.SetInternalDefaultValue();
        }

        /// <summary>
        /// Sets the default value of the variable to the variable specification.
        /// </summary>
        public void SetInternalValue()
        {
            variableState.SetInternalValue();
        }

        /// <summary>
        /// Checks value is between MinValue and MaxValue.
        /// </summary>
        /// <returns>returns true if value is between MinValue and MaxValue else false.</returns>
        public bool IsValueInRange()
        {
            // Also true whenever MinValue >= MaxValue. For example, with min 10 and max 5 any
            // value counts as in range, so only ordered limits constrain the value.
            return this.Value.IsInRange( this.MinValue, this.MaxValue ) || this.MinValue >= this.MaxValue;
        }

        /// <summary>
        /// Produces string representation of this object instance.
        /// </summary>
        /// <returns>String representation of this object instance.</returns>
        public override string ToString()
        {
            return StringUtilities.FormatWith( "{0} {1} Value:{2} Solved:{3} IsSpecified:{4} ArraySize:{5}", this.Name, this.ItemType, this.Value, this.SolvedStatus, this.IsSpecified, this.ArraySize );
        }

        public override void ProcessRename( ISimObject originator )
        {
            base.ProcessRename( originator );
            // do not process rename for the top simulation, as it will be already be handled inside the ModelVariableDictionary. this check emerged because simulation is DynamicModel and DynamicModel has already variable to manager rename
            if ( originator is ISimulation )
            {
                return;
            }

            // Reached for any originator that is not the simulation; the base rename has already
            // run in both cases.
            this.variableState.ProcessRename();
        }

        /// <summary>
        /// Returns All VariableInstance in the Connection.
        /// </summary>
        /// <returns></returns>
        public List<IVariableInstance> GetSelfAndAllConnections()
        {
            // The as-cast turns any connection that is not an IVariableInstance into a null entry
            // in the list rather than dropping it.
            return variableState.GetSelfAndAllConnections().Select(a=>a as IVariableInstance).ToList();
        }

        /// <summary>
        /// Returns the variable instance with a valid index variable.
        /// </summary>
        /// <returns></returns>
        public IVariableInstance GetVariableWithValidIndex()
        {
            // Null when the state's result is not an IVariableInstance.
            return variableState.GetVariableWithValidIndex() as IVariableInstance;
        }

        /// <summary>
        /// Called by a Model's ModelVariableDictionary before this variable is deleted, i.e. when the Variable-type child of the ModelVariableDictionary 
        /// is deleted and the ModelVariableDictionary is about to remove it from its internal Dictionary.</summary>
        public override void PreDelete()
        {
            this.variableState.PreDelete();
        }

        /// <summary>
        /// Validate varType and Get the corresponding VarType object.
        /// </summary>
        /// <returns>The Corresponding VarType object or null if it doesn't exist.</returns>
        public VariableType ValidateAndGetVarType()
        {
            var objVarType = SystemVariableTypes.GetVariableTypeObject( this.varType );
            this.varTypeStatusToolTip = objVarType != null ? string.Empty : InvalidVarTypeTooltip;
            return objVarType;
        }

        public void UpdateValue(double value, bool isSetByUser, SimulationMode simulationMode, string arrayIndexName = null, bool doNotReset = false)
        {
            // Forwards value, flag and element name to the three-argument overload.
            UpdateValue(value, isSetByUser, arrayIndexName);
        }

        public void UpdateValue( double value, bool isSetByUser, string arrayIndexName = null )
        {
            // The state writes the value, so all instances sharing it see the change.
            this.variableState.UpdateValue( value, isSetByUser, arrayIndexName );
            this.UpdateGlobalVars( isSetByUser, arrayIndexName );
        }

        public void ResetValueToDefault(SimulationMode simulationMode, string arrayIndexName = null)
        {
            variableState.ResetToDefaultValue(arrayIndexName);
        }

        /// <summary>
        /// Inverse of IVariableState.UpdateValue.  Updates THIS VariableInstance's IntervalValueDouble, etc. based on the
        /// values of the passed VariableInstance parameter as if the UpdateValue method was called on it.  This method does not
        /// affect the passed VariableInstance in any way.
        /// </summary>
        /// <param name="trackable">The VariableInstance from which we'll obtain values.</param>
        /// <param name="isSetByUser">A flag indicating whether this VariableInstance's value has been set by a user.</param>
        public void UpdateValueLocally( ITrackable trackable, bool isSetByUser )
        {
            // With global tracking switched off, this instance keeps its own values and ignores
            // the source.
            if (this.IsTrackingGlobalOff)
            {
                return;
            }

            var varInstance = (IVariableInstance)trackable;
            double value = 0;
            double targetValue = 0;
            bool targetIsSetByUser;

            // Loops over the source's size and indexes this list by the same position. This list
            // must therefore be at least as long, and each element's update is addressed by the
            // source element's component name.
            int count = varInstance.ArraySize;
            for (int i = 0; i < count; i++)
            {
                string name = varInstance.VariableDataList[i].ComponentName;
                value = varInstance.VariableDataList[i].Value;
                targetValue = this.VariableDataList[i].Value;
                // The element's target flag is computed per element from its own current flag.
                // Example: target 5.0 not user-set, incoming flag false and value 5.0 gives false;
                // value 6.0 gives true.
                targetIsSetByUser = GetIsSetByUserToUse(this.VariableDataList[i].IsSetByUser, isSetByUser, targetValue, value);

                this.variableState.UpdateValue( value, targetIsSetByUser, name );
            }
        }

        /// <summary>
        /// Inverse of IVariableState.UpdateValue.  Updates THIS VariableInstance's variable data at specified arrayIndexName based on the
        /// values of the passed VariableInstance parameter as if the UpdateValue method was called on it.  This method does not
        /// affect the passed VariableInstance in any way.
        /// </summary>
        /// <param name="trackable">The VariableInstance from which we'll obtain values.</param>
        /// <param name="isSetByUser">A flag indicating whether this VariableInstance's value has been set by a user.</param>
        /// <param name="arrayIndexName">An index name to identify the VariableData for the array</param>
        public void UpdateValueLocally( ITrackable trackable, bool isSetByUser, string arrayIndexName )
        {
            if (this.IsTrackingGlobalOff)
            {
                return;
            }

            // The source value is unboxed as double, so GetValue must return a boxed double. The
            // comparison uses this instance's scalar Value, not the named element's value.
            double value = (double)trackable.GetValue(arrayIndexName);
            double targetValue = this.Value;
            bool targetIsSetByUser = GetIsSetByUserToUse(this.IsSetByUser, isSetByUser, targetValue, value);

            this.variableState.UpdateValue(value, targetIsSetByUser, arrayIndexName);
        }

        /// <summary>
        /// Determine whether the given 'value' was set by the user to use.
        /// </summary>
        /// <param name="targetIsSetByUser">A flag indicating whether target value was set by a user.</param>
        /// <param name="isSetByUser">A flag indicating whether new value was set by a user.</param>  
        /// <param name="targetValue">The target value.</param>
        /// <param name="value">The new value.</param>
        /// <returns>true if 'value' was set by the user otherwise false.</returns>
        private static bool GetIsSetByUserToUse(bool targetIsSetByUser, bool isSetByUser, double targetValue, double value)
        {
            // Because double.Epsilon is the smallest positive double, any change in value at all
            // marks the result as user-set, even when neither flag was set.
            return  targetIsSetByUser || isSetByUser || Math.Abs(targetValue - value) > double.Epsilon; 
        }

        /// <summary>
        /// Returns the value of a gObject (global variable instance.)
        /// </summary>
        /// <returns>Ret value equals the value of the global variable instance.</returns>
        public object GetValue( string arrayIndex )
        {
            // A scalar ignores arrayIndex, while an array looks up the element by name through the
            // state's indexer.
            if (this.IsScalar)
            {
                return this.Value;
            }

            return this[arrayIndex].Value;
        }

        /// <summary>
        /// Copies all Values from the target variable. Once complete, the two variables will contain equal value.
        /// </summary>
        /// <param name="target">The target variable to copy from.</param>
        public void CopyValue( ITrackable target )
        {
            // The target must be an IVariableInstance; any other ITrackable becomes null and fails
            // on the next use. The target's own IsSetByUser flag is passed as the incoming flag.
            IVariableInstance targetInstance = target as IVariableInstance;

            if ( this.IsScalar )
            {
                // A scalar uses the single-value overload with an empty element name, while arrays
                // use the per-element loop.
                this.UpdateValueLocally(targetInstance, targetInstance.IsSetByUser, string.Empty);       
            }
            else
            {
                this.UpdateValueLocally(targetInstance, targetInstance.IsSetByUser);
            }
        }

        public void UpdateBadgeColor()
        {
        }

        public void UpdateMinValue(string minValue)
        {
            // Each update through these methods raises Revision by one after loading the text
            // value.
            VariableLoadMethods.LoadMinValue(this, minValue);

            ++this.Revision;
        }

        public void UpdateMaxValue(string maxValue)
        {
            VariableLoadMethods.LoadMaxValue(this, maxValue);

            ++this.Revision;
        }

        public void UpdateDisplayUnits(string displayUnits, bool isSetByUser, ISimulationInternal simulation)
        {
            // A user change goes through the DisplayUnits setter with its null and same-value
            // guards. Otherwise the units are reset to DefaultUnit.
            if(isSetByUser)
            {
                this.DisplayUnits = displayUnits;
            }
            else
            {
                this.unitsOfMeasure.Reset(this.DefaultUnit);
            }

            this.IsUomSetByUser = isSetByUser;
            ++this.Revision;
        }

        public void UpdateIsFavorite(Dictionary<string, bool> boolProperties)
        {
            AssertUtilities.IsNotNull( boolProperties );

            bool isFavorite;
            // The "IsFavorite" key wins and also notifies the simulation. "IsFavoriteOverridden"
            // is applied only when "IsFavorite" is absent. With neither key present nothing
            // changes, including Revision.
            if (boolProperties.TryGetValue("IsFavorite", out isFavorite))
            {
                this.IsFavorite = isFavorite;
                this.NotifyFavoriteStateChanged();
                ++this.Revision;
            }
            else if (boolProperties.TryGetValue("IsFavoriteOverridden", out isFavorite))
            {
                this.IsFavoriteOverridden = isFavorite;
                ++this.Revision;
            }

        }

        public void UpdateIsTrackingGlobalOverridden()
        {
        }

        public void NotifyFavoriteStateChanged()
        {
            (this.TopObject as SimulationBuilding.Engineering.Simulations.ISimulation)?.SimulationDynamic.ActOnVariablesFavoriteStateChanged( this, this.IsFavorite );
        }

        /// <summary>
        /// Gets the value if an index matrix.
        /// </summary>
        /// <returns></returns>
        public double GetValue(int index1, int index2)
        {
            return 0;
        }
        /// <summary>
        /// calculate if value is favorite state.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> GetIsFavorite()
        {
            // Returns both keys. Passing the result back to UpdateIsFavorite applies only the
            // "IsFavorite" entry, because that key is checked first.
            return new Dictionary<string, bool> { { "IsFavorite", this.IsFavorite }, { "IsFavoriteOverridden", this.IsFavoriteOverridden } };
        }
        /// <summary>
        /// Return the scalar values for a particular variable.
        /// </summary>
        /// <returns></returns>
        public bool GetIsScalar()
        {
            return variableState.IsScalar;
        }

        public void UpdateIsSpecifiedByUserInMode( SimulationMode simulationMode, bool value )
        {
            // The state flag is written first, so the recomputed direct-override flag reflects the
            // new specification.
            variableState.SetIsSpecifiedInMode(simulationMode, value);
            this.ToggleUserOverriddenForSpecification( simulationMode );
        }

        public void UpdateIsSpecifiedInMode( SimulationMode simulationMode, bool isSpecifiedInMode )
        {
            this.variableState.SetIsSpecifiedInMode(simulationMode, isSpecifiedInMode);
        }

        public bool TryGetArrayElementIsSpecifiedInMode( SimulationMode simulationMode, string elementName, ref bool isSpecified )
        {
            // The mode is not consulted; the element's current IsSpecified is reported. When no
            // element is returned, the ref argument keeps its incoming value.
            var arrayElement = this.GetArrayElement( elementName );
            if ( arrayElement != null )
            {
                isSpecified = arrayElement.IsSpecified;
                return true;
            }
            return false;
        }

        public void UpdateIsSpecifiedByUser( bool isFixed )
        {
            this.IsSpecified = isFixed;
            // Uses the mode reported by the state as current, since the IsSpecified setter has no
            // mode of its own.
            ToggleUserOverriddenForSpecification( this.variableState.GetCurrentSimulationMode() );
        }

        public IGlobalsContainer GetGlobalContainer()
        {
            // The top object must implement ISimulationInternal, or the cast throws
            // InvalidCastException.
            return ( ( ISimulationInternal ) this.TopObject ).GlobalsContainer;
        }
        private void UpdateGlobalVars(bool isSetByUser, string arrayIndexName = null)
        {
        }

        private void ToggleUserOverriddenForSpecification( SimulationMode simulationMode )
        {
            // The mode's int value is the slot in the three-entry direct-override array, so a mode
            // outside 0 to 2 throws there.
            int index = (int)simulationMode;
            // Clears this mode's direct flag on every instance in the connected group, then sets
            // this instance's flag from the state. Only the instance edited last can keep the
            // direct flag true within its group.
            this.ResetIsSpecifiedOverriddenDirectlyFlag( index );
            this.SetIsSpecifiedOverriddenDirectly( index, this.IsSpecifiedOverriddenInMode( simulationMode ) );
        }

        private void ResetIsSpecifiedOverriddenDirectlyFlag( int simulationMode )
        {
            // Without a connected graph nothing is cleared, but the caller still sets this
            // instance's own flag afterwards.
            if ( this.ConnectedVariableInstancesGraph == null )
            {
                return;
            }

            foreach ( var variable in this.ConnectedVariableInstancesGraph.Vertices )
            {
                variable.Value.SetIsSpecifiedOverriddenDirectly( simulationMode, false );
            }
        }

        public bool IsSpecifiedOverriddenInMode( SimulationMode simulationMode )
        {
            return this.variableState.IsSpecifiedOverriddenInMode(simulationMode);
        }

        public bool IsSpecifiedInMode( SimulationMode simulationMode )
        {
            return variableState.IsSpecifiedInMode(simulationMode);
        }

        public void ClearSpecifiedOverriddenFlag( SimulationMode simulationMode )
        {
            this.variableState.ClearSpecifiedOverriddenFlag( simulationMode );
            // Clearing the override also sets the mode's spec set to -1, the same value
            // UpdateSpecSet uses for a specification that is not overridden.
            this.variableState.SetSpecSetInMode(simulationMode, -1);
        }

        public void MergeSpecificationForConnectedVariables()
        {
            this.variableState.MergeSpecificationForConnectedVariables();
        }

        private void MergeValueForConnectedVariables( IVariableState toState )
        {
            this.variableState.MergeValueForConnectedVariables( toState );
        }

        public void MergeIsChangeRequiredForConnectedVariables()
        {
            this.variableState.MergeIsChangeRequiredForConnectedVariables();
        }

        public void UpdateRevision()
        {
            this.variableState.UpdateRevision();
        }

        #region IConnectable members

        public void Connect(IVariableInstance to)
        {
            // Without a graph there is nothing to connect.
            if ( this.variableState.ConnectedVariableInstancesGraph == null || this.variableState.ConnectedVariableInstancesGraph == null )
            {
                return;
            }

            // Merging happens only when both instances already report the same graph. Otherwise
            // the call does nothing.
            if (this.variableState.ConnectedVariableInstancesGraph.Equals(to.VariableState.ConnectedVariableInstancesGraph))
            {
                // Array expansion is aligned first, then value, specification, change-required and
                // limit merges run on this instance's state before the other states are folded
                // into it.
                MergeArrayExpansion( to );
                MergeValueForConnectedVariables( to.VariableState );
                MergeSpecificationForConnectedVariables();
                MergeIsChangeRequiredForConnectedVariables();
                MergeMinMaxForConnectedVariables();
                this.variableState.ResetSolverError();

                // Tracks states already handled, since several graph vertices can hold the same
                // state object. Their error resets and attribute merges then run only once per
                // state.
                HashSet<IVariableState> variableStates = new HashSet<IVariableState>();
                foreach ( var connectedVariable in to.VariableState.ConnectedVariableInstancesGraph.Vertices )
                {
                    IVariableInstance connectedVariableInstance = connectedVariable.Value;

                    // This instance's own state is skipped, so its errors are not reset against
                    // themselves.
                    if (this.variableState != connectedVariableInstance.VariableState && !variableStates.Contains(connectedVariableInstance.VariableState))
                    {
                        variableStates.Add(connectedVariableInstance.VariableState);

                        // No need to reset the errors if the same VariableState object exists in the graph already (coming from a prior part instance)
                        connectedVariableInstance.VariableState.ResetSolverError();
                        ResetInputRequiredAndOutOfRangeError(this.VariableState, connectedVariableInstance.VariableState);
                        MergeVariableStateForDerivativeState(this.VariableState, connectedVariableInstance.VariableState);
                    }

                    // unregister state before overruling it
                    if (connectedVariableInstance.VariableState != this.VariableState)
                    {
                        // Skipped for vertices already holding this state, so the shared state's
                        // own internal registration stays in place.
                        connectedVariableInstance.VariableState.VarInstanceInternalState.Unregister();
                    }

                    // After the loop every vertex holds this state, including ones that already
                    // did.
                    connectedVariableInstance.VariableState = this.variableState;
                    
                }

                // Revision is raised once, after all vertices share the state.
                this.UpdateRevision();
            }
        }

        private void MergeMinMaxForConnectedVariables()
        {
            this.variableState.MergeMinMaxForConnectedVariables();
        }

        // To make VarTypeAttribute to be same as derivative parameter of ODE Block
        private static void MergeVariableStateForDerivativeState( IVariableState thisVarState, IVariableState otherVarState )
        {
            // Equal attributes are left alone. Otherwise a non-None attribute on this state wins.
            // For example, this X and other Y makes the other X, while this None and other Y makes
            // this Y.
            if ( thisVarState.VarTypeAttribute != otherVarState.VarTypeAttribute )
            {
                if ( thisVarState.VarTypeAttribute != SolverVariableType.None )
                {
                    otherVarState.VarTypeAttribute = thisVarState.VarTypeAttribute;
                    return;
                }
                thisVarState.VarTypeAttribute = otherVarState.VarTypeAttribute;
            }
        }

        private void MergeArrayExpansion( IVariableInstance to )
        {
            // Only for equal dimension text and different fluid types. Whichever side has a fluid
            // type gives it to the side with none and realises that side's elements; two different
            // non-null fluid types are left as they are.
            if ( this.dimension == to.Dimension && this.CurrentFluidType != to.CurrentFluidType )
            {
                if ( this.CurrentFluidType != null && to.CurrentFluidType == null )
                {
                    to.CurrentFluidType = this.CurrentFluidType;
                    to.RealizeVariableArrayElements( this.CurrentFluidType );
                }
                else if ( this.CurrentFluidType == null && to.CurrentFluidType != null )
                {
                    this.CurrentFluidType = to.CurrentFluidType;
                    this.RealizeVariableArrayElements(to.CurrentFluidType);
                }
            }
        }

        /// <summary>
        /// ResetInputError/: SimCentralFramework throws the input error repeatedly so on button press.
        /// </summary>
        /// <param name="fromvariableState">varfromState.</param>
        /// <param name="tovariableState">vartoState.</param>
        private static void ResetInputRequiredAndOutOfRangeError( IVariableState fromvariableState, IVariableState tovariableState )
        {
            // Input errors are reset on both states only when exactly one has one. If both carry
            // the error, it is kept.
            if (fromvariableState.ErrorState.HasInputError != tovariableState.ErrorState.HasInputError)
            {
                fromvariableState.ResetInputError();
                tovariableState.ResetInputError();                
            }

            if (fromvariableState.ErrorState.HasInputOutOfRangeError != tovariableState.ErrorState.HasInputOutOfRangeError)
            {
                fromvariableState.ResetInputOutOfRangeError();                
                tovariableState.ResetInputOutOfRangeError();                
            }
        }

        public void Disconnect( IVariableInstance toVar, bool mergeDeclaration )
        {
            // The graph performs the split; mergeDeclaration is passed through to it unchanged.
            this.variableState.ConnectedVariableInstancesGraph.DisconnectVariables( this, toVar, mergeDeclaration );
        }

        public IVariableState GetNewVariableState(bool reuseSolverName = false)
        {
            // The local name hides the field. The new state is built from this instance and
            // returned without being assigned to it, so this instance keeps its current state.
            VariableState variableState = new VariableState( this );
            variableState.InitializeFromCopy( this, true, reuseSolverName );
            return variableState;
        }
        #endregion

        public void UpdateMergedDeclaration()
        {
            // Default value is merged first, then specification, limits from the variable type,
            // and change-required, all through this instance's state.
            this.MergeDefaultValueForConnectedVariables();
            this.MergeSpecificationForConnectedVariables();
            this.variableState.MergeMinMaxForConnectedVariablesFromVariableType();
            this.MergeIsChangeRequiredForConnectedVariables();
        }

        /// <summary>
        /// Merges the DefaultValue property of each connected variable with the DefaultValue found from the
        /// declaration specific to the current simulation mode.
        /// </summary>
        public void MergeDefaultValueForConnectedVariables()
        {
            // With no graph, no defaults are merged.
            if (this.variableState.ConnectedVariableInstancesGraph == null)
            {
                return;
            }

            // One default is computed for the group and written into each instance's own field,
            // since defaultDouble is not part of the shared state.
            var defaultVal = ModelBase.GetConnectedVariableDefault(this);
            foreach (var variable in this.variableState.ConnectedVariableInstancesGraph.Vertices)
            {
                variable.Value.DefaultValue = defaultVal;
            }
        }

        public void ValidateInputError()
        {
            // Each element validates itself. A missing state or a null list skips validation.
            if ( this.variableState != null && this.VariableDataList != null )
            {
                foreach ( var variableData in this.VariableDataList )
                {
                    variableData.ValidateInputError();
                }
            }
        }

        public void ValidateInputOutOfRangeError()
        {
            if ( this.variableState != null && this.VariableDataList != null )
            {
                foreach ( var variableData in this.VariableDataList )
                {
                    variableData.CheckValueRange();
                }
            }
        }

        public bool IsValidFlattenName(string expectedName)
        {
            bool isNameValid;

            // For connected variables, a case-insensitive match on any member's flattened name
            // counts, so one group answers to several names.
            if ( this.HasConnectedVariables )
            {
                isNameValid = false;
                foreach ( var connectedVar in this.ConnectedVariableInstancesGraph.Vertices )
                {
                    if ( connectedVar.Value.FlattenName().Equals( expectedName, StringComparison.OrdinalIgnoreCase ) )
                    {
                        isNameValid = true;
                        break;
                    }
                }
            }
            else
            {
                isNameValid = this.FlattenName().Equals( expectedName, StringComparison.OrdinalIgnoreCase );
            }

            return isNameValid;
        }

        public bool HasInputError()
        {
            // Element input errors count only when the declaration requires a change. Without a
            // declaration, or with the flag off, the result is false even if elements carry input
            // errors.
            if ( this.declaration != null && this.declaration.IsChangeRequired )
            {
                return this.VariableDataList.Any( vd => vd.ErrorState.HasInputError );
            }
            return false;
        }

        public bool IsSpecifiedOverriddenForScalarAndArray()
        {
            return this.IsSpecifiedOverriddenForScalarAndArray( this.variableState.GetCurrentSimulationMode() );
        }

        public bool IsSpecifiedOverriddenForScalarAndArray( SimulationMode currentSimulationMode )
        {
            // A scalar reports this instance's own direct flag for the mode. An array reports the
            // state's overridden flag, which is shared with connected instances.
            if ( IsScalar )
            {
                return this.IsSpecifiedOverriddenDirectly[ (int)currentSimulationMode ];
            }
            else 
            {
                return this.IsSpecifiedOverridden;
            }
        }

        /// <summary>
        /// Both parameterless forms below take the mode from the state rather than from the
        /// simulation.
        /// </summary>
        public VariableSpecificationLockOptions GetSpecificationLockInCurrentMode() => this.GetSpecificationLockInCurrentMode(this.variableState.GetCurrentSimulationMode());

        /// <summary>
        /// How the variable's type locks its specification in the given mode.
        /// </summary>
        public VariableSpecificationLockOptions GetSpecificationLockInCurrentMode(SimulationMode simulationMode)
        {
            // No declaration means no lock. A mode other than the three named ones also gives
            // None.
            if (this.Declaration == null)
            {
                return VariableSpecificationLockOptions.None;
            }

            switch (simulationMode)
            {
                case SimulationMode.Process:
                    return this.Declaration.ProcessSpecificationLocked;
                case SimulationMode.FluidFlow:
                    return this.Declaration.FluidFlowSpecificationLocked;
                case SimulationMode.Dynamics:
                    return this.Declaration.DynamicsSpecificationLocked;
                default: return VariableSpecificationLockOptions.None;
            }
        }

        /// <summary>
        /// Gives whether the variable is sheet variable or no
        /// </summary>
        /// <returns></returns>
        public bool IsFlowSheetVariable()
        {
            // Owner and its owner must both be non-null; the flag is true when the owner's owner
            // has item type string "Simulation".
            return (Owner.Owner.ItemTypeString == "Simulation");
        }

        public bool GetSpecificationFromTypeInCurrentMode() => this.GetSpecificationFromTypeInCurrentMode(this.variableState.GetCurrentSimulationMode());

        /// <summary>
        /// Whether the variable's type specifies it in the given mode.
        /// </summary>
        public bool GetSpecificationFromTypeInCurrentMode(SimulationMode simulationMode)
        {
            if (this.Declaration == null)
            {
                return false;
            }

            switch (simulationMode)
            {
                case SimulationMode.Process:
                    return this.Declaration.Process;
                case SimulationMode.FluidFlow:
                    return this.Declaration.FluidFlow;
                case SimulationMode.Dynamics:
                    return this.Declaration.Dynamics;
                default: return false;
            }
        }

        public void CopyValueFrom(IVariableInstance varInstance)
        {
            // A scalar copies only when the source is not tracking its default. A scalar whose
            // source is tracking default falls through to the element-wise branch below.
            if (this.IsScalar && !varInstance.VarData.IsTrackingDefault)
            {
                this.VarData.SolverSetValue(varInstance.Value);
                
            }
            else
            {
                // Elements are copied by component name only when sizes match and neither side is
                // an empty array. Names missing from the source, and source elements tracking
                // their default, are skipped.
                if (this.ArraySize == varInstance.ArraySize && !IsArrayVariableWithNoElements && !varInstance.IsArrayVariableWithNoElements)
                {
                    foreach (var an in this.VariableDataList)
                    {
                        if (varInstance.ContainsElement(an.ComponentName))
                        {
                            if (!varInstance[an.ComponentName].IsTrackingDefault)
                            {
                                an.SolverSetValue(varInstance[an.ComponentName].Value);
                            }
                        }
                    }
                }
            }
        }

        public void UpdateSpecificationForReplacingVariable( IVariableInstance replacedVar )
        {
            // Copies all three direct-override flags from the replaced variable. The current
            // mode's flag is then recomputed by UpdateIsSpecifiedByUserInMode below.
            IReadOnlyList<bool> specifiedOverriddenDirectly = replacedVar.IsSpecifiedOverriddenDirectly;
            this.SetIsSpecifiedOverriddenDirectly( (int)SimulationMode.Process, specifiedOverriddenDirectly[(int)SimulationMode.Process]);
            this.SetIsSpecifiedOverriddenDirectly( (int)SimulationMode.FluidFlow, specifiedOverriddenDirectly[(int)SimulationMode.FluidFlow]);
            this.SetIsSpecifiedOverriddenDirectly( (int)SimulationMode.Dynamics, specifiedOverriddenDirectly[(int)SimulationMode.Dynamics]);

            // Requires a top object that is an ISimulation and a non-null declaration.
            ISimulation simulation = (ISimulation)this.TopObject;
            bool declarationValue = false;
            if ( simulation.CurrentSimulationMode == SimulationMode.Process )
            {
                declarationValue = this.Declaration.Process;
            }
            else if ( simulation.CurrentSimulationMode == SimulationMode.FluidFlow )
            {
                declarationValue = this.Declaration.FluidFlow;
            }
            else if ( simulation.CurrentSimulationMode == SimulationMode.Dynamics)
            {
                declarationValue = this.Declaration.Dynamics;
            }

            // Specified = override XOR declaration default. For example, a declaration that
            // specifies the variable in Process with an override of true gives false, the opposite
            // of the type's setting.
            this.UpdateIsSpecifiedByUserInMode( simulation.CurrentSimulationMode, specifiedOverriddenDirectly[ ( int )simulation.CurrentSimulationMode ] ^ declarationValue );

            // Spec sets are copied for every value of the SimulationMode enum, not only the
            // current mode.
            foreach (SimulationMode mode in Enum.GetValues(typeof(SimulationMode)))
            {
                this.SetSpecSetInMode(mode, replacedVar.GetSpecSetInMode(mode));
            }
        }
        public bool TryGetArrayElementValue(string componentName, out object value)
        {
            var arrayElement = this.GetArrayElement(componentName);
            // A missing element reports false with a null value. The ref overload below leaves its
            // argument unchanged instead.
            if(arrayElement == null)
            {
                value = null;
                return false;
            }

            value = arrayElement.Value;
            return true;
        }

        public bool GetElementIsSetByUser(string componentName)
        {
            var arrayElement = this.GetArrayElement(componentName);
            return arrayElement != null && arrayElement.IsSetByUser;
        }

        public bool TryGetArrayElementValue(string componentName, ref double value)
        {
            var arrayElement = this.GetArrayElement(componentName);
            if (arrayElement == null)
            {
                return false;
            }

            value = arrayElement.Value;
            return true;
        }

        public double GetArrayElementValue(string componentName)
        {
            var arrayElement = this.GetArrayElement(componentName);
            if(arrayElement != null)
            {
                return arrayElement.Value;
            }

            // Thrown when the name lookup returns null. The index overload below already throws
            // IndexOutOfRangeException inside GetArrayElement for an index outside 0 to ArraySize
            // - 1.
            throw new ArgumentOutOfRangeException();
        }

        public double GetArrayElementValue(int varIndex)
        {
            var arrayElement = this.GetArrayElement(varIndex);

            if (arrayElement != null)
            {
                return arrayElement.Value;
            }

            throw new ArgumentOutOfRangeException();
        }

        public bool Specified
        {
            get
            {
                return IsSpecified;
            }
        }

        public bool CheckDimensionsForVectors(ITrackable vector)
        {
            IVariableInstance trackableVariable = vector as IVariableInstance;
            // Anything that is not an IVariableInstance never matches.
            if (trackableVariable == null)
            {
                return false;
            }

            if ((this.IsScalar && vector.IsScalar))
            {
                return true;
            }

            // Two composition vectors match when they reference the same fluid-type object,
            // without comparing elements.
            if (trackableVariable.VariableVectorType == ArraySupportVectorType.CompositionVector &&
               this.VariableVectorType == ArraySupportVectorType.CompositionVector &&
               ReferenceEquals(trackableVariable.CurrentFluidType, this.CurrentFluidType))
            {
                return true;
            }

            int count = this.ArraySize;
            int many = trackableVariable.ArraySize;

            // Two variant vectors need only equal sizes. Every other pairing needs equal sizes and
            // component names that are equal ordinally at each position; for example, [A,B]
            // against [B,A] fails.
            if (trackableVariable.VariableVectorType == ArraySupportVectorType.VariantVector &&
                        this.VariableVectorType == ArraySupportVectorType.VariantVector )
            {
                return count == many;
            }
            else if ( count == many )
            {
                for ( int index = 0; index < count; index++ )
                {
                    if ( !this[index].ComponentName.Equals( trackableVariable[index].ComponentName, StringComparison.Ordinal ) )
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }

        }

        public int GetSpecSetInMode(SimulationMode simulationMode)
        {
            return variableState.GetSpecSetInMode(simulationMode);
        }

        public void SetSpecSetInMode(SimulationMode simulationMode, int value)
        {
            variableState.SetSpecSetInMode(simulationMode, value);
        }

        public List<string> GetIndexNames()
        {
            // Selects names from the current fluid type by the internal state's component set,
            // which requires CurrentFluidType to be non-null. Solids, charged components, Henry's
            // solutes, and the remaining fluids each get a filter, while HenrysSolutes and any
            // other set return every name.
            switch (this.variableState.VarInstanceInternalState.ComponentSet)
            {
                case ComponentSetType.HenrysSolutes:
                    return this.CurrentFluidType.FluidComponentDictionary.Names.ToList();

                case ComponentSetType.Solids:
                    return this.CurrentFluidType.FluidComponentDictionary.Where(a => a.Solid).Select(a => a.Name).ToList();
                case ComponentSetType.Ions:
                    return this.CurrentFluidType.FluidComponentDictionary.Where(a => a.Charge.HasValue).Select(a => a.Name).ToList();
                case ComponentSetType.Solutes:
                    return this.CurrentFluidType.FluidComponentDictionary.Where(a => a.HenrysSolute).Select(a => a.Name).ToList();
                case ComponentSetType.Fluids:
                    return this.CurrentFluidType.FluidComponentDictionary.Where(a => !a.Solid && !a.Charge.HasValue && !a.HenrysSolute).Select(a => a.Name).ToList();
                default:
                    return this.CurrentFluidType.FluidComponentDictionary.Names.ToList();
            }
        }

        public List<string> GetOrderedIndexNames()
        {
            var componentsSetType = this.VariableState.VarInstanceInternalState.ComponentSet;
            // Same set selection as above, but the order comes from FluidComponentsHelper.
            return FluidComponentsHelper.GetOrderedFluidComponentNames(this.CurrentFluidType, componentsSetType).Select(a => a.Name).ToList();
        }

        public List<string> GetIndexNames(string dimension, List<string> indexNames)
        {
            var componentsSetType = VariableInstanceCompList.GetComponentsSetType( dimension );
            var stateComponentSet = this.VariableState.VarInstanceInternalState.ComponentSet;
            // When the dimension's component set matches the state's, the same list object is
            // returned unchanged.
            if (stateComponentSet == componentsSetType)
            {
                return indexNames;
            }

            var sequenceByComponentsType = FluidComponentsHelper.GetOrderedFluidComponentNames(this.CurrentFluidType, componentsSetType).Select( a => a.Name ).ToList();

            // Intersect keeps the order of indexNames, removes duplicates, and drops any name that
            // is not in the dimension's component set.
            return indexNames.Intersect(sequenceByComponentsType).ToList();
        }

        #endregion

        #region Comparision operator

        public bool TestEqual(string expression, string obj)
        {
            // obj is first treated as the name of a scalar variable in the owning model, whose
            // value is compared. Failing that, the comparison falls back to variable types. The
            // owner must be a ModelBase.
            if (this.TryGetValidVariableForValueComparison(obj, out IVariableInstance anotherVarInstance))
            {
                // Comparing with double.Epsilon makes this practically an exact equality test.
                return Math.Abs(Value - anotherVarInstance.Value) <= double.Epsilon;
            }

            return EvaluateVarTypeComparison(expression, obj);
        }

        public bool TestEqual(string expression, double obj)
        {
            return Math.Abs(Value - obj) <= double.Epsilon;
        }

        public bool TestEqual(string expression, int obj)
        {
            return Math.Abs(Value - obj) <= double.Epsilon;
        }

        public bool TestEqual(string expression, bool obj)
        {
            bool isSpecified;
            // The expression's last dot-separated part picks the predicate. Example: "X.Specified"
            // with true tests IsSpecified == true, while "X.Calculated" with true tests
            // IsSpecified == false.
            return TryGetSpecifiedFlagInputValue(expression, obj, out isSpecified) && this.IsSpecified == isSpecified;
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            // For these string comparisons, a name that does not resolve to a scalar variable
            // always gives false. There is no variable-type fallback here.
            return TryGetValidVariableForValueComparison(obj, out IVariableInstance anotherVarInstance) && Value > anotherVarInstance.Value;
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            return Value > obj;
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            return Value > obj;
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            return TryGetValidVariableForValueComparison(obj, out IVariableInstance anotherVarInstance) && Value >= anotherVarInstance.Value;
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            return Value >= obj;
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return Value >= obj;
        }

        public bool TestLessThan(string expression, string obj)
        {
            return TryGetValidVariableForValueComparison(obj, out IVariableInstance anotherVarInstance) && Value < anotherVarInstance.Value;
        }

        public bool TestLessThan(string expression, double obj)
        {
            return Value < obj;
        }

        public bool TestLessThan(string expression, int obj)
        {
            return Value < obj;
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            return TryGetValidVariableForValueComparison(obj, out IVariableInstance anotherVarInstance) && Value <= anotherVarInstance.Value;
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            return Value <= obj;
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return Value <= obj;
        }

        public bool TestNotEqual(string expression, string obj)
        {
            if (this.TryGetValidVariableForValueComparison(obj, out IVariableInstance anotherVarInstance))
            {
                return Math.Abs(Value - anotherVarInstance.Value) > double.Epsilon;
            }

            // Negates the variable-type comparison, so an unresolvable type also counts as not
            // equal.
            return !this.EvaluateVarTypeComparison(expression, obj);
        }

        public bool TestNotEqual(string expression, double obj)
        {
            return Math.Abs(Value - obj) > double.Epsilon;
        }

        public bool TestNotEqual(string expression, int obj)
        {
            return Math.Abs(Value - obj) > double.Epsilon;
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            bool isSpecified;
            return TryGetSpecifiedFlagInputValue(expression, obj, out isSpecified) && !(this.IsSpecified == isSpecified);
        }

        public bool TestBoolean(string expression)
        {
            bool isSpecified;
            // "X.Specified" is true when the variable is specified and "X.Calculated" when it is
            // not. An expression without a dot, or with neither word, gives false.
            return TryCheckSpecification(expression, out isSpecified) && this.IsSpecified == isSpecified;
        }

        private static bool TryGetSpecifiedFlagInputValue(string expression, bool obj, out bool isSpecified)
        {
            bool specificationCheckRequired;
            bool isSuccess = TryCheckSpecification(expression, out specificationCheckRequired);

            // Inverts obj for a "calculated" predicate, so for example "Calculated" compared with
            // true means the variable must not be specified.
            isSpecified = specificationCheckRequired ? obj : !obj;

            return isSuccess;
        }

        private static bool TryCheckSpecification(string expression, out bool specifiedStringPresentInExpression)
        {
            return CheckPredicate(expression.Split('.'), "specified", "calculated", out specifiedStringPresentInExpression);
        }

        private static bool CheckPredicate(string[] subExpressions, string expr1, string expr2, out bool specifiedStringPresentInExpression)
        {
            // Only the last dot-separated segment is inspected, with a case-insensitive substring
            // test. At least two segments are required, so "Specified" on its own fails.
            var predicateSubExpressionIndex = subExpressions.Length - 1;
            bool predicateIsExpr1 = subExpressions[predicateSubExpressionIndex].Contains(expr1, StringComparison.OrdinalIgnoreCase);
            bool predicateIsExpr2 = subExpressions[predicateSubExpressionIndex].Contains(expr2, StringComparison.OrdinalIgnoreCase);
            // "specified" is tested first, so a segment containing both words is treated as
            // "specified".
            specifiedStringPresentInExpression = predicateSubExpressionIndex > 0 && predicateIsExpr1;

            return predicateSubExpressionIndex > 0 && (predicateIsExpr1 || predicateIsExpr2);
        }

        private bool TryGetValidVariableForValueComparison( string anotherVariableName, out IVariableInstance anotherVarInstance )
        {
            // The owner must be a ModelBase for the cast. A name that resolves to an array
            // variable counts as not found.
            if ( ( ( ModelBase )this.Owner ).TryGetVariable( anotherVariableName, out anotherVarInstance ) && anotherVarInstance.IsScalar )
            {
                return true;
            }
            return false;
        }

        private bool EvaluateVarTypeComparison(string expression, string value)
        {
            string varTypeDisplayName;
            string parameterVarTypeDisplayName;

            // Both sides must resolve, and the resulting names are then compared
            // case-insensitively.
            return this.TryGetValidVarType(expression, out varTypeDisplayName) &&
                   this.TryGetValidVarType( value, out parameterVarTypeDisplayName ) &&
                   varTypeDisplayName.Equals(parameterVarTypeDisplayName, StringComparison.OrdinalIgnoreCase);
        }

        private bool TryGetValidVarType(string value, out string valueVarType)
        {
            valueVarType = string.Empty;
            var subStrings = value.Split('.');
            // A single segment is taken literally as a type name. For two segments "Name.VarType",
            // the named variable's type display name is used, and that type must be known for the
            // lookup to succeed; other forms fail.
            if (subStrings.Length == 1)
            {
                valueVarType = subStrings[0];
                return true;
            }
            else if (subStrings.Length == 2 && ((ModelBase)this.Owner).TryGetVariable(subStrings[0], out IVariableInstance anotherVarInstance))
            {
                if (subStrings[1].Equals("VarType", StringComparison.OrdinalIgnoreCase))
                {
                    valueVarType = SystemVariableTypes.GetVariableTypeObject(anotherVarInstance.VarType).DisplayName;
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region IOptimizerIntendedOperations
        public bool IsVariableAvailable(string elementName)
        {
            // The variable must still be present in the owner's dictionary under its own name. An
            // empty element name then suffices; otherwise the element must exist.
            if (!(((ModelBase)this.Owner).VariableDictionary.TryGetSimObject(this.Name, out IVariableInstance variable)))
            {
                return false;
            }

            // Element availability is delegated to the state.
            return (string.IsNullOrEmpty(elementName) || this.IsElementAvailable(elementName));
        }

        public void ChangeVariable( string elementName )
        {
            (this.TopObject as Simulations.ISimulation)?.UpdateSimulationSolutionForChangeVariable(this, elementName);
        }

        #endregion

        #region IVariableInstance members

        public IErrorReport ErrorReport { get; }

        public bool MinUseTheValue
        {
            get
            {
                return variableState.MinUseTheValue;
            }
        }

        public bool MaxUseTheValue
        {
            get
            {
                return variableState.MaxUseTheValue;
            }
        }

        public double MinDefault
        {
            get
            {
                return variableState.MinDefault;
            }
        }

        public double MaxDefault
        {
            get
            {
                return variableState.MaxDefault;
            }
        }

        public void UpdateIsSpecifiedByUserInMode(SimulationMode simulationMode, bool value, string arrayIndexName = null)
        {
            // Behaves like the two-argument overload; the element name is not consulted.
            this.variableState.SetIsSpecifiedInMode(simulationMode, value);
            this.ToggleUserOverriddenForSpecification(simulationMode);
        }

        public void UpdateIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode, string arrayIndexName = null, ISimulationInternal sim = null)
        {
            // A named element gets the flag directly, and the mode flag is then written to the
            // state in every case.
            if (arrayIndexName != null)
            {
                this.GetArrayElement(arrayIndexName).IsSpecified = isSpecifiedInMode;
            }

            this.variableState.SetIsSpecifiedInMode(simulationMode, isSpecifiedInMode);
        }

        public ISimulationInternal GetSimulation()
        {
            return (ISimulationInternal)this.TopObject;
        }

        #endregion

        #region IVariableInstance helpers (for description, see those interface definitions)
        /// <summary>
        /// These explicit interface members forward to the inherited base methods of the same
        /// names.
        /// </summary>
        void IVariableInstance.SetNeedsSolveAnalyzeForTopObject( bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired )
        {
            this.SetNeedsSolveAnalyzeForTopObject( solveRequired, analyzeRequired, validateFlowsheetEquationsRequired );
        }

        T IVariableInstance.GetDescendent<T>( string path )
        {
            return this.GetDescendent<T>( path );
        }

        void IVariableInstance.ClearPrimaryKeyCache()
        {
            this.ClearPrimaryKeyCache();
        }

        void IVariableInstance.AddErrorMessage( string message )
        {
            this.AddErrorMessage( message );
        }

        bool IVariableInstance.StopIntegratingTopObject()
        {
            return this.StopIntegratingTopObject();
        }

        string IVariableInstance.ErrorHistory => this.ErrorHistory;

        #endregion
    }

}
