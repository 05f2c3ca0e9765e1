using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

using Ixvoto.Utilities.DependencyContainer;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Utilities;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// The SimulationHelper Presentation Layer Utility
    /// </summary>
    public static class SimulationHelper
    {
        #region Import Simulation

        /// <summary>
        /// Imports the selected simulation.
        /// </summary>
        /// <param name="clientDataModel">the clientDataModel</param>
        /// <param name="importedFileName">Name of the imported file.</param>
        /// <returns> imported simulation</returns>
        public static Task<ISimulation> ImportSelectedSimulation(IClientDataModel clientDataModel, string importedFileName)
        {
            // Import is only possible for SIMX and XML files
            if (!string.IsNullOrEmpty(importedFileName))
            {
                const StringComparison comparerType = StringComparison.OrdinalIgnoreCase;
                if (importedFileName.EndsWith(".simx", comparerType) || importedFileName.EndsWith(".xml", comparerType))
                {
                    string newName = Path.GetFileNameWithoutExtension(importedFileName).Trim();
                    Task<ISimulation> importTask = SimulationUtilities.ImportSimulation(clientDataModel, newName, importedFileName);

                    var pendingTaskManager = ServiceProvider.GetService<IPendingTaskManager>(ServiceProvider.Instance);
                    if (pendingTaskManager != null)
                    {
                        pendingTaskManager.AppendPendingTask(string.Format(CultureInfo.InvariantCulture, "Importing {0}", newName), importTask, false);
                    }

                    importTask.ContinueWith(
                        (task) =>
                        {
                            // observing the exception so that the GC does not crash the process
                            if (task.IsFaulted && task.Exception != null && task.Exception.InnerException is IOException)
                            {
                                var message = string.Format(CultureInfo.InvariantCulture, "Import failed due to '{0}'", task.Exception.InnerException.Message);
                                var displayMessageService = ServiceProvider.GetService<IDisplayMessageService>(ServiceProvider.Instance);
                                displayMessageService.DisplayMessage(message, string.Empty, MessageBoxButton.OK);
                            }
                        },
                        TaskScheduler.Current);

                    return importTask;
                }

                // if the file is not of extension SIMX or XML the file is opened with its associated application
                Process.Start(importedFileName);
            }

            return null;
        }

        /// <summary>
        /// Imports the simulation.
        /// </summary>
        /// <param name="clientDataModel">the clientDataModel</param>
        public static void ImportSimulation(IClientDataModel clientDataModel)
        {
            string fileName = ApplicationUtilities.GetSimFileName(1, string.Empty);
            ImportSelectedSimulation(clientDataModel, fileName);
        }

        #endregion Import Simulation
    }
}
