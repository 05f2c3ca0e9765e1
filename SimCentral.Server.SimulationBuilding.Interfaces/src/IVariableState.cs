/*
 * Declares the state a variable instance can share with its connected variables: value, limits
 * with their defaults and use-the-value flags, per-mode specification and spec sets, solved
 * status, errors and the element list. It points back to one owner through VariableStateOwner and
 * holds the instance's own array shape through VarInstanceInternalState. Merge members bring
 * value, limits, specification and change-required flags into line across the connections, and
 * GetSelfAndAllConnections walks them.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

// The simulation's own variable classes (079) implement these; callers reach them through IVariableInstance.
namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The state a variable instance shares with the variables connected to it (VariableState): value, limits,
    /// specification, solved status, its array elements and the graph of connected variables.
    /// </summary>
    public interface IVariableState : IErrorReport
    {
        /// <summary>
        /// The element list is edited only through AddVarData, InsertVarData, RemoveVarData,
        /// RemoveVarDataRange and ClearVarData; RemoveVarDataRange takes a start index and a count.
        /// </summary>
        void AddVarData(IVariableData component);

        int ArraySize { get; }

        void CheckAndInitializeConnectedVariableInstanceGraph();

        void ClearSpecifiedOverriddenFlag(SimulationMode simulationMode);

        void ClearVarData();

        /// <summary>
        /// Settable here, although IVariableInstance exposes the graph as read-only, so replacing
        /// it goes through the state.
        /// </summary>
        IConnectedVariablesGraph ConnectedVariableInstancesGraph { get; set; }

        bool ContainsElement(string componentName);

        IErrorState ErrorState { get; }

        bool Fixable { get; }

        bool Freeable { get; }

        IVariableData GetArrayElement(string componentName);

        SimulationMode GetCurrentSimulationMode();

        IEnumerable<IVariableInstance> GetSelfAndAllConnections();

        int GetSpecSetInMode(SimulationMode simulationMode);

        List<IVariableData> GetVariableDataCollection { get; }

        IVariableInstance GetVariableWithValidIndex();

        bool HasConnectedVariables { get; }

        void InitializeFlowsheetVariable(string variableType);

        /// <summary>
        /// Both flags default to false; reuseSolverName also appears, with the same default, on
        /// IVariableInstance.GetNewVariableState.
        /// </summary>
        void InitializeFromCopy(IVariableInstance source, bool retainValues = false, bool reuseSolverName = false);

        void InitializeFromVariableTemplate(IVariableTemplate source);

        void InsertVarData(IVariableData component, int index);

        string InvalidMinMaxTooltip { get; set; }

        bool IsDynamicState();

        bool IsElementAvailable(string elementName);

        bool IsFixedIndeterministic { get; }

        bool IsMinMaxInvalid { get; }

        bool IsScalar { get; }

        bool IsSetByUser { get; set; }

        bool IsSpecificationWrong { get; }

        bool IsSpecified { get; set; }

        bool IsSpecifiedInMode(SimulationMode simulationMode);

        bool IsSpecifiedOverridden { get; }

        bool IsSpecifiedOverriddenInMode(SimulationMode simulationMode);

        bool IsTrackingDefault { get; set; }

        bool IsTrackingGlobal { get; set; }

        bool IsTrackingGlobalOff { get; set; }

        bool IsValueInDefault();

        /// <summary>
        /// Each bound has three parts, a value, a default and a use-the-value flag;
        /// UpdateMinMaxDefaults sets both defaults in one call.
        /// </summary>
        double MaxDefault { get; set; }

        bool MaxUseTheValue { get; set; }

        double MaxValue { get; set; }

        void MergeIsChangeRequiredForConnectedVariables();

        void MergeMinMaxForConnectedVariables();

        void MergeMinMaxForConnectedVariablesFromVariableType();

        void MergeSpecificationForConnectedVariables();

        /// <summary>
        /// Only the value merge takes another state as its argument; the other Merge members take
        /// no arguments.
        /// </summary>
        void MergeValueForConnectedVariables(IVariableState toState);

        IVariableDeclaration MergedDeclaration { get; }

        double MinDefault { get; set; }

        bool MinUseTheValue { get; set; }

        double MinValue { get; set; }

        void PreDelete();

        string Precision { get; set; }

        void ProcessRename();

        bool RealizeVariableArrayElements(IFluidType fluidTypeInstance);

        void RemoveVarData(IVariableData component);

        void RemoveVarDataRange(int index, int count);

        void ResetInputError();

        void ResetInputOutOfRangeError();

        void ResetSolverError();

        void ResetToDefaultValue(string arrayIndexName = null);

        void SetInternalDefaultValue();

        void SetInternalValue();

        void SetIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode);

        void SetSolvedStatusOnAllElements(SolvedStatusReason status);

        void SetSpecSetInMode(SimulationMode simulationMode, int specSet);

        void SetupInitialMinMaxDefaultValues();

        SolvedStatusReason SolvedStatus { get; set; }

        ISolnVariable SolverVariable { get; }

        /// <summary>
        /// Looks up a solver variable by element name, beside the single SolverVariable property.
        /// </summary>
        ISolnVariable SolverVariableByIndexName(string indexName);

        int SpecSet { get; set; }

        string ToolTip { get; }

        string TooltipValueOutOfRange { get; }

        void UpdateMinMaxDefaults(double minValue, double maxValue);

        void UpdateMode(SimulationMode mode);

        void UpdateRevision();

        void UpdateSolvedStatus();

        void UpdateSolverVariableNames();

        /// <summary>
        /// Unlike IVariableInstance's longer overload, this one takes no simulation mode or
        /// doNotReset flag, only the value, the set-by-user flag and an optional element name.
        /// </summary>
        void UpdateValue(double value, bool setByUser, string arrayIndexName = null);

        bool UsingValue { get; set; }

        double Value { get; set; }

        IVariableData VarData { get; }

        /// <summary>
        /// IVariableInstanceState is IDisposable, so replacing it through this setter leaves the
        /// previous object to be disposed by whoever held it.
        /// </summary>
        IVariableInstanceState VarInstanceInternalState { get; set; }

        SolverVariableType VarTypeAttribute { get; set; }

        List<IVariableData> VariableDataList { get; }

        IVariableInstance VariableStateOwner { get; }

        ArraySupportVectorType VariableVectorType { get; }

        IVariableData this[int index] { get; }

        IVariableData this[string elementName] { get; }
    }
}
