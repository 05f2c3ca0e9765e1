// Stand-in for WPF's PresentationCore element base (System.Windows.UIElement), not available under
// Mono: the base of the PresentationFramework stand-in's elements, which the Excel add-in's dialogs
// put into panels (UIElementCollection.Add); the routed event arguments a diagram's info names
// (IGraphInfo, which the editor's tests mock). Nothing is drawn.
namespace System.Windows
{
    /// <summary>An element of a window's content (WPF's visual base is left out: nothing is drawn).</summary>
    public class UIElement : DependencyObject
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }
}
