/*
 * Internal contract to create a mode parameter and expose the current one as a parameter instance.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    internal interface ISystemModeParameter
    {
        void CreateModeParameter();

        IInternalParameterInstance CurrentModeParameter { get; }
    }
}
