/*
 * Declares one value slot of a variable, either the scalar itself or one element of an array
 * variable, tied to its owning instance and to a solver variable. Specification is held both as
 * plain flags and per SimulationMode, as fixed-or-free flags and integer spec-set numbers. Values
 * come in through two routes: UpdateValue, which carries a set-by-user flag and a mode, and
 * SolverSetValue, which takes only the number.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using Ixvoto.Utilities.Errors;
using Ixvoto.Math;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// One value of a variable (the scalar, or one element of an array variable) with its specification and solved state.
    /// </summary>
    public interface IVariableData : ISolnVariableSlim
    {
        IVariableInstance Owner { get; }

        int Index { get; set; }

        ISolnVariable SolverVariable { get; set; }

        bool IsModifiedWhenSolveSufficiencyModeOff { get; set; }

        bool IsSpecificationWrong { get; }

        SolvedStatusReason SolvedStatus { get; set; }

        bool Fixable { get; }

        bool Freeable { get; }

        double Value { get; set; }

        void CheckValueRange();

        SolverVariableType VarTypeAttribute { get; set; }

        string Name { get; }

        string FlattenName { get; }

        /// <summary>
        /// Two overloads take the owner either as an instance or as a plain name, so a caller that
        /// holds only the name need not look up the instance first.
        /// </summary>
        string FlattenNameBasedOn( IVariableInstance ownerVariableInstance );

        string FlattenNameBasedOn( string ownerVariableInstanceName );

        bool IsSetByUser { get; set; }

        bool UsingValue { get; set; }

        bool IsTrackingDefault { get; set; }

        string ComponentName { get; set; }

        string ComponentLibName { get; set; }

        ArraySupportVectorType VarDataVectorType { get; set; }

        void ProcessRename();

        bool IsSpecified { get; set; }

        IErrorState ErrorState { get; }

        bool HasInputOutOfRangeError { get; }

        double DefaultValue { get; set; }

        long HistoryUniqueId { get; }

        /// <summary>
        /// Each of these mode-taking members works on one SimulationMode, while IsSpecified,
        /// IsSpecifiedOverridden and SpecSet have no mode argument.
        /// </summary>
        void SetIsSpecifiedInMode( SimulationMode simulationMode, bool isSpecified );

        bool IsSpecifiedOverriddenInMode( SimulationMode simulationMode );

        bool IsSpecifiedInMode( SimulationMode simulationMode );

        bool HasInputError( IVariableInstance refVarInstance );

        void SetSpecSetInMode( SimulationMode simulationMode, int specSet );

        /// <summary>
        /// Per simulation mode, whether the user overrode the specification (fixed or free) in that mode.
        /// </summary>
        IReadOnlyList<bool> IsSpecifiedOverriddenForAllModes { get; }

        /// <summary>
        /// Unlike SolverSetValue, this carries who set the value and in which mode, so the
        /// specification flags for that mode can follow the new value.
        /// </summary>
        void UpdateValue( double value, bool isSetByUser, SimulationMode simulationMode );

        void ClearValue();

        void AcceptCurrentValue();

        void SolverSetValue( double newValue );

        int SpecSet { get; }

        void UpdateSpecSet( int specSetName );

        bool IsSpecifiedOverridden { get; }

        /// <summary>
        /// Spec sets are plain integers here; UpdateSpecSet takes one without a mode, and
        /// SetSpecSetInMode takes one with a mode.
        /// </summary>
        int GetSpecSetInMode( SimulationMode simulationMode );

        void ClearSpecifiedOverriddenFlag( SimulationMode simulationMode );

        void ManageVariablesWithSpecChange( bool isSpecified );

        void UpdateMode( SimulationMode mode );

        void UpdateSolverVariableName();

        void ValidateInputError();

        void ResetInputError();

        void ResetSpecificationError();

        void ResetInputOutOfRangeError();

        double GetFluidComposition( double currentValue );

        int LoadFrom( ItemMsg item );

        void PreDelete();
    }
}
