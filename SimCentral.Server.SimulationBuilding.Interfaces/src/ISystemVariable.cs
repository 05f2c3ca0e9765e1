namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;

    /// <summary>
    /// An interface which provides the tructures to deal with system variables.
    /// </summary>
    public interface ISystemVariable : IVariableInstance, IValueContainerInstance, ITrackable, IErrorReport
    {
        /// <summary>
        /// A system variable may be left out of display while still taking part in totals.
        /// </summary>
        bool IsHidden { get; }
    }
}
