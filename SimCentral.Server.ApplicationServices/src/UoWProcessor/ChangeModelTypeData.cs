/*
 * Request data naming a model instance and the model type to change it to.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeModelTypeData : BaseSimulationData
    {
        public string ModelTypeName { get; set; }
        public string ModelInstanceName { get; set; }
    }
}
