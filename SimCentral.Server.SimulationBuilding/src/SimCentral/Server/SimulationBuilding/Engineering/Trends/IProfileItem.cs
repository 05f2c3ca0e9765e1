namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// One item of a profile: an array variable plotted against another (ProfileItem).
    /// </summary>
    public interface IProfileItem : SimCentral.Server.Shared.ISimObject
    {
        IProfileVariableItem ChosenVariableItem { get; }
    }
}
