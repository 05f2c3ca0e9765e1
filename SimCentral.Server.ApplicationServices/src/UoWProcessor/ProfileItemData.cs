/*
 * Simulation data holding a profile item's name and its object id.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ProfileItemData : BaseSimulationData
    {
        public string Name { get; set; }

        public long ProfileItemObjectId { get; set; }
    }
}
