using System;

namespace SimCentral.ExcelAddIn.Helpers
{
    /// <summary>
    /// This exception is to mimic VBA errors
    /// use Err.Raise 5, "Data Icon Tools, "Interrupt Workflow"
    /// in the Macros
    /// </summary>
    [Serializable]
    public class InterrupWorkflowException : Exception
    {
        /// <summary>
        /// Needed so this [Serializable] exception can be rebuilt on deserialization; the base
        /// constructor restores the message and inner exception.
        /// </summary>
        protected InterrupWorkflowException(
          System.Runtime.Serialization.SerializationInfo serializationInfo,
          System.Runtime.Serialization.StreamingContext streamingContext)
          : base(serializationInfo, streamingContext)
        {
        }
        public InterrupWorkflowException(string message)
            : base(message)
        {

        }
        public InterrupWorkflowException(string message, Exception innerException) : base(message,
            innerException)
        {

        }
        /// <summary>
        /// The parameterless form supplies its own fixed message in place of the base default.
        /// </summary>
        public InterrupWorkflowException() : base("Interrup workflow requested")
        {

        }

    }
}
