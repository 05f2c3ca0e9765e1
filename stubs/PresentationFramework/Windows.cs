// Stand-in for WPF's PresentationFramework (System.Windows), not available under Mono: the
// application object with its resources, the window type the add-in's dialogs derive from, and the
// message box, which writes its text to the console and answers with its default button; the
// canvas labels' template, alignment and margin types; the grouped view source of the Run Script group's scripts.
using System.Collections.ObjectModel;

namespace System.Windows
{
    public enum ShutdownMode
    {
        OnLastWindowClose,
        OnMainWindowClose,
        OnExplicitShutdown,
    }

    public class ResourceDictionary
    {
        public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();
    }

    /// <summary>
    /// The process's WPF application: the first one made is Current.
    /// </summary>
    public class Application
    {
        public Application()
        {
            if (Current == null)
            {
                Current = this;
            }
        }

        public static Application Current { get; private set; }

        public ShutdownMode ShutdownMode { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
    }

    /// <summary>
    /// A template of data's look (the canvas labels hold theirs); nothing is drawn here.
    /// </summary>
    public class DataTemplate
    {
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Stretch,
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
        Stretch,
    }

    /// <summary>The widths of a frame's four sides (a canvas label's margin).</summary>
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformLength)
            : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public bool Equals(Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;

        public override bool Equals(object obj) => obj is Thickness other && Equals(other);

        public override int GetHashCode() => Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();

        public static bool operator ==(Thickness t1, Thickness t2) => t1.Equals(t2);

        public static bool operator !=(Thickness t1, Thickness t2) => !t1.Equals(t2);
    }

    /// <summary>
    /// A top-level window; none is shown here: a dialog closes at once, as one the user closes without
    /// answering, unless its result was set.
    /// </summary>
    public class Window : System.Windows.Controls.ContentControl
    {
        public string Title { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }

        public bool? DialogResult { get; set; }

        public bool? ShowDialog() => DialogResult ?? false;

        public void Close()
        {
        }
    }

    /// <summary>
    /// Writes the message to the console (no one is there to click) and answers with the default
    /// button: OK, or Yes.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Console.WriteLine("[{0}] {1}: {2}", icon, caption, messageBoxText);
            return button == MessageBoxButton.YesNo || button == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK;
        }
    }

    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
    }

    public enum MessageBoxImage
    {
        None = 0,
        Error = 16,
        Hand = 16,
        Stop = 16,
        Question = 32,
        Exclamation = 48,
        Warning = 48,
        Asterisk = 64,
        Information = 64,
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
    }
}

namespace System.Windows.Data
{
    /// <summary>A list of items and of collections shown as one (the simulation manager's menus hold one).</summary>
    public class CompositeCollection : Collection<object>
    {
    }

    /// <summary>
    /// A list's view, grouped by its group descriptions (the Run Script group's scripts, by their type); the view
    /// itself, which the desktop's combo box shows, is not made here.
    /// </summary>
    public class CollectionViewSource
    {
        public object Source { get; set; }

        public ObservableCollection<System.ComponentModel.GroupDescription> GroupDescriptions { get; } = new ObservableCollection<System.ComponentModel.GroupDescription>();
    }

    /// <summary>Groups a view's items by the value of one of their properties.</summary>
    public class PropertyGroupDescription : System.ComponentModel.GroupDescription
    {
        public PropertyGroupDescription(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }

        public override object GroupNameFromItem(object item, int level, System.Globalization.CultureInfo culture) =>
            item?.GetType().GetProperty(PropertyName)?.GetValue(item);
    }

    /// <summary>Turns several bound values into one (the data connector's mapping rows hold 046's display converter).</summary>
    public interface IMultiValueConverter
    {
        object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture);
    }
}
