/*
 * Records whether a closed-form solve was tried and how it ended; every extra name aliases one of
 * three base values, so Solved, solved and OkSolved compare equal.
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public enum ClosedFormSolvedStatus
    {
        SolveNotAttempted = 0,
        SolveAttemptedAndFailed = 1,
        SolveAttemptedAndSucceeded = 2,
        ClosedFormToBeSolved = SolveNotAttempted,
        Failed = SolveAttemptedAndFailed,
        not_solved = SolveAttemptedAndFailed,
        Succeeded = SolveAttemptedAndSucceeded,
        Solved = SolveAttemptedAndSucceeded,
        solved = SolveAttemptedAndSucceeded,
        OkSolved = SolveAttemptedAndSucceeded,
    }
}
