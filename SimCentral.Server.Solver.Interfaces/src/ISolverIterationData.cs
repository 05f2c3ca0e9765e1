/*
 * Exposes the record of one solver iteration: residual, step and variable norms, the largest
 * changes, line-search cutbacks and step and bound fractions, flags for Jacobian evaluation,
 * linear-algebra failure and uphill steps, the raw residual and variable values, and text
 * summaries built from them.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Norms and counters of one solver iteration.
    /// </summary>
    public interface ISolverIterationData
    {
        int IterationNumber { get; }

        double ResidualL1Norm { get; }

        double ResidualL2Norm { get; }

        double ResidualMaxNorm { get; }

        double DeltaL1Norm { get; }

        double VariableL1Norm { get; }

        double VariableL2Norm { get; }

        double MaxChangedVariableDelta { get; }

        /// <summary>
        /// Given as an index, unlike the name-valued VariableWithMaxRelativeChange; the largest
        /// absolute change and the largest relative change can fall on different variables.
        /// </summary>
        int IndexOfVariableWithMaxAbsoluteChange { get; }

        string VariableWithMaxRelativeChange { get; }

        double DeltaOfVariableWithMaxRelativeChange { get; }

        string EquationWithMaxResidual { get; }

        int NumberLineSearchCutbacks { get; }

        double StepFraction { get; }

        double BoundFraction { get; }

        bool JacobianCalculated { get; }

        bool LinearAlgebraFailure { get; }

        bool Uphill { get; }

        string Notes { get; }

        IReadOnlyList<double> ResidualValues { get; }

        IReadOnlyList<double> VariableValues { get; }

        /// <summary>
        /// The callbacks turn local indexes into names for the reports.
        /// </summary>
        void AssignNames(Func<int, string> getVariableName, Func<int, string> getEquationName);

        string IterationSummary();

        string IterationSummaryForDetInfo(bool iterationPrevious);

        List<string> GetVariablesWithMaximumRelativeChangeAsString(bool formatForTooltip = false);
    }
}
