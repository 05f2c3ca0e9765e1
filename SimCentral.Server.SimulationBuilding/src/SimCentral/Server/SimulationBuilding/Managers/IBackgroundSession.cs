namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// Work that runs beside the sessions for the life of the simulation manager (exported, started by SimManager).
    /// </summary>
    public interface IBackgroundSession : System.IDisposable
    {
        void Initialize();
    }
}
