using System.Collections.Generic;
using System.Windows;
using Infragistics.Windows.DockManager;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// The shell's panes in its dock manager: the panes of objects, shown by their pane managers
    /// (<see cref="IBasePane"/>, by pane type), and the simple panes, shown by name.
    /// </summary>
    public interface ISharedPaneManagerServices
    {
        XamDockManager GetMainViewDocManager();

        IBasePane GetPane(string paneType);

        /// <summary>
        /// Shows the pane of the given type for the object, activating it when it is open.
        /// </summary>
        void ShowPane(string paneType, ISimObject selectedSimObject, bool switchViewFlag = false, IDictionary<string, string> extendedData = null);

        /// <summary>
        /// Shows the simple pane of that name; returns its view model.
        /// </summary>
        ISimplePaneViewModel ShowPane(string name);

        void HidePane(string name);

        bool IsPaneVisible(string name);

        void HideAllImportedPanes();

        void InitializeFloatingPane(string paneType, DependencyObject containerPane);

        void SetNextPaneLayout(string paneType);

        void ClearPaneContentOnDeleteModel(ISimObject simObject, IBasePane pane);

        void ClearWindowPanesOnDelete(ISimulation sim);

        void RemovePanesForDeletedSimObject(string paneType, ISimObject simObject);

        void RemovePanesByName(string paneType, string name);

        void RemoveAllPanes(string paneType);

        void SaveDockManagerSettings(string layoutFilePath);

        void SettingLastActivatedLayout(string layoutFilePath);

        void UpdatePanesWhichDoesNotHaveRestoreLayoutInformation(string layoutFilePath);

        void UpdateContentPaneLocationInDocManager(ContentPane contentPane);
    }
}
