namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Integration formula of the dynamic state equations.
    /// </summary>
    public enum IntegrationMethod
    {
        Euler,
        Trapezoid
    }
}
