/*
 * A ConnectException for a service that could not be found. UserMessage returns the exception's
 * own Message, so the text passed to a constructor is shown to the user. The parameterless
 * constructor supplies default text.
 */
using System;
using System.Runtime.Serialization;

namespace SimCentral.Client.DataServices.DataAccess
{
    [Serializable]
    public class ServiceNotFoundException : ConnectException
    {
        public ServiceNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This constructor is needed to rebuild the exception from serialized data, as the
        /// Serializable attribute requires.
        /// </summary>
        protected ServiceNotFoundException(SerializationInfo serializationInfo, StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
        }

        public ServiceNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ServiceNotFoundException()
            : base("Service Not Found")
        {
        }

        public override string UserMessage
        {
            get { return Message; }
        }
    }
}
