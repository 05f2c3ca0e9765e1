using Infragistics.Windows.DockManager;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// This interface provides access to the pre-defined panes in view.
    /// </summary>
    public interface IPaneManagerServices
    {
        /// <summary>
        /// The predefined help pane.
        /// </summary>
        ContentPane HelpViewPane { get; set; }

        /// <summary>
        /// The predefined library properties pane.
        /// </summary>
        ContentPane LibraryPropertiesPane { get; set; }
    }
}
