// Stand-in for WPF's PresentationCore command manager (System.Windows.Input), not available under
// Mono: the client's commands hook their can-execute change to it and view models ask it to
// re-query them; the type of a canvas's command bindings (ISimCanvas.CommandBindings), which the
// editor's tests mock.
namespace System.Windows.Input
{
    public static class CommandManager
    {
        public static event EventHandler RequerySuggested;

        /// <summary>
        /// Tells every command's listeners to ask it again whether it can execute.
        /// </summary>
        public static void InvalidateRequerySuggested()
        {
            RequerySuggested?.Invoke(null, EventArgs.Empty);
        }
    }

    /// <summary>
    /// An element's command bindings (nothing under Mono adds or reads them).
    /// </summary>
    public sealed class CommandBindingCollection
    {
    }
}
