using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// This class keeps track of the application's state.
    /// </summary>
    [Export(typeof(IApplicationState))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplicationState : IApplicationState
    {
        #region IApplicationState Properties

        /// <summary>
        /// Gets a value indicating whether the client is requesting disconnection
        /// </summary>
        public bool ClientDisconnectionRequested { get; private set; }

        /// <summary>
        /// Gets the reason for disconnection
        /// </summary>
        public string ClientDisconnectionReason { get; private set; }

        #endregion
        #region IApplicationState Methods

        /// <summary>
        /// Requests the disconnection, for the specified reason
        /// </summary>
        /// <param name="reason">The reason for the disconnection.</param>
        public void RequestDisconnection(string reason)
        {
            // A null or empty reason throws before any state is changed, so a rejected call leaves
            // the flag unset.
            reason.ThrowIfStringNullOrEmptyArgument(nameof(reason));

            LogUtilities.LogInfo("Disconnection requested due to : {0}", reason);
            // The flag is never cleared here, and a later request overwrites only the reason.
            ClientDisconnectionRequested = true;
            ClientDisconnectionReason = reason;
        }
        #endregion IApplicationState Methods
    }
}
