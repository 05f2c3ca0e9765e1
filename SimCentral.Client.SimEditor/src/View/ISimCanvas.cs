using Syncfusion.UI.Xaml.Diagram;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// Defines the main simulation flow diagram, which is built to be similar to the Infragistics counterpart.
    /// </summary>
    public interface ISimCanvas : IGraph, INotifyPropertyChanged
    {
        /// <summary>
        /// Export flow diagram from canvas.
        /// </summary>
        void Export();

        /// <summary>
        /// Returns the canvas command bindings.
        /// </summary>
        CommandBindingCollection CommandBindings { get; }

        /// <summary>
        /// Returns the visible view port.
        /// </summary>
        Rect ViewPort { get; }

        /// <summary>
        /// Returns the content bounds.
        /// </summary>
        Rect ContentBounds { get; }

        /// <summary>
        /// Selects and Focus the selection specified.
        /// </summary>
        /// <param name="selection">The Selection.</param>
        /// <remarks>Focus is only set with the scrollable pane contained by InViewPort children of SimCanvas.</remarks>
        void SelectAndFocus(IGroupable selection);

        /// <summary>
        /// Sets the focus to the diagram.
        /// </summary>
        void FocusDiagram();
    }
}
