/*
 * Backs the snapshot ribbon commands. currentSimulation is the only simulation it listens to: it
 * is replaced when the data model's ActiveSimulation changes and cleared when OpenSims becomes
 * empty. Events from the simulation, its Snapshots collection and each added snapshot all lead to
 * NotifyRevertCommandChange and NotifyLastSavedSnapshotNameAndTooltip. Those raise change
 * notifications for computed properties that read currentSimulation each time they are read. The
 * commands create a snapshot, revert to the last saved or reverted snapshot, or open the snapshot
 * manager pane.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;
using SimCentral.Client.Shared.Helpers;

namespace SimCentral.Client.ViewModel.SnapShots
{
    using System.Collections.Specialized;

    using DataServices.DataModel;
    using DataServices.Interfaces;

    using IUIServices.UILayout;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;

    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SnapshotsGroupViewModel : IxvotoViewModelBase
    {
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Set only in DataModelPropertyChanged, so it stays null until the first ActiveSimulation
        /// change after construction, even if a simulation is already active.
        /// </summary>
        private ISimulation currentSimulation;

        public ICommand SnapshotsManagerCommand { get; private set; }

        public ICommand AddSnapshotCommand { get; private set; }

        public ICommand RevertSnapshotCommand { get; private set; }

        /// <summary>
        /// Lets the view ask for the revert tooltip and enabled state to be raised again.
        /// </summary>
        public ICommand NotifyRevertCommandChanged { get; private set; }

        [ImportingConstructor]
        public SnapshotsGroupViewModel(
            ISharedPaneManagerServices sharedPaneManagerServices, IClientDataModel clientDataModel)
        {
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.clientDataModel = clientDataModel;

            this.InitializeCommands();

            this.clientDataModel.PropertyChanged += this.DataModelPropertyChanged;
            this.clientDataModel.OpenSims.CollectionChanged += this.OpenSimsCollectionChanged;
        }

        /// <summary>
        /// Reads the data model directly, unlike the other properties, which use currentSimulation.
        /// </summary>
        public bool HasActiveSimulation => this.clientDataModel.ActiveSimulation != null;

        private void InitializeCommands()
        {
            this.SnapshotsManagerCommand = new DelegateCommand(this.OpenWindow);
            // Can execute only while currentSimulation is set.
            this.AddSnapshotCommand = new DelegateCommand(
                _ => this.CreateSnapshot(),
                _ => this.AreSnapshotsEnabled());
            this.RevertSnapshotCommand = new DelegateCommand(_ => this.RevertSnapshot());
            this.NotifyRevertCommandChanged = new DelegateCommand(_ => this.NotifyRevertCommandChange());
        }

        /// <summary>
        /// Open Snapshot manager window
        /// </summary>
        private void OpenWindow(object obj)
        {
            this.sharedPaneManagerServices.ShowPane("SnapshotManagerView");
        }

        private void CreateSnapshot()
        {
            // Does nothing when no simulation is tracked. The notification then lets the revert
            // state pick up the new snapshot.
            this.currentSimulation?.CreateSnapshot(null);

            this.NotifyRevertCommandChange();
        }

        private bool AreSnapshotsEnabled()
        {
            return this.currentSimulation != null;
        }

        private void RevertSnapshot()
        {
            // The command has no can-execute check, so this assertion is the only guard before the
            // call.
            AssertUtilities.IsNotNull(this.currentSimulation);
            this.currentSimulation.RevertLastSavedOrRevertedSnapshotForCurrentSimulationMode();
        }

        /// <summary>
        /// False when there is no simulation, no last saved or reverted snapshot in the current
        /// mode, or that snapshot is not solved.
        /// </summary>
        public bool IsSnapshotRevertButtonEnabled => 
            this.currentSimulation?.LastSavedOrRevertedSnapshotInCurrentSimulationMode?.IsSolved ?? false;

        public string LastSavedOrRevertedSnapshotName => 
            this.IsCurrentSimulationNullOrWithEmptyRevertedSnapshot()
            ? string.Empty
            : this.currentSimulation.LastSavedOrRevertedSnapshotName;

        /// <summary>
        /// Formats as "prefix: name" with the invariant culture, and is empty under the same rule
        /// as the name.
        /// </summary>
        public string LastSavedOrRevertedSnapshotTooltip =>
            this.IsCurrentSimulationNullOrWithEmptyRevertedSnapshot()
                ? string.Empty
                : string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}: {1}",
                    SnapshotsResources.LastSavedOrRevertedSnapshotTooltipPrefix,
                    this.currentSimulation.LastSavedOrRevertedSnapshotName);

        /// <summary>
        /// The resource picked by IsSnapshotRevertButtonEnabled is given the snapshot count in the
        /// current mode as {0} and the mode text as {1}. The default tooltip is used only when no
        /// simulation is tracked.
        /// </summary>
        public string RevertToolTip =>
            this.currentSimulation != null
                ? string.Format(
                    CultureInfo.CurrentCulture,
                    this.IsSnapshotRevertButtonEnabled
                        ? SnapshotsResources.RevertSnapshotToolTip
                        : SnapshotsResources.CannotRevertSnapshotToolTip,
                    this.currentSimulation.NumberOfSnapshotsIncurrentSimulationMode,
                    this.currentSimulation.CurrentSimulationMode.StringValueOf())
                : SnapshotsResources.DefaultRevertSnapshotToolTip;

        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is matched without regard to case.
            if (string.Equals(e.PropertyName, "ActiveSimulation", StringComparison.OrdinalIgnoreCase))
            {
                this.OnPropertyChanged("HasActiveSimulation");

                // Handlers on the outgoing simulation are removed first, so its later events
                // cannot raise notifications for the new one.
                if (this.currentSimulation != null)
                {
                    this.currentSimulation.PropertyChanged -= this.ActiveSimulationPropertyChanged;
                    this.currentSimulation.Snapshots.CollectionChanged -= this.SnapshotsCollectionChanged;
                }

                this.currentSimulation = this.clientDataModel.ActiveSimulation;

                this.NotifyLastSavedSnapshotNameAndTooltip();

                if (this.currentSimulation != null)
                {
                    this.currentSimulation.PropertyChanged += this.ActiveSimulationPropertyChanged;
                    this.currentSimulation.Snapshots.CollectionChanged += this.SnapshotsCollectionChanged;
                }

                this.NotifyRevertCommandChange();
            }
        }

        private void SnapshotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first new item of an Add is hooked. Snapshots that were already in the
            // collection when it was subscribed are not hooked here.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var snapshot = e.NewItems[0] as Snapshot;
                if (snapshot != null)
                {
                    snapshot.PropertyChanged += this.SnapshotViewModelPropertyChanged;
                }
            }
        }

        private void SnapshotViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both can change IsSnapshotRevertButtonEnabled and the tooltip that depends on
                // it.
                case "IsSolved":
                case "SimulationMode":
                {
                    this.NotifyRevertCommandChange();
                    break;
                }
            }
        }

        private void ActiveSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSnapshotCollectionChanged":
                {
                        this.NotifyRevertCommandChange();
                        break;
                }

                // The name feeds the name and tooltip properties and also the revert state.
                case "LastSavedOrRevertedSnapshotName":
                {
                    this.NotifyLastSavedSnapshotNameAndTooltip();
                    this.NotifyRevertCommandChange();
                    break;
                }
            }
        }

        private void OpenSimsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // True when OpenSims is null or has no items.
            var simOpenIsEmpty = !(
                this.clientDataModel.OpenSims != null
                && this.clientDataModel.OpenSims.Count > 0);

            // While any simulation is still open, ActiveSimulation changes are left to
            // DataModelPropertyChanged.
            if (!simOpenIsEmpty)
            {
                return;
            }

            // Unhooks the same two handlers as DataModelPropertyChanged, so a cleared simulation
            // raises nothing further.
            if (this.currentSimulation != null)
            {
                // Both the simulation handler and the Snapshots collection subscription are
                // detached here.
                this.currentSimulation.PropertyChanged -= this.ActiveSimulationPropertyChanged;
                this.currentSimulation.Snapshots.CollectionChanged -= this.SnapshotsCollectionChanged;
                this.currentSimulation = null;
            }

            this.NotifyLastSavedSnapshotNameAndTooltip();
            this.NotifyRevertCommandChange();
        }

        private void NotifyRevertCommandChange()
        {
            // Both are raised together because RevertToolTip picks its text from
            // IsSnapshotRevertButtonEnabled.
            this.OnPropertyChanged("RevertToolTip");
            this.OnPropertyChanged("IsSnapshotRevertButtonEnabled");
        }

        private void NotifyLastSavedSnapshotNameAndTooltip()
        {
            this.OnPropertyChanged("LastSavedOrRevertedSnapshotName");
            this.OnPropertyChanged("LastSavedOrRevertedSnapshotTooltip");
        }

        private bool IsCurrentSimulationNullOrWithEmptyRevertedSnapshot()
        {
            // Shared by the name and tooltip properties so both fall back to an empty string under
            // the same rule.
            return this.currentSimulation == null || string.IsNullOrEmpty(this.currentSimulation.LastSavedOrRevertedSnapshotName);
        }
    }
}
