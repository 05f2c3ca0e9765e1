/*
 * Keeps a simulation's named text logs in a list guarded by a single lock. SetLog replaces a log's
 * text and AppendToLog adds a line to it; both create the log when the name is new and then
 * increment its Revision, while RemoveLog deletes it. Names match ordinally, so case matters. Logs
 * hands out a copy taken under the lock, so callers can iterate without holding it.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Logs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using Interfaces;
    using Simulations;
    using Shared;

    public class LogManager : SimObject, ILogManager
    {
        private readonly object lockObject = new object();
        private readonly ISimulation simulation;
        private readonly List<ILog> logs = new List<ILog>();

        public LogManager(ISimulation owner)
            : base(owner, "LogManager", ItemTypes.SolnAware)
        {
            simulation = owner;
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotImplementedException();
        }

        public void SetLog(string logName, string logDetails)
        {
            // Null arguments throw before the lock is taken, so nothing changes.
            logName.ThrowIfNullArgument(nameof(logName), string.Empty);
            logDetails.ThrowIfNullArgument(nameof(logDetails), string.Empty);

            lock (lockObject)
            {
                // Logs takes the same lock again. Monitor locks are reentrant, so this nested
                // acquire does not block, and the search runs over a copy.
                var readOnly = this.Logs.FirstOrDefault(a => a.Name.Equals(logName, StringComparison.Ordinal));
                if (readOnly != null)
                {
                    readOnly.LogDetails = logDetails;
                    ++readOnly.Revision;
                    return;
                }

                // The new log is owned by the simulation, not by this manager.
                logs.Add(new Log(simulation, logName) { LogDetails = logDetails });
                // A new log moves its revision on as a changed one does, which moves the simulation's
                // on, so the clients' browse of the simulation takes it up.
                ++logs[logs.Count - 1].Revision;
            }
        }

        public void AppendToLog(string logName, string logDetails)
        {
            logName.ThrowIfNullArgument(nameof(logName), string.Empty);
            logDetails.ThrowIfNullArgument(nameof(logDetails), string.Empty);

            lock (lockObject)
            {
                var readOnly = this.Logs.FirstOrDefault(a => a.Name.Equals(logName, StringComparison.Ordinal));
                if (readOnly != null)
                {
                    // Lines are joined with Environment.NewLine, so appending "B" to "A" gives
                    // "A", a newline, then "B".
                    readOnly.LogDetails = $"{readOnly.LogDetails}{Environment.NewLine}{logDetails}";
                    ++readOnly.Revision;
                    return;
                }

                logs.Add(new Log(simulation, logName) { LogDetails = logDetails });
                // A new log moves its revision on as a changed one does, which moves the simulation's
                // on, so the clients' browse of the simulation takes it up.
                ++logs[logs.Count - 1].Revision;
            }
        }

        public void RemoveLog(string logName)
        {
            logName.ThrowIfNullArgument(nameof(logName), string.Empty);

            lock (lockObject)
            {
                var readOnly = this.Logs.FirstOrDefault(a => a.Name.Equals(logName, StringComparison.Ordinal));
                // An unknown name is ignored, and removal does not touch any revision.
                if (readOnly != null)
                    logs.Remove(readOnly);
            }
        }

        public IReadOnlyList<ILog> Logs
        {
            get
            {
                lock (lockObject)
                {
                    return logs.ToList();
                }
            }
        }
    }
}
