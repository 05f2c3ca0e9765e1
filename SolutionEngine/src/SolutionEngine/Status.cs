namespace SolutionEngine.SolutionEngine
{
    /// <summary>The outcome the native thermo access (SCThermoAccess) returns for a call.</summary>
    public enum Status
    {
        Solved = 0,
        Failed = 1,
    }
}
