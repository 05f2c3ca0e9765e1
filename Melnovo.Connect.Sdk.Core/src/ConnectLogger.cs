/*
 * Defines the logging contract with five methods, including two LogError overloads, and a default
 * implementation whose methods all return at once. A caller can therefore hold a logger that
 * discards every message.
 */
using System;

namespace Melnovo.Connect.Sdk.Core
{

    public interface IConnectLogger
    {
        void LogInformation(string message);
        void LogError(Exception exception, string message);
        void LogDebug(string message);
        void LogTrace(string message);
        void LogError(string errorMessage);
    }
    /// <summary>
    /// Every member discards its input, so exceptions and messages passed here are not recorded
    /// anywhere.
    /// </summary>
    public class DefaultConnectLogger : IConnectLogger
    {
        public void LogDebug(string message)
        {
            return;
        }

        public void LogError(Exception exception, string message)
        {
            return;
        }

        public void LogError(string errorMessage)
        {
            return;
        }

        public void LogInformation(string message)
        {
            return;
        }

        public void LogTrace(string message)
        {
            return;
        }
    }
}
