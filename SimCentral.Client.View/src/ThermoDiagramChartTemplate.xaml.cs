/*
 * Wraps a markup-defined chart and legend and exposes both through read-only properties for code
 * that configures them.
 */
using System.Windows.Controls;
using Infragistics.Controls.Charts;

namespace SimCentral.Client.View
{
    public partial class ThermoDiagramChartTemplate : UserControl
    {
        public XamDataChart XamDataChart { get { return this.xamDataChart; } }

        public Legend Legend { get { return this.legend; } }

        public ThermoDiagramChartTemplate()
        {
            // Assigns the fields behind both properties from the markup.
            InitializeComponent();
        }
    }
}
