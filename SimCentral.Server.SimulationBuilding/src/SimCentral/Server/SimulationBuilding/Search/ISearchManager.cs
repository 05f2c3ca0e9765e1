namespace SimCentral.Server.SimulationBuilding.Search
{
    /// <summary>
    /// Searches a simulation's variables and parameters (SearchManager, kept as the simulation's extension).
    /// </summary>
    public interface ISearchManager
    {
        /// <summary>Offers the current query again, as the search suggests it after a change.</summary>
        void SuggestQuery();

        void UpdateQuery(string nameMatch, string modelMatch, string modelTypeMatch, string typeMatch, SpecMatch? specMatch);
    }
}
