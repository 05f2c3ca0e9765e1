namespace SimCentral.Client.ViewModel.SnapshotReview
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;

    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;

    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel.Async;

    /// <summary>
    /// Exposes the commands and properties used to review snapshots.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SnapshotReviewGroupViewModel : NotificationObject
    {
        /// <summary>
        /// Kept on this shared view model, so the CSV choice applies to whichever simulation is
        /// active.
        /// </summary>
        private bool isCsv;

        /// <summary>
        /// Gets clientDataModel 
        /// </summary>
        public IClientDataModel ClientDataModel { get; }
  
        /// <summary>
        /// Gets review snapshot command
        /// </summary>
        public IAsyncCommand ReviewSnapshotCommand { get; }

        /// <summary>
        /// Gets review default snapshot command
        /// </summary>
        public IAsyncCommand ReviewDefaultSnapshotCommand { get; } 
  
        /// <summary>
        /// Gets or sets the selected snapshot.
        /// </summary>
        public ISnapshot SelectedSnapshot
        {
            get
            {
                // The selection is stored as an extension on the active simulation, so each
                // simulation keeps its own and switching simulation changes what this returns.
                return this.ClientDataModel.ActiveSimulation?.GetExtension<SnapshotReviewData>()?.SelectedSnapshot;
            }

            set
            {
                // The setter expects an active simulation; the extension is created on the first
                // assignment.
                var snapshotReviewData = this.ClientDataModel.ActiveSimulation.GetExtension<SnapshotReviewData>();
                if (snapshotReviewData == null)
                {
                    this.ClientDataModel.ActiveSimulation.AddExtension<SnapshotReviewData>(new SnapshotReviewData { SelectedSnapshot = value });
                }
                else
                {
                    snapshotReviewData.SelectedSnapshot = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets a flag to indicate if the file which stores snapshot results should be csv format.
        /// </summary>
        public bool IsCsv
        {
            get { return this.isCsv; }
            set { this.SetProperty(ref this.isCsv, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotReviewGroupViewModel"/> class.
        /// </summary>
        /// <param name="clientDataModel">clientDataModel instance</param>
        /// <param name="dispatcher">dispatcher instance</param>
        [ImportingConstructor]
        public SnapshotReviewGroupViewModel(IClientDataModel clientDataModel, IDispatcherInvoke dispatcher)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel), "The argument clientDataModel was NULL on a call to SnapshotReviewViewModel");
            dispatcher.ThrowIfNullArgument(nameof(dispatcher), "The argument dispatcher was NULL on a call to SnapshotReviewViewModel");
            this.ClientDataModel = clientDataModel;
            // Reviewing a chosen snapshot is allowed only when its simulation mode matches the
            // active simulation's current mode.
            this.ReviewSnapshotCommand = new AsyncRelayCommand(dispatcher, this.ReviewSnapshot, () => { return Task.FromResult(this.SelectedSnapshot != null && this.SelectedSnapshot.SimulationMode == this.ClientDataModel.ActiveSimulation.CurrentSimulationMode); });
            this.ReviewDefaultSnapshotCommand = new AsyncRelayCommand(dispatcher, this.ReviewDefaultSnapshot, () => { return Task.FromResult(this.ClientDataModel.ActiveSimulation != null); });            
            // A weak subscription, so the data model does not hold this view model alive; the
            // selection is re-read whenever the active simulation changes.
            PropertyChangedEventManager.AddHandler(this.ClientDataModel, (_, _) => this.OnPropertyChanged(nameof(this.SelectedSnapshot)), nameof(this.ClientDataModel.ActiveSimulation));
        }

        public async Task ReviewDefaultSnapshot()
        {
           // Sends no snapshot name, only the CSV flag keyed by the property name "IsCsv", leaving
           // the choice of snapshot to the receiving side.
           await ClientDataModel.ClientDataAccess.SendExtensionUoW(
               "Simulation.SnapshotReview",
               ClientDataModel.ActiveSimulation,
               strings: null,
               doubles: null,
               ints: null,
               booleans: new Dictionary<string, bool> { { nameof(this.IsCsv), this.IsCsv } });
        }

        /// <summary>
        /// the review snapshot function sends the snapshot name to the Plugin service on the UOW layer
        /// </summary>
        public async Task ReviewSnapshot()
        {
            // The snapshot is passed by name under the key "Snapshot", along with the CSV flag.
            await this.ClientDataModel.ClientDataAccess.SendExtensionUoW(
                "Simulation.SnapshotReview",
                this.ClientDataModel.ActiveSimulation,
                strings: new Dictionary<string, string> 
                { 
                    { "Snapshot", this.SelectedSnapshot.Name }
                },
                doubles: null,
                ints: null,
                booleans: new Dictionary<string, bool> { { nameof(this.IsCsv), this.IsCsv } });
        }
    }

   /// <summary>
   /// stores the arguments of the snapshot review command
   /// </summary>
   public class SnapshotReviewData
   {
      /// <summary>
      /// Gets or sets the selected snapshot
      /// </summary>
      public ISnapshot SelectedSnapshot { get; set; }
   }
}
