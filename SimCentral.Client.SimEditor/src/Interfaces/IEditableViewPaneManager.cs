namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Interface for Editable View Pane Manager.
    /// </summary>
    public interface IEditableViewPaneManager
    {
        /// <summary>
        /// Open pane it is already docked into the main window or already exist in window store
        /// else launch it as a window and add to other open window collection.
        /// Bring focus to this window.
        /// </summary>
        /// <param name="isViewOnly">True if the pane should be opened as view only.</param>
        void OpenPane(bool isViewOnly);
    }
}
