using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.ExcelAddIn.SharedData.DataModel
{
    /// <summary>
    /// An object of a simulation that the add-in follows through IBrowse monitors: its name and
    /// object key, the simulation it belongs to and the monitors opened for it.
    /// </summary>
    public class SimObject : INotifyPropertyChanged
    {
        private string name;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return name; }
            set
            {
                if (name == value)
                {
                    return;
                }

                // The old name stays readable while the change is handled, so that what shows
                // it can be found by it.
                LastValueString = name;
                name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The name before the last rename.
        /// </summary>
        public string LastValueString { get; private set; }

        public long ObjectId { get; set; }

        public virtual Simulation Sim { get; protected set; }

        public string SimName => Sim?.Name;

        public Monitor ModelMonitor { get; set; }

        public List<Monitor> SimObjectMonitorList { get; } = new List<Monitor>();

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
