using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;


namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The power exception.
    /// </summary>
    [Serializable]
    public class PowerException : SimSciMathException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PowerException"/> class.
        /// </summary>
        /// <param name="baseValue">
        /// The base value.
        /// </param>
        /// <param name="exponentValue">
        /// The exponent value.
        /// </param>
        /// <param name="inner">
        /// The inner.
        /// </param>
        public PowerException(double baseValue, double exponentValue, Exception inner = null) : base(DefaultMsg, inner)
        {
            // This always uses DefaultMsg. Use the overload with a message parameter to give
            // different text.
            this.baseValue = baseValue;
            this.exponentValue = exponentValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerException"/> class.
        /// </summary>
        /// <param name="baseValue">
        /// The base value.
        /// </param>
        /// <param name="exponentValue">
        /// The exponent value.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        /// <param name="inner">
        /// The inner.
        /// </param>
        public PowerException(double baseValue, double exponentValue, string message = DefaultMsg, Exception inner = null)
            : base(message, inner)
        {
            // The base and exponent are kept only for ToSummaryString.
            this.baseValue = baseValue;
            this.exponentValue = exponentValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerException"/> class with default properties.
        /// </summary>
        public PowerException()
        {
            // This always throws. A PowerException needs both the base and the exponent.
            throw new Exception("This constructor should not be executed: PowerException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerException"/> class with its message string set to <paramref name="message"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        public PowerException(string message)
        {
            // This always throws. The message only appears inside the plain Exception's text.
            throw new Exception("This constructor should not be executed: PowerException(string):  " + message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerException"/> class with its message string set to <paramref name="message"/> and its inner exception set to <paramref name="inner"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="inner"> The inner exception.</param>
        public PowerException(string message, Exception inner)
        {
            // This always throws. A null inner adds nothing, and a non-null inner adds its full
            // ToString.
            throw new Exception("This constructor should not be executed: PowerException(string, Exception)  " + message + "  " + inner);
        }

        /// <summary>
        /// The exponent that was passed to the power function.
        /// </summary>
        private readonly double exponentValue;

        /// <summary>
        /// The base that was passed to the power function.
        /// </summary>
        private readonly double baseValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PowerException"/> class.  Protected constructor required for 
        /// serialization.
        /// </summary>
        /// <param name="info"> The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown. </param>
        /// <param name="context"> The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected PowerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            baseValue = info.GetDouble("BaseValue");
            exponentValue = info.GetDouble("ExponentValue");
        }

        /// <summary>
        /// Stores the values along with the base exception data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BaseValue", baseValue);
            info.AddValue("ExponentValue", exponentValue);
        }

        /// <summary>
        /// Provides a simpler string of the message than <see cref="Exception.ToString()"/>
        /// </summary>
        /// <returns>
        /// A simpler message string.
        /// </returns>
        public override string ToSummaryString()
        {
            // G3 with the invariant culture keeps three significant digits, so base -2.71828 and
            // exponent 0.33333 give "(-2.72) ^ 0.333". TargetSite is not used, so this also works
            // on an instance that was never thrown.
            return StringUtilities.FormatWith("{0}:  ({1}) ^ {2}",
                Message,
                baseValue.ToString("G3", System.Globalization.CultureInfo.InvariantCulture),
                exponentValue.ToString("G3", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The default message.
        /// </summary>
        private const string DefaultMsg = "Negative value raised to a fractional exponent";
    }
}
