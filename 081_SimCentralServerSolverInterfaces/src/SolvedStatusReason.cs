namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Why a variable has its solved state.
    /// </summary>
    public enum SolvedStatusReason
    {
        DoNotKnow = 0,
        Uninitialized,
        NotSolved,
        Solved,
        CorrectlySpecified,
        OverSpecified,
        UnderSpecified,
        Singular,
        NoUniqueSolution,
        Unfeasible,
        HitMinBound,
        Fail,
        Stale,
        UserDefined
    }
}
