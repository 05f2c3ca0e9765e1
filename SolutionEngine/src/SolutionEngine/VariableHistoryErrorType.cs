namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// How a variable moved over the iterations of a failed solve.
    /// </summary>
    public enum VariableHistoryErrorType
    {
        ConstantOrDithering,
        MonotonicIncreasing,
        MonotonicDecreasing
    }
}
