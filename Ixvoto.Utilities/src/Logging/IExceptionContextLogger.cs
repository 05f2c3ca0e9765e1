using System;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Interface for an exception that wants to log internal information about itself if it bubbles to a central logger.
    /// </summary>
    /// <remarks>
    /// It is left to the central logger to determine how to perform this act, but this interface is a contract between them.
    /// </remarks>
    public interface IExceptionContextLogger
    {
        /// <summary>
        /// Logs the context of the exception to a logger
        /// </summary>
        /// <param name="e">The exception where the context of the log is contained. </param>
        void LogContext(Exception e);
    }
}
