using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;


// ReSharper disable once CheckNamespace
namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The Square Root exception.
    /// </summary>
    [Serializable]
    public class SquareRootException : SimSciMathException
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SquareRootException"/> class with default properties.
        /// </summary>
        public SquareRootException()
        {
            // This always throws a plain Exception, so no SquareRootException is produced without
            // an argument value.
            Exception errorException = new Exception("This constructor should not be executed: SquareRootException()");
            throw errorException;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SquareRootException"/> class with its message string set to <paramref name="message"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        public SquareRootException(string message)
        {
            // This always throws. The message only appears inside the plain Exception's text.
            Exception errorException = new Exception("This constructor should not be executed: SquareRootException(string):  " + message);
            throw errorException;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SquareRootException"/> class with its message string set to <paramref name="message"/> and its inner exception set to <paramref name="inner"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="inner"> The inner exception.</param>
        public SquareRootException(string message, Exception inner)
        {
            // This always throws. A null inner adds nothing, and a non-null inner adds its full
            // ToString.
            Exception errorException = new Exception("This constructor should not be executed: SquareRootException(string, Exception)  " + message + "  " + inner);
            throw errorException;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SquareRootException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected SquareRootException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            argumentValue = info.GetDouble("ArgumentValue");
        }

        /// <summary>
        /// Stores the values along with the base exception data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ArgumentValue", argumentValue);
        }

        /// <summary>
        /// Initializes a new instance of the SquareRootException class with its message string set to message, its inner exception to inner, and its argument value to argumentValue.
        /// </summary>
        /// <param name="argumentValue">The argument that caused the SquareRoot exception to be thrown.</param> 
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public SquareRootException(double argumentValue, string message = DefaultMsg, Exception inner = null)
            : base(message, inner)
        {
            // This is the only public constructor that completes. The value is printed by
            // ToSummaryString.
            this.argumentValue = argumentValue;
        }

        /// <summary>
        /// Provides a simpler string of the message than <see cref="Exception.ToString()"/>
        /// </summary>
        /// <returns>
        /// A simpler message string.
        /// </returns>
        public override string ToSummaryString()
        {
            // Unlike the log and power summaries, no G rounding or invariant culture is applied,
            // and TargetSite is not read. An argument of -4 gives "Square root of a negative
            // number:  Sqrt(-4)".
            return StringUtilities.FormatWith("{0}:  Sqrt({1})", Message, argumentValue);
        }

        /// <summary>
        /// The argument that was passed to the Sqrt method.
        /// </summary>
        private readonly double argumentValue;

        /// <summary>
        /// The default message.
        /// </summary>
        private const string DefaultMsg = "Square root of a negative number";
    }
}
