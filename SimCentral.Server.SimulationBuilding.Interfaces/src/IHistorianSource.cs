/*
 * Declares access to external historian systems. It lists available providers, checks and searches
 * tags, and reads averages over a time window. It also writes or deletes the values of mapped tags
 * from a start time.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities.Utilities;

    public interface IHistorianSource
    {
        IEnumerable<ExternalHistorianProviders> AvailableSystems { get; }

        HistorianQueryResult CheckTags(ExternalHistorianProviders system, string server, string afRoot, IList<ITagMapping> tagMappings);

        /// <summary>
        /// Matching tags come back through the out collection, alongside the query result.
        /// </summary>
        HistorianQueryResult SearchTags(ExternalHistorianProviders system, string server, string afRoot, string contains, out ICollection<Tag> tags);

        VQTTag GetAverage(ExternalHistorianProviders system, string tagName, DateTime startTime, TimeSpan timeSpan);

        /// <summary>
        /// Unlike the single-tag overload above, which returns one VQTTag and takes no server or
        /// root, this overload reports a HistorianQueryResult for a list of mappings.
        /// </summary>
        HistorianQueryResult GetAverage(ExternalHistorianProviders system, string server, string afRoot, IList<ITagMapping> tagMappings, DateTime startTime, TimeSpan timeSpan);

        void WriteTags(ExternalHistorianProviders system, string server, IReadOnlyList<ITagMapping> tagMappings, DateTime startTime);

        /// <summary>
        /// Deletes the mapped tags' values recorded in the historian from startTime on.
        /// </summary>
        void DeleteHistory(ExternalHistorianProviders system, string server, IReadOnlyList<ITagMapping> tagMappings, DateTime startTime);
    }
}
