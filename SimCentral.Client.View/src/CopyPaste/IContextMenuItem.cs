using System.Windows.Input;

namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// One entry of a grid's context menu, as a plug-in describes it.
    /// </summary>
    public interface IContextMenuItem
    {
        string Header { get; }

        string InputGestureText { get; }

        string Tooltip { get; }

        ICommand Command { get; }

        object CommandParameter { get; }
    }
}
