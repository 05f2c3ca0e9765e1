/*
 * Contract for an equation set solved in closed form as one unit, exposing its variable names,
 * maps from external names and object ids to indexes, limits, derivatives and error text. CanSolve
 * and SetFixedVariables each have a name-keyed and an object-id-keyed overload, and AlreadySolved
 * and AlreadyInitialized are settable state that callers can read and reset between calls.
 */
using System;
using System.Collections.Generic;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IClosedFormSolvableEquationSet
    {
        int VariableCount { get; }

        string[] VariableNames { get; }

        string SolverErrorMessage { get; }

        ISolnEquations ExternalEquations { get; }

        ClosedFormSolvedStatus AlreadySolved { get; set; }

        bool AlreadyInitialized { get; set; }

        string GetExternalEquationSetType();

        /// <summary>
        /// Callback taking a block id and this set, returning known and fixed indexes and assigned
        /// index pairs as an ExternalVarInfo.
        /// </summary>
        Func<BlockId, IClosedFormSolvableEquationSet, ExternalVarInfo> GetKnownVariablesForInitialize { get; set; }

        List<int> OrderedClosedFormVariables { get; set; }

        string Id { get; }

        Dictionary<string, string> VariableMapName { get; set;}

        Dictionary<string, int> ExternalVariableNameToIndex { get; }

        /// <summary>
        /// Maps an external index to an object id and flat index, the same tuple shape as
        /// IModelNameTable.VariableIndexIdMap.
        /// </summary>
        Dictionary<int, (long VariableId, int VariableFlatIndex)> ExternalIndexVariableObjectIdMap { get; set; }

        int[] ExternalVariableIndex { get; set; }

        void ResetKnownAndFixedVarIndexes();

        IReadOnlyList<int> GetKnownAndFixedVarIndexes();

        void GetVariableValues(double[] outValues);

        /// <summary>
        /// Both limits are nullable, so either side can come back without a value.
        /// </summary>
        void GetVariableLimits(int index, out double? min, out double? max);

        bool CanSolve(IReadOnlyList<int> knownVariables, IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus);

        void SetFixedVariables(IReadOnlyDictionary<string, int> variableNameToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus);

        /// <summary>
        /// Same check as the name-keyed overload but keyed by long object id; IModelNameTable marks
        /// its name map obsolete in favour of ids.
        /// </summary>
        bool CanSolve(IReadOnlyList<int> knownVariables, IReadOnlyDictionary<long, int> variableObjectIdToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus);

        void SetFixedVariables(IReadOnlyDictionary<long, int> variableIdToGlobalIndexMap, IReadOnlyList<VariableStatus> allVariableStatus);

        (long VariableId, int VariableIndex) GetVariableObjectId(int index);

        bool SetValues(double[] allVariables, IReadOnlyList<int> variableIndicies);

        /// <summary>
        /// Returns a Severity and passes the derivatives back through the out array sized by the
        /// caller's derivativeLength.
        /// </summary>
        Severity GetEquationDerivatives(int equationIdx, int derivativeLength, out double[] derivatives);

        bool Solve();

        string GetVariableFlattenName(string variableName);

        /// <summary>
        /// forceInitialize defaults to false; the out ExternalVarInfo has the same type
        /// GetKnownVariablesForInitialize returns.
        /// </summary>
        bool TryInitialize(BlockId blockId, out ExternalVarInfo externalVarInfoResult, bool forceInitialize = false);

        string InitializationReport(IList<int> knownAndFixed, double thresholdToShow);

        void UpdateErrorInformation();
    }
}
