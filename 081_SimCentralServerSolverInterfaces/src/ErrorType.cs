namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Classifies block and equation outcomes. Warning and Skipped are separate from failure codes. The
    /// names the solver uses for the same outcome (Error, Unsolvable, ...) stand for one value each.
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
        ParserError = 7,
        FormulaOrder = 8,
        ParentOfNotSolvedChild = 9,
        Error = NotSolved,
        EquationError = NotSolved,
        BoundsError = NotSolved,
        Unsolvable = NotSquare,
        EquationStructureError = FormulaOrder,
        EquationBoundsWarning = Warning,
    }
}
