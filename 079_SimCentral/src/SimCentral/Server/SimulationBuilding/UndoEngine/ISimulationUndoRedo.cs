namespace SimCentral.Server.SimulationBuilding.UndoEngine
{
    /// <summary>
    /// A simulation's undo and redo tracking, as the simulation's objects record changes through it
    /// (the application services' SimulationUndoRedo, handed to the simulation).
    /// </summary>
    public interface ISimulationUndoRedo
    {
    }
}
