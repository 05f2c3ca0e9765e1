namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Classifies block and equation outcomes. Warning and Skipped are separate from failure codes.
    /// </summary>
    public enum ErrorType
    {
        NoError = 0,
        None = NoError,
        Success = NoError,
        Syntax = 1,
        Semantic = 2,
        NotSquare = 3,
        NotSolved = 4,
        Skipped = 5,
        Warning = 6,
        Error = 7,
        ParserError = 8,
        FormulaOrder = 9,
        EquationError = 10,
        EquationStructureError = 11,
        BoundsError = 12,
        EquationBoundsWarning = 13,
        ParentOfNotSolvedChild = 14,
        Unsolvable = 15,
    }
}
