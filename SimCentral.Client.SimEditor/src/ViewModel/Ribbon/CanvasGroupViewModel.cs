/*
 * Ribbon view model for the canvas group. Its zoom, fit-to-page, pan and pan-reset commands
 * forward to the currently selected simulation view model, or to the zoom-and-pan plugin of that
 * simulation's selected flowsheet, and do nothing when no simulation is selected. The
 * avoid-obstacles command pushes the main flowsheet's AvoidObstacles value back to the flowsheet
 * as a preference. The constructor stores the main layout view model first, because creating the
 * commands also subscribes to the client data model reached through it. IsTogglePanEnabled mirrors
 * the data model's property of the same name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;

using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.MenuBar;

namespace SimCentral.Client.SimEditor.ViewModel.Ribbon
{
    [Export]
    public class CanvasGroupViewModel : IxvotoViewModelBase
    {

        #region Fields

        /// <summary>
        /// Backing field for IsTogglePanEnabled; it changes only through data model notifications,
        /// so it stays false until the first one arrives.
        /// </summary>
        private bool isTogglePanEnabled;

        #endregion

        #region Commands
        public ICommand ZoomInCommand { get; private set; }

        public ICommand ZoomOutCommand { get; private set; }

        public ICommand FitToPageCommand { get; private set; }

        public ICommand AvoidObstaclesCommand { get; set; }

        public ICommand ZoomResetCommand { get; private set; }

        public ICommand SetPanCommand { get; private set; }

        public ICommand ResetCanvasPanCommand { get; private set; }

        #endregion

        [ImportingConstructor]
        public CanvasGroupViewModel(IMainLayoutViewModel mainLayoutViewModel, PreferencesViewModel preferencesViewModel)
        {
            mainLayoutViewModel.ThrowIfNullArgument(nameof(mainLayoutViewModel), string.Empty);
            preferencesViewModel.ThrowIfNullArgument(nameof(preferencesViewModel), string.Empty);

            MainLayoutViewModel = mainLayoutViewModel;
            PreferencesViewModel = preferencesViewModel;
            // Must come after MainLayoutViewModel is assigned, since InitializeCanvasCommands
            // reads ClientDataModel through it.
            InitializeCanvasCommands();

        }
       
        #region Properties

        public IMainLayoutViewModel MainLayoutViewModel { get; private set; }

        public PreferencesViewModel PreferencesViewModel { get; private set; }

        /// <summary>
        /// Read again on every access, so each command acts on whichever simulation is selected
        /// when it runs.
        /// </summary>
        public ISimulationViewModel ActiveSimulationViewModel
        {
            get { return MainLayoutViewModel.SelectedSimViewModel; }
        }

        public IClientDataModel ClientDataModel
        {
            get { return MainLayoutViewModel.ClientDataModel; }
        }
        #endregion

        #region Initializations

        private void InitializeCanvasCommands()
        {
            ZoomInCommand = new DelegateCommand(ZoomIn);
            ZoomOutCommand = new DelegateCommand(ZoomOut);
            FitToPageCommand = new DelegateCommand(ExecuteFitToPage);
            ZoomResetCommand = new DelegateCommand(ZoomReset);
            SetPanCommand = new DelegateCommand(ExecutePanCommand);
            ResetCanvasPanCommand = new DelegateCommand(ExecutePanResetCommand);
            AvoidObstaclesCommand = new DelegateCommand(ApplyObstacles);
            // Only later changes are picked up; the current value of the data model's flag is not
            // copied at subscription time.
            ClientDataModel.PropertyChanged += DataModelPropertyChanged;
        }

       

        #endregion

        #region User Action

        private void ApplyObstacles(object obj)
        {
            // Sends the current AvoidObstacles value as a lowercase invariant string, e.g. true
            // becomes "true", under the key "AvoidObstacles".
            var pref = new Dictionary<string, string> { { "AvoidObstacles", ClientDataModel.ActiveSimulation.MainFlowsheet.AvoidObstacles.ToString(CultureInfo.InvariantCulture).ToLowerInvariant() } };
            ClientDataModel.ActiveSimulation.MainFlowsheet.UpdatePreference(pref);
        }

        private void DataModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any other property name is ignored.
            if (e.PropertyName == "IsTogglePanEnabled")
                IsTogglePanEnabled = ClientDataModel.IsTogglePanEnabled;
        }
        #endregion

        #region Public Methods
        public void ZoomIn(object parameter)
        {
            // With a selected simulation, the zoom-and-pan plugin of its selected flowsheet runs
            // its own command with a null parameter; the ribbon parameter is not passed on.
            if (ActiveSimulationViewModel != null)
                ActiveSimulationViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().ZoomInCommand.Execute(null);
        }

        public void ZoomOut(object parameter)
        {
            if (ActiveSimulationViewModel != null)
                ActiveSimulationViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().ZoomOutCommand.Execute(null);
        }

        public void ExecuteFitToPage(Object o)
        {
            // The null-conditional call makes this a no-op when no simulation is selected, like
            // the other canvas commands.
            ActiveSimulationViewModel?.CanvasFitToPage();
        }

        public void ZoomReset(object parameter)
        {
            if (ActiveSimulationViewModel != null)
                ActiveSimulationViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().ZoomResetCommand.Execute(null);
        }
        public void ExecutePanCommand(object parameter)
        {
            // Switching pan mode on or off is left to the simulation view model; this view model's
            // flag follows only through the data model notification.
            if (ActiveSimulationViewModel != null)
              ActiveSimulationViewModel.TogglePanning();
        }

        private void ExecutePanResetCommand(object obj)
        {
            if (ActiveSimulationViewModel != null)
                ActiveSimulationViewModel.ResetTogglePanning();
        }

        public bool IsTogglePanEnabled
        {
            get { return isTogglePanEnabled; }
            set
            {
                // Returning on an unchanged value keeps redundant PropertyChanged events from
                // reaching bindings.
                if (isTogglePanEnabled == value) return;
                isTogglePanEnabled = value;
                OnPropertyChanged("IsTogglePanEnabled");
            }
        }
        #endregion
    }
}
