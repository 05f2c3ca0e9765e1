using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Charts;
using Infragistics.Windows.Editors;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// Interaction logic for ProfileChartControl.xaml
    /// </summary>
    public partial class ProfileChartControl : UserControl
    {
        public ProfileChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exposes the chart's legend so callers can reach it outside this control; the chart binds
        /// to the same legend by element name.
        /// </summary>
        public object SeriesLegend
        {
            get { return seriesLegend; }
        }
    }
}
