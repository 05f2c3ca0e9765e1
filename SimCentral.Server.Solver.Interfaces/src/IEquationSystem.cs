/*
 * Contract for the equations of one solver block, identified by BlockId. It exposes residuals,
 * scale factors and Jacobian data as jagged arrays, moves variable values and bounds in and out by
 * assigned or global index, and offers closed-form solving, sparsity and derivative exports for
 * optimization, and diagnostic text. Residuals come from CalculateResidual, fed by formula
 * delegates and the destination triples that CreateValidDestinations builds.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Math;
using Ixvoto.Utilities.Tracked;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IEquationSystem
    {
        int Size { get; } 

        BlockId BlockId { get; }

        double[] ResidValue { get; }

        double[] ScaleFactor { get; }

        /// <summary>
        /// NumberOfDerivatives, DerivativeValues and DerivativeIndexes are read together: each
        /// entry has an int count, a row of values and a row of int indexes.
        /// </summary>
        int[] NumberOfDerivatives { get; }

        double[][] DerivativeValues { get; }

        int[][] DerivativeIndexes { get; }

        string SolverErrorMessage { get; }

        ParallelChoice ParallelOption { get; set; }

        IReadOnlyList<int[]> TearIncidence { get; }

        IReadOnlyList<int[]> DerIncidence { get; }

        IReadOnlyList<int> Equations { get; }
        
        double[] AllVariableValues { get; }

        IReadOnlyList<int> ClosedFormVariables { get; }

        IReadOnlyDictionary<int, int> TearMap { get; }

        /// <summary>
        /// GetValues, SetValues, GetBounds and GetVariableNames share an optional global index list
        /// that defaults to null; the arrays are supplied by the caller.
        /// </summary>
        void GetValues(double[] values, IReadOnlyList<int> globalVariableIndexes = null);

        /// <summary>
        /// Takes an assigned-variable index, while SetValueByGlobalIndex and
        /// GetBoundFromGlobalVariableIndex take global ones; passing one numbering where the other
        /// is expected reaches a different variable.
        /// </summary>
        double GetValue(int assignedVariableIndex);

        bool TryGetOptimizationSettings(string name, out double variableValue);

        IReadOnlyList<int> VariablesInModel { get; }

        IReadOnlyList<List<Tuple<int, int, int>>> ValidDerivativeDestinations { get;  }

        ISolutionLog Logger { get; set; }

        IReadOnlyList<int> GetVariableOrdering();

        IReadOnlyList<int> GetKnownAndFixedVariables();

        void SetValues(double[] values, IReadOnlyList<int> globalVariableIndexes = null);

        int[] GetStoredVariableIndexesForThisEquation(int globalEquationIndex);

        /// <summary>
        /// Builds, for index v, a list of triples pairing a compiled formula delegate with two ints
        /// from the FunctionFormula map; the result has exactly the type CalculateResidual takes as
        /// validDestinations.
        /// </summary>
        List<Tuple<Func<double[], int[], double>, int, int>> CreateValidDestinations(int v, Dictionary<int, FunctionFormula> derivative);

        void SetValue(int assignedVariableIndex, double varValue);

        void SetValueByGlobalIndex(int globalVariableIndex, double varValue);

        bool PreSolve(bool forceInitialize = false);

        void PreResidual(bool setDerivative);

        /// <summary>
        /// Takes local, global and external equation indexes, the variable indexes in the equation,
        /// the residual delegate, destinations, owning closed-form set, an incident length and a
        /// jacobianValues array, and returns a double.
        /// </summary>
        double CalculateResidual(int localEquationIndex, int globalEquationIndex, int externalEquationIndex, int[] globalVariableIndexesInThisEq, Func<double[], int[], double> residualFunc, List<Tuple<Func<double[], int[], double>, int, int>> validDestinations, IClosedFormSolvableEquationSet parentEquationSet, int incidentLength, double[] jacobianValues);

        void PrintDiagnostics(string title);

        bool PrintStatus(int iteration, string message, double fraction, double errorValue, double normal);

        IReadOnlyList<string> GetVariableNames(IReadOnlyList<int> globalVariableIndexes = null);

        string GetVariableName(int localIndex);

        string GetVariableNameFromGlobalIndex(int globalIndex);

        string GetEquationName(int localIndex);

        string GetEquationDescription(int localIndex);

        string GetEquationFormula(int localIndex);

        void GetBounds(double[] lowerBounds, double[] upperBounds, IReadOnlyList<int> globalVariableIndexes = null);

        void GetBound(int assignedVariableIndex, out double lowerBound, out double upperBound);

        void GetBoundFromGlobalVariableIndex(int globalVariableIndex, out double lowerBound, out double upperBound);

        void SetDiagnosticLevel(int level);

        bool IsClosedFormSolvable();

        void CalculateResiduals();

        string ResidualCheck(double tolerance, string message, int specificEquationIndex = -1);

        /// <summary>
        /// masterResults has the same element type that IModelBlockCollection.SelectRampCheck
        /// returns.
        /// </summary>
        void SelectFunctionPostRunDiagnostics(bool solveSucceeded, List<Tuple<Ixvoto.Math.Exceptions.SelectClassification,
            string>> masterResults, string msgFormat);

        bool SolveClosedForm();

        bool IsBlockTorn();

        SparseMatrix GetSparseMatrix();

        string GetVariableInfoTable(int eqnIndex, ISolnEquation eqn);

        string GetVariableInfoTableForClosedFormSolvableBlock();

        string JacobianInfo(int excelLargestSize, int textLargestSize, bool showInDenseForm = false, string ignoredModelName = "");

        void PrintLargestJacobianEntryInfo(int iterationNumber, double thresholdToShow);

        Dictionary<int, int> GetVariableIndex();

        double ChainRuleSensitivity(int eqnIndexForModelBlock, Func<int, double> getSensitivityAnalysisResult);

        ClosedFormSolvedStatus GetClosedFormSolvedStatus();

        string GetVariableDescription(int localIndex);

        /// <summary>
        /// Both lists come from the caller, one for empty column indexes and one for empty row
        /// indexes.
        /// </summary>
        void GetEmptyColumnsAndRows(List<int> emptyColumns, List<int> emptyRows);

        /// <summary>
        /// First result = ColumnStart, Second = RowIndices, Third = ColumnIndices
        /// Needs to account for Fixed Variables
        /// </summary>
        Tuple<int[], int[], int[]> GetSparsityPatternIncludingFixedVariablesForOpt(IReadOnlyDictionary<int, int> globalVariableToLocalIndex, IReadOnlyDictionary<int, bool> globalVarIsIndependent);

        /// <summary>
        /// Takes the same globalVarIsIndependent map as the sparsity-pattern call above, plus a
        /// variable permutation and a flag to leave out fixed-variable derivatives.
        /// </summary>
        double[] GetDerivativesIncludingFixedVariablesForOptimization(IReadOnlyList<int> variablePermutation, bool ignoreFixedVarDerivs, IReadOnlyDictionary<int, bool> globalVarIsIndependent);

        void TransformExistingBlock(IAnalyzable flattenedModel);

        ISolnEquation GetSolnEquation(int localEquationIndex);

        IClosedFormSolvableEquationSet GetParentEquationSet(int localEquationIndex);

        void SetParallelHelper(IParallelResidualHelper theParallelHelper);

        void UpdateAnalyzableFixedFreeVarRequest(bool fixedFreeDerReq);

        void ResetAlreadyInitialized();
    }
}
