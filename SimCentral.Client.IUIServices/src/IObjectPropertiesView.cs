/*
 * Abstracts a placeable view that is opened and closed through IsOpen and positioned by Placement
 * and PlacementTarget. It reports its size, mouse-over state and open/close events, and takes a
 * data context, so callers drive it without the concrete control.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.IUIServices
{
    public interface IObjectPropertiesView
    {
        event EventHandler Opened;

        event EventHandler Closed;

        event MouseEventHandler MouseEnter;

        PlacementMode Placement { get; set; }

        UIElement PlacementTarget { get; set; }

        Visibility CloseButtonVisibility { get; set; }

        bool IsOpen { get; set; }

        bool IsMouseOver { get; }

        double ActualWidth { get; }

        double ActualHeight { get; }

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

        /// <summary>
        /// Holds an engineering type from the runtime wrapper alongside the data context.
        /// </summary>
        EngineeringType EngType { get; set; }
    }
}
