using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// EventSender args for the disconnect operation on a service
    /// </summary>
    public class DisconnectEventArgs : EventArgs
    {
        /// <summary>
        /// This field holds Guid.Empty only until the constructor runs. The constructor stores its
        /// argument unchecked, including Guid.Empty.
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        /// <summary>
        /// Constructor for the DisconnectEventArgs class
        /// </summary>
        public DisconnectEventArgs(Guid connectionId)
        {
            mConnectionId = connectionId;
        }

        /// <summary>
        /// ConnectionId to be disconnected.
        /// </summary>
        public Guid ConnectionId
        {
            get
            {
                return mConnectionId;
            }
            set
            {
                mConnectionId = value;
            }
        }

    }
}
