/*
 * Narrows the simulations given at construction to those whose Name is one of the values of the
 * browse filter's ItemType attribute filter, compared without regard to case. With no filters, or
 * with no usable ItemType filter, Filter returns the stored list itself rather than a copy.
 */
namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Factory;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Repository.Interfaces;

    public class BrowseHierachiesSimulationBrowseFilterWrapper : IBrowseHierachiesBrowseFilterWrapper<ISimulationProperties>
    {
        /// <summary>
        /// Held as given and never changed; callers may receive this same instance back.
        /// </summary>
        private readonly IReadOnlyList<ISimulationProperties> availableSimulations;

        public BrowseHierachiesSimulationBrowseFilterWrapper(IReadOnlyList<ISimulationProperties> availableSimulations)
        {
            this.availableSimulations = availableSimulations;
        }

        [CLSCompliant(false)]
        public IReadOnlyList<ISimulationProperties> Filter(BrowseFilter browseFilter)
        {
            var filterElements = browseFilter.Filters;
            // A null or empty filter list means no narrowing at all.
            if (filterElements == null || filterElements.Count == 0)
            {
                return this.availableSimulations;
            }

            var filter = BrowseHierachiesFilterInfoParser.Parse(browseFilter);
            var availableNames = new List<ISimulationProperties>();

            // With filters present but no matching ItemType filter, Parse returns an empty
            // element, and the list is then not narrowed.
            if (filter.FilterValue == null)
            {
                return this.availableSimulations;
            }

            // Only the first value group is read.
            var itemTypes = BrowseHierachiesFilterInfoParser.ReadFilterValue(filter.FilterValue[0]);

            // Result order follows availableSimulations. For example, item types ["Pump"] against
            // simulations "pump" and "Valve" keep only "pump".
            availableNames.AddRange(this.availableSimulations
                                        .Where(c => itemTypes.Contains(c.Name, StringComparer.OrdinalIgnoreCase))
                                        .ToList());

            return availableNames;
        }
    }
}
