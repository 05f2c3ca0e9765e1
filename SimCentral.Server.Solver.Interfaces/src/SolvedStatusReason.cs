namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Why a variable has its solved state. The solver (SolnVariable, blocks), the flattened model and the
    /// simulation's variables name some outcomes differently; each such outcome is one value (a solved or
    /// unproblematic variable, one not solved or stale, one whose structure offers it to be fixed or freed or
    /// that a failed solve left unsolved, one that hit a bound, one in no equation: each a case of NewCode's
    /// VariableData.SetSolvedStatus).
    /// </summary>
    public enum SolvedStatusReason
    {
        Unknown = 0,
        Uninitialized,
        NotSolved,
        Solved,
        CorrectlySpecified = Solved,
        OverSpecified = Solved + 1,
        UnderSpecified,
        Singular,
        Unfeasible,
        NoUniqueSolution = Unfeasible,
        HitMinBound,
        Fail = Unfeasible,
        Stale = NotSolved,
        UserDefined = HitMinBound + 1,
        None = Solved,
        Success = Solved,
        Successful = Solved,
        DoNotKnow = Unfeasible,
        Undefined = DoNotKnow,
        Failed = NotSolved,
        VariablesNotSolved = NotSolved,
        Unsolvable = Unfeasible,
        FixableFreeable = Unfeasible,
        WarningOutOfRange = HitMinBound,
        WarningClosestValidSolution = UserDefined + 1,
        WarningOverridden,
        ErrorInvalidEquation,
        IsOrphan = ErrorInvalidEquation,
        Orphan = IsOrphan,
        InfeasiblePath,
        OverspecifiedOrStale,
        OverUnderSolved,
        ObjectIsNotEnabled,
        InActive,
        Known,
        Initialized,
        NotAnalyzed,
        NotEvaluated,
        NotUsedInSolution,
        ChildError,
        SolverInformation,
        // The names the undo engine uses when it resets stale values.
        StaleValue = Stale,
        UndefinedInitialReason = Uninitialized
    }
}
