/*
 * Holds a read-only map from string keys to two-dimensional DataSource arrays, set once at
 * construction.
 */
using System.Collections.Generic;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public class FluidTypeMethodData
    {
        public FluidTypeMethodData(IReadOnlyDictionary<string, DataSource[,]> componentsOverviewData)
        {
            // Keeps the caller's reference as given, so a null argument is stored unchanged.
            ComponentsOverviewData = componentsOverviewData;
        }

        public IReadOnlyDictionary<string, DataSource[,]> ComponentsOverviewData { get; }
    }
}
