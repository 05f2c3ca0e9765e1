namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// How a unit of work of one item type is applied to a simulation (UnitOfWorkStrategy picks one by item type).
    /// </summary>
    public interface IUnitOfWorkItemTypeStrategy
    {
    }
}
