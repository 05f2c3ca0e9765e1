using System;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Options for model compilation. Marked obsolete.
    /// </summary>
    [Obsolete("This Interface should not be used in performance code branch as it is deprecated because we " +
                  "no longer need to compile the code.")]
    public interface ICompileOptions
    {
        #region Properties

        bool IsLibNameChange { get; }

        bool ThpServerUserLibChanged { get; }

        /// <summary>
        /// Nullable, so null means the flag has not been set.
        /// </summary>
        bool? TotalizedFlag { get; set; }

        /// <summary>
        /// This is used when updating PortConnector component to avoid updating the internal port connector
        /// reference list when exposed/charge port(s) are being added/modified.
        /// </summary>
        bool DoNotUpdateInternalPortConnectors { get; set; }

        /// <summary>
        /// This is used to store the model being replaced during Port connector IModel replacement process.
        /// This is used to update the reference on the external PortConnectors.
        /// </summary>
        IModelBase ModelBeingReplaced { get; }

        #endregion
    }
}
