using System;

namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// The select ramp exception after run.
    /// </summary>
    [Serializable]
    public class SelectRampExceptionAfterRun : Exception
    {
        /// <summary>
        /// The select function data.
        /// </summary>
        public SelectFunctionData SelectData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectRampExceptionAfterRun"/> class.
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
        public SelectRampExceptionAfterRun(double variableValue, double rampRange, double yValue, double yLeft, double yRight)
        {
            // No message reaches the base, so Message is the runtime's default "Exception of type
            // ... was thrown." text. The details live only in SelectData. This type does not
            // derive from SimSciMathException, so a handler for that base will not catch it.
            this.SelectData = new SelectFunctionData(variableValue, rampRange, yValue, yLeft, yRight);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectRampExceptionAfterRun"/> class.
        /// </summary>
        /// <param name="serializationInfo">
        /// The serialization info.
        /// </param>
        /// <param name="streamingContext">
        /// The streaming context.
        /// </param>
        protected SelectRampExceptionAfterRun(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext): base(serializationInfo, streamingContext)
        {
        }
    }
}
