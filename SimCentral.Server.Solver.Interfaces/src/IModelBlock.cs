/*
 * Contract for one block of equations and their assigned variables as analysis produces it. It
 * joins name lookups and the equation-system data it inherits with solve state: square status,
 * solved state, per-variable and per-equation status and messages, statistics and iteration
 * history reports. GetEquationSystem and GetInnerModelBlockCollection give the solvable system and
 * the nested blocks, and AdjustForAppend takes the full flattened model when blocks are appended.
 */
using System.Collections.Generic;
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IModelBlock : IModelNameTable, IModelBlockDataForEqnSystem
    {
        IReadOnlyList<int> FreeVariables { get; }

        IReadOnlyList<int> FixedVariables { get; }

        int Id { get; }

        int DegreesOfFreedom { get; }

        int EquationCount { get; }

        int VariableCount { get; }

        SquareStatus SquareStatus { get; set; }

        IAnalyzerResults AnalyzerResults { get; set; }

        string SolverMessage { get; set; }

        string SolverMessageHeader { get; set; }

        HashSet<string> GetParentIds();

        IClosedFormSolvableEquationSet GetExternalEquationSetUsedByAllEquations();

        IClosedFormSolvableEquationSet ClosedFormSolvableEquationSet { get;}

        IList<double> VariableValues { get; }

        List<SolvedStatusReason> VariableSolvedStatus { get; }

        List<string> VariableErrorMessages { get; }

        SolvedStatus SolvedState { get; set; }

        bool IsBlockTorn { get; }

        IModelBlockCollection GetInnerModelBlockCollection();

        bool HasTornError { get; set; }

        IEquationSystem GetEquationSystem();

        void ResetStatus(bool isDynamicMode);

        void SetSolvedStatus(ErrorType errorType, string message);

        void SetEqnSolvedStatus(int index, ErrorType errorType, string message);

        /// <summary>
        /// Unlike the other status setters, this one returns an int for the given equation index.
        /// </summary>
        int CheckForReferenceDerivativeEqn(int index, ErrorType errorType, string message);

        void SetVariableSolvedStatus(int index, SolvedStatusReason solvedStatus, string message);

        void SetEqnSolvedStatus(ErrorType errorType, string message);

        void SetAssignedVariableSolvedStatus(SolvedStatusReason solvedStatus, string message);

        string Message { get; set; }

        string ShortMessage { get; set; }

        string SolverMessageAndVariableTable { get; }

        ISolverStatistics SolverStats { get; }

        IReadOnlyList<VariableStatus> AllVariableStatuses { get; }

        string Summary();

        string ToStringSummary();

        (string detailed, string compressed) ToStringSummarySorted();

        /// <summary>
        /// Both flags default to true, so known variables and 1x1 blocks are included unless a
        /// caller turns them off.
        /// </summary>
        string SummaryOneLine(int maxValuesToPrint, bool showKnownVariables = true, bool show1X1Blocks = true);

        string SummaryVerbose(bool showKnownVariables = true);

        string TornReport();

        string ToSortedCsvTableVariables(string title = "Variables", bool showValues = false);

        void ClearEquationErrors();

        string DetailedIterationHistoryCsv(int verbose = 0, string format = "G12");

        string IterationHistorySummary(string title = "");

        string IterationHistorySummaryForDetInfo(string title = "");

        string SolverStatsSummary(bool includeProfiling);

        string SolverStatsSummaryForDetInfo(bool includeProfiling);

        void SetClosedFormSolvable();

        void SetGeneralSolvable();

        void SetTearSolvable();

        string ErrorMessageReport();

        void AdjustForAppend(int id, IAnalyzable fullFlattenedModel);

        /// <summary>
        /// The int argument is of the kind listed in UniqueParentEquationSetIndexes.
        /// </summary>
        IClosedFormSolvableEquationSet GetParentEquationSet(int uniqueParentEquationSet);

        string GetEquationErrorMessage(int localEquationIndex);

        /// <summary>
        /// Takes a global equation id, while GetEquationErrorMessage takes a local index and
        /// GetEquationErrorMessageWithGlobalIndex a global one.
        /// </summary>
        ISolnEquation GetSolnEquation(int GlobalEquationId);

        string GetEquationErrorMessageWithGlobalIndex(int globalIndex);
    }
}
