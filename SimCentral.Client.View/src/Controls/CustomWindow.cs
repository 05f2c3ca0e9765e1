using System.Windows;

namespace SimCentral.Client.View.Controls
{
    /// <summary>
    /// The client's window: the base of its message box, role prompt and the dialogs the main
    /// layout opens. Its callers use only what a <see cref="Window"/> has.
    /// </summary>
    public class CustomWindow : Window
    {
    }
}
