namespace SimCentral.Client.ViewModel.SnapShots
{
    using System.Windows.Input;

    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.ViewModel.Entity;

    /// <summary>
    /// The snapshot view model
    /// </summary>
    public class SnapshotViewModel : UowEntityViewModel<ISnapshot>
    {
        /// <summary>
        /// Construct a new instance.
        /// </summary>
        /// <param name="snapshot">UoW entity wrapped in this view model.</param>
        /// <param name="clientDataAccess">The instance of client's IClientDataAccess interface.</param>
        /// <param name="monitoringService">The monitoring service.</param>
        public SnapshotViewModel(
            ISnapshot snapshot,
            IClientDataAccess clientDataAccess,
            IMonitoringService monitoringService)
            : base(snapshot, clientDataAccess, monitoringService)
        {
        }

        /// <summary>
        /// Gets the snapshot.
        /// </summary>
        public ISnapshot Snapshot => this.Entity;

        /// <summary>
        /// Cleans up when the snapshot is removed and refreshes commands when its history changes.
        /// </summary>
        protected override void HandlePropertyChanged(string propertyName)
        {
            // Removal releases the view model's resources; a history change re-queries every WPF
            // command's can-execute state.
            switch (propertyName)
            {
                case "Removed":
                    this.CleanUp();
                    break;

                case "HasHistory":
                    CommandManager.InvalidateRequerySuggested();
                    break;
            }
        }
    }
}
