/*
 * Builds two WPF dialogs in code. FormulaEditorView uses a template to make one row per item of
 * its data context's FormulaProperties. Each row binds to its own item's fields and reaches back
 * to the window's data context for PickCellCommand. ExcelReferenceView shows one text box, a
 * caption and an OK button, and exposes the trimmed text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SimCentral.ExcelAddIn.View
{
    /// <summary>
    /// The "Variable Properties" dialog over FormulaEditorViewModel: a row per formula argument
    /// (name, value, the cell picker), the unit's insert and clear boxes, OK and Cancel.
    /// </summary>
    public class FormulaEditorView : Window
    {
        public FormulaEditorView()
        {
            Title = Properties.Resources.VariableProperties;
            SizeToContent = SizeToContent.WidthAndHeight;
            // The row is a factory rather than a live panel. The DataTemplate stamps out a fresh
            // copy for each property item, so each copy's bindings resolve against its own item.
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetValue(FrameworkElement.WidthProperty, 90.0);
            name.SetBinding(TextBlock.TextProperty, new Binding("PropertyName"));
            var value = new FrameworkElementFactory(typeof(TextBox));
            value.SetValue(FrameworkElement.WidthProperty, 220.0);
            // TwoWay with PropertyChanged pushes every keystroke to the item at once, instead of
            // waiting until the box loses focus.
            value.SetBinding(TextBox.TextProperty, new Binding("PropertyValue") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var pick = new FrameworkElementFactory(typeof(Button));
            pick.SetValue(ContentControl.ContentProperty, "...");
            // Inside the template the data context is the property item. The command is therefore
            // found by climbing to the nearest ancestor Window and binding through its
            // DataContext.
            pick.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding("DataContext.PickCellCommand") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Window), 1) });
            // An empty Binding passes the row's own property item as the command parameter.
            pick.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandParameterProperty, new Binding());
            var insertUom = new FrameworkElementFactory(typeof(CheckBox));
            insertUom.SetValue(ContentControl.ContentProperty, "Insert UOM");
            insertUom.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("InsertUom") { Mode = BindingMode.TwoWay });
            var clearUom = new FrameworkElementFactory(typeof(CheckBox));
            clearUom.SetValue(ContentControl.ContentProperty, "Clear UOM");
            clearUom.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("ClearUom") { Mode = BindingMode.TwoWay });
            row.AppendChild(name);
            row.AppendChild(value);
            row.AppendChild(pick);
            row.AppendChild(insertUom);
            row.AppendChild(clearUom);
            var properties = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = row }, Margin = new Thickness(8) };
            // This binding path resolves against the window's DataContext, which the ItemsControl
            // inherits. With no data context, the list stays empty.
            properties.SetBinding(ItemsControl.ItemsSourceProperty, "FormulaProperties");
            var panel = new StackPanel();
            panel.Children.Add(properties);
            panel.Children.Add(DialogLayout.Buttons("OK", "OkCommand", "CancelCommand"));
            Content = panel;
        }
    }

    /// <summary>
    /// Asks for the address of a cell or range (e.g. B3 or Sheet2!B3), with the text telling what
    /// it is for.
    /// </summary>
    public class ExcelReferenceView : Window
    {
        private readonly TextBox reference = new TextBox { Width = 220, Margin = new Thickness(8) };

        public ExcelReferenceView(string rangeTitle, string defaultReference, string windowTitle)
        {
            Title = windowTitle;
            SizeToContent = SizeToContent.WidthAndHeight;
            reference.Text = defaultReference ?? string.Empty;
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(8) };
            // Only OK sets DialogResult. Closing the window any other way leaves it null, which
            // ShowExcelReferenceView treats as a cancel.
            ok.Click += (_, _) => DialogResult = true;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(reference);
            panel.Children.Add(new TextBlock { Text = rangeTitle, Margin = new Thickness(8), VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(ok);
            Content = panel;
        }

        /// <summary>
        /// This is read at the moment of the call, so it returns what the user typed, trimmed of
        /// surrounding spaces.
        /// </summary>
        public string Reference => reference.Text.Trim();
    }
}
