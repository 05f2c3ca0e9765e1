namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Interface to manage all logs within the simulation.
    /// </summary>
    public interface ILogManager : ISimObject
    {
        /// <summary>
        /// Gets the simulation logs.
        /// </summary>
        IReadOnlyList<ILog> Logs { get; }

        /// <summary>
        /// Set the log details.
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        /// <param name="content">Contents of the log.</param>
        void SetLog(string logName, string content);

        /// <summary>
        /// Append log details;
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        /// <param name="content">Contents of the log.</param>
        void AppendToLog(string logName, string content);

        /// <summary>
        /// Removes the log with this name.
        /// </summary>
        void RemoveLog(string logName);
    }
}
