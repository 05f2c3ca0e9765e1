using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base
{
    /// <summary>
    /// Raised before and after a connection is opened.
    /// </summary>
    public class ConnectEventArgs : EventArgs
    {
        public ConnectEventArgs(Guid connectionId)
        {
            ConnectionId = connectionId;
        }

        public Guid ConnectionId { get; private set; }
    }

    /// <summary>
    /// Raised before and after the consumer authenticates itself; ConsumerAuthenticated tells the outcome.
    /// </summary>
    public class AuthenticateMeEventArgs : EventArgs
    {
        public AuthenticateMeEventArgs(Guid connectionId, bool consumerAuthenticated)
        {
            ConnectionId = connectionId;
            ConsumerAuthenticated = consumerAuthenticated;
        }

        public Guid ConnectionId { get; private set; }

        public bool ConsumerAuthenticated { get; private set; }
    }

    /// <summary>
    /// Raised before and after a connection moves to a new id.
    /// </summary>
    public class RenewEventArgs : EventArgs
    {
        public RenewEventArgs(Guid oldConnectionId, Guid newConnectionId)
        {
            OldConnectionId = oldConnectionId;
            NewConnectionId = newConnectionId;
        }

        public Guid OldConnectionId { get; private set; }

        public Guid NewConnectionId { get; private set; }
    }

    public class UpdateSystemAuthenticationEventArgs : EventArgs
    {
        public UpdateSystemAuthenticationEventArgs(Guid connectionId)
        {
            ConnectionId = connectionId;
        }

        public Guid ConnectionId { get; private set; }
    }

    public class DisconnectEventArgs : EventArgs
    {
        public DisconnectEventArgs(Guid connectionId)
        {
            ConnectionId = connectionId;
        }

        public Guid ConnectionId { get; private set; }
    }
}
