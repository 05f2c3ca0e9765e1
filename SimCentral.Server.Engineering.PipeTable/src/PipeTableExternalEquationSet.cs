/*
 * Evaluates two equations that tie a diameter D and a thickness Thk to one pipe, chosen by string
 * parameters for size and schedule, over five variables. Setting the size parameter rewrites a
 * fixed derivative table. GetEquationResidual then takes one of three paths: a table size looked
 * up in the schedule, "Other", which copies DOther and ThkOth, or a next-larger option, which
 * takes the first usable pipe at least as large as the PipeD value and writes that pipe's size
 * back into the third parameter. The schedule map comes from the creating equation set type and is
 * only read here. The set never solves on its own; it only reports residuals, derivatives and its
 * latest errors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using SimSci.SimCentral.Interfaces;

using StringComparison = System.StringComparison;


namespace SimCentral.Server.Engineering.PipeTable
{
    /// <summary>
    /// IExternalEquatioSet for pipe.
    /// </summary>
    public sealed class PipeTableExternalEquationSet : IExternalEquationSet
    {
        #region Private Fields

        // Memory for variables.
        private readonly double[] variableValues;    

        // Memory for derivatives.
        private readonly double[][] derivatives;

        /// <summary>
        /// Parameter values
        /// Use another field for storing parameter values of non string types.
        /// </summary>
        private readonly string[] parameterValues;

        // Name of all variables. 
        private static readonly string[] VariableNames =
        {
            "D",
            "DOther",
            "PipeD",
            "Thk",
            "ThkOth"
        };

        // Name of all parameters. 
        private static readonly string[] ParameterNames = 
        {
            "Size",
            "Sch",
            "NextLargerSize"
        };

        // Type of all parameters. 
        private static readonly DataType[] ParameterDataTypes = 
        {
            DataType.String,
            DataType.String,
            DataType.String
        };

        // Name of equations.
        private static readonly string[] EquationNames =
        {
            "CalD",
            "CalThk"
        };

        // Number of variables.
        private const int VariableCount = 5;

        // Number of equations.
        private const int EquationCount = 2;

        // Number of parameters.
        private const int ParameterCount = 3;
        
        /// <summary>
        /// Size options that choose the next larger pipe; a Rev1 standard can add its own option
        /// through nextLargerStandard.
        /// </summary>
        private const string NextLargerNps = "NextLargerNPS";

        private const string NextLargerDn = "NextLargerDN";

        /// <summary>
        /// Size option that takes D and Thk from the DOther and ThkOth variables instead of from a
        /// table.
        /// </summary>
        private const string OtherSize = "Other";

        /// <summary>
        /// A size that starts with this prefix, in any letter case, is matched against DnSize
        /// rather than Size.
        /// </summary>
        private const string DnSizePrefix = "DN";

        // Give descriptions for equations.
        private static readonly string[] EquationDescriptions = 
        {
            "D=PipeD",
            "Thk=ThkD"
        };

        // Equation numbers without order dependent
        private const int EqnCalcD = 0;

        private const int EqnCalThk = 1;
        #endregion

        #region Private Fields

        /// <summary>
        /// Set by the validation helpers and GetEquationDerivatives. Those calls clear it first, so
        /// it only ever holds the failure of the latest such call.
        /// </summary>
        private string errorMessage;

        /// <summary>
        /// Holds the latest residual failure and is cleared at the start of every
        /// GetEquationResidual call.
        /// </summary>
        private string calcErrorMessage;

        private readonly IReadOnlyDictionary<string, IReadOnlyList<PipeDatum>> pipeDataMap;

        /// <summary>
        /// Null when built from a bare map, so only the two fixed next-larger options apply then.
        /// </summary>
        private readonly string nextLargerStandard;

        #endregion

        #region Constructors, Destructor

        /// <summary>
        /// Construct a new instance of PipeTableExternalEquationSet.
        /// </summary>
        public PipeTableExternalEquationSet(IReadOnlyDictionary<string, IReadOnlyList<PipeDatum>> pipeDataMap)
        {
            this.pipeDataMap = pipeDataMap;
            variableValues = new double[VariableCount];


            // Each equation gets one derivative slot per entry of its Incidence row, in the same
            // order. Equation 0's slots line up with the variable indexes, because D, DOther and
            // PipeD are 0, 1 and 2, while equation 1 needs the CalThkEqn positions.
            derivatives = new double[EquationCount][];
            for (var i = 0; i < EquationCount; i++)
            {
                derivatives[i] = new double[Incidence[i].Length];
            }

            // These starting derivatives match the next-larger pattern from SetDerivates, which
            // fits the default size option below. D in equation 0 and Thk in equation 1 stay at
            // 1.0 in every state.
            derivatives[EqnCalcD][D] = 1.0;
            derivatives[EqnCalcD][PipeD] = 1.0;

            parameterValues = new string[ParameterCount];
            // The defaults are assigned directly, not through SetParameterValue, so SetDerivates
            // does not run for them.
            parameterValues[0] = NextLargerNps;
            parameterValues[1] = "40";
            parameterValues[2] = "1in";

            derivatives[EqnCalThk][CalThkEqnPipeD] = 1.0;
            derivatives[EqnCalThk][CalThkEqnThk] = 1.0;

        }

        /// <summary>
        /// Construct a new instance over the pipe data of one standard (revision 1). The standard's
        /// own size option, "NextLarger" followed by its name, picks the next larger pipe too.
        /// </summary>
        public PipeTableExternalEquationSet(Rev1.PipeData pipeData) : this(pipeData.PipeDataMap)
        {
            // PipeData appends "NextLarger" plus the standard's name after the table sizes, so
            // this finds that entry; for the DN standard it equals NextLargerDn. It stays null if
            // loading failed before the entry was added. The chained constructor has already run
            // by this point.
            nextLargerStandard = pipeData.AvailableSizes.FirstOrDefault(e => e.StartsWith("NextLarger", StringComparison.Ordinal));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the equation set.
        /// </summary>
        /// <param name="knownVariables">Known variables array.</param>
        public Severity Initialize(int[] knownVariables)
        {
            // There is nothing to prepare, because all state is built in the constructor and in
            // the parameter setters.
            return Severity.Ok;
        }

        /// <summary>
        /// Determine wether it requires initialization to call Solve.
        /// </summary>
        public bool NeedsInitialization()
        {
            return false;
        }

        #endregion

        #region IExternalEquationSet Implementation
        int IExternalEquationSet.EquationCount => EquationCount;

        int IExternalEquationSet.VariableCount => VariableCount;

        int IExternalEquationSet.ParameterCount => ParameterCount;

        /// <summary>
        /// Returns the list of equation names.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.EquationNames => EquationNames;

        /// <summary>
        /// Returns the list of variable names.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.VariableNames => VariableNames;

        /// <summary>
        /// Returns the list of parameter names.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.ParameterNames => ParameterNames;

        /// <summary>
        /// Returns the list of parameter data types.
        /// </summary>
        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => ParameterDataTypes;

        Severity IExternalEquationSet.GetEquationDescription(int equationNumber, out string descr)
        {
            descr = EquationDescriptions[equationNumber];
            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            // Hands back the static incidence row itself, not a copy.
            incidence = Incidence[equationNumber];
            return Severity.Ok;
        }

        /// <summary>
        /// The array must hold exactly VariableCount (5) values; otherwise nothing is copied and
        /// the reason goes to errorMessage.
        /// </summary>
        Severity IExternalEquationSet.SetAllVariableValues(double[] values)
        {
            if (!IsValidArraySizeForVariableValues(values))
            {
                return Severity.Error;
            }

            values.CopyTo(variableValues, 0);

            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetVariableValue(int index, double value)
        {
            if (!IsValidVariableValueIndex(index))
            {
                return Severity.Error;
            }

            variableValues[index] = value;

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetAllVariableValues(double[] values)
        {
            if (!IsValidArraySizeForVariableValues(values))
            {
                return Severity.Error;
            }

            variableValues.CopyTo(values, 0);

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetVariableValue(int index, out double value)
        {
            if (!IsValidVariableValueIndex(index))
            {
                // Infinity marks the out value as unusable when the index is outside 0 to 4.
                value = double.PositiveInfinity;
                return Severity.Error;
            }

            value = variableValues[index];

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            // No variable has limits; clearing here drops an earlier validation error.
            ClearError();
            minValue = null;
            maxValue = null;

            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetParameterValues(object[] values)
        {
            if (!IsValidArraySizeForParameterValues(values))
            {
                return Severity.Error;
            }

            // Values are applied in order and the loop stops at the first failure, so parameters
            // set before it stay changed.
            for (var i = 0; i < values.Length; i++)
            {
                var status = ((IExternalEquationSet)this).SetParameterValue(i, values[i]);
                if (status == Severity.Error)
                {
                    return Severity.Error;
                }
            }

            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetParameterValue(int index, object value)
        {
            if (!IsValidParameterValueIndex(index))
            {
                return Severity.Error;
            }

            // Only strings are accepted. A value of any other type, or null, leaves the parameter
            // unchanged and returns Error without setting an error message.
            var newParameterValue = value as string;
            if (newParameterValue != null)
            {
                // Changing the size option rewrites the derivative pattern before the value is
                // stored, so GetEquationDerivatives matches the path the next residual takes.
                if (index == 0)
                {
                    SetDerivates(newParameterValue);
                }

                parameterValues[index] = newParameterValue;

                return Severity.Ok;
            }

            return Severity.Error;
        }

        Severity IExternalEquationSet.GetParameterValues(object[] values)
        {
            if (!IsValidArraySizeForParameterValues(values))
            {
                return Severity.Error;
            }

            // A string[] copies into object[] through array covariance, and the target must be
            // exactly ParameterCount long.
            parameterValues.CopyTo(values, 0);

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetParameterValue(int index, out object value)
        {
            if (!IsValidParameterValueIndex(index))
            {
                value = null;
                return Severity.Error;
            }

            value = parameterValues[index];

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            // Calculate equation either Eqn_D or Eqn_Thk.
            ClearCalcError();
            // Slot 0 holds the size option and slot 1 the schedule name. The schedule must exist
            // in the map for every size option, Other included. calculateDerivative is ignored;
            // derivatives come from GetEquationDerivatives.
            var sizeToUse = parameterValues[0];
            var schedule = parameterValues[1];
            IReadOnlyList<PipeDatum> pipeDataForSch;

            if (!pipeDataMap.TryGetValue(schedule, out pipeDataForSch))
            {
                SetCalcError(out outResidual, "Invalid Schedule " + schedule);
                return Severity.Error;
            }

            // The next-larger check runs first, then Other; every remaining size is looked up as a
            // table size.
            if (IsNextLarger(sizeToUse))
            {
                return CalculateForNextLargerSize(equationNumber, out outResidual, pipeDataForSch, schedule);
            }
            
            if (sizeToUse == OtherSize)
            {
                // Once the schedule is found, the Other path always returns Ok.
                CalculateForOtherSize(equationNumber, out outResidual);
            }
            else
            {
                return CalculateForStandardSize(equationNumber, out outResidual, sizeToUse, pipeDataForSch);
            }

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivative)
        {
            throw new NotImplementedException("GetVectorEquationResiduals is not implemented");
        }

        Severity IExternalEquationSet.GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            ClearError();

            if (equationNumber >= EquationCount)
            {
                return Severity.Error;
            }

            // The required length depends on the size option, as
            // MinimumNumberOfVariablesIncidenceInEquation decides. Entries are copied in Incidence
            // order, one per slot of outDerivatives.
            if (outDerivatives.Length < MinimumNumberOfVariablesIncidenceInEquation())
            {
                SetError("mismatch in actual and expected number of variables.");
                return Severity.Error;
            }

            for (var i = 0; i < outDerivatives.Length; i++)
            {
                outDerivatives[i] = derivatives[equationNumber][i];
            }

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            throw new NotImplementedException("GetVectorEquationDerivatives is not implemented.");
        }

        /// <summary>
        /// CanSolve and Solve always decline, so this set only supplies residuals and derivatives.
        /// </summary>
        bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
        {
            return false;
        }

        /// <summary>
        /// Sets the known variables; nothing is stored.
        /// </summary>
        /// <param name="knownVariableIndexes">Indexes of the known variables.</param>
        public void SetKnownVariables(int[] knownVariableIndexes)
        {
        }

        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
        {
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
        {
            // calcErrorMessage starts out null and concatenates as empty, so with no errors the
            // text is a single newline and the status is Ok.
            errorDescription = calcErrorMessage + "\n" + errorMessage;

            return string.IsNullOrEmpty(calcErrorMessage) && string.IsNullOrEmpty(errorMessage) ? Severity.Ok : Severity.Error;
        }

        /// <summary>
        /// Override of Dispose for clean up.
        /// </summary>
        public void Dispose()
        {            
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns 3 for every next-larger option, because IsNextLarger covers NextLargerNPS,
        /// NextLargerDN and the standard's own option. It returns 2 for Other and 1 for any table
        /// size.
        /// </summary>
        private int MinimumNumberOfVariablesIncidenceInEquation()
        {
            if (IsNextLarger(parameterValues[0]))
            {
                return 3;
            }

            switch (parameterValues[0])
            {
                case NextLargerNps:
                case NextLargerDn:
                    return 3;

                case OtherSize:
                    return 2;

                default:
                    return 1;
            }
        }

        /// <summary>
        /// Walks the schedule in table order to the first pipe that is not skipped and whose
        /// diameter is at least the current size. The current size is read from variable slot 2,
        /// the PipeD slot, because NextLargerSize and PipeD share the value 2. Example: diameters
        /// 2.0, 3.5 (skipped) and 4.0 with a current size of 3.0 stop at index 2, diameter 4.0.
        /// </summary>
        private Severity CalculateForNextLargerSize(int equationNumber, out double outResidual, IReadOnlyList<PipeDatum> pipeDataForSch, string schedule)
        {
            var currentSize = variableValues[NextLargerSize];
            var pipeSchIndex = 0;
            while (pipeSchIndex < pipeDataForSch.Count)
            {
                if (pipeDataForSch[pipeSchIndex].Skip || pipeDataForSch[pipeSchIndex].Diameter < currentSize)
                {
                    pipeSchIndex++;
                }

                else
                {
                    break;
                }
            }

            // The current Diameter or Thickness exceeds the largest pipe.
            if (pipeSchIndex > pipeDataForSch.Count-1)
            {
                // Nothing is large enough, so the index steps back from one past the end over
                // skipped entries to the last usable pipe. With the list above, a current size of
                // 5.0 ends at index 2; an empty or fully skipped schedule ends at -1.
                do
                {
                    pipeSchIndex--;
                } while (pipeSchIndex >= 0 && pipeDataForSch[pipeSchIndex].Skip);       // Not probable for Skip to be at the end
                                                                                        // but still protect.
            }

            if (pipeSchIndex < 0)
            {
                // No usable pipe exists, so the residual becomes infinity and the message names
                // the schedule.
                SetCalcError(out outResidual, string.Format(CultureInfo.InvariantCulture, Resources.NoDataForSchedule, schedule));
                return Severity.Error;
            }

            // Return data of the next larger pipe.
            if (equationNumber == EqnCalThk)
            {
                outResidual = variableValues[Thk] - pipeDataForSch[pipeSchIndex].Thickness;
            }
            else
            {
                // Only the diameter path writes the chosen size back to parameter 2: DnSize when
                // the option is NextLargerDN, and Size for NextLargerNPS or any other standard's
                // own option. Any equation number other than EqnCalThk takes this path.
                parameterValues[2] = parameterValues[0] == NextLargerDn ? pipeDataForSch[pipeSchIndex].DnSize : pipeDataForSch[pipeSchIndex].Size;
                outResidual = variableValues[D] - pipeDataForSch[pipeSchIndex].Diameter;
            }
            return Severity.Ok;
        }

        private void CalculateForOtherSize(int equationNumber, out double outResidual)
        {
            // Calculate equation either Eqn_D or Eqn_Thk for Other Size.
            if (equationNumber == EqnCalcD)
            {
                // Residuals are plain differences; for example, D = 0.10 and DOther = 0.08 give
                // 0.02. Any equation number other than EqnCalcD goes to the thickness branch.
                outResidual = variableValues[D] - variableValues[DOther];
            }
            else
            {
                outResidual = variableValues[Thk] - variableValues[ThkOth];
            }
        }

        private Severity CalculateForStandardSize(int equationNumber, out double outResidual, string size, IEnumerable<PipeDatum> pipeDataForSch)
        {
            PipeDatum pipeDatum;
            // The DN prefix test ignores letter case, but the match itself is exact and
            // case-sensitive. The first matching entry wins, and Skip is not checked here.
            if (size.StartsWith(DnSizePrefix, StringComparison.OrdinalIgnoreCase))
            {
                pipeDatum = pipeDataForSch.FirstOrDefault(e => e.DnSize == size);
            }
            else
            {
                pipeDatum = pipeDataForSch.FirstOrDefault(e => e.Size == size);
            }

            if (pipeDatum != null)
            {
                // Equation 0 compares D with the pipe's diameter; any other equation number
                // compares Thk with its thickness.
                var pipeValue = equationNumber == EqnCalcD ? pipeDatum.Diameter : pipeDatum.Thickness;
                var index = equationNumber == EqnCalcD ? D : Thk;
                outResidual = variableValues[index] - pipeValue;
            }
            else
            {
                // An unknown size sets an infinite residual, and the message names both the size
                // and the schedule.
                SetCalcError(out outResidual, size + " is invalid Size for Sch " + parameterValues[1]);
                return Severity.Error;
            }
            return Severity.Ok;
        }

        /// <summary>
        /// Next larger turns on PipeD in both equations and turns off DOther and ThkOth. Other puts
        /// -1 on DOther and ThkOth and turns PipeD off. A table size leaves only the fixed D and
        /// Thk entries at 1.
        /// </summary>
        private void SetDerivates(string stringValue)
        {
            if (IsNextLarger(stringValue))
            {
                // Diameter variable not necessary.
                derivatives[EqnCalcD][DOther] = 0.0;

                derivatives[EqnCalcD][PipeD] = 1.0;

                // Pipe Diameter selects the thickness for 2nd Eqn.
                derivatives[EqnCalThk][CalThkEqnPipeD] = 1.0;

                // ThkOth variable is not required for 2nd Eqn.
                derivatives[EqnCalThk][CalThkEqnThkOth] = 0.0;
            }
            else if (stringValue == OtherSize)
            {
                derivatives[EqnCalcD][DOther] = -1.0;

                // No need of Pipe Diameter.
                derivatives[EqnCalcD][PipeD] = 0.0;

                // No need of Pipe Diameter for thickness.
                derivatives[EqnCalThk][CalThkEqnPipeD] = 0.0;

                // Calc thickness Eqn requires Variable ThkOth.
                derivatives[EqnCalThk][CalThkEqnThkOth] = -1.0;
            }
            else
            {
                derivatives[EqnCalcD][DOther] = 0.0;
                derivatives[EqnCalcD][PipeD] = 0.0;

                derivatives[EqnCalThk][CalThkEqnPipeD] = 0.0;
                derivatives[EqnCalThk][CalThkEqnThkOth] = 0.0;
            }
        }

        private bool IsNextLarger(string size)
        {
            // Compares with ordinal string equality. A null nextLargerStandard never matches,
            // because the stored size option is always a non-null string.
            return size == NextLargerNps || size == NextLargerDn || size == nextLargerStandard;
        }

        private void SetCalcError(out double outResidual, string description)
        {
            // Infinity marks the residual as unusable, and the message is kept for
            // GetErrorInformation.
            outResidual = double.PositiveInfinity;

            calcErrorMessage = "PipeTable external equation error : " + description;
        }

        private void SetError(string description)
        {
            errorMessage = "PipeTable external equation error : " + description;
        }

        private void ClearError()
        {
            errorMessage = string.Empty;
        }

        private void ClearCalcError()
        {
            calcErrorMessage = string.Empty;
        }

        private bool IsValidArraySizeForVariableValues(Array values)
        {
            // Each validation clears errorMessage first, so a passing check wipes out an earlier
            // failure.
            ClearError();

            if (values.Length != VariableCount)
            {
                SetError("variables array size mismatch. Expected size is " + VariableCount + " but actual recieved size is " + values.Length);
                return false;
            }

            return true;
        }

        private bool IsValidVariableValueIndex(int index)
        {
            ClearError();

            if (index < 0 || index >= VariableCount)
            {
                SetError("index into variables array is invalid. Valid index value should be greater than or equal to 0 and less than " + VariableCount);
                return false;
            }

            return true;
        }

        private bool IsValidArraySizeForParameterValues(object[] values)
        {
            ClearError();

            if (values.Length != ParameterCount)
            {
                SetError("parameters array size mismatch. Expected size is " + ParameterCount + " but actual recieved size is " + values.Length);
                return false;
            }

            return true;
        }

        private bool IsValidParameterValueIndex(int index)
        {
            ClearError();

            if (index < 0 || index >= ParameterCount)
            {
                SetError("index into parameters array is invalid. Valid index value should be greater than or equal to 0 and less than " + ParameterCount);
                return false;
            }

            return true;
        }
        #endregion

        #region Incidence Matrix

        /// <summary>
        /// Indexes into variableValues, in the same order as VariableNames.
        /// </summary>
        private const int D = 0;
        private const int DOther = 1;
        private const int PipeD = 2;
        private const int Thk = 3;
        private const int ThkOth = 4;
        /// <summary>
        /// Parameter positions. NextLargerSize also serves as the variable index read in
        /// CalculateForNextLargerSize, where 2 is the PipeD slot.
        /// </summary>
        private const int Size = 0;
        private const int Sch = 1;
        private const int NextLargerSize = 2;

        // Store variable incidence for each equation.
        private static readonly int[][] Incidence =
        {
            new[] { D, DOther, PipeD },
            new[] { PipeD, Thk, ThkOth }
        };

        // Positions of the variables in the thickness equation.
        private const int CalThkEqnPipeD = 0;
        /// <summary>
        /// Positions within Incidence[1] that index derivatives[EqnCalThk]; the Thk slot is set
        /// once in the constructor and never changed.
        /// </summary>
        private const int CalThkEqnThk = 1;
        private const int CalThkEqnThkOth = 2;
        #endregion
    }
}
