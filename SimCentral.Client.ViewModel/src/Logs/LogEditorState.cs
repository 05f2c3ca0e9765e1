/*
 * Holds the log chosen in the log editor for one simulation and keeps some log selected as the
 * simulation's log collection fills. The constructor picks the first log and subscribes to the
 * collection's changes, and CleanUp detaches that handler.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.Logs
{
    /// <summary>
    ///     Log Editor State View Model
    /// </summary>
    public class LogEditorState : NotificationObject, ILogEditorState, INotifyPropertyChanged
    {
        public LogEditorState(ISimulation simulation, ISimulationLogCollection simLogCollection)
        {
            Simulation = simulation;
            this.simLogCollection = simLogCollection;

            this.simLogCollection.LogCollection.CollectionChanged += LogCollectionChanged;
            // This assigns the field, not the property, so SetProperty is not called during
            // construction. On an empty collection the selection stays null until
            // LogCollectionChanged fills it.
            selectedLog = this.simLogCollection.LogCollection.FirstOrDefault();
        }

        private void LogCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only a null selection is replaced, so any collection change leaves an existing
            // choice alone. For example, the first log added to an empty collection becomes
            // selected.
            if (SelectedLog == null)
                SelectedLog = simLogCollection.LogCollection.FirstOrDefault();
        }

        #region Implementation of ILogEditorState

        private ILog selectedLog;
        private readonly ISimulationLogCollection simLogCollection;

        public ILog SelectedLog
        {
            get { return selectedLog; }
            set { SetProperty(ref selectedLog, value); }
        }

        public ISimulation Simulation { get; }

        #endregion

        #region Clean up

        public void CleanUp()
        {
            // The collection's event holds this object through the handler, so without this call
            // the state stays reachable as long as the collection does.
            simLogCollection.LogCollection.CollectionChanged -= LogCollectionChanged;
        }

        #endregion
    }
}
