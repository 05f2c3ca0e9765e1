/*
 * Lists in alphabetical order the solver parameters that code refers to by a typed name instead of
 * a bare string. The members have no explicit values, so their numbers follow this order and shift
 * if a member is inserted earlier.
 */
namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The solver parameters that code names directly; their names are the keys of SolverParameters.
    /// </summary>
    public enum SolverParams
    {
        CheckDerivatives,
        CheckSelectFunctions,
        EnableReSolve,
        LargestExcelJacobian,
        LargestPrintedJacobian,
        ParallelMaxExternalEqnSets,
        ParallelOption,
        ShowAllValuesAtTime,
        ShowBlockWithID,
        ShowBlockWithParentID,
        ShowBlocksLargerThan,
        ShowBlocksWithIterationsExceeding,
        ShowDeterminantInfo,
        ShowFullIterationHistory,
        ShowHistogram,
        ShowInputsToSolver,
        ShowJacobian,
        ShowPhaseReport,
        ShowProfiling,
        SolverTolerance,
        StopSolvingAfterBlock,
        TimeEnd,
        TimeStart,
        TraceEquationGlobalId,
        VariableTolerance
    }
}
