/*
 * Gives the browse layer its data sources as delegates that look up the simulation or
 * unit-of-measure manager from the dependency container each time they are invoked, and return a
 * fresh list. The helper property builds a new SimManagerHelper on every get.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities;

using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// Concrete factory class for IBrowse external implementation objects.
    /// </summary>
    [System.CLSCompliant(false)]
    public class BrowseHierarchiesSimulationImplementationFactory : IBrowseHierarchiesSimulationImplementationFactory
    {
        /// <inheritdoc/>
        public Func<List<ISimulationProperties>> SimRepositoryFunction
        {
            get
            {
                // The manager is looked up when the delegate runs, not when the property is read,
                // so each call lists the simulations as they stand at that moment.
                return () => DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).SimulationPropertiesRepository.Simulations.ToList();
            }
        }

        /// <inheritdoc/>
        public Func<List<string>> UomSlatesRepositoryFunction
        {
            get
            {
                // Each entry is the slate name, a pipe, then the creation date. The trailing Z is
                // literal text, and the invariant culture keeps the digits the same on every
                // locale.
                return () => DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance).SlatesWithVariableTypes.Select(s => (s.Name + "|" + s.CreatedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", System.Globalization.CultureInfo.InvariantCulture))).ToList();
            }
        }

        /// <inheritdoc/>
        public ISimManagerHelper SimManagerHelperImplementation
        {
            // A new instance on each get means a SessionId set on one returned helper is not seen
            // through the next.
            get { return new SimManagerHelper(); }
        }
    }
}
