namespace SimCentral.Server.SimulationBuilding.Print
{
    /// <summary>
    /// The print settings kept with a flowsheet (PrintInfo).
    /// </summary>
    public interface IPrintInfo
    {
    }
}
