using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.ExcelAddIn.Presenter;
using SimCentral.ExcelAddIn.SharedData.DataModel;

namespace SimCentral.ExcelAddIn.ViewModel
{
    /// <summary>
    /// The "Set Default Simulation" dialog: the repository's simulations, the workbook's default
    /// one selected; Open makes the selected one the workbook's default simulation.
    /// </summary>
    public class SimulationsViewModel : IxvotoViewModelBase
    {
        private readonly ReportPresenter reportPresenter;
        private readonly string workbookName;
        private SimulationMetadata selectedSimulation;

        public SimulationsViewModel(ReportPresenter reportPresenter)
        {
            this.reportPresenter = reportPresenter;
            workbookName = reportPresenter.ActiveWorkbookName;
            OpenCommand = new DelegateCommand(Open, () => SelectedSimulation != null);
            CancelCommand = new DelegateCommand(() => CancelClicked?.Invoke(this, EventArgs.Empty), () => true);
        }

        public event EventHandler OpenClicked;

        public event EventHandler CancelClicked;

        public ObservableCollection<SimulationMetadata> Simulations { get; } = new ObservableCollection<SimulationMetadata>();

        public SimulationMetadata SelectedSimulation
        {
            get { return selectedSimulation; }
            set { selectedSimulation = value; OnPropertyChanged(nameof(SelectedSimulation)); }
        }

        public ICommand OpenCommand { get; }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Reads the simulations from the server (a CommunicationException when it can't be
        /// reached) and selects the workbook's default one.
        /// </summary>
        public void LoadSimulations()
        {
            var simulations = reportPresenter.GetSimulations();
            Simulations.Clear();
            foreach (var simulation in simulations)
            {
                Simulations.Add(simulation);
            }

            var uniqueIdentifier = reportPresenter.DataContext.WorkbookManager.GetUniqueIdentifier(workbookName);
            SelectedSimulation = Simulations.FirstOrDefault(s => s.UniqueIdentifier == uniqueIdentifier);
        }

        public bool IsDataContextHasUserSelectedSimulation()
        {
            return !string.IsNullOrEmpty(reportPresenter.DataContext.WorkbookManager.GetDefaultSimulationName(workbookName));
        }

        private void Open()
        {
            var workbookManager = reportPresenter.DataContext.WorkbookManager;
            workbookManager.SetDefaultSimulationName(workbookName, SelectedSimulation.Name);
            workbookManager.SetUniqueIdentifier(workbookName, SelectedSimulation.UniqueIdentifier);
            workbookManager.OnSimulationChanged(workbookName);
            OpenClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
