/*
 * Holds a spec set number per simulation mode, along with a current value, an update call and an
 * overridden-specification flag.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISpecSet
    {
        int SpecSet { get; }

        void UpdateSpecSet(int specSetName);

        int GetSpecSetInMode(SimulationMode simulationMode);

        void SetSpecSetInMode(SimulationMode simulationMode, int specSet);

        bool IsSpecifiedOverridden { get; }
    }
}
