/*
 * Holds the values of one instance of the nine-variable, three-equation holdup model and answers
 * the solver's queries about it. Names, descriptions, incidence and the required specifications
 * come from the shared equation set type, and the physics comes from the calculation object it was
 * given. Equation k pairs with variable k + 6 as its explicit output, so each residual is a
 * computed value minus that variable. Values live only in the private state array, and derivatives
 * are taken on a copy. Most calls clear the error first, so GetErrorInformation reports the
 * outcome of the latest call that records one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    public sealed class MultiPhaseFlowEquationSet : IExternalEquationSet, IDisposable
    {
        /// <summary>
        /// Static, so numbering is shared by every equation set in the process. Only unnamed sets
        /// advance it, and the first unnamed one gets suffix 1.
        /// </summary>
        private static int instance;

        private readonly string name;
        private readonly MultiPhaseFlowEquationSetType fluid;
        private readonly IMultiPhaseFlowCalculations calculation;

        private bool errorState;
        private string errorText = string.Empty;

        /// <summary>
        /// One slot per variable, in the order of fluid.Variables, starting at zero. Indices 0-5
        /// are the specified inputs and 6-8 are the outputs that Solve writes.
        /// </summary>
        private readonly double[] state;

        public MultiPhaseFlowEquationSet(MultiPhaseFlowEquationSetType fluidIn,
                                    IMultiPhaseFlowCalculations calculation,
                                    string nameIn)
        {
            fluid = fluidIn;
            this.calculation = calculation;

            name = string.IsNullOrWhiteSpace(nameIn) ? $"MultiPhaseFlowEquationSet_{++instance}" : nameIn;

            state = new double[fluid.Variables.Length];
            for (int i = 0; i < fluid.Variables.Length; i++)
            {
                state[i] = 0.0;
            }
        }

        private void ClearError()
        {
            errorState = false;
            errorText = string.Empty;
        }
        /// <summary>
        /// The message is prefixed with the set's name and formatted with the invariant culture, so
        /// it reads the same under any current culture.
        /// </summary>
        private void SetError(string description)
        {
            errorState = true;
            errorText = string.Format(CultureInfo.InvariantCulture, "Multi-phase Flow equation set '{0}' - {1}", name, description);
        }

        /// <summary>
        /// Returns success without reading knownVariables. With NeedsInitialization returning
        /// false, the solver can go straight to Solve.
        /// </summary>
        public Severity Initialize(int[] knownVariables)
        {
            return Severity.None;
        }

        public bool NeedsInitialization()
        {
            return false;
        }

        int IExternalEquationSet.EquationCount
        {
            get
            {
                ClearError();
                return fluid.Equations.Length;
            }
        }

        int IExternalEquationSet.VariableCount
        {
            get
            {
                ClearError();
                return fluid.Variables.Length;
            }
        }

        /// <summary>
        /// There are no parameters: the count is zero and the name and data-type lists below are
        /// null.
        /// </summary>
        int IExternalEquationSet.ParameterCount
        {
            get
            {
                ClearError();
                return 0;
            }
        }

        IReadOnlyList<string> IExternalEquationSet.EquationNames
        {
            get
            {
                ClearError();
                return fluid.Equations;
            }
        }

        IReadOnlyList<string> IExternalEquationSet.VariableNames
        {
            get
            {
                ClearError();
                return fluid.Variables;
            }
        }

        IReadOnlyList<string> IExternalEquationSet.ParameterNames => null;

        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => null;

        Severity IExternalEquationSet.GetEquationDescription(int equationNumber, out string descr)
        {
            // The index is checked against Descriptions rather than Equations. Both hold three
            // entries in the type, so the bounds agree.
            if (equationNumber < 0 || equationNumber >= fluid.Descriptions.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                descr = string.Empty;
                return Severity.Error;
            }
            ClearError();
            descr = fluid.Descriptions[equationNumber];
            return Severity.None;
        }

        Severity IExternalEquationSet.GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            if (equationNumber < 0 || equationNumber >= fluid.Equations.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                incidence = Array.Empty<int>();
                return Severity.Error;
            }

            var incidences = new List<int>();
            // Index of this equation's own output variable. With 9 variables and 3 equations the
            // offset is 6, so equation 0 maps to Hls (6), 1 to FRatio (7) and 2 to FP (8).
            int specificInd = equationNumber + (fluid.Variables.Length - fluid.Equations.Length);
            for (int i = 0; i < fluid.Variables.Length; i++)
            {
                // The output variable is always included, plus each column flagged in the type's
                // Incidence row. With the revision 1/2 matrix, equation 2 yields {0, 1, 8}. The
                // ascending order matters because GetEquationDerivatives fills its output in the
                // same order.
                if (i == specificInd || fluid.Incidence[equationNumber, i])
                    incidences.Add(i);
            }
            incidence = incidences.ToArray();
            return Severity.None;
        }

        Severity IExternalEquationSet.SetAllVariableValues(double[] values)
        {
            ClearError();
            // Copies exactly as many entries as there are variables, so values must hold at least
            // nine. Array.Copy throws for a shorter array, and extra entries are ignored.
            Array.Copy(values, state, fluid.Variables.Length);
            return Severity.None;
        }

        Severity IExternalEquationSet.SetVariableValue(int index, double value)
        {
            if (index < 0 || index >= fluid.Variables.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Variable number '{0}' is out of range", index));
                return Severity.Error;
            }
            ClearError();
            state[index] = value;
            return Severity.None;
        }

        Severity IExternalEquationSet.GetAllVariableValues(double[] values)
        {
            ClearError();
            // The same length rule applies in this direction: the caller's array must hold at
            // least nine entries.
            Array.Copy(state, values, fluid.Variables.Length);
            return Severity.None;
        }

        Severity IExternalEquationSet.GetVariableValue(int index, out double value)
        {
            if (index < 0 || index >= fluid.Variables.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Variable number '{0}' is out of range", index));
                value = 0.0;
                return Severity.Error;
            }
            ClearError();
            value = state[index];
            return Severity.None;
        }

        Severity IExternalEquationSet.GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            // No bounds are published, so this always records an error and returns null limits.
            SetError("There are no variable limits in Multi-phase Flow");
            minValue = null;
            maxValue = null;
            return Severity.Error;
        }

        Severity IExternalEquationSet.SetParameterValues(object[] values)
        {
            // The parameter calls fail without recording any text, so GetErrorInformation keeps
            // whatever the previous call left.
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

        Severity IExternalEquationSet.GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            // The flag is cleared first, so only an out-of-range equation, detected by the switch
            // in the private overload, leaves an error.
            ClearError();
            return GetEquationResidual(equationNumber, state, out outResidual);
        }
        private Severity GetEquationResidual(int equationNumber, double[] localState, out double outResidual)
        {
            // The switch runs on the output-variable index, so any equationNumber outside 0-2,
            // including negatives, falls to default. The residual is the formula's value at the
            // given state minus the current output value.
            int specificInd = equationNumber + (fluid.Variables.Length - fluid.Equations.Length);
            switch (specificInd)
            {
                case 6:
                    outResidual = calculation.CalcHls(fluid, localState) - localState[specificInd];
                    break;
                case 7:
                    outResidual = calculation.CalcFRatio(fluid, localState) - localState[specificInd];
                    break;
                case 8:
                    // The integer pattern index is widened to double before the subtraction.
                    outResidual = calculation.CalcFlowPatternIndex(fluid, localState) - localState[specificInd];
                    break;
                default:
                    SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                    outResidual = 0.0;
                    return Severity.Error;
            }
            return Severity.None;
        }

        Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivative)
        {
            SetError("There are no vector variables implemented yet in the multiphase module");
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            if (equationNumber < 0 || equationNumber >= fluid.Equations.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                return Severity.Error;
            }
            ClearError();

            double[] perturbedState = (double[])state.Clone(); // Don't want to change the state at all
            int specificInd = equationNumber + (fluid.Variables.Length - fluid.Equations.Length);
            // The output slot is zeroed in the copy and never perturbed. The residual depends on
            // it only through the subtraction, so its derivative is the constant -1 written below.
            double storedVal = perturbedState[specificInd];
            perturbedState[specificInd] = 0.0;

            // Derivatives are packed densely, one per incident variable, in the same ascending
            // order that GetVariableIncidence returns. Entry k of outDerivatives therefore belongs
            // to the k-th incidence entry, not to variable k, and the array must hold at least
            // that many slots.
            int outDerivativesInd = 0;
            for (int stateInd = 0; stateInd < fluid.Variables.Length; stateInd++)
            {
                if (stateInd == specificInd)
                {
                    outDerivatives[outDerivativesInd++] = -1.0;
                }
                else if (fluid.Incidence[equationNumber, stateInd])
                {
                    double storedState = perturbedState[stateInd];
                    // The central-difference step scales with the value and stays positive at
                    // zero. For a value of 2 the step is 1e-5 × 2.001 = 2.001e-5; for 0 it is
                    // 1e-8.
                    double epsAll = 0.00001 * (Math.Abs(storedState) + 0.001);
                    perturbedState[stateInd] = storedState + epsAll;
                    // Both residuals use the private overload on the copy, so state is never
                    // touched. The slope is (upper − lower) divided by twice the step.
                    GetEquationResidual(equationNumber, perturbedState, out double upper);
                    perturbedState[stateInd] = storedState - epsAll;
                    GetEquationResidual(equationNumber, perturbedState, out double lower);
                    // reset perturbedState
                    perturbedState[stateInd] = storedState;
                    outDerivatives[outDerivativesInd++] = (upper - lower) / (epsAll * 2);
                }
            }

            // reset perturbedState
            perturbedState[specificInd] = storedVal;
            return Severity.None;
        }

        Severity IExternalEquationSet.GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            SetError("There are no vector variables implemented yet in the multiphase module");
            return Severity.Error;
        }

        bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
        {
            ClearError();
            // Solvable only when every index in SpecsNeeded (0-5) appears among the known
            // variables. Extra or duplicate known indices make no difference.
            return !fluid.SpecsNeeded.Except(knownVariableIndexes).Any();
        }



        /// <summary>
        /// Stores nothing, because CanSolve and Solve receive the known indices as their own
        /// argument.
        /// </summary>
        public void SetKnownVariables(int[] knownVariableIndexes)
        {
            // Nothing to do here
        }

        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
        {
            // Solve enforces the same rule as CanSolve and refuses unless inputs 0-5 are all
            // known.
            if (!((IExternalEquationSet)this).CanSolve(knownVariableIndexes))
            {
                SetError("Cannot be solved with the given specifications");
                return Severity.Error;
            }
            // Solving is easy since it's a system of explicit equations.
            // Equations themselves are functions of variable 0-5. 
            state[6] = calculation.CalcHls(fluid, state);
            // CalcFRatio receives the state with slot 6 already updated. The V2 formula recomputes
            // Hls from inputs 0-5 itself and does not read it.
            state[7] = calculation.CalcFRatio(fluid, state);
            // The FP slot stores the integer pattern index as a double.
            state[8] = calculation.CalcFlowPatternIndex(fluid, state);
            return Severity.None;
        }

        Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
        {
            // Error and the prefixed text are reported only while the flag from the latest
            // recording call is set.
            if (errorState)
            {
                errorDescription = errorText;
                return Severity.Error;
            }
            errorDescription = string.Empty;
            return Severity.None;
        }

        public void Dispose()
        {
            // nothing to dispose here (yet)
        }
    }
}
