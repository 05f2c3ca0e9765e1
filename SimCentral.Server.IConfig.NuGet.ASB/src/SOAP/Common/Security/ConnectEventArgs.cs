/*
 * Event data naming one connection by its identifier. The constructor sets the identifier, and a
 * handler can read or replace it through ConnectionId.
 */
using System;


namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class ConnectEventArgs : EventArgs
    {
        #region Private Data

        /// <summary>
        /// Guid.Empty is overwritten by the only constructor.
        /// </summary>
        private Guid mConnectionId = Guid.Empty;

        #endregion
        #region Constructor

        public ConnectEventArgs(Guid connectionId)
        {
            this.mConnectionId = connectionId;
        }

        #endregion

        #region Properties

        public Guid ConnectionId
        {
            get { return this.mConnectionId; }set { this.mConnectionId = value; }

        }

        #endregion
    }
}
