/*
 * Request data for changing graphical attributes of a model instance; unlike
 * ChangeGraphicalAttributeData, its numeric and text maps are public fields that a caller can
 * replace as well as fill.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeModelGraphicalAttributeData : BaseSimulationData
    {
        public string ModelInstanceName { get; set; }
        public long ModelInstanceId { get; set; }
        public string PropertyType { get; set; }
        public string GraphicalObjectName { get; set; }

        public Dictionary<string, double> DoubleProperties = new Dictionary<string, double>();
        public Dictionary<string, string> StringProperties = new Dictionary<string, string>();
    }
}
