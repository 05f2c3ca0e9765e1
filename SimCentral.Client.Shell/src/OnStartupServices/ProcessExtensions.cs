namespace SimCentral.Client.Shell.OnStartupServices
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// The processes of this user's session (Windows session id), so that the local server start
    /// leaves other users' servers on the machine alone.
    /// </summary>
    internal static class ProcessExtensions
    {
        public static IEnumerable<Process> InCurrentSession(this IEnumerable<Process> processes)
        {
            int sessionId = Process.GetCurrentProcess().SessionId;
            return processes.Where(process => process.SessionId == sessionId);
        }
    }
}
