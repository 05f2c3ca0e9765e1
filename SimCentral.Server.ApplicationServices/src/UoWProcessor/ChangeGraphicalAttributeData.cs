/*
 * Request data for changing graphical attributes of an item, with separate string-keyed maps for
 * numeric and text values plus fields that identify the item.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeGraphicalAttributeData : BaseSimulationData
    {
        public Dictionary<string, double> DoubleProperties
        {
            get { return doubleProperties; }
        }

        public Dictionary<string, string> StringProperties
        {
            get { return stringProperties; }
        }

        public string InstanceName { get; set; }
        public string PropertyType { get; set; }
        public string ItemType { get; set; }
        public long Handle { get; set; }

        /// <summary>
        /// Both maps are exposed only through getters, so each instance starts with empty maps that
        /// callers fill in place.
        /// </summary>
        private readonly Dictionary<string, double> doubleProperties = new Dictionary<string, double>();
        private readonly Dictionary<string, string> stringProperties = new Dictionary<string, string>();
    }
}
