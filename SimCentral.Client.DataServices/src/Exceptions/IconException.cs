/*
 * Declares a serializable exception type that adds no data of its own, carrying only a message and
 * an optional inner exception.
 */
using System;

namespace SimCentral.Client.DataServices.Exceptions {
    [Serializable]
    public class IconException : Exception {
        public IconException() { }
        public IconException(string message) : base(message) { }
        public IconException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Lets the runtime rebuild the exception from serialized data, which the Serializable
        /// attribute relies on.
        /// </summary>
        protected IconException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
