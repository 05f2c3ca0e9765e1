namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// Kind of component set. NotSet marks a set that has no kind chosen.
    /// </summary>
    public enum ComponentSetType
    {
        Solids,
        Ions,
        Henry,
        Solvents,
        All,
        NotSet
    }
}
