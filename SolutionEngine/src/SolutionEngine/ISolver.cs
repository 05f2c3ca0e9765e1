/*
 * Declares what a block solver offers its caller: solving and retrying a block, stopping a run,
 * tuning parameters, reading and writing variable values, and sensitivity analysis. Each solver
 * also provides diagnostics and disposal.
 */
using System;
using System.Collections.Generic;
using SolutionEngine.Solvers;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Contract for block solvers. In EquationSolver, StopSolve is checked at each residual
    /// evaluation, and a stop that reaches Solve makes it return false instead of throwing.
    /// </summary>
    public interface ISolver : ISolverDiagnostics, IDisposable
    {
        void InitializeErrorMessages();
        /// <summary>
        /// In EquationSolver, the result is whether the block converged. A model evaluation error
        /// is thrown as SolverException rather than returned as false.
        /// </summary>
        bool Solve(bool isDynamicMode = false);
        /// <summary>
        /// In EquationSolver, returns false without solving when CanReSolve is false or the
        /// equation set cannot be reinitialized.
        /// </summary>
        bool ReSolve(bool isDynamicMode);
        void StopSolve();
        void ResetStopSolve();
        void SetDiagnosticLevel(int value);
        void UpdateSolverStats();
        void CalculateSensitivity(SensitivityAnalysis sa);
        void SetVariableValue(int mergedVariableIndex, double value);
        int GetNumberOfSignChanged();
        void SetShowDeterminantInfo(int showDeterminantInfo);
        void SetSolverParameters(SolverParameters solverParameters);
        /// <summary>
        /// EquationSolver only acts on SolverTolerance; a value of zero or below restores the
        /// default.
        /// </summary>
        void ChangeSolverParameter(SolverParams parameter, double value);
        void SetFailFast(bool value);
        bool GetFailFast();
        IEnumerable<ISolver> GetSolversRecursive();
        bool CanReSolve { get; set; }
        string GetId();
        int Size();
        bool PreSolve(bool resetStatus, bool dynamicMode);
        double GetVariableValue(int globalIndex);
        IReadOnlyList<int> GetVariableOrdering();
        double[] GetValuesAsCopy();
        void SetValues(double[] values);
    }
}
