/*
 * Declares a model's variable, scalar or array, whose individual values are IVariableData objects
 * reached by integer index, by element name, through the indexers or through the list properties.
 * The value, limits, specification and solved status appear here and also on the IVariableState
 * returned by VariableState, which GetNewVariableState can replace with one for this variable
 * alone. Connected variables are linked through Connect and Disconnect and reached through
 * ConnectedVariableInstancesGraph. Specification is queried and updated per SimulationMode, and
 * many members also take an element name to target one array element.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using Ixvoto.Utilities.Errors;
using Ixvoto.Math;
using Ixvoto.Math.Graph;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// A variable of a model instance of a simulation (scalar or array), with its value, units, specification and solved state; <c>VariableInstance</c> implements it.
    /// </summary>
    public interface IVariableInstance : ISimObject, IValueContainerInstance, ITrackable, IGroupable, ISolnVariableSlim
    {
        string FluidTypeError { get; }

        string DimensionError { get; }

        /// <summary>
        /// ArraySize, IsScalar and IsArrayVariableWithNoElements together describe the shape; an
        /// array variable with zero elements is a case of its own that callers test separately from
        /// a scalar.
        /// </summary>
        int ArraySize { get; }

        /// <summary>
        /// getOrderedComponentName defaults to false, so callers get the plain component name
        /// unless they ask for the ordered one.
        /// </summary>
        string GetElementComponentName(int index, bool getOrderedComponentName = false);

        /// <summary>
        /// Elements are reachable by integer index here and by component name in the overload and
        /// indexers further down; the two lookups must refer to the same elements.
        /// </summary>
        IVariableData GetArrayElement(int index);

        bool IsScalar { get; }

        bool IsCompositional { get; }

        ArraySupportVectorType VariableVectorType { get; }

        string Dimension { get; set; }

        bool Fixable { get; }

        bool Freeable { get; }

        IErrorState ErrorState { get; }

        /// <summary>The state shared with the connected variables (the older variable classes keep it in VariableState).</summary>
        SimCentral.Server.SimulationBuilding.Engineering.Variables.IVariableState VariableState { get; set; }

        /// <summary>A fresh state for this variable alone (taken when it is disconnected from the others).</summary>
        SimCentral.Server.SimulationBuilding.Engineering.Variables.IVariableState GetNewVariableState(bool reuseSolverName = false);

        bool IsFixedIndeterministic { get; }

        string TooltipValueOutOfRange { get; }

        double DefaultDouble { get; set; }

        string FluidTypeLinkVariable { get; }

        string FluidTypeLinkVariableMin { get; }

        string FluidTypeLinkVariableMax { get; }

        bool HasAnyFluidTypeLinkVariable { get; }

        bool HasFluidTypeLinkMinInConnectedGroup { get; }

        bool HasFluidTypeLinkMaxInConnectedGroup { get; }

        bool IsFavorite { get; set; }

        bool IsFavoriteOverridden { get; }

        bool IsTrackingGlobal { get; set; }

        bool IsTrackingGlobalOff { get; set; }

        bool IsGlobal { get; }

        bool IsInvariant { get; set; }

        bool IsSpecified { get; set; }

        bool IsSpecifiedOverridden { get; }

        /// <summary>
        /// The list is read-only to callers; a single entry is changed only through
        /// SetIsSpecifiedOverriddenDirectly with its index.
        /// </summary>
        IReadOnlyList<bool> IsSpecifiedOverriddenDirectly { get; }

        void SetIsSpecifiedOverriddenDirectly(int index, bool value);

        double DefaultValue { get; set; }

        /// <summary>
        /// Units are split across several members: DisplayUnits is what is shown and is settable,
        /// InternalUnit is read-only, and UpdateDisplayUnits also takes the set-by-user flag and
        /// the simulation.
        /// </summary>
        ISwitchableValue<string> UnitsOfMeasure { get; }

        string DisplayUnits { get; set; }

        string InternalUnit { get; }

        List<IVariableData> GetVariableDataCollection { get; }

        bool IsChangeRequired { get; set; }

        bool IsSetByUser { get; set; }

        SolvedStatusReason SolvedStatus { get; set; }

        double MaxValue { get; set; }

        double MinValue { get; set; }

        string Precision { get; set; }

        bool UsingValue { get; set; }

        bool IsTrackingDefault { get; set; }

        bool SkipTrackDefault { get; set; }

        double Value { get; set; }

        List<IVariableData> VariableDataList { get; }

        IVariableData VarData { get; }

        string VarType { get; set; }

        string ToolTip { get; }

        bool VarTypeError { get; }

        string VarTypeStatusToolTip { get; set; }

        string InvalidMinMaxTooltip { get; set; }

        bool IsSpecificationWrong { get; }

        bool IsMinMaxInvalid { get; }

        SolverVariableType VarTypeAttribute { get; set; }

        string CompListParameterName { get; }

        IFluidType CurrentFluidType { get; set; }

        ISolnVariable SolverVariable { get; }

        bool IsValidDimension { get; }

        IVariable Declaration { get; set; }

        string DefaultUnit { get; set; }

        bool IsUomSetByUser { get; set; }

        bool HasConnectedVariables { get; }

        /// <summary>
        /// Read-only here, while IVariableState exposes the same graph with a setter, so the graph
        /// can be replaced only through the state.
        /// </summary>
        IConnectedVariablesGraph ConnectedVariableInstancesGraph { get; }

        bool IsArrayVariableWithNoElements { get; }

        string Group { get; set; }

        bool IsElementAvailable( string elementName );

        IVariableData GetArrayElement( string componentName );

        bool ContainsElement( string componentName );

        void RealizeVariableArrayElements( IFluidType fluidTypeInstance );

        void SetSolvedStatusOnAllElements( SolvedStatusReason status );

        void UpdateMode(SimulationMode mode);

        void UpdateSolvedStatus();

        void SetInternalDefaultValue();

        void SetInternalValue();

        bool IsValueInRange();

        /// <summary>
        /// arrayIndexName selects one element by name and defaults to null; this overload also
        /// takes the mode and doNotReset, while the shorter one below takes neither.
        /// </summary>
        void UpdateValue(double value, bool isSetByUser, SimulationMode simulationMode, string arrayIndexName = null, bool doNotReset = false);

        void UpdateValue( double value, bool isSetByUser, string arrayIndexName = null );

        void ResetValueToDefault(SimulationMode simulationMode, string arrayIndexName = null);

        object GetValue( string arrayIndex );

        void UpdateMinValue(string minValue);

        void UpdateMaxValue(string maxValue);

        void UpdateDisplayUnits(string displayUnits, bool isSetByUser, ISimulationInternal simulation);

        void UpdateIsFavorite(Dictionary<string, bool> boolProperties);

        void NotifyFavoriteStateChanged();

        double GetValue(int index1, int index2);

        Dictionary<string, bool> GetIsFavorite();

        /// <summary>
        /// Overloaded further down with an optional element name; a call with exactly these two
        /// arguments binds here, because C# prefers the candidate that needs no omitted optional
        /// parameters.
        /// </summary>
        void UpdateIsSpecifiedByUserInMode( SimulationMode simulationMode, bool value );

        /// <summary>
        /// The same overload rule applies as for UpdateIsSpecifiedByUserInMode: a two-argument call
        /// binds here, not to the version with the optional element name and simulation.
        /// </summary>
        void UpdateIsSpecifiedInMode( SimulationMode simulationMode, bool isSpecifiedInMode );

        /// <summary>
        /// isSpecified is passed by ref, so the caller must assign it before the call, and it keeps
        /// that value unless the method writes to it.
        /// </summary>
        bool TryGetArrayElementIsSpecifiedInMode( SimulationMode simulationMode, string elementName, ref bool isSpecified );

        bool IsSpecifiedOverriddenInMode( SimulationMode simulationMode );

        bool IsSpecifiedInMode( SimulationMode simulationMode );

        void ClearSpecifiedOverriddenFlag( SimulationMode simulationMode );

        void UpdateRevision();

        void Connect(IVariableInstance to);

        /// <summary>
        /// Disconnect takes a mergeDeclaration flag that Connect lacks; UpdateMergedDeclaration can
        /// also be called on its own.
        /// </summary>
        void Disconnect( IVariableInstance toVar, bool mergeDeclaration );

        void UpdateMergedDeclaration();

        void MergeDefaultValueForConnectedVariables();

        void ValidateInputOutOfRangeError();

        bool HasInputError();

        bool IsSpecifiedOverriddenForScalarAndArray();

        bool IsSpecifiedOverriddenForScalarAndArray( SimulationMode currentSimulationMode );

        bool IsFlowSheetVariable();

        bool GetSpecificationFromTypeInCurrentMode();

        void CopyValueFrom(IVariableInstance varInstance);

        void UpdateSpecificationForReplacingVariable( IVariableInstance replacedVar );

        /// <summary>
        /// One overload hands the value out boxed through out, which must be assigned; the ref
        /// double overload below may leave the caller's variable untouched.
        /// </summary>
        bool TryGetArrayElementValue(string componentName, out object value);

        bool TryGetArrayElementValue(string componentName, ref double value);

        double GetArrayElementValue(string componentName);

        /// <summary>
        /// The element can be chosen by name or by integer index, matching the two GetArrayElement
        /// lookups.
        /// </summary>
        double GetArrayElementValue(int varIndex);

        int GetSpecSetInMode(SimulationMode simulationMode);

        void SetSpecSetInMode(SimulationMode simulationMode, int value);

        bool IsVariableAvailable(string elementName);

        void ChangeVariable( string elementName );

        bool MinUseTheValue { get; }

        bool MaxUseTheValue { get; }

        void UpdateIsSpecifiedByUserInMode(SimulationMode simulationMode, bool value, string arrayIndexName = null);

        void UpdateIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode, string arrayIndexName = null, ISimulationInternal sim = null);

        ISimulationInternal GetSimulation();

        /// <summary>
        /// The variable's type among the simulation's variable types (validated against them).
        /// </summary>
        VariableType ValidateAndGetVarType();

        // The sim object helpers a variable instance offers beside ISimObject (VariableInstance and
        // SystemVariableInstance implement them explicitly).
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired = true, bool analyzeRequired = true, bool validateFlowsheetEquationsRequired = true);

        T GetDescendent<T>(string path) where T : class, ISimObject;

        void ClearPrimaryKeyCache();

        void AddErrorMessage(string message);

        bool StopIntegratingTopObject();

        string ErrorHistory { get; }

        IVariableData this[int index] { get; }

        IVariableData this[string elementName] { get; }

        bool IsInvariantInternal { get; }

        void ValidateInputError();

        VariableSpecificationLockOptions GetSpecificationLockInCurrentMode();

        VariableSpecificationLockOptions GetSpecificationLockInCurrentMode(SimulationMode simulationMode);

        bool GetSpecificationFromTypeInCurrentMode(SimulationMode simulationMode);

        bool GetIsFixedIndeterministic(SimulationMode simulationMode);

        /// <summary>
        /// These three per-element queries take the element's name, so they work for array elements
        /// without an index lookup first.
        /// </summary>
        SolvedStatusReason GetSolvedStatus(string elementName);

        bool GetIsSpecificationWrong(string elementName);

        IReadOnlyList<ErrorInfo<ModelErrorType>> GetVariableErrors(string elementName);
    }
}
