/*
 * Poses the single-phase state of pure ortho- or parahydrogen as residuals for a host solver,
 * reading every property from the IProperties it is given. The host writes the ten variables into
 * v, then calls GetEquationResidual per equation. With calculateDerivative set, that call also
 * fills the equation's row in derivatives, which GetEquationDerivatives hands back, so a row is
 * only current after such a call. Each residual call first checks T and rho against the equation
 * of state's range; outside it, the call stores the message for GetErrorInformation and returns
 * Error. The set never solves itself, so the host works only from residuals and derivatives.
 */
namespace SimCentral.Thermo.Fluids.Hydrogen
{
    using System;
    using System.Collections.Generic;
    using SimSci.SimCentral.Interfaces;

    /// <summary>
    /// Equation set for single-phase pure ortho- or parahydrogen: eight equations in ten variables. The
    /// phase fractions follow the state's region. A state outside the equation of state's range gives
    /// Error, and GetErrorInformation says why.
    /// </summary>
    public sealed class PureHydrogenEquationSet : IExternalEquationSet
    {
        private readonly string name;
        /// <summary>
        /// Source of every property value and derivative: P, U, S and H take only T and rho, and MW
        /// is one value for all states.
        /// </summary>
        private readonly IProperties properties;
        /// <summary>
        /// One row per equation, in the variable order of its Incidence row. A row is overwritten
        /// only by LoadJacobianForHydrogenEquation and holds zeros until the first such call.
        /// </summary>
        private readonly double[][] derivatives;
        /// <summary>
        /// Current values of the ten variables, indexed by the constants below in the order of
        /// Variables.
        /// </summary>
        private readonly double[] v;

        /// <summary>
        /// Error state that GetErrorInformation reports: it is set when a residual call finds T and
        /// rho out of range, and cleared by the next in-range call.
        /// </summary>
        private string lastMessage;
        private Severity lastSeverity;

        private const int VariableCount = 10;
        private const int EquationCount = 8;
        /// <summary>
        /// Indexes into v; each must equal the position of its name in Variables.
        /// </summary>
        private const int _P = 0;
        private const int _T = 1;
        private const int _VF = 2;
        private const int _LF = 3;
        private const int _MW = 4;
        private const int _H = 5;
        private const int _V = 6;
        private const int _U = 7;
        private const int _S = 8;
        private const int _rho = 9;

        private static readonly List<string> Variables = new List<string> { "P", "T", "VF", "LF", "MW", "H", "V", "U", "S", "rho" };

        /// <summary>
        /// Equation numbers index this list, EqnText, Incidence and the switch cases in
        /// GetEquationResidual and LoadJacobianForHydrogenEquation, so all five must keep one
        /// order.
        /// </summary>
        private static readonly List<string> Equations = new List<string>
        {
            "Pressure", "Int. Energy", "Entropy", "Volume", "Enthalpy", "Molar Weight", "Vapor Fraction", "Liquid Fraction"
        };

        private static readonly List<string> EqnText = new List<string>
        {
            "P eqn", "U eqn", "S eqn", "V eqn", "H eqn", "MW eqn", "VF eqn", "LF eqn"
        };

        /// <summary>
        /// Each row lists the variables of one equation; its derivatives come in the same order.
        /// </summary>
        private static readonly int[][] Incidence =
        {
            new[] { _P, _T, _rho },
            new[] { _T, _U, _rho },
            new[] { _T, _S, _rho },
            new[] { _V, _rho },
            new[] { _T, _H, _rho },
            new[] { _MW },
            new[] { _VF },
            new[] { _LF }
        };

        public PureHydrogenEquationSet(string nameIn, IProperties properties)
        {
            name = nameIn;
            this.properties = properties;
            v = new double[VariableCount];
            derivatives = new double[EquationCount][];
            for (int i = 0; i < EquationCount; i++)
            {
                // Each row has as many entries as its equation has variables, e.g. three for the
                // pressure equation (P, T, rho) and one for the MW equation.
                derivatives[i] = new double[Incidence[i].Length];
            }

            // Starts at Ok with an empty message, so GetErrorInformation returns defined values
            // before any residual call.
            ClearErrors();
        }

        #region IExternalEquationSet Members

        public Severity Initialize(int[] knownVariables)
        {
            // Nothing to prepare, because every residual reads its inputs from v at call time.
            return Severity.Ok;
        }

        public bool NeedsInitialization()
        {
            return false;
        }

        int IExternalEquationSet.EquationCount => EquationCount;

        int IExternalEquationSet.VariableCount => VariableCount;

        int IExternalEquationSet.ParameterCount => 0;

        IReadOnlyList<string> IExternalEquationSet.EquationNames => Equations;

        IReadOnlyList<string> IExternalEquationSet.VariableNames => Variables;

        /// <summary>
        /// With ParameterCount zero there are no names or types, and every parameter method below
        /// returns Error.
        /// </summary>
        IReadOnlyList<string> IExternalEquationSet.ParameterNames => null;

        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => null;

        Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
        {
            errorDescription = lastMessage;
            return lastSeverity;
        }

        Severity IExternalEquationSet.GetAllVariableValues(double[] outValues)
        {
            // outValues needs room for all ten variables; CopyTo throws if it is shorter.
            v.CopyTo(outValues, 0);
            return Severity.Ok;
        }

        public void Dispose()
        {
        }

