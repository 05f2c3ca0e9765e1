using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// EventSender args for the UpdateSystemAuthentication operation on a service
    /// </summary>
    public class UpdateSystemAuthenticationEventArgs : EventArgs
    {
        /// <summary>
        /// This field holds Guid.Empty only until the constructor runs. The constructor stores its
        /// argument unchecked, and handlers may overwrite it through the setter.
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        /// <summary>
        /// Constructor for the UpdateSystemAuthenticationEventArgs class
        /// </summary>
        public UpdateSystemAuthenticationEventArgs(Guid connectionId)
        {
            mConnectionId = connectionId;
        }

        /// <summary>
        /// ConnectionId to be updated.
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
