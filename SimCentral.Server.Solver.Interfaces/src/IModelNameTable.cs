/*
 * Lookup between int indexes and the names, descriptions and formulas of equations and variables,
 * plus variable id maps and typed reads of solver diagnostic and optimization attributes.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IModelNameTable
    {
        string GetEquationFormula(int index);

        string GetEquationName(int index);

        int GetEquationCount();

        string GetVariableName(int index);

        int GetVariableCount();

        string GetResolvedVariableName(int index);

        IReadOnlyDictionary<string, string> ConnectedVariableFirstName { get; }

        string GetEquationDescription(int index);

        string GetVariableDescription(int index);

        /// <summary>
        /// Name lookup is marked obsolete; VariableIdIndexMap keys by long id instead, and
        /// VariableIndexIdMap maps an index back to its id and flat index.
        /// </summary>
        [Obsolete("Should not be used in Perf - replaced with looking up with primary key and then check with index in the VariableIdIndexMap")]
        IReadOnlyDictionary<string, int> VariableNameToIndex { get; }

        IReadOnlyDictionary<long, int> VariableIdIndexMap{ get; }

        IReadOnlyDictionary<int, (long VariableId, int VariableFlatIndex)> VariableIndexIdMap { get; }

        object GetSolverDiagnosticAttribute(string attribute);

        /// <summary>
        /// The Try forms report success as a bool with the value in an out parameter, while the
        /// plain Get forms return the value directly.
        /// </summary>
        bool TryGetOptimizationSettingAttributeDouble(string attribute, out double value);

        bool TryGetSolverDiagnosticAttributeInt(string attribute, out int value);

        bool TryGetSolverDiagnosticAttributeDouble(string attribute, out double value);

        int GetSolverDiagnosticAttributeInt(string attribute);

        double GetSolverDiagnosticAttributeDouble(string attribute);
    }
}
