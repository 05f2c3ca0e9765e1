/*
 * Describes one simulation template. ProcessEntity copies an entity's data into the properties
 * marked MarshalKey through one marshaler shared by all instances of the type. Libraries carries
 * no MarshalKey mark.
 */
using System.Collections.Generic;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;


namespace SimCentral.Client.DataServices.DataModel
{
    public class SimulationTemplate
    {
        // Provide one marshaler instance for type, used when processing received data into new or updated instances
        private static readonly Marshaler Marshaler = new Marshaler(typeof(SimulationTemplate));

        [MarshalKey]
        public string Id { get; set; }

        [MarshalKey]
        public int DisplayOrder { get; set; }

        [MarshalKey]
        public bool ShowInHomePage { get; set; }

        [MarshalKey]
        public string Name { get; set; }

        [MarshalKey]
        public string Description { get; set; }

        [MarshalKey]
        public string Icon { get; set; }

        public List<string> Libraries { get; set; }

        /// <summary>
        /// Fills this instance in place rather than building a new one.
        /// </summary>
        public void ProcessEntity(EntityParser entity)
        {
            Marshaler.UnmarshalIDataProperties(entity, this);
        }
    }
}
