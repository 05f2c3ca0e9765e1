using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities.Resources;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.UOWDataParsers
{
    /// <summary>
    /// Shared helpers that copy whitelisted attributes from a message dictionary into a payload
    /// dictionary.
    /// </summary>
    public static class BaseSimulationDataParser
    {
        #region Methods and Functions

        /// <summary>
        ///     Merges dictionaries filtered by the given filters
        /// </summary>
        /// <typeparam name="TV">The type of <paramref name="target" />'s and <paramref name="source" />'s values</typeparam>
        /// <param name="filters">The keys of the <paramref name="source" /> to take. Specify "GD:xxx"-like filter if the keys are GraphicalDescriptor keys</param>
        /// <param name="source">Entries to be added to <paramref name="target" /></param>
        /// <param name="target">Target dictionary of this operation</param>
        public static void FilterAndMergeDictionary<TV>(IReadOnlyCollection<string> filters,
            IReadOnlyDictionary<string, TV> source,
            IDictionary<string, TV> target)
        {
            // A null filter copies every entry. Later entries overwrite existing keys through the
            // indexer, so duplicates never throw.
            if (filters == null)
            {
                foreach (var entry in source)
                {
                    target[entry.Key] = entry.Value;
                }                
            }
            else if (filters == GDFiltering)
            {
                // The prefix match is ordinal, so "gd:X" does not match.
                foreach (var entry in source.Where(b => b.Key.StartsWith("GD:", System.StringComparison.Ordinal)))
                {
                    target[entry.Key] = entry.Value;
                }                
            }
            else
            {
                // Missing keys are skipped silently. The result can therefore hold fewer entries
                // than the filter, or none at all.
                foreach (var filter in filters)
                {
                    if (!source.TryGetValue(filter, out var value))
                    {
                        continue;
                    }

                    target[filter] = value;
                }
            }
        }
        #endregion Methods and Functions

        #region Properties

        /// <summary>
        ///     May be used to fetch only graphical descriptors
        /// </summary>
        public static readonly IReadOnlyCollection<string> GDFiltering = new string[] {};

        #endregion Properties
    }
}
