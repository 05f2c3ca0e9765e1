using System.Collections.Generic;
using System.Collections.ObjectModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.ExcelAddIn.SharedData.DataModel
{
    /// <summary>
    /// A workbook's default simulation with its scenarios and every monitor opened on it.
    /// </summary>
    public class Simulation : SimObject
    {
        public Simulation(string name)
        {
            Name = name;
        }

        public override Simulation Sim => this;

        public ObservableCollection<Scenario> Scenarios { get; } = new ObservableCollection<Scenario>();

        public List<Monitor> MonitorList { get; } = new List<Monitor>();
    }
}
