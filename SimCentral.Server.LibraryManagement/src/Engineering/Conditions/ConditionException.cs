/*
 * An exception type that carries a settable Expression string; each constructor taking a message
 * copies it into Expression.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Conditions
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class ConditionException : Exception
    {
        public ConditionException()
        {
        }

        /// <summary>
        /// Only Expression receives the text here, not the base, so Message keeps the default
        /// Exception wording.
        /// </summary>
        public ConditionException(string message)
        {
            this.Expression = message;
        }

        public ConditionException(string message, Exception ex)
            : base(message, ex)
        {
            this.Expression = message;
        }

        protected ConditionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public string Expression { get; set; }
    }
}
