using System;
using System.Runtime.Serialization;

namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The select ramp exception during run.
    /// </summary>
    [Serializable]
    public class SelectRampExceptionDuringRun : Exception
    {
        /// <summary>
        /// The select function data.
        /// </summary>
        public SelectFunctionData SelectData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectRampExceptionDuringRun"/> class.
        /// </summary>
        /// <param name="variableValue">
        /// The variable value.
        /// </param>
        /// <param name="rampRange">
        /// The ramp range.
        /// </param>
        /// <param name="yValue">
        /// The y value.
        /// </param>
        /// <param name="yLeft">
        /// The y left.
        /// </param>
        /// <param name="yRight">
        /// The y right.
        /// </param>
        public SelectRampExceptionDuringRun(double variableValue, double rampRange, double yValue, double yLeft, double yRight)
        {
            // This carries the same SelectFunctionData as SelectRampExceptionAfterRun. Handlers
            // tell the two cases apart only by the exception type. Message stays the runtime
            // default because no text is passed to the base.
            this.SelectData = new SelectFunctionData(variableValue, rampRange, yValue, yLeft, yRight);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectRampExceptionDuringRun"/> class.
        /// </summary>
        /// <param name="serializationInfo">
        /// The serialization info.
        /// </param>
        /// <param name="streamingContext">
        /// The streaming context.
        /// </param>
        protected SelectRampExceptionDuringRun(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }
    }
}
