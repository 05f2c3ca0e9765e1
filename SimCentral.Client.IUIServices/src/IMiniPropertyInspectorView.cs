using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace SimCentral.Client.IUIServices
{
    public interface IMiniPropertyInspectorView
    {
        event EventHandler Opened;

        event EventHandler Closed;

        event MouseEventHandler MouseEnter;

        /// <summary>
        /// The popup placement settings are relative to PlacementTarget.
        /// </summary>
        PlacementMode Placement { get; set; }

        UIElement PlacementTarget { get; set; }

        Popup RootPopup { get;}

        Visibility CloseButtonVisibility { get; set; }

        bool IsOpen { get; set; }

        bool IsMouseOver { get; }

        double ActualWidth { get; }

        double ActualHeight { get; }

        /// <summary>
        /// Determines withere the root window is initialized.
        /// </summary>
        /// <returns></returns>
        bool IsRootWindowInitialized();

        /// <summary>
        /// Clean up.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// Set the DataContext.
        /// </summary>
        /// <param name="model">Data context.</param>
        /// <returns></returns>
        bool InitializeDataContext(object model);
    }
}
