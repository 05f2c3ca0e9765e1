using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// EventSender args for the Renew operation on a service
    /// </summary>
    public class RenewEventArgs : EventArgs
    {
        private Guid mOldConnectionId = Guid.Empty;

        private Guid mNewConnectionId = Guid.Empty;

        /// <summary>
        /// Constructor for the RenewEventArgs class
        /// </summary>
        public RenewEventArgs(Guid oldConnectionId, Guid newConnectionId)
        {
            // Both parameters are Guid, so swapping the old and new arguments still compiles.
            // Callers must pass the old id first. Neither value is checked, and Guid.Empty is
            // stored as given.
            mOldConnectionId = oldConnectionId;
            mNewConnectionId = newConnectionId;
        }

        /// <summary>
        /// ConnectionId of the old connection
        /// </summary>
        public Guid OldConnectionId
        {
            get
            {
                return mOldConnectionId;
            }
            set
            {
                mOldConnectionId = value;
            }
        }

        /// <summary>
        /// ConnectionId of the new connection
        /// </summary>
        public Guid NewConnectionId
        {
            get
            {
                return mNewConnectionId;
            }
            set
            {
                mNewConnectionId = value;
            }
        }



    }
}
