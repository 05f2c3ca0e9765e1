using System.Windows;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Marker interface for LibraryManagerView user control.
    /// </summary>
    public interface ILibraryManagerView
    {
        /// <summary>
        /// Exposing Visibility lets callers show or hide the library manager view without using the
        /// control type.
        /// </summary>
        Visibility Visibility { get; set; }
    }
}
