using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// EventSender args for the connect operation on a service
    /// </summary>
    public class ConnectEventArgs : EventArgs
    {
        /// <summary>
        /// This field holds Guid.Empty only until the constructor runs. The constructor stores its
        /// argument unchecked, including Guid.Empty.
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        /// <summary>
        /// Constructor for the ConnectEventArgs class
        /// </summary>
        public ConnectEventArgs(Guid connectionId)
        {
            mConnectionId = connectionId;
        }

        /// <summary>
        /// ConnectionId created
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
