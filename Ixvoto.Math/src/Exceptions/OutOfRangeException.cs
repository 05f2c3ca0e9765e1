using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;


// ReSharper disable once CheckNamespace
namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The out of range exception.
    /// </summary>
    [Serializable]
    public class OutOfRangeException : SimSciMathException
    {
        /// <summary>
        /// The default message.
        /// </summary>
        private const string DefaultMsg = "Out of Range Exception.";

        /// <summary>
        /// The argument that was passed to the &quot;the function&quot;.
        /// </summary>
        private readonly double argumentValue;

        /// <summary>
        /// The min value of the argument.
        /// </summary>
        private readonly double minValue;

        /// <summary>
        /// The max value of the argument.
        /// </summary>
        private readonly double maxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class with its min and max values.
        /// </summary>
        /// <param name="minValue"> the min value of the range.</param>
        /// <param name="maxValue"> the max value of the range.</param>
        public OutOfRangeException(double minValue, double maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            // This always throws after the assignments, so the range values never reach a caller.
            throw new Exception("This constructor should not be executed: OutOfRangeException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class with default properties.
        /// </summary>
        public OutOfRangeException()
        {
            // This always throws. No OutOfRangeException is produced without the argument value.
            throw new Exception("This constructor should not be executed: OutOfRangeException()");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class with its message string set to <paramref name="message"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="minValue"> the min value of the range.</param>
        /// <param name="maxValue"> the max value of the range.</param>
        public OutOfRangeException(string message, double minValue, double maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            // This always throws. The message is only carried in the plain Exception's text.
            throw new Exception("This constructor should not be executed: OutOfRangeException(string):  " + message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class with its message string set to <paramref name="message"/> and its inner exception set to <paramref name="inner"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="inner"> The inner exception.</param>
        /// <param name="minValue"> the min value of the range.</param>
        /// <param name="maxValue"> the max value of the range.</param>
        public OutOfRangeException(string message, Exception inner, double minValue, double maxValue)
        {
            this.minValue = minValue;
            this.maxValue = maxValue;
            // This always throws. A null inner adds nothing to the text, and a non-null inner adds
            // its full ToString.
            throw new Exception("This constructor should not be executed: OutOfRangeException(string, Exception)  " + message + "  " + inner);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class with its message string set to <paramref name="message"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        public OutOfRangeException(string message)
        {
            // This always throws, like every public constructor except the one taking minValue,
            // maxValue and argumentValue.
            throw new Exception("This constructor should not be executed: OutOfRangeException(string)  " + message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class with its message string set to <paramref name="message"/> and its inner exception set to <paramref name="inner"/>.
        /// </summary>
        /// <param name="message"> The message.</param>
        /// <param name="inner"> The inner exception.</param>
        public OutOfRangeException(string message, Exception inner)
        {
            // This always throws. The message and inner are only embedded as text.
            throw new Exception("This constructor should not be executed: OutOfRangeException(string, Exception)  " + message + "  " + inner);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected OutOfRangeException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            argumentValue = info.GetDouble("ArgumentValue");
            minValue = info.GetDouble("MinValue");
            maxValue = info.GetDouble("MaxValue");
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
            info.AddValue("MinValue", minValue);
            info.AddValue("MaxValue", maxValue);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutOfRangeException"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="minValue"> the min value of the range.</param>
        /// <param name="maxValue"> the max value of the range.</param>
        protected OutOfRangeException(SerializationInfo info, StreamingContext context, double minValue, double maxValue)
            : base(info, context)
        {
            // Only the range is set here. argumentValue is not assigned and keeps 0.
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// Initializes a new instance of the OutOfRangeException class with its message string set to message, its inner exception to inner, and its argument value to argumentValue.
        /// </summary>
        /// <param name="minValue">The min value of the argument.</param> 
        /// <param name="maxValue">The max value of the argument.</param>
        /// <param name="argumentValue">The argument that caused the OutOfRange exception to be thrown.</param> 
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public OutOfRangeException(double minValue, double maxValue, double argumentValue, string message = DefaultMsg, Exception inner = null)
            : base(message, inner)
        {
            // This is the only public constructor that completes. All three values are printed by
            // ToSummaryString.
            this.argumentValue = argumentValue;
            this.minValue = minValue;
            this.maxValue = maxValue;
        }

        /// <summary>
        /// Provides a simpler string of the message than <see cref="Exception.ToString()"/>
        /// </summary>
        /// <returns>
        /// A simpler message string.
        /// </returns>
        public override string ToSummaryString()
        {
            // TargetSite is null until the exception has been thrown, so call this only on a
            // thrown instance.
            string funcName = TargetSite.Name;
            // Unlike the other summaries, no G format or invariant culture is applied here; the
            // raw doubles go to FormatWith. With the default message, argument 5 and range 0 to 1
            // it reads "Out of Range Exception.: Method(5) :Range :(0,1)".
            return StringUtilities.FormatWith("{0}: {1}({2}) :Range :({3},{4})", 
                Message,
                funcName, 
                argumentValue,
                minValue,
                maxValue);
        }
    }
}
