/*
 * Defines the connection exception hierarchy, whose subclasses expose UserMessage text. It also
 * builds the WCF binding used for self-hosted services, with every timeout stretched to 24 hours.
 */
using System;
using System.ServiceModel.Channels;
using Ixvoto.Utilities.Bindings;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Subclasses must supply UserMessage. The protected serialization constructor lets them
    /// restore their state when deserialized.
    /// </summary>
    [Serializable]
    public abstract class ConnectException : Exception
    {
        protected static readonly string NewLine = Environment.NewLine;

        protected ConnectException(string message) : base(message)
        {
        }

        protected ConnectException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ConnectException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext) : base(serializationInfo, streamingContext) { }

        public abstract string UserMessage { get; }
    }

    public static class CoreServicesSupport
    {
        /// <summary>
        /// The receive, send, open and close timeouts are all set to 24 hours on the binding that
        /// WcfBindings returns for the chosen transport.
        /// </summary>
        public static Binding GetBindingAsSelfHosted(bool isNamedPipe = false)
        {
            Binding binding = new WcfBindings(isNamedPipe).GetBinding();
            TimeSpan timeSpan = TimeSpan.FromHours(24);

            binding.ReceiveTimeout = timeSpan;
            binding.SendTimeout = timeSpan;
            binding.OpenTimeout = timeSpan;
            binding.CloseTimeout = timeSpan;

            return binding;
        }
    }

    [Serializable]
    public class ServiceNotFoundException : ConnectException
    {
        public ServiceNotFoundException(string message) : base(message) { }

        protected ServiceNotFoundException(System.Runtime.Serialization.SerializationInfo serializationInfo, System.Runtime.Serialization.StreamingContext streamingContext) : base(serializationInfo, streamingContext) { }

        public ServiceNotFoundException(string message, Exception innerException) : base(message, innerException) { }

        #region Object Members

        /// <summary>
        /// Parameterless construction falls back to the message "Service Not Found".
        /// </summary>
        public ServiceNotFoundException() : base("Service Not Found") { }

        #endregion Object Members

        /// <summary>
        /// The user sees the exception message unchanged, so any message passed in must be fit for
        /// display.
        /// </summary>
        public override string UserMessage
        {
            get { return Message; }
        }
    }
}
