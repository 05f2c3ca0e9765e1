using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// EventSender args for when we authenticate against the Datavess Access Handler
    /// </summary>
    public class AuthenticateMeEventArgs : EventArgs
    {
        private bool mConsumerAuthenticated;

        private Guid mConnectionId = Guid.Empty;

        /// <summary>
        /// Constructor for the AuthenticateMeEventArgs class
        /// </summary>
        public AuthenticateMeEventArgs(Guid connectionId, bool consumerAuthenticated)
        {
            // Neither argument is checked, so Guid.Empty is stored as given.
            mConnectionId = connectionId;
            mConsumerAuthenticated = consumerAuthenticated;
        }

        /// <summary>
        /// ConnectionId associated with the connection being authenticated
        /// </summary>
        public Guid ConnectionId
        {
            get { return mConnectionId; }
            set { mConnectionId = value; }
        }

        /// <summary>
        /// Boolean indicating whether the consumer is authenticated, or not.
        /// </summary>
        public bool ConsumerAuthenticated
        {
            // Both properties are settable, so a handler can change them, and the raiser sees the
            // change on the same instance.
            get { return mConsumerAuthenticated; }
            set { mConsumerAuthenticated = value; }
        }
    }
}
