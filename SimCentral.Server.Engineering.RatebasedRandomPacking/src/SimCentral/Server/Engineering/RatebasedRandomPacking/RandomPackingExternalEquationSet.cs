namespace SimCentral.Server.Engineering.RatebasedRandomPacking
{
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimSci.SimCentral.Interfaces;

#endregion

/// <summary>
///     Class RandomPackingExternalEquationSet.
///     <p>
///         <see cref="IExternalEquationSet" />
///     </p>
/// </summary>
public sealed class RandomPackingExternalEquationSet : IExternalEquationSet, IDisposable
{
    #region Member data

    private readonly double[] parameterValues;

    private string parameterType;

    /// <summary>
    /// These names, the ParameterDataTypes entries and ParameterCount must stay aligned by index.
    /// Entry 0 is the string Type and entries 1 to 4 are the doubles.
    /// </summary>
    private static readonly string[] ParameterNames =
    {
        "Type", "dp", "ap", "eps", "sigmaC"
    };

    private static readonly DataType[] ParameterDataTypes =
    {
        DataType.String, DataType.Double, DataType.Double, DataType.Double, DataType.Double
    };

    private const int ParameterCount = 5;

    private string errorMessage;

    private string calcErrorMessage;
    private readonly IReadOnlyDictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap;
    /// <summary>
    /// Parameter index of the packing type name, which is held in parameterType rather than in
    /// parameterValues.
    /// </summary>
    private const int Type = 0;

    /// <summary>
    ///     Initializes a new instance of the <see cref="RandomPackingExternalEquationSet" /> class.
    /// </summary>
    public RandomPackingExternalEquationSet(IReadOnlyDictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap)
    {
        this.coefDataMap = coefDataMap;
        parameterValues = new double[ParameterCount];
        // Defaults
        parameterType = "Montz B1 300 (300 m2/m3 - Structured)";
        GetCoefficientValues(parameterType, out _);
    }
    #endregion

    #region public methods

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <param name="knownVariables">The known variables.</param>
    public Severity Initialize(int[] knownVariables)
    {
        return Severity.OK;
    }

    /// <summary>
    ///     Gets all equation derivatives.
    /// </summary>
    /// <param name="equationNumber">The equation number.</param>
    /// <param name="outDerivatives">The out derivatives.</param>
    /// <returns>Severity.</returns>
    /// <exception cref="System.NotImplementedException"></exception>
    public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Needs the initialization.
    /// </summary>
    /// <returns><c>true</c> if [needs initialization] [the specified known var indexes]; otherwise, <c>false</c>.</returns>
    public bool NeedsInitialization()
    {
        return false;
    }

    #endregion

    #region Properties

    int IExternalEquationSet.EquationCount => 0;

    int IExternalEquationSet.VariableCount => 0;

    int IExternalEquationSet.ParameterCount => ParameterCount;

    IReadOnlyList<string> IExternalEquationSet.EquationNames => null;

    IReadOnlyList<string> IExternalEquationSet.VariableNames => null;

    IReadOnlyList<string> IExternalEquationSet.ParameterNames => ParameterNames;

    IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => ParameterDataTypes;

    #endregion

    #region IExternalEquationSet Members

    /// <summary>
    /// Gets the equation description.
    /// </summary>
    /// <param name="equationNumber">The equation number.</param>
    /// <param name="description">The description.</param>
    /// <returns>Severity.</returns>
    public Severity GetEquationDescription(int equationNumber, out string description)
    {
        description = "There are no equations implemented";
        return Severity.Error;
    }

    /// <summary>
    ///     Gets the variable incidence.
    /// </summary>
    /// <param name="equationNumber">The equation number.</param>
    /// <param name="incidence">The incidence.</param>
    public Severity GetVariableIncidence(int equationNumber, out int[] incidence)
    {
        incidence = Array.Empty<int>();
        return Severity.Error;
    }

    /// <summary>
    ///     Sets all variable values.
    /// </summary>
    /// <param name="values">The values.</param>
    public Severity SetAllVariableValues(double[] values)
    {
        return Severity.Error;
    }

    /// <summary>
    ///     Sets the variable value.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    public Severity SetVariableValue(int index, double value)
    {
        return Severity.Error;
    }

    /// <summary>
    ///     Gets all variable values.
    /// </summary>
    /// <param name="values">The values.</param>
    public Severity GetAllVariableValues(double[] values)
    {
        return Severity.Error;
    }

    /// <summary>
    ///     Gets the variable value.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    public Severity GetVariableValue(int index, out double value)
    {
        value = 0;
        return Severity.Error;
    }

    /// <summary>
    ///     Gets the variable limits.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="minValue">The minimum value.</param>
    /// <param name="maxValue">The maximum value.</param>
    public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue)
    {
        minValue = 0;
        maxValue = 0;
        return Severity.Error;
    }

    /// <summary>
    ///     Sets the parameter values.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns>Severity.</returns>
    Severity IExternalEquationSet.SetParameterValues(object[] values)
    {
        if (!IsValidArraySizeForParameterValues(values))
        {
            return Severity.Error;
        }

        // Where runs in index order and Any stops at the first error, so values after a failing
        // index are not applied. Index 0 is the Type, so it is set before the numbers; choosing
        // "Other" in the same array lets the numbers that follow be stored.
        return values.Where((t, i) => ((IExternalEquationSet)this).SetParameterValue(i, t) == Severity.Error)
            .Any()
            ? Severity.Error
            : Severity.OK;
    }

    /// <summary>
    ///     Sets the parameter value.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    /// <returns>Severity.</returns>
    Severity IExternalEquationSet.SetParameterValue(int index, object value)
    {
        if (!IsValidParameterValueIndex(index))
        {
            return Severity.Error;
        }

        // Only a string at index 0 changes the type. The name is stored even if the lookup below
        // fails, and in that case the numbers keep their previous values.
        if (value is string stringValue && index == Type)
        {
            parameterType = stringValue;
            calcErrorMessage = string.Empty;
            // The match is case-insensitive. Choosing "Other" keeps the current numbers, so they
            // can then be overwritten one by one.
            if (stringValue.Equals("Other", StringComparison.OrdinalIgnoreCase))
            {
                return Severity.OK;
            }
            // A true result means the lookup failed and its severity must be returned. A false
            // result falls through to OK.
            if (GetCoefficientValues(stringValue,out Severity parameterValue)) return parameterValue;
        }
        else if (parameterType.Equals("Other", StringComparison.OrdinalIgnoreCase))
        {
            // parameterValues[i] holds parameter i + 1. For example, index 2 ("ap") goes to
            // parameterValues[1].
            parameterValues[index - 1] = (double)value;
        }

        return Severity.OK;
    }

    /// <summary>
    /// Returns true only on failure, with parameterValue set to Error and calcErrorMessage set. On
    /// success it fills all four numbers and returns false.
    /// </summary>
    private bool GetCoefficientValues(string stringValue, out Severity parameterValue)
    {
        if (!coefDataMap.TryGetValue("RandomPacking", out IReadOnlyList<CoefficientDatum> coefData))
        {
            return InvalidCorrelation(out parameterValue);
        }

        // The == comparison is exact and case-sensitive. If several entries share a Type, the
        // first one wins.
        var cDatum = coefData.FirstOrDefault(e =>
                                                 e.Type == stringValue);
        if (cDatum!= null)
        {
            parameterValues[0] = cDatum.dp;
            parameterValues[1] = cDatum.ap;
            parameterValues[2] = cDatum.eps;
            parameterValues[3] = cDatum.sigmaC;
        }
        else
        {
            return InvalidCorrelation(out parameterValue);
        }

        parameterValue = Severity.OK;
        return false;
    }

    private bool InvalidCorrelation(out Severity parameterValue)
    {
        calcErrorMessage = string.Format(CultureInfo.InvariantCulture, Resources.EquationError, "Invalid correlation ");
        parameterValue = Severity.Error;
        return true;
    }


    /// <summary>
    ///     Gets the parameter values.
    /// </summary>
    /// <param name="values">The values.</param>
    /// <returns>Severity.</returns>
    Severity IExternalEquationSet.GetParameterValues(object[] values)
    {
        if (!IsValidArraySizeForParameterValues(values))
        {
            return Severity.Error;
        }

        // Boxes parameterValues[0..3] into values[1..4]. Slot 0 is written afterwards with the
        // type name.
        Array.Copy(parameterValues, 0, values, 1, ParameterCount - 1);
        values[0] = parameterType;
        return Severity.OK;
    }

    /// <summary>
    ///     Gets the parameter value.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    /// <returns>Severity.</returns>
    Severity IExternalEquationSet.GetParameterValue(int index, out object value)
    {
        if (!IsValidParameterValueIndex(index))
        {
            value = null;
            return Severity.Error;
        }

        // Index 0 is the type name and indexes 1 to 4 map to parameterValues[index - 1]. For
        // example, index 4 ("sigmaC") reads parameterValues[3].
        if (index > 0)
        {
            value = parameterValues[index - 1];
        }
        else
        {
            value = parameterType;
        }

        return Severity.OK;
    }

    /// <summary>
    ///     Gets the equation residual.
    /// </summary>
    /// <param name="equationNumber">The equation number.</param>
    /// <param name="outResidual">The out residual.</param>
    /// <param name="calculateDerivative">if set to <c>true</c> [calculate derivative].</param>
    public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
    {
        outResidual = 0.0;
        return Severity.Error;
    }

    /// <summary>
    ///     Gets the vector equation residuals.
    /// </summary>
    /// <param name="equationNumber">The equation number.</param>
    /// <param name="outResiduals">The out residuals.</param>
    /// <param name="calculateDerivative">if set to <c>true</c> [calculate derivative].</param>
    Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals,
        bool calculateDerivative)
    {
        throw new NotImplementedException("GetVectorEquationResiduals is not implemented");
    }

    /// <summary>
    ///     Gets the equation derivatives for linearized equation instance.
    ///     <p>
    ///         <param name="equationNumber">The equation number.</param>
    ///     </p>
    ///     <p>
    ///         <param name="outDerivatives">The out residuals.</param>
    ///     </p>
    /// </summary>
    /// <returns>Severity.</returns>
    public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives)
    {
        return Severity.Error;
    }
    /// <summary>
    /// Gets a value indicating whether this instance can solve.
    /// </summary>
    /// <value><c>true</c> if this instance can solve; otherwise, <c>false</c>.</value>
    bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes) => false;

    /// <summary>
    /// Sets the known variables.
    /// </summary>
    /// <param name="knownVariableIndexes">The known variable indexes.</param>
    public void SetKnownVariables(int[] knownVariableIndexes)
    {
    }

    /// <summary>
    /// Solves the equation set.
    /// </summary>
    /// <param name="knownVariableIndexes">The known variable indexes.</param>
    /// <returns>Severity.</returns>
    Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
    {
        return Severity.Error;
    }

    /// <summary>
    ///     Equation set errors.
    /// </summary>
    /// <param name="errorDescription">The error description.</param>
    /// <returns>Severity.</returns>
    Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
    {
        // Both messages are always joined with a newline, even when one of them is empty. The
        // result is Error if either message is non-empty.
        errorDescription = calcErrorMessage + "\n" + errorMessage;
        return string.IsNullOrEmpty(calcErrorMessage) && string.IsNullOrEmpty(errorMessage)
            ? Severity.OK
            : Severity.Error;
    }

    /// <summary>
    ///     Disposes this instance.
    /// </summary>
    public void Dispose()
    {
    }

    #endregion

    #region Private

    private void SetError(string description)
    {
        errorMessage = string.Format(CultureInfo.InvariantCulture, Resources.EquationError, description);
    }

    private void ClearError()
    {
        errorMessage = string.Empty;
    }

    private bool IsValidArraySizeForParameterValues(object[] values)
    {
        // Each validation first clears errorMessage, so that message describes only the current
        // call. calcErrorMessage is not cleared here.
        ClearError();
        if (values.Length != ParameterCount)
        {
            SetError(string.Format(CultureInfo.InvariantCulture, Resources.ParametersArraySizeMismatch, ParameterCount,
                values.Length));
            return false;
        }

        return true;
    }

    private bool IsValidParameterValueIndex(int index)
    {
        ClearError();
        // Valid indexes run from 0 to ParameterCount - 1, which is 0 to 4.
        if ((index < 0) || (index >= ParameterCount))
        {
            SetError(string.Format(CultureInfo.InvariantCulture, Resources.ParametersArrayIndexInvalid, ParameterCount, index));
            return false;
        }

        return true;
    }

    #endregion
}
}
