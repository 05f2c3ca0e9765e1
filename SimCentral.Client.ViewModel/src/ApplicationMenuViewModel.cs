/*
 * Backs the simulation list in the application menu: it mirrors the grid's row selection into a
 * private set, and each command acts on that set through the client data access layer.
 * Constructing it builds the commands and then asks the data access layer to list simulations, so
 * Simulations is filled from the shared client data model. Renames are sent to the server with a
 * fresh key and kept in a pending table until an error for that key comes back. Export runs
 * asynchronously and routes its messages back through the dispatcher.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimCentral.Client.IUIServices.Helpers;

namespace SimCentral.Client.ViewModel
{
    public class ApplicationMenuViewModel : IxvotoViewModelBase
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// Lazy, so the supplied factory is only called on first use, which is when an export needs
        /// to show a message.
        /// </summary>
        private readonly Lazy<IDispatcherInvoke> dispatcherInvoke;

        private bool isMenuBar;
        /// <summary>
        /// The current grid selection, replaced wholesale by SelectedRows and read by every command
        /// and can-execute check.
        /// </summary>
        private readonly HashSet<ISimulation> selectedSimulations = new HashSet<ISimulation>();
        /// <summary>
        /// Pending renames keyed by a new GUID string sent with each rename request, holding the
        /// simulation and the name to restore if the server reports an error for that key.
        /// </summary>
        private readonly Dictionary<string, (ISimulation simulation, string oldName)> renamedSimulations =
            new Dictionary<string, (ISimulation simulation, string oldName)>();

        public ApplicationMenuViewModel(IClientDataModel clientDataModel,
            IDisplayMessageService displayMessageService,
            Func<IDispatcherInvoke> dispatcherInvoke)
        {
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
            this.dispatcherInvoke = new Lazy<IDispatcherInvoke>(dispatcherInvoke);

            RegisterSimulationCommands();
            // Runs after the commands exist, so bindings find them ready while the simulation list
            // is being requested.
            clientDataModel.ClientDataAccess.ListSims();
        }

        private void RegisterSimulationCommands()
        {
            SelectedRowCommand = new DelegateCommand(SelectedRows, CanSelectedRowExecute);
            SimOpenCommand = new DelegateCommand(SimOpen, CanSimOpenExecute);
            SimEditInfoCommand = new DelegateCommand(EditSimulationInformation, _ => CanSimEditInfoExecute());
            SimCopyCommand = new DelegateCommand(SimCopy, CanSimCopyExecute);
            SimDeleteCommand = new DelegateCommand(DeleteSimulations, CanSimDeleteExecute);
            SimDeleteKeyCommand = new DelegateCommand(SimDeleteKey);
            SimExportCommand = new DelegateCommand(SimExport, _ => CanSimExportExecute());
            SimRenameCommand = new DelegateCommand(_ => { }, _ => CanSimRenameExecute());
        }

        #region Bindable Interface

        public bool IsMainMenuBar
        {
            get
            {
                return isMenuBar;
            }
            set
            {
                SetProperty(ref isMenuBar, value);
            }
        }

        public ObservableCollection<ISimulation> Simulations
        {
            get
            {
                return clientDataModel.AllSims;
            }
        }

        /// <summary>
        /// Single-selection commands require exactly one entry, so for them this is the one
        /// selected simulation.
        /// </summary>
        public ISimulation SelectedSimulation
        {
            get
            {
                return selectedSimulations.FirstOrDefault();
            }
        }

        public string SelectedSimulationName
        {
            get
            {
                return selectedSimulations.Count > 0 ? selectedSimulations.First().Name : null;
            }
        }


        #region Commands
        public DelegateCommand SelectedRowCommand { get; private set; }
        public DelegateCommand SimOpenCommand { get; private set; }
        public DelegateCommand SimEditInfoCommand { get; private set; }
        public DelegateCommand SimCopyCommand { get; private set; }
        public DelegateCommand SimDeleteCommand { get; private set; }
        public DelegateCommand SimDeleteKeyCommand { get; private set; }
        public DelegateCommand SimExportCommand { get; private set; }
        public DelegateCommand SimRenameCommand { get; private set; }

        #endregion

        #region Commands Delegates

        /// <summary>
        /// An empty list leaves the previous selection in place; a non-empty list replaces it
        /// entirely.
        /// </summary>
        public void SelectedRows(object parameter)
        {
            IList selectedSimulationList = parameter as IList;
            if (selectedSimulationList.Count > 0 && CanSelectedRowExecute(null))
            {
                selectedSimulations.Clear();
                foreach (ISimulation item in selectedSimulationList)
                {
                    selectedSimulations.Add(item);
                }
            }
        }

        public void SimOpen()
        {
            // Skips simulations already open by name, then always shows the view panes and mode,
            // even if nothing new was opened.
            foreach (var simulation in selectedSimulations.Where(s => !IsSimOpen(s.Name)))
            {
                clientDataModel.ClientDataAccess.OpenSim(simulation.Name);
            }

            clientDataModel.IsTogglePanEnabled = false;
            clientDataModel.Preferences.VisibleViewPanes(true);
            clientDataModel.ModeVisible = true;
        }

        /// <summary>
        /// Every exception is caught and reported here, because an async void method has no caller
        /// that could observe it.
        /// </summary>
        public async void SimExport(object parameter)
        {
            try
            {
                var fileName = ApplicationUtilities.GetSimFileName(FileDialogMode.Export, SelectedSimulationName);
                if (!string.IsNullOrEmpty(fileName))
                {
                    // ConfigureAwait(false) lets the rest run off the UI thread, which is why the
                    // error box below goes through the dispatcher.
                    var error = await clientDataModel.ClientDataAccess.ExportSim(SelectedSimulation, fileName).ConfigureAwait(false);

                    if (error == ExportError.ExportFailedLargeSimulation)
                    {
                        await dispatcherInvoke.Value.ExecuteAsync(() =>
                        {
                            displayMessageService.DisplayMessage(StringResources.ExportLargeSimulationFailedErrorMessage,
                                StringResources.ExportFileFailureCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                        }).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                await ClientExceptionManagerHelper.NotifyExportException(dispatcherInvoke.Value, displayMessageService, ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The column header text picks the field to update; edits in any other column, or from an
        /// editor that is not a TextBox, change nothing.
        /// </summary>
        public void EditSimulationInformation(object parameter)
        {
            DataGridCellEditEndingEventArgs eventArgs = parameter as DataGridCellEditEndingEventArgs;
            string column = eventArgs.Column.Header.ToString();

            ISimulation simObject = SelectedSimulation;

            // The name and description are read before the edit is applied, so they can be
            // compared against or restored.
            string previousName = simObject.Name;
            string previousDescription = simObject.Description;

            if (eventArgs.EditingElement is not TextBox editingElement)
            {
                return;
            }

            switch (column)
            {
                case "Name":
                    // Only the name is trimmed, so an entry of "  Beta " is sent as "Beta"; the
                    // description is kept as typed.
                    string name = editingElement.Text.Trim();
                    RenameSimulation(name, previousName);
                    break;
                case "Description":
                    string description = editingElement.Text;
                    SetSimulationDescription(description, previousDescription);
                    break;
            }
        }

        private void SetSimulationDescription(string newDescription, string oldDescription)
        {
            if (!ValidateDescription(newDescription, oldDescription))
            {
                return;
            }
            SelectedSimulation.UpdateValueOnServer("Description", newDescription);
        }

        /// <summary>
        /// A null old description counts as empty, so clearing a description that was never set is
        /// not sent to the server; the comparison is ordinal, so a case-only change counts as a
        /// change.
        /// </summary>
        private static bool ValidateDescription(string newDescription, string oldDescription)
        {
            oldDescription ??= string.Empty;
            var descriptionHasChanged = !newDescription.Equals(oldDescription, StringComparison.Ordinal);

            return descriptionHasChanged;
        }

        private void RenameSimulation(string newName, string oldName)
        {
            if (NameCanBeChanged(newName, oldName))
            {
                // The key lets the error handler find which rename a later server message refers
                // to.
                string key = Guid.NewGuid().ToString();
                renamedSimulations[key] = (SelectedSimulation, oldName);

                // Subscribes once while renames are pending; the handler removes itself when none
                // remain.
                clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                clientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                var openSimulation = GetOpenSimulation(SelectedSimulation);

                clientDataModel.ClientDataAccess.RenameSim(openSimulation, newName, key);
            }
            else
            {
                // A name that cannot be changed is put back on the simulation object, so no rename
                // request is sent.
                SelectedSimulation.Name = oldName;
            }
        }

        /// <summary>
        /// Rolls the simulation back to its old name and shows the message on it; the handler
        /// unsubscribes itself once no renames are pending.
        /// </summary>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            if (renamedSimulations.TryGetValue(key, out var renamedSimulation) && !string.IsNullOrWhiteSpace(message))
            {
                renamedSimulation.simulation.Name = renamedSimulation.oldName;
                renamedSimulation.simulation.Error = message;

                renamedSimulations.Remove(key);
            }

            if (renamedSimulations.Count == 0)
            {
                clientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            }
        }

        private void SimCopy()
        {
            string simulationName = GetUnitCopySimulationName();
            var openSimulation = GetOpenSimulation(SelectedSimulation);

            clientDataModel.ClientDataAccess.CopySim(openSimulation, simulationName);
        }

        /// <summary>
        /// Appends a number until the name is unused; for example, if "Alpha - Copy" and "Alpha -
        /// Copy1" exist, the result is "Alpha - Copy2", because the count is incremented before
        /// use.
        /// </summary>
        private string GetUnitCopySimulationName()
        {
            var baseName = SelectedSimulationName + " - Copy";
            var name = baseName;
            var count = 0;
            while (Simulations.FirstOrDefault(s => s.Name == name) != null)
            {
                name = baseName + ++count;
            }
            return name;
        }

        private void SimDeleteKey(object parameter)
        {
            AssertUtilities.IsNotNull(parameter);
            var eventArgs = parameter as KeyEventArgs;
            AssertUtilities.IsNotNull(eventArgs);
            // Delete pressed inside a TextBox is left to the text editor, so deleting characters
            // in a cell does not delete simulations.
            if (eventArgs.Key == Key.Delete && !(eventArgs.OriginalSource is TextBox))
            {
                DeleteSimulations();
            }
        }

        private void DeleteSimulations()
        {
            // The pane service is looked up before asking the user, then used to clear each
            // simulation's panes before its delete request is sent.
            var service = DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>(DependencyContainer.ServiceProvider.Instance);
            if (UserConfirmsDeleteAllSelectedSimulations())
            {
                foreach (var simulation in selectedSimulations)
                {
                    ClearSimulationPanes(service, simulation);
                    var openSimulation = GetOpenSimulation(simulation);

                    clientDataModel.ClientDataAccess.DeleteSim(openSimulation);
                }
            }
        }

        /// <summary>
        /// Matches by exact ordinal name against the open simulations, so copy, rename and delete
        /// act on the open instance when there is one, and on the listed object otherwise.
        /// </summary>
        private ISimulation GetOpenSimulation(ISimulation simulation)
        {
            var openSim = clientDataModel.OpenSims.FirstOrDefault(item => item.Name.Equals(simulation.Name, StringComparison.Ordinal));
            return openSim ?? simulation;
        }

        public static void ClearSimulationPanes(ISharedPaneManagerServices sharedPaneManagerServices, ISimulation simulation)
        {
            if (simulation != null)
            {
                sharedPaneManagerServices.ClearWindowPanesOnDelete(simulation);
            }
        }

        private bool UserConfirmsDeleteAllSelectedSimulations()
        {
            // With several selected the prompt shows the count; with one it shows that
            // simulation's name.
            var msg = selectedSimulations.Count > 1
                ? StringUtilities.FormatWith("Are you sure you want to permanently delete these {0} simulations?", selectedSimulations.Count)
                : StringUtilities.FormatWith("Are you sure you want to permanently delete the {0} simulation?", SelectedSimulationName);

            var result = displayMessageService.DisplayMessage(msg, "Delete Simulation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }
        #endregion

        #region Can execute delegates

        private bool IsSimOpen(string simName)
        {
            return clientDataModel.OpenSims.Any(sim => sim.Name == simName);
        }

        private bool CanSimEditInfoExecute()
        {
            return selectedSimulations.Count == 1;
        }

        private bool CanSimCopyExecute()
        {
            return selectedSimulations.Count == 1;
        }

        private bool CanSimExportExecute()
        {
            return selectedSimulations.Count == 1;
        }

        private bool CanSimDeleteExecute()
        {
            return selectedSimulations.Count > 0;
        }

        /// <summary>
        /// Disabled as soon as any selected simulation is already open, even though SimOpen itself
        /// would skip the open ones.
        /// </summary>
        private bool CanSimOpenExecute()
        {
            return selectedSimulations.Count > 0 && !selectedSimulations.Any(s => IsSimOpen(s.Name));
        }

        private bool CanSimRenameExecute()
        {
            return selectedSimulations.Count == 1;
        }

        private static bool CanSelectedRowExecute(object parameter)
        {
            return true;
        }

        #endregion

        #endregion
    }
}
