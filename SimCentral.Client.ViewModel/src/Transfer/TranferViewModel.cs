/*
 * Builds the list of library and simulation files from a previous data folder and imports the ones
 * the user marks. Populate scans the folder once and wraps each file in a row view model. The
 * Libraries and Simulations getters call Populate lazily on first access, and TransferCommand runs
 * Transfer over the marked rows.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.ViewModel.Transfer
{
    /// <summary>
    /// With NonShared, each importer gets its own instance, so each instance scans the folder
    /// separately.
    /// </summary>
    [Export(typeof(TranferViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SimCentral.Client.Utilities.SimCentralStartServerAtStartupSetting]
    public class TranferViewModel : NotificationObject
    {
        private readonly IClientDataModel clientDataModel;
        internal ObservableCollection<PreviousLibraryViewModel> libraries;
        internal ObservableCollection<PreviousSimulationViewModel> simulations;

        [ImportingConstructor]
        public TranferViewModel(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
            TransferCommand = new DelegateCommand(Transfer);
        }

        private void Transfer(object obj)
        {
            // Libraries are imported before simulations; if any Import throws, the exception
            // propagates and the remaining rows are not processed.
            foreach (var library in libraries.Where(a => a.ToImport))
            {
                library.Import();
            }
            foreach (var simulation in simulations.Where(a => a.ToImport))
            {
                simulation.Import();
            }
        }

        public void Populate(string basePath = null)
        {
            // Without a base path, a folder under the machine's ProgramData location is used;
            // passing a path lets callers scan somewhere else.
            if (basePath == null)
                basePath = Environment.ExpandEnvironmentVariables("%ProgramData%\\ZaldeLin");

            // A missing Sims or Libs folder gives an empty collection rather than an error, and
            // only top-level files with the matching extension are listed.
            var simPath = Path.GetFullPath(Path.Combine(basePath, "Sims"));
            if (Directory.Exists(simPath))
            {
                simulations = new ObservableCollection<PreviousSimulationViewModel>(Directory.GetFiles(simPath, "*.simx").Select(file => new PreviousSimulationViewModel(file, clientDataModel)));
            }
            else
            {
                simulations = new ObservableCollection<PreviousSimulationViewModel>();
            }
            var libPath = Path.GetFullPath(Path.Combine(basePath, "Libs"));
            if (Directory.Exists(libPath))
            {
                libraries = new ObservableCollection<PreviousLibraryViewModel>(Directory.GetFiles(libPath, "*.libx").Select(file => new PreviousLibraryViewModel(file, clientDataModel)));
            }
            else
            {
                libraries = new ObservableCollection<PreviousLibraryViewModel>();
            }
        }

        public ICommand TransferCommand { get; private set; }

        public ObservableCollection<PreviousLibraryViewModel> Libraries
        {
            get
            {
                // Populate fills both collections, so the first read of either getter also fills
                // the other.
                if (libraries == null)
                {
                    Populate();
                }
                return libraries;
            }
        }
        
        public ObservableCollection<PreviousSimulationViewModel> Simulations
        {
            get
            {
                if (simulations == null)
                {
                    Populate();
                }
                return simulations;
            }
        }
    }
}
