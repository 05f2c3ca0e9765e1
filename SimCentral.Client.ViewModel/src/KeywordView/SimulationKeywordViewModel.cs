/*
 * Shows the selected simulation's name and description and lets the user rename it. Initialize
 * makes the simulation the data model's active simulation, sets the keyword type from its EOType
 * and listens for its property changes. A rename trims the new name, sends it through
 * SimObjectRename and listens for the next data-access error. An error whose key is tracked in
 * RenamedSimObjects puts back the name stored for that key. CleanUp detaches both handlers and
 * drops the command, which Initialize creates again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class SimulationKeywordViewModel : KeywordViewModelBase
    {
        private ISimulation currentSimulation;
        /// <summary>
        /// A new GUID string is created on each Initialize and exposed as UniqueIdForName. It is
        /// null after CleanUp.
        /// </summary>
        private string uniqueIdForName;
        private readonly IClientDataModel clientDataModel;

        public ICommand RenameCommand { get; private set; }
        public ISimulation Simulation => currentSimulation;
        /// <summary>
        /// Name of the currently selected simulation
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Description of the currently selected simulation
        /// </summary>
        public string Description
        {
            // Empty when no simulation is loaded; otherwise the value is read live from the
            // simulation.
            get => currentSimulation == null ? string.Empty : currentSimulation.Description;
            // The value is sent to the server rather than stored locally, and nothing happens when
            // no simulation is loaded.
            set => currentSimulation?.UpdateValueOnServer(nameof(Simulation.Description), value);

        }

        public string UniqueIdForName => uniqueIdForName;

        //Constructor
        public SimulationKeywordViewModel(IClientDataModel clientDataModel)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            RenameCommand = new DelegateCommand<string>(Rename, _ => true);

            this.clientDataModel = clientDataModel;
        }

        protected internal override IReadOnlyCollection<IPreferenceProcessor> GetCollection()
        {
            return null;
        }

        /// <summary>  
        /// Populates all resources.  
        /// </summary>  
        protected internal override void Initialize(object parameter)
        {
            currentSimulation = parameter as ISimulation;
            if (currentSimulation != null)
            {
                uniqueIdForName = Guid.NewGuid().ToString();

                clientDataModel.ActiveSimulation = currentSimulation;
                Name = currentSimulation.Name;
             
                Simulation.PropertyChanged += SimulationPropertyChanged;

                clientDataModel.KeywordType = currentSimulation.EOType;
            }
            // CleanUp sets the command to null, so it is rebuilt here when the view model is
            // reused.
            if (RenameCommand == null)
            {
                RenameCommand = new DelegateCommand<string>(Rename, _ => true);
            }
        }

        private void Rename(string parameter)
        {
            // Surrounding spaces are removed before the name is checked, so "  Sim1 " is checked
            // and sent as "Sim1".
            var trimmedValue = parameter.Trim();
            if (currentSimulation != null)
            {
                if (NameCanBeChanged(trimmedValue, currentSimulation.Name))
                {
                    clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                    // Removing the handler before adding it keeps a single subscription when
                    // Rename runs several times before an error arrives.
                    clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                    SimObjectRename(trimmedValue, currentSimulation, "Rename");
                }
                else
                {
                    // A rejected name raises Name on the simulation. SimulationPropertyChanged
                    // then copies the unchanged name back, so the edited text reverts.
                    currentSimulation.OnPropertyChanged(nameof(currentSimulation.Name));
                }
            }
        }

        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // The handler removes itself on the first error, whether or not that error belongs to
            // a tracked rename.
            clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            if (RenamedSimObjects.ContainsKey(key) && !string.IsNullOrWhiteSpace(message))
            {
                // Error is set only while Name is restored and raised, and is then cleared. The
                // tracked entry is removed, so a later error with the same key is ignored.
                Error = message;
                Name = RenamedSimObjects[key];
                OnPropertyChanged(nameof(Name));
                Error = null;

                RenamedSimObjects.Remove(key);
            }
        }

        private void SimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ISimulation simObject &&
                e.PropertyName.Equals(nameof(Name), StringComparison.Ordinal))
            {
                Name = simObject.Name;
            }

            // Every simulation change, Name included, is forwarded as this view model's own
            // change.
            OnPropertyChanged(e);
           
        }


        public override void CleanUp()
        {
            // Runs only while a simulation is loaded, so a second call does nothing.
            if (currentSimulation != null)
            {
                RenameCommand = null;
                uniqueIdForName = null;
                Name = string.Empty;
                currentSimulation.PropertyChanged -= SimulationPropertyChanged;
                clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                currentSimulation = null;
                base.CleanUp();
            }

        }
    }
}
