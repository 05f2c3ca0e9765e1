// Stand-in for WPF's PresentationFramework (System.Windows.Window), not available under Mono: the
// base type of the shell's wait window, which the connection job names while it connects.
namespace System.Windows
{
    public class Window
    {
    }
}
