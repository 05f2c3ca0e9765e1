namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// How Continuation guesses the values at the next homotopy step.
    /// </summary>
    public enum ExtrapolationOption
    {
        NoExtrapolation,
        Analytical,
        Perturbation
    }
}
