using Infragistics.Windows.DockManager;

namespace SimCentral.Client.IUIServices
{
    public interface IMainLayoutView
    {
        /// <summary>
        /// Main XamDockManager exposed that lays out all panes within SimCentral.
        /// Used by layout managers for creaing panes.
        /// </summary>
        XamDockManager MainDockManager { get; }

        /// <summary>
        /// Model editor layout view
        /// </summary>
        IModelEditorLayoutView ModelEditorView { get; }

        /// <summary>
        /// Default Left Content Pane
        /// </summary>        
        ContentPane ShowHideLibraryView { get; }

        /// <summary>
        /// Default Bottom Content Pane
        /// </summary>        
        ContentPane SimulationManager { get; }

        /// <summary>
        /// Default Bottom Content Pane
        /// </summary>        
        ContentPane KeywordView { get; }

        /// <summary>
        /// Default Left Top Content Pane
        /// </summary>        
        ContentPane ModelLibrary { get; }

        /// <summary>
        /// Default Bottom Right Content Pane
        /// </summary>        
        ContentPane SimManagerFilterView { get; }

        /// <summary>
        /// Default Floating Help Pane
        /// </summary>
        ContentPane HelpView { get; }

        /// <summary>
        /// Pane that holds the library properties.
        /// </summary>
        ContentPane LibraryPropertiesView { get; }
    }
}
