using System;

namespace Ixvoto.Utilities.Logging
{
    public static class LoggingExtensions
    {
        /// <summary>
        /// Logs the string as an error, formatted with the arguments.
        /// </summary>
        public static void LogError(this string format, params object[] args)
        {
            LogUtilities.LogError(format, args);
        }

        public static void LogError(this Exception exception)
        {
            LogUtilities.LogError(exception);
        }

        public static void LogError(this Exception exception, string message)
        {
            LogUtilities.LogError(exception, message);
        }
    }
}
