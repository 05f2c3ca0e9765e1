/*
 * Plain exception type with the standard constructors; the refresh flow throws it with no message
 * when a JWT access token fails the context claims check.
 */
using System;
using System.Runtime.Serialization;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Thrown when the access_token does not include Connect context headers
    /// </summary>
    [Serializable]
    public class MissingConnectClaimsException : Exception
    {
        public MissingConnectClaimsException()
        {
        }

        public MissingConnectClaimsException(string message)
            : base(message)
        {
        }

        public MissingConnectClaimsException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that restores the message and inner exception through the base
        /// class.
        /// </summary>
        protected MissingConnectClaimsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
