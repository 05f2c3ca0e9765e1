namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// How an equation's residual moved over the iterations of a failed solve.
    /// </summary>
    public enum EquationHistoryErrorType
    {
        ConstantOrDithering,
        Diverging,
        ConvergingSlowly,
        NonConvergent
    }
}
