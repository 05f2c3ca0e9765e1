/*
 * Code-behind for a WPF user control whose content is all declared in XAML.
 */
using System.Windows.Controls;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// See View/PhaseEnvelopeConfigurationView.xaml
    /// </summary>
    public partial class PhaseEnvelopeConfigurationView : UserControl
    {
        public PhaseEnvelopeConfigurationView()
        {
            // Loads that markup each time the control is constructed.
            InitializeComponent();
        }
    }
}
