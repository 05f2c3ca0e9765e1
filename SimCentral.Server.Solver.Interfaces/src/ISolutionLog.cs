namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// The log that the analyzer and the solvers write their reports to. A log name picks one of
    /// several logs; null means the default one.
    /// </summary>
    public interface ISolutionLog
    {
        void AppendLog(string log, string inputLogName = null, bool writeServerLog = true);

        void AppendEmptyLine(string inputLogName = null);

        string GetLog();

        void ClearLog(string inputLogName = null);
    }
}
