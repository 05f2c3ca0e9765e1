namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Whether a variable is known or solved for.
    /// </summary>
    public enum VariableStatus
    {
        Free = 0,
        Fixed,
        Parameter,
        Specified = Fixed,
        EquationFixed = Parameter + 1,
        Bound
    }
}
