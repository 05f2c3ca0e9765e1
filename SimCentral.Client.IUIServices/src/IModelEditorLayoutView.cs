using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// A content pane and a split pane that host a model editor view. Several layouts create their
    /// own instances.
    /// </summary>
    public interface IModelEditorLayoutView : IPaneLayoutView
    {
        /// <summary>
        /// Exposing the model editor user control.
        /// </summary>
        IModelEditorView ModelEditorView { get; }
        /// <summary>
        /// Exposing the visibility property which is part of the content pane.
        /// <remarks>
        /// There are numerous panes created using this view in different layout.
        /// Visibility has been exposed to enable setting visibility when the pane is inactive.
        /// </remarks>
        /// </summary>
        Visibility Visibility { get; set; }
    }
}
