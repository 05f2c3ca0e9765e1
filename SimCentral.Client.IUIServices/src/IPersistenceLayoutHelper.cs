using System.Collections.Generic;
using System.Windows;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices.UILayout;
using System.Xml.Linq;

namespace SimCentral.Client.IUIServices
{
    public interface IPersistenceLayoutHelper
    {
        IPersistenceLayout LayoutContext { get; set; }
        string DefaultSplitPanePrefix { get; }
        string DefaultPanePrefix { get; }

        /// <summary>
        /// This method will load layout from layout file,
        /// then associate with IPersistenceLayout instance
        /// </summary>
        /// <param name="layoutPath">Full path to the layout file</param>
        void SettingLayout(string layoutPath);
        /// <summary>
        /// Updating layout file if needed
        /// </summary>
        /// <param name="layoutPath">Full path to the layout file</param>
        void UpdateLayoutSettings(string layoutPath);
        /// <summary>
        /// Save last active pane location to IPersistenceLayout
        /// </summary>
        /// <param name="containerPane">The DependecyObject will be the ContentPane instance or FloatingWindow window</param>
        /// <param name="paneName">Pane Name</param>
        /// <param name="paneLocation">Pane current location</param>
        void SaveLastActivePaneLocation(DependencyObject containerPane, string paneName, PaneLocation? paneLocation);

        /// <summary>
        /// Get list of panes which has panePrefix name from layout file
        /// </summary>
        /// <param name="document">layout file</param>
        /// <param name="panePrefix">pane prefix name</param>
        /// <returns></returns>
        List<string> GetAvailablePanes(XContainer document, string panePrefix);
    }
}
