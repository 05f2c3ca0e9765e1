namespace SimCentral.Server.FrontEnd.IConfigImplementation
{
    /// <summary>
    /// The entity sources (an entity handle's SourceId) the IConfig service handles itself. The
    /// entity actions take 2 to 4 and 6 to 9 (IEntityActions.RelatedSourceId); the simulation and
    /// its history hold the ids left free.
    /// </summary>
    public enum EntitySources : ushort
    {
        Simulation = 1,
        History = 5,
    }
}
