using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// View for configuring the BVLE diagram.
    /// </summary>
    public partial class BVLEDiagramConfigurationView : UserControl
    {
        public BVLEDiagramConfigurationView()
        {
            // Builds the caption and legend combo from the XAML; both fields stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
