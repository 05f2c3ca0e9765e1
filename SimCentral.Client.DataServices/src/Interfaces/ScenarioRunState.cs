namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The run state of a scenario as the client shows it, and the run commands. The server sends
    /// its own state names, which stand here for the client's.
    /// </summary>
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
        StopRecord,
        ParserError,

        NeverRun = NotRun,
        RunRequested = RunPending,
        StopRequested = AbortRequested,
        Ran = RunComplete,
        Stopped = Stop,
        RecordingRequested = Record,
        StopRecordingRequested = StopRecord
    }
}
