namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Result of looking up the block a variable is assigned to.
    /// </summary>
    public enum VariableInBlock
    {
        NotFound = 0,
        Assigned,
        Fixed
    }
}
