namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// A model row of a table (its instance report): its name and its id.
    /// </summary>
    public interface ITableModel : ITableItem
    {
        long ObjectId { get; }

        string Name { get; set; }
    }
}
