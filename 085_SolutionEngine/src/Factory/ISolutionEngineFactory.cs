namespace SolutionEngine.Factory
{
    /// <summary>
    /// Makes the solver's variables and equations for the simulation's variable and equation data
    /// (SolutionEngineFactory.Instance, or one a test hands in).
    /// </summary>
    public interface ISolutionEngineFactory
    {
    }
}
