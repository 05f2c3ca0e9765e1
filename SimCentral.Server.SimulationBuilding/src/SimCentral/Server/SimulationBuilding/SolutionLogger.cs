/*
 * Appends solver text to a named log held by the simulation's log manager, and can also echo it to
 * the server log. When no name is given, or the name is empty, the "Solver" log is used. Each
 * append is capped so that one named log's details stay near MaxLogLength characters. GetLog joins
 * the details of every log, and ClearLog removes a single log by name.
 */
using System;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.SimulationBuilding
{
    public class SolutionLogger : ISolutionLog
    {
        public const string LogName = "Solver";      
        private readonly ILogManager reportManager;
        private const int MaxLogLength = 10000000;

        public SolutionLogger(ISimulation simulation)
        {
            simulation.ThrowIfNullArgument(nameof(simulation));
            this.reportManager = simulation.GetLogManager();
        }

        public void AppendLog(string log, string inputLogName = null, bool writeServerLog = true)
        {
            var logName = inputLogName.IsNullOrEmpty() ? LogName : inputLogName;

            // The target log's current length counts as 0 when the log list, the log itself or its
            // details are null.
            int lengthCurrent = reportManager.Logs?.FirstOrDefault(existingLog => existingLog.Name.Equals(logName, StringComparison.Ordinal))?.LogDetails?.Length ?? 0;
            if (log.Length + lengthCurrent > MaxLogLength)
            {
                // Only the part that fits is kept, followed by a notice line; e.g. with 9,999,990
                // characters already stored and a 50-character log, the first 10 characters are
                // appended, and once the log is full nothing more is appended.
                int remainingLength = MaxLogLength - lengthCurrent;
                if (remainingLength > 0)
                {
                    var text = log.Substring(0, remainingLength);
                    text = text + Environment.NewLine + ".................. remaining content can be found in Server.log" + Environment.NewLine;
                    reportManager.AppendToLog(logName, text);

                }
            }
            else
                reportManager.AppendToLog(logName, log);

            // The server log gets the full text even when the named log was truncated.
            if (writeServerLog)
                LogUtilities.WriteLine(log);
        }

        public void AppendEmptyLine(string inputLogName = null)
        {
            var logName = inputLogName.IsNullOrEmpty() ? LogName : inputLogName;

            reportManager.AppendToLog(logName, Environment.NewLine);

            LogUtilities.WriteLine();
        }

        public string GetLog()
        {
            var log = PooledStringBuilder.GetInstance().Builder;

            // With no logs an empty string is returned; otherwise each log's details are followed
            // by a line break.
            if (reportManager.Logs.Count == 0)
                return string.Empty;
            foreach (var item in reportManager.Logs)
            {
                log.AppendLine(item.LogDetails);
            }

            return log.ToString();
        }

        public void ClearLog(string inputLogName = null)
        {
            var logName = inputLogName.IsNullOrEmpty() ? LogName : inputLogName;

            reportManager.RemoveLog(logName);
        }
    }
}
