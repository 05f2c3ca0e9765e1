using System;
using System.Runtime.Serialization;
using Ixvoto.Utilities;

namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// This exception class is for divide-by-zero exceptions.
    /// Populate the values from which the divide was attempted.
    /// </summary>
    [Serializable]
    public class DivideException : SimSciMathException
    {
        /// <summary>
        /// Used as the message when a caller passes only the two values.
        /// </summary>
        private const string DefaultMsg = "Divide by 0";

        /// <summary>
        /// Set only by the value constructor and read by ToSummaryString.
        /// </summary>
        private readonly double numeratorValue;
        private readonly double denominatorValue;

        /// <summary>
        /// Constructor.  Creates a new DivideException from the specified numeratorValue and denominatorValue
        /// values.
        /// </summary>
        /// <param name="numeratorValue"></param>
        /// <param name="denominatorValue"></param>
        /// <param name="message"></param>
        /// <param name="inner"> </param>
        public DivideException(double numeratorValue,
            double denominatorValue,
            string message=DefaultMsg,
            Exception inner=null)
            : base(message, inner)
        {
            this.numeratorValue = numeratorValue;
            this.denominatorValue = denominatorValue;
        }

        /// <summary>
        /// Default constructor.  Not implemented.
        /// </summary>
        public DivideException()
        {
            // The base constructor has already run, but this throw means the caller never gets an
            // instance, so only the value constructor can create one.
            throw new Exception("This constructor should not be executed: DivideException()");
        }

        /// <summary>
        /// DivideException's string based constructor.  Not implemented.
        /// </summary>
        /// <param name="message"> </param>
        public DivideException(String message)
        {
            // The given message is passed on in the thrown text so it is not lost.
            throw new Exception("This constructor should not be executed: DivideException(string):  " + message);
        }

        /// <summary>
        /// Constructs a new exception instance given a message string and an inner exception.
        /// Not implemented.
        /// </summary>
        /// <param name="message"> </param>
        /// <param name="inner"> </param>
        public DivideException(String message, Exception inner)
        {
            throw new Exception("This constructor should not be executed: DivideException(string, Exception)  " + message + "  " + inner); 
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected DivideException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            numeratorValue = info.GetDouble("NumeratorValue");
            denominatorValue = info.GetDouble("DenominatorValue");
        }

        /// <summary>
        /// Stores the numerator and denominator along with the base exception data.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("NumeratorValue", numeratorValue);
            info.AddValue("DenominatorValue", denominatorValue);
        }

        /// <summary>
        ///  Returns a version of the error string including the numerator and denominator
        /// </summary>
        public override string ToSummaryString()
        {
            // G6 with the invariant culture always prints a '.' separator and at most six
            // significant digits, so 1.0/3 shows as 0.333333 and 1234567 as 1.23457E+06.
            return "{0}:  {1} / {2}".FormatWith(Message, 
                numeratorValue.ToString(@"G6", System.Globalization.CultureInfo.InvariantCulture),
                denominatorValue.ToString(@"G6", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
