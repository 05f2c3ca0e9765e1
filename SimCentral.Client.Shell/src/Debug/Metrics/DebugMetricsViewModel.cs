/*
 * Combines the metrics of every imported provider into one observable collection for the debug
 * metrics pane. The collection is rebuilt each time RefreshCommand runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.Shell.Debug.Metrics
{
    /// <summary>
    /// Aggregates all available metrics
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DebugMetricsViewModel
    {
        private readonly IDispatcherInvoke dispatcherInvoke;

        /// <summary>
        /// Refresh the metrics
        /// </summary>
        public ICommand RefreshCommand { get; }

        /// <summary>
        /// Collection of metrics date
        /// </summary>
        public ObservableRangeCollection<MetricDataModel> Metrics { get; } = new();

        public IMetricsProvider[] MetricsProviders { get; }

        [ImportingConstructor]
        public DebugMetricsViewModel(IDispatcherInvoke dispatcherInvoke, [ImportMany] IMetricsProvider[] metricsProviders)
        {
            this.RefreshCommand = new AsyncRelayCommand(dispatcherInvoke, this.Refresh);
            this.dispatcherInvoke = dispatcherInvoke;
            this.MetricsProviders = metricsProviders;
        }

        /// <summary>
        /// Clears the collection on the dispatcher. It then reads every provider's async stream
        /// into a local list, off the UI collection. The whole list is added in one AddRange call
        /// on the dispatcher.
        /// </summary>
        public async Task Refresh()
        {
            this.dispatcherInvoke.Execute(this.Metrics.Clear);
            var list = new List<MetricDataModel>();
            // The first provider gets no separator, and each later provider is preceded by
            // MetricDataModel.Default. For example, providers giving 2 and 1 metrics yield A1, A2,
            // Default, B1. With no providers, the list stays empty.
            MetricDataModel providerSeparator = null;
            foreach (var provider in this.MetricsProviders)
            {
                if (providerSeparator == null)
                {
                    providerSeparator = MetricDataModel.Default;
                }
                else
                {
                    list.Add(providerSeparator);
                }
                await foreach (var metric in provider.GetMetrics())
                {
                    list.Add(metric);
                }
            }
            this.dispatcherInvoke.Execute(() => this.Metrics.AddRange(list));
        }
    }
}
