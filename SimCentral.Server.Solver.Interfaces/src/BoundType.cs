namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Which bound a variable hit.
    /// </summary>
    public enum BoundType
    {
        None = 0,
        Min,
        Max
    }
}
