using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;


namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The parse file exception.
    /// </summary>
    [Serializable]
    public class ParseFileException : Exception
    {
        /// <summary>
        /// The file name of the error.
        /// </summary>
        private readonly string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseFileException"/> class.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="inner">
        /// The inner.
        /// </param>
        public ParseFileException(string fileName, string message, Exception inner) : base(message, inner)
        {
            // This is the only constructor that completes. The inner exception matters because
            // ToStringSummary looks for a ParseException there.
            this.fileName = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseFileException"/> class with default properties.
        /// </summary>
        public ParseFileException()
        {
            // This always throws. A ParseFileException needs a file name.
            throw new Exception("This constructor should not be executed: ParseFileException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseFileException"/> class with its message string set to message.
        /// </summary>
        /// <param name="message"> The message.</param>
        public ParseFileException(string message) : base(message)
        {
            // This always throws after base(message) has run.
            throw new Exception("This constructor should not be executed: ParseFileException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseFileException"/> class with its message string set to message and its inner exception set to inner.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="inner"> The inner.</param>
        public ParseFileException(string message, Exception inner) : base(message, inner)
        {
            // This always throws. Use the constructor that takes fileName first.
            throw new Exception("This constructor should not be executed: ParseFileException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParseFileException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected ParseFileException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        /// <summary>
        /// Creates a string summarizing the exceptions
        /// </summary>
        /// <returns>The string with the description.</returns>
        public string ToStringSummary()
        {
            // "as" yields null both for a null inner and for any inner that is not a
            // ParseException. In either case the short form is used and that inner's text is left
            // out.
            var inner = InnerException as ParseException;
            if (inner != null)
            {
                // ReSharper disable once UseStringInterpolation
                return StringUtilities.FormatWith("{0}   File Name = '{1}'.  {2}", Message, FileName, inner.ToStringSummary());
            }
            else
            {
                // ReSharper disable once UseStringInterpolation
                return StringUtilities.FormatWith("{0}   File Name = '{1}'.", Message, FileName);
            }
        }
    }
}
