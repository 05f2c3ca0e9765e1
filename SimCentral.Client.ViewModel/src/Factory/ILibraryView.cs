/*
 * Lets view models drive a library tab's header, content, selection, visibility and focus without
 * a reference to the concrete control, and lets them handle items dragged onto it through the
 * three drag events.
 */
namespace SimCentral.Client.ViewModel.Factory
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// private interface for ILibraryView
    /// </summary>
    public interface ILibraryView
    {
        bool IsSelected { get; set; }

        object Header { get; set; }

        bool AllowDrop { get; set; }

        object DataContext { get; set; }

        object Content { get; set; }

        Visibility Visibility { get; set; }

        event DragEventHandler DragEnter;

        event DragEventHandler DragOver;

        event DragEventHandler Drop;

        void ShowPropertiesView();

        void Focus();
    }
}
