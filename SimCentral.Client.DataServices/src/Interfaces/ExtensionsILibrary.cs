/*
 * Classifies a library by its owner: with no owner it counts as a repository library, and with one
 * it counts as simulation-specific, so exactly one of the two tests is true.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public static class ExtensionsILibrary
    {
        // Library, RepositoryLibrary or SimulationSpecificLibrary
        public static bool IsRepositoryLibrary(this ILibrary library)
        {
            return library.Owner == null;
        }

        public static bool IsSimulationSpecificLibrary(this ILibrary library)
        {
            return library.Owner != null;
        }
    }
}
