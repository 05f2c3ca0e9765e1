/*
 * WPF code-behind for a user control whose content comes entirely from its XAML markup.
 */
using System.Windows.Controls;

namespace SimCentral.Client.View.CaseStudy
{
    /// <summary>
    /// Interaction logic for CaseStudyPlotConfigurationView.xaml
    /// </summary>
    public partial class CaseStudyPlotConfigurationView : UserControl
    {
        public CaseStudyPlotConfigurationView()
        {
            // Loads the XAML-defined elements; named elements are null until this call runs.
            InitializeComponent();
        }

    }
}
