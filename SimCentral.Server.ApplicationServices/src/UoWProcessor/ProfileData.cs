/*
 * Simulation data holding a profile's name and its object id.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ProfileData : BaseSimulationData
    {
        public string Name { get; set; }

        public long ProfileObjectId { get; set; }
    }
}
