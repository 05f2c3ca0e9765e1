using System;
using System.Net;
using System.Runtime.Serialization;

namespace Melnovo.Connect.Sdk.Core
{
    [Serializable]
    public class ConnectSdkHttpException : System.Exception
    {
        public System.Net.HttpStatusCode StatusCode { get; private set; }

        public ConnectSdkHttpException() : this(HttpStatusCode.InternalServerError)
        {
        }

        public ConnectSdkHttpException(string message) : this(message, HttpStatusCode.InternalServerError)
        {
        }

        public ConnectSdkHttpException(string message, Exception innerException) : this(message, innerException, HttpStatusCode.InternalServerError)
        {
        }

        public ConnectSdkHttpException(string message, HttpStatusCode statusCode) : base(message)
        {
            StatusCode = statusCode;
        }

        public ConnectSdkHttpException(string message, Exception innerException, HttpStatusCode statusCode) : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        public ConnectSdkHttpException(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        protected ConnectSdkHttpException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
