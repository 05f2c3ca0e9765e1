/*
 * Defines the calls through which a host solver drives an external equation set. The host reads
 * its counts and names, sets parameter and variable values, then asks per equation for residuals
 * and for derivatives in that equation's incidence order. A set may instead solve itself when
 * CanSolve accepts the known variables. Failures come back as a Severity, with the text from
 * GetErrorInformation. IExternalEquationSetEx adds a residual call that names the derivatives it
 * needs.
 */
using System;
using System.Collections.Generic;

namespace SimSci.SimCentral.Interfaces
{
    /// <summary>
    /// A set of equations evaluated by an external library: its variables, parameters, residuals and
    /// derivatives, and optionally a direct solution.
    /// </summary>
    public interface IExternalEquationSet : IDisposable
    {
        int EquationCount { get; }

        int VariableCount { get; }

        int ParameterCount { get; }

        IReadOnlyList<string> EquationNames { get; }

        IReadOnlyList<string> VariableNames { get; }

        IReadOnlyList<string> ParameterNames { get; }

        IReadOnlyList<DataType> ParameterDataTypes { get; }

        Severity GetEquationDescription(int equationNumber, out string description);

        /// <summary>
        /// Variable indexes of one equation; that equation's derivative arrays list their entries
        /// in this same order.
        /// </summary>
        Severity GetVariableIncidence(int equationNumber, out int[] incidence);

        Severity SetAllVariableValues(double[] values);

        Severity SetVariableValue(int index, double value);

        Severity GetAllVariableValues(double[] values);

        Severity GetVariableValue(int index, out double value);

        Severity GetVariableLimits(int index, out double? minValue, out double? maxValue);

        Severity SetParameterValues(object[] values);

        Severity SetParameterValue(int index, object value);

        Severity GetParameterValues(object[] values);

        Severity GetParameterValue(int index, out object value);

        Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative);

        Severity GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivatives);

        /// <summary>
        /// In PureHydrogenEquationSet this returns the row computed by the last GetEquationResidual
        /// call for the same equation with calculateDerivative set.
        /// </summary>
        Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives);

        Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives);

        bool NeedsInitialization();

        Severity Initialize(int[] knownVariables);

        /// <summary>
        /// PureHydrogenEquationSet answers false here and returns Error from Solve, so the host
        /// drives it through residuals and derivatives.
        /// </summary>
        bool CanSolve(int[] knownVariableIndexes);

        void SetKnownVariables(int[] knownVariableIndexes);

        Severity Solve(int[] knownVariableIndexes);

        Severity GetErrorInformation(out string errorDescription);
    }

    /// <summary>
    /// An external equation set that can restrict the derivatives it computes with a residual.
    /// </summary>
    public interface IExternalEquationSetEx : IExternalEquationSet
    {
        Severity GetEquationResidualEx(int equationNumber, out double outResidual, bool calculateDerivative, int[] requiredDerivatives);
    }
}
