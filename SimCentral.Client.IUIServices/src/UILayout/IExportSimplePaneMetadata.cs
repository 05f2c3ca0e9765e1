using System.Windows;
using Infragistics.Windows.DockManager;

namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// Metadata of a pane exported with <see cref="ExportSimplePaneAttribute"/>, as the shell reads it
    /// when it places the pane in the dock manager.
    /// </summary>
    public interface IExportSimplePaneMetadata
    {
        string Name { get; }

        string Header { get; }

        InitialPaneLocation InitialPaneLocation { get; }

        Visibility DefaultVisibility { get; }

        bool HeaderAsBindingNotValue { get; }

        double DefaultWidth { get; }

        double DefaultHeight { get; }

        double X { get; }

        double Y { get; }

        bool NotPartOfLayout { get; }

        string ParentSplitPane { get; }
    }
}
