using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Charts;
using Infragistics.Windows.Editors;
using SimCentral.Client.ViewModel.Trends;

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
            Loaded += ProfileChartControlLoaded;
        }

        /// <summary>
        /// Shows the profile's items on the chart, and again as they come and go (subscribed once: Loaded comes
        /// again each time the pane is shown).
        /// </summary>
        private void ProfileChartControlLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ProfileChartControlLoaded;
            if (DataContext is ProfileWindowViewModel viewModel)
            {
                CollectionChangedEventManager.AddHandler(viewModel.ProfileItemsCollection, ProfileItemsCollectionChanged);
                ProfileItemsCollectionChanged(viewModel.ProfileItemsCollection, null);
            }
        }

        private void ProfileItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PlotChartControl.ShowSeries(VariablesDataChart, (IEnumerable<IPlottableItemViewModel>)sender, "NameInLegend", xAxis1, yAxis, yAxis2);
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
