namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Classifies block and equation outcomes. Warning and Skipped are separate from failure codes.
    /// </summary>
    public enum ErrorType
    {
        NoError = 0,
        Syntax = 1,
        Semantic = 2,
        NotSquare = 3,
        NotSolved = 4,
        Skipped = 5,
        Warning = 6,
    }
}
