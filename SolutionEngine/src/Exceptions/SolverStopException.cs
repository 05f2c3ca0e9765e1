/*
 * Exception that carries only a message; its serialization constructor hands info to the base
 * Exception, which restores that message.
 */
using System;
using System.Runtime.Serialization;

namespace SolutionEngine.Exceptions
{
    [Serializable]
    public class SolverStopException : Exception
    {
        public SolverStopException(string message)
            : base(message)
        {
        }

        protected SolverStopException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
