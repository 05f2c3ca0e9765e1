/*
 * Keeps one row per snapshot of whichever simulation the client data model marks as active. The
 * constructor subscribes to the data model's property changes; each ActiveSimulation change goes
 * through SetSimulation, which moves the subscription to the new simulation's Snapshots collection
 * and rebuilds the rows. After that, SnapshotsCollectionChanged keeps the rows in step with that
 * collection. The commands act on the grid selection they are given and never change the rows
 * themselves. CleanUp must run before the instance is dropped, or the data model and the
 * simulation keep it alive through their handlers.
 */
namespace SimCentral.Client.ViewModel.SnapShots
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;

    /// <summary>
    /// The Snapshot Manager pane: the active simulation's snapshots, one row each, with add, and
    /// delete, revert and overwrite of the rows selected in the grid (the commands' parameter, the
    /// grid's SelectedItems), sent to the server through the snapshots themselves. The view creates
    /// one each time the pane is shown and cleans it up when hidden.
    /// </summary>
    public class SnapshotManagerViewModel : IxvotoViewModelBase
    {
        private readonly IDisplayMessageService displayMessageService;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Not readonly because CleanUp sets it to null once it has unsubscribed.
        /// </summary>
        private IClientDataModel clientDataModel;
        /// <summary>
        /// The simulation whose Snapshots collection is currently subscribed, or null when there is
        /// none.
        /// </summary>
        private ISimulation activeSimulation;

        public SnapshotManagerViewModel(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService, IMonitoringService monitoringService)
        {
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
            this.monitoringService = monitoringService;

            // No row is added here; rows are added only by SetSimulation and
            // SnapshotsCollectionChanged.
            this.AddCommand = new DelegateCommand(() => this.activeSimulation.CreateSnapshot(null), () => this.activeSimulation != null);
            // Enabled for any selection of one or more rows.
            this.DeleteCommand = new DelegateCommand(this.DeleteSnapshots, rows => Selected(rows).Any());
            // Single() throws unless exactly one row is selected, which CanRevert requires.
            this.RevertCommand = new DelegateCommand(rows => Selected(rows).Single().Snapshot.Revert(), this.CanRevert);
            this.OverwriteCommand = new DelegateCommand(rows => Selected(rows).Single().Snapshot.OverWriteSnapshot(false), this.CanOverwrite);

            // Subscribing before loading the rows means no later change of active simulation is
            // missed.
            this.clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;
            this.SetSimulation(this.clientDataModel.ActiveSimulation);
        }

        public ObservableRangeCollection<SnapshotViewModel> Snapshots { get; } = new ObservableRangeCollection<SnapshotViewModel>();

        public ICommand AddCommand { get; }

        public ICommand DeleteCommand { get; }

        public ICommand RevertCommand { get; }

        public ICommand OverwriteCommand { get; }

        public override void CleanUp()
        {
            // Detaches from the simulation's collection and cleans up every row; the null check
            // below lets a second CleanUp call pass without error.
            this.SetSimulation(null);
            if (this.clientDataModel != null)
            {
                this.clientDataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
                this.clientDataModel = null;
            }

            base.CleanUp();
        }

        private static SnapshotViewModel[] Selected(object rows)
        {
            // Any parameter that is not an IList, null included, gives an empty array, and items
            // of other types are skipped. For example, a list holding two rows and a string gives
            // two rows.
            return (rows as IList)?.OfType<SnapshotViewModel>().ToArray() ?? new SnapshotViewModel[0];
        }

        private bool CanRevert(object rows)
        {
            var selected = Selected(rows);
            // Reverting is allowed only for a single snapshot that is solved.
            return selected.Length == 1 && selected[0].Snapshot.IsSolved;
        }

        private bool CanOverwrite(object rows)
        {
            // A snapshot takes the simulation's current state, so it must be of the current mode.
            var selected = Selected(rows);
            // The null check is needed because the selection can outlive the simulation.
            return selected.Length == 1 && this.activeSimulation != null
                && selected[0].Snapshot.SimulationMode == this.activeSimulation.CurrentSimulationMode;
        }

        private void DeleteSnapshots(object rows)
        {
            var selected = Selected(rows);
            // The selected count fills the message's placeholder: three rows give 3.
            string text = string.Format(CultureInfo.CurrentCulture, StringResources.DeleteSnapshotsMessageBoxText, selected.Length);
            // Any answer other than Yes, including closing the box, deletes nothing.
            if (this.displayMessageService.DisplayMessage(text, StringResources.DeleteSnapshotMessageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // Each row goes when the simulation's collection removes its snapshot.
            foreach (var snapshot in selected)
            {
                snapshot.DeleteEntity();
            }
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored.
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                this.SetSimulation(this.clientDataModel.ActiveSimulation);
            }
        }

        private void SetSimulation(ISimulation simulation)
        {
            if (this.activeSimulation != null)
            {
                // The old collection is detached first, so its events cannot reach rows that are
                // about to be cleared.
                this.activeSimulation.Snapshots.CollectionChanged -= this.SnapshotsCollectionChanged;
            }

            // Each row is cleaned up before Clear so that none is left subscribed.
            foreach (var row in this.Snapshots)
            {
                row.CleanUp();
            }

            this.Snapshots.Clear();
            this.activeSimulation = simulation;
            if (simulation != null)
            {
                // Rows are built before subscribing, so the first event sees a complete list.
                this.Snapshots.AddRange(simulation.Snapshots.Select(this.CreateRow));
                simulation.Snapshots.CollectionChanged += this.SnapshotsCollectionChanged;
            }
        }

        private void SnapshotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                // ToList takes a copy, because removing from Snapshots while enumerating it would
                // throw. Rows are matched by the snapshot they wrap.
                foreach (var row in this.Snapshots.Where(r => e.OldItems.Contains(r.Snapshot)).ToList())
                {
                    this.Snapshots.Remove(row);
                    row.CleanUp();
                }
            }

            if (e.NewItems != null)
            {
                // Items that are not ISnapshot are skipped. New rows are appended at the end,
                // whatever index the event gives.
                this.Snapshots.AddRange(e.NewItems.OfType<ISnapshot>().Select(this.CreateRow));
            }
        }

        private SnapshotViewModel CreateRow(ISnapshot snapshot)
        {
            // Uses clientDataModel, so this works only before CleanUp sets it to null.
            return new SnapshotViewModel(snapshot, this.clientDataModel.ClientDataAccess, this.monitoringService);
        }
    }
}
