using System;
using System.Runtime.Serialization;

namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// This class is the super class of the few exceptions ZaldeLinMath implements
    /// </summary>
    [Serializable]
    public abstract class SimSciMathException : Exception
    {
        #region Constructors

        /// <summary>
        /// The default constructor
        /// </summary>
        protected SimSciMathException() : base()
        {
        }

        /// <summary>
        /// Creates an instance of this class using the message string.
        /// </summary>
        /// <param name="message">The message.</param>
        protected SimSciMathException(string message) : base(message)
        {
        }

        /// <summary>
        /// Used to create an exception that has another exception inside it.
        /// </summary>
        /// <param name="message">The message</param>
        /// <param name="inner">The inner exception.</param>
        protected SimSciMathException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Used for serialization.
        /// </summary>
        /// <param name="info">The info</param>
        /// <param name="context">The context</param>
        protected SimSciMathException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        /// <summary>
        /// The to summary string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public abstract string ToSummaryString();
    }
}
