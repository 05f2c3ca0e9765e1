namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// A variable of a profile item (ProfileVariableItem).
    /// </summary>
    public interface IProfileVariableItem : SimCentral.Server.SimulationBuilding.Interfaces.IReference
    {
        SimCentral.Server.Shared.ISimObject AssociatedFirstSimObject { get; }

        string InternalUnit { get; }

        string SimObjectDisplayUnits { get; }

        string VarType { get; }
    }
}
