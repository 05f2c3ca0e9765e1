namespace SimCentral.Server.SimulationBuilding.Search
{
    /// <summary>
    /// Which variables a search keeps by their specification: the specified (fixed) ones, the calculated
    /// (free) ones, or those whose specification differs from the library's default.
    /// </summary>
    public enum SpecMatch
    {
        Specified,
        Calculated,
        Changed,
    }
}
