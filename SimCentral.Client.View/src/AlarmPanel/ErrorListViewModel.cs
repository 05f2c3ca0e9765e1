/*
 * Backs the error list pane. Errors is resolved on every read from the selected simulation's main
 * flowsheet through GetErrorList, and falls back to a private empty collection. A change for
 * Errors is raised when the selected simulation changes, and again when that simulation's main
 * flowsheet appears later. Two commands serve the view: one selects or navigates to the model
 * behind a row, the other clears the alarm panel preference when the pane closes.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.View.AlarmPanel
{
    [Export]
    public class ErrorListViewModel : NotificationObject, ISimplePaneViewModel
    {
        #region Fields

        private readonly IMainLayoutViewModel mainLayoutViewModel;
        private readonly Shared.Interfaces.INavigationService navigationService;
        private readonly ObservableRangeCollection<ErrorViewModel> emptyCollection;
        #endregion

        #region Constructors

        [ImportingConstructor]
        public ErrorListViewModel(IMainLayoutViewModel mainLayoutViewModel, Shared.Interfaces.INavigationService navigationService)
        {
            this.emptyCollection = new ObservableRangeCollection<ErrorViewModel>();
            this.mainLayoutViewModel = mainLayoutViewModel;
            this.navigationService = navigationService;
            this.mainLayoutViewModel.PropertyChanged += this.MainLayoutViewModelPropertyChanged;
            this.SetupSelectAndFocusCommand();
            this.SetupPaneClosingCommand();
        }

        private void SetupPaneClosingCommand()
        {
            this.PaneClosing = new DelegateCommand(_ =>
            {
                this.mainLayoutViewModel.ClientDataModel.Preferences.IsAlarmPanelChecked = false;
            });
        }

        private void SetupSelectAndFocusCommand()
        {
            // Null items are ignored. A model in the currently selected flowsheet is selected and
            // focused in place; any other model is reached by navigating to its simulation.
            this.SelectAndFocusCommand = new DelegateCommand<ErrorViewModel>(item =>
            {
                if (item != null)
                {
                    var currentFlowsheet = this.mainLayoutViewModel.SelectedSimViewModel.SelectedFlowsheetViewModel;
                    
                    if (currentFlowsheet.HasSimObject(item.Model))
                    {
                        this.mainLayoutViewModel.SelectedSimViewModel.SelectedFlowsheetViewModel.SelectAndFocus(item.Model);
                    }
                    else
                    {
                        this.navigationService.Navigate(item.Model.Sim, item.Model);
                    }
                }
            });
        }

        #endregion


        #region Public Properties

        public ObservableRangeCollection<ErrorViewModel> Errors
        {
            get
            {
                // Both the selected simulation and its main flowsheet must exist; otherwise the
                // empty collection is returned, so the binding never gets null.
                if (this.mainLayoutViewModel.SelectedSimViewModel != null &&
                    this.mainLayoutViewModel.SelectedSimViewModel.MainFlowsheetViewModel != null)
                {
                    // GetErrorList creates the flowsheet's state on the first read and reuses it
                    // afterwards, so switching back to a simulation returns the same collection.
                    return ErrorListStateHelper.GetErrorList(this.mainLayoutViewModel.SelectedSimViewModel.MainFlowsheetViewModel.Flowsheet).Errors;
                }

                return this.emptyCollection;
            }
        }

        public ICommand SelectAndFocusCommand { get; private set; }

        public ICommand PaneClosing { get; private set; }

        #endregion
        #region Private Methods

        private void MainLayoutViewModelPropertyChanged(object sender,
            System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IMainLayoutViewModel.SelectedSimViewModel))
            {
                // A newly selected simulation may not have its main flowsheet yet;
                // MonitorFlowSheetCreation then waits for it, so Errors can be refreshed once the
                // flowsheet exists.
                if (this.mainLayoutViewModel.SelectedSimViewModel != null && this.mainLayoutViewModel.SelectedSimViewModel.MainFlowsheetViewModel == null)
                {
                    this.mainLayoutViewModel.SelectedSimViewModel.PropertyChanged += this.MonitorFlowSheetCreation;
                }

                // Raised in every case so the binding rereads Errors, which may now be the empty
                // collection.
                this.OnPropertyChanged(nameof(Errors));
            }
        }

        private void MonitorFlowSheetCreation(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Unsubscribes on the first MainFlowsheetViewModel change of that simulation, then
            // refreshes Errors once.
            if (e.PropertyName == nameof(ISimulationViewModel.MainFlowsheetViewModel))
            {
                ((System.ComponentModel.INotifyPropertyChanged) sender).PropertyChanged -= this.MonitorFlowSheetCreation;
                this.OnPropertyChanged(nameof(this.Errors));
            }
        }

        #endregion
    }
}
