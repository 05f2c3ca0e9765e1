/*
 * Exposes one packing type as a parameter-only equation set: seven parameters (the type name
 * followed by six numbers) and no equations or variables, so the variable, residual and solve
 * members report Error. Setting parameter 0 to a type name copies that row's six coefficients from
 * the shared "StructuredPacking" list into parameterValues; "Other" keeps the current numbers and
 * lets later numeric sets overwrite them, while numeric sets for any other type are ignored. Two
 * error fields feed GetErrorInformation: errorMessage from the index and array-size checks, reset
 * at every check, and calcErrorMessage from failed lookups.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.RatebasedStructuredPacking
{
    public sealed class StructuredPackingExternalEquationSet : IExternalEquationSet
    {
        #region Fields

        /// <summary>
        /// Six numbers; parameterValues[i] holds parameter i+1 (ap, Hc, B, S, eps, theta), while
        /// parameter 0 lives in parameterType.
        /// </summary>
        private readonly double[] parameterValues;
        private string parameterType;

        // Values including their variables linear index : 0=>type,1=>ap,2=>Hc,3=>B,4=>S,5=>eps,6=>theta        
        private static readonly string[] ParameterNames = new string[]
            {
                "PackingType", "ifpactualUnitApFT2perFT3", "ifpCurvUnitHcFT", "ifpCurvUnitBFT", "ifpCurvUnitSFT", "ifpCurvUnitEpsFT", "ifpCurvUnitThetaDEG"
            };
        /// <summary>
        /// Parallel to ParameterNames: entry i gives the data type of parameter i.
        /// </summary>
        private static readonly DataType[] ParameterDataTypes = new DataType[]
            {
                DataType.String, DataType.Double, DataType.Double, DataType.Double, DataType.Double, DataType.Double, DataType.Double
            };

        /// <summary>
        /// Must equal the length of both arrays above; the array-size and index checks compare
        /// against it.
        /// </summary>
        private const int ParameterCount = 7;
        /// <summary>
        /// Written only by SetError and ClearError, so it holds the result of the most recent
        /// validation check.
        /// </summary>
        private string errorMessage;
        /// <summary>
        /// Assigned by a failed lookup and cleared when the packing type is next set, so after a
        /// failure GetErrorInformation reports Error until then.
        /// </summary>
        private string calcErrorMessage;
        /// <summary>
        /// Only the "StructuredPacking" key is read from this map.
        /// </summary>
        private readonly IReadOnlyDictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap;
        private const int Type = 0;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuredPackingExternalEquationSet" /> class.
        /// </summary>
        /// <param name="coefDataMap">A dictionary containing the correlation data by correlation name</param>
        public StructuredPackingExternalEquationSet(IReadOnlyDictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap)
        {
            // Keeps the caller's dictionary reference rather than copying it.
            this.coefDataMap = coefDataMap;
            // The numbers come from the table for the initial type below until another packing
            // type is set.
            parameterValues = new double[ParameterCount - 1];

            // Set initial type
            parameterType = "Sulzer Mellapack 250Y P (250 m2/m3 - Structured)";
            // If the initial type is not in the data, the numbers stay 0 and calcErrorMessage is
            // set, so GetErrorInformation reports Error straight after construction.
            GetCoefficientValues(parameterType, out _);
        }

        /// <see cref="IExternalEquationSet.Initialize(int[])" />
        public Severity Initialize(int[] knownVariables)
        {
            return Severity.None;
        }

        /// <see cref="IExternalEquationSet.GetAllEquationDerivatives(int, double[][])" />
        public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            throw new NotImplementedException();
        }

        /// <see cref="IExternalEquationSet.NeedsInitialization()" />
        public bool NeedsInitialization()
        {
            return false;
        }

        #region Data field query

        /// <see cref="IExternalEquationSet.EquationCount" />
        int IExternalEquationSet.EquationCount
        {
            // No equations or variables exist, so callers should rely on these zero counts rather
            // than the null name lists below.
            get { return 0; }
        }

        /// <see cref="IExternalEquationSet.VariableCount" />
        int IExternalEquationSet.VariableCount
        {
            get { return 0; }
        }

        /// <see cref="IExternalEquationSet.ParameterCount" />
        int IExternalEquationSet.ParameterCount
        {
            get { return ParameterCount; }
        }

        /// <see cref="IExternalEquationSet.EquationNames" />
        IReadOnlyList<string> IExternalEquationSet.EquationNames
        {
            get { return null; }
        }

        /// <see cref="IExternalEquationSet.VariableNames" />
        IReadOnlyList<string> IExternalEquationSet.VariableNames
        {
            get { return null; }
        }

        /// <see cref="IExternalEquationSet.ParameterNames" />
        IReadOnlyList<string> IExternalEquationSet.ParameterNames
        {
            get { return ParameterNames; }
        }

        /// <see cref="IExternalEquationSet.ParameterDataTypes" />
        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes
        {
            get { return ParameterDataTypes; }
        }

        /// <see cref="IExternalEquationSet.GetEquationDescription(int, out string)" />
        public Severity GetEquationDescription(int equationNumber, out string description)
        {
            // With no equations or variables, every variable and equation accessor below reports
            // Error.
            description = "There are no equations implemented";
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.GetVariableIncidence(int, out int[])" />
        public Severity GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            incidence = Array.Empty<int>();
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.SetAllVariableValues(double[])" />
        public Severity SetAllVariableValues(double[] values)
        {
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.SetVariableValue(int, double)" />
        public Severity SetVariableValue(int index, double value)
        {
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.GetAllVariableValues(double[])" />
        public Severity GetAllVariableValues(double[] values)
        {
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.GetVariableValue(int, out double)" />
        public Severity GetVariableValue(int index, out double value)
        {
            value = 0;
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.GetVariableLimits(int, out Nullable&lt;double&gt;, out Nullable&lt;double&gt;)" />
        public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            minValue = 0;
            maxValue = 0;
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.SetParameterValues(object[])" />
        Severity IExternalEquationSet.SetParameterValues(object[] values)
        {
            // A wrong array length sets errorMessage and applies nothing.
            if (!IsValidArraySizeForParameterValues(values))
            {
                return Severity.Error;
            }

            // Elements are applied in index order and Any stops at the first Error, leaving
            // earlier elements applied and later ones skipped; e.g. {"Other", 1.0, …} first
            // switches to Other and then stores the six numbers, while a named type ignores the
            // numbers that follow.
            if (values.Where((t, i) => ((IExternalEquationSet)this).SetParameterValue(i, t) == Severity.Error).Any())
            {
                return Severity.Error;
            }
            return Severity.None;
        }

        /// <see cref="IExternalEquationSet.SetParameterValue(int, object)" />
        Severity IExternalEquationSet.SetParameterValue(int index, object value)
        {
            // Valid indexes are 0 to 6; anything else sets errorMessage.
            if (!IsValidParameterValueIndex(index))
            {
                return Severity.Error;
            }

            var stringValue = value as string;
            if (stringValue != null && index == 0)
            {
                // The type is stored before the lookup, so an unknown name still becomes the
                // current type while the numbers keep the previous type's values.
                parameterType = stringValue;
                calcErrorMessage = string.Empty;
                // Case-insensitive, so "other" also works; the previous type's numbers stay as the
                // starting values.
                if (stringValue.Equals("Other", StringComparison.OrdinalIgnoreCase))
                {
                    return Severity.None;
                }
                Severity retVal;
                // True means the lookup failed and retVal is Error; on success control falls
                // through to None.
                if (GetCoefficientValues(stringValue, out retVal))
                {
                    return retVal;
                }
            }
            else if (parameterType.Equals("Other", StringComparison.OrdinalIgnoreCase))
            {
                // Index 1 maps to parameterValues[0]; value must be a boxed double, since unboxing
                // any other type throws InvalidCastException.
                parameterValues[index - 1] = (double)value;
            }
            return Severity.None;
        }

        /// <summary>
        /// Returns true on failure (out Error, calcErrorMessage set) and false after copying the
        /// coefficients (out None); Type is matched by exact, case-sensitive equality, and the
        /// first matching row wins when names repeat.
        /// </summary>
        private bool GetCoefficientValues(string stringValue, out Severity parameterValue)
        {
            if (!coefDataMap.TryGetValue("StructuredPacking", out IReadOnlyList<CoefficientDatum> coefficientData))
            {
                return InvalidCorrelation(out parameterValue);
            }
            var correlationData = coefficientData.FirstOrDefault(e => e.Type == stringValue);
            if (correlationData != null)
            {
                // Copy order ap, Hc, B, S, eps, theta matches ParameterNames positions 1 to 6.
                parameterValues[0] = correlationData.ap;
                parameterValues[1] = correlationData.Hc;
                parameterValues[2] = correlationData.B;
                parameterValues[3] = correlationData.S;
                parameterValues[4] = correlationData.eps;
                parameterValues[5] = correlationData.theta;
            }
            else
            {
                // On a miss, parameterValues keep their previous contents.
                return InvalidCorrelation(out parameterValue);
            }
            parameterValue = Severity.None;
            return false;
        }

        private bool InvalidCorrelation(out Severity parameterValue)
        {
            // The message does not include the requested type name.
            calcErrorMessage = string.Format(CultureInfo.InvariantCulture, Resources.EquationError, "Invalid correlation " );
            parameterValue = Severity.Error;
            return true;
        }

        /// <see cref="IExternalEquationSet.GetParameterValues(object[])" />
        Severity IExternalEquationSet.GetParameterValues(object[] values)
        {
            if (!IsValidArraySizeForParameterValues(values))
            {
                return Severity.Error;
            }

            // Offset 1 puts ap through theta into values[1..6] as boxed doubles; e.g. a row with
            // ap = 250 gives values[1] = 250.0, and values[0] then receives the type name.
            parameterValues.CopyTo(values, 1);
            values[0] = parameterType;
            return Severity.None;
        }

        /// <see cref="IExternalEquationSet.GetParameterValue(int, out object)" />
        Severity IExternalEquationSet.GetParameterValue(int index, out object value)
        {
            if (!IsValidParameterValueIndex(index))
            {
                value = null;
                return Severity.Error;
            }

            // Index 0 is the type string; indexes 1 to 6 read parameterValues[index - 1].
            if (index > 0)
            {
                value = parameterValues[index - 1];
            }
            else
            {
                value = parameterType;
            }
            return Severity.None;
        }

        #endregion

        #region Calcs

        /// <see cref="IExternalEquationSet.GetEquationResidual(int, out double, bool)" />
        public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            // No equations exist, so the residual is 0 and the result is Error.
            outResidual = 0;
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.GetAllEquationResiduals(int, double[], bool)" />
        Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivative)
        {
            throw new NotImplementedException("GetVectorEquationResiduals is not implemented");
        }

        /// <see cref="IExternalEquationSet.GetEquationDerivatives(int, double[])" />
        public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            return Severity.Error;
        }

        /// <see cref="IExternalEquationSet.CanSolve(int[])" />
        bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
        {
            return false;
        }

        /// <see cref="IExternalEquationSet.SetKnownVariables(int[])" />
        public void SetKnownVariables(int[] knownVariableIndexes)
        {
        }

        /// <see cref="IExternalEquationSet.Solve(int[])" />
        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
        {
            return Severity.Error;
        }
        #endregion

        /// <see cref="IExternalEquationSet.GetErrorInformation(out string)" />
        Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
        {
            // The newline is always present, so the text is "\n" even when both parts are empty;
            // severity is Error if either part is non-empty.
            errorDescription = calcErrorMessage + "\n" + errorMessage;
            return (string.IsNullOrEmpty(calcErrorMessage) && string.IsNullOrEmpty(errorMessage)) ? Severity.None : Severity.Error;
        }

        #region IDisposable Support

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
        }

        #endregion

        #region private methods

        private void SetError(string description)
        {
            // Wraps description in the EquationError resource format.
            errorMessage = string.Format(CultureInfo.InvariantCulture, Resources.EquationError, description);
        }

        private void ClearError()
        {
            errorMessage = string.Empty;
        }

        private bool IsValidArraySizeForParameterValues(object[] values)
        {
            // Clearing first means any successful check also erases an error left by an earlier,
            // unrelated call.
            ClearError();

            if (values.Length != ParameterCount)
            {
                // Example: a six-element array formats the mismatch message with 7 and 6.
                SetError(string.Format(CultureInfo.InvariantCulture, Resources.ParametersArraySizeMismatch, ParameterCount, values.Length));
                return false;
            }
            return true;
        }

        private bool IsValidParameterValueIndex(int index)
        {
            ClearError();

            if ((index < 0) || (index >= ParameterCount))
            {
                SetError(string.Format(CultureInfo.InvariantCulture, Resources.ParametersArrayIndexInvalid, ParameterCount));
                return false;
            }
            return true;
        }

        #endregion
    }

}
