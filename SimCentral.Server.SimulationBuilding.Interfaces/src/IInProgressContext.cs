namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Interface for in progress complex operations.
    /// </summary>
    public interface IInProgressContext
    {
        /// <summary>
        /// Gets or sets a value indicating whether the fluid type change operation by user is in progress.
        /// </summary>
        /// <remarks>
        /// We will define odditity ID and reference number to track this changes, hence changed property will be optional.
        /// </remarks>
        object ChangeFluidTypeValueByUserIsInProgress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the copy or paste operation from between dcb and flowsheet is in progress.
        /// </summary>
        /// <remarks>
        /// This flag is used by the portconnector ports to skip the invalid port because while sending payload 
        /// for the headstage paste into dynamic configuration, the headstage object does not have the proper refernce of 
        /// the connector i.e. it is null and it does not have the tag fromport and toport because of which it cannot be parsed.
        /// </remarks>
        bool IsCopyOrPasteInProgress { get; set; }
    }
}
