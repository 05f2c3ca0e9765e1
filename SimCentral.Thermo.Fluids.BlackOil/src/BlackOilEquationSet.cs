/*
 * Wraps a black oil fluid description as an external equation set that a flowsheet solver can
 * query and drive. All variable values live in one array sized by the fluid's variable name list.
 * The last EquationNames.Length variables are outputs, and equation n pairs with variable n +
 * (variable count − equation count). Each residual is a fluid property computed from the current
 * values minus the stored output; derivatives come from central differences of those residuals,
 * and Solve writes the computed properties straight into the array. Many calls set or clear a
 * shared error flag and text, which GetErrorInformation then reports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using SimSci.SimCentral.Interfaces;

namespace SimCentral.Thermo.Fluids.BlackOil
{
    /// <summary>
    /// Represents a set of Black Oil Equations and Variables describing a Black Oil fluid for a simulation flowsheet.
    /// </summary>
    public sealed class BlackOilEquationSet : IExternalEquationSet, IDisposable
    {
        /// <summary>
        /// Shared by all instances and incremented before use, so the first unnamed set is called
        /// BlackOilEquationSet_1 and later unnamed sets get the next numbers.
        /// </summary>
        private static int instance;

        private readonly string name;

        /// <summary>
        /// Supplies the names, descriptions, limits, incidence table and required specs that every
        /// method below reads; this class never writes to it.
        /// </summary>
        private readonly BlackOilEquationSetType fluid;

        /// <summary>
        /// Records only the outcome of the most recent call that set or cleared it; errors are not
        /// accumulated across calls.
        /// </summary>
        private bool errorState;

        private string errorText = string.Empty;

        /// <summary>
        /// One slot per fluid variable, in VariableNames order, with the equation outputs in the
        /// last EquationNames.Length slots; Variables exposes this same array, so readers see later
        /// writes.
        /// </summary>
        private readonly double[] state;

        /// <summary>
        /// All Variables, including Equation Variables and Spec Variables.
        /// </summary>
        public IReadOnlyList<double> Variables => state;

        public BlackOilEquationSet(BlackOilEquationSetType fluidIn, string nameIn)
        {
            fluid = fluidIn;
            // Null, empty or whitespace-only names fall back to a generated name so error messages
            // still identify the set.
            if (string.IsNullOrWhiteSpace(nameIn))
            {
                name = "BlackOilEquationSet_" + (++instance);
            }
            else
            {
                name = nameIn;
            }

            // Every variable starts at 0.0 until the solver supplies values.
            state = new double[fluid.VariableNames.Length];
            for (var i = 0; i < fluid.VariableNames.Length; i++)
            {
                state[i] = 0.0;
            }
        }

        private void ClearError()
        {
            errorState = false;
            errorText = "";
        }

        /// <summary>
        /// Prefixes the set's name so a solver holding several sets can tell which one failed;
        /// invariant culture keeps the number format independent of the machine locale.
        /// </summary>
        private void SetError(string description)
        {
            errorState = true;
            errorText = string.Format(CultureInfo.InvariantCulture, "Black Oil equation set '{0}' - {1}", name, description);
        }

        /// <summary>
        /// Initialize equation set.
        /// knownVariables = A list of known variables.
        /// </summary>
        public Severity Initialize(int[] knownVariables)
        {
            // Nothing is prepared and knownVariables is ignored; NeedsInitialization reports false
            // to match.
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
                return fluid.EquationNames.Length;
            }
        }

        int IExternalEquationSet.VariableCount
        {
            get
            {
                ClearError();
                return fluid.VariableNames.Length;
            }
        }

        int IExternalEquationSet.ParameterCount
        {
            get
            {
                ClearError();
                // There are no parameters, so every parameter getter and setter below reports an
                // error and the name and type lists are null.
                return 0; 
            }
        }

        IReadOnlyList<string> IExternalEquationSet.EquationNames
        {
            get
            {
                ClearError();
                return fluid.EquationNames;
            }
        }

        IReadOnlyList<string> IExternalEquationSet.VariableNames
        {
            get
            {
                ClearError();
                return fluid.VariableNames;
            }
        }

        IReadOnlyList<string> IExternalEquationSet.ParameterNames => null;

        IReadOnlyList<DataType> IExternalEquationSet.ParameterDataTypes => null;

        Severity IExternalEquationSet.GetEquationDescription(int equationNumber, out string descr)
        {
            // The range is checked against the description array itself, so an index is rejected
            // if it falls outside that array.
            if (equationNumber < 0 || equationNumber >= fluid.EquationDescrs.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                descr = string.Empty;
                return Severity.Error;
            }

            ClearError();
            descr = fluid.EquationDescrs[equationNumber];
            return Severity.None;
        }

        Severity IExternalEquationSet.GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            if (equationNumber < 0 || equationNumber >= fluid.EquationNames.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                incidence = Array.Empty<int>();
                return Severity.Error;
            }

            var incidenceList = new List<int>();
            // Maps the equation to its own output slot; with 25 variables and 19 equations,
            // equation 0 pairs with variable 6 and equation 18 with variable 24.
            var varIndex = equationNumber + (fluid.VariableNames.Length - fluid.EquationNames.Length);
            for (var i = 0; i< fluid.VariableNames.Length; i++)
            {
                // The equation's own output is always listed, even where the incidence table says
                // false. Indices come out ascending, in the same order GetEquationDerivatives
                // packs its results, so incidence[k] matches derivative k.
                if (i == varIndex)
                {
                    incidenceList.Add(i);
                    continue;
                }
                if (fluid.Incidence[equationNumber,i])
                {
                    incidenceList.Add(i);
                }
            }

            incidence = incidenceList.ToArray();
            return Severity.None;
        }

        Severity IExternalEquationSet.SetAllVariableValues(double[] values)
        {
            ClearError();
            // Copies exactly VariableNames.Length values. Array.Copy throws if values is shorter;
            // extra trailing entries are ignored.
            Array.Copy(values, state, fluid.VariableNames.Length);
            return Severity.None;
        }

        Severity IExternalEquationSet.SetVariableValue(int index, double value)
        {
            if (index < 0 || index >= fluid.VariableNames.Length)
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
            // values must hold at least VariableNames.Length slots or Array.Copy throws.
            Array.Copy(state, values, fluid.VariableNames.Length);
            return Severity.None;
        }

        Severity IExternalEquationSet.GetVariableValue(int index, out double value)
        {
            if (index < 0 || index >= fluid.VariableNames.Length)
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
            if (index < 0 || index >= fluid.VariableNames.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Variable number '{0}' is out of range", index));
                minValue = null;
                maxValue = null;
                return Severity.Error;
            }

            ClearError();

            // A null limit means no bound on that side; GetEquationDerivatives clamps its
            // perturbations only where a value exists.
            minValue = fluid.VariableMin[index];
            maxValue = fluid.VariableMax[index];
            return Severity.None;
        }

        Severity IExternalEquationSet.SetParameterValues(object[] values)
        {
            SetError("There are no parameters.");
            return Severity.Error;
        }

        Severity IExternalEquationSet.SetParameterValue(int index, object value)
        {
            SetError("There are no parameters.");
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetParameterValues(object[] value)
        {
            SetError("There are no parameters.");
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetParameterValue(int index, out object value)
        {
            SetError("There are no parameters.");
            value = null;
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            ClearError();
            // calculateDerivative is ignored and there is no range check here; the error is
            // cleared first so an out-of-range error set by the switch's default case survives for
            // GetErrorInformation.
            return GetEquationResidual(equationNumber, state, out outResidual);
        }

        private Severity GetEquationResidual(int equationNumber, double[] localState, out double outResidual)
        {
            // Each case returns the computed property minus the stored output, so the residual is
            // zero when the stored value agrees with the other variables; if CalcBo gives 1.25 and
            // the stored Bo is 1.20, the residual is 0.05.
            var varIndex = equationNumber + (fluid.VariableNames.Length - fluid.EquationNames.Length);

            switch (varIndex)
            {
                case BlackOilEquationSetType.Rs:
                    // Rs
                    outResidual = BlackOilEquilibriumCalculations.CalcRs(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Rsw:
                    // Rsw
                    outResidual = BlackOilEquilibriumCalculations.CalcRsw(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Bo:
                    // Bo
                    outResidual = BlackOilEquilibriumCalculations.CalcBo(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Bw:
                    // Bw
                    outResidual = BlackOilEquilibriumCalculations.CalcBw(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Bg:
                    // Bg
                    outResidual = BlackOilEquilibriumCalculations.CalcBg(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Rhoo:
                    // RhoO
                    outResidual = BlackOilPropertyCalculations.CalcRhoo(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Rhow:
                     // Rhow
                    outResidual = BlackOilPropertyCalculations.CalcRhow(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Rhog:
                    // Rhog
                    outResidual = BlackOilPropertyCalculations.CalcRhog(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Ho:
                     // Ho
                    outResidual = BlackOilPropertyCalculations.CalcHo(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Hw:
                    // Hw
                    outResidual = BlackOilPropertyCalculations.CalcHw(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Hg:
                    // Hg
                    outResidual = BlackOilPropertyCalculations.CalcHg(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Cpo:
                    // Cpo
                    outResidual = BlackOilPropertyCalculations.CalcCpo(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Cpw:
                     // Cpw
                    outResidual = BlackOilPropertyCalculations.CalcCpw(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Cpg:
                      // Cpg
                    outResidual = BlackOilPropertyCalculations.CalcCpg(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Muo:
                      // Muo
                    outResidual = BlackOilPropertyCalculations.CalcMuo(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Muw:
                      // Muw
                    outResidual = BlackOilPropertyCalculations.CalcMuw(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Mug:
                      // Mug
                    outResidual = BlackOilPropertyCalculations.CalcMug(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Sigmao:
                      // Sigmao
                    outResidual = BlackOilPropertyCalculations.CalcSigmao(fluid, localState) - localState[varIndex];
                    break;
                case BlackOilEquationSetType.Sigmaw:
                      // Sigmaw
                    outResidual = BlackOilPropertyCalculations.CalcSigmaw(fluid, localState) - localState[varIndex];
                    break;
                default:
                    // Reached for any equation number whose mapped slot is not one of the listed
                    // output positions, including negative numbers and numbers past the end.
                    SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                    outResidual = 0.0;
                    return Severity.Error;
            }

            return Severity.None;
        }

        /// <summary>
        /// Each variable here is a scalar, so the vector form always fails and leaves outResiduals
        /// untouched.
        /// </summary>
        Severity IExternalEquationSet.GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivative)
        {
            // There are no vectors in Black Oil
            SetError("There are no vector variables in Black Oil");
            return Severity.Error;
        }

        Severity IExternalEquationSet.GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            if (equationNumber < 0 || equationNumber >= fluid.EquationNames.Length)
            {
                SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
                return Severity.Error;
            }

            ClearError();

            // All perturbations happen on a copy, so the shared state is never disturbed by a
            // derivative evaluation.
            var localState = (double[])state.Clone();
            var varIndex = equationNumber + (fluid.VariableNames.Length - fluid.EquationNames.Length);

            // Control variable derivative is always -1, so don't waste time calculating
            var oldValue = localState[varIndex];
            // The residual always subtracts this slot, whatever value it holds, and that term is
            // identical in both perturbed residuals and drops out of r2 - r3; the derivative with
            // respect to the output itself is written directly as -1.
            localState[varIndex] = 0.0;

            // Results are packed, not indexed by variable: outDerivatives must be at least as long
            // as the incidence array, and entry k matches incidence[k].
            var derivativeIndex = 0;
            for (var i = 0; i < fluid.VariableNames.Length; i++)
            {
                if (i == varIndex)
                {
                    outDerivatives[derivativeIndex++] = -1.0;
                    continue;
                }
                if (!fluid.Incidence[equationNumber, i])
                {
                    continue;
                }

                var v1 = localState[i];
                // The step scales with the value but never reaches zero: v1 = 100 gives delta =
                // 0.00100001, and v1 = 0 gives delta = 0.00000001.
                var delta = 0.00001 * (Math.Abs(v1) + 0.001);

                // Do first side - add delta
                var v2 = v1 + delta;
                // Clamping at the upper limit makes the difference one-sided; if v1 sits exactly
                // at its maximum, v2 equals v1 and the divisor below shrinks to delta.
                if (fluid.VariableMax[i].HasValue)
                {
                    v2 = Math.Min(v2, fluid.VariableMax[i].Value);
                }
                localState[i] = v2;
                GetEquationResidual(equationNumber, localState, out var r2);

                // Do second side - subtract delta
                var v3 = v1 - delta;
                // The same clamping at the lower limit keeps the residual from being evaluated
                // below the variable's minimum.
                if (fluid.VariableMin[i].HasValue)
                {
                    v3 = Math.Max(v3, fluid.VariableMin[i].Value);
                }
                localState[i] = v3;
                GetEquationResidual(equationNumber, localState, out var r3);

                // Restores the variable so the next one is perturbed around the unperturbed point
                // rather than a shifted one.
                localState[i] = v1;

                // Divides by the actual span v2 - v3 rather than 2 * delta, so a step clamped by a
                // limit still gives a consistent slope.
                outDerivatives[derivativeIndex++] = (r2 - r3) / (v2 - v3);
            }

            localState[varIndex] = oldValue;

            return Severity.None;
        }

        /// <summary>
        /// As with the residuals, there are no vector variables, so this always reports an error.
        /// </summary>
        Severity IExternalEquationSet.GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            // There are no Vectors in Black Oil
            SetError("There are no vector variables in Black Oil");
            return Severity.Error;
        }

        bool IExternalEquationSet.CanSolve(int[] knownVariableIndexes)
        {
            ClearError();

            // True when every index in SpecsNeeded appears among the known indexes. Extra known
            // indexes, duplicates and order do not matter, and an empty SpecsNeeded list always
            // gives true.
            return
                !fluid.SpecsNeeded.Except(knownVariableIndexes).Any();
        }

        /// <summary>
        /// Does nothing; the known variables reach this class only through CanSolve and Solve.
        /// </summary>
        public void SetKnownVariables(int[] knownVariableIndexes)
        {
            // Not used
        }

        /// <summary>
        /// Each Calc call receives the live state array after the earlier assignments, so later
        /// calls see outputs already refreshed in this pass. The order below, which differs from
        /// the residual switch (Muo is computed before Cpo), decides which refreshed values they
        /// see. knownVariableIndexes is used only for the CanSolve check.
        /// </summary>
        Severity IExternalEquationSet.Solve(int[] knownVariableIndexes)
        {
            // On success CanSolve has already cleared any earlier error, so a completed solve
            // reports no error.
            if (!((IExternalEquationSet)this).CanSolve(knownVariableIndexes))
            {
                SetError("Cannot be solved with the given specifications");
                return Severity.Error;
            }

            // Calculate secondary properties after Black Oil solve

            // Equilibrium Quantities
            state[BlackOilEquationSetType.Rs] = BlackOilEquilibriumCalculations.CalcRs(fluid, state);
            state[BlackOilEquationSetType.Rsw] = BlackOilEquilibriumCalculations.CalcRsw(fluid, state);
            state[BlackOilEquationSetType.Bo] = BlackOilEquilibriumCalculations.CalcBo(fluid, state);
            state[BlackOilEquationSetType.Bw] = BlackOilEquilibriumCalculations.CalcBw(fluid, state);
            state[BlackOilEquationSetType.Bg] = BlackOilEquilibriumCalculations.CalcBg(fluid, state);

            // Density of oil, water, gas
            state[BlackOilEquationSetType.Rhoo] = BlackOilPropertyCalculations.CalcRhoo(fluid, state);
            state[BlackOilEquationSetType.Rhow] = BlackOilPropertyCalculations.CalcRhow(fluid, state);
            state[BlackOilEquationSetType.Rhog] = BlackOilPropertyCalculations.CalcRhog(fluid, state);

            // Enthalpies of oil, water, gas
            state[BlackOilEquationSetType.Ho] = BlackOilPropertyCalculations.CalcHo(fluid, state);
            state[BlackOilEquationSetType.Hw] = BlackOilPropertyCalculations.CalcHw(fluid, state);
            state[BlackOilEquationSetType.Hg] = BlackOilPropertyCalculations.CalcHg(fluid, state);

            // Viscosity of oil
            state[BlackOilEquationSetType.Muo] = BlackOilPropertyCalculations.CalcMuo(fluid, state);

            // Heat Capacities of oil, water, gas
            state[BlackOilEquationSetType.Cpo] = BlackOilPropertyCalculations.CalcCpo(fluid, state);
            state[BlackOilEquationSetType.Cpw] = BlackOilPropertyCalculations.CalcCpw(fluid, state);
            state[BlackOilEquationSetType.Cpg] = BlackOilPropertyCalculations.CalcCpg(fluid, state);

            // Viscosities of water and gas
            state[BlackOilEquationSetType.Muw] = BlackOilPropertyCalculations.CalcMuw(fluid, state);
            state[BlackOilEquationSetType.Mug] = BlackOilPropertyCalculations.CalcMug(fluid, state);

            // Surface tension of oil, water
            state[BlackOilEquationSetType.Sigmao] = BlackOilPropertyCalculations.CalcSigmao(fluid, state);
            state[BlackOilEquationSetType.Sigmaw] = BlackOilPropertyCalculations.CalcSigmaw(fluid, state);

            return Severity.None;
        }

        Severity IExternalEquationSet.GetErrorInformation(out string errorDescription)
        {
            // Reports the outcome of the latest call that set or cleared the flag; calls that
            // touch neither, such as Initialize or a successful GetVariableIncidence, leave the
            // earlier result in place.
            if (errorState)
            {
                errorDescription = errorText;
                return Severity.Error;
            }
            errorDescription = string.Empty;
            return Severity.None;
        }

        /// <summary>
        /// Releases nothing; the set owns only managed arrays and strings.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
