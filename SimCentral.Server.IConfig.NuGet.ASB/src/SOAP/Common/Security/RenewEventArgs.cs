/*
 * Event data linking two connection identifiers, the old one and the new one, when a connection is
 * renewed. The constructor sets both, and either can later be replaced through its property.
 */
using System;


namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Security
{
    public class RenewEventArgs : EventArgs
    {
        #region Private Data

        /// <summary>
        /// Both Guid.Empty starting values are overwritten by the constructor, so they only matter
        /// if a handler resets them.
        /// </summary>
        private Guid mOldConnectionId = Guid.Empty;
        private Guid mNewConnectionId = Guid.Empty;

        #endregion
        #region Constructor

        public RenewEventArgs(Guid oldConnectionId, Guid newConnectionId)
        {
            this.mOldConnectionId = oldConnectionId;
            this.mNewConnectionId = newConnectionId;
        }

        #endregion

        #region Properties

        public Guid OldConnectionId
        {
            get { return this.mOldConnectionId; }set { this.mOldConnectionId = value; }

        }

        public Guid NewConnectionId
        {
            get { return this.mNewConnectionId; }set { this.mNewConnectionId = value; }

        }


        #endregion
    }
}
