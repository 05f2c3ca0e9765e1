/*
 * Contract for a flattened model that the analyzer and solver read: variable counts, statuses,
 * values and limits, incidence lists, tear maps, error messages and text reports. It can point to
 * a second IAnalyzable holding an incremental part, with index members relating the two
 * numberings, and it takes analyzer output back through UpdateFromAnalyzerResults.
 */
using System.Collections.Generic;
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IAnalyzable : IModelNameTable
    {
        IVariablesChangedSinceLastRun VarsChangedSinceLastRun { get; set; }

        ISolnEquations SolnEquations { get; set; }

        int VariableCount { get; }

        int FreeOrphanVariablesCount { get; }

        IReadOnlyList<VariableStatus> AllVariablesStatus { get; }

        ISparsityPattern CalculateFreeVariableSparsityPattern();

        IReadOnlyList<int[]> TearIncidence { get; }

        IReadOnlyList<int[]> DerIncidence { get; }

        Dictionary<int, int> GetTearMapForEquations(IReadOnlyList<int> equationGlobalIndexes);

        string Summary(string header = "Flattened Model Summary");

        string VariableSummary(string header = "");

        string SparsityPatternReport();

        void ExternalModelsReport();

        /// <summary>
        /// Summary of the Analyzable
        /// Would add
        /// 1) Fixed, Free, Assigned, Unassigned lists
        /// 2) For each : name, description
        /// Later, we could also add additional information about why results were non-general.
        /// </summary>
        string ToSortedCsvTable(string title, bool showValues = false);

        double[] VariableValue { get; }

        /// <summary>
        /// The property is get-only, but the List it returns stays mutable, so callers can change
        /// its contents, as with VariableMax and VariableMin.
        /// </summary>
        List<double> VariableValueBuilder { get; }

        List<double> VariableMax { get; }

        List<double> VariableMin { get; }

        IReadOnlyList<int[]> IncidenceOfVariablesInTearAndNonTear { get; }

        Dictionary<int, int> StateVariablePairs { get; }

        List<string> VariableErrorMessages { get; }

        List<SolvedStatusReason> VariablesSolvedStatus { get; }

        IReadOnlyList<int> FreeNonOrphanVariables { get; }

        bool RebuildOnNextFlatten { get; set; }

        /// <summary>
        /// Settable link to another IAnalyzable; the starting numbers and
        /// GetGlobalEqnIndexFromIncremental below relate its numbering to this model.
        /// </summary>
        IAnalyzable IncrementalFlattenedModel { get; set; }

        int StartingEquationNumberIncremental { get;  }

        int StartingVariableNumberIncremental { get;  }

        /// <summary>
        /// Takes an equation index inside IncrementalFlattenedModel and returns the matching index
        /// in this model's numbering.
        /// </summary>
        int GetGlobalEqnIndexFromIncremental(int eqnIndexInIncrementalFlattenedModel);

        bool IsIncremental { get;  }

        void SaveVariableValue(int globalVariableIndex);

        bool CanVariableValueChange(int index);

        void UpdateFromAnalyzerResults(IAnalyzerResults analyzerResults);

        void ClearEquationErrorMessages();

        void ClearVariableErrorMessages();

        /// <summary>
        /// Because of params, a call with no arguments receives an empty array rather than null.
        /// </summary>
        void FinishCreating(params int[] excludedOrphanIndexes);

        ISolutionLog Logger { get; }

        Dictionary<int, int> TearMap { get;  }

        List<int[]> GlobalVariableIndexesInEquation { get; }

        Dictionary<int, int[]> GlobalVariableIndexesInEquationWithTornSolver { get; }

        /// <summary>
        /// Each tuple pairs a variable name with its new fixed flag; IFlattenStatistic offers
        /// IncrementFlattenSpecChange for this kind of edit.
        /// </summary>
        bool IncrementalEditForSpecChange(List<(string VarName, bool isFixed)> variablesWhoseSpecChanged, IFlattenStatistic flattenStatistic);

        void SetVariableSolvedStatus(int index, SolvedStatusReason solvedStatus, string message);

        bool IsDiagnosticOptionAdded { get; }

        bool CalculateDerWrtFixedAndFreeVars { get; set; }

        int TimeIndex { get; }

        int DtIndex { get; }

        bool IsOptimizationRun { get; set; }

        /// <summary>
        /// Changes one variable's fixed flag by flatten index, whereas IncrementalEditForSpecChange
        /// works by variable name.
        /// </summary>
        void SetVariableSpecStatus(int flattenIndex, bool isFixed);
    }
}
