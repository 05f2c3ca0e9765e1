/*
 * Chooses the attribute comparer for a browse data type. Names in a fixed set get the comparer
 * that also handles graphical attributes; every other name gets the plain hierarchical comparer.
 * Both instances are resolved lazily from the DependencyContainer, cached in static fields and
 * shared by all callers; the test hook replaces both caches.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    internal class AttributesComparerFactory
    {
        /// <summary>
        /// Entries are lowercased once here and the lookup lowercases its input, so "FLATVIEW" and
        /// "flatview" both match.
        /// </summary>
        private static readonly HashSet<string> UsingHierarchicalComparer = new HashSet<string>
        {
            "ModelHierarchyWithGraphicsCDM".ToLowerInvariant(),

            "FlatView".ToLowerInvariant(),

            "SimulationHierarchy".ToLowerInvariant(),
            "SimulationHierarchyInExcel".ToLowerInvariant(),

            "ModelHierarchyMainFlowSheet".ToLowerInvariant(),
        };

        /// <summary>
        /// datatype must not be null, since ToLowerInvariant is called on it.
        /// </summary>
        public static AttributesComparer Create(string datatype)
        {
            if (!UsingHierarchicalComparer.Contains(datatype.ToLowerInvariant()))
            {
                return GetDefaultComparer;
            }

            return GetHierarchialAttributesComparer();
        }

        private static AttributesComparer hierarchialAttributesComparer;

        private static AttributesComparer GetHierarchialAttributesComparer()
        {
            // A null resolution is not cached, so the container is asked again on the next call.
            return hierarchialAttributesComparer ?? (hierarchialAttributesComparer =
                       DependencyContainer.ServiceProvider
                           .GetService<HierarchialAttributesComparerWithGraphicalAttributes>(
                               DependencyContainer.ServiceProvider.Instance));
        }

        private static AttributesComparer defaultComparer;
        private static AttributesComparer GetDefaultComparer
        {
            get
            {
                return defaultComparer ?? (defaultComparer =
                           DependencyContainer.ServiceProvider.GetService<HierarchialAttributesComparer>(
                               DependencyContainer.ServiceProvider.Instance));
            }
        }

        /// <summary>
        /// For testing: Set the instance to a new comparer that has mocked dependencies
        /// </summary>
        public static void SetContextForUnitTest(AttributesComparer hierarchialAttributesComparerForUnitTest, AttributesComparer defaultComparerForUnitTest)
        {
            // Passing null for either comparer makes the next Create call resolve that comparer
            // from the container again.
            hierarchialAttributesComparer = hierarchialAttributesComparerForUnitTest;
            defaultComparer = defaultComparerForUnitTest;
        }
    }
}
