namespace SimCentral.Server.FrontEnd.IConfigImplementation
{
    /// <summary>
    /// The entity sources (an entity handle's SourceId) the IConfig service handles itself. The
    /// entity actions take 2 to 9 (IEntityActions.RelatedSourceId); the client's history
    /// configuration sends its edits as 1, and no client sends the simulation's.
    /// </summary>
    public enum EntitySources : ushort
    {
        Simulation = 0,
        History = 1,
    }
}
