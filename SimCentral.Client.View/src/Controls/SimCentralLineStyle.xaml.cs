/*
 * Offers a fixed list of dash patterns in a combo box and exposes the chosen one as a string
 * through SelectedStyle, which binds two-way by default. Choosing an item writes that item's
 * DisplayName into SelectedStyle. DefaultStyle acts as a fallback: when it changes while
 * SelectedStyle is still null or empty, the new default is copied into SelectedStyle. After that,
 * only combo box selections change it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SimCentral.Client.View.Controls
{
    /// <summary>
    /// Pairs the text stored in SelectedStyle with the DashStyle used to draw the item.
    /// </summary>
    public class CustomDashStyle
    {
        public string DisplayName { get; set; }
        public DashStyle DashStyleVisual { get; set; }
    }

    public partial class SimCentralLineStyle : UserControl
    {
        public static readonly DependencyProperty SelectedStyleProperty =
        DependencyProperty.Register(nameof(SelectedStyle), typeof(string), typeof(SimCentralLineStyle),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string SelectedStyle
        {
            get => (string)GetValue(SelectedStyleProperty);
            set => SetValue(SelectedStyleProperty, value);
        }

        public static readonly DependencyProperty DefaultStyleProperty =
        DependencyProperty.Register(nameof(DefaultStyle), typeof(string), typeof(SimCentralLineStyle),
            new FrameworkPropertyMetadata("", OnDefaultStyleChanged));

        public string DefaultStyle
        {
            get => (string)GetValue(DefaultStyleProperty);
            set => SetValue(DefaultStyleProperty, value);
        }

        /// <summary>
        /// A plain property with no change notification, so the list is filled in the constructor
        /// before the root's DataContext is set; replacing the list later does not reach existing
        /// bindings.
        /// </summary>
        public List<CustomDashStyle> DashLinesStyles { get; set; }


        public SimCentralLineStyle()
        {
            DashLinesStyles = new List<CustomDashStyle>
            {
                new CustomDashStyle { DisplayName = "1, 0", DashStyleVisual = DashStyles.Solid },
                new CustomDashStyle { DisplayName = "5", DashStyleVisual = DashStyles.Dash },
                new CustomDashStyle { DisplayName = "1", DashStyleVisual = DashStyles.Dot },
                new CustomDashStyle { DisplayName = "0", DashStyleVisual = new DashStyle(new DoubleCollection(new double[] { 0, 0 }), 0) }
            };

            // The DataContext of the root content is set after InitializeComponent so that XAML
            // bindings to DashLinesStyles resolve against this control, while the DataContext
            // inherited from the parent stays on the control itself.
            this.InitializeComponent();
            if (this.Content is FrameworkElement root)
            {
                root.DataContext = this;
            }
            styleComboBox.SelectionChanged += StyleComboBox_SelectionChanged;  
        }

        private void StyleComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // A selection that is not a CustomDashStyle, such as null when the selection is
                // cleared, leaves SelectedStyle unchanged.
                if (comboBox.SelectedItem is CustomDashStyle selectedStyle)
                {
                    SelectedStyle = selectedStyle.DisplayName;
                }
            }
        }

        private static void OnDefaultStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SimCentralLineStyle lineStyle)
            {

                // Example: with SelectedStyle "" and DefaultStyle set to "5", SelectedStyle
                // becomes "5"; a later DefaultStyle of "1" leaves it at "5".
                if (string.IsNullOrEmpty(lineStyle.SelectedStyle))
                {
                    // SelectedStyle will be the same as DefaultStyle - if any other style isn't defined by the user
                    lineStyle.SelectedStyle = e.NewValue as string;
                }
            }

        }
    }
}
