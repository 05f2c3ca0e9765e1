/*
 * Request data for changing graphical attributes of a shape instance, with replaceable public maps
 * of numeric and text values alongside the property type.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeShapeGraphicalAttributeData : BaseSimulationData
    {
        public string ShapeInstanceName { get; set; }
        public string PropertyType { get; set; }

        public Dictionary<string, double> DoubleProperties = new Dictionary<string, double>();
        public Dictionary<string, string> StringProperties = new Dictionary<string, string>();
    }
}
