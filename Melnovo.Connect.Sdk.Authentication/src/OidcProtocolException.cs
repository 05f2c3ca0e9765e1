/*
 * Exception for failed OpenID Connect exchanges that builds on ConnectSdkHttpException, adding
 * overloads that also forward an HttpStatusCode to the base.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using Melnovo.Connect.Sdk.Core;

namespace Melnovo.Connect.Sdk.Authentication
{
    [Serializable]
    public class OidcProtocolException : ConnectSdkHttpException
    {
        public OidcProtocolException()
        {
        }

        public OidcProtocolException(string message)
            : base(message)
        {
        }

        public OidcProtocolException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used when the server answered with an error status; the refresh flow passes the
        /// response's reason phrase and status code here.
        /// </summary>
        public OidcProtocolException(string message, HttpStatusCode statusCode)
            : base(message, statusCode) { }
            
        public OidcProtocolException(string message, Exception innerException, HttpStatusCode statusCode)
            : base(message, innerException, statusCode) { }

        protected OidcProtocolException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
