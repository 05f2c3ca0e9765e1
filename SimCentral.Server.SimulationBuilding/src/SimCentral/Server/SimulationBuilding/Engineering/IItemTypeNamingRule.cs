/*
 * Naming rule for an item type: whether names may be empty or duplicated, plus a friendly name.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering
{
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    public interface IItemTypeNamingRule
    {
        bool CanBeEmpty { get; }

        bool CanBeDuplicated { get; }

        string FriendlyName { get; }
    }
}
