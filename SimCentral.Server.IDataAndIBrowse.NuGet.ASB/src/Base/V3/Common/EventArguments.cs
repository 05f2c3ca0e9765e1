using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// Custom arguments for when a connection is created
    /// </summary>
    public class ConnectEventArgs : EventArgs
    {
        /// <summary>
        /// The connection ID for the event
        /// </summary>
        private Guid mConnectionId = Guid.Empty;
        /// <summary>
        /// The constructor for the connection event arguments
        /// </summary>
        /// <param name="connectionId">The connection ID</param>
        public ConnectEventArgs(Guid connectionId)
        {
            // Any Guid is stored as given. Guid.Empty is not rejected, so handlers cannot tell an
            // unset ID from an explicit empty one.
            mConnectionId = connectionId;
        }

        /// <summary>
        /// The connection ID for the event
        /// </summary>
        public Guid ConnectionId
        {
            get { return mConnectionId; }
            // The setter is public and EventArgs instances are passed by reference. A handler that
            // changes the ID changes it for every later handler and for the code that raised the
            // event.
            set { mConnectionId = value; }
        }
    }

    /// <summary>
    /// Provides the arguments for the AuthenticateMe event that is fired by determination of the proxy about a relying party translation request
    /// </summary>
    public class AuthenticateMeEventArgs : EventArgs
    {
        /// <summary>
        /// State if the consumer is authenticated
        /// </summary>
        private bool mConsumerAuthenticated;

        /// <summary>
        /// The connection ID for the event
        /// </summary>
        private Guid mConnectionId = Guid.Empty;
        /// <summary>
        /// The constructor for the connection event arguments
        /// </summary>
        /// <param name="connectionId">The connection ID</param>
        /// <param name="consumerAuthenticated">State if the consumer is authenticated</param>
        public AuthenticateMeEventArgs(Guid connectionId, bool consumerAuthenticated)
        {
            // Both values are stored as given, and nothing ties the authentication flag to the
            // connection ID.
            mConnectionId = connectionId;
            mConsumerAuthenticated = consumerAuthenticated;
        }

        /// <summary>
        /// The connection ID for the event
        /// </summary>
        public Guid ConnectionId
        {
            get { return mConnectionId; }
            set { mConnectionId = value; }
        }

        /// <summary>
        /// State if the consumer is authenticated
        /// </summary>
        public bool ConsumerAuthenticated
        {
            get
            {
                return mConsumerAuthenticated;
            }

            // Any handler may overwrite this flag. Code reading the instance after the event sees
            // whatever the last handler in the invocation list left.
            set
            {
                mConsumerAuthenticated = value;
            }
        }
    }

    /// <summary>
    /// Custom arguments for when a connection is renewed after expiration
    /// </summary>
    public class RenewEventArgs : EventArgs
    {
        /// <summary>
        /// The original connection ID created for the consumer
        /// </summary>
        private Guid mOldConnectionId = Guid.Empty;
        /// <summary>
        /// The new connection ID created for the consumer
        /// </summary>
        private Guid mNewConnectionId = Guid.Empty;
        /// <summary>
        /// The constructor for the connection event arguments
        /// </summary>
        /// <param name="oldConnectionId">The old connection ID</param>
        /// <param name="newConnectionId">The new connection ID</param>
        public RenewEventArgs(Guid oldConnectionId, Guid newConnectionId)
        {
            // The old and new IDs are not compared, so equal or empty IDs are stored unchanged.
            mOldConnectionId = oldConnectionId;
            mNewConnectionId = newConnectionId;
        }

        /// <summary>
        /// The original connection ID created for the consumer
        /// </summary>
        public Guid OldConnectionId
        {
            get { return mOldConnectionId; }
            // This is writable like the other IDs. A handler that replaces either ID changes what
            // later handlers receive.
            set { mOldConnectionId = value; }
        }

        /// <summary>
        /// The new connection ID created for the consumer
        /// </summary>
        public Guid NewConnectionId
        {
            get { return mNewConnectionId; }
            set { mNewConnectionId = value; }
        }
    }

    /// <summary>
    /// Provides the arguments for updating system authentication
    /// </summary>
    public class UpdateSystemAuthenticationEventArgs : EventArgs
    {
        /// <summary>
        /// The connection for which to re-authenticate the system trusted 3rd party initiator
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        /// <summary>
        /// The constructor for the connection event arguments
        /// </summary>
        /// <param name="connectionId">The connection ID for the consumer proxy with an unauthenticated registration with the relying party proxy</param>
        public UpdateSystemAuthenticationEventArgs(Guid connectionId)
        {
            // Guid.Empty is accepted here too, and nothing here confirms that the connection
            // exists.
            mConnectionId = connectionId;
        }

        /// <summary>
        /// The connection ID for the event
        /// </summary>
        public Guid ConnectionId
        {
            get { return mConnectionId; }
            set { mConnectionId = value; }
        }
    }

    /// <summary>
    /// Custom arguments for when a connection is destroyed
    /// </summary>
    public class DisconnectEventArgs : EventArgs
    {
        /// <summary>
        /// The connection ID for the event
        /// </summary>
        private Guid mConnectionId = Guid.Empty;
        /// <summary>
        /// The constructor for the connection event arguments
        /// </summary>
        /// <param name="connectionId">The connection ID</param>
        public DisconnectEventArgs(Guid connectionId)
        {
            // Nothing here checks that the ID names a known connection.
            mConnectionId = connectionId;
        }

        /// <summary>
        /// The connection ID for the event
        /// </summary>
        public Guid ConnectionId
        {
            get { return mConnectionId; }
            set { mConnectionId = value; }
        }
    }
}
