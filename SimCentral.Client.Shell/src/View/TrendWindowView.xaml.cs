/*
 * Code-behind for the trend configuration view. It logs its construction and registers its help
 * page key. When a drop carries a string payload, it hands that string to the TrendWindowViewModel
 * to be added as a trend time series.
 */
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.View.Helpers;
using SimCentral.Client.ViewModel.Trends;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// Trend Controller
    /// </summary>
    [HelpReferenceMapping("TrendWindowView", "#3997", "Configure a Trend")]
    public partial class TrendWindowView
    {
        public TrendWindowView()
        {
            DiagnosticUtilities.LogConstruction(GetType());
            this.InitializeComponent();
            NextGenHelpPageRouting.SetHelpPage(this, "TrendWindowView");
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            if (e.Data.GetData(DataFormats.StringFormat) != null)
            {
                string model = ((string)e.Data.GetData(DataFormats.StringFormat));

                if (!((TrendWindowViewModel)this.DataContext).AddTrendTimeSeriesOnVariableDrop(model))
                {
                    // If the view model rejects the dropped variable, the drop effect is set to
                    // None so the drag source is told nothing was taken.
                    e.Effects = DragDropEffects.None;
                }
            }
        }
    }
}
