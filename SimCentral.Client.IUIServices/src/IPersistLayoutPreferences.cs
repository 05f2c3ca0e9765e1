namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Provides methods to manage the application layout and their persistence.
    /// </summary>
    public interface IPersistLayoutPreferences
    {
        /// <summary>
        /// Persist the dock manager layout settings.
        /// </summary>
        void PersistDockManagerLayoutSettings();

        /// <summary>
        /// Updates the layout when the application is being loaded.
        /// </summary>
        void UpdateLayoutOnStartup();

        /// <summary>
        /// Creates and saves preferences.
        /// </summary>
        /// <param name="layoutFilePath">The abstract file path of the layout file.</param>
        void CreateAndSavePreferences(string layoutFilePath);

        /// <summary>
        /// Hides all panes during the application exit.
        /// </summary>
        void HidePanesOnExitApplication();
    }
}
