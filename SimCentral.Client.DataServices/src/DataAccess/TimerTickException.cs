/*
 * Abstract base exception whose subclasses must give an error title and user message; the
 * constructors only pass a message and optional inner exception to Exception.
 */
using System;

namespace SimCentral.Client.DataServices.DataAccess {
    [Serializable]
    public abstract class TimerTickException : Exception {
        protected TimerTickException(string message)
            : base(message) {
        }

        protected TimerTickException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// These are separate from the Exception message given to the constructors.
        /// </summary>
        public abstract string ErrorTitle { get; }
        public abstract string UserMessage { get; }

        protected static readonly string NewLine = Environment.NewLine;
    }
}
