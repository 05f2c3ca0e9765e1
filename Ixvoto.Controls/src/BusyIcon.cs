using System.Windows;
using System.Windows.Controls;

namespace Ixvoto.Controls
{
    /// <summary>
    /// A busy indicator: it runs while <see cref="IsActive"/> is true (the debug metrics pane binds
    /// it to its refresh command's execution).
    /// </summary>
    public class BusyIcon : ProgressBar
    {
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            nameof(IsActive), typeof(bool), typeof(BusyIcon), new PropertyMetadata(false, (d, e) => ((BusyIcon)d).IsIndeterminate = (bool)e.NewValue));

        public BusyIcon()
        {
            Width = 32;
            Height = 8;
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }
    }
}
