/*
 * Holds a flattened equation model for the solution engine. Parallel per-variable lists (name,
 * status, value, bounds, solved status, error message) are indexed by the number AddVariable
 * returns, and per-equation lists by the equation's position in SolnEquations. AddEquation parses
 * a formula, maps its names to indices through a case-insensitive lookup, creates fixed tear_
 * copies on demand and records which variables are torn; Add stores the equation. FinishCreating
 * copies the value builder into the array the solver reads and Value returns, so it must follow
 * the last addition. Many interface members outside these return fixed answers or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixvoto.Math;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.SolutionEngine;

namespace SolutionEngine.Example
{
    /// <summary>
    /// A flattened model of named variables and equations written as formulas, the way the
    /// simulation builder hands one to the solution engine (IAnalyzable). Variables are numbered
    /// in the order they are added; an equation's variables are found by name. Equations of an
    /// external equation set (see ExternalEquationSetContainer) can be added as well.
    /// </summary>
    public class FlatModel : IAnalyzable
    {
        private readonly List<string> names = new List<string>();
        private readonly List<VariableStatus> status = new List<VariableStatus>();
        private readonly List<string> equationNames = new List<string>();
        /// <summary>
        /// Variable id to flat index; here the id is the index itself.
        /// </summary>
        private readonly Dictionary<long, int> ids = new Dictionary<long, int>();
        /// <summary>
        /// Index to (id, index), holding the same number twice.
        /// </summary>
        private readonly Dictionary<int, (long, int)> indexIds = new Dictionary<int, (long, int)>();
        /// <summary>
        /// Case-insensitive, so adding "X" after "x" repoints the name to the newer index while
        /// both entries stay in names.
        /// </summary>
        private readonly Dictionary<string, int> nameToIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per equation, the global indices of its torn variables, or null when it has none; kept
        /// parallel to SolnEquations.
        /// </summary>
        private readonly List<int[]> tearIncidence = new List<int[]>();
        /// <summary>
        /// Null until FinishCreating; Value, VariableSummary and VariableValue read it.
        /// </summary>
        private double[] values;

        public FlatModel()
        {
            SolnEquations = new SolnEquations();
        }

        /// <summary>
        /// Appends one entry to each per-variable list, so they all keep the same length and the
        /// returned index addresses the same variable in each; bounds default to -1e20 and 1e20.
        /// </summary>
        public int AddVariable(string name, double value, bool isFixed, double min = -1e20, double max = 1e20)
        {
            int index = names.Count;
            names.Add(name);
            nameToIndex[name] = index;
            ids[index] = index;
            indexIds[index] = (index, index);
            status.Add(isFixed ? VariableStatus.Fixed : VariableStatus.Free);
            VariableValueBuilder.Add(value);
            VariableMin.Add(min);
            VariableMax.Add(max);
            VariablesSolvedStatus.Add(SolvedStatusReason.NotSolved);
            // Null means no message; ClearVariableErrorMessages resets entries to this.
            VariableErrorMessages.Add(null);
            return index;
        }

        /// <summary>
        /// Adds an equation such as "y = x^2 + 1"; its variables must have been added. A variable
        /// written tear(x) is torn: the equation reads it from a fixed copy, tear_x, which the
        /// solver keeps up to date (TearMap).
        /// </summary>
        public void AddEquation(string name, string formula)
        {
            var equation = new SolnEquation(name, formula);
            // Variable names ordered by their slot keys in the parsed equation.
            var slots = equation.VariableMaps.OrderBy(m => m.Key).Select(m => m.Value).ToList();
            var torn = new List<int>();
            // For each tear_ name, the torn variable is the name after the five-character prefix;
            // it must already exist, or the lookup throws KeyNotFoundException.
            foreach (var slot in slots.Where(n => n.StartsWith("tear_", StringComparison.OrdinalIgnoreCase)))
            {
                int variable = nameToIndex[slot.Substring(5)];
                // The copy is created only once per variable; later equations that tear the same
                // variable reuse it and its TearMap entry.
                if (!nameToIndex.ContainsKey(slot))
                {
                    // The copy starts at the variable's current value and is fixed. With a, x, y,
                    // z at 0 to 3, tearing x adds tear_x at index 4 and sets TearMap[1] = 4.
                    TearMap[variable] = AddVariable(slot, VariableValueBuilder[variable], isFixed: true);
                }

                torn.Add(variable);
            }

            // Slots include the tear_ copy, so the plain variable list holds the copy's index, not
            // the torn variable's.
            var variables = slots.Select(n => nameToIndex[n]).ToArray();
            Add(name, equation, variables, torn.Count == 0 ? null : torn.ToArray());
            // This second list maps each tear_ name back to its original. With x = 1, y = 2 and
            // tear_x = 4, slots tear_x and y give [1, 2] here instead of [4, 2].
            if (torn.Count > 0)
            {
                // Solved as one block, the equation reads the torn variable itself.
                GlobalVariableIndexesInEquationWithTornSolver[equation.Index] =
                    slots.Select(n => n.StartsWith("tear_", StringComparison.OrdinalIgnoreCase) ? nameToIndex[n.Substring(5)] : nameToIndex[n]).ToArray();
            }
        }

        /// <summary>
        /// Adds an equation whose variables are given by global index, with the torn ones.
        /// </summary>
        public void Add(string name, ISolnEquation equation, int[] variables, int[] tornVariables = null)
        {
            // The index is the equation's position in SolnEquations and in every per-equation
            // list, and all of these grow together in this method.
            equation.Index = SolnEquations.Count;
            // Incidence drops repeated indices, while GlobalVariableIndexesInEquation keeps the
            // array exactly as given.
            equation.Incidence = variables.Distinct().ToArray();
            SolnEquations.Add(equation);
            equationNames.Add(name);
            GlobalVariableIndexesInEquation.Add(variables);
            // Null when no torn variables are passed; GetTearMapForEquations skips such equations.
            tearIncidence.Add(tornVariables);
        }

        /// <summary>
        /// Call after the last variable and equation are added.
        /// </summary>
        public void FinishCreating(params int[] excludedOrphanIndexes)
        {
            // List.ToArray copies, so later changes to VariableValueBuilder do not reach this
            // array.
            values = VariableValueBuilder.ToArray();
        }

        /// <summary>
        /// The lookup ignores case; an unknown name throws KeyNotFoundException.
        /// </summary>
        public double Value(string name) => values[nameToIndex[name]];

        public string Log => Logger.GetLog();

        public IVariablesChangedSinceLastRun VarsChangedSinceLastRun { get; set; } = new ChangedVariables();

        public ISolnEquations SolnEquations { get; set; }

        public int VariableCount => names.Count;

        /// <summary>
        /// A free orphan is a free variable that no equation's incidence contains; fixed variables
        /// never count.
        /// </summary>
        public int FreeOrphanVariablesCount => Enumerable.Range(0, VariableCount).Count(IsFreeOrphan);

        public IReadOnlyList<VariableStatus> AllVariablesStatus => status;

        /// <summary>
        /// Free variables that appear in at least one equation, in ascending index order; it is
        /// recomputed on each read.
        /// </summary>
        public IReadOnlyList<int> FreeNonOrphanVariables => Enumerable.Range(0, VariableCount).Where(v => status[v] == VariableStatus.Free && !IsFreeOrphan(v)).ToList();

        private bool IsFreeOrphan(int v) => status[v] == VariableStatus.Free && !SolnEquations.Any(e => e.Incidence.Contains(v));

        /// <summary>
        /// Rows are the equations, columns the free variables in FreeNonOrphanVariables order
        /// (1-based coordinates).
        /// </summary>
        public ISparsityPattern CalculateFreeVariableSparsityPattern()
        {
            // Maps a free variable's global index to its column. With a fixed and x, y, z free at
            // 1 to 3, this gives {1:0, 2:1, 3:2}.
            var columns = FreeNonOrphanVariables.Select((v, i) => (v, i)).ToDictionary(p => p.v, p => p.i);
            var rows = new List<int>();
            var cols = new List<int>();
            for (int e = 0; e < SolnEquations.Count; e++)
            {
                // Fixed variables, including tear_ copies, have no column and add no entry.
                foreach (var v in SolnEquations[e].Incidence.Where(columns.ContainsKey))
                {
                    // Coordinates are 1-based: the first equation, x^2 + y^2 = 25, gives (1,1) and
                    // (1,2) for x and y.
                    rows.Add(e + 1);
                    cols.Add(columns[v] + 1);
                }
            }

            return new SparsityPattern(SolnEquations.Count, columns.Count, rows.Count, rows.ToArray(), cols.ToArray());
        }

        public IReadOnlyList<int[]> TearIncidence => tearIncidence;

        /// <summary>
        /// A fresh array of nulls, one per equation, on every read.
        /// </summary>
        public IReadOnlyList<int[]> DerIncidence => new int[SolnEquations.Count][];

        public IReadOnlyList<int[]> IncidenceOfVariablesInTearAndNonTear => new int[SolnEquations.Count][];

        public Dictionary<int, int> GetTearMapForEquations(IReadOnlyList<int> equationGlobalIndexes)
        {
            // Collects each torn variable of the given equations once and maps it to its copy;
            // equations that tear x give {1:4} in the example above.
            return equationGlobalIndexes.Where(e => tearIncidence[e] != null).SelectMany(e => tearIncidence[e]).Distinct().ToDictionary(v => v, v => TearMap[v]);
        }

        public string Summary(string header = "Flattened Model Summary") => header + ": " + SolnEquations.Count + " equations, " + VariableCount + " variables";

        /// <summary>
        /// Reads values, so it needs FinishCreating first; lists name=value in index order.
        /// </summary>
        public string VariableSummary(string header = "") => header + string.Join(", ", names.Select((n, i) => n + "=" + values[i]));

        public string SparsityPatternReport() => string.Empty;

        public void ExternalModelsReport()
        {
        }

        public string ToSortedCsvTable(string title, bool showValues = false) => title + "\r\n" + VariableSummary();

        public double[] VariableValue => values;

        public List<double> VariableValueBuilder { get; } = new List<double>();

        public List<double> VariableMax { get; } = new List<double>();

        public List<double> VariableMin { get; } = new List<double>();

        public Dictionary<int, int> StateVariablePairs { get; } = new Dictionary<int, int>();

        public List<string> VariableErrorMessages { get; } = new List<string>();

        public List<SolvedStatusReason> VariablesSolvedStatus { get; } = new List<SolvedStatusReason>();

        public bool RebuildOnNextFlatten { get; set; }

        public IAnalyzable IncrementalFlattenedModel { get; set; }

        public int StartingEquationNumberIncremental => 0;

        public int StartingVariableNumberIncremental => 0;

        public int GetGlobalEqnIndexFromIncremental(int eqnIndexInIncrementalFlattenedModel) => eqnIndexInIncrementalFlattenedModel;

        public bool IsIncremental => false;

        public void SaveVariableValue(int globalVariableIndex)
        {
        }

        /// <summary>
        /// Only the spec status decides; bounds and tearing are not consulted.
        /// </summary>
        public bool CanVariableValueChange(int index) => status[index] == VariableStatus.Free;

        public void UpdateFromAnalyzerResults(IAnalyzerResults analyzerResults)
        {
        }

        public void ClearEquationErrorMessages()
        {
        }

        /// <summary>
        /// Entries are set to null rather than removed, so the list keeps one slot per variable.
        /// </summary>
        public void ClearVariableErrorMessages()
        {
            for (int i = 0; i < VariableErrorMessages.Count; i++)
            {
                VariableErrorMessages[i] = null;
            }
        }

        public ISolutionLog Logger { get; } = new TextLog();

        /// <summary>
        /// Maps a torn variable's index to the index of its fixed tear_ copy.
        /// </summary>
        public Dictionary<int, int> TearMap { get; } = new Dictionary<int, int>();

        public List<int[]> GlobalVariableIndexesInEquation { get; } = new List<int[]>();

        /// <summary>
        /// Keyed by equation index; only equations with a torn variable have an entry.
        /// </summary>
        public Dictionary<int, int[]> GlobalVariableIndexesInEquationWithTornSolver { get; } = new Dictionary<int, int[]>();

        public bool IncrementalEditForSpecChange(List<(string VarName, bool isFixed)> variablesWhoseSpecChanged, IFlattenStatistic flattenStatistic) => false;

        public void SetVariableSolvedStatus(int index, SolvedStatusReason solvedStatus, string message)
        {
            // The index must be an existing variable; both lists are written at the same position.
            VariablesSolvedStatus[index] = solvedStatus;
            VariableErrorMessages[index] = message;
        }

        public bool IsDiagnosticOptionAdded => false;

        public bool CalculateDerWrtFixedAndFreeVars { get; set; }

        public int TimeIndex => -1;

        public int DtIndex => -1;

        public bool IsOptimizationRun { get; set; }

        public void SetVariableSpecStatus(int flattenIndex, bool isFixed)
        {
            // Only the status changes; FreeNonOrphanVariables and the sparsity pattern are
            // recomputed on each call, so they reflect it next time.
            status[flattenIndex] = isFixed ? VariableStatus.Fixed : VariableStatus.Free;
        }

        public string GetEquationFormula(int index) => SolnEquations[index].Formula;

        public string GetEquationName(int index) => equationNames[index];

        public int GetEquationCount() => SolnEquations.Count;

        public string GetVariableName(int index) => names[index];

        public int GetVariableCount() => VariableCount;

        public string GetResolvedVariableName(int index) => names[index];

        public IReadOnlyDictionary<string, string> ConnectedVariableFirstName { get; } = new Dictionary<string, string>();

        public string GetEquationDescription(int index) => equationNames[index];

        public string GetVariableDescription(int index) => names[index];

        public IReadOnlyDictionary<string, int> VariableNameToIndex => nameToIndex;

        public IReadOnlyDictionary<long, int> VariableIdIndexMap => ids;

        public IReadOnlyDictionary<int, (long VariableId, int VariableFlatIndex)> VariableIndexIdMap => indexIds;

        public object GetSolverDiagnosticAttribute(string attribute) => null;

        public bool TryGetOptimizationSettingAttributeDouble(string attribute, out double value)
        {
            value = 0;
            return false;
        }

        public bool TryGetSolverDiagnosticAttributeInt(string attribute, out int value)
        {
            value = 0;
            return false;
        }

        public bool TryGetSolverDiagnosticAttributeDouble(string attribute, out double value)
        {
            value = 0;
            return false;
        }

        public int GetSolverDiagnosticAttributeInt(string attribute) => 0;

        public double GetSolverDiagnosticAttributeDouble(string attribute) => 0;

        private sealed class ChangedVariables : IVariablesChangedSinceLastRun
        {
            public bool NeedsFullSolve { get; set; }

            public IList<(int, double)> ChangedValues { get; } = new List<(int, double)>();

            /// <summary>
            /// Homotopy is allowed only when exactly one value changed and no full solve is
            /// requested.
            /// </summary>
            public bool IsHomotopyAllowed => !NeedsFullSolve && ChangedValues.Count == 1;

            public void Add(int flattenIndex, double originalValue) => ChangedValues.Add((flattenIndex, originalValue));

            public void Clear() => ChangedValues.Clear();
        }

        private sealed class TextLog : ISolutionLog
        {
            private readonly StringBuilder text = new StringBuilder();

            /// <summary>
            /// Only the text is kept; the log name and the server flag are not used.
            /// </summary>
            public void AppendLog(string log, string inputLogName = null, bool writeServerLog = true) => text.AppendLine(log);

            public void AppendEmptyLine(string inputLogName = null) => text.AppendLine();

            public string GetLog() => text.ToString();

            public void ClearLog(string inputLogName = null) => text.Clear();
        }
    }
}
