// Stand-in for WPF's PresentationFramework elements (System.Windows, System.Windows.Controls,
// System.Windows.Data, System.Windows.Interop), not available under Mono: the element tree the Excel
// add-in's dialogs build (its "Set Default" simulation and snapshot lists: a window holding a list
// and buttons in panels, their properties, bindings to the dialog's view model), and the base types
// the ObveRo add-in's views derive from, so that its assembly loads for composition; the arguments
// of a grid cell's edit ending (the client's Open Simulation dialog renames by them), the toggle
// button a ribbon's mode tool is and the ribbon's bases (the client's mode switch reads the tool's
// caption and looks through its parents for the ribbon's tab), the validation rule a variable row of the
// property inspector checks a typed value with. Nothing is
// drawn: an element keeps what it is given; a binding is neither kept nor evaluated.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace System.Windows
{
    /// <summary>An element with a size, a margin and a data context.</summary>
    public class FrameworkElement : UIElement
    {
        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        public double MinWidth { get; set; }

        public Thickness Margin { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

        public object DataContext { get; set; }

        /// <summary>The element that holds this one (none: the stand-in's panels do not set it).</summary>
        public DependencyObject Parent { get; }

        /// <summary>Binds the property to the path of the data context.</summary>
        public BindingExpression SetBinding(DependencyProperty dp, string path) => (BindingExpression)SetBinding(dp, new Binding(path));

        /// <summary>Takes the binding of the property (not evaluated: nothing is shown).</summary>
        public BindingExpressionBase SetBinding(DependencyProperty dp, BindingBase binding) => null;
    }

    public enum WindowStartupLocation
    {
        Manual,
        CenterScreen,
        CenterOwner,
    }
}

namespace System.Windows.Controls
{
    public enum Orientation
    {
        Horizontal,
        Vertical,
    }

    public class Control : FrameworkElement
    {
        public int TabIndex { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class HeaderedContentControl : ContentControl
    {
        public object Header { get; set; }
    }

    public class UserControl : ContentControl
    {
    }

    public class TabItem : HeaderedContentControl
    {
        public bool IsSelected { get; set; }
    }

    public class TabControl : System.Windows.Controls.Primitives.Selector
    {
    }

    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl));

        public string DisplayMemberPath { get; set; }
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public object Header { get; set; }
    }

    public class MenuItem : HeaderedItemsControl
    {
    }

    public class ListBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public class Button : System.Windows.Controls.Primitives.ButtonBase
    {
        public bool IsDefault { get; set; }

        public bool IsCancel { get; set; }
    }

    /// <summary>The elements of a panel.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        public new int Add(UIElement element)
        {
            base.Add(element);
            return Count - 1;
        }
    }

    public abstract class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; } = Orientation.Vertical;
    }

    public class WrapPanel : Panel
    {
    }

    public class TextBox : Control
    {
        public string Text { get; set; }
    }

    public abstract class DataGridColumn : DependencyObject
    {
        public object Header { get; set; }
    }

    public class DataGridTemplateColumn : DataGridColumn
    {
    }

    public class DataGridRow : Control
    {
    }

    public enum DataGridEditAction
    {
        Cancel,
        Commit,
    }

    /// <summary>A cell's edit ending: its column and the element that edited it.</summary>
    public class DataGridCellEditEndingEventArgs : EventArgs
    {
        public DataGridCellEditEndingEventArgs(DataGridColumn column, DataGridRow row, FrameworkElement editingElement, DataGridEditAction editAction)
        {
            Column = column;
            EditingElement = editingElement;
        }

        public DataGridColumn Column { get; }

        public FrameworkElement EditingElement { get; }
    }

    /// <summary>A check of a value typed in an element.</summary>
    public abstract class ValidationRule
    {
        public abstract ValidationResult Validate(object value, Globalization.CultureInfo cultureInfo);
    }

    /// <summary>What a validation rule answers: valid or not, and why not.</summary>
    public class ValidationResult
    {
        public ValidationResult(bool isValid, object errorContent)
        {
            IsValid = isValid;
            ErrorContent = errorContent;
        }

        public static ValidationResult ValidResult { get; } = new ValidationResult(true, null);

        public bool IsValid { get; }

        public object ErrorContent { get; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector));
    }

    public abstract class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(ButtonBase));
    }

    public class ToggleButton : ButtonBase
    {
    }
}

namespace System.Windows.Data
{
    public enum BindingMode
    {
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource,
        Default,
    }

    public abstract class BindingBase
    {
    }

    /// <summary>A binding of a property to a path of the element's data context.</summary>
    public class Binding : BindingBase
    {
        public Binding(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public BindingMode Mode { get; set; } = BindingMode.Default;
    }

    public class BindingExpressionBase
    {
    }

    public sealed class BindingExpression : BindingExpressionBase
    {
    }

    /// <summary>Turns a bound value into the property's and back (the views' converters implement it).</summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Interop
{
    /// <summary>The window's native owner (Excel's main window for the add-in's dialogs).</summary>
    public sealed class WindowInteropHelper
    {
        public WindowInteropHelper(Window window)
        {
        }

        public IntPtr Owner { get; set; }
    }
}
