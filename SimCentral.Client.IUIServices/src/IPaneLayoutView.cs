using Infragistics.Windows.DockManager;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// This interface is a marker interface for panes layout.
    /// This is required when attaching the view into the dockmanager panes.
    /// </summary>
    public interface IPaneLayoutView
    {
        /// <summary>
        /// Represents the content pane that needs to be attached inside the dock manager.
        /// </summary>
        ContentPane ContentPaneView { get; }
        /// <summary>
        /// Represents the splitpane that needs to attached within the dock manager
        /// </summary>
        SplitPane SplitPaneView { get; }
    }
}
