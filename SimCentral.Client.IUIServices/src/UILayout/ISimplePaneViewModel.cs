using System.Windows.Input;

namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// The view model of a simple pane (exported with <see cref="ExportSimplePaneAttribute"/>); the
    /// shell runs PaneClosing when the pane is closed.
    /// </summary>
    public interface ISimplePaneViewModel
    {
        ICommand PaneClosing { get; }
    }
}
