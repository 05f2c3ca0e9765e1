/*
 * WPF user control code-behind with no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// See View/HeatConfigurationView.xaml
    /// </summary>
    public partial class HeatConfigurationView : UserControl
    {
        public HeatConfigurationView()
        {
            // Builds the control's element tree from the markup.
            InitializeComponent();
        }
    }
}
