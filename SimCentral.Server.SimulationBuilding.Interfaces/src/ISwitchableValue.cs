/*
 * A value of type T held with a default and a UseTheValue switch, loadable from a string and
 * copyable from either switchable-value contract.
 */
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISwitchableValue<T>
    {
        void LoadFrom(string msg);

        void CopyFromSource(ISwitchableValue<T> original);

        void CopyFromSource(ILmSwitchableValue<T> original);

        void Reset(T newValue);

        bool UseTheValue { get; set; }

        T Value { get; set; }

        T TheDefault { get; set; }
    }
}
