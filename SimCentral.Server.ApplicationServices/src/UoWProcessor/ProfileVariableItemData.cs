/*
 * Simulation data holding a profile variable item's name and its owner's object id.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ProfileVariableItemData : BaseSimulationData
    {
        public string Name { get; set; }

        public long OwnerObjectId { get; set; }
    }
}
