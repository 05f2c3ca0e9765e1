/*
 * Event data naming the connection whose system authentication is being updated. The constructor
 * sets it, and ConnectionId lets a handler read or replace it.
 */
using System;


namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class UpdateSystemAuthenticationEventArgs : EventArgs
    {
        #region Private Data

        /// <summary>
        /// Guid.Empty is overwritten by the only constructor.
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        #endregion
        #region Constructor

        public UpdateSystemAuthenticationEventArgs(Guid connectionId)
        {
            mConnectionId = connectionId;
        }

        #endregion

        #region Properties

        public Guid ConnectionId
        {
            get { return mConnectionId; }set { mConnectionId = value; }

        }


        #endregion
    }
}
