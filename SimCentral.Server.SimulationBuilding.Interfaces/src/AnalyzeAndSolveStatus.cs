namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Failed is the zero value, so a default result reads as Failed.
    /// </summary>
    public enum AnalyzeAndSolveStatus
    {
        /// <summary>
        /// Analyze and Solve Failed
        /// </summary>
        Failed,
        /// <summary>
        /// Analyze and Solve Completed Successfully
        /// </summary>
        Succeeded,
        AnalyzeCurrent,
        ModelNotReady,

        // Other names the server uses for the two outcomes.
        None = Failed,
        Failure = Failed,
        Error = Failed,
        InternalError = Failed,
        NotAttempted = Failed,
        Success = Succeeded,
        Solved = Succeeded,
        Ok = Succeeded,
        Attempted = Succeeded,
    }
}
