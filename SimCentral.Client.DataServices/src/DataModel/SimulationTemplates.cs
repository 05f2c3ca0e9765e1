/*
 * Collects simulation templates in an observable collection, so bound views see each Add, and
 * carries a monitor object that this class itself never uses.
 */
using System.Collections.ObjectModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.Client.DataServices.DataModel
{
    public class SimulationTemplates
    {
        public ObservableCollection<SimulationTemplate> Templates { get; } = new ObservableCollection<SimulationTemplate>();

        public IMonitor Monitor { get; set; }

        public void Add(SimulationTemplate template)
        {
            Templates.Add(template);
        }
    }
}
