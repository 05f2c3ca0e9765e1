using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.Stichlmair
{
    /// <summary>
    /// Defines the <see cref="StichlmairExternalEquationSet" />
    /// </summary>
    public sealed class StichlmairExternalEquationSet : IExternalEquationSet
    {
        private readonly double[] parameterValues;
        private string parameterType;
        /// <summary>
        /// Position in this array is the index used by Set/GetParameterValue. ParameterCount and
        /// ParameterDataTypes must stay aligned with it.
        /// </summary>
        static readonly string[] ParameterNames = new[] { "Type", "a", "epsilon", "C1", "C2", "C3" };
        static readonly DataType[] ParameterDataTypes = new[] { DataType.String, DataType.Double, DataType.Double, DataType.Double, DataType.Double, DataType.Double };
        private const int ParameterCount = 6;
        private string errorMessage;
        string calcErrorMessage;

        private readonly IReadOnlyDictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap;

        /// <summary>
        /// Index of the one string parameter. Indices 1 to 5 map to parameterValues[index - 1], so
        /// "a" is slot 0 and "C3" is slot 4.
        /// </summary>
        const int Type = 0;
        /// <summary>
        /// Initializes a new instance of the <see cref="StichlmairExternalEquationSet"/> class.
        /// </summary>
        /// <param name="coefDataMap">The coef data map.</param>
        public StichlmairExternalEquationSet(IReadOnlyDictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap)
        {
            this.coefDataMap = coefDataMap;
            // Five slots for a, eps, C1, C2 and C3, filled from the table for the default type
            // below, or later for the type set or the values entered for "Other".
            parameterValues = new double[5];
            //Initialize Montz Packing B1-300 (300 m2/m3 - Structured) default correlation type
            //These values will be replaced when user sets the type in property view
            parameterType = "Montz B1 300 (300 m2/m3 - Structured)";
            GetCoefficientValues(parameterType, out _);
        }

        /// <summary>
        /// The Initialize.
        /// </summary>
        /// <param name="knownVariables">The known variables<see cref="int[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity Initialize(int[] knownVariables)
        {
            return Severity.None;
        }

        /// <summary>
        /// Gets the derivatives of one equation in model w.r.t variables.
        /// </summary>
        /// <param name="equationNumber">The equation number.</param>
        /// <param name="outDerivatives">The out derivatives.</param>
        /// <returns></returns>
        /// <exception cref="NotImplementedException"></exception>
        public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
            => throw new NotImplementedException();

        /// <summary>
        /// The NeedsInitialization.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool NeedsInitialization() => false;

        /// <summary>
        /// Gets the EquationCount.
        /// </summary>
        int IExternalEquationSet.EquationCount => 0;

        /// <summary>
        /// Gets the VariableCount.
        /// </summary>
        int IExternalEquationSet.VariableCount => 0;

        /// <summary>
        /// Gets the ParameterCount.
        /// </summary>
        int IExternalEquationSet.ParameterCount => ParameterCount;

        /// <summary>
        /// Gets the equation names.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.EquationNames => null;

        /// <summary>
        /// Gets the variable names.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.VariableNames => null;

        /// <summary>
        /// Gets the ParameterNames.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.ParameterNames => ParameterNames;

        /// <summary>
        /// Gets the ParameterDataTypes.
        /// </summary>
        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => ParameterDataTypes;

        #region IExternalEquationSet Members
        /// <summary>
        /// The GetEquationDescription.
        /// </summary>
        /// <param name="equationNumber">The equationNumber<see cref="int"/></param>
        /// <param name="description">The description<see cref="string"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetEquationDescription(int equationNumber, out string description)
        {
            // This set has no equations or variables and only carries parameters, so every
            // equation and variable member reports Error.
            description = "There are no equations implemented";
            return Severity.Error;
        }

        /// <summary>
        /// The GetVariableIncidence.
        /// </summary>
        /// <param name="equationNumber">The equationNumber<see cref="int"/></param>
        /// <param name="incidence">The incidence<see cref="int[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            incidence = Array.Empty<int>();
            return Severity.Error;
        }

        /// <summary>
        /// The SetAllVariableValues.
        /// </summary>
        /// <param name="values">The values<see cref="double[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity SetAllVariableValues(double[] values)
        {
            return Severity.Error;
        }

        /// <summary>
        /// The SetVariableValue.
        /// </summary>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="value">The value<see cref="double"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity SetVariableValue(int index, double value)
        {
            return Severity.Error;
        }

        /// <summary>
        /// The GetAllVariableValues.
        /// </summary>
        /// <param name="values">The values<see cref="double[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetAllVariableValues(double[] values)
        {
            return Severity.Error;
        }

        /// <summary>
        /// The GetVariableValue.
        /// </summary>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="value">The value<see cref="double"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetVariableValue(int index, out double value)
        {
            value = 0.0;
            return Severity.Error;
        }

        /// <summary>
        /// The GetVariableLimits.
        /// </summary>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="minValue">The minValue<see cref="double"/></param>
        /// <param name="maxValue">The maxValue<see cref="double"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            minValue = 0.0;
            maxValue = 0.0;
            return Severity.Error;
        }

        /// <summary>
        /// The SetParameterValues.
        /// </summary>
        /// <param name="values">The values<see cref="object[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        Severity IExternalEquationSet.SetParameterValues(object[] values)
        {
            if (!IsValidArraySizeForParameterValues(values))
            {
                return Severity.Error;
            }

            // Where is lazy and Any stops at the first match, so entries after the first failing
            // one are never applied. Entries are set in array order, so the Type at index 0 takes
            // effect before the numeric entries are checked against "Other".
            var errors = values.Where((t, i) =>
                             {
                                 var externalEquationSet = (IExternalEquationSet)this;
                                 return externalEquationSet.SetParameterValue(i, t) == Severity.Error;
                             });

            return errors.Any() ? Severity.Error : Severity.None;
        }

        /// <summary>
        /// The SetParameterValue.
        /// </summary>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="value">The value<see cref="object"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        Severity IExternalEquationSet.SetParameterValue(int index, object value)
        {
            // Each validity check clears errorMessage first, so only the latest check's message
            // remains.
            if (!IsValidParameterValueIndex(index))
            {
                return Severity.Error;
            }
            string typeString = value as string;

            if (typeString != null && index == Type)
            {
                // Stored before the lookup, so an unknown name still becomes the current type. In
                // that case the call returns Error and the coefficients keep their previous
                // values.
                parameterType = typeString;
                calcErrorMessage = string.Empty;
                //If parameter type is Other, the current values stay until the user enters others.
                if (typeString.Equals("Other", StringComparison.Ordinal)) { return Severity.None; }

                //If not other type, we will get coefficient values from coefficient data map
                if (GetCoefficientValues(typeString, out var paramValue)) return paramValue;
            }
            //Set equation set parameters
            //if it is other type then we will store values given by user 
            else if (parameterType.Equals("Other", StringComparison.Ordinal))
            {
                // Numeric values are stored only while the type is "Other". For a table type they
                // are ignored and the looked-up values stay. The cast needs a boxed double; an int
                // or a string throws InvalidCastException.
                parameterValues[index - 1] = (double)value;
            }

            // Also reached after a successful table lookup, because GetCoefficientValues returns
            // false in that case.
            return Severity.None;
        }

        /// <summary>
        /// Fills the parameter values from the coefficients of the given packing type.
        /// </summary>
        /// <param name="stringValue"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        private bool GetCoefficientValues(string stringValue, out Severity parameterValue)
        {
            // Returns true only when the lookup failed, which tells the caller to return the Error
            // in parameterValue. On success it returns false with None. The table must contain a
            // Correlation named "Stichlmair".
            if (!coefDataMap.TryGetValue("Stichlmair", out var coefData)) return InvalidCorrelation(out parameterValue);

            // Type names are compared ordinally and case-sensitively. If a type is listed twice,
            // the first entry wins.
            var sch = coefData.FirstOrDefault(e => e.Type == stringValue);
            if (sch != null)
            {
                parameterValues[0] = sch.a;
                parameterValues[1] = sch.eps;
                parameterValues[2] = sch.C1;
                parameterValues[3] = sch.C2;
                parameterValues[4] = sch.C3;
            }
            else return InvalidCorrelation(out parameterValue);
            parameterValue = Severity.None;
            return false;
        }

        private bool InvalidCorrelation(out Severity parameterValue)
        {
            // Written to calcErrorMessage, which is cleared when the type is next set, so after a
            // failed lookup GetErrorInformation reports Error until then.
            calcErrorMessage = string.Format(CultureInfo.InvariantCulture, Resources.EquationError, "Invalid correlation ");
            parameterValue = Severity.Error;
            return true;
        }

        /// <summary>
        /// The GetParameterValues.
        /// </summary>
        /// <param name="values">The values<see cref="object[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        Severity IExternalEquationSet.GetParameterValues(object[] values)
        {
            if (!IsValidArraySizeForParameterValues(values))
            {
                return Severity.Error;
            }

            // Fills indices 1 to 5 with boxed doubles, then index 0 gets the type, matching the
            // ParameterNames order. The length check above guarantees six slots.
            parameterValues.CopyTo(values, 1);
            values[Type] = parameterType;
            return Severity.None;
        }

        /// <summary>
        /// The GetParameterValue.
        /// </summary>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="value">The value<see cref="object"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        Severity IExternalEquationSet.GetParameterValue(int index, out object value)
        {
            if (!IsValidParameterValueIndex(index))
            {
                value = null;
                return Severity.Error;
            }

            if (index > Type)
            {
                // Example: index 3 ("C1") reads parameterValues[2].
                value = parameterValues[index - 1];
            }
            else // must be index == Type
            {
                value = parameterType;
            }
            return Severity.None;
        }

        /// <summary>
        /// The GetEquationResidual.
        /// </summary>
        /// <param name="equationNumber">The equationNumber<see cref="int"/></param>
        /// <param name="outResidual">The outResidual<see cref="double"/></param>
        /// <param name="calculateDerivative">The calculateDerivative<see cref="bool"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            outResidual = 0.0;
            return Severity.Error;
        }

        /// <summary>
        /// The GetAllEquationResiduals.
        /// </summary>
        /// <param name="equationNumber">The equationNumber<see cref="int"/></param>
        /// <param name="outResiduals">The outResiduals<see cref="double[]"/></param>
        /// <param name="calculateDerivative">The calculateDerivative<see cref="bool"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivative)
        {
            throw new NotImplementedException("GetVectorEquationResiduals is not implemented");
        }

        /// <summary>
        /// The GetEquationDerivatives.
        /// </summary>
        /// <param name="equationNumber">The equationNumber<see cref="int"/></param>
        /// <param name="outDerivatives">The outDerivatives<see cref="double[]"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            return Severity.Error;
        }

        /// <summary>
        /// The CanSolve.
        /// </summary>
        /// <param name="knownVariableIndexes">The knownVariableIndexes<see cref="int[]"/></param>
        /// <returns>The <see cref="bool"/></returns>
        bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
        {
            return false;
        }

        /// <summary>
        /// The SetKnownVariables.
        /// </summary>
        /// <param name="knownVariableIndexes">The knownVariableIndexes<see cref="int[]"/></param>
        public void SetKnownVariables(int[] knownVariableIndexes)
        {

        }

        /// <summary>
        /// The Solve.
        /// </summary>
        /// <param name="knownVariableIndexes">The knownVariableIndexes.</param>
        /// <returns></returns>
        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
        {
            return Severity.Error;
        }

        /// <summary>
        /// The GetErrorInformation.
        /// </summary>
        /// <param name="errorDescription">The errorDescription<see cref="string"/></param>
        /// <returns>The <see cref="Severity"/></returns>
        Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
        {
            // Both messages are joined even when one is empty, so the text may start or end with a
            // newline. Error is returned if either one is set.
            errorDescription = calcErrorMessage + "\n" + errorMessage;
            if (string.IsNullOrEmpty(calcErrorMessage) && string.IsNullOrEmpty(errorMessage))
            {
                return Severity.None;
            }
            return Severity.Error;
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// The Dispose.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// The SetError.
        /// </summary>
        /// <param name="description">The description.<see cref="string"/></param>
        private void SetError(string description)
        {
            errorMessage = string.Format(CultureInfo.InvariantCulture, Resources.EquationError, description);
        }

        /// <summary>
        /// The ClearError.
        /// </summary>
        private void ClearError()
        {
            errorMessage = string.Empty;
        }

        /// <summary>
        /// The IsValidArraySizeForParameterValues.
        /// </summary>
        /// <param name="values">The values<see cref="object[]"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool IsValidArraySizeForParameterValues(object[] values)
        {
            ClearError();
            // Only an array of exactly six entries passes. The message reports the expected and
            // actual counts.
            if (values.Length != ParameterCount)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, Resources.ParametersArraySizeMismatch, ParameterCount, values.Length));
                return false;
            }
            return true;
        }


        /// <summary>
        /// The IsValidParameterValueIndex.
        /// </summary>
        /// <param name="index">The index<see cref="int"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool IsValidParameterValueIndex(int index)
        {
            ClearError();
            // Valid indices are 0 to 5.
            if (index < 0 || index >= ParameterCount)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, Resources.ParametersArrayIndexInvalid, ParameterCount));
                return false;
            }
            return true;
        }


        #endregion
    }
}