        Severity IExternalEquationSet.GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            // Returns the static row itself, which every instance shares, so a caller that writes
            // into it changes the incidence for all of them.
            incidence = Incidence[equationNumber];
            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetAllVariableValues(double[] values)
        {
            // values must hold at most ten entries, or CopyTo throws; a shorter array leaves the
            // later variables as they were.
            values.CopyTo(v, 0);
            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetVariableValue(int index, double value)
        {
            v[index] = value;
            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetVariableValue(int index, out double value)
        {
            value = v[index];
            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            // No variable has bounds; an out-of-range state shows up instead as Error from
            // GetEquationResidual.
            minValue = null;
            maxValue = null;
            return Severity.Ok;
        }

        Severity IExternalEquationSet.SetParameterValues(object[] values)
        {
            return Severity.Error;
        }

        Severity IExternalEquationSet.SetParameterValue(int index, object value)
        {
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetParameterValues(object[] value)
        {
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetParameterValue(int index, out object value)
        {
            value = null;
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetEquationDescription(int equationNumber, out string descr)
        {
            descr = EqnText[equationNumber];
            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            outResidual = 0;
            // InRange writes its message straight into lastMessage. On failure, outResidual stays
            // 0 and the derivative row keeps its old values.
            if (!properties.InRange(v[_T], v[_rho], out lastMessage))
            {
                lastSeverity = Severity.Error;
                return lastSeverity;
            }

            // Drops an error left by an earlier call, so GetErrorInformation describes only the
            // latest failing residual.
            ClearErrors();
            // Vapor and SuperCritical both count as vapor, so only a liquid state gives VF = 0 and
            // LF = 1; a supercritical state gives VF = 1 and LF = 0.
            bool vapor = properties.GetRegion(v[_T], v[_rho]) != Region.Liquid;
            switch (equationNumber)
            {
                case 0:
                    // Each residual is the variable minus the property, which is why the property
                    // derivatives enter the Jacobian with a minus sign.
                    outResidual = v[_P] - properties.P(v[_T], v[_rho]);
                    break;
                case 1:
                    outResidual = v[_U] - properties.U(v[_T], v[_rho]);
                    break;
                case 2:
                    outResidual = v[_S] - properties.S(v[_T], v[_rho]);
                    break;
                case 3:
                    // V rho - MW, as in the mixture sets, so that rho = 0 divides nothing.
                    outResidual = v[_V] * v[_rho] - properties.MW;
                    break;
                case 4:
                    outResidual = v[_H] - properties.H(v[_T], v[_rho]);
                    break;
                case 5:
                    outResidual = v[_MW] - properties.MW;
                    break;
                case 6:
                    outResidual = vapor ? v[_VF] - 1.0 : v[_VF];
                    break;
                case 7:
                    outResidual = vapor ? v[_LF] : v[_LF] - 1.0;
                    break;
            }

            if (calculateDerivative)
            {
                // Fills only derivatives[equationNumber], which is valid for the current v until v
                // changes.
                LoadJacobianForHydrogenEquation(equationNumber);
            }

            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivative)
        {
            throw new NotImplementedException("GetVectorEquationResiduals is not implemented yet.");
        }

        Severity IExternalEquationSet.GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            // outDerivatives needs at least Incidence[equationNumber].Length entries. It receives
            // what the last residual call with calculateDerivative computed for this equation.
            derivatives[equationNumber].CopyTo(outDerivatives, 0);
            return Severity.Ok;
        }

        Severity IExternalEquationSet.GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            throw new NotImplementedException("GetVectorEquationDerivatives is not implemented yet.");
        }

        bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
        {
            // Like the mixture set, this set is solved by the host through residuals and derivatives.
            return false;
        }

        public void SetKnownVariables(int[] knownVariableIndexes)
        {
        }

        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
        {
            return Severity.Error;
        }

        #endregion

        private void LoadJacobianForHydrogenEquation(int equationNumber)
        {
            // Entries follow the equation's Incidence row, so the 1.0 for the equation's own
            // variable is at index 0 in the P row but at index 1 in the U, S and H rows, where T
            // comes first.
            double[] row = derivatives[equationNumber];
            switch (equationNumber)
            {
                case 0: // P, T, rho
                    row[0] = 1.0;
                    row[1] = -properties.P_T(v[_T], v[_rho]);
                    row[2] = -properties.P_rho(v[_T], v[_rho]);
                    break;
                case 1: // T, U, rho
                    row[0] = -properties.U_T(v[_T], v[_rho]);
                    row[1] = 1.0;
                    row[2] = -properties.U_rho(v[_T], v[_rho]);
                    break;
                case 2: // T, S, rho
                    row[0] = -properties.S_T(v[_T], v[_rho]);
                    row[1] = 1.0;
                    row[2] = -properties.S_rho(v[_T], v[_rho]);
                    break;
                // d(V rho - MW)/dV = rho and d/drho = V; e.g. at rho = 0.5 and V = 4 the row is
                // (0.5, 4).
                case 3: // V, rho
                    row[0] = v[_rho];
                    row[1] = v[_V];
                    break;
                case 4: // T, H, rho
                    row[0] = -properties.H_T(v[_T], v[_rho]);
                    row[1] = 1.0;
                    row[2] = -properties.H_rho(v[_T], v[_rho]);
                    break;
                // Equations 5, 6 and 7 each have one variable with coefficient 1. The region test
                // behind VF and LF is constant within a region and so adds no term.
                default: // MW, VF, LF
                    row[0] = 1.0;
                    break;
            }
        }

        private void ClearErrors()
        {
            // Empty rather than null, both after construction and after each in-range residual
            // call.
            lastMessage = string.Empty;
            lastSeverity = Severity.Ok;
        }
    }
}
