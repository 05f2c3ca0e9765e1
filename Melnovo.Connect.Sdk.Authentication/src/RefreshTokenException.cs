/*
 * Plain exception with the standard constructors; the refresh flow throws it when the cache is
 * empty, when the cached refresh token is blank, or when the grant is rejected.
 */
using System;
using System.Runtime.Serialization;

namespace Melnovo.Connect.Sdk.Authentication
{
    [Serializable]
    public class RefreshTokenException : Exception
    {
        public RefreshTokenException()
        {
        }

        public RefreshTokenException(string message)
            : base(message)
        {
        }

        public RefreshTokenException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RefreshTokenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
