using System.Windows;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shared.Utilities;

/// <summary>
/// The layouts floating panes of each kind start from, shared by all panes of that kind: each new
/// floating pane takes the last one's place moved by the margin.
/// </summary>
public static class DefaultLayouts
{
    /// <summary>
    /// Inspectors and tables.
    /// </summary>
    public static IPersistenceLayout DefaultLayout { get; } = new PersistenceLayout();

    public static IPersistenceLayout DefaultMiniInspectorLayout { get; } = new PersistenceLayout(new Point(300, 300), new Size(320, 280), new Point(34, 29));

    /// <summary>
    /// Plots, trends and profiles.
    /// </summary>
    public static IPersistenceLayout DefaultPlotLayout { get; } = new PersistenceLayout(new Point(300, 300), new Size(640, 480), new Point(34, 29));

    public static IPersistenceLayout DefaultModelEditorLayout { get; } = new PersistenceLayout(new Point(200, 150), new Size(900, 650), new Point(34, 29));
}
