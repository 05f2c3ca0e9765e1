using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;


namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The parse exception.
    /// </summary>
    [Serializable]
    public class ParseException : Exception
    {
        /// <summary>
        /// The line number.
        /// </summary>
        private readonly int lineNumber;
        
        /// <summary>
        /// The line.
        /// </summary>
        private readonly string line;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseException"/> class.
        /// </summary>
        /// <param name="lineNumber">
        /// The line number.
        /// </param>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        public ParseException(int lineNumber, string line, string message) 
            : base(message)
        {
            this.lineNumber = lineNumber;
            this.line = line;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseException"/> class with default properties.
        /// </summary>
        public ParseException()
        {
            // This always throws a plain Exception. A ParseException needs a line number and line
            // text.
            throw new Exception("This constructor should not be executed: ParseException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseException"/> class with its message string set to message.
        /// </summary>
        /// <param name="message"> The message. </param>
        public ParseException(string message) : base(message)
        {
            // base(message) runs first, but the body then always throws, so no instance is
            // returned.
            throw new Exception("This constructor should not be executed: ParseException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseException"/> class with its message string set to message and its inner exception set to inner.
        /// </summary>
        /// <param name="message"> The message. </param>
        /// <param name="inner"> The inner. </param>
        public ParseException(string message, Exception inner) : base(message, inner)
        {
            // This always throws after the base call. The message and inner never reach a caller
            // through a ParseException.
            throw new Exception("This constructor should not be executed: ParseException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected ParseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }

        /// <summary>
        /// Gets the line number.
        /// </summary>
        public int LineNumber => this.lineNumber;

        /// <summary>
        /// Gets the line.
        /// </summary>
        public string Line => this.line;

        /// <summary>
        /// Creates a string summarizing the exceptions
        /// </summary>
        /// <returns>The string with the description.</returns>
        public string ToStringSummary()
        {
            // ReSharper disable once UseStringInterpolation
            return StringUtilities.FormatWith("{0}   Line {1}.:   '{2}'", Message, LineNumber, Line);
        }

    }
}
