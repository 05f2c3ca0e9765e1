using System;
using System.Collections.Generic;
using System.Text;

namespace Ixvoto.Utilities
{
    public static class ExceptionHelpers
    {
        /// <summary>
        /// Type and message of the exception and of each inner exception, one per line, followed by
        /// the stack trace. Empty for null.
        /// </summary>
        public static string GetFullExceptionMessage(Exception exception)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            for (var e = exception; e != null; e = e.InnerException)
            {
                sb.AppendLine(e.GetType().FullName + ": " + e.Message);
            }

            sb.Append(GetFormattedStackTrace(exception));
            return sb.ToString();
        }

        public static string GetFormattedStackTrace(Exception exception)
        {
            return exception?.StackTrace == null ? string.Empty : "Stack trace:" + Environment.NewLine + exception.StackTrace;
        }
    }

    /// <summary>
    /// Marks an exception used to steer control flow; loggers leave it out.
    /// </summary>
    public interface IIsControlFlowException
    {
    }

    /// <summary>
    /// Thrown where the code should never arrive.
    /// </summary>
    [Serializable]
    public class DoesNotExecuteException : Exception
    {
        public DoesNotExecuteException()
        {
        }

        public DoesNotExecuteException(string message) : base(message)
        {
        }

        public DoesNotExecuteException(string message, Exception inner) : base(message, inner)
        {
        }

        public DoesNotExecuteException(Exception inner) : base(inner?.Message, inner)
        {
        }
    }

    /// <summary>
    /// A plug-in library that could not be loaded; RawMessage is the loader's own text.
    /// </summary>
    [Serializable]
    public class ZaldeLinDllLoadException : Exception
    {
        public ZaldeLinDllLoadException(string message, string rawMessage, Exception inner = null) : base(message, inner)
        {
            RawMessage = rawMessage;
        }

        public string RawMessage { get; }
    }

    public class GenericEventArgs<T> : EventArgs
    {
        public Dictionary<string, T> Entries { get; set; } = new Dictionary<string, T>();

        /// <summary>
        /// Set by a handler to stop what raised the event.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
