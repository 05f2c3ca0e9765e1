namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>The run state of a scenario as the client shows it, and the run commands.</summary>
    public enum ScenarioRunState
    {
        Undefined,
        NotRun,
        Submitted,
        RunPending,
        Running,
        RunningAsInput,
        RunInProgress,
        RunComplete,
        Completed,
        AbortRequested,
        Run,
        Stop,
        Record,
        Recording,
        StopRecord
    }
}
