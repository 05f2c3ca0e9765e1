namespace SimCentral.Client.ViewModel.RunScript
{
    /// <summary>
    /// The state of the last user script run: the script host's exit code (0 when the script
    /// passed, 1 when it failed), or whether a script is running, was stopped or has not run.
    /// </summary>
    public enum ScriptStatus
    {
        Pass = 0,
        Fail = 1,
        Stop = 2,
        Running = 3,
        None = 4
    }
}
