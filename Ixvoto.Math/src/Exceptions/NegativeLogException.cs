using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;


// ReSharper disable once CheckNamespace
namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The NegativeLog exception.
    /// </summary>
    [Serializable]
    public class NegativeLogException : SimSciMathException
    {
        /// <summary>
        /// The default message.
        /// </summary>
        private const string DefaultMsg = "Log of a non-positive number";

        /// <summary>
        /// The argument that was passed to the NegativeLog method.
        /// </summary>
        private readonly double argumentValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="NegativeLogException"/> class with default properties.
        /// </summary>
        public NegativeLogException()
        {
            // This constructor always throws a plain Exception, so no NegativeLogException is ever
            // produced this way. Use the constructor that takes the argument value instead.
            throw new Exception("This constructor should not be executed: NegativeLogException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NegativeLogException"/> class with its message string set to <paramref name="message"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        public NegativeLogException(string message)
        {
            // This always throws. The message only ends up inside the plain Exception's text.
            throw new Exception("This constructor should not be executed: NegativeLogException(string):  " + message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NegativeLogException"/> class with its message string set to <paramref name="message"/> and its inner exception set to <paramref name="inner"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="inner"> The inner exception.</param>
        public NegativeLogException(string message, Exception inner)
        {
            // This always throws. Concatenating a null inner adds nothing, and a non-null inner
            // adds its full ToString text.
            throw new Exception("This constructor should not be executed: NegativeLogException(string, Exception)  " + message + "  " + inner);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NegativeLogException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected NegativeLogException(SerializationInfo info, StreamingContext context) : base(info, context)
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
        /// Initializes a new instance of the NegativeLogException class with its message string set to message, its inner exception to inner, and its argument value to argumentValue.
        /// </summary>
        /// <param name="argumentValue">The argument that caused the NegativeLog exception to be thrown.</param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public NegativeLogException(double argumentValue, string message = DefaultMsg, Exception inner = null)
            : base(message,inner)
        {
            // This is the only constructor here that returns an instance. The stored value is what
            // ToSummaryString prints.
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
            // TargetSite is only set once the exception has been thrown. Calling this on an
            // instance that was never thrown fails on the null.
            string funcName = TargetSite.Name;
            // G4 with the invariant culture keeps four significant digits and a dot separator, so
            // -12.3456 prints as "-12.35".
            string arg = argumentValue.ToString("G4", System.Globalization.CultureInfo.InvariantCulture);
            // The result has the shape "message: Method(arg)", for example "Log of a non-positive
            // number: Method(-12.35)".
            return StringUtilities.FormatWith("{0}: {1}({2})", Message, funcName, arg);
        }
    }
}
