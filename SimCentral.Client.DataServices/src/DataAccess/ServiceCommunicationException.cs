namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// The service communication exception.
    /// </summary>
    [Serializable]
    public class ServiceCommunicationException : TimerTickException
    {
        /// <summary>
        /// The detail message.
        /// </summary>
        private const string DetailMessage = "A service communication error occurred.  The application is no longer able to communicate with the server.";

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceCommunicationException"/> class.
        /// </summary>
        /// <param name="ex">
        /// The original service communication exception.
        /// </param>
        public ServiceCommunicationException(CommunicationException ex)
            : base(DetailMessage, ex)
        {
        }

        /// <summary>
        /// Gets The error title.
        /// </summary>
        public override string ErrorTitle => "Communication Error";

        /// <summary>
        /// Gets the user message.
        /// </summary>
        public override string UserMessage => DetailMessage + NewLine + NewLine + "Cause = " + InnerException;       
    }
}
