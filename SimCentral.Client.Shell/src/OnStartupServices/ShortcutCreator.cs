namespace SimCentral.Client.Shell.OnStartupServices
{
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using ViewModel.Utilities;
    using Utilities;

    /// <summary>
    /// This class manages the creation of shortcut for ZaldeLin applications (SimX, SimFlowsheet).
    /// Here is a sample from windows explorer running ZaldeLin applications.
    /// Libraries
    ///    | -------
    ///    .          |---- My Libraries [could be moved to match Microsoft Best Practices]
    ///    .          |    | --------
    ///    .          |    .             |----Examples -->C:\ProgramData\ZaldeLin-Bravonor\SimFlowsheet\9.0\Examples\My Library
    ///    .          |
    ///    .          |---- Public libraries ---->C:\ProgramData\ZaldeLin-Bravonor\SimFlowsheet\9.0\Examples\Libraries
    /// Favorites
    ///    | ------------------- ZaldeLin ----->C:\ProgramData\ZaldeLin-Bravonor\SimFlowsheet\9.0\Examples
    ///                          |
    ///                          |--- Saved Simulations ------> My Simulations[could be moved to match Microsoft Best Practices]
    ///                          |    |
    ///                          |   ./**** All the saved shortcut into thiss category will
    ///                          |   ./     falls into the >My simulations folder. Nested categories are used too.
    ///                          |   ./
    ///                          |
    ///                          |
    ///                          |--- Example simulations ---> ZaldeLin-Bravonor\SimFlowsheet\9.0\Examples
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [OnStartupService]
    public sealed class ShortcutCreator : IDisposable
    {
        [ImportingConstructor]
        public ShortcutCreator(IApplicationEnvironment shortcutHelper, IWindowsExplorerShortcut shortcut)
        {
            // The work runs in the background so folder and shortcut creation does not delay
            // startup; failures are only logged.
            Task.Run(() =>
            {
                try
                {
                    CreateShortcuts(shortcutHelper, shortcut);
                }
                catch (Exception ex)
                {
                    LogUtilities.LogError(ex, "Exception while executing shortcut creator");
                }
            });
        }

        /// <summary>
        /// Requested folders' locations are retrieved from Environment and creates all missing folders
        /// and then deploys shortcutlinks to known example folders.
        /// </summary>
        private static void CreateShortcuts(IApplicationEnvironment applicationEnvironment, IWindowsExplorerShortcut shortcut)
        {
            // Get all the locations where start up shortcuts need to be created from application environment.
            if (!Directory.Exists(applicationEnvironment.MyLibrariesFolder))
            {
                // Both folders are created first, because the folder shortcuts below are placed
                // inside them.
                Directory.CreateDirectory(applicationEnvironment.MyLibrariesFolder);
            }

            if (!Directory.Exists(applicationEnvironment.MySimulationsFolder))
            {
                Directory.CreateDirectory(applicationEnvironment.MySimulationsFolder);
            }

            // Without an install location, the example folder paths cannot be trusted, so no links
            // are made; the user folders are still created.
            if (!string.IsNullOrEmpty(applicationEnvironment.ZaldeLinInstallLocation))
            {
                // The example link in favorites folder
                shortcut.CreateFavoritesShortcut(applicationEnvironment.ExampleFolder);
                // Each user folder gets an "Examples" shortcut pointing to the matching installed
                // example folder.
                shortcut.CreateFolderShortcut(applicationEnvironment.MyLibrariesFolder, "Examples", applicationEnvironment.LibrariesExampleFolder);
                shortcut.CreateFolderShortcut(applicationEnvironment.MySimulationsFolder, "Examples", applicationEnvironment.SimulationsExampleFolder);
            }
            else
            {
                LogUtilities.LogWarning($"install location wasn't set, examples links will not be created");
            }
        }

        public void Dispose()
        {
        }
    }
}
