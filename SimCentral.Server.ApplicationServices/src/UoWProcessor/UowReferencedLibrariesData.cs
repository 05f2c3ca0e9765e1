/*
 * Simulation data carrying referenced library names as one comma-separated string.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class UowReferencedLibrariesData : BaseSimulationData
    {
        public string ReferencedLibraryNames { get; set; }
    }
}
