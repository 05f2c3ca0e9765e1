/*
 * Custom exception with only the standard constructors, so it carries nothing beyond a message and
 * an inner exception, and callers tell it apart by type.
 */
using System;
using System.Runtime.Serialization;

namespace Melnovo.Connect.Sdk.Authentication
{
    [Serializable]
    public class InvalidAudienceException : Exception
    {
        public InvalidAudienceException()
        {
        }

        public InvalidAudienceException(string message)
            : base(message)
        {
        }

        public InvalidAudienceException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Rebuilds the exception during runtime serialization, paired with the Serializable
        /// attribute.
        /// </summary>
        protected InvalidAudienceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
