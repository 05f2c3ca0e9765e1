namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// One variable as the solver sees it.
    /// </summary>
    public interface ISolnVariable
    {
        string Name { get; set; }

        string OriginalName { get; }

        double Value { get; set; }

        bool Fixed { get; set; }

        bool IsParameterType { get; set; }

        bool IsStale();
    }
}
