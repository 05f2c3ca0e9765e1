/*
 * Holds one pane's last placement: its name, floating position and size, dock location and
 * activation time. String forms of the same data are kept for writing to the layout file.
 */
using System;
using System.Windows;
using Infragistics.Windows.DockManager;

namespace SimCentral.Client.IUIServices
{
    public interface IPersistenceLayout
    {
        string LastPaneName { get; set; }
        Point LastFloatingLocation { get; set; }
        /// <summary>
        /// The default location and size are read-only here, unlike their Last counterparts.
        /// </summary>
        Point DefaultFloatingLocation { get; }
        Size LastFloatingSize { get; set; }
        PaneLocation? PaneWindowLocation { get; set; }
        DateTime? LastActivatedTime { get; set; }

        //Properties used to update *.layout file
        string Location { get; set; }
        string FloatingSize { get; set; }
        string LastFloatingWindowRect { get; set; }
        bool IsLastActiveWindowDocked { get; set; }
        Size DefaultFloatingSize { get; }
        bool IsFloatingWindow { get; }
        bool IsDynamicSizedPane { get; }

        /// <summary>
        /// Setting the Next Spacific pane layout
        /// </summary>
        void SetNextPaneLayout();
    }
}
