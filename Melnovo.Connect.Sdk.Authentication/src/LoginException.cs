/*
 * Plain exception type carrying only a message and an optional inner exception, so it can be
 * caught separately from other failures.
 */
using System;
using System.Runtime.Serialization;

namespace Melnovo.Connect.Sdk.Authentication
{
    [Serializable]
    public class LoginException : Exception
    {
        public LoginException()
        {
        }

        public LoginException(string message)
            : base(message)
        {
        }

        public LoginException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used by runtime serialization to restore the exception.
        /// </summary>
        protected LoginException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
