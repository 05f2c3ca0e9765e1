/*
 * Request data naming a tag collection and the action to take on its mapping.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ExternalTagMappingData : BaseSimulationData
    {
        public string TagCollectionName { get; set; }
        public string ActionType { get; set; }
    }
}
