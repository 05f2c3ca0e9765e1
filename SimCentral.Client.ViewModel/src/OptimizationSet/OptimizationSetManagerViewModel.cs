/*
 * Lists the active simulation's optimization sets in a pane, wrapping each in an
 * OptimizationSetViewModel, and offers Run and Edit commands for the selected set. The base
 * manager gets its rows from GetEntities and its per-row wrappers from GetEntityViewModel. Run
 * switches the selected set's RunState to Start or Stop through an Update call and passes the set
 * to the editor context. Edit makes the set the editor's active set and then opens the editor
 * pane. Selection changes and entity RunState changes raise RunState again and make WPF re-query
 * every command's CanExecute, so the buttons follow the run state.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using static SimCentral.Client.DataServices.DataModel.OptimizationSet;
using SimCentral.Client.DataServices.DataModel.SimulationExtensions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Entity;
using SimCentral.Client.ViewModel.Helpers;

namespace SimCentral.Client.ViewModel.OptimizationSet
{
    public class OptimizationSetManagerViewModel : EntityManagerViewModel<IOptimizationSet>
    {
        private readonly IDisplayMessageService displayMessageService;

        public OptimizationSetManagerViewModel(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService, ISharedPaneManagerServices paneManagerService, IMonitoringService monitoringService)
            : base(clientDataModel, monitoringService, paneManagerService, "OptimizationSetManagerView")
        {
            this.displayMessageService = displayMessageService;
            // Initialize runs after displayMessageService is assigned, so both commands exist
            // before any view binds to them.
            Initialize();
        }

        /// <summary>
        /// Gets or sets the run optimization set command.
        /// </summary>
        public ICommand RunCommand { get; set; }

        /// <summary>
        /// Gets or sets the edit optimization set command.
        /// </summary>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// Gets the optimization state.
        /// </summary>
        public OptimizationSetRunState RunState => SelectedEntityViewModel?.Entity?.RunState ?? default(OptimizationSetRunState);

        private void Initialize()
        {
            // Editing is blocked while the selected set is Running; a missing selection makes
            // RunState the enum default through the null-conditional chain.
            EditCommand = new DelegateCommand(EditOptimizationSet, () => CanExecuteCommand() && RunState != OptimizationSetRunState.Running);
            RunCommand = new DelegateCommand(RunOptimizationSet, AllowOptimizationSetRunOrStop);
        }

        /// <summary>
        /// Get the entity view model for specified optimization set entity.
        /// </summary>
        /// <param name="entity">OptimizationSet Entity.</param>
        /// <returns>OptimizationSet entity view model.</returns>
        protected override EntityViewModel<IOptimizationSet> GetEntityViewModel(IOptimizationSet entity)
        {
            return new OptimizationSetViewModel(entity, DataModel.ClientDataAccess, MonitoringService);
        }

        /// <summary>
        /// Run optimization set.
        /// </summary>
        private void RunOptimizationSet()
        {
            // Sets a flag that lets the undo balloon be suppressed for the RunState change that
            // follows.
            ActiveSimulation.GetUndoRedoBalloonInfo().CanSuppressShowingUndoBalloonMessage = true;
            // Toggles the set: any state other than Running becomes Start, and Running becomes
            // Stop. The property is named by string, so it must match the entity's RunState name.
            SelectedEntityViewModel.Entity.Update("RunState", SelectedEntityViewModel.Entity.RunState != OptimizationSetRunState.Running ? OptimizationSetRunState.Start : OptimizationSetRunState.Stop);
            ActiveSimulation.GetOptimizationSetEditorContext().UpdateSelectedOptimizationSetForOptimizing(SelectedEntityViewModel.Entity);
        }

        /// <summary>
        /// The run button doubles as stop. It is enabled only when the base check passes, no Start
        /// request is pending, and either this set is Running or no set in the simulation is
        /// running. Example: set A is running and idle set B is selected, so RunState is not
        /// Running and IsOptimizationSetRunning is true, which leaves the button disabled.
        /// </summary>
        private bool AllowOptimizationSetRunOrStop()
        {
            return CanExecuteCommand() && RunState != OptimizationSetRunState.Start && (RunState == OptimizationSetRunState.Running || !ActiveSimulation.GetSimulationOptimizationSets().IsOptimizationSetRunning);
        }

        /// <summary>
        /// Edit optimization set.
        /// </summary>
        private void EditOptimizationSet()
        {
            // The active set is assigned before the pane is shown, so the editor opens on the
            // selected set.
            ActiveSimulation.GetOptimizationSetEditorContext().ActiveOptimizationSet = SelectedEntityViewModel.Entity;
            PaneManagerService.ShowPane("OptimizationSetEditorView");
        }

        /// <summary>
        /// Gets the entities.
        /// </summary>
        /// <returns>optimization set collection.</returns>
        protected override SimObjectCollection<IOptimizationSet> GetEntities()
        {
            return this.ActiveSimulation.GetSimulationOptimizationSets().OptimizationSets;
        }

        /// <summary>
        /// Deletes the OptimizationSets.
        /// </summary>
        protected override void DeleteEntity()
        {
            base.DeleteEntity();
            // The editor pane is hidden after any deletion, whether or not it showed one of the
            // deleted sets.
            PaneManagerService.HidePane("OptimizationSetEditorView");
        }

        /// <summary>
        /// Adds an optimization set.
        /// </summary>
        protected override void AddEntity(object parameter)
        {
            ActiveSimulation.GetSimulationOptimizationSets().CreateOptimizationSet();
        }

        /// <summary>
        /// Confirms with the user whether to delete an OptimizationSet or not.
        /// </summary>
        /// <returns>The message box result</returns>
        protected override MessageBoxResult ConfirmationResultToDeleteEntity()
        {
            int entitiesCount = SelectedEntityViewModels.Count;
            // With one selected row, the text names that row; otherwise it uses the count. Three
            // rows format the multiple-entity text with 3, and zero rows also take the multiple
            // branch, with 0.
            string messageBoxText = entitiesCount == 1 ? string.Format(CultureInfo.CurrentCulture, OptimizationSetResources.DeleteSingleEntityMessageBoxText, SelectedEntityViewModels.ElementAt(0).Name)
                                                       : string.Format(CultureInfo.CurrentCulture, OptimizationSetResources.DeleteMultipleEntitiesMessageBoxText, entitiesCount);
            return this.displayMessageService.DisplayMessage(messageBoxText, OptimizationSetResources.DeleteMessageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// Called when rows are selected.
        /// </summary>
        protected override void OnRowsSelected()
        {
            // RunState is derived from the selection, so it must be raised again here.
            // InvalidateRequerySuggested then re-evaluates the Run and Edit CanExecute delegates.
            OnPropertyChanged(nameof(this.RunState));
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Handle entity view model property change.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event object.</param>
        protected override void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only RunState changes matter here; they can come from the server while the selection
            // stays the same.
            if (e.PropertyName == "RunState")
            {
                OnPropertyChanged(nameof(this.RunState));
                OnPropertyChanged("IsOptimizationSetRunning");
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
