/*
 * Request data for changing graphical attributes of a trend, identified by instance and reference
 * names, with item, model and layout types and separate maps for numeric, boolean and text values.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeTrendGraphicalAttributeData : BaseSimulationData
    {
        public string TrendInstanceName { get; set; }
        public string TrendReferenceName { get; set; }
        public string TrendItemType { get; set; }
        public string TrendModelType { get; set; }
        public string TrendLayoutType { get; set; }

        public Dictionary<string, double> DoubleProperties = new Dictionary<string, double>();
        public Dictionary<string, bool> BoolProperties = new Dictionary<string, bool>();
        public Dictionary<string, string> StringProperties = new Dictionary<string, string>();
    }
}
