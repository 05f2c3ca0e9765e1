/*
 * Evaluates a Gibbs reactor's element-balance equations for a host solver that owns the unknowns.
 * The constructor maps every variable name to its slot in one state array. It also splits each
 * equation name into a kind and an argument, and parses the component formulas once into an atom
 * table. The host writes values with SetAllVariableValues or SetVariableValue, then asks for
 * residuals, incidence and derivatives per equation. All three go through Evaluate, so the
 * incidence and derivative lists line up entry by entry. Each checked call sets or clears one
 * shared error flag and text that GetErrorInformation reports, and a formula that failed to parse
 * makes every residual and derivative call fail.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.GibbsReactorTools.ElemBalance
{
    /// <summary>
    /// The element-balance equations over the names that <see cref="EquationSetType"/> builds:
    /// component flows from total flows and mole fractions, atom counts E1..E9 from the chemical
    /// formulas, the element flows nin and nout, and for each element slot either its balance
    /// (nin = nout) or, where the element is absent, a zero Lagrange multiplier. Revision 1 adds the
    /// elements present in the feed (TrueElements) and the reactants that can form from them
    /// (TrueReactants). The host solves the set through residuals and derivatives.
    /// </summary>
    /// <seealso cref="IExternalEquationSet" />
    public sealed class EquationSet : IExternalEquationSet, IDisposable
    {
        /// <summary>
        /// The element-indexed equations; the others are indexed by component.
        /// </summary>
        private static readonly string[] ElementEquations = { "eqnnin", "eqnnout", "eqlam", "eqnElements" };

        private readonly EquationSetType type;
        /// <summary>
        /// Current variable values, indexed like type.VariableNames; every residual and derivative
        /// reads from here.
        /// </summary>
        private readonly double[] state;
        /// <summary>
        /// Maps each full variable name, such as "InFZ[CH4]" or "nin[1]", to its position in state.
        /// </summary>
        private readonly Dictionary<string, int> variableIndex = new Dictionary<string, int>();
        /// <summary>
        /// Per equation, the kind before the bracket and its argument; Evaluate uses an
        /// element-indexed argument as a zero-based slot, adding one when it builds "nin[...]" or
        /// "E..." names.
        /// </summary>
        private readonly string[] equationKinds;
        private readonly int[] equationArgs;

        /// <summary>
        /// Atoms per component and element slot; slots follow the order in which the formulas
        /// first name each element, for example C, H, O for CH4, O2, CO2, H2O.
        /// </summary>
        private readonly double[,] atoms;
        /// <summary>
        /// Element symbols in slot order; a symbol takes the next free slot the first time a
        /// component's formula names it, walking components in order.
        /// </summary>
        private readonly List<string> elements = new List<string>();
        /// <summary>
        /// Stays null unless a formula failed to parse or the formulas named more than type.N
        /// elements; it is set only here and checked before each residual or derivative.
        /// </summary>
        private readonly string formulaError;

        /// <summary>
        /// Feps: the element flow above which an element counts as present.
        /// </summary>
        private double feps = 1e-10;

        /// <summary>
        /// Shared by all checked calls: a passing check clears it, so it reflects only the latest
        /// checked call.
        /// </summary>
        private bool errorState;
        private string errorText = string.Empty;

        public EquationSet(EquationSetType typeIn)
        {
            type = typeIn;
            state = new double[type.VariableCount];
            for (var i = 0; i < type.VariableCount; i++)
                variableIndex[type.VariableNames[i]] = i;

            // "eqnE3[CH4]" gives the kind "eqnE3" and the component index; "eqnnin[2]" the element slot.
            equationKinds = new string[type.EquationCount];
            equationArgs = new int[type.EquationCount];
            for (var i = 0; i < type.EquationCount; i++)
            {
                string eqn = type.EquationNames[i];
                int bracket = eqn.IndexOf('[');
                equationKinds[i] = eqn.Substring(0, bracket);
                // Takes the text between the first '[' and the last character of the name.
                string arg = eqn.Substring(bracket + 1, eqn.Length - bracket - 2);
                // Element-indexed kinds parse the argument as an integer; every other kind looks
                // it up among the component names, which gives -1 when no name matches.
                equationArgs[i] = Array.IndexOf(ElementEquations, equationKinds[i]) >= 0 ? int.Parse(arg, CultureInfo.InvariantCulture) : IndexOfComponent(arg);
            }

            // One row per component and one column per element slot; components past FormulaCount
            // keep all-zero rows.
            atoms = new double[type.ComponentCount, type.N];
            // The formulaError test here also ends this outer loop after an inner break, which
            // leaves only the foreach.
            for (var c = 0; c < type.ComponentCount && c < type.FormulaCount && formulaError == null; c++)
            {
                // The parser has already merged repeated symbols, so CH3OH arrives as C 1, H 4, O
                // 1 and each element is written once per component.
                Dictionary<string, int> counts = ParseFormula(type.ComponentFormulas[c]);
                if (counts == null)
                {
                    formulaError = string.Format(CultureInfo.InvariantCulture, "Cannot parse the chemical formula '{0}' of component '{1}'", type.ComponentFormulas[c], type.ComponentNames[c]);
                    break;
                }
                foreach (var count in counts)
                {
                    if (!elements.Contains(count.Key))
                        elements.Add(count.Key);
                    int e = elements.IndexOf(count.Key);
                    // A new symbol whose slot would reach type.N has no column in atoms, so it
                    // becomes the formula error.
                    if (e >= type.N)
                    {
                        formulaError = string.Format(CultureInfo.InvariantCulture, "The formulas name more than {0} elements ('{1}' in component '{2}')", type.N, count.Key, type.ComponentNames[c]);
                        break;
                    }
                    atoms[c, e] = count.Value;
                }
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns -1 when absent.
        /// </summary>
        private int IndexOfComponent(string component)
        {
            for (var c = 0; c < type.ComponentCount; c++)
            {
                if (type.ComponentNames[c] == component)
                    return c;
            }
            return -1;
        }

        /// <summary>
        /// Reads a formula such as CH4, H2O or Ca(OH)2 into atoms per element symbol; null when it
        /// holds anything else (lower-case starts, charges, unbalanced brackets, other characters).
        /// </summary>
        private static Dictionary<string, int> ParseFormula(string formula)
        {
            // Each '(' pushes the counts gathered so far and starts a fresh group, and the
            // matching ')' multiplies that group by its count and folds it back. Ca(OH)2 reads Ca
            // 1, then O 1 and H 1 inside the group, which fold back as O 2 and H 2.
            var groups = new Stack<Dictionary<string, int>>();
            var current = new Dictionary<string, int>();
            int pos = 0;
            while (pos < formula.Length)
            {
                char ch = formula[pos];
                // A symbol is one upper-case letter plus any lower-case letters after it, so "Cl"
                // is one symbol while "CL" is C followed by L.
                if (char.IsUpper(ch))
                {
                    int start = pos++;
                    while (pos < formula.Length && char.IsLower(formula[pos]))
                        pos++;
                    string symbol = formula.Substring(start, pos - start);
                    // Adding to an earlier count merges repeats, so CH3COOH gives C 2, H 4, O 2.
                    current.TryGetValue(symbol, out int old);
                    current[symbol] = old + ReadCount(formula, ref pos);
                }
                else if (ch == '(')
                {
                    pos++;
                    groups.Push(current);
                    current = new Dictionary<string, int>();
                }
                else if (ch == ')' && groups.Count > 0)
                {
                    pos++;
                    // The multiplier after ')' defaults to 1, as in (OH).
                    int times = ReadCount(formula, ref pos);
                    var inner = current;
                    current = groups.Pop();
                    foreach (var count in inner)
                    {
                        current.TryGetValue(count.Key, out int old);
                        current[count.Key] = old + count.Value * times;
                    }
                }
                else
                    return null;
            }
            // Fails when a '(' is left open or no element was read.
            return groups.Count == 0 && current.Count > 0 ? current : null;
        }

        /// <summary>
        /// Reads digits from pos and advances pos past them; with no digits the count is 1.
        /// </summary>
        private static int ReadCount(string formula, ref int pos)
        {
            int start = pos;
            while (pos < formula.Length && char.IsDigit(formula[pos]))
                pos++;
            return pos == start ? 1 : int.Parse(formula.Substring(start, pos - start), CultureInfo.InvariantCulture);
        }

        private int Var(string name) => variableIndex[name];

        /// <summary>
        /// Builds component names such as "OutFZ[H2O]".
        /// </summary>
        private int Comp(string name, int c) => variableIndex[name + "[" + type.ComponentNames[c] + "]"];

        /// <summary>
        /// Element names carry the one-based slot, so slot 0 is "nin[1]".
        /// </summary>
        private int Elem(string name, int e) => variableIndex[name + "[" + (e + 1).ToString(CultureInfo.InvariantCulture) + "]"];

        /// <summary>
        /// Residual (calculated minus stored value) of one equation, with its incident variables and
        /// their derivatives in the same order. Switches and flags have zero derivatives.
        /// </summary>
        private double Evaluate(int eqn, List<int> incidence, List<double> derivatives)
        {
            // Appends the variable and its derivative together, which keeps the two lists aligned.
            void Add(int variable, double derivative)
            {
                incidence.Add(variable);
                derivatives.Add(derivative);
            }
            string kind = equationKinds[eqn];
            int i = equationArgs[eqn];
            switch (kind)
            {
                case "eqn1":
                case "eqn2":
                {
                    string side = kind == "eqn1" ? "In" : "Out";
                    // With InF = 10, Inz = 0.3 and InFZ = 2.5 the residual is 0.5; the partials
                    // are z for F, F for z and -1 for FZ.
                    int f = Var(side + "F"), z = Comp(side + "z", i), fz = Comp(side + "FZ", i);
                    Add(f, state[z]);
                    Add(z, state[f]);
                    Add(fz, -1.0);
                    return state[f] * state[z] - state[fz];
                }
                case "eqnReacts":
                {
                    // Flags count as true above 0.5. A component can form only when it is allowed
                    // and every element in its formula is flagged present, so CO2 needs both the C
                    // and the O flags.
                    bool possible = state[Comp("Reactants", i)] > 0.5;
                    // Switches are listed with zero derivatives, which keeps them in the incidence
                    // pattern.
                    Add(Comp("Reactants", i), 0.0);
                    for (var e = 0; e < type.N; e++)
                    {
                        if (atoms[i, e] > 0.0)
                        {
                            possible &= state[Elem("TrueElements", e)] > 0.5;
                            Add(Elem("TrueElements", e), 0.0);
                        }
                    }
                    Add(Comp("TrueReactants", i), -1.0);
                    return (possible ? 1.0 : 0.0) - state[Comp("TrueReactants", i)];
                }
                case "eqnnin":
                case "eqnnout":
                {
                    string flows = kind == "eqnnin" ? "InFZ" : "OutFZ";
                    string count = "E" + (i + 1).ToString(CultureInfo.InvariantCulture);
                    double sum = 0.0;
                    for (var c = 0; c < type.ComponentCount; c++)
                    {
                        // Element flow is atoms per molecule times component flow: with C in slot
                        // 0, InFZ of 2 for CH4 and 1 for CO2 give nin[1] = 3.
                        sum += state[Comp(count, c)] * state[Comp(flows, c)];
                        Add(Comp(count, c), state[Comp(flows, c)]);
                        Add(Comp(flows, c), state[Comp(count, c)]);
                    }
                    // kind.Substring(3) turns "eqnnin" into "nin" and "eqnnout" into "nout".
                    int n = Elem(kind.Substring(3), i);
                    Add(n, -1.0);
                    return sum - state[n];
                }
                case "eqlam":
                {
                    int nin = Elem("nin", i), nout = Elem("nout", i), lambda = Elem("lambda", i);
                    // Revision 0 has no TrueElements: an element is present when its feed flow exceeds Feps.
                    bool present = type.Revnum == 0 ? state[nin] > feps : state[Elem("TrueElements", i)] > 0.5;
                    if (type.Revnum != 0)
                        Add(Elem("TrueElements", i), 0.0);
                    // nin, nout and lambda are always listed, with zero derivatives where unused,
                    // so the incidence does not change when presence flips. A present element
                    // balances nin against nout, and an absent one drives lambda to zero.
                    Add(nin, present ? 1.0 : 0.0);
                    Add(nout, present ? -1.0 : 0.0);
                    Add(lambda, present ? 0.0 : 1.0);
                    return present ? state[nin] - state[nout] : state[lambda];
                }
                case "eqnElements":
                {
                    int nin = Elem("nin", i), trueElement = Elem("TrueElements", i);
                    Add(nin, 0.0);
                    Add(trueElement, -1.0);
                    // Makes TrueElements 1 when the element's feed flow exceeds Feps and 0
                    // otherwise.
                    return (state[nin] > feps ? 1.0 : 0.0) - state[trueElement];
                }
                default:
                {
                    // eqnE1 to eqnE9: the atoms of that element slot in the component's formula.
                    int e = int.Parse(kind.Substring(4), CultureInfo.InvariantCulture) - 1;
                    // kind.Substring(4) strips "eqnE", so "eqnE3" is slot 2 and reads the variable
                    // "E3[component]".
                    int count = Comp("E" + (e + 1).ToString(CultureInfo.InvariantCulture), i);
                    Add(count, -1.0);
                    // Pins the E variable to the constant atom count taken from the formula.
                    return atoms[i, e] - state[count];
                }
            }
        }

        private void ClearError()
        {
            errorState = false;
            errorText = string.Empty;
        }

        /// <summary>
        /// Returns Error so a caller can record the message and return in one statement.
        /// </summary>
        private Severity SetError(string description)
        {
            errorState = true;
            errorText = string.Format(CultureInfo.InvariantCulture, "Element balance equation set - {0}", description);
            return Severity.Error;
        }

        /// <summary>
        /// Passes, and clears any earlier error, for 0 to EquationCount - 1.
        /// </summary>
        private Severity CheckEquation(int equationNumber)
        {
            if (equationNumber < 0 || equationNumber >= type.EquationCount)
                return SetError(string.Format(CultureInfo.InvariantCulture, "Equation number '{0}' is out of range", equationNumber));
            ClearError();
            return Severity.None;
        }

        private Severity CheckVariable(int index)
        {
            if (index < 0 || index >= type.VariableCount)
                return SetError(string.Format(CultureInfo.InvariantCulture, "Variable number '{0}' is out of range", index));
            ClearError();
            return Severity.None;
        }

        public int EquationCount => type.EquationCount;

        public int VariableCount => type.VariableCount;

        public int ParameterCount => type.ParameterCount;

        public IReadOnlyList<string> EquationNames => type.EquationNames;

        public IReadOnlyList<string> VariableNames => type.VariableNames;

        public IReadOnlyList<string> ParameterNames => type.ParameterNames;

        public IReadOnlyList<DataType> ParameterDataTypes => type.ParameterDataTypes;

        public Severity GetEquationDescription(int equationNumber, out string description)
        {
            // The description is empty when the number is out of range.
            description = CheckEquation(equationNumber) == Severity.None ? type.EquationDescriptions[equationNumber] : string.Empty;
            return errorState ? Severity.Error : Severity.None;
        }

        /// <summary>
        /// Runs Evaluate only for its variable list, so the order matches GetEquationDerivatives.
        /// </summary>
        public Severity GetVariableIncidence(int equationNumber, out int[] incidence)
        {
            var variables = new List<int>();
            if (CheckEquation(equationNumber) == Severity.None)
                Evaluate(equationNumber, variables, new List<double>());
            incidence = variables.ToArray();
            return errorState ? Severity.Error : Severity.None;
        }

        public Severity SetAllVariableValues(double[] values)
        {
            ClearError();
            // Copies VariableCount values, in VariableNames order, into state.
            Array.Copy(values, state, state.Length);
            return Severity.None;
        }

        public Severity SetVariableValue(int index, double value)
        {
            if (CheckVariable(index) == Severity.None)
                state[index] = value;
            return errorState ? Severity.Error : Severity.None;
        }

        public Severity GetAllVariableValues(double[] values)
        {
            ClearError();
            // Copies VariableCount values out of state, in VariableNames order.
            Array.Copy(state, values, state.Length);
            return Severity.None;
        }

        public Severity GetVariableValue(int index, out double value)
        {
            // An out-of-range index yields 0.0 together with Error.
            value = CheckVariable(index) == Severity.None ? state[index] : 0.0;
            return errorState ? Severity.Error : Severity.None;
        }

        public Severity GetVariableLimits(int index, out double? minValue, out double? maxValue)
        {
            // The balance sets no limits of its own.
            minValue = null;
            maxValue = null;
            return CheckVariable(index);
        }

        public Severity SetParameterValues(object[] values)
        {
            // Feps is the only parameter, so only the first entry is used.
            return SetParameterValue(0, values[0]);
        }

        public Severity SetParameterValue(int index, object value)
        {
            if (index != 0)
                return SetError(string.Format(CultureInfo.InvariantCulture, "Parameter number '{0}' is out of range", index));
            ClearError();
            // Converts with the invariant culture, so a string such as "1e-8" is also accepted.
            feps = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Severity.None;
        }

        public Severity GetParameterValues(object[] values)
        {
            return GetParameterValue(0, out values[0]);
        }

        /// <summary>
        /// value stays null when the index is not 0.
        /// </summary>
        public Severity GetParameterValue(int index, out object value)
        {
            value = null;
            if (index != 0)
                return SetError(string.Format(CultureInfo.InvariantCulture, "Parameter number '{0}' is out of range", index));
            ClearError();
            value = feps;
            return Severity.None;
        }

        public Severity GetEquationResidual(int equationNumber, out double outResidual, bool calculateDerivative)
        {
            outResidual = 0.0;
            // The range check comes first, so a bad equation number is reported even when a
            // formula failed.
            if (CheckEquation(equationNumber) != Severity.None)
                return Severity.Error;
            // A formula error fails every residual for the life of this instance.
            if (formulaError != null)
                return SetError(formulaError);
            outResidual = Evaluate(equationNumber, new List<int>(), new List<double>());
            return Severity.None;
        }

        /// <summary>
        /// Every equation here is scalar, so vector requests always fail.
        /// </summary>
        public Severity GetAllEquationResiduals(int equationNumber, double[] outResiduals, bool calculateDerivatives)
        {
            return SetError("There are no vector equations in the element balance");
        }

        public Severity GetEquationDerivatives(int equationNumber, double[] outDerivatives)
        {
            if (CheckEquation(equationNumber) != Severity.None)
                return Severity.Error;
            if (formulaError != null)
                return SetError(formulaError);
            var derivatives = new List<double>();
            // outDerivatives must hold at least as many entries as this equation's incidence list.
            Evaluate(equationNumber, new List<int>(), derivatives);
            // In the order of GetVariableIncidence.
            derivatives.CopyTo(outDerivatives);
            return Severity.None;
        }

        public Severity GetAllEquationDerivatives(int equationNumber, double[][] outDerivatives)
        {
            return SetError("There are no vector equations in the element balance");
        }

        /// <summary>
        /// There is no initialization pass; values come straight from the host.
        /// </summary>
        public bool NeedsInitialization()
        {
            return false;
        }

        public Severity Initialize(int[] knownVariables)
        {
            return Severity.None;
        }

        public bool CanSolve(int[] knownVariableIndexes)
        {
            // The balance is solved together with the reactor's other equations by the host.
            return false;
        }

        /// <summary>
        /// Nothing to record, since this set never solves on its own.
        /// </summary>
        public void SetKnownVariables(int[] knownVariableIndexes)
        {
        }

        public Severity Solve(int[] knownVariableIndexes)
        {
            return SetError("The element balance is solved by the host through its residuals and derivatives");
        }

        /// <summary>
        /// Reports the text of the latest checked call if it failed; otherwise returns empty text
        /// with None.
        /// </summary>
        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = errorState ? errorText : string.Empty;
            return errorState ? Severity.Error : Severity.None;
        }

        /// <summary>
        /// Holds no resources to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
