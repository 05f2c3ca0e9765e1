namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Describes connection exceptions relating to trying to connect to the sim session service or server.
    /// </summary>
    [Serializable]
    public abstract class ConnectException : Exception
    {
        /// <summary>
        /// Holds the string of a newline
        /// </summary>
        protected static readonly string NewLine = Environment.NewLine;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        protected ConnectException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        protected ConnectException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectException"/> class.
        /// </summary>
        /// <param name="serializationInfo">The serialization information.</param>
        /// <param name="streamingContext">The streaming context.</param>
        protected ConnectException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        /// <summary>
        /// Gets the message that should be shown to the user.
        /// </summary>
        public abstract string UserMessage { get; }
    }
}
