/*
 * Event data for a request to authenticate a connection: it carries the connection's identifier
 * and whether the consumer on it is authenticated. Both are set by the constructor and handlers
 * may overwrite either through its property.
 */
using System;


namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class AuthenticateMeEventArgs : EventArgs
    {
        #region Private Data

        private bool mConsumerAuthenticated;

        /// <summary>
        /// Guid.Empty is only a starting value, because the sole constructor always assigns the
        /// caller's identifier.
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        #endregion
        #region Constructor

        public AuthenticateMeEventArgs(Guid connectionId, bool consumerAuthenticated)
        {
            mConnectionId = connectionId;
            mConsumerAuthenticated = consumerAuthenticated;
        }

        #endregion

        #region Properties

        public Guid ConnectionId
        {
            get { return mConnectionId; }set { mConnectionId = value; }

        }

        public bool ConsumerAuthenticated
        {
            get { return mConsumerAuthenticated; }set { mConsumerAuthenticated = value; }

        }


        #endregion
    }
}
