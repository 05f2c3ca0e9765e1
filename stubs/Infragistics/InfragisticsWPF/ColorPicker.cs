// Stand-in for Infragistics WPF's colour picker (Infragistics.Controls.Editors, commercial, not served
// here): a ComboBox of palette colours (each shown in a ColorItemBox) whose SelectedColor follows the
// chosen item; DropDownOpening may cancel the opening.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Controls.Editors.Primitives;

namespace Infragistics.Controls.Editors
{
    public class SelectedColorChangedEventArgs : EventArgs
    {
        public SelectedColorChangedEventArgs(Color? oldValue, Color? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public Color? OldValue { get; }

        public Color? NewValue { get; }
    }

    public class XamColorPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            nameof(SelectedColor), typeof(Color?), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamColorPicker)d).OnSelectedColorChanged((Color?)e.OldValue, (Color?)e.NewValue)));

        private bool syncing;

        public XamColorPicker()
        {
            foreach (var property in typeof(Colors).GetProperties().OrderBy(p => p.Name))
            {
                var color = (Color)property.GetValue(null);
                Items.Add(new ColorItemBox { ColorItem = new ColorItem { Color = color }, Content = property.Name, Background = new SolidColorBrush(color) });
            }
        }

        public event EventHandler<SelectedColorChangedEventArgs> SelectedColorChanged;

        public event EventHandler<CancelEventArgs> DropDownOpening;

        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            var args = new CancelEventArgs();
            DropDownOpening?.Invoke(this, args);
            if (args.Cancel)
            {
                IsDropDownOpen = false;
                return;
            }

            base.OnDropDownOpened(e);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!syncing && SelectedItem is ColorItemBox box)
            {
                SelectedColor = box.ColorItem?.Color;
            }
        }

        private void OnSelectedColorChanged(Color? oldValue, Color? newValue)
        {
            syncing = true;
            SelectedItem = Items.OfType<ColorItemBox>().FirstOrDefault(b => b.ColorItem?.Color == newValue);
            syncing = false;
            SelectedColorChanged?.Invoke(this, new SelectedColorChangedEventArgs(oldValue, newValue));
        }
    }
}

namespace Infragistics.Controls.Editors.Primitives
{
    public class ColorItem
    {
        public Color Color { get; set; }
    }

    public class ColorItemBox : ContentControl
    {
        public ColorItem ColorItem { get; set; }
    }
}
