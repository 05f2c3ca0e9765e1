namespace SimCentral.Server.HistorianProvider.Interfaces
{
    using System;
    using System.Collections.Generic;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// An external historian that the simulation's tag collections check, search, read and write
    /// tags in. Providers are MEF parts; the historian source takes every one whose
    /// <see cref="System"/> is not None.
    /// </summary>
    public interface IHistorianProvider
    {
        /// <summary>
        /// The historian this provider serves; None when it cannot be used here.
        /// </summary>
        ExternalHistorianProviders System { get; }

        /// <summary>
        /// Checks that the historian has the given tags, and fills in what it knows of each.
        /// </summary>
        HistorianQueryResult CheckTags(string server, string afRoot, IDictionary<long, Tag> tagMappings);

        /// <summary>
        /// Finds the tags whose element matches <paramref name="elementToSearch"/>.
        /// </summary>
        HistorianQueryResult SearchTags(string server, string afRoot, string elementToSearch, out ICollection<Tag> tags);

        /// <summary>
        /// The average of one tag over a time span.
        /// </summary>
        VQTTag GetAverage(string tagName, DateTime startTime, TimeSpan timeSpan);

        /// <summary>
        /// Sets each tag's value to its average over the time span from <paramref name="startTime"/>.
        /// </summary>
        HistorianQueryResult GetAverage(string server, string afRoot, IDictionary<long, Tag> tagMappings, DateTime startTime, TimeSpan timeSpan);

        /// <summary>
        /// Writes the tags' values to the historian at <paramref name="startTime"/>.
        /// </summary>
        void WriteTags(string server, IDictionary<long, Tag> tagMappings, DateTime startTime);

        /// <summary>
        /// Deletes the tags' values recorded in the historian from <paramref name="startTime"/> on.
        /// </summary>
        void DeleteHistory(string server, IDictionary<long, Tag> tagMappings, DateTime startTime);
    }
}
